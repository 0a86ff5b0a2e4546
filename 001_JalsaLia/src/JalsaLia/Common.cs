/*
 * Holds a project's settings in memory as a tree, with no I/O except writing the DiGuard text
 * blocks to disk. A ProjectConfig owns a list of ServerConfig objects, each ServerConfig owns
 * DriverConfig subclasses, and each driver holds untyped lists of signals, groups, alarms and
 * monitors. Beside this tree the project keeps cameras, light-tower (PATLITE) settings, mail,
 * cloud, PLC output and XProtect data. Lookups either check a list position or scan for the first
 * matching id, and return null or false when nothing matches. Add methods enforce the maximum
 * counts from Define, but none of them sets the parent references that the classes expose.
 */
using Microsoft.VisualBasic.FileIO;
using System.IO;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Talsaro.App.Common
{
    /// <summary>
    /// カメラ情報
    /// </summary>
    public struct Camera
    {
        /// <summary>
        /// Camera is a value type, so each read from a list or out parameter hands the caller a
        /// separate copy. Changing that copy does not change the stored entry.
        /// </summary>
        public int Id;
        public string Name;
        public string Model;
        public string DestinationToSave;
        public string RecorderId;
        public string RecorderVersion;
        public bool IsPtz;

        /// <summary>
        /// カメラIDを16進数で返します。
        /// </summary>
        /// <returns>カメラIDの16進数</returns>
        public string GetCameraHexId()
        {
            return this.GetCameraHexId(false);
        }

        /// <summary>
        /// カメラIDを16進数で返します。
        /// </summary>
        /// <param name="addPrefix">プレフィックス("0x")を付けるか否か</param>
        /// <returns>カメラIDの16進数</returns>
        public string GetCameraHexId(bool addPrefix)
        {
            // The "X" format writes the int in uppercase hex with no leading zeros, so Id 255
            // gives "FF". A negative Id is printed as its 32-bit two's-complement form, so -1
            // gives "FFFFFFFF".
            string hexId = this.Id.ToString("X");
            // PadLeft only widens the string and never cuts it, and an int never needs more than 8
            // hex digits. The result is therefore always exactly 8 characters: 255 becomes
            // "000000FF".
            hexId = hexId.PadLeft(8, '0');

            if(addPrefix)
            {
                // With the prefix the output is 10 characters, for example "0x000000FF" for Id
                // 255.
                hexId = "0x" + hexId;
            }

            return hexId;
        }
    }

    /// <summary>
    /// パトライト状態クラス
    /// </summary>
    public class PatliteOutput
    {
        /// <summary>
        /// Status, colour, light and buzzer together describe one output state of the light tower.
        /// Their meanings come from the Define enums.
        /// </summary>
        public Define.PATLITE_STATUS PatliteSatatus { get; set; }

        public Define.PATLITE_COLOR PatliteColor { get; set; }

        public Define.PATLITE_LIGHT PatliteLight { get; set; }

        public Define.PATLITE_BUZZER PatliteBuzzer { get; set; }

        /// <summary>
        /// A new output entry starts with LOGGING as its check kind unless the caller sets another
        /// one.
        /// </summary>
        public Define.PATLITE_CHECK_KIND CheckKind { get; set; } = Define.PATLITE_CHECK_KIND.LOGGING;
    }

    /// <summary>
    /// パトライト情報
    /// </summary>
    public class PatliteConfig
    {
        /// <summary>
        /// Settings for the light-tower output: host and port, a delay, a list of output patterns,
        /// and one check interval per check kind.
        /// </summary>
        public bool IsPatliteOutput { get; set; }

        public const string DEVICE_NAME = "Talsaro";

        public string PatliteHostName { get; set; }

        /// <summary>
        /// 10000 is the default port; a loaded configuration may overwrite it.
        /// </summary>
        public int PatlitePortNo { get; set; } = 10000;

        public int PatliteDelayTime { get; set; }

        public const string OUTPUT_TYPE = "patlite";

        /// <summary>
        /// The getter returns the live list, so callers add and remove entries on it directly. The
        /// setter replaces the whole list.
        /// </summary>
        public System.Collections.Generic.List<PatliteOutput> PatliteOutputs
        {
            get { return this.patliteOutputs; }
            set { this.patliteOutputs = value; }
        }

        /// <summary>
        /// Created empty so that a new config never hands back a null list to enumerate.
        /// </summary>
        private System.Collections.Generic.List<PatliteOutput> patliteOutputs = new System.Collections.Generic.List<PatliteOutput>();

        /// <summary>
        /// パトライト点灯監視間隔
        /// 0以下の場合は、ポーリング処理を行わない
        /// </summary>
        public int PatliteInterval { get; set; }

        /// <summary>
        /// パトライト名称
        /// </summary>
        public string PatliteName { get; set; }

        /// <summary>
        /// パトライト点灯監視間隔情報の保持
        /// </summary>
        private Dictionary<Define.PATLITE_CHECK_KIND, int> patliteCheckInfo = new Dictionary<Define.PATLITE_CHECK_KIND, int>();

        /// <summary>
        /// パトライト点灯監視間隔情報のクリア
        /// </summary>
        public void ClearCheckInfo()
        {
            // Removes every interval, so AddCheckInfo can then register each kind again. Do this
            // before reloading the settings.
            this.patliteCheckInfo.Clear();
        }

        /// <summary>
        /// パトライト点灯監視間隔の追加
        /// </summary>
        /// <param name="kind">パトライト監視種別</param>
        /// <param name="interval">パトライト点灯監視間隔</param>
        public bool AddCheckInfo(Define.PATLITE_CHECK_KIND kind, int interval)
        {
            // Registration is first-wins: adding a kind twice returns false and keeps the first
            // interval. Dictionary.Add would throw on a duplicate key, and this check prevents
            // that.
            if (this.patliteCheckInfo.ContainsKey(kind))
            {
                return false;
            }

            this.patliteCheckInfo.Add(kind, interval);

            return true;
        }

        /// <summary>
        /// パトライト点灯監視間隔の取得
        /// </summary>
        /// <param name="kind">パトライト監視種別</param>
        public int GetCheckInterval(Define.PATLITE_CHECK_KIND kind)
        {
            int intval;

            // TryGetValue avoids the KeyNotFoundException that the indexer would throw for a kind
            // that was never registered.
            if (this.patliteCheckInfo.TryGetValue(kind, out intval))
            {
                return intval;
            }
            else
            {
                // A kind that was never registered reads as 0, the same value as a kind registered
                // with interval 0. Callers cannot tell the two apart through this method.
                return 0;
            }
        }

        /// <summary>
        /// パトライト名ラベル
        /// </summary>
        public static readonly string[] LABEL_NAME = new string[] { CommonMessageUtil.GetCommonResString("LIVECHECK_TARGET_DATA_COLLECTION"), CommonMessageUtil.GetCommonResString("LIVECHECK_TARGET_LIGHT_ALARM"), CommonMessageUtil.GetCommonResString("LIVECHECK_TARGET_HEAVY_ALARM") };

        /// <summary>
        /// OKラベル
        /// </summary>
        public static readonly string[] LABEL_OK = new string[] { CommonMessageUtil.GetCommonResString("LIVECHECK_LABEL_COLLECTING"), CommonMessageUtil.GetCommonResString("LIVECHECK_LABEL_NOTOCCUR") };

        /// <summary>
        /// NGラベル
        /// </summary>
        public static readonly string[] LABEL_NG = new string[] { CommonMessageUtil.GetCommonResString("LIVECHECK_LABEL_STOP"), CommonMessageUtil.GetCommonResString("LIVECHECK_LABEL_OCCURRING") };
    }

    /// <summary>
    /// プロジェクト情報クラス
    /// </summary>
    public class ProjectConfig
    {
        /// <summary>
        /// The -1 and null defaults mean "not loaded yet". A fresh ProjectConfig reports ProjectId
        /// -1 and a null ProjectName until something fills it in.
        /// </summary>
        private double version = -1;
        private int id = -1;
        private string name = null;
        private string broadcastAddr = null;
        private int alarmPort = -1;
        private bool isAlarm = false;
        private int coreStatusPort = -1;
        private bool isCoreStatus = false;
        private string historicalPath = null;
        private string autoCsvPath = null;
        private int autoCsvUnicode = 0;
        private bool isStopCollectWhenClosingViewer = false;
        private int autoDeleteMode = 0;
        /// <summary>
        /// Default auto-delete settings: mode 0, a remaining-disk threshold of 5000 and a retention
        /// of 10 days. The units are set wherever these values are used.
        /// </summary>
        private int autoDeleteDiscRemain = 5000;
        private int autoDeleteDays = 10;
        /// <summary>
        /// The DiGuard fields start as empty strings rather than null, so SaveDiguardSettingsAsFile
        /// always has a string to write, even if that string is empty.
        /// </summary>
        private string diguardSettingAuth = "";
        private string diguardSettingCommap = "";
        private string diguardSettingComponent = "";
        private string diguardSettingDgNetAvxManager = "";
        private string diguardSettingCamconf = "";
        private string xProtectSettingLoginInfo = string.Empty;
        /// <summary>
        /// Created empty so that callers can enumerate camera infos without a null check. The
        /// public setter can still replace the dictionary.
        /// </summary>
        private Dictionary<string, XProtectCameraInfo> xProtectSettingCameraInfos = new Dictionary<string, XProtectCameraInfo>();
        /// <summary>
        /// Public fields rather than properties. Callers reach into these objects and lists
        /// directly, and any code holding a reference sees the changes.
        /// </summary>
        public PlcOutputSetting plcOutputSetting = new PlcOutputSetting();
        public MailServer mailServer = new MailServer();
        /// <summary>
        /// The -1 start for the sequential ids matches the other sequential-id fields in this file.
        /// </summary>
        public int MailAddrGroupSequentialId { get; set; } = -1;
        public System.Collections.Generic.List<MailAddrGroup> mailAddrGroups = new System.Collections.Generic.List<MailAddrGroup>();
        public int MailFormatSequentialId { get; set; } = -1;
        public System.Collections.Generic.List<MailFormat> mailFormats = new System.Collections.Generic.List<MailFormat>();
        /// <summary>
        /// Cloud settings default to "azure" as the target, "-" as the folder, a storage size of
        /// 500 and a retention of 90 days.
        /// </summary>
        public string TargetCloud { get; set; } = "azure";
        public string AzureDeviceConnetSetting { get; set; } = string.Empty;
        /// <summary>
        /// The private setter stops callers from replacing the list, but they can still add and
        /// remove target servers through the getter.
        /// </summary>
        public List<CloudRegistTargetServer> CloudRegistTargets { get; private set; } = new List<CloudRegistTargetServer>();
        public string CloudTargetFolder { get; set; } = "-";
        public int CloudAutoDeleteStorageSize { get; set; } = 500;
        public int CloudAutoDeleteKeepDays { get; set; } = 90;
        /// <summary>
        /// Cameras are kept in insertion order. TryGetCamera uses that order, and TryGetCameraForId
        /// scans it.
        /// </summary>
        private System.Collections.Generic.List<Camera> cameraSetting = new System.Collections.Generic.List<Camera>();

        /// <summary>
        /// Every project starts with its own empty PatliteConfig, so PatliteInfo is not null unless
        /// a caller assigns null.
        /// </summary>
        private PatliteConfig patliteInfo = new PatliteConfig();

        /// <summary>
        /// 同期シーケンシャルサーバID
        /// </summary>
        private int sequentialServerId = -1;

        /// <summary>
        /// An untyped ArrayList: every read casts an element to ServerConfig, and AddServerConfig
        /// is the only shown method that adds to it.
        /// </summary>
        private System.Collections.ArrayList serverConfigs = new System.Collections.ArrayList();


        public ProjectConfig()
        {
            // The history path gets a default only when the database is not in use. With IS_USE_DB
            // set, HistoricalPath stays null until it is assigned.
            if (!Define.IS_USE_DB)
            {
                HistoricalPath = Define.HISTORY_DATA_SAVE_PATH;
            }
        }

        /// <summary>
        /// プロジェクトバージョン取得・設定 
        /// </summary>
        public double ProjectVersion
        {
            get { return this.version; }
            set { this.version = value; }
        }

        /// <summary>
        /// プロジェクトID取得・設定 
        /// </summary>
        public int ProjectId
        {
            get { return this.id; }
            set { this.id = value; }
        }

        /// <summary>
        /// プロジェクト名取得・設定 
        /// </summary>
        public string ProjectName
        {
            get { return this.name; }
            set { this.name = value; }
        }

        /// <summary>
        /// ブロードキャストアドレス名取得・設定 
        /// </summary>
        public string BroadcastAddress
        {
            get { return this.broadcastAddr; }
            set { this.broadcastAddr = value; }
        }

        #region アラーム配信部分

        /// <summary>
        /// アラーム配信取得・設定 
        /// </summary>
        public bool IsAlarmDistribute
        {
            get { return this.isAlarm; }
            set { this.isAlarm = value; }
        }

        /// <summary>
        /// アラーム配信用サーバポート番号取得・設定
        /// </summary>
        public int AlarmPortNumber
        {
            get { return this.alarmPort; }
            set { this.alarmPort = value; }
        }

        #endregion

        #region コアステータス配信部分

        /// <summary>
        /// コアステータス配信取得・設定 
        /// </summary>
        public bool IsCoreStatusDistribute
        {
            get { return this.isCoreStatus; }
            set { this.isCoreStatus = value; }
        }

        /// <summary>
        /// コアステータス配信用サーバポート番号取得・設定
        /// </summary>
        public int CoreStatusPortNumber
        {
            get { return this.coreStatusPort; }
            set { this.coreStatusPort = value; }
        }

        #endregion

        /// <summary>
        /// 収集データ保存パス
        /// </summary>
        public string HistoricalPath
        {
            get { return this.historicalPath; }
            set { this.historicalPath = value; }
        }

        #region 自動CSV出力

        /// <summary>
        /// 自動CSV出力先パス
        /// </summary>
        public string AutoCsvPath
        {
            get { return this.autoCsvPath; }
            set { this.autoCsvPath = value; }
        }

        /// <summary>
        /// 自動CSV出力文字コード
        /// </summary>
        public int AutoCsvUnicode
        {
            get { return this.autoCsvUnicode; }
            set { this.autoCsvUnicode = value; }
        }

        #endregion

        /// <summary>
        /// ビューワ終了時収集終了を行うか否か
        /// True : 行う
        /// False : 行わない(デフォルト)
        /// </summary>
        public bool IsStopCollectWhenClosingViewer
        {
            get { return this.isStopCollectWhenClosingViewer; }
            set { this.isStopCollectWhenClosingViewer = value; }
        }

        public bool SpecifyPlcEnable { get; set; }

        /// <summary>
        /// メール送信機能の有効化
        /// True : 有効
        /// False : 無効(デフォルト)
        /// </summary>
        public bool MailSendEnable { get; set; }

        /// <summary>
        /// サーバ数取得 
        /// </summary>
        public int ServerCount
        {
            // Counts the entries in the server list, not the servers that have actually been
            // configured. It can never exceed SERVER_MAX when servers are added through
            // AddServerConfig.
            get { return serverConfigs.Count; }
        }

        /// <summary>
        /// 自動ファイル削除機能の削除モード
        /// </summary>
        public int AutoDeleteMode
        {
            get { return this.autoDeleteMode; }
            set { this.autoDeleteMode = value; }
        }

        /// <summary>
        /// モード１の場合の
        /// </summary>
        public int AutoDeleteDiscRemain
        {
            // The default of 5000 comes from the field initializer.
            get { return this.autoDeleteDiscRemain; }
            set { this.autoDeleteDiscRemain = value; }
        }

        public int AutoDeleteDays
        {
            get { return this.autoDeleteDays; }
            set { this.autoDeleteDays = value; }
        }
        /// <summary>
        /// マルチプロジェクト対応ではないが便宜上追加(ファイル生成の際に使用)
        /// </summary>
        public string DiguardSettingAuth
        {
            get { return this.diguardSettingAuth; }
            set { this.diguardSettingAuth = value; }
        }
        /// <summary>
        /// マルチプロジェクト対応ではないが便宜上追加(ファイル生成の際に使用)
        /// </summary>
        public string DiguardSettingCommap
        {
            get { return this.diguardSettingCommap; }
            set { this.diguardSettingCommap = value; }
        }
        /// <summary>
        /// マルチプロジェクト対応ではないが便宜上追加(ファイル生成の際に使用)
        /// </summary>
        public string DiguardSettingComponent
        {
            get { return this.diguardSettingComponent; }
            set { this.diguardSettingComponent = value; }
        }
        /// <summary>
        /// マルチプロジェクト対応ではないが便宜上追加(ファイル生成の際に使用)
        /// </summary>
        public string DiguardSettingDgNetAvxManager
        {
            get { return this.diguardSettingDgNetAvxManager; }
            set { this.diguardSettingDgNetAvxManager = value; }
        }
        /// <summary>
        /// マルチプロジェクト対応ではないが便宜上追加(ファイル生成の際に使用)
        /// </summary>
        public string DiguardSettingCamconf
        {
            get { return this.diguardSettingCamconf; }
            set { this.diguardSettingCamconf = value; }
        }

        public bool HasXProtectSetting()
        {
            // Only the login info decides whether XProtect counts as configured. A project with
            // camera entries but an empty login string returns false.
            return !string.IsNullOrEmpty(this.XProtectSettingLoginInfo);
        }

        /// <summary>
        /// XProtectの管理サーバ情報
        /// </summary>
        public string XProtectSettingLoginInfo
        {
            get { return this.xProtectSettingLoginInfo; }
            set { this.xProtectSettingLoginInfo = value; }
        }

        /// <summary>
        /// XProtectのカメラ情報
        /// </summary>
        public Dictionary<string, XProtectCameraInfo> XProtectSettingCameraInfos
        {
            get { return this.xProtectSettingCameraInfos; }
            set { this.xProtectSettingCameraInfos = value; }
        }
        public class PlcOutputSetting
        {
            /// <summary>
            /// All PLC output strings start empty rather than null.
            /// </summary>
            public string Cpu { get; set; } = string.Empty;
            public string Dsp { get; set; } = string.Empty;
            public string CnctCpu { get; set; } = string.Empty;
            public string CnctCpu3 { get; set; } = string.Empty;
            public string CnctEpc { get; set; } = string.Empty;
            public string CnctEp2 { get; set; } = string.Empty;
            public string CnctEp3 { get; set; } = string.Empty;
            public string CnctParam { get; set; } = string.Empty;
            public OpenParam OpenParam { get; set; } = new OpenParam();

        }
        
        public class MailServer
        {
            public string SmtpHost { get; set; } = string.Empty;
            /// <summary>
            /// SmtpPort defaults to 0, because no initializer is given.
            /// </summary>
            public int SmtpPort { get; set; }
            public string EncryptMethod { get; set; } = string.Empty;
            public string LoginUser { get; set; } = string.Empty;
            public string LoginPassword { get; set; } = string.Empty;
            public string MailFrom { get; set; } = string.Empty;
        }
        
        public class MailAddrGroup
        {
            /// <summary>
            /// An Id of -1 marks a group that has not been assigned an id yet.
            /// </summary>
            public int Id { get; set; } = -1;
            public string Name { get; set; } = string.Empty;
            public string MailAddr { get; set; } = string.Empty;
        }
        
        public class MailFormat
        {
            /// <summary>
            /// An Id of -1 marks a format that has not been assigned an id yet. The string fields
            /// start empty so that they can be used without null checks.
            /// </summary>
            public int Id { get; set; } = -1;
            public string Title { get; set; } = string.Empty;
            public string MailTo { get; set; } = string.Empty;
            public string MailCc { get; set; } = string.Empty;
            public string MailBcc { get; set; } = string.Empty;
            public string MailSubject { get; set; } = string.Empty;
            public string MailBody { get; set; } = string.Empty;
        }

        public class CloudRegistTargetServer
        {
            /// <summary>
            /// Each cloud target is nested three levels deep: server id, then driver ids, then
            /// group ids. An id of -1 means it has not been set.
            /// </summary>
            public int ServerId { get; set; } = -1;

            /// <summary>
            /// Drivers is a public field while Groups below is a property, but both start as empty
            /// lists.
            /// </summary>
            public List<CloudRegistTargetDriver> Drivers = new List<CloudRegistTargetDriver>();
        }

        public class CloudRegistTargetDriver
        {
            public int DriverId { get; set; } = -1;

            public List<CloudRegistTargetGroup> Groups { get; set; } = new List<CloudRegistTargetGroup>();
        }

        public class CloudRegistTargetGroup
        {
            public int GroupId { get; set; } = -1;
        }



        /// <summary>
        /// カメラ数取得
        /// </summary>
        public int CameraCount
        {
            get { return this.cameraSetting.Count; }
        }

        /// <summary>
        /// カメラ情報設定
        /// </summary>
        public void AddCamera(Camera camera)
        {
            // No check for duplicates or limits: two cameras with the same Id can both be stored,
            // and TryGetCameraForId then finds only the first.
            this.cameraSetting.Add(camera);
        }
        
        /// <summary>
        /// カメラ情報取得(Index)
        /// </summary>
        public bool TryGetCamera(int index, out Camera camera)
        {
            // The out value is set before the bounds check, so a failed call still returns a
            // default Camera: Id 0, null strings, IsPtz false.
            camera = new Camera();

            // Valid indexes run from 0 to Count-1. With 3 cameras, index 3 and index -1 both
            // return false.
            if(-1 < index && index < this.cameraSetting.Count)
            {
                camera = this.cameraSetting[index];
                return true;
            }
            else
            {
                return false;
            }
        }
        
        /// <summary>
        /// カメラ情報取得(ID)
        /// </summary>
        public bool TryGetCameraForId(int id, out Camera camera)
        {
            camera = new Camera();

            // 指定IDの情報を探す
            for(int i = 0; i < this.cameraSetting.Count; i++)
            {
                // A linear scan in insertion order; the first camera whose Id matches wins.
                if(id == this.cameraSetting[i].Id)
                {
                    camera = this.cameraSetting[i];
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// カメラ情報クリア
        /// </summary>
        public void ClearCamera()
        {
            // Clearing cameras also empties every driver's monitor list below, so monitor entries
            // do not outlive the cameras they were set up with.
            this.cameraSetting.Clear();

            // Both loops stop at the smaller of the real count and the Define maximum. Drivers
            // beyond DRIVER_MAX on a server keep their monitor lists.
            for(int i = 0; i < ServerCount && i < Define.SERVER_MAX; i++)
            {
                // server cannot be null here, because i stays below ServerCount.
                ServerConfig server = this.GetServerByIndex(i);
                for(int j = 0; j < server.DriverCount && j < Define.DRIVER_MAX; j++)
                {
                    DriverConfig driver = server.GetDriverByIndex(j);
                    if(driver.MonitorList != null)
                    {
                        driver.MonitorList.Clear();
                    }
                }
            }

        }
        /// <summary>
        /// DiGuard用の設定を.Net用に変換してファイルに保存する処理
        /// </summary>
        /// <param name="destDir"></param>
        public void SaveDiguardSettingsAsFile(string destDir)
        {
            // CreateDirectory also succeeds when the directory already exists, so this method can
            // be called again for the same destination.
            System.IO.Directory.CreateDirectory(destDir);
            // Looks up the Shift-JIS encoding by name. It is used for every file except
            // COMMAP.ini, which is written as UTF-8 on the next lines.
            var enc = System.Text.Encoding.GetEncoding("SHIFT-JIS");
            // Each call passes a stored string, the target directory, a fixed file name and an
            // encoding. What happens to an existing file depends on FileUtil.
            FileUtil.ConvertStringToFile(this.DiguardSettingAuth, destDir, "Auth.ini", enc);
            FileUtil.ConvertStringToFile(this.DiguardSettingCommap, destDir, "COMMAP.ini", System.Text.Encoding.UTF8);
            FileUtil.ConvertStringToFile(this.DiguardSettingComponent, destDir, "Component.ini", enc);
            FileUtil.ConvertStringToFile(this.DiguardSettingDgNetAvxManager, destDir, "DGNetAVxManager.ini", enc);
            FileUtil.ConvertStringToFile(this.DiguardSettingCamconf, destDir, "CAMCONF.ini", enc);
        }

        #region public関数
        /// <summary>
        /// サーバ情報を取得する
        /// </summary>
        /// <param name="serverIndex">サーバインデックス</param>
        /// <returns>ServerConfig</returns>
        public ServerConfig GetServerByIndex(int serverIndex)
        {
            // Lookup is by position in the list, not by the ServerConfig.Index property, and the
            // two are never kept in step here. Out-of-range positions return null instead of
            // throwing.
            if(0 > serverIndex || serverConfigs.Count <= serverIndex)
            {
                return null;
            }
            else
            {
                return (ServerConfig)serverConfigs[serverIndex];
            }
        }

        /// <summary>
        /// サーバ情報を取得する
        /// </summary>
        /// <param name="serverId">サーバＩＤ</param>
        /// <returns>ServerConfig</returns>
        public ServerConfig GetServerById(int serverId)
        {
            // Linear scan; the first server with a matching ServerId is returned. Duplicate ids
            // are not prevented, so any later match cannot be reached.
            for(int i = 0; i < serverConfigs.Count; i++)
            {
                ServerConfig server = (ServerConfig)serverConfigs[i];
                if(server.ServerId == serverId)
                {
                    return server;
                }
            }
            return null;
        }

        /// <summary>
        /// サーバ情報を設定する
        /// </summary>
        /// <param name="server">ServerConfig</param>
        /// <returns>true:設定完了　false:設定失敗</returns>
        public bool AddServerConfig(ServerConfig server)
        {
            // The limit is checked with ==, which is enough as long as servers are only added
            // here. Once SERVER_MAX servers are stored, every further call returns false and the
            // list is unchanged.
            if(serverConfigs.Count == Define.SERVER_MAX)
            {
                // 最大数に達している場合はエラー
                return false;
            }
            else
            {
                // 正常
                serverConfigs.Add(server);
                return true;
            }
        }

        /// <summary>
        /// グループ情報を取得する
        /// </summary>
        /// <param name="serverId">サーバID</param>
        /// <param name="driverId">ドライバID</param>
        /// <param name="groupId">グループID</param>
        /// <returns>グループ情報</returns>
        public GroupConfig GetGroupConfig(int serverId, int driverId, int groupId)
        {
            // Walks the tree by id from server to driver to group, and returns null as soon as one
            // level is missing. For example, if driver 2 is absent from server 1,
            // GetGroupConfig(1, 2, 5) returns null without looking at groups.
            GroupConfig groupConfig = null;
            ServerConfig serverConfig = GetServerById(serverId);
            if(serverConfig != null)
            {
                DriverConfig driverConfig = serverConfig.GetDriverById(driverId);
                if(driverConfig != null)
                {
                    // GetGroupById searches only the first GROUP_MAX groups of the driver.
                    groupConfig = driverConfig.GetGroupById(groupId);
                }
            }
            return groupConfig;
        }

        #endregion

        #region 同期シーケンシャルサーバID
        /// <summary>
        /// Starts at -1 and is only stored and returned here; the numbering rules belong to the
        /// code that sets it.
        /// </summary>
        public int SequentialServerId
        {
            get { return this.sequentialServerId; }
            set { this.sequentialServerId = value; }
        }
        #endregion

        #region プロジェクトの設定情報
        /// <summary>
        /// プロジェクトの設定ID
        /// </summary>
        private int settingId;

        /// <summary>
        /// プロジェクトの設定ID取得・設定
        /// </summary>
        public int SettingId
        {
            get { return this.settingId; }
            set { settingId = value; }
        }
        #endregion


        public PatliteConfig PatliteInfo
        {
            get { return this.patliteInfo; }
            set { this.patliteInfo = value; }
        }

        /// <summary>
        /// パトライト使用の有無
        /// </summary>
        public bool IsPatliteSetting { get; set; }

        /// <summary>
        /// PLCへの書き込み処理の有効無効
        /// </summary>
        public bool PlcWriteEnable { get; set; }

        /// <summary>
        /// クラウド機能の有効無効
        /// </summary>
        public bool CloudEnable { get; set; }

        public bool CloudSpecifyGroup { get; set; }

        public int CloudAutoDeleteMode { get; set; }

        /// <summary>
        /// ToStringメソッドのオーバーライド
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            // Produces "id:name", for example "3:LineA", or "-1:" for a project that has never
            // been loaded (ProjectName null formats as empty).
            return string.Format("{0}:{1}", this.ProjectId, this.ProjectName);
        }
    }

    /// <summary>
    /// サーバ情報クラス
    /// </summary>
    public class ServerConfig
    {
        /// <summary>
        /// index is a plain stored value with no tie to the server's position in ProjectConfig's
        /// list.
        /// </summary>
        private int index;
        private int id;
        private string host;
        private string comment;
        /// <summary>
        /// Ports and timeout default to 0 until they are set from the configuration.
        /// </summary>
        private int requestPort = 0;
        private int distributePort = 0;
        private int timeout = 0;

        /// <summary>
        /// サーバインデックス取得・設定
        /// </summary>
        public int Index
        {
            get { return this.index; }
            set { this.index = value; }
        }

        /// <summary>
        /// サーバＩＤ取得・設定
        /// </summary>
        public int ServerId
        {
            get { return this.id; }
            set { this.id = value; }
        }

        /// <summary>
        /// ホスト名取得・設定
        /// </summary>
        public string Host
        {
            get { return this.host; }
            set { this.host = value; }
        }

        /// <summary>
        /// コメント取得・設定
        /// </summary>
        public string Comment
        {
            get { return this.comment; }
            set { this.comment = value; }
        }

        /// <summary>
        /// リクエスト用ポート取得・設置
        /// </summary>
        public int RequestPortNumber
        {
            get { return this.requestPort; }
            set { this.requestPort = value; }
        }

        /// <summary>
        /// 配信用ポート取得・設定
        /// </summary>
        public int DistributePortNumber
        {
            get { return this.distributePort; }
            set { this.distributePort = value; }
        }

        /// <summary>
        /// タイムアウト時間取得・設定
        /// </summary>
        public int Timeout
        {
            get { return this.timeout; }
            set { this.timeout = value; }
        }

        /// <summary>
        /// ドライバ数取得
        /// </summary>
        public int DriverCount
        {
            // Counts the entries in the driver list; it can reach TALSARO_DRIVER_MAX when drivers
            // are added through AddDriverConfig.
            get {return driverConfigs.Count;}
        }

        /// <summary>
        /// サーバ配下のドライバの同期シーケンシャルID
        /// </summary>
        private int sequentialDriverId = -1;

        #region ドライバ情報取得

        /// <summary>
        /// ドライバ情報の取得
        /// </summary>
        /// <param name="driverIndex">ドライバのインデックス</param>
        /// <returns>ドライバ情報</returns>
        public DriverConfig GetDriverByIndex(int driverIndex)
        {
            // Positional lookup with the same rules as GetServerByIndex: negative or too-large
            // indexes give null.
            if(0 > driverIndex || driverConfigs.Count <= driverIndex)
            {
                return null;
            }
            else
            {
                return (DriverConfig)driverConfigs[driverIndex];
            }
        }

        /// <summary>
        /// ドライバ情報の取得
        /// </summary>
        /// <param name="driverId">ドライバID</param>
        /// <returns>ドライバ情報</returns>
        public DriverConfig GetDriverById(int driverId)
        {
            // Linear scan by DriverId; the first match wins and null means no driver has that id.
            for(int i = 0; i < driverConfigs.Count; i++)
            {
                DriverConfig driver = (DriverConfig)driverConfigs[i];
                if(driver.DriverId == driverId)
                {
                    return driver;
                }
            }
            return null;
        }
        #endregion


        #region ドライバ設定取得


        /// <summary>
        /// サーバ配下のドライバの同期シーケンシャルID取得・設定
        /// </summary>
        /// <returns>サーバ配下のドライバの同期シーケンシャルID</returns>
        public int SequentialDriverId
        {
            get { return this.sequentialDriverId; }
            set { this.sequentialDriverId = value; }
        }


        /// <summary>
        /// ドライバ情報を設定する
        /// </summary>
        /// <param name="driver">DriverConfig</param>
        /// <returns>true:設定完了　false:設定失敗</returns>
        public bool AddDriverConfig(DriverConfig driver)
        {
            // Limited by TALSARO_DRIVER_MAX. ProjectConfig.ClearCamera loops up to DRIVER_MAX
            // instead, so the two limits are separate constants.
            if(driverConfigs.Count == Define.TALSARO_DRIVER_MAX)
            {
                // 最大数に達している場合はエラー
                return false;
            }
            else
            {
                // 正常
                driverConfigs.Add(driver);
                return true;
            }
        }
        #endregion

        /// <summary>
        /// MDR_Lib.dllのバージョン取得・設定（サーバ毎）
        /// </summary>
        private string driverLib = "MelsecLib.dll";
        /// <summary>
        /// MDR_Lib.dllのバージョン取得・設定（サーバ毎）
        /// </summary>
        public string DriverLib
        {
            get { return this.driverLib; }
            set { this.driverLib = value; }
        }

        /// <summary>
        /// 親ProjectConfigへの参照
        /// </summary>
        private ProjectConfig parentProject;
        /// <summary>
        /// 親ProjectConfigへの参照取得・設定
        /// </summary>
        public ProjectConfig ParentProjectConfig
        {
            get { return this.parentProject; }
            set { this.parentProject = value; }
        }
        

        /// <summary>
        /// ToStringメソッドのオーバーライド
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            string hostInfo = string.Empty;

            // A host that is null, empty or whitespace-only gives an empty string, whatever the
            // comment holds.
            if (this.Host != null && this.Host.Trim() != string.Empty)
            {
                if (this.Comment != null && this.Comment.Trim() != string.Empty)
                {
                    // With both values present the result is "host:comment", for example
                    // "plc01:press line"; a blank comment gives just "plc01".
                    hostInfo = string.Format("{0}:{1}", this.Host, this.Comment);
                }
                else
                {
                    hostInfo = this.Host;
                }
            }

            return hostInfo;
        }

        /// <summary>
        /// ドライバ情報リスト
        /// </summary>
        private ArrayList driverConfigs = new ArrayList();


        /// <summary>
        /// ServerConfigクラスのコピーを返す
        /// </summary>
        /// <returns>ServerConfigクラス</returns>
        public ServerConfig Clone()
        {
            // MemberwiseClone copies the fields shallowly. The clone shares the same driver
            // ArrayList and parent reference with the original, so adding a driver to one shows up
            // in the other.
            return (ServerConfig)MemberwiseClone();
        }
    }

    /// <summary>
    /// ドライバ情報クラス
    /// </summary>
    public abstract class DriverConfig
    {
        private int index;
        private int id;
        private Define.PLC_DRIVER_TYPE type;
        private string driverHost;
        private int driverPort;
        private string comment;
        private DatabaseConfig databaseConfig;
        private AlarmDatabaseConfig alarmDatabaseConfig;
        /// <summary>
        /// Each list is created once and has only a getter. Callers may change the contents but
        /// cannot swap in another list, so the references are never null.
        /// </summary>
        private ArrayList signalList = new ArrayList();
        private ArrayList groupList = new ArrayList();
        private ArrayList alarmList = new ArrayList();
        private ArrayList monitorList = new ArrayList();

        /// <summary>
        /// ドライバインデックス取得・設定
        /// </summary>
        public int Index
        {
            get { return this.index; }
            set { this.index = value; }
        }

        /// <summary>
        /// ドライバＩＤ取得・設定
        /// </summary>
        public int DriverId
        {
            get { return this.id; }
            set { this.id = value; }
        }

        /// <summary>
        /// ドライバタイプ取得・設定
        /// </summary>
        public Define.PLC_DRIVER_TYPE DriverType
        {
            get { return this.type; }
            set { this.type = value; }
        }

        /// <summary>
        /// ドライバホスト名取得・設定
        /// </summary>
        public string DriverHost
        {
            get { return this.driverHost; }
            set { this.driverHost = value; }
        }

        /// <summary>
        /// ドライバポート番号取得・設定
        /// </summary>
        public int DriverPort
        {
            get { return this.driverPort; }
            set { this.driverPort = value; }
        }

        /// <summary>
        /// コメント取得・設定
        /// </summary>
        public string Comment
        {
            get { return this.comment; }
            set { this.comment = value; }
        }

        /// <summary>
        /// 信号情報取得・設定
        /// </summary>
        public ArrayList SignalList
        {
            // Returns the live list, not a copy; edits by callers change the driver's data
            // directly.
            get { return this.signalList; }
        }

        /// <summary>
        /// グループ情報取得・設定
        /// </summary>
        public ArrayList GroupList
        {
            get { return this.groupList; }
        }

        /// <summary>
        /// アラーム情報取得・設定
        /// </summary>
        public ArrayList AlarmList
        {
            get { return this.alarmList; }
        }

        /// <summary>
        /// DB情報の取得(DbInfo構造体)
        /// </summary>
        public DatabaseConfig DbConfig
        {
            // Null until AddDatabaseConfig is called, just like AlarmDbConfig below.
            get { return this.databaseConfig; }
        }

        /// <summary>
        /// アラーム用DB情報の取得(AlarmDbInfo構造体)
        /// </summary>
        public AlarmDatabaseConfig AlarmDbConfig
        {
            get { return this.alarmDatabaseConfig; }
        }

        /// <summary>
        /// モニタ情報取得・設定
        /// </summary>
        public ArrayList MonitorList
        {
            get { return this.monitorList; }
        }
        

        /// <summary>
        /// 親ServerConfigへの参照
        /// </summary>
        private ServerConfig parentServer;
        /// <summary>
        /// 親ServerConfigへの参照
        /// </summary>
        public ServerConfig ParentServerConfig
        {
            get { return this.parentServer; }
            set { this.parentServer = value; }
        }

        /// <summary>
        /// 信号情報を設定する
        /// </summary>
        /// <param name="sc">SignalConfig</param>
        public void AddSignalList(SignalConfig sc)
        {
            // No duplicate or type check: any object can be added, and later lookups cast each
            // element, so only the named config types should go in.
            this.signalList.Add(sc);
        }

        /// <summary>
        /// グループ情報を設定する
        /// </summary>
        /// <param name="gc">GroupConfig</param>
        public void AddGroupList(GroupConfig gc)
        {
            this.groupList.Add(gc);
        }

        /// <summary>
        /// アラーム情報を設定する
        /// </summary>
        /// <param name="gc">AlarmConfig</param>
        public void AddAlarmList(AlarmConfig gc)
        {
            this.alarmList.Add(gc);
        }

        /// <summary>
        /// モニタ情報を設定する
        /// </summary>
        /// <param name="mc">MonitorConfig</param>
        public void AddMonitorList(MonitorConfig mc)
        {
            this.monitorList.Add(mc);
        }

        /// <summary>
        /// DB情報の設定(DbInfo構造体) 
        /// </summary>
        /// <param name="dc">データベース情報の取得</param>
        public void AddDatabaseConfig(DatabaseConfig dc)
        {
            // Despite the name "Add", this replaces the single stored database config; a later
            // call overwrites the earlier one.
            this.databaseConfig = dc;
        }

        /// <summary>
        /// アラーム用DB情報の設定(AlarmDbInfo構造体) 
        /// </summary>
        /// <param name="alarmDc">アラームDB情報の設定</param>
        public void AddAlarmDatabaseConfig(AlarmDatabaseConfig alarmDc)
        {
            this.alarmDatabaseConfig = alarmDc;
        }

        /// <summary>
        /// 信号情報取得
        /// </summary>
        /// <param name="id">信号ID</param>
        /// <returns>SignalConfigクラス</returns>
        public SignalConfig GetSignalConfig(int id)
        {
            // Linear scan by SignalID; the first match is returned and null means no such signal.
            for(int i = 0; i < this.signalList.Count; i++)
            {
                SignalConfig sc = (SignalConfig)this.signalList[i];
                if(sc.SignalID == id)
                {
                    return sc;
                }
            }
            return null;
        }


        /// <summary>
        /// ドライバ配下のグループの同期シーケンシャルID
        /// </summary>
        private int sequentialGroupId = -1;

        /// <summary>
        /// ドライバ配下の信号の同期シーケンシャルID
        /// </summary>
        private int sequentialSignalId = -1;

        /// <summary>
        /// ドライバ配下のモニタの同期シーケンシャルID
        /// </summary>
        private int sequentialMonitorId = -1;

        /// <summary>
        /// ドライバ配下のデータベース情報の同期シーケンシャルID
        /// </summary>
        private int sequentialDatabaseId = -1;

        /// <summary>
        /// ドライバ配下のグループの同期シーケンシャルID取得・設定
        /// </summary>
        /// <returns>ドライバ配下のグループの同期シーケンシャルID</returns>
        public int SequentialGroupId
        {
            get { return this.sequentialGroupId; }
            set { this.sequentialGroupId = value; }
        }

        /// <summary>
        /// ドライバ配下の信号の同期シーケンシャルID取得・設定
        /// </summary>
        /// <returns>ドライバ配下の信号の同期シーケンシャルID</returns>
        public int SequentialSignalId
        {
            get { return this.sequentialSignalId; }
            set { this.sequentialSignalId = value; }
        }

        /// <summary>
        /// ドライバ配下のモニタの同期シーケンシャルID取得・設定
        /// </summary>
        /// <returns>ドライバ配下のモニタの同期シーケンシャルID</returns>
        public int SequentialMonitorId
        {
            get { return this.sequentialMonitorId; }
            set { this.sequentialMonitorId = value; }
        }

        /// <summary>
        /// ドライバ配下のデータベース情報の同期シーケンシャルID取得・設定
        /// </summary>
        /// <returns>ドライバ配下のデータベース情報の同期シーケンシャルID</returns>
        public int SequentialDatabaseId
        {
            get { return this.sequentialDatabaseId; }
            set { this.sequentialDatabaseId = value; }
        }

        /// <summary>
        /// ToStringメソッドのオーバーライド
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            string hostInfo = string.Empty;

            // Same rules as ServerConfig.ToString, using DriverHost: blank host gives "", host
            // alone gives "host", both give "host:comment".
            if(this.DriverHost != null && this.DriverHost.Trim() != string.Empty)
            {
                if(this.Comment != null && this.Comment.Trim() != string.Empty)
                {
                    hostInfo = string.Format("{0}:{1}", this.DriverHost, this.Comment);
                }
                else
                {
                    hostInfo = this.DriverHost;
                }
            }

            return hostInfo;
        }
        #region m_GroupLIstに対する操作

        /// <summary>
        /// 指定index位置のグループ情報を取得
        /// </summary>
        /// <param name="index">m_GrouplistのIndexNumber</param>
        /// <returns>GroupConfigクラス</returns>
        public GroupConfig GetGroupByIndex(int index)
        {
            // Out-of-range indexes return null rather than throwing.
            if(index < 0 || index >= this.groupList.Count)
            {
                return null;
            }
            else
            {
                return (GroupConfig)this.groupList[index];
            }
        }

        /// <summary>
        /// グループ情報取得
        /// </summary>
        /// <param name="groupId">グループId</param>
        /// <returns>GroupConfigクラス</returns>
        public GroupConfig GetGroupById(int groupId)
        {
            // Only the first GROUP_MAX entries are searched, so a group stored past that position
            // is never found by id.
            for(int i = 0; i < this.groupList.Count && i < Define.GROUP_MAX; i++)
            {
                GroupConfig  gc = (GroupConfig)this.groupList[i];
                if(gc.GroupID == groupId)
                {
                    return gc;
                }
            }
            return null;
        }
        #endregion

        #region アラーム情報取得

        /// <summary>
        /// アラーム情報取得
        /// </summary>
        /// <param name="alarmId">アラームID</param>
        /// <returns>AlarmConfigクラス</returns>
        public AlarmConfig GetAlarmById(int alarmId)
        {
            AlarmConfig rc = null;

            // foreach casts each element to AlarmConfig; the loop stops at the first alarm with
            // the wanted id and returns null if none matches.
            foreach(AlarmConfig gc in this.alarmList)
            {
                if (gc.AlarmID == alarmId)
                {
                    rc = gc;//発見
                    break;
                }
            }//結果を返す

            return rc;
        }

        /// <summary>
        /// モニタ情報取得
        /// </summary>
        /// <param name="index">Index</param>
        /// <returns>MonitorConfigクラス</returns>
        public MonitorConfig GetMonitorByIndex(int index)
        {
            if(index < 0 || index >= this.monitorList.Count)
            {
                return null;
            }
            else
            {
                // Positional lookup into the monitor list, with null for any index outside 0 to
                // Count-1.
                return (MonitorConfig)this.monitorList[index];
            }
        }
        #endregion

        /// <summary>
        /// DB情報の取得(DbInfo構造体)
        /// </summary>
        /// <returns>データベース情報クラス</returns>
        public DatabaseConfig GetDatabaseConfig()
        {
            // Returns the same object as the DbConfig property; both read the same field.
            return this.databaseConfig;
        }

        /// <summary>
        /// アラーム用DB情報の取得(AlarmDbInfo構造体)　
        /// </summary>
        /// <returns>アラームDB情報クラス</returns>
        public AlarmDatabaseConfig GetAlarmDatabaseConfig()
        {
            return this.alarmDatabaseConfig;
        }

        /// <summary>
        /// アラーム情報を削除する
        /// </summary>
        /// <param name="alarmId">アラームID</param>
        public void DeleteAlarmList(int alarmId)
        {
            // Removes every alarm with the given id, not just the first one. An id that is not
            // present leaves the list unchanged.
            for (int i = 0; i < this.alarmList.Count; i++)
            {
                AlarmConfig gc = this.alarmList[i] as AlarmConfig;
                if (gc.AlarmID == alarmId)
                {
                    this.alarmList.RemoveAt(i);
                    // Stepping back after RemoveAt re-checks the element that moved into slot i.
                    // For ids [3,3,5] and alarmId 3, the first removal leaves [3,5], i returns to
                    // 0, the second 3 is removed, and only [5] remains.
                    i--;
                }
            }
        }

        /// <summary>
        /// 信号IDそれぞれに対し、複数の赤しきい値が設定されることがあるため
        /// アラームリストを信号ID基準で返すメソッド
        /// </summary>
        public List<AlarmConfig> GetGuardBandAlarmsBySignalId(int signalId)
        {
            // Always returns a new list, empty when nothing matches, so callers can change it
            // without touching the driver's alarm list.
            List<AlarmConfig> alarmList = new List<AlarmConfig>();
            
            foreach (AlarmConfig alarm in this.alarmList)
            {
                // Only GRAPH-type alarms whose CompareId equals the signal id are collected, in
                // their stored order. One signal can produce several entries.
                if (alarm.AlarmWatchType == AlarmInfo.ALARM_WATCH_TYPE.GRAPH && alarm.CompareId == signalId)
                {
                    alarmList.Add(alarm);
                }
            }

            return alarmList;
        }
    }

    /// <summary>
    /// CPUユニットドライバ情報クラス
    /// </summary>
    public class CUnitDriverConfig : DriverConfig
    {
        /// <summary>
        /// Settings for a CPU-unit driver: an interruption number, a target CPU number, per-CPU
        /// refresh tables and IO assignments.
        /// </summary>
        private int inerruptionNumber;
        public int InterruptionNumber
        {
            get { return this.inerruptionNumber; }
            set { this.inerruptionNumber = value; }
        }
        private int targetCpuNo;
        public int TargetCpuNo
        {
            get { return this.targetCpuNo; }
            set { this.targetCpuNo = value; }
        }

        /// <summary>
        /// Fixed at 4 refresh units. The constructor fills every slot, so no element is ever null
        /// after construction.
        /// </summary>
        public RefreshCpuUnit[] multiCpuRefresh = new RefreshCpuUnit[4];
        /// <summary>
        /// Sized by the Define constant; each slot gets an empty IoAssign in the constructor.
        /// </summary>
        public IoAssign[] ioAssign = new IoAssign[Define.IO_ASSIGN_DEF_MAX_R12CCPUV];

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CUnitDriverConfig()
        {
            // Both arrays are filled here because new T[n] leaves every slot of a reference type
            // null.
            for (int i = 0; i < this.multiCpuRefresh.Length; i++)
            {
                this.multiCpuRefresh[i] = new RefreshCpuUnit();
            }

            for (int i = 0; i < this.ioAssign.Length; i++)
            {
                this.ioAssign[i] = new IoAssign();
            }
        }

        /// <summary>
        /// リフレッシュ設定情報クラス
        /// </summary>
        public class RefreshCpuUnit
        {
            /// <summary>
            /// Each refresh unit holds CPU_REFRESH_MAX_R12CCPUV settings, each created empty by the
            /// constructor below.
            /// </summary>
            public RefreshSetting[] refreshSetting = new RefreshSetting[Define.CPU_REFRESH_MAX_R12CCPUV];
            /// <summary>
            /// -1 is the starting value before a total size has been set.
            /// </summary>
            public int totalSize = -1;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public RefreshCpuUnit()
            {
                for (int i = 0; i < this.refreshSetting.Length; i++)
                {
                    this.refreshSetting[i] = new RefreshSetting();
                }
            }
        }

        /// <summary>
        /// リフレッシュ設定情報クラス
        /// </summary>
        public class RefreshSetting
        {
            public string TopDevice
            {
                get { return this.topDevice; }
                set { this.topDevice = value; }
            }
            /// <summary>
            /// Starts as an empty string, so TopDevice is never null unless a caller sets null.
            /// </summary>
            private string topDevice = string.Empty;

            private int deviceSize;
            public int DeviceSize
            {
                get { return this.deviceSize; }
                set { this.deviceSize = value; }
            }
        }

        /// <summary>
        /// IO割付設定情報クラス
        /// </summary>
        public class IoAssign
        {
            /// <summary>
            /// The string fields start empty and the numbers start at 0; Type starts at the enum's
            /// zero value.
            /// </summary>
            private string comment = string.Empty;
            private int xyCount;
            private int xyNumber;
            private Define.UNIT_TYPE type;
            private bool isTarget;
            /// <summary>
            /// Null until assigned. It holds one of the CollectSetting subclasses below, chosen by
            /// whoever fills in the assignment.
            /// </summary>
            public CUnitDriverConfig.CollectSetting collectSetting;

            private string dxStartAddr = string.Empty;
            private int dxSize;
            private string dyStartAddr = string.Empty;
            private int dySize;

            /// <summary>
            /// ユニット先頭入出力数
            /// </summary>
            public int XYCount
            {
                get { return xyCount; }
                set { xyCount = value; }
            }

            /// <summary>
            /// 入出力増設ケーブル0ドロップ目の入出力X/Y先頭チャネル
            /// </summary>
            public int XYNumber
            {
                get { return xyNumber; }
                set { xyNumber = value; }
            }

            /// <summary>
            /// コメント
            /// </summary>
            public string Comment
            {
                get { return comment; }
                set { comment = value; }
            }

            /// <summary>
            /// ユニット種別
            /// </summary>
            public Define.UNIT_TYPE Type
            {
                get { return type; }
                set { type = value; }
            }

            /// <summary>
            /// 制御対象ステーションの確認
            /// true: 確認する　false:しない
            /// </summary>
            public bool IsTarget
            {
                get { return isTarget; }
                set { isTarget = value; }
            }

            /// <summary>
            /// 入力データレジスタ先頭デバイス番号
            /// </summary>
            public string DXStartAddr
            {
                get { return dxStartAddr; }
                set { dxStartAddr = value; }
            }

            /// <summary>
            /// 入力データレジスタ点数
            /// </summary>
            public int DXSize
            {
                get { return this.dxSize; }
                set { dxSize = value; }
            }

            /// <summary>
            /// 出力データレジスタ先頭デバイス番号
            /// </summary>
            public string DYStartAddr
            {
                get { return dyStartAddr; }
                set { dyStartAddr = value; }
            }

            /// <summary>
            /// 出力データレジスタ点数
            /// </summary>
            public int DYSize
            {
                get { return dySize; }
                set { dySize = value; }
            }
        }

        #region IoAssignで利用する設定情報
        /// <summary>
        /// 収集設定
        /// </summary>
        public abstract class CollectSetting
        {

        }

        /// <summary>
        /// リンク専用デバイス設定情報クラス
        /// </summary>
        public class LinkDeviceSetting : CUnitDriverConfig.CollectSetting
        {
            private bool isAssurance;
            public bool IsAssurance
            {
                get { return this.isAssurance; }
                set { this.isAssurance = value; }
            }

            /// <summary>
            /// Fixed at 64 device settings, each created empty by the constructor so that no slot
            /// is null.
            /// </summary>
            public CUnitDriverConfig.DeviceSetting[] linkDeviceSetting = new CUnitDriverConfig.DeviceSetting[64];

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public LinkDeviceSetting()
            {
                for (int i = 0; i < this.linkDeviceSetting.Length; i++)
                {
                    this.linkDeviceSetting[i] = new CUnitDriverConfig.DeviceSetting();
                }
            }
        }

        /// <summary>
        /// CPU直接バス デバイス設定情報クラス
        /// </summary>
        public class CControllerSetting : CUnitDriverConfig.CollectSetting
        {
            /// <summary>
            /// Same layout as LinkDeviceSetting's array, 64 pre-created entries, without the
            /// assurance flag.
            /// </summary>
            public CUnitDriverConfig.DeviceSetting[] cControllerSetting = new CUnitDriverConfig.DeviceSetting[64];

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public CControllerSetting()
            {
                for (int i = 0; i < this.cControllerSetting.Length; i++)
                {
                    this.cControllerSetting[i] = new CUnitDriverConfig.DeviceSetting();
                }
            }
        }

        /// <summary>
        /// デバイス設定情報クラス
        /// </summary>
        public class DeviceSetting
        {
            /// <summary>
            /// DeviceType starts as an empty string, so the Size getter can call Equals on it
            /// without a null check unless a caller assigns null.
            /// </summary>
            private string deviceType = string.Empty;
            public string DeviceType
            {
                get { return this.deviceType; }
                set { this.deviceType = value; }
            }
            private string startAddr = string.Empty;
            public string StartAddr
            {
                get { return this.startAddr; }
                set { this.startAddr = value; }
            }
            private int points;
            public int Points
            {
                get { return this.points; }
                set { this.points = value; }
            }
            public int Size
            {
                get
                {
                    // The comparison is exact and case-sensitive, so "lb" does not match. For
                    // these three types, Size is Points divided by 16, rounded down by integer
                    // division.
                    if (this.DeviceType.Equals("LB") || this.DeviceType.Equals("M") || this.DeviceType.Equals("B"))
                    {
                        // For example, 40 points of type "M" gives 40 / 16 = 2; 15 points gives 0.
                        return this.points / 16;
                    }
                    else
                    {
                        // Any other device type, including the empty default, reports its point
                        // count unchanged as the size.
                        return this.points;
                    }
                }
            }

            /// <summary>
            /// Copies the three stored values into a new object. Size is computed from them, so the
            /// copy reports the same Size and shares no state with the original.
            /// </summary>
            public CUnitDriverConfig.DeviceSetting DeepCopy()
            {
                CUnitDriverConfig.DeviceSetting deviceSetting = new CUnitDriverConfig.DeviceSetting();
                deviceSetting.DeviceType = this.DeviceType;
                deviceSetting.StartAddr = this.StartAddr;
                deviceSetting.Points = this.Points;

                return deviceSetting;
            }
        }
        #endregion
    }

    #region Pc関連追加(2007.11.27)

    /// <summary>
    /// PCドライバ情報クラス
    /// </summary>
    public class PcDriverConfig : DriverConfig
    {
        /// <summary>
        /// PC board drivers add a board type, a board number and an optional FL-net board config.
        /// </summary>
        private Define.PC_BOARD_TYPE pcBoardType;
        public Define.PC_BOARD_TYPE PcBoardType
        {
            get { return this.pcBoardType; }
            set { this.pcBoardType = value; }
        }

        private int pcBoardNumber;
        public int PcBoardNumber
        {
            get { return this.pcBoardNumber; }
            set { this.pcBoardNumber = value; }
        }

        /// <summary>
        /// Null until set. Because FLnetBoardConfig also derives from DriverConfig, the board
        /// config carries its own empty signal, group, alarm and monitor lists.
        /// </summary>
        private FLnetBoardConfig flNetboardConfig;
        public FLnetBoardConfig FlNetboardConfig
        {
            get { return this.flNetboardConfig; }
            set { this.flNetboardConfig = value; }
        }
    }
    #endregion

    #region FL-NETボード関連追加(2010.03.11)
    
    /// <summary>
    /// FL-netボード情報クラス
    /// </summary>
    public class FLnetBoardConfig : DriverConfig
    {
        /// <summary>
        /// FL-net board settings are plain stored values: IP address, timeouts, frame cycle, node
        /// name, transfer rate and two address/size pairs.
        /// </summary>
        private string fLnetIPAddress;
        public string FLnetIPAddress
        {
            get { return this.fLnetIPAddress; }
            set { this.fLnetIPAddress = value; }
        }

        private int tokenMonitorTimeout;
        public int TokenMonitorTimeout
        {
            get { return this.tokenMonitorTimeout; }
            set { this.tokenMonitorTimeout = value; }
        }

        private int minimumFrameCycle;
        public int MinimumFrameCycle
        {
            get { return this.minimumFrameCycle; }
            set { this.minimumFrameCycle = value; }
        }

        private string nodeName;
        public string NodeName
        {
            get { return this.nodeName; }
            set { this.nodeName = value; }
        }

        private int transferRate;
        public int TransferRate
        {
            get { return this.transferRate; }
            set { this.transferRate = value; }
        }

        /// <summary>
        /// Com1 and Com2 each pair a start address with a size; the ints default to 0 until they
        /// are set.
        /// </summary>
        private int com1Address;
        public int Com1Address
        {
            get { return this.com1Address; }
            set { this.com1Address = value; }
        }

        private int com1Size;
        public int Com1Size
        {
            get { return this.com1Size; }
            set { this.com1Size = value; }
        }

        private int com2Address;
        public int Com2Address
        {
            get { return this.com2Address; }
            set { this.com2Address = value; }
        }

        private int com2Size;
        public int Com2Size
        {
            get { return this.com2Size; }
            set { this.com2Size = value; }
        }
    }
    #endregion
}
