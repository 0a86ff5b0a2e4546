/*
 * Builds three summary-lookup requests and parses their responses: stepping from a known history
 * to the next or previous one, finding the summary relative to a detection time, and fetching one
 * by history number. Each request sets its command name and type in its constructor. It then
 * appends "Key: value" lines after the text from the base CreateCommandString. Each response parse
 * reads the base items first and fills the summary fields, with an empty key suffix, only when
 * Status is 0.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Talsaro.App.EvreRel
{
    /// <summary>
    /// 検出日時に対するサマリーの位置（"Pos:" 行には数値で送る）
    /// </summary>
    public enum DetectGMTPositionType : int
    {
        /// <summary>指定日時より前のサマリー</summary>
        FindPrev = -1,
        /// <summary>指定日時を含むサマリー</summary>
        FindCurrent = 0,
        /// <summary>指定日時より後のサマリー</summary>
        FindNext = 1,
    }

    /// <summary>次（前）のサマリー取得 要求</summary>
    public class GetSummaryNextDataRequest : HistoryRequestBase
    {
        /// <summary>
        /// Written as 1 for true and 0 for false. The id and number properties default to -1 and
        /// the path to empty until set, and those defaults are sent as they are.
        /// </summary>
        public bool IsNext { get; set; }
        public int ProjectId { get; set; } = -1;
        public int ServerId { get; set; } = -1;
        public int DriverId { get; set; } = -1;
        public int GroupId { get; set; } = -1;
        /// <summary>
        /// Unsigned here although HistoryResponseBase.HistIndex is an int, so passing a response's
        /// index back in needs a cast.
        /// </summary>
        public uint HistIndex { get; set; }
        public int HistoricalId { get; set; } = -1;
        public int HistoricalSubId { get; set; } = -1;
        public string SaveFilePath { get; set; } = string.Empty;
        public int ConfFileId { get; set; } = -1;

        /// <summary>構築子</summary>
        public GetSummaryNextDataRequest()
        {
            // Sets the command name and request type kept by the base class; the other request
            // classes in this namespace do the same with their own command names.
            this._command = "GetSummaryNextData";
            this._type = CommandType.Request;
        }

        /// <summary>要求文字列の生成</summary>
        internal override string CreateCommandString()
        {
            // Begins with the text the base class produces and adds one "Key: value" line per
            // property in a fixed order. AppendLine ends each line with Environment.NewLine, and
            // string.Format renders the numbers with the current culture.
            StringBuilder builder = new StringBuilder(base.CreateCommandString());
            builder.AppendLine(string.Format("IsNext: {0}", IsNext ? 1 : 0));
            builder.AppendLine(string.Format("ProjectId: {0}", ProjectId));
            builder.AppendLine(string.Format("ServerId: {0}", ServerId));
            builder.AppendLine(string.Format("DriverId: {0}", DriverId));
            builder.AppendLine(string.Format("GroupId: {0}", GroupId));
            builder.AppendLine(string.Format("HistIndex: {0}", HistIndex));
            builder.AppendLine(string.Format("HistoricalId: {0}", HistoricalId));
            builder.AppendLine(string.Format("HistoricalSubId: {0}", HistoricalSubId));
            builder.AppendLine(string.Format("SaveFilePath: {0}", SaveFilePath));
            builder.AppendLine(string.Format("ConfFileId: {0}", ConfFileId));
            return builder.ToString();
        }
    }

    /// <summary>次（前）のサマリー取得 応答</summary>
    public class GetSummaryNextDataResponse : HistoryResponseBase
    {
        /// <summary>応答Text解析</summary>
        internal static GetSummaryNextDataResponse Parse(Dictionary<string, string> dict)
        {
            GetSummaryNextDataResponse objRes = new GetSummaryNextDataResponse();
            // ParseBaseItem fills Status. When Status is not 0 the summary fields keep their
            // constructor defaults, so a failed lookup shows ids of -1 rather than data.
            objRes.ParseBaseItem(dict);
            if( objRes.Status == 0 ) {
                // A single summary comes back under plain keys, so the suffix is empty, unlike
                // HistSearch results, whose keys end in the record number.
                objRes.ParseHistoryItem(dict, string.Empty);
            }
            return objRes;
        }
    }

    /// <summary>検出日時によるサマリー取得 要求</summary>
    public class GetSummaryDetectGMTRequest : HistoryRequestBase
    {
        public DetectGMTPositionType Pos { get; set; }
        public int ProjectId { get; set; } = -1;
        public int ServerId { get; set; } = -1;
        public int DriverId { get; set; } = -1;
        public int GroupId { get; set; } = -1;
        public DateTime DetectTimeGMT { get; set; }

        /// <summary>構築子</summary>
        public GetSummaryDetectGMTRequest()
        {
            this._command = "GetSummaryDetectGMT";
            this._type = CommandType.Request;
        }

        /// <summary>要求文字列の生成</summary>
        internal override string CreateCommandString()
        {
            StringBuilder builder = new StringBuilder(base.CreateCommandString());
            // The cast writes the member's number: FindPrev gives "Pos: -1", FindCurrent "Pos: 0"
            // and FindNext "Pos: 1", so renumbering the enum changes what is sent.
            builder.AppendLine(string.Format("Pos: {0}", (int)Pos));
            builder.AppendLine(string.Format("ProjectId: {0}", ProjectId));
            builder.AppendLine(string.Format("ServerId: {0}", ServerId));
            builder.AppendLine(string.Format("DriverId: {0}", DriverId));
            builder.AppendLine(string.Format("GroupId: {0}", GroupId));
            // Milliseconds go out as three digits. In this custom format, '/' and ':' stand for
            // the current culture's date and time separators, so the text follows the thread
            // culture. The value is formatted as given, whatever its Kind; no conversion to GMT
            // happens here.
            builder.AppendLine(string.Format("DetectTimeGMT: {0:yyyy/MM/dd HH:mm:ss.fff}", DetectTimeGMT));
            return builder.ToString();
        }
    }

    /// <summary>検出日時によるサマリー取得 応答</summary>
    public class GetSummaryDetectGMTResponse : HistoryResponseBase
    {
        /// <summary>応答Text解析</summary>
        internal static GetSummaryDetectGMTResponse Parse(Dictionary<string, string> dict)
        {
            GetSummaryDetectGMTResponse objRes = new GetSummaryDetectGMTResponse();
            objRes.ParseBaseItem(dict);
            if( objRes.Status == 0 ) {
                objRes.ParseHistoryItem(dict, string.Empty);
            }
            return objRes;
        }
    }

    /// <summary>履歴番号指定のサマリー取得 要求</summary>
    public class GetSummaryAssignRequest : HistoryRequestBase
    {
        public int ProjectId { get; set; } = -1;
        public int ServerId { get; set; } = -1;
        public int DriverId { get; set; } = -1;
        public int GroupId { get; set; } = -1;
        public int HistoricalId { get; set; } = -1;
        public int HistoricalSubId { get; set; } = -1;

        /// <summary>構築子</summary>
        public GetSummaryAssignRequest()
        {
            this._command = "GetSummaryAssign";
            this._type = CommandType.Request;
        }

        /// <summary>要求文字列の生成</summary>
        internal override string CreateCommandString()
        {
            // Only identifiers and the history and sub numbers are sent, with no time, position or
            // path, unlike the other two summary requests.
            StringBuilder builder = new StringBuilder(base.CreateCommandString());
            builder.AppendLine(string.Format("ProjectId: {0}", ProjectId));
            builder.AppendLine(string.Format("ServerId: {0}", ServerId));
            builder.AppendLine(string.Format("DriverId: {0}", DriverId));
            builder.AppendLine(string.Format("GroupId: {0}", GroupId));
            builder.AppendLine(string.Format("HistoricalId: {0}", HistoricalId));
            builder.AppendLine(string.Format("HistoricalSubId: {0}", HistoricalSubId));
            return builder.ToString();
        }
    }

    /// <summary>履歴番号指定のサマリー取得 応答</summary>
    public class GetSummaryAssignResponse : HistoryResponseBase
    {
        /// <summary>応答Text解析</summary>
        internal static GetSummaryAssignResponse Parse(Dictionary<string, string> dict)
        {
            GetSummaryAssignResponse objRes = new GetSummaryAssignResponse();
            objRes.ParseBaseItem(dict);
            if( objRes.Status == 0 ) {
                objRes.ParseHistoryItem(dict, string.Empty);
            }
            return objRes;
        }
    }
}
