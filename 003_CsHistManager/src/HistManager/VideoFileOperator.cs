/*
 * Builds the paths of the link and movie directories beside a history's saved file. The link
 * directory name comes from formatting Define.HISTORY_DATA_LINK_DIR with the history ID and sub
 * ID, the movie path adds Define.HISTORY_DATA_MOVIE_DIR under it, and the absolute variants prefix
 * the directory of saveFilePath.
 */
using System.IO;
using Talsaro.App.Common;

namespace Talsaro.App.HistManager
{
    /// <summary>
    /// 映像ファイルのパスを取得するユーティリティです。
    /// </summary>
    public class VideoFileOperator
    {
        /// <summary>
        /// 映像ファイル格納ディレクトリパス（絶対パス）を取得します。
        /// </summary>
        /// <param name="summary">履歴サマリ</param>
        /// <returns>映像ファイル格納ディレクトリパス（絶対パス）</returns>
        public static string GetMovieDirAbsolutePath(HistoricalSummary summary)
        {
            string moviePath = GetMovieLinkPath(summary);
            // Same link directory as GetLinkDirAbsolutePath, with the movie folder one level below
            // it.
            return Path.Combine(Path.GetDirectoryName(summary.saveFilePath), moviePath);
        }

        /// <summary>
        /// リンクファイルが収まるディレクトリの絶対パスを取得します。
        /// </summary>
        /// <param name="summary">保存サマリ</param>
        /// <returns>絶対パス</returns>
        public static string GetLinkDirAbsolutePath(HistoricalSummary summary)
        {
            string appDir = Path.GetDirectoryName(summary.saveFilePath);
            string linkDir = GetLinkDirName(summary.historicalId, summary.historicalSubId);
            return Path.Combine(appDir, linkDir);
        }

        /// <summary>
        /// 映像ファイル格納ディレクトリパス(移動用リンクパス)を取得します。
        /// </summary>
        /// <param name="summary">履歴サマリ</param>
        /// <returns>映像ファイル格納ディレクトリパス(移動用リンクパス)</returns>
        public static string GetMovieLinkPath(HistoricalSummary summary)
        {
            string linkDir = GetLinkDirName(summary.historicalId, summary.historicalSubId);
            return Path.Combine(linkDir, Define.HISTORY_DATA_MOVIE_DIR);
        }

        /// <summary>
        /// リンクを格納するディレクトリ名称を取得します。
        /// </summary>
        /// <param name="histId">履歴の履歴ID</param>
        /// <param name="histSubId">履歴の履歴サブID</param>
        /// <returns>ディレクトリ名称</returns>
        public static string GetLinkDirName(int histId, int histSubId)
        {
            // Both IDs are inserted into the format string held in Define, so its placeholders
            // decide the name.
            return string.Format(Define.HISTORY_DATA_LINK_DIR, histId, histSubId);
        }
    }
}
