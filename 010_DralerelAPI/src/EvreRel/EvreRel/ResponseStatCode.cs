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
            /// <summary>正常終了</summary>
            public const int OK = 0;
            /// <summary>書込処理中にエラーが発生した</summary>
            public const int WRITE_ERROR = 5;
            /// <summary>検索対象データがない為処理未実施</summary>
            public const int ERROR_TARGET_DATA_NOT_FOUND_ERR = 34;
            /// <summary>稼働サマリー履歴検索時データ件数上限により検索未実施</summary>
            public const int SEARCH_HIST_SUMMARY_COUNT_OVER_LIMIT = 35;
        }
    }
}
