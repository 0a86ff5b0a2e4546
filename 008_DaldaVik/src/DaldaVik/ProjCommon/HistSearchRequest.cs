/*
 * Search criteria for history summaries, on top of AzureRequestBase: project, server, driver and
 * group ids, lot number and type, an all-period flag, a local time range, a saving-data flag and a
 * config id.
 */
using System;
using System.Text.Json.Serialization;

namespace Talsaro.App.DaldaVik
{
    public class HistSearchRequest: AzureRequestBase
    {
        /// <summary>
        /// Ids default to -1, lot strings to empty, both times to DateTime.MinValue and
        /// IsHitSavingData to false.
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
        /// <summary>
        /// Sent together with the time range, since every property here is serialised whether or
        /// not it is set.
        /// </summary>
        [JsonPropertyName("isAllPeriod")]
        public bool IsAllPeriod { get; set; }
        [JsonPropertyName("searchBeginTimeLocal")]
        public DateTime SearchBeginTimeLocal { get; set; } = DateTime.MinValue;
        [JsonPropertyName("searchEndTimeLocal")]
        public DateTime SearchEndTimeLocal { get; set; } = DateTime.MinValue;
        [JsonPropertyName("isHitSavingData")]
        public bool IsHitSavingData { get; set; }
        [JsonPropertyName("configId")]
        public int ConfigId { get; set; } = -1;
        #region OverrideMethods
        public override string ToString()
        {
            // Prints the base text, then the criteria over four lines. Times use the yyyy/MM/dd
            // HH:mm:ss pattern with the culture's separators.
            return "{"
                    + base.ToString() 
                    + string.Format(",\nProjectId:{0}, ServerId:{1}, DriverId:{2}, GroupId:{3},\n", ProjectId, ServerId, DriverId, GroupId)
                    + string.Format("LotNumber:{0}, LotType:{1}, IsAllPeriod:{2}, \n", LotNumber, LotType, IsAllPeriod)
                    +string.Format("SearchBeginTimeLocal:{0:yyyy/MM/dd HH:mm:ss}, SearchEndTimeLocal:{1:yyyy/MM/dd HH:mm:ss},\n", SearchBeginTimeLocal, SearchEndTimeLocal)
                    +string.Format("IsHitSavingData:{0}, ConfigId:{1}", IsHitSavingData, ConfigId)
                    +  "}"
                    ;
        }
        #endregion OverrideMethods
    }

}
