/*
 * Adds to Define the video save time margin and the viewer location. GetDiguardExePath places
 * DGVideoViewer.exe in the bin folder that GetDiguardDir builds under GetHomePath.
 */
using System.IO;

namespace Talsaro.App.Common
{
    /// <summary>
    /// 共通定義クラス(映像クライアント DGVideoClient が使う定義)
    /// </summary>
    public static partial class Define
    {
        /// <summary>映像保存の前後に加える余裕時間(ミリ秒)</summary>
        public const int SAVING_TIME_MARGIN_MSEC = 1000;

        /// <summary>
        /// 映像ビューワ(DGVideoViewer.exe)のあるフォルダを取得する。
        /// </summary>
        public static string GetDiguardDir()
        {
            return Path.Combine(GetHomePath(), "bin");
        }

        /// <summary>
        /// 映像ビューワ(DGVideoViewer.exe)のパスを取得する。
        /// </summary>
        public static string GetDiguardExePath()
        {
            return Path.Combine(GetDiguardDir(), "DGVideoViewer.exe");
        }
    }
}
