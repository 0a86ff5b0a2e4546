/*
 * Request with no fields beyond AzureRequestBase; ToString wraps the base text in braces.
 */
using System.Text.Json.Serialization;


namespace Talsaro.App.DaldaVik
{
    public class GetSettingIdRequest : AzureRequestBase
    {
        #region OverrideMethods
        public override string ToString()
        {
            return "{"
                    + base.ToString()
                    + "}"
                    ;
        }
        #endregion OverrideMethods
    }
}
