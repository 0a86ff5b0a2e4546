/*
 * Declares the GetLongTermHistDataProgress request, which adds no fields and does not override the
 * base class text.
 */
namespace Talsaro.App.EvreRel
{
    /// <summary>長期データ取得進捗 要求</summary>
    public class GetLongTermHistProgressRequest : HistoryRequestBase
    {
        /// <summary>構築子</summary>
        public GetLongTermHistProgressRequest()
        {
            this._command = "GetLongTermHistDataProgress";
            this._type = CommandType.Request;
        }
    }
}
