namespace Talsaro.App.EvreRel
{
    /// <summary>
    /// 応答の "Status:" 値（管理サーバのエラーコード Talsaro.App.DataManagerUtility.Error と同じ値）
    /// </summary>
    public static class ResponseStatCode
    {
        /// <summary>命令ステータスコード</summary>
        public static class CommandStatusCode
        {
            /// <summary>稼働サマリー履歴検索時データ件数上限により検索未実施</summary>
            public const int SEARCH_HIST_SUMMARY_COUNT_OVER_LIMIT = 35;
        }
    }
}
