/*
 * Response carrying a status, a byte count and the saved data as a string.
 */
using System.Text.Json.Serialization;

namespace Talsaro.App.DaldaVik
{
    public class GetHistDataResponse
    {
        [JsonPropertyName("status")]
        public int Status { get; set; }
        [JsonPropertyName("bytes")]
        public int Bytes { get; set; }
        [JsonPropertyName("saveDataString")]
        public string SaveDataString { get; set; } = string.Empty;
        #region OverrideMethods
        public override string ToString()
        {
            // Only the first 10 characters are logged. A 25-character string prints as its first
            // 10 followed by "...", while 10 or fewer print whole.
            string saveDataStr
                = 10 < SaveDataString.Length ? SaveDataString.Substring(0, 10) + "..." : SaveDataString;
            return "{"
                    + string.Format("Status:{0}, Bytes:{1}, SaveDataString:{2}", Status, Bytes, saveDataStr)
                    + "}";
        }
        #endregion OverrideMethods
    }
}
