/*
 * Declares the Windows API functions, constants and structure used for INI file access, reading
 * registry values and sending window messages to other windows. Registry reads follow open, query,
 * close: RegOpenKeyEx yields a handle that the RegQueryValueEx overloads read from and that
 * RegCloseKey releases.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Talsaro.App.Common
{
    /// <summary>
    /// Win32 API 宣言
    /// </summary>
    public static partial class Win32
    {
        #region kernel32 INIファイル

        [DllImport("kernel32", CharSet = CharSet.Unicode, EntryPoint = "GetPrivateProfileStringW")]
        public static extern uint GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, uint nSize, string lpFileName);

        [DllImport("kernel32", CharSet = CharSet.Unicode, EntryPoint = "WritePrivateProfileStringW")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFileName);

        [DllImport("kernel32", CharSet = CharSet.Unicode, EntryPoint = "GetPrivateProfileIntW")]
        public static extern uint GetPrivateProfileInt(string lpAppName, string lpKeyName, int nDefault, string lpFileName);

        #endregion

        #region advapi32 レジストリ

        /// <summary>HKEY_LOCAL_MACHINE (0x80000002)</summary>
        public static readonly IntPtr HKEY_LOCAL_MACHINE = new IntPtr(unchecked((int)0x80000002));

        /// <summary>
        /// Flags combine, e.g. KEY_EXECUTE | KEY_WOW64_32KEY opens the 32-bit registry view for
        /// reading even from a 64-bit process.
        /// </summary>
        [Flags]
        public enum REGSAM : int
        {
            KEY_WOW64_32KEY = 0x0200,
            KEY_EXECUTE = 0x20019,
        }

        /// <summary>
        /// Returns 0 on success and a Win32 error code otherwise, in which case phkResult holds no
        /// usable handle.
        /// </summary>
        [DllImport("advapi32", CharSet = CharSet.Unicode, EntryPoint = "RegOpenKeyExW")]
        public static extern int RegOpenKeyEx(IntPtr hKey, string lpSubKey, int ulOptions, REGSAM samDesired, out IntPtr phkResult);

        /// <summary>文字列値の取得(lpcbData はバイト数)</summary>
        [DllImport("advapi32", CharSet = CharSet.Unicode, EntryPoint = "RegQueryValueExW")]
        public static extern int RegQueryValueEx(IntPtr hKey, string lpValueName, int lpReserved, out uint lpType, StringBuilder lpData, ref uint lpcbData);

        /// <summary>バイナリ・DWORD 値の取得(lpcbData はバイト数)</summary>
        [DllImport("advapi32", CharSet = CharSet.Unicode, EntryPoint = "RegQueryValueExW")]
        public static extern int RegQueryValueEx(IntPtr hKey, string lpValueName, int lpReserved, out uint lpType, byte[] lpData, ref uint lpcbData);

        /// <summary>
        /// Each handle from a successful RegOpenKeyEx has to be passed here once.
        /// </summary>
        [DllImport("advapi32", EntryPoint = "RegCloseKey")]
        public static extern int RegCloseKey(IntPtr hKey);

        #endregion

        #region user32 ウィンドウメッセージ

        /// <summary>
        /// Standard window message identifiers; WM_COPYDATA carries a COPYDATASTRUCT by reference
        /// in lParam.
        /// </summary>
        public const int WM_CLOSE = 0x0010;
        public const int WM_QUERYENDSESSION = 0x0011;
        public const int WM_COPYDATA = 0x004A;

        /// <summary>WM_COPYDATA のデータ(lpData は ANSI 文字列)</summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct COPYDATASTRUCT
        {
            /// <summary>
            /// Pointer-sized, so the structure layout follows the process bitness; cbData gives the
            /// number of bytes the receiver reads from lpData.
            /// </summary>
            public IntPtr dwData;
            public uint cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        /// <summary>
        /// Queues the message and returns at once, so it does not fit WM_COPYDATA, whose data is
        /// valid only while a send is in progress.
        /// </summary>
        [DllImport("user32", EntryPoint = "PostMessageW")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool PostMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32", EntryPoint = "SendMessageW")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// The ref overload marshals the structure and an ANSI copy of lpData for the length of the
        /// call, which is what WM_COPYDATA needs.
        /// </summary>
        [DllImport("user32", EntryPoint = "SendMessageW")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

        #endregion
    }
}
