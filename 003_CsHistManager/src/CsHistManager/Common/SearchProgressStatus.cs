/*
 * Holds a minimum, maximum and current progress count, with no logic.
 */
namespace Talsaro.App.HistManager
{
    /// <summary>
    /// ステータスバー表示用の情報.
    /// </summary>
    public class SearchProgressStatus
    {
        public int MinCount;
        public int MaxCount;
        public int ProgressCount;
    }
}
