/*
 * Search criteria for long-term history data, added to the AzureRequestBase fields: project,
 * server, driver and group ids, lot filters, a local time range, a config id, a display term type
 * and the signal numbers to show.
 */
using System;
using System.Text.Json.Serialization;

namespace Talsaro.App.DaldaVik
{
    public class GetLongTermHistDataRequest : AzureRequestBase
    {
        /// <summary>
        /// Ids default to -1 and both search times to the moment of construction. IsHitSavingData
        /// defaults to true here, unlike HistSearchRequest.
        /// </summary>
        [JsonPropertyName("projectId")]
        public int ProjectId { get; set; } = -1;
        [JsonPropertyName("serverId")]
        public int ServerId { get; set; } = -1;
        [JsonPropertyName("driverId")]
        public int DriverId { get; set; } = -1;
        [JsonPropertyName("groupId")]
        public int GroupId { get; set; } = -1;
        [JsonPropertyName("lotNumber")]
        public string LotNumber { get; set; } = string.Empty;
        [JsonPropertyName("lotType")]
        public string LotType { get; set; } = string.Empty;
        [JsonPropertyName("isAllPeriod")]
        public bool IsAllPeriod { get; set; }
        [JsonPropertyName("searchBeginTimeLocal")]
        public DateTime SearchBeginTimeLocal { get; set; } = DateTime.Now;
        [JsonPropertyName("searchEndTimeLocal")]
        public DateTime SearchEndTimeLocal { get; set; } = DateTime.Now;
        [JsonPropertyName("isHitSavingData")]
        public bool IsHitSavingData { get; set; } = true;
        [JsonPropertyName("configId")]
        public int ConfigId { get; set; } = -1;
        [JsonPropertyName("displayTermType")]
        public int DisplayTermType { get; set; }
        /// <summary>
        /// Stays null when the JSON omits the list.
        /// </summary>
        [JsonPropertyName("showSignalList")]
        public int[]? ShowSignalList { get; set; }

        #region OverrideMethods
        public override string ToString()
        {
            // Joins ShowSignalList with commas: connectStr is empty for the first number and ","
            // afterwards, so [3, 5, 8] becomes "3,5,8". A null list prints as "[]".
            string showSignalNosStr=string.Empty;
            if(ShowSignalList != null)
            {
                string connectStr = string.Empty;
                foreach(int showSignalNo in ShowSignalList)
                {
                    showSignalNosStr += connectStr + showSignalNo.ToString();
                    connectStr=",";
                }
            }
            // The base text and fields are spread over several lines. Times use the yyyy/MM/dd
            // HH:mm:ss pattern with the culture's date and time separators.
            return "{" + base.ToString() + ","
                    + string.Format("\nProjectId:{0}, ServerId:{1}, DriverId:{2}, GroupId:{3},\n", ProjectId, ServerId, DriverId, GroupId)
                    +" LotNumber:" + LotNumber + ", LotType:" + LotType + ",\n"
                    + string.Format(" IsAllPeriod:{0}, SearchBeginTimeLocal:{1:yyyy/MM/dd HH:mm:ss}, SearchEndTimeLocal:{2:yyyy/MM/dd HH:mm:ss},\n", IsAllPeriod, SearchBeginTimeLocal, SearchEndTimeLocal)
                    + string.Format(" IsHitSavingData:{0}, ConfigId:{1}, DisplayTermType:{2},\n", IsHitSavingData, ConfigId, DisplayTermType)
                    +" ShowSignalList:[" + showSignalNosStr + "]"
                    + "}"
                    ;
        }
        #endregion OverrideMethods
    }
}
