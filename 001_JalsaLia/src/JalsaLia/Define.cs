/*
 * Holds the application's shared constants, enumerations and lookup tables, plus helpers that
 * derive folders from the executable location and the TALSARO_DATA_HOME environment variable. The
 * path properties are rebuilt on every read, so a changed environment variable takes effect at
 * once. MELSEC addresses are checked by MelsecDeviceDefine.CanUseDevice against one row of
 * MELSEC_DEVICE_TABLE at a time. Several enums are paired with string arrays whose positions must
 * match their numeric values. The kernel32 declarations give direct access to INI file reading and
 * writing.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Talsaro.App.Common
{
    /// <summary>
    /// 共通定義クラス
    /// (定数・列挙型・テーブルはそれぞれの呼出し元から決めたもの。他の部品の定義は別の partial ファイルに追加する)
    /// </summary>
    public static partial class Define
    {
        #region 製品・パス

        /// <summary>映像ビューワ名称(メッセージボックスのタイトル)</summary>
        public const string VIEWER_NAME = "TalsaroViewer";

        /// <summary>エンジニアリングツール名称(メッセージボックスのタイトル)</summary>
        public const string ENGINEER_NAME = "TalsaroEngineer";

        /// <summary>データ保存先環境変数名</summary>
        private const string DATA_HOME_ENV = "TALSARO_DATA_HOME";

        /// <summary>履歴データをDBに保存するか(false:ファイル保存)</summary>
        public const bool IS_USE_DB = false;

        /// <summary>
        /// インストールフォルダ(実行ファイルのある bin フォルダの親)を取得する。
        /// </summary>
        public static string GetHomePath()
        {
            // BaseDirectory normally ends with a separator; trimming it first makes
            // GetDirectoryName return the parent folder instead of the same folder, e.g.
            // X:\Tool\bin\ becomes X:\Tool\bin and then X:\Tool.
            string binDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string home = Path.GetDirectoryName(binDir);
            // When GetDirectoryName yields null, as for a root-only path, the trimmed executable
            // folder itself serves as the home.
            return home ?? binDir;
        }

        /// <summary>
        /// データ保存先フォルダ(環境変数 TALSARO_DATA_HOME)を取得する。
        /// </summary>
        private static string GetDataHomePath()
        {
            // An unset variable becomes an empty string rather than null, so the path properties
            // below fall back to relative folders: Path.Combine with an empty first part returns
            // the second part, e.g. just Data.
            return Environment.GetEnvironmentVariable(DATA_HOME_ENV) ?? string.Empty;
        }

        /// <summary>履歴データ保存先(ファイル保存時)</summary>
        public static string HISTORY_DATA_SAVE_PATH
        {
            // Computed anew on each read from the environment variable; no folder is created here.
            get { return Path.Combine(GetDataHomePath(), "Data"); }
        }

        /// <summary>ROBOC.OP としてインストールされているか(インストールパスで判定)</summary>
        public static bool CheckRobocopPath()
        {
            // Case-insensitive substring test on the whole install path, so the marker may sit in
            // any folder name along it, e.g. X:\roboc.op\Tool also matches.
            return GetHomePath().IndexOf("ROBOC.OP", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>TalsaroStreama としてインストールされているか(インストールパスで判定)</summary>
        public static bool CheckStreamaPath()
        {
            return GetHomePath().IndexOf("TalsaroStreama", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// コラボDIGUARD(映像ビューワ DGVideoViewer.exe 同梱)か
        /// </summary>
        public static bool IsCollaboDiguard()
        {
            // Looks for DGVideoViewer.exe in the bin subfolder of the install folder, which is the
            // executable's own folder only when that folder is named bin; every call touches the
            // file system.
            return File.Exists(Path.Combine(Path.Combine(GetHomePath(), "bin"), "DGVideoViewer.exe"));
        }

        #endregion

        #region 上限値

        /// <summary>
        /// These limits are compile-time constants, so other assemblies that use them embed the
        /// value and must be rebuilt after a change.
        /// </summary>
        public const int SERVER_MAX = 16;
        public const int DRIVER_MAX = 16;
        public const int TALSARO_DRIVER_MAX = 16;
        public const int GROUP_MAX = 64;
        public const int GROUP_SIGNAL_MAX = 1024;
        public const int GRAPH_SHOW_SIGNAL_MAX = 16;
        public const int SIGNAL_NAME_MAX_LENGTH = 64;
        public const int STRING_LENGTH_MAX = 256;
        public const int UNIT_MAX_LENGTH = 16;
        /// <summary>R12CCPU-V I/O割付設定数</summary>
        public const int IO_ASSIGN_DEF_MAX_R12CCPUV = 64;
        /// <summary>R12CCPU-V CPU間リフレッシュ設定数</summary>
        public const int CPU_REFRESH_MAX_R12CCPUV = 32;
        /// <summary>グループに割り付けられるカメラ数</summary>
        public const int GROUP_USE_CAMERA_MAX = 4;
        /// <summary>カメラ配置画面で選択できるカメラ数</summary>
        public const int AssignCameraLimit = 4;
        /// <summary>自動CSV保存日数の初期値</summary>
        public const int AUTO_CSV_DEFAULT_SAVE_DATE = 30;
        /// <summary>自動CSV1ファイルの行数の初期値</summary>
        public const int AUTO_CSV_DEFAULT_FILE_ROWS = 10000;
        /// <summary>DB保存方法：常時</summary>
        public const int DB_SAVE_METHOD_CONST = 0;

        /// <summary>TMPDS 文字列最大長</summary>
        public const int TMPDS_STRING_LENGTH_MAX = 32;
        /// <summary>TMPDS 1ワード内の最終ビット位置</summary>
        public const int TMPDS_BIT_POSITION_MAX = 15;
        /// <summary>TMPDS 1パケットの最大ワード数(トリガ2ワードを含む)</summary>
        public const int PACKET_DATA_SIZE_MAX = 960;

        #endregion

        #region メモリ(MB)

        /// <summary>32ビットプロセスで利用できるメモリ</summary>
        public const long KEEP_MEMORY_MAX = 2048;
        /// <summary>
        /// Per-feature minimums in MB, the same unit as KEEP_MEMORY_MAX; their sum is
        /// 200+300+100+200+300+200+200 = 1500 MB, which leaves 548 MB of the 2048 MB ceiling.
        /// </summary>
        public const long KEEP_REALTIME_MEMORY_MIN = 200;
        public const long KEEP_HISTORICAL_MEMORY_MIN = 300;
        public const long KEEP_ALARM_MEMORY_MIN = 100;
        public const long KEEP_CSVOUTPUT_MEMORY_MIN = 200;
        public const long KEEP_ANALYZETREND_MEMORY_MIN = 300;
        public const long KEEP_PARATE_MEMORY_MIN = 200;
        public const long KEEP_GANTT_MEMORY_MIN = 200;

        #endregion

        #region データ登録要求ファイル

        public const string DATA_REGIST_TYPE_TREND = "trend";
        public const string DATA_REGIST_TYPE_ALARM = "alarm";
        public const string DATA_REGIST_FILE_NAME = "DataRegist.xml";
        /// <summary>
        /// Format strings for string.Format with one argument in {0}; formatting them with no
        /// argument throws a FormatException.
        /// </summary>
        public const string DT_REG_XML_ERR_NO_DATA = "Data regist file: no data in {0}.";
        public const string DT_REG_XML_ERR_NO_ATTR = "Data regist file: no attribute in {0}.";

        /// <summary>データ登録要求ファイルの出力先(区切り文字で終わる)</summary>
        public static string DATA_REGIST_DIR_PATH
        {
            // Path.Combine adds no trailing separator, so one is appended here; with the variable
            // unset the result is the relative DataRegist\ on Windows.
            get { return Path.Combine(GetDataHomePath(), "DataRegist") + Path.DirectorySeparatorChar; }
        }

        #endregion

        #region 列挙型

        /// <summary>
        /// Values count up from INVALID = 0, and FileUtil.CSV_TYPE_STRING is indexed by them, e.g.
        /// STRING is 10 and entry 10 is "STRING"; a new member must go into both at the same
        /// position. NA (-1) has no CSV name.
        /// </summary>
        public enum DATA_TYPE
        {
            NA = -1,
            INVALID = 0,
            BIT,
            BYTE,
            UBYTE,
            WORD,
            UWORD,
            LONG,
            ULONG,
            FLOAT,
            DOUBLE,
            STRING,
            BINARY,
            BCD16,
            BCD32,
            USER,
            OTHER,
            ENUM,
            DIGITALEVENT,
            ALARM,
            INTERLOCK,
            SEPARATOR,
            OVERFLOW_SEPARATOR,
            CONFIRM,
            CANCEL,
            EXCEED_MAX,
        }

        public enum DISP_FORM_OF_SIGNAL_VALUE
        {
            DEC,
            HEX,
            ASCII,
        }

        /// <summary>
        /// NONE, ON and OFF (0 to 2) have CSV spellings at the same positions in
        /// FileUtil.CSV_HSDL_TRIGGER_CONDITION_STRING; ONOFF (3) has no entry there.
        /// </summary>
        public enum HsdlTriggerCondition
        {
            NONE,
            ON,
            OFF,
            ONOFF,
        }

        public enum SAVE_COND_SIGNAL_TYPE
        {
            LEVEL,
            EDGE_START,
            EDGE_END,
            ALARM_DETECT,
            ALARM_RECOVER,
        }

        /// <summary>レベル条件の演算子(名前は XML の文字列 COND_OPERATORS_XML、値はその位置)</summary>
        public enum OPERATOR_TYPE
        {
            /// <summary>
            /// e.g. GT is 4 and COND_OPERATORS_XML[4] is "GT"; NA (-1) lies outside the array, so
            /// it has to be ruled out before the value is used as an index.
            /// </summary>
            NA = -1,
            EQ = 0,
            NE,
            LT,
            LE,
            GT,
            GE,
        }

        /// <summary>エッジ・アラーム条件の演算子(名前は XML の文字列 COND_OPERATORS_EDGE_ALARM_XML、値はその位置)</summary>
        public enum OPERATOR_TYPE_EDGE_ALARM
        {
            /// <summary>
            /// RE and FE (6 and 7) extend the level set; the first six values equal those of
            /// OPERATOR_TYPE, so casting between the two enums keeps EQ to GE unchanged.
            /// </summary>
            NA = -1,
            EQ = 0,
            NE,
            LT,
            LE,
            GT,
            GE,
            RE,
            FE,
        }

        /// <summary>
        /// Reordering either array without reordering its enum changes the meaning of every
        /// converted operator.
        /// </summary>
        public static readonly string[] COND_OPERATORS_XML = { "EQ", "NE", "LT", "LE", "GT", "GE" };

        public static readonly string[] COND_OPERATORS_EDGE_ALARM_XML = { "EQ", "NE", "LT", "LE", "GT", "GE", "RE", "FE" };

        /// <summary>
        /// XMLの演算子文字列をエッジ・アラーム演算子に変換する。該当しない場合は NA。
        /// </summary>
        public static OPERATOR_TYPE_EDGE_ALARM ConvertXmlStringToEdgeAlarmOperatorType(string str)
        {
            // Array.IndexOf uses ordinary string equality, so the match is exact and
            // case-sensitive: "FE" gives 7 (FE), while "fe", null or an unknown string give -1 and
            // so NA.
            int index = Array.IndexOf(COND_OPERATORS_EDGE_ALARM_XML, str);
            return (index < 0) ? OPERATOR_TYPE_EDGE_ALARM.NA : (OPERATOR_TYPE_EDGE_ALARM)index;
        }

        public enum PLC_DRIVER_TYPE
        {
            CUNIT,
            PC,
            EZPARTS,
            OPC_DA,
            OPC_UA,
        }

        public enum PC_BOARD_TYPE
        {
            NONE,
            FLNET,
        }

        /// <summary>Cユニット I/O割付のユニット種別</summary>
        public enum UNIT_TYPE
        {
            IO,
            DX_DY,
            CPU_RE,
            REMOTE_CC,
        }

        public enum ALARM_LEVEL
        {
            EVENT,
            LIGHT_ALARM,
            HEAVY_ALARM,
        }

        public enum SpecifyType
        {
            CAMERA,
            SIGNAL,
        }

        /// <summary>製品(RegistryAccessor が区別する製品)</summary>
        public enum PRODUCT_MODE
        {
            TALSARO,
            ROBOCOP,
            STREAMA,
            GOT,
            GATEWAY,
        }

        public enum PATLITE_STATUS
        {
            START,
            ERROR,
        }

        /// <summary>
        /// NOCHANGE is 0, the default value of an uninitialized field; likewise OFF is the default
        /// of PATLITE_LIGHT and PATLITE_BUZZER.
        /// </summary>
        public enum PATLITE_COLOR
        {
            NOCHANGE,
            RED,
            YELLOW,
            GREEN,
            BLUE,
            WHITE,
        }

        public enum PATLITE_LIGHT
        {
            OFF,
            ON,
            BLINK,
        }

        public enum PATLITE_BUZZER
        {
            OFF,
            ON,
        }

        public enum PATLITE_CHECK_KIND
        {
            LOGGING,
            SERVER_CHECK,
            CRITICAL,
            COMMAND,
        }

        public enum TMPDS_SIGNAL_DATA_TYPE
        {
            INT,
            BOOL,
            BCD,
            WORD,
            UINT,
            REAL,
            DINT,
            DBC,
            DWORD,
            TEXT,
        }

        /// <summary>映像の表示位置(コンボボックスの並び順)</summary>
        public enum VideoDisplayPosition
        {
            UpperLeft = 0,
            Left,
            Top,
            Bottom,
            Right,
        }

        public enum VideoViewerLayoutMode
        {
            Square,
            Vertical,
            Horizontal,
        }

        public enum COLUMN_TYPE
        {
            NUMBER,
            NUMBER_D,
            STRING,
            DEVICE,
            DEVICE_LABEL,
        }

        public enum COLUMN_SORT_ORDER
        {
            ASCENDING,
            DESCENDING,
        }

        public enum SIMULATER_TYPE
        {
            SIMULATOR_NOTHING,
            SIMULATOR,
            SIMULATOR2,
            SIMULATOR3,
        }

        #endregion

        #region MELSEC

        /// <summary>
        /// The values come from MelsecEasysocketDefine.PROTOCOL_TYPE, so they stay equal to that
        /// enum; as constants they are copied into callers at compile time.
        /// </summary>
        public const int PROTOCOL_SERIAL = (int)MelsecEasysocketDefine.PROTOCOL_TYPE.PROTOCOL_SERIAL;
        public const int PROTOCOL_TCPIP = (int)MelsecEasysocketDefine.PROTOCOL_TYPE.PROTOCOL_TCPIP;
        public const int PROTOCOL_UDPIP = (int)MelsecEasysocketDefine.PROTOCOL_TYPE.PROTOCOL_UDPIP;
        public const int PROTOCOL_USB = (int)MelsecEasysocketDefine.PROTOCOL_TYPE.PROTOCOL_USB;

        /// <summary>
        /// Tags each MELSEC_CPU_TABLE row and restricts MELSEC_DEVICE_TABLE rows through
        /// seriesList; NONE and UNKNOWN appear in neither table.
        /// </summary>
        public enum CPU_SERIES
        {
            NONE,
            Q_QnA,
            L,
            FX,
            IQR,
            IQF,
            UNKNOWN,
        }

        public enum MELSEC_DEVICE_TYPE
        {
            YP, MP, SB, TS, TC, SS, SC, CS, CC, SM, SW, TN, SN, CN, SD, ZR, LB, LW, DX, DY,
            X, Y, M, L, F, V, S, B, D, W, R,
        }

        /// <summary>
        /// NA (0) is used by no MELSEC_DEVICE_TABLE row; BIT rows there all have isBit set, and
        /// WORD and DWORD rows all have it cleared.
        /// </summary>
        public enum MELSEC_DEVICE_CLASS
        {
            NA,
            BIT,
            WORD,
            DWORD,
        }

        /// <summary>
        /// MELSEC CPU 定義
        /// </summary>
        public class MelsecCpuDefine
        {
            /// <summary>画面・設定ファイルでの CPU 名</summary>
            public string typeStrGUI;
            /// <summary>通信ライブラリ(CSGL)での CPU 名</summary>
            public string typeStrCSGL;
            /// <summary>CSGL バージョン</summary>
            public string typeStrVER;
            /// <summary>CPU タイプ番号</summary>
            public int typeId;
            /// <summary>CPU シリーズ</summary>
            public CPU_SERIES series;

            /// <summary>
            /// Stores the five values unchanged with no checks, so each table row has to be correct
            /// as written.
            /// </summary>
            public MelsecCpuDefine(string typeStrGUI, string typeStrCSGL, string typeStrVER, int typeId, CPU_SERIES series)
            {
                this.typeStrGUI = typeStrGUI;
                this.typeStrCSGL = typeStrCSGL;
                this.typeStrVER = typeStrVER;
                this.typeId = typeId;
                this.series = series;
            }
        }

        /// <summary>
        /// Rows are grouped by series. typeId is not unique, as FX5U and FX5UC share one value, so
        /// only the name columns tell those two rows apart. typeStrVER is 1.6 for the four QnA
        /// rows, 2.0 for the other Q, L and FX3 rows, and 3.0 for the iQ-R and iQ-F rows.
        /// </summary>
        public static readonly MelsecCpuDefine[] MELSEC_CPU_TABLE =
        {
            new MelsecCpuDefine("Q2A",      "Q2ACPU",      "1.6", 0x11, CPU_SERIES.Q_QnA),
            new MelsecCpuDefine("Q2AS1",    "Q2AS1CPU",    "1.6", 0x12, CPU_SERIES.Q_QnA),
            new MelsecCpuDefine("Q3A",      "Q3ACPU",      "1.6", 0x13, CPU_SERIES.Q_QnA),
            new MelsecCpuDefine("Q4A",      "Q4ACPU",      "1.6", 0x14, CPU_SERIES.Q_QnA),
            new MelsecCpuDefine("Q02(H)",   "Q02CPU",      "2.0", 0x22, CPU_SERIES.Q_QnA),
            new MelsecCpuDefine("Q06H",     "Q06HCPU",     "2.0", 0x23, CPU_SERIES.Q_QnA),
            new MelsecCpuDefine("Q12H",     "Q12HCPU",     "2.0", 0x24, CPU_SERIES.Q_QnA),
            new MelsecCpuDefine("Q25H",     "Q25HCPU",     "2.0", 0x25, CPU_SERIES.Q_QnA),
            new MelsecCpuDefine("Q00J",     "Q00JCPU",     "2.0", 0x30, CPU_SERIES.Q_QnA),
            new MelsecCpuDefine("Q00",      "Q00CPU",      "2.0", 0x31, CPU_SERIES.Q_QnA),
            new MelsecCpuDefine("Q01",      "Q01CPU",      "2.0", 0x32, CPU_SERIES.Q_QnA),
            new MelsecCpuDefine("Q03UD",    "Q03UDCPU",    "2.0", 0x70, CPU_SERIES.Q_QnA),
            new MelsecCpuDefine("Q04UDH",   "Q04UDHCPU",   "2.0", 0x71, CPU_SERIES.Q_QnA),
            new MelsecCpuDefine("Q06UDH",   "Q06UDHCPU",   "2.0", 0x72, CPU_SERIES.Q_QnA),
            new MelsecCpuDefine("Q13UDH",   "Q13UDHCPU",   "2.0", 0x73, CPU_SERIES.Q_QnA),
            new MelsecCpuDefine("Q26UDH",   "Q26UDHCPU",   "2.0", 0x74, CPU_SERIES.Q_QnA),
            new MelsecCpuDefine("Q00UJ",    "Q00UJCPU",    "2.0", 0x80, CPU_SERIES.Q_QnA),
            new MelsecCpuDefine("Q00U",     "Q00UCPU",     "2.0", 0x81, CPU_SERIES.Q_QnA),
            new MelsecCpuDefine("Q01U",     "Q01UCPU",     "2.0", 0x82, CPU_SERIES.Q_QnA),
            new MelsecCpuDefine("Q02U",     "Q02UCPU",     "2.0", 0x83, CPU_SERIES.Q_QnA),
            new MelsecCpuDefine("Q03UDE",   "Q03UDECPU",   "2.0", 0x90, CPU_SERIES.Q_QnA),
            new MelsecCpuDefine("Q04UDEH",  "Q04UDEHCPU",  "2.0", 0x91, CPU_SERIES.Q_QnA),
            new MelsecCpuDefine("Q06UDEH",  "Q06UDEHCPU",  "2.0", 0x92, CPU_SERIES.Q_QnA),
            new MelsecCpuDefine("Q13UDEH",  "Q13UDEHCPU",  "2.0", 0x93, CPU_SERIES.Q_QnA),
            new MelsecCpuDefine("Q26UDEH",  "Q26UDEHCPU",  "2.0", 0x94, CPU_SERIES.Q_QnA),
            new MelsecCpuDefine("L02",      "L02CPU",      "2.0", 0xA1, CPU_SERIES.L),
            new MelsecCpuDefine("L26-BT",   "L26CPU-BT",   "2.0", 0xA2, CPU_SERIES.L),
            new MelsecCpuDefine("FX3U(C)",  "FX3UC",       "2.0", 0x208, CPU_SERIES.FX),
            new MelsecCpuDefine("FX3G",     "FX3G",        "2.0", 0x209, CPU_SERIES.FX),
            new MelsecCpuDefine("R04",      "R04CPU",      "3.0", 0x1001, CPU_SERIES.IQR),
            new MelsecCpuDefine("R08",      "R08CPU",      "3.0", 0x1002, CPU_SERIES.IQR),
            new MelsecCpuDefine("R16",      "R16CPU",      "3.0", 0x1003, CPU_SERIES.IQR),
            new MelsecCpuDefine("R32",      "R32CPU",      "3.0", 0x1004, CPU_SERIES.IQR),
            new MelsecCpuDefine("R120",     "R120CPU",     "3.0", 0x1005, CPU_SERIES.IQR),
            new MelsecCpuDefine("R04EN",    "R04ENCPU",    "3.0", 0x1008, CPU_SERIES.IQR),
            new MelsecCpuDefine("R08EN",    "R08ENCPU",    "3.0", 0x1009, CPU_SERIES.IQR),
            new MelsecCpuDefine("R16EN",    "R16ENCPU",    "3.0", 0x100A, CPU_SERIES.IQR),
            new MelsecCpuDefine("R32EN",    "R32ENCPU",    "3.0", 0x100B, CPU_SERIES.IQR),
            new MelsecCpuDefine("R120EN",   "R120ENCPU",   "3.0", 0x100C, CPU_SERIES.IQR),
            new MelsecCpuDefine("FX5U",     "FX5UCPU",     "3.0", 0x210, CPU_SERIES.IQF),
            new MelsecCpuDefine("FX5UC",    "FX5UCCPU",    "3.0", 0x210, CPU_SERIES.IQF),
            new MelsecCpuDefine("FX5UJ",    "FX5UJCPU",    "3.0", 0x211, CPU_SERIES.IQF),
        };

        /// <summary>
        /// MELSEC デバイス定義
        /// </summary>
        public class MelsecDeviceDefine
        {
            /// <summary>デバイス名</summary>
            public string Type;
            /// <summary>ビットデバイスか</summary>
            public bool isBit;
            /// <summary>デバイス番号が16進数か</summary>
            public bool isHex;
            /// <summary>デバイス種別</summary>
            public MELSEC_DEVICE_CLASS deviceClass;
            /// <summary>使用できる CPU シリーズ(null:すべて)</summary>
            public CPU_SERIES[] seriesList;

            /// <summary>
            /// A params array receives an empty array when no series are passed; that case and an
            /// explicit null are both stored as null, which CanUseDevice treats as allowed on every
            /// series. e.g. LCN gets {IQR, IQF}, D gets null.
            /// </summary>
            public MelsecDeviceDefine(string type, bool isBit, bool isHex, MELSEC_DEVICE_CLASS deviceClass, params CPU_SERIES[] seriesList)
            {
                this.Type = type;
                this.isBit = isBit;
                this.isHex = isHex;
                this.deviceClass = deviceClass;
                this.seriesList = (seriesList == null || seriesList.Length == 0) ? null : seriesList;
            }

            /// <summary>
            /// アドレスがこのデバイスのものでかつ使用できるか。
            /// デバイス名の後はデバイス番号(16進数/10進数)と、任意で "." + ビット番号(16進数)。
            /// </summary>
            public bool CanUseDevice(PLC_DRIVER_TYPE driverType, CPU_SERIES cpuSeries, string address, PC_BOARD_TYPE boardType)
            {
                // The prefix test is ordinal and case-sensitive, so d100 is rejected. A shorter
                // name can prefix a longer device's address, e.g. the L row sees LB10, but the
                // decimal check below then fails on B, leaving LB10 to the LB row.
                if (string.IsNullOrEmpty(address) || !address.StartsWith(this.Type, StringComparison.Ordinal))
                {
                    return false;
                }
                // With a series list set, a CPU series outside it rejects the address, e.g. LTN100
                // on an FX CPU.
                if (this.seriesList != null && Array.IndexOf(this.seriesList, cpuSeries) < 0)
                {
                    return false;
                }

                // The rest after the device name, e.g. D100.F gives 100.F; anything after the
                // first dot is a bit number, which is always read as hex regardless of isHex.
                string devNo = address.Substring(this.Type.Length);
                int dot = devNo.IndexOf('.');
                if (dot >= 0)
                {
                    // A second dot lands in the bit part and fails the digit test, as does an
                    // empty bit part such as in D100.
                    if (!IsNumber(devNo.Substring(dot + 1), true))
                    {
                        return false;
                    }
                    devNo = devNo.Substring(0, dot);
                }
                // Only the characters are checked, not the size: digits, plus A-F or a-f for hex
                // devices, so X1FFFFF passes and Y1G fails.
                return IsNumber(devNo, this.isHex);
            }

            private static bool IsNumber(string str, bool hex)
            {
                // An empty string is not a number, which rejects a bare device name such as D or
                // D.5.
                if (str.Length == 0)
                {
                    return false;
                }
                foreach (char c in str)
                {
                    bool ok = (c >= '0' && c <= '9') || (hex && ((c >= 'A' && c <= 'F') || (c >= 'a' && c <= 'f')));
                    if (!ok)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Rows without series arguments apply to every CPU series; the last four are limited to
        /// iQ-R, or to iQ-R and iQ-F. The row order differs from MELSEC_DEVICE_TYPE, so a value of
        /// that enum cannot index this table.
        /// </summary>
        public static readonly MelsecDeviceDefine[] MELSEC_DEVICE_TABLE =
        {
            new MelsecDeviceDefine("X",    true,  true,  MELSEC_DEVICE_CLASS.BIT),
            new MelsecDeviceDefine("Y",    true,  true,  MELSEC_DEVICE_CLASS.BIT),
            new MelsecDeviceDefine("M",    true,  false, MELSEC_DEVICE_CLASS.BIT),
            new MelsecDeviceDefine("L",    true,  false, MELSEC_DEVICE_CLASS.BIT),
            new MelsecDeviceDefine("F",    true,  false, MELSEC_DEVICE_CLASS.BIT),
            new MelsecDeviceDefine("V",    true,  false, MELSEC_DEVICE_CLASS.BIT),
            new MelsecDeviceDefine("B",    true,  true,  MELSEC_DEVICE_CLASS.BIT),
            new MelsecDeviceDefine("SB",   true,  true,  MELSEC_DEVICE_CLASS.BIT),
            new MelsecDeviceDefine("SM",   true,  false, MELSEC_DEVICE_CLASS.BIT),
            new MelsecDeviceDefine("TS",   true,  false, MELSEC_DEVICE_CLASS.BIT),
            new MelsecDeviceDefine("TC",   true,  false, MELSEC_DEVICE_CLASS.BIT),
            new MelsecDeviceDefine("SS",   true,  false, MELSEC_DEVICE_CLASS.BIT),
            new MelsecDeviceDefine("SC",   true,  false, MELSEC_DEVICE_CLASS.BIT),
            new MelsecDeviceDefine("CS",   true,  false, MELSEC_DEVICE_CLASS.BIT),
            new MelsecDeviceDefine("CC",   true,  false, MELSEC_DEVICE_CLASS.BIT),
            new MelsecDeviceDefine("DX",   true,  true,  MELSEC_DEVICE_CLASS.BIT),
            new MelsecDeviceDefine("DY",   true,  true,  MELSEC_DEVICE_CLASS.BIT),
            new MelsecDeviceDefine("LB",   true,  true,  MELSEC_DEVICE_CLASS.BIT),
            new MelsecDeviceDefine("D",    false, false, MELSEC_DEVICE_CLASS.WORD),
            new MelsecDeviceDefine("W",    false, true,  MELSEC_DEVICE_CLASS.WORD),
            new MelsecDeviceDefine("SW",   false, true,  MELSEC_DEVICE_CLASS.WORD),
            new MelsecDeviceDefine("SD",   false, false, MELSEC_DEVICE_CLASS.WORD),
            new MelsecDeviceDefine("R",    false, false, MELSEC_DEVICE_CLASS.WORD),
            new MelsecDeviceDefine("ZR",   false, false, MELSEC_DEVICE_CLASS.WORD),
            new MelsecDeviceDefine("TN",   false, false, MELSEC_DEVICE_CLASS.WORD),
            new MelsecDeviceDefine("SN",   false, false, MELSEC_DEVICE_CLASS.WORD),
            new MelsecDeviceDefine("CN",   false, false, MELSEC_DEVICE_CLASS.WORD),
            new MelsecDeviceDefine("LW",   false, true,  MELSEC_DEVICE_CLASS.WORD),
            new MelsecDeviceDefine("LTN",  false, false, MELSEC_DEVICE_CLASS.DWORD, CPU_SERIES.IQR),
            new MelsecDeviceDefine("LSTN", false, false, MELSEC_DEVICE_CLASS.DWORD, CPU_SERIES.IQR),
            new MelsecDeviceDefine("LCN",  false, false, MELSEC_DEVICE_CLASS.DWORD, CPU_SERIES.IQR, CPU_SERIES.IQF),
            new MelsecDeviceDefine("LZ",   false, false, MELSEC_DEVICE_CLASS.DWORD, CPU_SERIES.IQR, CPU_SERIES.IQF),
        };

        #endregion

        #region INIファイル (kernel32)

        /// <summary>INIファイルのセクション名一覧(NUL区切りのANSI文字列)を取得する。</summary>
        [DllImport("kernel32", CharSet = CharSet.Ansi, EntryPoint = "GetPrivateProfileSectionNamesA")]
        public static extern uint GetPrivateProfileSectionNames(byte[] lpszReturnBuffer, uint nSize, string lpFileName);

        /// <summary>
        /// Unicode entry point; lpReturnedString needs a capacity of at least nSize characters, and
        /// when the key is missing lpDefault is copied instead. The return value counts the
        /// characters copied without the terminating NUL.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Unicode, EntryPoint = "GetPrivateProfileStringW")]
        public static extern uint GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, uint nSize, string lpFileName);

        /// <summary>
        /// Returns nonzero on success as a plain int; a null key name deletes the whole section and
        /// a null value deletes just the key.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Unicode, EntryPoint = "WritePrivateProfileStringW")]
        public static extern int WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFileName);

        #endregion
    }
}
