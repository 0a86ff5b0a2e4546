/*
 * Request for saved history data identified by a file path, sent with the common fields of
 * AzureRequestBase.
 */
using System.Text.Json.Serialization;

namespace Talsaro.App.DaldaVik
{
    public class GetHistDataRequest: AzureRequestBase
    {
        [JsonPropertyName("saveFilePath")]
        public string SaveFilePath { get; set; } = string.Empty;

        #region OverrideMethods
        public override string ToString()
        {
            // Appends the path on its own line after the base text.
            return base.ToString()
                    + "\nSaveFilePath:" + SaveFilePath
                    ;
        }
        #endregion OverrideMethods
    }
}
