namespace Talsaro.App.Common
{
    /// <summary>
    /// 共通定義クラス(管理サーバとの通信 EvreRel が使う定義)
    /// </summary>
    public static partial class Define
    {
        /// <summary>
        /// 文字列を UTF-8 で送受信できる管理サーバのバージョン(2 つ目のピリオドまでの値。これより前は Shift_JIS)
        /// </summary>
        public const double UNICODE_SERVER_VERSION = 4.0;
    }
}
