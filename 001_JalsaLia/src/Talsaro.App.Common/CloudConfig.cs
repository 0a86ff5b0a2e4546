/*
 * Builds cloud function URLs and storage settings from a TalsaroConfig, and runs the controller
 * connection setup by exchanging setting files with either a dialog or an external helper process.
 * CloudConfig copies the endpoint, key and storage values once in its constructor and rebuilds
 * every URL each time it is read, so a DeviceId set later is picked up. CnctSettingFile carries
 * the contents of up to six setting files between calls. CSGLCnctSetting.ConnectionSetup writes
 * those contents to files that share one base path and then shows a dialog or runs the helper;
 * ReadMelsecCnctDefine reads files at the same base path back into CnctSettingFile and OpenParam.
 */
using System;

namespace Talsaro.App.Common
{
    /// <summary>
    /// Cloud情報
    /// </summary>
    public class CloudConfig
    {
        /// <summary>
        /// 拠点ID
        /// </summary>
        public string TalsaroHome { get; set; } = string.Empty;

        /// <summary>
        /// エンドポイント
        /// </summary>
        public string FunctionBaseUrl { get; private set; } = string.Empty;

        /// <summary>
        /// ストレージ接続キー
        /// </summary>
        public string StorageConnectString { get; private set; } = string.Empty;

        /// <summary>
        /// ストレージコンテナ名
        /// </summary>
        public string StorageContainerName { get; private set; } = string.Empty;

        /// <summary>
        /// エンドポイント キー (Authorizationヘッダに設定する)
        /// </summary>
        public string ApplicationKey { get; private set; } = string.Empty;

        /// <summary>
        /// 機器ID (Talsaro Configに設定されているもので接続する)
        /// </summary>
        public string DeviceId { get; set; } = string.Empty;

        /// <summary>
        /// サーバDB照合用 機器ID (GUIで参照させるのよう)
        /// </summary>
        public string ServerDeviceId { get; set; } = string.Empty;

        /// <summary>
        /// Copies the function and storage values out of config once, so later changes to config
        /// are not seen here; config, config.Function and config.Storage must be non-null or a
        /// NullReferenceException is thrown. "/api" is appended to the URL as given, so a Url of
        /// "B" gives a FunctionBaseUrl of "B/api", and a Url ending in "/" would give "B//api".
        /// </summary>
        public CloudConfig(TalsaroConfig config)
        {
            this.FunctionBaseUrl = config.Function.Url + "/api";
            this.ApplicationKey = config.Function.ApplicationKey;
            this.StorageContainerName = config.Storage.ContainerName;
            this.StorageConnectString = config.Storage.ConnectString;
        }

        /// <summary>
        /// Query string shared by every URL property below, rebuilt on each read from the current
        /// ApplicationKey and DeviceId. With key "k" and device "d" it yields
        /// "?code=k&amp;deviceid=d"; with a null or empty key the code part is left out and it
        /// yields "?deviceid=d". An empty DeviceId still produces "deviceid=" with no value.
        /// </summary>
        public string ApplicationKeyPrameter
        {
            get
            {
                if (!string.IsNullOrEmpty(this.ApplicationKey))
                {
                    return $"?code={this.ApplicationKey}&deviceid={this.DeviceId}";
                }
                else
                {
                    return $"?deviceid={this.DeviceId}";
                }
            }
        }

        /// <summary>
        /// Each URL property joins FunctionBaseUrl, a fixed function name and
        /// ApplicationKeyPrameter; for example, base "B/api" with no key and device "d" gives
        /// "B/api/HistSearchStart?deviceid=d".
        /// </summary>
        public string HistSearchUrl => $"{FunctionBaseUrl}/HistSearchStart{ApplicationKeyPrameter}";

        public string GetHistDataUrl => $"{FunctionBaseUrl}/GetHistData{ApplicationKeyPrameter}";

        public string HistValueSearchUrl => $"{FunctionBaseUrl}/HistValueSearchStart{ApplicationKeyPrameter}";

        public string AlarmSearchUrl => $"{FunctionBaseUrl}/AlarmSearchStart{ApplicationKeyPrameter}";

        public string GetSummaryNextDataUrl => $"{FunctionBaseUrl}/GetSummaryNextData{ApplicationKeyPrameter}";

        public string GetSettingIdUrl => $"{FunctionBaseUrl}/GetSettingId{ApplicationKeyPrameter}";

        public string GetProjectConfigUrl => $"{FunctionBaseUrl}/GetProjectConfig{ApplicationKeyPrameter}";

        public string GetSummaryDetectGMTUrl => $"{FunctionBaseUrl}/GetSummaryDetectGMT{ApplicationKeyPrameter}";

        public string GetLongTermHistDataUrl => $"{FunctionBaseUrl}/GetLongTermHistDataStart{ApplicationKeyPrameter}";

        public string CheckViewSettingUrl => $"{FunctionBaseUrl}/CheckViewSetting{ApplicationKeyPrameter}";

        public string CreateBatchCsvHistDataUrl => $"{FunctionBaseUrl}/CreateBatchCsvHistDataStart{ApplicationKeyPrameter}";

        public string GetBatchCsvHistDataUrl => $"{FunctionBaseUrl}/GetBatchCsvHistData{ApplicationKeyPrameter}";
    }

    /// <summary>
    /// Input to the CloudConfig constructor, which reads Function and Storage without null checks,
    /// so both must be set before a CloudConfig is built from it.
    /// </summary>
    public class TalsaroConfig
    {
        public FuctionConfig Function { get; set; }

        public StorageConfig Storage { get; set; }
    }

    /// <summary>
    /// Url is the base that CloudConfig extends with "/api"; ApplicationKey is copied into
    /// CloudConfig.ApplicationKey and controls whether the "code" parameter appears in the query
    /// string.
    /// </summary>
    public class FuctionConfig
    {
        public string Url { get; set; }

        public string ApplicationKey { get; set; }
    }

    /// <summary>
    /// Both values are copied as they are into CloudConfig's StorageContainerName and
    /// StorageConnectString.
    /// </summary>
    public class StorageConfig
    {
        public string ContainerName { get; set; }

        public string ConnectString { get; set; }
    }

    /// <summary>
    /// CC-Link IE Controller通信LSI接続設定定義ファイルクラス.
    /// </summary>
    public class CnctSettingFile
    {
        /// <summary>
        /// Each field holds file contents, not a path. ConnectionSetup writes a non-empty value out
        /// to the file with the matching extension, and ReadMelsecCnctDefine fills it again from
        /// that file. The ep2 and ep3 values hold the file bytes as encoded by Base64Util, while
        /// the others hold Shift-JIS text.
        /// </summary>
        private string cnctCpuDefineStr = "";
        private string cnctCpu3DefineStr = "";
        private string cnctEpcDefineStr = "";
        private string cnctEp2DefineStr = "";
        private string cnctEp3DefineStr = "";
        private string cnctParamDefineStr = "";

        /// <summary>
        /// All six contents start as empty strings, so ConnectionSetup writes no files for a
        /// freshly created instance.
        /// </summary>
        public CnctSettingFile()
        {
        }

        /// <summary>
        /// ファイル名(絶対パス付)のプロパティです。
        /// ファイル名はDefine.CNCTCPU_DEFINE_FILE_NAMEで定義されています。
        /// </summary>
        public string CnctCpuDefineStr
        {
            // Returns the .cpu file text; ConnectionSetup writes it without a trailing newline.
            get
            {
                return cnctCpuDefineStr;
            }
            set
            {
                cnctCpuDefineStr = value;
            }
        }

        /// <summary>
        /// ファイル名(絶対パス付)のプロパティです。
        /// ファイル名はDefine.CNCTCPU3_DEFINE_FILE_NAMEで定義されています。
        /// </summary>
        public string CnctCpu3DefineStr
        {
            // Returns the .cpu3 text; ReadMelsecCnctDefine fills it only when the version is
            // "3.0".
            get
            {
                return cnctCpu3DefineStr;
            }
            set
            {
                cnctCpu3DefineStr = value;
            }
        }

        /// <summary>
        /// ファイル名(絶対パス付)のプロパティです。
        /// ファイル名はDefine.CNCTEPC_DEFINE_FILE_NAMEで定義されています。
        /// </summary>
        public string CnctEpcDefineStr
        {
            // Returns the .epc text; ConnectionSetup writes it with WriteLine, so a newline is
            // added after it.
            get
            {
                return cnctEpcDefineStr;
            }
            set
            {
                cnctEpcDefineStr = value;
            }
        }

        /// <summary>
        /// ファイル名(絶対パス付)のプロパティです。
        /// ファイル名はDefine.CNCTEP2_DEFINE_FILE_NAMEで定義されています。
        /// </summary>
        public string CnctEp2DefineStr
        {
            // Returns the encoded form of the binary .ep2 file; ConnectionSetup decodes it with
            // Base64Util.DecodeByte before writing.
            get
            {
                return cnctEp2DefineStr;
            }
            set
            {
                cnctEp2DefineStr = value;
            }
        }

        /// <summary>
        /// ファイル名(絶対パス付)のプロパティです。
        /// ファイル名はDefine.CNCTEP3_DEFINE_FILE_NAMEで定義されています。
        /// </summary>
        public string CnctEp3DefineStr
        {
            // Returns the encoded form of the binary .ep3 file, handled in the same way as
            // CnctEp2DefineStr.
            get
            {
                return cnctEp3DefineStr;
            }
            set
            {
                cnctEp3DefineStr = value;
            }
        }

        /// <summary>
        /// ファイル名(絶対パス付)のプロパティです。
        /// ファイル名はDefine.CNCTPARAM_DEFINE_FILE_NAMEで定義されています。
        /// </summary>
        public string CnctParamDefineStr
        {
            // Returns the whole text of the .param file, which ReadMelsecCnctDefine also parses
            // into OpenParam fields.
            get
            {
                return cnctParamDefineStr;
            }
            set
            {
                cnctParamDefineStr = value;
            }
        }
    }

    /// <summary>
    /// CSGL接続設定ファイルクラス
    /// </summary>
    public class CSGLCnctSetting
    {
        /// <summary>
        /// filepath is the base path without an extension; every exchanged file is this path plus
        /// ".cpu", ".cpu3", ".epc", ".ep2", ".ep3", ".err" or ".param".
        /// </summary>
        private string filepath;
        private string cpuname;
        private string csglver;

        /// <summary>
        /// One Process object per instance; ConnectionSetup resets its FileName and Arguments
        /// before each run.
        /// </summary>
        private System.Diagnostics.Process melsecCnctProcess = new System.Diagnostics.Process();
        /// <summary>
        /// Helper executable started by the non-"3.X" branch of ConnectionSetup, located in the
        /// "bin" folder under Define.GetHomePath().
        /// </summary>
        private string melsecInfMakerAppName = System.IO.Path.Combine(Define.GetHomePath(), "bin", "MelsecInfMaker.exe");

        /// <summary>
        /// CSGLバージョン16
        /// </summary>
        public const string CSGL_VER16 = "1.6";
        /// <summary>
        /// CSGLバージョン20
        /// </summary>
        public const string CSGL_VER20 = "2.0";
        /// <summary>
        /// CSGLバージョン21
        /// </summary>
        public const string CSGL_VER21 = "3.0";
        /// <summary>
        /// CSGLバージョン3x
        /// </summary>
        public const string CSGL_VER3X = "3.X";
        /// <summary>
        /// 有効バージョン
        /// </summary>
        public const string GXWKS3_VALIDITY_VER = "1.022Y";

        /// <summary>
        /// 接続ダイアログデフォルト値
        /// </summary>
        public const int CONNECT_DIALOG_DEFAULT = 0;

        /// <summary>
        /// 接続ダイアログキャンセル
        /// </summary>
        public const int CSGL_VER3X_DIALOG_CANCEL = 101;

        /// <summary>
        /// Set once by the constructor; all file names in ConnectionSetup and ReadMelsecCnctDefine
        /// are derived from it.
        /// </summary>
        private string strCnctFilePath
        {
            get
            {
                return filepath;
            }
            set
            {
                filepath = value;
            }
        }

        /// <summary>
        /// GUI CPU name, matched exactly against typeStrGUI in Define.MELSEC_CPU_TABLE.
        /// </summary>
        private string strCpuName
        {
            get
            {
                return cpuname;
            }
            set
            {
                cpuname = value;
            }
        }

        /// <summary>
        /// Selects the branch in ConnectionSetup ("3.X" opens the dialog, any other value runs the
        /// helper) and decides which files ReadMelsecCnctDefine reads.
        /// </summary>
        private string strCsglVer
        {
            get
            {
                return csglver;
            }
            set
            {
                csglver = value;
            }
        }

        /// <summary>
        /// CSGLバージョン取得
        /// </summary>
        /// <param name="cpuTypeStr">CPU名</param>
        /// <returns>CSGLバージョン</returns>
        public static string GetCSGLVer(string cpuTypeStr)
        {
            // An empty string is returned when no table row has a typeStrGUI equal to cpuTypeStr.
            string csglver = "";

            // The loop does not break, so if several rows match, the last matching row decides the
            // result.
            for (int i = 0; i < Define.MELSEC_CPU_TABLE.Length; i++)
            {
                if (string.Compare(cpuTypeStr, Define.MELSEC_CPU_TABLE[i].typeStrGUI) == 0)
                {
                    string ver = Define.MELSEC_CPU_TABLE[i].typeStrVER;
                    // Only "1.6", "2.0" and "3.0" are passed through; any other typeStrVER, "3.X"
                    // included, is mapped to "2.0".
                    if (ver == CSGL_VER16 || ver == CSGL_VER20 || ver == CSGL_VER21)
                        csglver = Define.MELSEC_CPU_TABLE[i].typeStrVER;
                    else
                        csglver = CSGL_VER20;
                }
            }

            return csglver;
        }

        /// <summary>
        /// CSGLコントロールのなかで、MelsecInfMakerを呼び出すコンストラクタ
        /// </summary>
        public CSGLCnctSetting(string path, string name, string ver)
        {
            // The values are stored without checks; ver must equal one of the CSGL_VER constants
            // exactly for the branches in the methods below to match.
            strCnctFilePath = path;
            strCpuName = name;
            strCsglVer = ver;
        }

        /// <summary>
        /// 通信LSI接続設定ダイアログ表示
        /// 引数(cnctSettingFile)にDefine.CNCTCPU_DEFINE_FILE_NAME等の内容を書き込みます。
        /// </summary>
        /// <param name="param">SteOpenParam[]構造体情報</param>
        /// <param name="cnctSettingFile">CnctSettingFile[]クラス情報</param>
        /// <returns>0:正常終了 101:キャンセル(CSGL3X連携のみ)</returns>
        public long ConnectionSetup(ref OpenParam param, ref CnctSettingFile cnctSettingFile)
        {
            // Stays 0 (CONNECT_DIALOG_DEFAULT) unless the "3.X" dialog is cancelled.
            long rslt = 0;

            string cpu_file = strCnctFilePath + ".cpu";
            string cpu3_file = strCnctFilePath + ".cpu3";
            string epc_file = strCnctFilePath + ".epc";
            string ep2_file = strCnctFilePath + ".ep2";
            string ep3_file = strCnctFilePath + ".ep3";
            string err_file = strCnctFilePath + ".err";
            string param_file = strCnctFilePath + ".param";

            // Removes every exchange file first, so no file from an earlier run survives; in
            // particular a stale .err file cannot trigger the error in ReadMelsecCnctDefine.
            // File.Delete does not throw when the file is missing.
            System.IO.File.Delete(cpu_file);
            System.IO.File.Delete(cpu3_file);
            System.IO.File.Delete(epc_file);
            System.IO.File.Delete(ep2_file);
            System.IO.File.Delete(ep3_file);
            System.IO.File.Delete(err_file);
            System.IO.File.Delete(param_file);

            // Each non-empty content is written to its file before the dialog or helper runs,
            // replacing the file that was just deleted; null or empty content leaves that file
            // absent.
            if (cnctSettingFile.CnctCpuDefineStr != null && cnctSettingFile.CnctCpuDefineStr.Length > 0)
            {
                // Written as Shift-JIS with Write, so no newline is added; ReadMelsecCnctDefine
                // decodes the bytes with the same encoding, so the text survives the round trip.
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(cpu_file, false, System.Text.Encoding.GetEncoding("shift-jis")))
                {
                    sw.Write(cnctSettingFile.CnctCpuDefineStr);
                }
            }

            if (string.IsNullOrEmpty(cnctSettingFile.CnctCpu3DefineStr) == false)
            {
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(cpu3_file, false, System.Text.Encoding.GetEncoding("shift-jis")))
                {
                    sw.Write(cnctSettingFile.CnctCpu3DefineStr);
                }
            }

            if (cnctSettingFile.CnctEpcDefineStr != null && cnctSettingFile.CnctEpcDefineStr.Length > 0)
            {
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(epc_file, false, System.Text.Encoding.GetEncoding("shift-jis")))
                {
                    sw.WriteLine(cnctSettingFile.CnctEpcDefineStr);
                }
            }
            if (cnctSettingFile.CnctEp2DefineStr != null && cnctSettingFile.CnctEp2DefineStr.Length > 0)
            {
                // The ep2 content is stored as encoded text, so it is passed through
                // Base64Util.DecodeByte and the resulting bytes are written raw; FileMode.Create
                // truncates any existing file.
                System.IO.FileStream fs2 = new System.IO.FileStream(ep2_file, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                using (System.IO.BinaryWriter bw2 = new System.IO.BinaryWriter(fs2))
                {
                    Base64Util b64 = new Base64Util("shift-jis");
                    byte[] contentsBytes2 = b64.DecodeByte(cnctSettingFile.CnctEp2DefineStr);
                    bw2.Write(contentsBytes2);
                }
            }
            if (string.IsNullOrEmpty(cnctSettingFile.CnctEp3DefineStr) == false)
            {
                // The same decode-and-write step as for .ep2, applied to the .ep3 content.
                System.IO.FileStream fs2 = new System.IO.FileStream(ep3_file, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                using (System.IO.BinaryWriter bw2 = new System.IO.BinaryWriter(fs2))
                {
                    Base64Util b64 = new Base64Util("shift-jis");
                    byte[] contentsBytes2 = b64.DecodeByte(cnctSettingFile.CnctEp3DefineStr);
                    bw2.Write(contentsBytes2);
                }
            }
            if (cnctSettingFile.CnctParamDefineStr != null && cnctSettingFile.CnctParamDefineStr.Length > 0)
            {
                // Written with WriteLine, so a newline follows the stored text.
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(param_file, false, System.Text.Encoding.GetEncoding("shift-jis")))
                {
                    sw.WriteLine(cnctSettingFile.CnctParamDefineStr);
                }
            }

            // CSGL側のCPU名を取得
            string cpuStr = "";
            // Finds the first row whose typeStrGUI equals strCpuName. If none matches, cpuStr
            // stays empty and miCount stays 0, so the helper gets an empty CPU argument and the
            // dialog is given table row 0.
            int miCount = 0;
            for (int i = 0; i < Define.MELSEC_CPU_TABLE.Length; i++)
            {
                if (string.Compare(strCpuName, Define.MELSEC_CPU_TABLE[i].typeStrGUI) == 0)
                {
                    cpuStr = Define.MELSEC_CPU_TABLE[i].typeStrCSGL;
                    miCount = i;
                    break;
                }
            }

            // Exact string comparison; only "3.X" opens the in-process dialog, and every other
            // version runs the external helper.
            if (strCsglVer == CSGL_VER3X)
            {
                // Working copy of param for the dialog, so param is left unchanged if the user
                // cancels.
                EZPartsDriverConfig cnctParams = new EZPartsDriverConfig();

                // OpenParam配列の情報をEZPartsDriverConfigにコピー
                cnctParams.NetworkNumber = param.NetworkNumber;
                cnctParams.StationNumber = param.StationNumber;
                cnctParams.UnitNumber = param.UnitNumber;
                cnctParams.ConnectUnitNumber = param.ConnectUnitNumber;
                cnctParams.IONumber = param.IONumber;
                cnctParams.CpuType = param.CpuType;
                cnctParams.CpuTypeStr = strCpuName;
                cnctParams.UnitType = param.UnitType;
                cnctParams.PacketType = param.PacketType;
                cnctParams.ProtocolType = param.ProtocolType;
                cnctParams.PortNumber = param.PortNumber;
                cnctParams.BaudRate = param.BaudRate;
                cnctParams.DataBits = param.DataBits;
                cnctParams.Parity = param.Parity;
                cnctParams.StopBits = param.StopBits;
                cnctParams.Control = param.Control;
                cnctParams.HostAddress = param.HostAddress;
                cnctParams.CpuTimeOut = param.CpuTimeOut;
                cnctParams.TimeOut = param.TimeOut;
                cnctParams.SumCheck = param.SumCheck;
                cnctParams.SourceNetworkNumber = param.SourceNetworkNumber;
                cnctParams.SourceStationNumber = param.SourceStationNumber;
                cnctParams.DestinationPortNumber = param.DestinationPortNumber;
                cnctParams.DestinationIONumber = param.DestinationIONumber;
                cnctParams.MultiDropChannelNumber = param.MultiDropChannelNumber;
                cnctParams.ThroughNetworkType = param.ThroughNetworkType;
                cnctParams.IntelligentPreferenceBit = param.IntelligentPreferenceBit;
                cnctParams.DidPropertyBit = param.DidPropertyBit;
                cnctParams.DsidPropertyBit = param.DsidPropertyBit;
                cnctParams.IsOtherStation = param.IsOtherStation;
                cnctParams.HostNetworkNumber = param.HostNetworkNumber;
                cnctParams.HostStationNumber = param.HostStationNumber;

                // フォームを開く
                CsglVer30Form myForm = new CsglVer30Form(Define.MELSEC_CPU_TABLE[miCount], cnctParams);
                // Modal call that blocks until the form closes; on Cancel the method returns 101
                // at once, skipping the copy-back, although the files written above stay on disk.
                System.Windows.Forms.DialogResult ret = myForm.ShowDialog();
                if (ret == System.Windows.Forms.DialogResult.Cancel)
                {
                    rslt = CSGL_VER3X_DIALOG_CANCEL;
                    return rslt;
                }

                // cnctCpuDefineStrに内容入れる
                cnctParams.CnctCpuDefineStr = "EZCnctPcManagerVer\t3.XX" + "\n"; ;
                // Rebuilt on every confirmed run: a header line with a tab, followed by
                // "CPU_TYPE_TAG " and the GUI CPU name, for example
                // "EZCnctPcManagerVer\t3.XX\nCPU_TYPE_TAG X" for CPU name "X".
                cnctParams.CnctCpuDefineStr += "CPU_TYPE_TAG " + strCpuName;

                // 編集内容を構造体にコピー
                cnctSettingFile.CnctCpuDefineStr = cnctParams.CnctCpuDefineStr;

                // Copies the edited values back into the caller's param field by field, mirroring
                // the copy above; CpuTypeStr comes back as strCpuName.
                param.NetworkNumber = cnctParams.NetworkNumber;
                param.StationNumber = cnctParams.StationNumber;
                param.UnitNumber = cnctParams.UnitNumber;
                param.ConnectUnitNumber = cnctParams.ConnectUnitNumber;
                param.IONumber = cnctParams.IONumber;
                param.CpuType = cnctParams.CpuType;
                param.CpuTypeStr = cnctParams.CpuTypeStr;
                param.UnitType = cnctParams.UnitType;
                param.PacketType = cnctParams.PacketType;
                param.ProtocolType = cnctParams.ProtocolType;
                param.PortNumber = cnctParams.PortNumber;
                param.BaudRate = cnctParams.BaudRate;
                param.DataBits = cnctParams.DataBits;
                param.Parity = cnctParams.Parity;
                param.StopBits = cnctParams.StopBits;
                param.Control = cnctParams.Control;
                param.HostAddress = cnctParams.HostAddress;
                param.CpuTimeOut = cnctParams.CpuTimeOut;
                param.TimeOut = cnctParams.TimeOut;
                param.SumCheck = cnctParams.SumCheck;
                param.SourceNetworkNumber = cnctParams.SourceNetworkNumber;
                param.SourceStationNumber = cnctParams.SourceStationNumber;
                param.DestinationPortNumber = cnctParams.DestinationPortNumber;
                param.DestinationIONumber = cnctParams.DestinationIONumber;
                param.MultiDropChannelNumber = cnctParams.MultiDropChannelNumber;
                param.ThroughNetworkType = cnctParams.ThroughNetworkType;
                param.IntelligentPreferenceBit = cnctParams.IntelligentPreferenceBit;
                param.DidPropertyBit = cnctParams.DidPropertyBit;
                param.DsidPropertyBit = cnctParams.DsidPropertyBit;
                param.IsOtherStation = cnctParams.IsOtherStation;
                param.HostNetworkNumber = cnctParams.HostNetworkNumber;
                param.HostStationNumber = cnctParams.HostStationNumber;
            }
            else
            {
                //プロセス処理
                string args = string.Format("{0} \"{1}\" {2}", cpuStr, strCnctFilePath, strCsglVer);
                // Arguments are the table's CPU string, the quoted base path and the version, for
                // example X "C:\tmp\cnct" 2.0; the quotes keep a path with spaces as a single
                // argument. The helper is given only the base path, and its output files are read
                // later by ReadMelsecCnctDefine.
                melsecCnctProcess.StartInfo.FileName = melsecInfMakerAppName;
                melsecCnctProcess.StartInfo.Arguments = args;

                // The form is handed the Process and a resource message and shown modally; its
                // result is ignored, so this branch always returns 0.
                ExecuteProcessForm myForm = new ExecuteProcessForm();
                myForm.ExecuteProcess = melsecCnctProcess;
                myForm.DispMessage = CommonMessageUtil.GetCommonResString("SHOW_MELSEC_CONNECT_FORM_MSG");
                myForm.ShowDialog();
            }

            return rslt;
        }

        /// <summary>
        /// 通信LSI接続設定定義ファイル読み込みメソッド
        ///  CpuName データに設定されている値をファイルから読み込みます。
        /// </summary>
        /// <param name="param">OpenPram情報</param>
        /// <param name="cnctSettingFile">CnctSettingFile情報</param>
        public void ReadMelsecCnctDefine(ref OpenParam param, ref CnctSettingFile cnctSettingFile)
        {
            // Reads the exchange files under strCnctFilePath back into cnctSettingFile and param.
            // Each file below is opened with FileMode.Open, so a required file that is missing
            // throws FileNotFoundException.
            string err_file = strCnctFilePath + ".err";
            string filePath;

            // エラーファイルが存在したら、エラーとする。
            if (System.IO.File.Exists(err_file))
            {
                // The presence of .err alone counts as failure: a warning is shown and the method
                // returns before any field of param or cnctSettingFile is touched.
                string msg = CommonMessageUtil.GetCommonResString("MELSEC_CONNECT_ERR_MSG");
                System.Windows.Forms.MessageBox.Show(msg, Define.ENGINEER_NAME, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                return;
            }

            // ファイルをByte配列で読み込み、CnctCpu3DefineStrにセットする。
            if (strCsglVer == CSGL_VER21)
            {
                // Version "3.0" reads .cpu3 into CnctCpu3DefineStr, while every other version
                // reads .cpu into CnctCpuDefineStr.
                filePath = strCnctFilePath + ".cpu3";

                System.IO.FileStream fs = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                using (System.IO.BinaryReader br = new System.IO.BinaryReader(fs, System.Text.Encoding.Default))
                {
                    System.IO.FileInfo fInfo = new System.IO.FileInfo(filePath);
                    // ReadBytes returns raw bytes, so the reader's Default encoding plays no part;
                    // the bytes are decoded explicitly as Shift-JIS, which matches how
                    // ConnectionSetup writes the text.
                    byte[] result = br.ReadBytes((int)fInfo.Length);
                    cnctSettingFile.CnctCpu3DefineStr = System.Text.Encoding.GetEncoding("shift-jis").GetString(result);
                }
                fs.Close();
            }
            else
            {
                filePath = strCnctFilePath + ".cpu";

                // ファイルをByte配列で読み込み、CnctCpuDefineStrにセットする。
                System.IO.FileStream fs = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                using (System.IO.BinaryReader br = new System.IO.BinaryReader(fs, System.Text.Encoding.Default))
                {
                    System.IO.FileInfo fInfo = new System.IO.FileInfo(filePath);
                    byte[] result = br.ReadBytes((int)fInfo.Length);
                    cnctSettingFile.CnctCpuDefineStr = System.Text.Encoding.GetEncoding("shift-jis").GetString(result);
                }
                fs.Close();
            }

            // ファイルをByte配列で読み込み、CnctEp2DefineStrまたはCnctEpcDefineStrにセットする。
            if (strCsglVer == CSGL_VER20)
            {
                // Version "2.0" reads the binary .ep2 file and stores it encoded with
                // Base64Util.Encode, the reverse of the DecodeByte step in ConnectionSetup.
                filePath = strCnctFilePath + ".ep2";
                System.IO.FileStream fs2 = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                using (System.IO.BinaryReader br2 = new System.IO.BinaryReader(fs2, System.Text.Encoding.Default))
                {
                    System.IO.FileInfo fi2 = new System.IO.FileInfo(filePath);
                    byte[] result2 = br2.ReadBytes((int)fi2.Length);
                    Base64Util b64 = new Base64Util("shift-jis");
                    cnctSettingFile.CnctEp2DefineStr = b64.Encode(result2);
                }
                fs2.Close();
            }
            else if (strCsglVer == CSGL_VER16)
            {
                // Version "1.6" reads .epc as Shift-JIS text instead of as encoded binary.
                filePath = strCnctFilePath + ".epc";

                System.IO.FileStream fs = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                using (System.IO.BinaryReader br = new System.IO.BinaryReader(fs, System.Text.Encoding.Default))
                {
                    System.IO.FileInfo fInfo = new System.IO.FileInfo(filePath);
                    byte[] result = br.ReadBytes((int)fInfo.Length);
                    cnctSettingFile.CnctEpcDefineStr = System.Text.Encoding.GetEncoding("shift-jis").GetString(result);
                }
                fs.Close();
            }
            else if (strCsglVer == CSGL_VER21)
            {
                // Version "3.0" reads .ep3 into CnctEp3DefineStr in the same way as .ep2; any
                // other version, "3.X" included, reads none of the ep files.
                filePath = strCnctFilePath + ".ep3";
                System.IO.FileStream fs2 = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                using (System.IO.BinaryReader br2 = new System.IO.BinaryReader(fs2, System.Text.Encoding.Default))
                {
                    System.IO.FileInfo fi2 = new System.IO.FileInfo(filePath);
                    byte[] result2 = br2.ReadBytes((int)fi2.Length);
                    Base64Util b64 = new Base64Util("shift-jis");
                    cnctSettingFile.CnctEp3DefineStr = b64.Encode(result2);
                }
                fs2.Close();
            }

            // ファイルをByte配列で読み込み、CnctParamDefineStrにセットする。
            filePath = strCnctFilePath + ".param";
            // The .param file is optional: when it is missing, param and CnctParamDefineStr keep
            // the values they had before the call.
            if (System.IO.File.Exists(filePath) == false)
            {
                return;
            }

            // One 128-character buffer is reused for every key read in the STECMOPEN section; each
            // call overwrites it before the value is parsed.
            System.Text.StringBuilder sb = new System.Text.StringBuilder(128);

            // 値を取得
            Define.GetPrivateProfileString("STECMOPEN", "lNetworkNumber", "0", sb, 128, filePath);
            // Each value is parsed with Int32.Parse, which throws on any non-integer text. A
            // missing key falls back to "0", except lTimeOut, which defaults to "10", and
            // lCpuType, which defaults to the current param.CpuType and so is kept when absent.
            param.NetworkNumber = Int32.Parse(sb.ToString());
            Define.GetPrivateProfileString("STECMOPEN", "lStationNumber", "0", sb, 128, filePath);
            param.StationNumber = Int32.Parse(sb.ToString());
            Define.GetPrivateProfileString("STECMOPEN", "lUnitNumber", "0", sb, 128, filePath);
            param.UnitNumber = Int32.Parse(sb.ToString());
            Define.GetPrivateProfileString("STECMOPEN", "lConnectUnitNumber", "0", sb, 128, filePath);
            param.ConnectUnitNumber = Int32.Parse(sb.ToString());
            Define.GetPrivateProfileString("STECMOPEN", "lIONumber", "0", sb, 128, filePath);
            param.IONumber = Int32.Parse(sb.ToString());
            Define.GetPrivateProfileString("STECMOPEN", "lCpuType", param.CpuType.ToString(), sb, 128, filePath);
            param.CpuType = Int32.Parse(sb.ToString());
            Define.GetPrivateProfileString("STECMOPEN", "lUnitType", "0", sb, 128, filePath);
            param.UnitType = Int32.Parse(sb.ToString());
            Define.GetPrivateProfileString("STECMOPEN", "lPacketType", "0", sb, 128, filePath);
            param.PacketType = Int32.Parse(sb.ToString());
            Define.GetPrivateProfileString("STECMOPEN", "lProtocolType", "0", sb, 128, filePath);
            param.ProtocolType = Int32.Parse(sb.ToString());
            Define.GetPrivateProfileString("STECMOPEN", "lPortNumber", "0", sb, 128, filePath);
            param.PortNumber = Int32.Parse(sb.ToString());
            Define.GetPrivateProfileString("STECMOPEN", "lBaudRate", "0", sb, 128, filePath);
            param.BaudRate = Int32.Parse(sb.ToString());
            Define.GetPrivateProfileString("STECMOPEN", "lDataBits", "0", sb, 128, filePath);
            param.DataBits = Int32.Parse(sb.ToString());
            Define.GetPrivateProfileString("STECMOPEN", "lParity", "0", sb, 128, filePath);
            param.Parity = Int32.Parse(sb.ToString());
            Define.GetPrivateProfileString("STECMOPEN", "lStopBits", "0", sb, 128, filePath);
            param.StopBits = Int32.Parse(sb.ToString());
            Define.GetPrivateProfileString("STECMOPEN", "lControl", "0", sb, 128, filePath);
            param.Control = Int32.Parse(sb.ToString());
            Define.GetPrivateProfileString("STECMOPEN", "lpszHostAddress", "0", sb, 128, filePath);
            // HostAddress is kept as text, and a missing key gives the string "0". CpuTypeStr,
            // IsOtherStation, HostNetworkNumber and HostStationNumber are not read from this file
            // and keep their earlier values.
            param.HostAddress = sb.ToString();
            Define.GetPrivateProfileString("STECMOPEN", "lCpuTimeOut", "0", sb, 128, filePath);
            param.CpuTimeOut = Int32.Parse(sb.ToString());
            Define.GetPrivateProfileString("STECMOPEN", "lTimeOut", "10", sb, 128, filePath);
            param.TimeOut = Int32.Parse(sb.ToString());
            Define.GetPrivateProfileString("STECMOPEN", "lSumCheck", "0", sb, 128, filePath);
            param.SumCheck = Int32.Parse(sb.ToString());
            Define.GetPrivateProfileString("STECMOPEN", "lSourceNetworkNumber", "0", sb, 128, filePath);
            param.SourceNetworkNumber = Int32.Parse(sb.ToString());
            Define.GetPrivateProfileString("STECMOPEN", "lSourceStationNumber", "0", sb, 128, filePath);
            param.SourceStationNumber = Int32.Parse(sb.ToString());
            Define.GetPrivateProfileString("STECMOPEN", "lDestinationPortNumber", "0", sb, 128, filePath);
            param.DestinationPortNumber = Int32.Parse(sb.ToString());
            Define.GetPrivateProfileString("STECMOPEN", "lDestinationIONumber", "0", sb, 128, filePath);
            param.DestinationIONumber = Int32.Parse(sb.ToString());
            Define.GetPrivateProfileString("STECMOPEN", "lMultiDropChannelNumber", "0", sb, 128, filePath);
            param.MultiDropChannelNumber = Int32.Parse(sb.ToString());
            Define.GetPrivateProfileString("STECMOPEN", "lThroughNetworkType", "0", sb, 128, filePath);
            param.ThroughNetworkType = Int32.Parse(sb.ToString());
            Define.GetPrivateProfileString("STECMOPEN", "lIntelligentPreferenceBit", "0", sb, 128, filePath);
            param.IntelligentPreferenceBit = Int32.Parse(sb.ToString());
            Define.GetPrivateProfileString("STECMOPEN", "lDidPropertyBit", "0", sb, 128, filePath);
            param.DidPropertyBit = Int32.Parse(sb.ToString());
            Define.GetPrivateProfileString("STECMOPEN", "lDsidPropertyBit", "0", sb, 128, filePath);
            param.DsidPropertyBit = Int32.Parse(sb.ToString());

            // After the keys are parsed, the whole file is also kept as Shift-JIS text so that
            // ConnectionSetup can write it back unchanged.
            System.IO.FileStream fs5 = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            using (System.IO.BinaryReader br5 = new System.IO.BinaryReader(fs5, System.Text.Encoding.Default))
            {
                System.IO.FileInfo fInfo5 = new System.IO.FileInfo(filePath);
                byte[] result5 = br5.ReadBytes((int)fInfo5.Length);
                cnctSettingFile.CnctParamDefineStr = System.Text.Encoding.GetEncoding("shift-jis").GetString(result5);
            }
            fs5.Close();
        }

        /// <summary>
        /// 指定したバージョン以降のGXWorks3がインストールされているかの判定
        /// </summary>
        /// <param name="targetVer">対象とするGXWorks3のバージョン</param>
        /// <returns>true:指定したバージョン以降のGXWorks3がインストールされている false:指定したバージョンより以前のGXWorks3がインストールされている</returns>
        public bool CheckOverGXWorks3Version(string targetVer)
        {
            try
            {
                // The installed version is built as "major.minor" from a DWORD and a string
                // registry value; for example, major 1 and minor "022Y" give "1.022Y".
                RegistryAccessor accessor = RegistryAccessor.GetInstance();
                RegInfoGXW3Ver majorVer = new RegInfoGXW3Ver(RegInfoGXW3Ver.RegName.MajorVersion);
                RegInfoGXW3Ver minorVer = new RegInfoGXW3Ver(RegInfoGXW3Ver.RegName.MinorVersion);
                string gxw3Ver = string.Format("{0}.{1}",accessor.GetDwordValue(majorVer),accessor.GetStringValue(minorVer));
                // The versions are compared as strings with CompareTo, not as numbers; target
                // "1.022Y" against installed "1.022Y" gives 0, so the method returns true.
                if (targetVer.CompareTo(gxw3Ver) <= 0)
                {
                    return true;
                }
                return false;
            }
            catch
            {
                // Any exception, such as a missing registry value, is treated as "not installed at
                // or above the target".
                return false;
            }
        }

        /// <summary>
        /// 接続情報表示文字
        /// </summary>
        /// <param name="openParam">接続情報</param>
        /// <returns>接続内容</returns>
        public static string GetConnectDspStr(OpenParam openParam)
        {
            // Serial and USB map to fixed resource strings. For TCP or UDP, a direct Ethernet unit
            // type gives its own resource string, and any other unit shows the host address
            // itself; every other protocol shows the generic resource string.
            string dspStr = string.Empty;
            switch (openParam.ProtocolType)
            {
                case Define.PROTOCOL_SERIAL:
                    dspStr = CommonMessageUtil.GetCommonResString("CSGL_DSP_SERIAL");
                    break;
                case Define.PROTOCOL_USB:
                    dspStr = CommonMessageUtil.GetCommonResString("CSGL_DSP_USB");
                    break;
                case Define.PROTOCOL_TCPIP:
                case Define.PROTOCOL_UDPIP:
                    // The unit type, not the protocol, decides between the direct-connection text
                    // and the host address.
                    if (MelsecEasysocketDefine.IsEtherDirectPort(openParam.UnitType))
                    {
                        dspStr = CommonMessageUtil.GetCommonResString("CSGL_DSP_ETHERNET_DIRECT");
                    }
                    else
                    {
                        dspStr = openParam.HostAddress;
                    }
                    break;
                default:
                    dspStr = CommonMessageUtil.GetCommonResString("CSGL_DSP_OTHER_CONNECTION");
                    break;
            }

            return dspStr;
        }
    }

}
