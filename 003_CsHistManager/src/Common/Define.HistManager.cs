/*
 * Holds the history-manager part of the shared static Define class: the running terminal type,
 * product and edition, naming rules for history list files, path builders for a group's history
 * data folder, long-term trend plot intervals, CSV options, a MELSEC CPU series check and the
 * backup work folder. The public static fields are mutable and shared by every caller in the
 * process, so assigning one changes the value for all of them. The two GetHistDataDirPath
 * overloads build on each other. The numeric one returns a relative path ending with a separator,
 * and the GroupConfig one joins that path under a root after trimming the separator.
 * GetPlotInterval wraps GetPlotIntervalForAnalyzeTrend, which clamps the index into the interval
 * table before reading it.
 */
using System;
using System.IO;

namespace Talsaro.App.Common
{
    /// <summary>
    /// 共通定義クラス(履歴管理 CsHistManager が使う定義)
    /// </summary>
    public static partial class Define
    {
        #region 端末・システム種別

        /// <summary>端末種別</summary>
        public enum TerminalType
        {
            /// <summary>サーバ(収集・設定)端末</summary>
            SERVER_SETTING,
            /// <summary>リモート端末</summary>
            REMOTE_TERMINAL,
            /// <summary>共通編集ツール</summary>
            COMMON_EDITOR,
            /// <summary>モニタクライアント(履歴はサーバから取得)</summary>
            MONITOR,
        }

        /// <summary>実行中の端末種別</summary>
        public static TerminalType SYSTEM_TERMINAL_TYPE = TerminalType.SERVER_SETTING;

        /// <summary>RD(リモート表示)として実行中か</summary>
        public static bool SYSTEM_TYPE_RD = false;

        /// <summary>データアクセスサービス(管理サーバ)のプロセス名</summary>
        public const string DATA_ACCESS_SERVICE = "DAService";

        /// <summary>履歴サーバのホスト名(localhost:この PC)</summary>
        public static string TARGET_SERVER_HOST = "localhost";

        /// <summary>製品名(共有フォルダ名)</summary>
        public const string PRODUCT_NAME = "Talsaro";

        /// <summary>クラウド設定</summary>
        public static CloudConfig CloudConfig { get; set; }

        /// <summary>閲覧設定の参照先</summary>
        public enum VIEW_SETTING_REF
        {
            /// <summary>ローカル</summary>
            LOCAL,
            /// <summary>履歴情報作成</summary>
            CEREATE_HISTORICAL_INFO,
            /// <summary>リモート(バックアップ)</summary>
            REMOTE,
        }

        /// <summary>製品(0:ミランダ 1:キャット)</summary>
        public enum PRODUCT_ID
        {
            /// <summary>
            /// The explicit values fix the number of each member, so reordering the members does
            /// not change what they convert to.
            /// </summary>
            MIRANDA = 0,
            CAT = 1,
        }

        /// <summary>エディション(0:社内版 3:製品版)</summary>
        public enum INSTALL_MODE
        {
            /// <summary>
            /// The values are not contiguous, so casting 1 or 2 to INSTALL_MODE gives a value that
            /// matches no named member.
            /// </summary>
            IN_HOUSE = 0,
            PRODUCT = 3,
        }

        /// <summary>実行中の製品</summary>
        public static PRODUCT_ID ProductMode = PRODUCT_ID.MIRANDA;

        /// <summary>実行中のエディション</summary>
        public static INSTALL_MODE TalsaroInstallMode = INSTALL_MODE.PRODUCT;

        #endregion

        #region 履歴データ

        /// <summary>履歴リストファイル(旧形式)</summary>
        public const string HISTORY_LST_FILENAME_LEGACY = "TalsaroHistory.lst";
        /// <summary>履歴リストファイルの検索パターン(長さはファイル名と同じ)</summary>
        public const string HISTORY_LST_FILENAME_FORMAT = "TalsaroHistory????.lst";
        /// <summary>履歴リストファイル名の先頭部</summary>
        public const string HISTORY_LST_FILENAME_TOP = "TalsaroHistory";
        /// <summary>履歴リストファイル名の番号部</summary>
        public const string HISTORY_LST_FILENAME_NUM = "0000";
        /// <summary>履歴リストファイル1つの行数</summary>
        public const int HISTORY_LST_ROW_MAX = 10000;

        /// <summary>履歴サマリ検索の上限件数</summary>
        public static int SEARCH_HIST_SUMMARY_COUNT_LIMIT = 10000;

        /// <summary>映像ファイル格納フォルダ名</summary>
        public const string HISTORY_DATA_MOVIE_DIR = "Movie";
        /// <summary>履歴のリンクフォルダ名({0}:履歴ID {1}:履歴サブID)</summary>
        public const string HISTORY_DATA_LINK_DIR = "HistoryId{0:0000000000}.{1:000000}";

        /// <summary>アラームファイルのメッセージの文字コードが UTF-8 であることを示す値(0:Shift_JIS)</summary>
        public const int ALARM_MESSAGE_UTF8_FLG = 1;

        /// <summary>
        /// グループの履歴データフォルダ(データルートからの相対パス、区切り文字で終わる)を取得する。
        /// </summary>
        public static string GetHistDataDirPath(int projectId, int serverId, int driverId, int groupId)
        {
            // Each ID is zero-padded to six digits. For example, (1, 2, 3, 45) gives
            // Project#000001\Server#000002\Driver#000003\Group#000045\ on Windows, and a negative
            // ID keeps its sign, so -1 becomes -000001. The trailing separator lets a file name be
            // appended directly.
            return Path.Combine(string.Format("Project#{0:000000}", projectId), string.Format("Server#{0:000000}", serverId),
                string.Format("Driver#{0:000000}", driverId), string.Format("Group#{0:000000}", groupId)) + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// グループの履歴データフォルダ(絶対パス)を取得する。
        /// </summary>
        public static string GetHistDataDirPath(GroupConfig groupConfig, string histRootPath)
        {
            // The separator is trimmed before joining, so this absolute form ends with
            // Group#nnnnnn and no separator. If histRootPath is empty, Path.Combine returns the
            // relative part alone.
            return Path.Combine(histRootPath, GetHistDataDirPath(groupConfig.GetProjectId(), groupConfig.GetServerId(), groupConfig.GetDriverId(), groupConfig.GroupID)
                .TrimEnd(Path.DirectorySeparatorChar));
        }

        #endregion

        #region 長期トレンド

        /// <summary>長期トレンドのプロット数</summary>
        public const int LONGTERM_GRAPH_PLOT_MAX = 4096;

        /// <summary>余白プロットを表示するか</summary>
        public static bool DISPLAY_PADDING_PLOT = false;

        /// <summary>長期トレンドの表示周期ごとのプロット間隔(ミリ秒)</summary>
        private static readonly int[] PLOT_INTERVAL_MSEC =
        {
            1000,           // 1秒
            10 * 1000,      // 10秒
            60 * 1000,      // 1分
            10 * 60 * 1000, // 10分
            60 * 60 * 1000, // 1時間
        };

        /// <summary>
        /// 表示周期(インデックス)のプロット間隔を取得する。
        /// </summary>
        public static TimeSpan GetPlotInterval(int index)
        {
            // For example, index 3 gives 600000 ms, a TimeSpan of 10 minutes. An out-of-range
            // index is clamped by the callee.
            return TimeSpan.FromMilliseconds(GetPlotIntervalForAnalyzeTrend(index));
        }

        /// <summary>
        /// 表示周期(インデックス)のプロット間隔をサンプリング周期と同じ単位(ミリ秒)で取得する。
        /// </summary>
        public static int GetPlotIntervalForAnalyzeTrend(int index)
        {
            // Clamps the index to 0..4, so -1 gives 1000 ms, 7 gives 3600000 ms, and no index can
            // throw.
            index = Math.Max(0, Math.Min(index, PLOT_INTERVAL_MSEC.Length - 1));
            return PLOT_INTERVAL_MSEC[index];
        }

        #endregion

        #region CSV

        /// <summary>ヘッダ行のカンマ数をデータ列数に揃えるか</summary>
        public static bool CSV_HEADER_ARRANGE_COMMAS = false;

        /// <summary>代表ロット番号の表示名(null:項目名定義ファイルの名称)</summary>
        public static string LOT_NUMBER_STRING = null;

        /// <summary>代表ロット種類の表示名(null:項目名定義ファイルの名称)</summary>
        public static string LOT_TYPE_STRING = null;

        #endregion

        #region MELSEC

        /// <summary>
        /// CPU シリーズが FX または iQ-F(X/Y デバイス番号が8進数)か
        /// </summary>
        public static bool CheckSeriesFXorIQF(CPU_SERIES series)
        {
            // Any other series returns false.
            return series == CPU_SERIES.FX || series == CPU_SERIES.IQF;
        }

        #endregion

        #region バックアップ

        /// <summary>
        /// バックアップ作業用の一時フォルダを取得する。
        /// </summary>
        public static string GetBackupTempDir()
        {
            // Only builds the path <data home>\Temp\Backup from GetDataHomePath and does not
            // create the folder.
            return Path.Combine(Path.Combine(GetDataHomePath(), "Temp"), "Backup");
        }

        #endregion
    }
}
