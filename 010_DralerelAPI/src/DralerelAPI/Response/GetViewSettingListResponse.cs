/*
 * Parses a VW setting file list reply into a list of entries. GetViewSettingListResponse.Parse
 * reads the base items, then, on Status 0, reads RecordNum. It asks ViewSettingListData.Parse for
 * each numbered entry, passing the number as a key suffix. Each entry reads its project name,
 * group name, file time and file path from keys that end in that suffix.
 */
using System;
using System.Collections.Generic;

namespace Talsaro.App.EvreRel
{
    /// <summary>VW設定ファイル一覧取得 応答</summary>
    public class GetViewSettingListResponse : ResponseBase
    {
        /// <summary>検索結果保存リスト</summary>
        private List<ViewSettingListData> viewSettingResultList;

        /// <summary>検索結果保存リスト</summary>
        public List<ViewSettingListData> ViewSettingResultList
        {
            get { return this.viewSettingResultList; }
        }

        /// <summary>応答Text解析</summary>
        internal static GetViewSettingListResponse Parse(Dictionary<string, string> dict)
        {
            GetViewSettingListResponse objRes = new GetViewSettingListResponse();
            objRes.ParseBaseItem(dict);

            if( objRes.Status == 0 ) {
                // The list is created only on Status 0, so on any other status
                // ViewSettingResultList is null rather than empty.
                objRes.viewSettingResultList = new List<ViewSettingListData>();

                string key = string.Empty;

                key = "RecordNum";
                if( !dict.ContainsKey(key) )
                    throw new ResponseSyntaxErrorException(key);

                int cnt = Int32.Parse(dict[key]);
                // Entries are numbered from 1 to RecordNum inclusive: RecordNum 2 reads suffixes
                // "1" and "2", giving keys such as FilePath1 and FilePath2, and RecordNum 0 leaves
                // the list empty.
                for( int loop = 1; loop <= cnt; loop ++ ) {
                    ViewSettingListData item = ViewSettingListData.Parse(dict, loop.ToString());

                    objRes.viewSettingResultList.Add(item);
                }
            }
            return objRes;
        }
    }

    /// <summary>VW設定ファイル一覧取得 応答 表示情報</summary>
    public class ViewSettingListData : ResponseBase
    {
        /// <summary>プロジェクト名</summary>
        protected string projectNameStr = string.Empty;
        /// <summary>グループ名</summary>
        protected string groupNameStr = string.Empty;
        /// <summary>VW設定ファイル時刻</summary>
        private DateTime fileTimeGMT;
        /// <summary>VW設定ファイルパス</summary>
        protected string filePathStr = string.Empty;

        /// <summary>プロジェクト名</summary>
        public string ProjectName
        {
            get { return projectNameStr; }
        }

        /// <summary>グループ名</summary>
        public string GroupName
        {
            get { return groupNameStr; }
        }

        /// <summary>VW設定ファイル時刻</summary>
        public DateTime FileTimeGMT
        {
            get { return this.fileTimeGMT; }
        }

        /// <summary>VW設定ファイルパス</summary>
        public string FilePath
        {
            get { return filePathStr; }
        }

        /// <summary>応答Text解析</summary>
        /// <param name="dict">応答Textの辞書</param>
        /// <param name="suffixStr">応答Textのサフィックス</param>
        internal static ViewSettingListData Parse(Dictionary<string, string> dict, string suffixStr)
        {
            // Entries do not call ParseBaseItem; only the four suffixed keys are read, through the
            // GetString and GetDateTime helpers inherited from ResponseBase.
            ViewSettingListData objRes = new ViewSettingListData();

            objRes.projectNameStr          = GetString(dict, "ProjectName"       + suffixStr);
            objRes.groupNameStr            = GetString(dict, "GroupName"         + suffixStr);
            // The file time uses the same key pattern, so with suffix "3" the key is FileTimeGMT3.
            objRes.fileTimeGMT             = GetDateTime(dict, "FileTimeGMT"     + suffixStr);
            objRes.filePathStr             = GetString(dict, "FilePath"          + suffixStr);
            return objRes;
        }
    }
}
