/*
 * Declares the GetSettingId request, which carries no parameters and uses the base class text
 * unchanged.
 */
namespace Talsaro.App.EvreRel
{
    /// <summary>設定ID取得 要求</summary>
    public class GetSettingIdRequest : RequestBase
    {
        /// <summary>構築子</summary>
        public GetSettingIdRequest()
        {
            this._command = "GetSettingId";
            this._type = CommandType.Request;
        }
    }
}
