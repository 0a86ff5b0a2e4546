/*
 * Defines plain records for saved historical data summaries, view settings lists and graph list
 * rows, plus static Parse factories that fill them from response objects. Each Parse overload
 * builds a new instance with an object initializer, copying ids, names, lot information, GMT save
 * times, counts and the storage path field by field from its source. HistoricalValueSummary
 * extends the summary with a plot time and has its own pair of Parse overloads.
 * GetBackupTalsaroPath derives a root folder from saveFilePath, so it depends on that field having
 * been set, for example by Parse. GuardBandList holds text fields that start empty and a graph
 * object reference.
 */
using System;
using Talsaro.App.Common;
using Talsaro.App.DaldaVik;
using Talsaro.App.EvreRel;

namespace Talsaro.App.HistManager
{
    public class HistoricalSummary
    {
        /// <summary>プロジェクト番号</summary>
        public int projectId = -1;
        /// <summary>プロジェクト名</summary>
        public string projectName;
        /// <summary>サーバ番号</summary>
        public int serverId = -1;
        /// <summary>サーバ名</summary>
        public string serverName;
        /// <summary>ドライバ番号</summary>
        public int driverId = -1;
        /// <summary>ドライバ名</summary>
        public string driverName;
        /// <summary>グループ番号</summary>
        public int groupId = -1;
        /// <summary>グループ名/// </summary>
        public string groupName;
        /// <summary>グループ設定情報</summary>
        public GroupConfig groupConfig;
        /// <summary>ヒストリインデックス</summary>
        public int histIndex;
        /// <summary>履歴番号</summary>
        public int historicalId = -1;
        /// <summary>サブ番号</summary>
        public int historicalSubId = -1;
        /// <summary>代表ロット番号</summary>
        public string primaryLotNumber;
        /// <summary>代表ロット種類</summary>
        public string primaryLotType;
        /// <summary>保存開始時刻(GMT)</summary>
        public DateTime saveBeginTimeGMT;
        /// <summary>保存終了時刻(GMT)</summary>
        public DateTime saveEndTimeGMT;
        /// <summary>コンフィグ番号</summary>
        public int confFileId = -1;
        /// <summary>新規登録数</summary>
        public int dataNum;
        /// <summary>保存データ格納パス</summary>
        public string saveFilePath;
        /// <summary>
        /// Neither Parse overload sets this flag or groupConfig, so instances built by Parse keep
        /// false and null here until a caller assigns them.
        /// </summary>
        public bool isLongDisplayPeriod;  // 長期履歴かどうか

        /// <summary>
        /// 履歴サマリ情報要求応答から変換する
        /// </summary>
        /// <param name="summaryData">履歴サマリ情報</param>
        /// <returns>変換データ</returns>
        internal static HistoricalSummary Parse(HistoryResponseBase summaryData)
        {
            // Copies each id, name, lot value, time, count and path one to one from the response;
            // nothing is checked or converted, so the -1 defaults are replaced by whatever the
            // source holds.
            var result = new HistoricalSummary
            {
                projectId = summaryData.ProjectId,
                projectName = summaryData.ProjectName,
                serverId = summaryData.ServerId,
                serverName = summaryData.ServerName,
                driverId = summaryData.DriverId,
                driverName = summaryData.DriverName,
                groupId = summaryData.GroupId,
                groupName = summaryData.GroupName,
                histIndex = summaryData.HistIndex,
                historicalId = summaryData.HistoricalId,
                historicalSubId = summaryData.HistoricalSubId,
                primaryLotNumber = summaryData.PrimaryLotNumber,
                primaryLotType = summaryData.PrimaryLotType,
                saveBeginTimeGMT = summaryData.SaveBeginTimeGMT,
                saveEndTimeGMT = summaryData.SaveEndTimeGMT,
                confFileId = summaryData.ConfFileId,
                dataNum = summaryData.DataNum,
                saveFilePath = summaryData.SaveFilePath,
            };
            // The result holds only copied values, not a reference to summaryData.
            return result;
        }

        /// <summary>
        /// Derives the root folder of saved data by cutting saveFilePath at a marker directory. The
        /// path must be non-null and contain one of the two markers; with neither, index is -1 and
        /// Substring throws ArgumentOutOfRangeException.
        /// </summary>
        public string GetBackupTalsaroPath()
        {
            string retPath = string.Empty;

            // The marker is wrapped in separators on both sides, so folders such as MyTalsaroData
            // or TalsaroDataOld do not match. Example with backslash separators:
            // D:\Backup\TalsaroData\Project#1\a.dat gives index 9.
            int index = this.saveFilePath.IndexOf(System.IO.Path.DirectorySeparatorChar + "TalsaroData" + System.IO.Path.DirectorySeparatorChar);
            if (0 <= index)
            {
                // 通常履歴
                var topPath = this.saveFilePath.Substring(0, index);
                // Continuing the example, topPath is D:\Backup and the result is
                // D:\Backup\Talsaro, a sibling of the data folder rather than the data folder
                // itself.
                retPath = System.IO.Path.Combine(topPath, "Talsaro");
            }
            else
            {
                // 長期履歴
                index = this.saveFilePath.IndexOf(System.IO.Path.DirectorySeparatorChar + "Project#");
                // Keeps everything before the first separator followed by Project#, so
                // E:\Long\Project#2\b.dat yields E:\Long; unlike the other branch, no folder name
                // is appended.
                retPath = this.saveFilePath.Substring(0, index);
            }

            return retPath;
        }

        /// <summary>
        /// (クラウド)履歴サマリ情報要求応答から変換する
        /// </summary>
        /// <param name="summaryData">(クラウド)履歴サマリ情報</param>
        /// <returns>変換データ</returns>
        internal static HistoricalSummary Parse(HistSummaryData summaryData)
        {
            // Same field-by-field copy as the other Parse overload, taken from the cloud summary
            // type; groupConfig and isLongDisplayPeriod again keep their defaults.
            var result = new HistoricalSummary
            {
                projectId = summaryData.ProjectId,
                projectName = summaryData.ProjectName,
                serverId = summaryData.ServerId,
                serverName = summaryData.ServerName,
                driverId = summaryData.DriverId,
                driverName = summaryData.DriverName,
                groupId = summaryData.GroupId,
                groupName = summaryData.GroupName,
                histIndex = summaryData.HistIndex,
                historicalId = summaryData.HistoricalId,
                historicalSubId = summaryData.HistoricalSubId,
                primaryLotNumber = summaryData.PrimaryLotNumber,
                primaryLotType = summaryData.PrimaryLotType,
                saveBeginTimeGMT = summaryData.SaveBeginTimeGMT,
                saveEndTimeGMT = summaryData.SaveEndTimeGMT,
                confFileId = summaryData.ConfFileId,
                dataNum = summaryData.DataNum,
                saveFilePath = summaryData.SaveFilePath,
            };
            return result;
        }

    }

    /// <summary>
    /// Adds a GMT plot time to the base summary fields.
    /// </summary>
    public class HistoricalValueSummary : HistoricalSummary
    {
        /// <summary>プロット時刻(GMT)</summary>
        public DateTime plotTimeGMT;

        /// <summary>
        /// Copies the same fields as the base Parse plus PlotTimeGMT. The base Parse methods are
        /// not reused, so a field added to the base copy must also be added to both overloads here.
        /// </summary>
        internal static HistoricalValueSummary Parse(HistoryValueSummaryData summaryData)
        {
            var result = new HistoricalValueSummary()
            {
                projectId = summaryData.ProjectId,
                projectName = summaryData.ProjectName,
                serverId = summaryData.ServerId,
                serverName = summaryData.ServerName,
                driverId = summaryData.DriverId,
                driverName = summaryData.DriverName,
                groupId = summaryData.GroupId,
                groupName = summaryData.GroupName,
                histIndex = summaryData.HistIndex,
                historicalId = summaryData.HistoricalId,
                historicalSubId = summaryData.HistoricalSubId,
                primaryLotNumber = summaryData.PrimaryLotNumber,
                primaryLotType = summaryData.PrimaryLotType,
                saveBeginTimeGMT = summaryData.SaveBeginTimeGMT,
                saveEndTimeGMT = summaryData.SaveEndTimeGMT,
                confFileId = summaryData.ConfFileId,
                dataNum = summaryData.DataNum,
                plotTimeGMT = summaryData.PlotTimeGMT,
                saveFilePath = summaryData.SaveFilePath,
            };
            return result;
        }

        /// <summary>
        /// Same copy from HistValueSummaryData, whose members used here match those of
        /// HistoryValueSummaryData.
        /// </summary>
        internal static HistoricalValueSummary Parse(HistValueSummaryData summaryData)
        {
            var result = new HistoricalValueSummary()
            {
                projectId = summaryData.ProjectId,
                projectName = summaryData.ProjectName,
                serverId = summaryData.ServerId,
                serverName = summaryData.ServerName,
                driverId = summaryData.DriverId,
                driverName = summaryData.DriverName,
                groupId = summaryData.GroupId,
                groupName = summaryData.GroupName,
                histIndex = summaryData.HistIndex,
                historicalId = summaryData.HistoricalId,
                historicalSubId = summaryData.HistoricalSubId,
                primaryLotNumber = summaryData.PrimaryLotNumber,
                primaryLotType = summaryData.PrimaryLotType,
                saveBeginTimeGMT = summaryData.SaveBeginTimeGMT,
                saveEndTimeGMT = summaryData.SaveEndTimeGMT,
                confFileId = summaryData.ConfFileId,
                dataNum = summaryData.DataNum,
                plotTimeGMT = summaryData.PlotTimeGMT,
                saveFilePath = summaryData.SaveFilePath,
            };
            return result;
        }
    }

    /// <summary>
    /// 表示設定リスト情報
    /// </summary>
    public class ViewSettingList
    {
        /// <summary>プロジェクト名</summary>
        public string projectName = string.Empty;
        /// <summary>グループ名</summary>
        public string groupName = string.Empty;
        /// <summary>グループリストファイル時刻(GMT)</summary>
        public DateTime fileTimeGMT;
        /// <summary>ファイルパス</summary>
        public string filePath = string.Empty;

        /// <summary>
        /// Copies the four list fields; a null value in the source replaces the string.Empty
        /// defaults with null.
        /// </summary>
        internal static ViewSettingList Parse(ViewSettingListData listData)
        {
            var result = new ViewSettingList()
            {
                projectName = listData.ProjectName,
                groupName = listData.GroupName,
                fileTimeGMT = listData.FileTimeGMT,
                filePath = listData.FilePath,
            };
            return result;
        }
    }
    /// <summary>
    /// GraphListのレコード情報
    /// </summary>
    public class GuardBandList
    {
        /// <summary>
        /// Graph object for this row; it stays null unless a caller assigns it, while every string
        /// field of the class starts as an empty string.
        /// </summary>
        public BaseGraphInfo GraphInfo = null;
        /// <summary>
        /// GraphName
        /// </summary>
        public string GraphName = "";
        /// <summary>
        /// プロジェクト名
        /// </summary>
        public string ProjectName = "";
        public string GroupName = "";
        /// <summary>
        /// S_DY_COMMENT
        /// </summary>
        public string DriverComment = "";
        /// <summary>
        /// DISP_FORM
        /// </summary>
        public string Cycle = "";
        /// <summary>
        /// LAPC_COMMENT
        /// </summary>
        public string Comment = "";
        /// <summary>
        /// FilePath
        /// </summary>
        public string FilePath = "";
        /// <summary>
        /// SaveDate
        /// </summary>
        public string SaveDate = "";
    }
}
