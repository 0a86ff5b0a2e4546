/*
 * Adds to Define the Conf folder under GetDataHomePath, giving <data home>\Conf.
 */
using System.IO;

namespace Talsaro.App.Common
{
    public static partial class Define
    {
        /// <summary>
        /// ツールごとの設定フォルダ(Conf\TalsaroEngineer, Conf\TalsaroViewer)の親 : データ保存先の Conf
        /// </summary>
        public static string GetTalsaroConfDir()
        {
            return Path.Combine(GetDataHomePath(), "Conf");
        }
    }
}
