using System.Collections.Generic;
using CsHistManager;

// 一括Pb出力用のクラス
namespace Talsaro.App.HistManager {
    /// <summary>
    /// Carries what the batch PB output needs after the run. Every value except the list comes from
    /// the first summary of the batch and its project. SummaryPBbinList stays null until it is
    /// assigned.
    /// </summary>
    public class HistoricalPBbinSetting {
        /// <summary>
        /// 履歴情報
        /// </summary>
        public List<(HistoricalSummary, HistPBbinFile)> SummaryPBbinList { get; set; }

        /// <summary>
        /// 出力先のルートフォルダパス
        /// </summary>
        public string RootFolder { get; set; } = string.Empty;

        /// <summary>
        /// PBファイルのフルパス
        /// </summary>
        /// <remarks>画面の初期表示で利用</remarks>
        public string DataFilePath { get; set; } = string.Empty;

        /// <summary>
        /// ProjectName.csv の内容
        /// </summary>
        public string ProjectName { get; set; } = string.Empty;

        /// <summary>
        /// ServerName.csv の内容
        /// </summary>
        public string ServerName { get; set; } = string.Empty;

        /// <summary>
        /// DriverName.csv の内容
        /// </summary>
        public string DriverName { get; set; } = string.Empty;

        /// <summary>
        /// GroupName.csv の内容
        /// </summary>
        public string GroupName { get; set; } = string.Empty;

    }
}
