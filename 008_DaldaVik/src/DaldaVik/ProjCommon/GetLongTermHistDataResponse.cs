/*
 * Response for a long-term history query: status, record count, byte count and the data as a
 * string.
 */
using System.Text.Json.Serialization;

namespace Talsaro.App.DaldaVik
{
    public class GetLongTermHistDataResponse
    {
        [JsonPropertyName("status")]
        public int Status { get; set; }
        [JsonPropertyName("recordNum")]
        public int RecordNum { get; set; }
        [JsonPropertyName("bytes")]
        public int Bytes { get; set; }
        [JsonPropertyName("saveDataString")]
        public string SaveDataString { get; set; } = string.Empty;
        #region OverrideMethods
        public override string ToString()
        {
            // Logs at most the first 10 characters of the data, followed by "..." when it is
            // longer; Status, RecordNum and Bytes print in full.
            string saveDataStr
                = 10 < SaveDataString.Length ? SaveDataString.Substring(0, 10) + "..." : SaveDataString;
            return "{"
                    + string.Format("Status:{0}, RecordNum:{1}, Bytes:{2}, SaveDataString:{3}", Status, RecordNum, Bytes, saveDataStr)
                    + "}";
        }
        #endregion OverrideMethods
    }
}
