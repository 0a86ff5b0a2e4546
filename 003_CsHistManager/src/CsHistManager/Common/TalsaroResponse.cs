/// <summary>
/// 各メソッドから返されるSTATUSを定義
/// </summary>
namespace Talsaro.App.HistManager
{
    /// <summary>
    /// 各メソッドから返されるSTATUS
    /// </summary>
    public struct TalsaroRespons
    {
        /// <summary>
        /// 処理は正常終了した
        /// </summary>
        public static int OK = 0; /// 処理は正常終了した

        /// <summary>
        /// 書込処理中にエラーが発生した
        /// </summary>
        public static int WRITE_ERROR = 5; /// 書込処理中にエラーが発生した
        /// <summary>
        /// 検索エラー
        /// </summary>
        public static int ERROR_TARGET_DATA_NOT_FOUND_ERR = 34; /// 検索エラー
    }
}
