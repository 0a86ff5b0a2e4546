/*
 * Response holding a status and the numeric setting id.
 */
using System.Net.Http;
using System.Text.Json.Serialization;

namespace Talsaro.App.DaldaVik
{
    public class GetSettingIdResponse
    {
        [JsonPropertyName("status")]
        public int Status { get; set; }
        /// <summary>
        /// The JSON name is "settingID", with both letters of ID in capitals, unlike the camel-case
        /// names used elsewhere.
        /// </summary>
        [JsonPropertyName("settingID")]
        public int SettingID { get; set; }
        #region OverrideMethods
        public override string ToString()
        {
            return "{"
                    + string.Format("Status:{0}, SettingID:{1}", Status, SettingID)
                    + "}";
        }
        #endregion OverrideMethods
    }
}
