/*
 * Defines the history search exchange. A HistSearch request carries filter fields. Its response
 * unpacks numbered result records into HistorySummaryData objects. A progress request returns
 * searched and total counts, a stop request ends the search, and a final request asks for saved
 * data by path. Requests append "Key: value" lines to the base text, and responses read the base
 * items first, filling their own fields only when Status is 0.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Talsaro.App.EvreRel
{
    /// <summary>履歴検索 要求</summary>
    public class HistSearchRequest : HistoryRequestBase
    {
        public int ProjectId { get; set; } = -1;
        public int ServerId { get; set; } = -1;
        public int DriverId { get; set; } = -1;
        public int GroupId { get; set; } = -1;
        public string LotNumber { get; set; } = string.Empty;
        public string LotType { get; set; } = string.Empty;
        public bool IsAllPeriod { get; set; }
        /// <summary>
        /// Both ends of the span default to DateTime.Now read at construction, so an unset span is
        /// a single moment. The two reads are separate, so the ends may differ by a few ticks.
        /// </summary>
        public DateTime SearchBeginTimeLocal { get; set; } = DateTime.Now;
        public DateTime SearchEndTimeLocal { get; set; } = DateTime.Now;
        public bool IsHitSavingData { get; set; } = true;
        public int ConfigId { get; set; } = -1;

        /// <summary>構築子</summary>
        public HistSearchRequest()
        {
            this._command = "HistSearch";
            this._type = CommandType.Request;
        }

        /// <summary>要求文字列の生成</summary>
        internal override string CreateCommandString()
        {
            StringBuilder builder = new StringBuilder(base.CreateCommandString());
            builder.AppendLine(string.Format("ProjectId: {0}", ProjectId));
            builder.AppendLine(string.Format("ServerId: {0}", ServerId));
            builder.AppendLine(string.Format("DriverId: {0}", DriverId));
            builder.AppendLine(string.Format("GroupId: {0}", GroupId));
            builder.AppendLine(string.Format("LotNumber: {0}", LotNumber));
            builder.AppendLine(string.Format("LotType: {0}", LotType));
            builder.AppendLine(string.Format("IsAllPeriod: {0}", IsAllPeriod ? 1 : 0));
            // Only whole seconds are sent, because the format drops the fractional part, and '/'
            // and ':' become the current culture's separators. These are local times, whereas the
            // summary requests send GMT; booleans on the neighbouring lines go out as 1 or 0.
            builder.AppendLine(string.Format("SearchBeginTimeLocal: {0:yyyy/MM/dd HH:mm:ss}", SearchBeginTimeLocal));
            builder.AppendLine(string.Format("SearchEndTimeLocal: {0:yyyy/MM/dd HH:mm:ss}", SearchEndTimeLocal));
            builder.AppendLine(string.Format("IsHitSavingData: {0}", IsHitSavingData ? 1 : 0));
            builder.AppendLine(string.Format("ConfigId: {0}", ConfigId));
            return builder.ToString();
        }
    }

    /// <summary>履歴検索 応答（HistSearch / HistSearchStop）</summary>
    public class HistSearchResponse : ResponseBase
    {
        /// <summary>検索結果保存リスト</summary>
        private List<HistorySummaryData> histSearchResultList;

        /// <summary>検索結果保存リスト</summary>
        public List<HistorySummaryData> HistSearchResultList
        {
            get { return this.histSearchResultList; }
        }

        /// <summary>応答Text解析</summary>
        internal static HistSearchResponse Parse(Dictionary<string, string> dict)
        {
            HistSearchResponse objRes = new HistSearchResponse();
            objRes.ParseBaseItem(dict);

            // On a non-zero Status the list is never created, so HistSearchResultList returns null
            // rather than an empty list and callers must test for null.
            if( objRes.Status == 0 ) {
                objRes.histSearchResultList = new List<HistorySummaryData>();

                // RecordNum gives the count, and records are numbered from 1. With RecordNum 3 the
                // loop parses suffixes "1", "2" and "3", reading "ProjectId1" through "ProjectId3"
                // and so on. A count of 0 or below leaves the list empty but not null.
                int cnt = GetInt(dict, "RecordNum");
                for( int loop = 1; loop <= cnt; loop ++ ) {
                    objRes.histSearchResultList.Add(HistorySummaryData.Parse(dict, loop.ToString()));
                }
            }
            return objRes;
        }
    }

    /// <summary>履歴検索進捗 要求</summary>
    public class HistSearchProgressRequest : HistoryRequestBase
    {
        /// <summary>構築子</summary>
        public HistSearchProgressRequest()
        {
            // There is no CreateCommandString override, so only the base text is sent; the stop
            // request below works the same way.
            this._command = "HistSearchProgress";
            this._type = CommandType.Request;
        }
    }

    /// <summary>履歴検索進捗 応答</summary>
    public class HistSearchProgressResponse : ResponseBase
    {
        /// <summary>検索済み件数</summary>
        public int SummaryPos { get; private set; }
        /// <summary>検索対象件数</summary>
        public int SummaryCount { get; private set; }

        /// <summary>応答Text解析</summary>
        internal static HistSearchProgressResponse Parse(Dictionary<string, string> dict)
        {
            HistSearchProgressResponse objRes = new HistSearchProgressResponse();
            objRes.ParseBaseItem(dict);

            if( objRes.Status == 0 ) {
                // Both counts stay 0 when Status is not 0.
                objRes.SummaryPos = GetInt(dict, "SummaryPos");
                objRes.SummaryCount = GetInt(dict, "SummaryCount");
            }
            return objRes;
        }
    }

    /// <summary>履歴検索中断 要求</summary>
    public class HistSearchStopRequest : HistoryRequestBase
    {
        /// <summary>構築子</summary>
        public HistSearchStopRequest()
        {
            this._command = "HistSearchStop";
            this._type = CommandType.Request;
        }
    }

    /// <summary>履歴データ取得 要求（応答は GetHistDataResponse）</summary>
    public class GetHistDataRequest : HistoryRequestBase
    {
        /// <summary>保存データ格納パス</summary>
        public string SaveFilePath { get; set; } = string.Empty;

        /// <summary>構築子</summary>
        public GetHistDataRequest()
        {
            this._command = "GetHistData";
            this._type = CommandType.Request;
        }

        /// <summary>要求文字列の生成</summary>
        internal override string CreateCommandString()
        {
            StringBuilder builder = new StringBuilder(base.CreateCommandString());
            builder.AppendLine(string.Format("SaveFilePath: {0}", SaveFilePath));
            return builder.ToString();
        }
    }
}
