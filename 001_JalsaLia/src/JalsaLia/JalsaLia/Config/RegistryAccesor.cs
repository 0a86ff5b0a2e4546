/*
 * Reads and writes single registry values described by RegistryInfo objects, each of which fixes a
 * root key, a subkey path and a value name. RegistryAccessor is one shared instance. Its getters
 * send HKEY_LOCAL_MACHINE requests through native calls on the 32-bit registry view and every
 * other root through the managed RegistryKey API. SetValue writes HKEY_LOCAL_MACHINE to that same
 * 32-bit view, so reads and writes meet. The RegInfo subclasses set the root and subkey in their
 * constructors and turn an enum member into the value name with Enum.GetName, so a member's
 * spelling is the registry value name; missing keys or values surface as exceptions rather than
 * defaults.
 */
using System;
using System.Text;
using Microsoft.Win32;
using Talsaro.App.Common;

namespace Talsaro.App.Common
{
    /// <summary>
    /// レジストリアクセッサクラス
    /// </summary>
    public class RegistryAccessor
    {
        /// <summary>
        /// Created once when the class is initialized; the private constructor leaves GetInstance
        /// as the only way to reach it.
        /// </summary>
        private static readonly RegistryAccessor instance = new RegistryAccessor();

        private RegistryAccessor()
        { }

        /// <summary>
        /// RegistryAccessorクラスのインスタンスを取得します。
        /// </summary>
        /// <returns>RegistryAccessorインスタンス</returns>
        public static RegistryAccessor GetInstance()
        {
            return RegistryAccessor.instance;
        }

        /// <summary>
        /// RegistryKey（ローカルマシン）からDWORD値を取得します。
        /// </summary>
        /// <param name="info">RegistryKey情報</param>
        public int GetDwordValue(RegistryInfo info)
        {
            // Registry.LocalMachine is compared by reference: that instance goes to the native
            // 32-bit path, and all other roots go through GetValue.
            if (info.Key == Registry.LocalMachine)
            {
                // The native path already returns an int built from the value's first four bytes,
                // which Convert.ToInt32 passes through.
                return Convert.ToInt32(GetLocalMachineValue32(info, false));
            }
            else
            {
                // The managed path returns whatever object the value holds. Convert.ToInt32 then
                // converts it, so a numeric string also works while other text throws
                // FormatException.
                return Convert.ToInt32(GetValue(info));
            }
        }

        /// <summary>
        /// RegistryKeyから文字列値を取得します。
        /// </summary>
        /// <param name="info">RegistryKey情報</param>
        /// <returns>RegistryKeyから取得した文字列値</returns>
        public string GetStringValue(RegistryInfo info)
        {
            if (info.Key == Registry.LocalMachine)
            {
                // The native path returns a StringBuilder, which Convert.ToString turns into its
                // text.
                return Convert.ToString(GetLocalMachineValue32(info, true));
            }
            else
            {
                return Convert.ToString(GetValue(info));
            }
        }

        /// <summary>
        /// バージョン番号から2つ目のピリオドまでで切り出します
        /// </summary>
        /// <param name="input">バージョン番号文字列</param>
        /// <returns></returns>
        public static string GetVersionUntilSecondPeriod(string input)
        {
            int firstPeriodInd = input.IndexOf('.');
            if (firstPeriodInd == -1)
            {
                return input;
            }
            int SecondPeriodInd = input.IndexOf('.', firstPeriodInd + 1);
            if (SecondPeriodInd == -1)
            {
                return input;
            }
            return input.Substring(0, SecondPeriodInd);
        }

        /// <summary>
        /// RegistryKeyから値を取得する
        /// </summary>
        /// <param name="info">RegistryInfo</param>
        /// <returns>取得した値</returns>
        private object GetValue(RegistryInfo info)
        {
            object obj = null;
            // OpenSubKey opens the subkey read-only and returns null when it does not exist; that
            // case is reported as ArgumentException.
            using (RegistryKey key = info.Key.OpenSubKey(info.SubKey))
            {
                if (key == null)
                {
                    throw new ArgumentException();
                }
                // A missing value name makes GetValue return null, which is reported as
                // NullReferenceException. Callers must therefore expect two exception types rather
                // than a default.
                obj = key.GetValue(info.Name);
                if (obj == null)
                {
                    throw new NullReferenceException();
                }
            } //end using
            // The value object is read before the key is disposed and stays usable after it.
            return obj;
        }

        /// <summary>
        /// RegistryKey（ローカルマシン）から値を取得する
        /// </summary>
        /// <param name="info">RegistryInfo</param>
        /// <param name="isString">文字列取得ならtrue,それ以外はfalse</param>
        /// <returns>取得した値</returns>
        private object GetLocalMachineValue32(RegistryInfo info, bool isString)
        {
            // hKey starts at zero so the finally block can tell whether a handle was opened.
            IntPtr hKey = IntPtr.Zero;
            int ret;
            object retVal = null;
            try
            {
                // KEY_WOW64_32KEY makes the read use the 32-bit registry view even in a 64-bit
                // process, matching the Registry32 view used by SetValue. KEY_EXECUTE asks only
                // for read access.
                ret = Win32.RegOpenKeyEx(Win32.HKEY_LOCAL_MACHINE, info.SubKey, 0,
                    Win32.REGSAM.KEY_EXECUTE | Win32.REGSAM.KEY_WOW64_32KEY, out hKey);
                // Any nonzero status means the subkey could not be opened, and it becomes
                // ArgumentException like the missing-key case in GetValue.
                if (ret != 0)
                { //サブキーをOpenできない
                    throw new ArgumentException();
                }

                //値を取得
                uint dwRegBufSize = 1024;
                uint lpType;
                // The size of 1024 is passed by reference, so the native call can update it. Any
                // nonzero status, including a value that does not fit the buffer, becomes
                // ArgumentException.
                if (isString)
                {
                    // The string branch hands the native call a StringBuilder with a capacity of
                    // 1024 and returns the builder itself.
                    StringBuilder regBuf = new StringBuilder((int)dwRegBufSize);
                    ret = Win32.RegQueryValueEx(hKey, info.Name, 0, out lpType,
                        regBuf, ref dwRegBufSize);
                    if (ret != 0)
                    {
                        throw new ArgumentException();
                    }
                    retVal = regBuf;
                } //end if
                else
                {
                    // The DWORD branch reads into a byte buffer, and BitConverter turns bytes 0 to
                    // 3 into an int in the machine's byte order.
                    byte[] regBuf = new byte[dwRegBufSize];
                    ret = Win32.RegQueryValueEx(hKey, info.Name, 0, out lpType,
                        regBuf, ref dwRegBufSize);
                    if (ret != 0)
                    {
                        throw new ArgumentException();
                    }
                    retVal = BitConverter.ToInt32(regBuf, 0);
                } //end else
            }
            finally
            {
                //キーを閉じる
                if (hKey != IntPtr.Zero)
                {
                    // The handle is closed on every path, including after the exceptions thrown
                    // above.
                    Win32.RegCloseKey(hKey);
                }
            }
            //値を返す
            return retVal;
        }

        /// <summary>
        /// RegistyKeyにDWORD値（ローカル）を設定する
        /// </summary>
        /// <param name="info">RegistyKey情報</param>
        /// <param name="val">設定する値</param>
        public void SetDwordValue(RegistryInfo info, int val)
        {
            // RegistryKey.SetValue stores an int argument as a DWORD value.
            SetValue(info, val);
        }

        /// <summary>
        /// RegistyKeyに文字列値を設定する
        /// </summary>
        /// <param name="info">RegistyKey情報</param>
        /// <param name="val">設定する値</param>
        public void SetStringValue(RegistryInfo info, string val)
        {
            // RegistryKey.SetValue stores a string argument as a string value.
            SetValue(info, val);
        }

        /// <summary>
        /// 値を設定する
        /// </summary>
        /// <param name="info">RegistryInfo情報</param>
        /// <param name="val">設定する値</param>
        private void SetValue(RegistryInfo info, object val)
        {
            // ローカルマシンは取得(GetLocalMachineValue32)と同じ32ビットビューに書き込む
            RegistryKey baseKey = (info.Key == Registry.LocalMachine) ? RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32) : info.Key;
            // CreateSubKey opens the subkey for writing and creates it, with any missing parents,
            // when it does not exist, so a first write needs no prepared key.
            using (RegistryKey key = baseKey.CreateSubKey(info.SubKey))
            {
                key.SetValue(info.Name, val);
            }
        }
    }

    /// <summary>
    /// レジストリKey情報クラス
    /// </summary>
    public abstract class RegistryInfo
    {
        /// <summary>
        /// 名前
        /// </summary>
        protected string name = string.Empty;

        /// <summary>
        /// プレフィックスkey
        /// </summary>
        protected RegistryKey key = Registry.CurrentUser;

        /// <summary>
        /// サブkey
        /// </summary>
        protected string subKey = string.Empty;

        /// <summary>
        /// アプリケーション設定情報保存サブKey名
        /// </summary>
        protected const string APPLICATION_SUB_KEY = "SOFTWARE\\PRIRORIO\\Talsaro" ;

        /// <summary>
        /// ロボコップ設定情報保存サブKey名
        /// </summary>
        protected const string ROBOCOP_SUB_KEY = "SOFTWARE\\PRIRORIO\\ROBOC.OP";

        /// <summary>
        /// ストリーマ設定情報保存サブKey名
        /// </summary>
        protected const string STREAMA_SUB_KEY = "SOFTWARE\\TALLETRA\\TalsaroStreama";

        /// <summary>
        /// 名前
        /// </summary>
        public string Name
        {
            // These three properties are read-only to callers; only subclasses change the fields,
            // in their constructors or SetRegistyName methods.
            get { return this.name; }
        }

        /// <summary>
        /// プレフィックスKey
        /// </summary>
        public RegistryKey Key
        {
            get { return this.key; }
        }

        /// <summary>
        /// サブKey
        /// </summary>
        public string SubKey
        {
            get { return this.subKey; }
        }
    } //end class

    /// <summary>
    /// ユーザー作成色レジストリ情報クラス
    /// </summary>
    public class RegInfoUserCreateColors : RegistryInfo
    {
        /// <summary>
        /// ユーザー作成色情報サブKey
        /// </summary>
        private const string USER_CREATE_COLOR_SUB_KEY = "SOFTWARE\\PRIRORIO\\Talsaro\\UserCreateColors";

        /// <summary>
        /// 識別名
        /// </summary>
        public enum RegName
        {
            /// <summary>
            /// Undef is a member like the others, so passing it would address a value literally
            /// named Undef.
            /// </summary>
            Undef,
            UserCreateColor1,
            UserCreateColor2,
            UserCreateColor3,
            UserCreateColor4,
            UserCreateColor5,
            UserCreateColor6,
            UserCreateColor7,
            UserCreateColor8,
            UserCreateColor9,
            UserCreateColor10,
            UserCreateColor11,
            UserCreateColor12,
            UserCreateColor13,
            UserCreateColor14,
            UserCreateColor15,
            UserCreateColor16
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RegInfoUserCreateColors(RegName name)
        {
            // Enum.GetName gives the member's spelling, so UserCreateColor3 becomes the value name
            // "UserCreateColor3". An integer cast to RegName that matches no member gives null.
            this.name = Enum.GetName(typeof(RegName), name);
            // Per-user root, so RegistryAccessor reads these values through its managed path.
            this.key = Registry.CurrentUser;
            this.subKey = USER_CREATE_COLOR_SUB_KEY;
        }

        /// <summary>
        /// RegistryNameを設定する
        /// </summary>
        /// <param name="name">設定する名前</param>
        public void SetRegistyName(RegName name)
        {
            // Changes only the value name, so one instance can be reused for several values under
            // the same subkey.
            this.name = Enum.GetName(typeof(RegName), name);
        }
    }

    /// <summary>
    /// プリント設定情報クラス
    /// </summary>
    public class RegInfoPrint : RegistryInfo
    {
        /// <summary>
        /// プリント設定情報保存サブKey
        /// </summary>
        private const string PRINT_SUB_KEY = "SOFTWARE\\PRIRORIO\\Talsaro\\Print";

        /// <summary>
        /// 識別名
        /// </summary>
        public enum RegName
        {
            Undef,
            ColorPrintMode,
            PrintContentsMode,
            PrintHeaderMode,
            PrintSignalInfoMode,
            MarginTop,
            MarginBottom,
            MarginLeft,
            MarginRight,
            IsColorReverse,
            IsPrintHeader,
            IsPrintSignalInfo,
            IsPrintFooter,
            IsPrintStillImage,
            IsPrintToFile,
            CustomHeaderString1,
            CustomHeaderString2,
            PrintImageFormat,
            PrintImageSaveDirectory
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RegInfoPrint(RegName name)
        {
            // Each member, such as MarginTop or IsPrintFooter, names one value under the single
            // print subkey.
            this.name = Enum.GetName(typeof(RegName), name);
            // Per-user root like the color settings.
            this.key = Registry.CurrentUser;
            this.subKey = PRINT_SUB_KEY;
        }

        /// <summary>
        /// RegistryNameを設定する
        /// </summary>
        /// <param name="name">設定する名前</param>
        public void SetRegistyName(RegName name)
        {
            this.name = Enum.GetName(typeof(RegName), name);
        }
    }

    /// <summary>
    /// プロダクト情報クラス
    /// </summary>
    public class RegInfoProduct : RegistryInfo
    {
        /// <summary>
        /// 識別名
        /// </summary>
        public enum RegName
        {
            /// <summary>
            /// VERSION is written in capitals and is used exactly as spelled for the value name.
            /// </summary>
            Undef,
            SerialNo,
            InstallDate,
            BuildVersion,
            Edition,
            Product,           //<V3.5.0>
            AutoExecute,
            VERSION
        }
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RegInfoProduct(RegName name)
        {
            this.name = Enum.GetName(typeof(RegName), name);
            // Product information sits under HKEY_LOCAL_MACHINE, so RegistryAccessor reads it
            // through the 32-bit view and writes it there too.
            this.key = Registry.LocalMachine;

            // ロボコップの場合
            if (Define.CheckRobocopPath())
            {
                // The checks run in order: ROBOCOP_SUB_KEY wins when CheckRobocopPath is true,
                // then STREAMA_SUB_KEY, and APPLICATION_SUB_KEY is used only when both checks are
                // false.
                this.subKey = ROBOCOP_SUB_KEY;
            }
            // ストリーマの場合
            else if (Define.CheckStreamaPath())
            {
                this.subKey = STREAMA_SUB_KEY;
            }
            // ミランダの場合
            else
            {
                this.subKey = APPLICATION_SUB_KEY;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RegInfoProduct(string name, RegistryKey key, string subkey)
        {
            // Takes the name, root and subkey as given. RegistryAccessor uses its native 32-bit
            // path only when key is the Registry.LocalMachine instance itself.
            this.name = name;
            this.key = key;
            this.subKey = subkey;
        }

        /// <summary>
        /// Changes only the value name; the subkey chosen by the constructor stays.
        /// </summary>
        public void SetRegistyName(RegName name)
        {
            this.name = Enum.GetName(typeof(RegName), name);
        }
    }

    /// <summary>
    /// GOT設定情報クラス
    /// </summary>
    public class RegInfoGOT : RegistryInfo
    {
        /// <summary>
        /// GOTインストール情報保存サブKey
        /// </summary>
        private const string GOT_SUB_KEY = "SOFTWARE\\PRIRORIO\\Talsaro-RD\\Version";

        /// <summary>
        /// 識別名
        /// </summary>
        public enum RegNameGOT
        {
            Undef,
            ClientSerialNo,
            ClientBuildVersion,
            ClientInstallDate,
            ServerSerialNo,
            ServerInstallDate,
            ServerBuildVersion,
            Language,
            SerialNo,
            InstallDate,
            LANGS
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RegInfoGOT(RegNameGOT name)
        {
            // A member such as ServerBuildVersion becomes the value name under the fixed subkey.
            this.name = Enum.GetName(typeof(RegNameGOT), name);
            // Machine-wide root, so the 32-bit view is used for reading and writing.
            this.key = Registry.LocalMachine;

            // GOT情報はフォルダを追加する
            this.subKey = GOT_SUB_KEY;
        }

        /// <summary>
        /// RegistryNameを設定する
        /// </summary>
        /// <param name="name">設定する名前</param>
        public void SetRegistryName(RegNameGOT name)
        {
            this.name = Enum.GetName(typeof(RegNameGOT), name);
        }
    }

    /// <summary>
    /// GW設定情報クラス
    /// </summary>
    public class RegInfoGateway : RegistryInfo
    {
        /// <summary>
        /// GWインストール情報保存サブKey
        /// </summary>
        private const string GW_SUB_KEY = "SOFTWARE\\PRIRORIO\\TalsaroGateway";

        /// <summary>
        /// 識別名
        /// </summary>
        public enum RegNameGateway
        {
            Undef,
            SerialNo,
            InstallDate,
            BuildVersion,
            Edition,
            Product,           //<V3.5.0>
            AutoExecute
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RegInfoGateway(RegNameGateway name)
        {
            // The Gateway members become value names under a machine-wide subkey, again read
            // through the 32-bit view.
            this.name = Enum.GetName(typeof(RegNameGateway), name);
            this.key = Registry.LocalMachine;

            // GW情報はフォルダを追加する
            this.subKey = GW_SUB_KEY;
        }

        /// <summary>
        /// RegistryNameを設定する
        /// </summary>
        /// <param name="name">設定する名前</param>
        public void SetRegistryName(RegNameGateway name)
        {
            this.name = Enum.GetName(typeof(RegNameGateway), name);
        }
    }

    /// <summary>
    /// GW設定情報クラス
    /// </summary>
    public class RegInfoGatewayFunc : RegistryInfo
    {
        /// <summary>
        /// GWインストール情報保存サブKey
        /// </summary>
        private const string GW_SUB_KEY = "SOFTWARE\\PRIRORIO\\TalsaroGateway\\Func";

        /// <summary>
        /// 識別名
        /// </summary>
        public enum RegNameGateway
        {
            // DB
            DB,
            // CSV
            CSV
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RegInfoGatewayFunc(RegNameGateway name)
        {
            // The only possible value names here are DB and CSV, both under the Func subkey.
            this.name = Enum.GetName(typeof(RegNameGateway), name);
            this.key = Registry.LocalMachine;

            // GW情報はフォルダを追加する
            this.subKey = GW_SUB_KEY;
        }

        /// <summary>
        /// RegistryNameを設定する
        /// </summary>
        /// <param name="name">設定する名前</param>
        public void SetRegistryName(RegNameGateway name)
        {
            this.name = Enum.GetName(typeof(RegNameGateway), name);
        }
    }

    /// <summary>
    /// GX Works3バージョン情報クラス
    /// </summary>
    public class RegInfoGXW3Ver : RegistryInfo
    {
        /// <summary>
        /// GX Works3バージョン情報保存サブKey
        /// </summary>
        private const string GXW3VER_SUB_KEY = "SOFTWARE\\MITSUBISHI\\SWnDN-GPPW3\\CurrentVersion";

        /// <summary>
        /// 識別名
        /// </summary>
        public enum RegName
        {
            // GX Works3メジャーバージョン
            MajorVersion,
            // GX Works3マイナーバージョン
            MinorVersion,
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RegInfoGXW3Ver(RegName name)
        {
            // This class has no method to change the name, so MajorVersion and MinorVersion each
            // need their own instance.
            this.name = Enum.GetName(typeof(RegName), name);
            this.key = Registry.LocalMachine;

            // GX Works3バージョン情報はフォルダを追加する
            this.subKey = GXW3VER_SUB_KEY;
        }
    }

    /// <summary>
    /// 購読優先設定情報クラス
    /// </summary>
    public class RegInfoSubsc : RegistryInfo
    {
        /// <summary>
        /// 購読設定情報保存サブKey
        /// </summary>
        private const string SUBSC_SUB_KEY = "SOFTWARE\\PRIRORIO\\Talsaro\\Subscription\\";

        /// <summary>
        /// キー名
        /// </summary>
        public enum RegKeyname
        {
            WorkAnalyzeSet
        }

        /// <summary>
        /// 識別名
        /// </summary>
        public enum RegNameSubsc
        {
            Undef,
            RemindDays
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RegInfoSubsc(RegKeyname keyname, RegNameSubsc name)
        {
            // The subkey is the Subscription path plus the RegKeyname member. The constant already
            // ends in a backslash, so WorkAnalyzeSet becomes the last path segment.
            this.name = Enum.GetName(typeof(RegNameSubsc), name);
            // Per-user root, so RemindDays is read through the managed path.
            this.key = Registry.CurrentUser;
            this.subKey = SUBSC_SUB_KEY + Enum.GetName(typeof(RegKeyname), keyname);
        }

        /// <summary>
        /// RegistryNameを設定する
        /// </summary>
        /// <param name="name">設定する名前</param>
        public void SetRegistryName(RegNameSubsc name)
        {
            this.name = Enum.GetName(typeof(RegNameSubsc), name);
        }
    }
}
