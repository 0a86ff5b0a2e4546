/*
 * Response carrying a status, a byte count and the project configuration as a string.
 */
using System.Text.Json.Serialization;

namespace Talsaro.App.DaldaVik
{
    public class GetProjectConfigResponse
    {
        [JsonPropertyName("status")]
        public int Status { get; set; }
        [JsonPropertyName("bytes")]
        public int Bytes { get; set; }
        [JsonPropertyName("projectConfigString")]
        public string ProjectConfigString { get; set; } = string.Empty;
        #region OverrideMethods
        public override string ToString()
        {
            // Logs only the first 10 characters of the configuration and adds "..." when it is
            // longer; a string of exactly 10 prints whole.
            string projectConfigStr
                = 10 < ProjectConfigString.Length ? ProjectConfigString.Substring(0, 10) + "..." : ProjectConfigString;
            return "{"
                    + string.Format("Status:{0}, Bytes:{1}, ProjectConfigString:{2}", Status, Bytes, projectConfigStr)
                    + "}";
        }
        #endregion OverrideMethods
    }
}
