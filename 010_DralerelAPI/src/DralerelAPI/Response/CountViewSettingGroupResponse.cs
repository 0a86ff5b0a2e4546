/*
 * Parses a CountViewSettingGroup response dictionary into a file count. The base items are read
 * first, and the Count key is required only when Status is 0.
 */
using System;
using System.Collections.Generic;

namespace Talsaro.App.EvreRel
{
    /// <summary>VW設定グループ別数取得 応答</summary>
    public class CountViewSettingGroupResponse : ResponseBase
    {
        /// <summary>VW設定ファイル数</summary>
        private Int32 fileCount;

        /// <summary>VW設定ファイル数</summary>
        public Int32 FileCount
        {
            get { return this.fileCount; }
        }

        /// <summary>応答Text解析</summary>
        internal static CountViewSettingGroupResponse Parse(Dictionary<string, string> dict)
        {
            CountViewSettingGroupResponse objRes = new CountViewSettingGroupResponse();
            objRes.ParseBaseItem(dict);

            if( objRes.Status == 0 ) {
                string key = string.Empty;

                key = "Count";
                if( !dict.ContainsKey(key) )
                    throw new ResponseSyntaxErrorException(key);
                // A missing Count throws ResponseSyntaxErrorException, and a non-numeric value
                // throws from Int32.Parse; on a non-zero Status, FileCount stays 0.
                objRes.fileCount = Int32.Parse(dict[key]);
            }
            return objRes;
        }
    }
}
