/*
 * Adds to the shared Define class the settings used when reading and writing configuration files
 * and standard data block files. These cover the written file version, size limits, the auto-CSV
 * output folder, the video recorder choice, a notification license check and the order of
 * indicator-light outputs. DATABASE_MAX and DATABASE_SIGNAL_MAX are defined as GROUP_MAX and
 * GROUP_SIGNAL_MAX, so they follow any change to those. GetMessageLicense reads the product serial
 * number from the registry and returns true only for a non-empty value.
 */
using System;
using System.IO;

namespace Talsaro.App.Common
{
    /// <summary>
    /// 共通定義クラス(004 設定ファイル読み書き・005/006 標準データブロックファイルで使う定義)
    /// </summary>
    public static partial class Define
    {
        #region 設定ファイル(XML)

        /// <summary>書き込む設定ファイルのバージョン(2.11 以降は条件値をBCD変換しない)</summary>
        public const double XML_CURRENT_VERSION = 3.0;

        /// <summary>CPUユニット 周期リフレッシュを設定するCPU数(CUnitDriverConfig.multiCpuRefresh)</summary>
        public const int CPU_COLLECT_MAX = 4;

        /// <summary>マルチライブモニタのページ数</summary>
        public const int MULTI_LIVEMONITOR_PAGE_MAX = 16;

        /// <summary>DBテーブル数(グループごとに1テーブル)</summary>
        public const int DATABASE_MAX = GROUP_MAX;

        /// <summary>DBテーブル1つの信号数(グループの信号数)</summary>
        public const int DATABASE_SIGNAL_MAX = GROUP_SIGNAL_MAX;

        /// <summary>TMPDS のコントローラ番号</summary>
        public const int TMPDS_CONTROLLER_NUMBER = 1;

        /// <summary>CSVファイル自動出力先の初期値</summary>
        public static string AUTO_CSV_FILE_OUTPUT_PATH
        {
            // Recomputed from GetDataHomePath on every read rather than stored, giving <data
            // home>\AutoCsv.
            get { return Path.Combine(GetDataHomePath(), "AutoCsv"); }
        }

        /// <summary>映像レコーダ</summary>
        public enum RECORDER_MODE
        {
            /// <summary>
            /// The members take the default values 0 and 1 in this order.
            /// </summary>
            Diguard,
            XProtect,
        }

        /// <summary>使用する映像レコーダ(設定ファイルには diguard_setting / xprotect_setting を書く)</summary>
        public static RECORDER_MODE RecorderMode { get; set; } = RECORDER_MODE.Diguard;

        /// <summary>
        /// 通知(PLC出力・メール送信・常設表示灯)のライセンスがあるか。
        /// 製品のシリアル番号が登録されている(体験版でない)場合に限る。
        /// </summary>
        public static bool GetMessageLicense()
        {
            try
            {
                // Any exception while reading the registry counts as no license.
                string serialNo = RegistryAccessor.GetInstance().GetStringValue(new RegInfoProduct(RegInfoProduct.RegName.SerialNo));
                return !string.IsNullOrEmpty(serialNo);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>常設表示灯に出力する監視種別(PATLITE_CHECK_KIND の名前、出力順)</summary>
        public static readonly string[] PATLITE_OUTPUT_KIND = { "CRITICAL", "COMMAND", "LOGGING" };

        /// <summary>常設表示灯に出力する状態(PATLITE_STATUS の名前、出力順)</summary>
        public static readonly string[] PATLITE_OUTPUT_STATUS = { "START", "ERROR" };

        #endregion

        #region 標準データブロックファイル

        /// <summary>トレンドの連番が飛んだ箇所に欠測プロットを入れるか</summary>
        public static bool DISPLAY_OVERFLOW_SEPARATOR = true;

        /// <summary>
        /// 標準データブロックファイルのバージョンが、項目定義に変換方法(倍率・工学値変換の値)を持つか。
        /// </summary>
        /// <param name="stdFileVersion">標準データブロックファイルのバージョン</param>
        public static bool IsStdFileEngValSupported(int stdFileVersion)
        {
            // Version 0 or any negative version returns false. For example, 1 or 2 returns true.
            return 1 <= stdFileVersion;
        }

        #endregion
    }
}
