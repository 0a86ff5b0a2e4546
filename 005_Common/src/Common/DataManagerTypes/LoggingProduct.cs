/*
 * Identifies the source a logging file comes from; Undefined is 0, and Talsaro through DB follow
 * as 1 to 5.
 */
namespace Talsaro.App.DataManagerTypes
{
    public enum LoggingProduct
    {
        Undefined = 0,
        Talsaro,        //!< Talsaroシリーズ
        GOT,            //!< GOT1000/2000シリーズ
        HighSpeedDataLogger,    //!< 高速データロガー
        SPU,            //!< SPUシリーズ
        DB              //!< データベースサーバー

    }
}
