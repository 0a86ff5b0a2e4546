/*
 * Declares the HistValueSearchStop request, which adds no fields and does not override the base
 * class text.
 */
namespace Talsaro.App.EvreRel
{
    /// <summary>履歴条件検索中止 要求</summary>
    public class HistValueSearchStopRequest : HistoryRequestBase
    {
        /// <summary>構築子</summary>
        public HistValueSearchStopRequest()
        {
            this._command = "HistValueSearchStop";
            this._type = CommandType.Request;
        }
    }
}
