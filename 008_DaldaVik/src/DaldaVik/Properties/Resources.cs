/*
 * Provides three menu icons as blank 16x16 bitmaps. Each property read creates a new Bitmap, so
 * repeated reads return distinct objects.
 */
using System.Drawing;

namespace Talsaro.App.DaldaVik.Properties
{
    /// <summary>
    /// フォルダ選択メニューのアイコン (元の画像はリポジトリに無いため、16x16 の空白画像)
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap folder_create_02 => new Bitmap(16, 16);

        internal static Bitmap rename => new Bitmap(16, 16);

        internal static Bitmap folder_delete_02 => new Bitmap(16, 16);
    }
}
