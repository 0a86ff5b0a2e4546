/*
 * Declares the HistValueSearchProgress request, which adds no fields and does not override the
 * base class text.
 */
namespace Talsaro.App.EvreRel
{
    /// <summary>履歴条件検索処理 要求</summary>
    public class HistValueSearchProgressRequest : HistoryRequestBase
    {
        /// <summary>構築子</summary>
        public HistValueSearchProgressRequest()
        {
            this._command = "HistValueSearchProgress";
            this._type = CommandType.Request;
        }
    }
}
