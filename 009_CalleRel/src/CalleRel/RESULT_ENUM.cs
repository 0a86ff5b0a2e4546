namespace Talsaro.App.CalleRel
{
    /// <summary>
    /// 処理結果(レスポンスの Status)。値はクライアント(HistAzureAccessor)が読む管理サーバのステータス番号
    /// (Talsaro.App.DataManagerUtility.Error: OK = 0, SEARCH_HIST_SUMMARY_COUNT_OVER_LIMIT = 35)。
    /// </summary>
    public enum RESULT_ENUM
    {
        NORMAL_END = 0,
        SEARCH_HIST_SUMMARY_COUNT_OVER_LIMIT = 35,
    }
}
