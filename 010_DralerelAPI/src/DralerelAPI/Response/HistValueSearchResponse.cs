/*
 * Parses a history value search reply into a list of summary entries.
 * HistValueSearchResponse.Parse reads the base items, then, on Status 0, reads RecordNum. It
 * builds one HistoryValueSummaryData for each number from 1 to RecordNum, and each entry reads the
 * keys that end in its number. The entries fill fields declared in HistoryResponseBase, plus their
 * own plot time.
 */
using System;
using System.Collections.Generic;

namespace Talsaro.App.EvreRel
{
    /// <summary>履歴条件検索 応答</summary>
    public class HistValueSearchResponse : ResponseBase
    {
        /// <summary>検索結果保存リスト</summary>
        private List<HistoryValueSummaryData> histValueSearchResultList;

        /// <summary>検索結果保存リスト</summary>
        public List<HistoryValueSummaryData> HistValueSearchResultList
        {
            get { return this.histValueSearchResultList; }
        }

        /// <summary>応答Text解析</summary>
        /// <param name="dict">応答Textの辞書</param>
        /// <returns>応答Text内容</returns>
        internal static HistValueSearchResponse Parse(Dictionary<string, string> dict)
        {
            HistValueSearchResponse objRes = new HistValueSearchResponse();
            objRes.ParseBaseItem(dict);

            if( objRes.Status == 0 ) {
                // The list exists only on Status 0; on any other status, HistValueSearchResultList
                // is null.
                objRes.histValueSearchResultList = new List<HistoryValueSummaryData>();

                string key = string.Empty;

                key = "RecordNum";
                if( !dict.ContainsKey(key) )
                    throw new ResponseSyntaxErrorException(key);

                int cnt = Int32.Parse(dict[key]);
                // Numbering starts at 1, so RecordNum 2 reads keys such as ProjectId1 and
                // ProjectId2; RecordNum 0 leaves an empty list, and a missing RecordNum throws
                // ResponseSyntaxErrorException before the list is filled.
                for( int loop = 1; loop <= cnt; loop ++ ) {
                    HistoryValueSummaryData item = HistoryValueSummaryData.Parse(dict, loop.ToString());

                    objRes.histValueSearchResultList.Add(item);
                }
            }
            return objRes;
        }
    }

    /// <summary>履歴検索集計情報</summary>
    public class HistoryValueSummaryData : HistoryResponseBase
    {
        /// <summary>プロット日時</summary>
        protected DateTime plotTimeGMT;

        /// <summary>プロット日時</summary>
        public DateTime PlotTimeGMT
        {
            get { return this.plotTimeGMT; }
        }

        /// <summary>応答Text解析</summary>
        /// <param name="dict">応答Textの辞書</param>
        /// <param name="suffixStr">応答Textのサフィックス</param>
        internal static HistoryValueSummaryData Parse(Dictionary<string, string> dict, string suffixStr)
        {
            // Items skip ParseBaseItem and read only suffixed keys through the GetInt, GetString
            // and GetDateTime helpers; every field apart from plotTimeGMT is a member inherited
            // from HistoryResponseBase.
            HistoryValueSummaryData objRes = new HistoryValueSummaryData();

            objRes.projectId           = GetInt(dict, "ProjectId"              + suffixStr);
            objRes.projectNameStr      = GetString(dict, "ProjectName"         + suffixStr);
            objRes.serverId            = GetInt(dict, "ServerId"               + suffixStr);
            objRes.serverNameStr       = GetString(dict, "ServerName"          + suffixStr);
            objRes.driverId            = GetInt(dict, "DriverId"               + suffixStr);
            objRes.driverNameStr       = GetString(dict, "DriverName"          + suffixStr);
            objRes.groupId             = GetInt(dict, "GroupId"                + suffixStr);
            objRes.groupNameStr        = GetString(dict, "GroupName"           + suffixStr);
            objRes.histIndex           = GetInt(dict, "HistIndex"              + suffixStr);
            objRes.historicalId        = GetInt(dict, "HistoricalId"           + suffixStr);
            objRes.historicalSubId     = GetInt(dict, "HistoricalSubId"        + suffixStr);
            objRes.primaryLotNumberStr = GetString(dict, "PrimaryLotNumber"    + suffixStr);
            objRes.primaryLotTypeStr   = GetString(dict, "PrimaryLotType"      + suffixStr);
            // The save begin, save end and plot times all come from keys whose names end in GMT,
            // read with the same GetDateTime helper.
            objRes.saveBeginTimeGMT    = GetDateTime(dict, "SaveBeginTimeGMT"  + suffixStr);
            objRes.saveEndTimeGMT      = GetDateTime(dict, "SaveEndTimeGMT"    + suffixStr);
            objRes.confFileId          = GetInt(dict, "ConfFileId"             + suffixStr);
            objRes.dataNum             = GetInt(dict, "DataNum"                + suffixStr);
            // plotTimeGMT is declared in this class rather than the base, and it is protected, so
            // derived classes can read and set it.
            objRes.plotTimeGMT         = GetDateTime(dict, "PlotTimeGMT"       + suffixStr);
            objRes.saveFilePathStr     = GetString(dict, "SaveFilePath"        + suffixStr);
            return objRes;
        }
    }
}
