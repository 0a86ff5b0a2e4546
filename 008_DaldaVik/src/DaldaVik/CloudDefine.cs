/*
 * Defines the request and response shapes for building batch CSV files of history data, fetching
 * one such CSV, and searching history values. Requests derive from AzureRequestBase, and their
 * ToString prepends the base text to a multi-line summary for logging. Responses carry an int
 * Status plus a derived count.
 */
using System;

namespace Talsaro.App.DaldaVik
{
    /// <summary>
    /// Request for creating batch CSV files. IDs default to -1, the dates to DateTime.MinValue and
    /// NumberOfRows to 10000 unless the sender sets them.
    /// </summary>
    public class CreateBatchCsvHistDataRequest : AzureRequestBase
    {
        //対象データベース SQLServer/CosmosDB
        //接続文字列の取得はControllerにて行うこと！
        public int ProjectId { get; set; } = -1;
        public int ServerId { get; set; } = -1;
        public int DriverId { get; set; } = -1;
        public int GroupId { get; set; } = -1;

        //検索条件（通番子一致検索）
        public string LotNumber { get; set; } = string.Empty;
        //検索条件（ロット種別一致検索）
        public string LotType { get; set; } = string.Empty;
        //検索条件（通番子・ロット種別検索指定OFFのとき指定する）
        public bool IsAllPeriod { get; set; } = false;
        //検索条件（検索期間の開始日時 Local）
        public DateTime SearchBeginTimeLocal { get; set; } = DateTime.MinValue;
        //検索条件（検索期間の終了日時 Local）
        public DateTime SearchEndTimeLocal { get; set; } = DateTime.MinValue;

        //保存条件
        //ヒット保存したデータを検索条件に入れる
        public bool IsHitSavingData { get; set; } = false;
        //保存条件（ 定周期保存条件の定義を識別するID）
        public int ConfigId { get; set; } = -1;
        //保存条件（変化点保存 のとき、保存対象信号が選択なしの場合に、このパラメータが活用される（全部ちょうだいの条件））
        public bool TargetAllSignals { get; set; } = false;

        //検索 中止条件
        public int NumberOfRows { get; set; } = 10000;

        //指定された周期重複データ・出力種類列（全部 , 最新は最初4列とDATA重複)
        public int OutputInterval { get; set; }
        //指定された日に分割ボタン
        public bool ByEachDay { get; set; }
        //検索対象信号リスト
        public System.Collections.Generic.List<int> ShowSignalList { get; set; } = new System.Collections.Generic.List<int>();
        public int DispForm { get; set; }
        public int CsvEncoding { get; set; }
        public string DeviceId { get; set; } = string.Empty;

        /// <summary>
        /// Builds a braced, multi-line log string. Dates are formatted as yyyy/MM/dd HH:mm:ss, and
        /// the signal list is appended at the end.
        /// </summary>
        public override string ToString()
        {
            return "{" + base.ToString()
                + string.Format(",\nProjectId:{0}, ServerId:{1}, DriverId:{2}, GroupId:{3},\n",
                    ProjectId, ServerId, DriverId, GroupId)
                + string.Format("LotNumber:{0}, LotType:{1}, IsAllPeriod:{2}, \n",
                    LotNumber, LotType, IsAllPeriod)
                + string.Format("SearchBeginTimeLocal:{0:yyyy/MM/dd HH:mm:ss}, SearchEndTimeLocal:{1:yyyy/MM/dd HH:mm:ss},\n",
                    SearchBeginTimeLocal, SearchEndTimeLocal)
                + string.Format("IsHitSavingData:{0}, ConfigId:{1}, TargetAllSignals:{2}, \n",
                    IsHitSavingData, ConfigId, TargetAllSignals)
                + string.Format("OutputInterval:{0}, ByEachDay:{1}, NumberOfRows:{2}, DispForm:{3}",
                    OutputInterval, ByEachDay, NumberOfRows, DispForm)
                + string.Format("CsvEncoding:{0}, ",
                    CsvEncoding)
                + this.GetShowSignalListString() + "}";

        }

        /// <summary>
        /// Joins the signal numbers with ", " inside braces: for example [3, 7] gives "{3, 7}" and
        /// an empty list gives "{}".
        /// </summary>
        private string GetShowSignalListString()
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append("{");
            string separator = string.Empty;
            foreach (var item in ShowSignalList)
            {
                builder.Append(separator + item.ToString());
                separator = ", ";
            }
            builder.Append("}");
            return builder.ToString();
        }
    }

    /// <summary>
    /// Result of a batch CSV creation: a status and the paths of the CSV files that were written.
    /// </summary>
    public class CreateBatchCsvHistDataResponse
    {
        public int Status { get; set; }
        public System.Collections.Generic.List<string> CsvFilePathList { get; set; } = new System.Collections.Generic.List<string>();
        /// <summary>
        /// JsonIgnore keeps this derived count out of System.Text.Json output; it is recomputed
        /// from CsvFilePathList, and a null list counts as 0.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public int RecordNum
        {
            get
            {
                if (this.CsvFilePathList == null) { return 0; }
                return this.CsvFilePathList.Count;
            }
        }

        public override string ToString()
        {
            return "{" + string.Format(
                "Status:{0}, RecordNum:{1} ", Status, RecordNum) + "}";
        }
    }

    /// <summary>
    /// Requests the contents of one CSV file, identified by its path.
    /// </summary>
    public class GetBatchCsvHistDataRequest : AzureRequestBase
    {
        public string CsvFilePath { get; set; } = string.Empty;

        public override string ToString()
        {
            return base.ToString()
                + "\nCsvFilePath:" + CsvFilePath;
        }
    }

    public class GetBatchCsvHistDataResponse
    {
        public string CsvDataString { get; set; } = string.Empty;
        public int Status { get; set; }
        /// <summary>
        /// Counts UTF-16 characters of the string, not encoded bytes, and a null string counts as
        /// 0. It has no JsonIgnore, so serialization includes it.
        /// </summary>
        public int Bytes
        {
            get
            {
                if (this.CsvDataString == null) { return 0; }
                return this.CsvDataString.Length;
            }
        }
        public override string ToString()
        {
            // Shows at most the first 10 characters: "abcdefghijkl" becomes "abcdefghij...", while
            // a 10-character string is shown whole.
            string csv = 10 < this.CsvDataString.Length ? this.CsvDataString.Substring(0, 10) + "..." : this.CsvDataString;
            return "{" + string.Format(
                "Status:{0}, Bytes:{1}, csvDataStr:{2}", Status, Bytes, csv) + "}";
        }
    }

    /// <summary>
    /// Search request for history values; it shares the target IDs, lot and period fields with the
    /// CSV request and adds per-signal value conditions.
    /// </summary>
    public class HistValueSearchRequest : AzureRequestBase
    {
        //対象データベース SQLServer/CosmosDB
        //接続文字列の取得はControllerにて行うこと！
        public int ProjectId { get; set; } = -1;
        public int ServerId { get; set; } = -1;
        public int DriverId { get; set; } = -1;
        public int GroupId { get; set; } = -1;

        //検索条件（通番子一致検索）
        public string LotNumber { get; set; } = string.Empty;
        //検索条件（ロット種別一致検索）
        public string LotType { get; set; } = string.Empty;
        //検索条件（通番子・ロット種別検索指定OFFのとき指定する）
        public bool IsAllPeriod { get; set; } = false;
        //検索条件（検索期間の開始日時 Local）
        public DateTime SearchBeginTimeLocal { get; set; } = DateTime.MinValue;
        //検索条件（検索期間の終了日時 Local）
        public DateTime SearchEndTimeLocal { get; set; } = DateTime.MinValue;

        //保存条件
        //ヒット保存したデータを検索条件に入れる
        public bool IsHitSavingData { get; set; } = false;
        //保存条件（ 定周期保存条件の定義を識別するID）
        public int ConfigId { get; set; } = -1;

        //個別条件検索
        public System.Collections.Generic.List<Talsaro.App.Common.VALUE_SEARCH_CONDITION> ValueSearchList { get; set; }
        = new System.Collections.Generic.List<Talsaro.App.Common.VALUE_SEARCH_CONDITION>();
        public int ChangePointSearch { get; set; }
        public int CompareType { get; set; }

        public override string ToString()
        {
            return "{" + base.ToString()
                + string.Format(",\nProjectId:{0}, ServerId:{1}, DriverId:{2}, GroupId:{3},\n",
                    ProjectId, ServerId, DriverId, GroupId)
                + string.Format("LotNumber:{0}, LotType:{1}, IsAllPeriod:{2}, \n",
                    LotNumber, LotType, IsAllPeriod)
                + string.Format("SearchBeginTimeLocal:{0:yyyy/MM/dd HH:mm:ss}, SearchEndTimeLocal:{1:yyyy/MM/dd HH:mm:ss},\n",
                    SearchBeginTimeLocal, SearchEndTimeLocal)
                + string.Format("IsHitSavingData:{0}, ConfigId:{1}, ChangePointSearch:{2}, CompareType:{3}",
                    IsHitSavingData, ConfigId, ChangePointSearch, CompareType)
                + this.GetValueSearchListString() + "}";

        }

        /// <summary>
        /// Writes each condition as
        /// "{SignalID,DevAddress,DataType,TermID,ConditionType,ConditionValue,ConditionSignalID,}",
        /// each field followed by a comma, and joins the conditions with ", " inside outer braces.
        /// </summary>
        private string GetValueSearchListString()
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append("{");
            string separator = string.Empty;
            foreach (var item in ValueSearchList)
            {
                builder.Append(separator + "{");
                builder.Append(item.SignalID.ToString() + ",");
                builder.Append(item.DevAddress + ",");
                builder.Append(item.DataType.ToString() + ",");
                builder.Append(item.TermID.ToString() + ",");
                builder.Append(item.ConditionType.ToString() + ",");
                builder.Append(item.ConditionValue.ToString() + ",");
                builder.Append(item.ConditionSignalID.ToString() + ",");
                builder.Append("}");
                separator = ", ";
            }
            builder.Append("}");
            return builder.ToString();
        }
    }

    public class HistValueSearchResponse
    {
        // Status の値(Talsaro.App.DataManagerUtility.Error の番号)
        public enum RESULT_CODE
        {
            ERR_UNKONWN = 1,                    // INTERNAL_ERR
            ERR_INVALID_PARAM = 14,             // COMMUNICATION_FORMAT_ERR
            ERR_NO_HIT_WITHIN_LIMITATION = 35,  // SEARCH_HIST_SUMMARY_COUNT_OVER_LIMIT
        }
        /// <summary>
        /// Holds a plain int, so comparing it with RESULT_CODE needs a cast such as
        /// (int)RESULT_CODE.ERR_INVALID_PARAM, which is 14.
        /// </summary>
        public int Status { get; set; }
        public System.Collections.Generic.List<HistValueSummaryData> SummaryList { get; set; }
            = new System.Collections.Generic.List<HistValueSummaryData>();
        /// <summary>
        /// Excluded from JSON and derived from SummaryList, with 0 for a null list.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public int RecordNum
        {
            get
            {
                if (this.SummaryList == null) { return 0; }
                return this.SummaryList.Count;
            }
        }

        public override string ToString()
        {
            return "{" + string.Format(
                "Status:{0}, RecordNum:{1}",
                    Status, RecordNum) + "}";
        }
    }

}
