/*
 * Declares P/Invoke entry points into kernel32.dll for reading and writing INI profile files. The
 * class holds no state, so callers pass the file path on every call. GetPrivateProfileString
 * copies up to nSize characters into the StringBuilder and returns how many it copied.
 * GetPrivateProfileSection fills the char array with the section's key=value pairs, separated by
 * null characters.
 */
using System.Runtime.InteropServices;
using System.Text;

/*****************************************************************************
 * 
 * 
 * WIN32 解析呼び出し コンテンツ
 *
 * ******************************************************************************/

namespace Talsaro.App.DataManagerUtility
{
    /*-----------------------------------------------------------------
     * WIN32 解析 code
     *
     *-----------------------------------------------------------------*/
    public class Win32Api
    {
        //-------------------------
        // WIN32 解析呼び出しの場合
        [DllImport("kernel32.dll")]
        public static extern uint GetPrivateProfileString(
            string lpApplicationName,   // セクション
            string lpKeyName,           // キー名
            string lpDefault,           // デフォルトの文字列
            StringBuilder StringBuilder,// 取得したキーを受け取るための、StringBuilderクラスのインスタンス
            uint nSize,                 // 情報の最大文字数
            string lpFileName);         // Profileファイルのパス

        /// <summary>
        /// The Win32 function returns nonzero on success and zero on failure; the return is
        /// declared here as uint.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern uint WritePrivateProfileString(
            string lpApplicationName,   // セクション
            string lpEntryName,         // エントリ（キー名）
            string lpEntryString,       // 文字列（データ）
            string lpFileName);         // Profileファイルのパス

        // INIファイルの指定セクションのキーと値を取得
        // lpAppName        : セクション名
        // lpReturnedString : 取得した内容を受け取るバッファ
        // nSize            : バッファの最大文字数
        // lpFileName       : INIファイル名をフルパスで
        [DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
        [return: MarshalAs(UnmanagedType.I4)]
        public static extern int GetPrivateProfileSection
                (string lpAppName, [Out] char[] lpReturnedString, int nSize, string lpFileName);
    }
}
