namespace Talsaro.App.HistManager
{
    /// <summary>
    /// CSV一括出力で1ファイルに出力する履歴の情報(接続した履歴ごと)
    /// </summary>
    public struct CSV_OUTPUT_SUMMARY_INFO
    {
        /// <summary>履歴ファイル名</summary>
        public string binFileName;
        /// <summary>代表ロット番号</summary>
        public string primaryLotNumber;
        /// <summary>代表ロット種類</summary>
        public string primaryLotType;
    }
}
