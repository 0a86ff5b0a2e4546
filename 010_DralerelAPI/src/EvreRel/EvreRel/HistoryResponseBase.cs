/*
 * Holds one history summary as read-only values over protected fields: project, server, driver and
 * group ids with their names, the history index and numbers, the primary lot, the GMT save span,
 * the config number, the new-entry count and the storage path. ParseHistoryItem fills every field
 * from a dictionary of response text. It appends a suffix to each key, so one dictionary can carry
 * a single record (empty suffix) or several numbered ones. HistorySummaryData adds only a factory
 * that creates an object and runs that parse. An object that was never parsed reports -1 for the
 * ids and numbers, empty strings, zero for histIndex and dataNum, and DateTime.MinValue for both
 * times.
 */
using System;
using System.Collections.Generic;

namespace Talsaro.App.EvreRel
{
    /// <summary>
    /// 履歴概略情報（サマリー）を返す応答の共通部
    /// </summary>
    public class HistoryResponseBase : ResponseBase
    {
        /// <summary>プロジェクトId</summary>
        protected int projectId = -1;
        /// <summary>プロジェクト名</summary>
        protected string projectNameStr = string.Empty;
        /// <summary>サーバーコンフィグId</summary>
        protected int serverId = -1;
        /// <summary>サーバー名</summary>
        protected string serverNameStr = string.Empty;
        /// <summary>ドライバーコンフィグId</summary>
        protected int driverId = -1;
        /// <summary>ドライバー名</summary>
        protected string driverNameStr = string.Empty;
        /// <summary>グループId</summary>
        protected int groupId = -1;
        /// <summary>グループ名</summary>
        protected string groupNameStr = string.Empty;
        /// <summary>ヒストリインデックス</summary>
        protected int histIndex;
        /// <summary>履歴番号</summary>
        protected int historicalId = -1;
        /// <summary>サブ番号</summary>
        protected int historicalSubId = -1;
        /// <summary>代表ロット番号</summary>
        protected string primaryLotNumberStr = string.Empty;
        /// <summary>代表ロット種類</summary>
        protected string primaryLotTypeStr = string.Empty;
        /// <summary>保存開始時刻(GMT)</summary>
        protected DateTime saveBeginTimeGMT;
        /// <summary>保存終了時刻(GMT)</summary>
        protected DateTime saveEndTimeGMT;
        /// <summary>コンフィグ番号</summary>
        protected int confFileId = -1;
        /// <summary>新規登録数</summary>
        protected int dataNum;
        /// <summary>保存データ格納パス</summary>
        protected string saveFilePathStr = string.Empty;

        /// <summary>
        /// The getters only expose the protected fields and nothing public writes them, so the
        /// values change only through ParseHistoryItem or code in a subclass.
        /// </summary>
        public int ProjectId { get { return projectId; } }
        public string ProjectName { get { return projectNameStr; } }
        public int ServerId { get { return serverId; } }
        public string ServerName { get { return serverNameStr; } }
        public int DriverId { get { return driverId; } }
        public string DriverName { get { return driverNameStr; } }
        public int GroupId { get { return groupId; } }
        public string GroupName { get { return groupNameStr; } }
        public int HistIndex { get { return histIndex; } }
        public int HistoricalId { get { return historicalId; } }
        public int HistoricalSubId { get { return historicalSubId; } }
        public string PrimaryLotNumber { get { return primaryLotNumberStr; } }
        public string PrimaryLotType { get { return primaryLotTypeStr; } }
        public DateTime SaveBeginTimeGMT { get { return saveBeginTimeGMT; } }
        public DateTime SaveEndTimeGMT { get { return saveEndTimeGMT; } }
        public int ConfFileId { get { return confFileId; } }
        public int DataNum { get { return dataNum; } }
        public string SaveFilePath { get { return saveFilePathStr; } }

        /// <summary>
        /// 履歴概略情報の項目を解析します（HistoryValueSummaryData.Parse と同じキー）
        /// </summary>
        /// <param name="dict">応答Textの辞書</param>
        /// <param name="suffixStr">応答Textのサフィックス</param>
        internal void ParseHistoryItem(Dictionary<string, string> dict, string suffixStr)
        {
            // Every field is assigned in turn with no status check, each key being the base name
            // joined to suffixStr: with suffixStr "2" the project id comes from "ProjectId2", and
            // with an empty suffix from "ProjectId". GetInt, GetString and GetDateTime decide what
            // a missing or malformed entry yields, and that value replaces the field's default.
            projectId           = GetInt(dict, "ProjectId"              + suffixStr);
            projectNameStr      = GetString(dict, "ProjectName"         + suffixStr);
            serverId            = GetInt(dict, "ServerId"               + suffixStr);
            serverNameStr       = GetString(dict, "ServerName"          + suffixStr);
            driverId            = GetInt(dict, "DriverId"               + suffixStr);
            driverNameStr       = GetString(dict, "DriverName"          + suffixStr);
            groupId             = GetInt(dict, "GroupId"                + suffixStr);
            groupNameStr        = GetString(dict, "GroupName"           + suffixStr);
            histIndex           = GetInt(dict, "HistIndex"              + suffixStr);
            historicalId        = GetInt(dict, "HistoricalId"           + suffixStr);
            historicalSubId     = GetInt(dict, "HistoricalSubId"        + suffixStr);
            primaryLotNumberStr = GetString(dict, "PrimaryLotNumber"    + suffixStr);
            primaryLotTypeStr   = GetString(dict, "PrimaryLotType"      + suffixStr);
            saveBeginTimeGMT    = GetDateTime(dict, "SaveBeginTimeGMT"  + suffixStr);
            saveEndTimeGMT      = GetDateTime(dict, "SaveEndTimeGMT"    + suffixStr);
            confFileId          = GetInt(dict, "ConfFileId"             + suffixStr);
            dataNum             = GetInt(dict, "DataNum"                + suffixStr);
            saveFilePathStr     = GetString(dict, "SaveFilePath"        + suffixStr);
        }
    }

    /// <summary>履歴検索集計情報（HistSearch の検索結果 1 件）</summary>
    public class HistorySummaryData : HistoryResponseBase
    {
        /// <summary>応答Text解析</summary>
        /// <param name="dict">応答Textの辞書</param>
        /// <param name="suffixStr">応答Textのサフィックス</param>
        internal static HistorySummaryData Parse(Dictionary<string, string> dict, string suffixStr)
        {
            // This parse reads no status of its own, so the caller decides whether the record keys
            // are present. HistSearchResponse does this by checking Status once before looping
            // over the numbered records.
            HistorySummaryData objRes = new HistorySummaryData();
            objRes.ParseHistoryItem(dict, suffixStr);
            return objRes;
        }
    }
}
