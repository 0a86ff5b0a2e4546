/*
 * Declares the GetLongTermHistDataStop request, which adds no fields and does not override the
 * base class text.
 */
namespace Talsaro.App.EvreRel
{
    /// <summary>長期データ取得中断 要求</summary>
    public class GetLongTermHistStopRequest : HistoryRequestBase
    {
        /// <summary>構築子</summary>
        public GetLongTermHistStopRequest()
        {
            this._command = "GetLongTermHistDataStop";
            this._type = CommandType.Request;
        }
    }
}
