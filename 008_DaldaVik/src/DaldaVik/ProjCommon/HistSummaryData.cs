/*
 * One history summary record: the project, server, driver and group it belongs to with their
 * names, its index and historical ids, primary lot, saved time span, config file id, data count
 * and file path. The three summary responses copy its properties one by one, so a new property
 * here also needs adding to their CopyFromHistSummaryData methods.
 */
using System;
using System.Text.Json.Serialization;

namespace Talsaro.App.DaldaVik
{
    public class HistSummaryData
    {
        /// <summary>
        /// Numeric ids, ConfFileId and DataNum default to -1, while HistIndex defaults to 0. Names,
        /// lot fields and SaveFilePath start null.
        /// </summary>
        [JsonPropertyName("projectId")]
        public int ProjectId { get; set; } = -1;
        [JsonPropertyName("projectName")]
        public string? ProjectName { get; set; }
        [JsonPropertyName("serverId")]
        public int ServerId { get; set; } = -1;
        [JsonPropertyName("serverName")]
        public string? ServerName { get; set; }
        [JsonPropertyName("driverId")]
        public int DriverId { get; set; } = -1;
        [JsonPropertyName("driverName")]
        public string? DriverName { get; set; }
        [JsonPropertyName("groupId")]
        public int GroupId { get; set; } = -1;
        [JsonPropertyName("groupName")]
        public string? GroupName { get; set; }
        [JsonPropertyName("histIndex")]
        public int HistIndex { get; set; }
        [JsonPropertyName("historicalId")]
        public int HistoricalId { get; set; } = -1;
        [JsonPropertyName("historicalSubId")]
        public int HistoricalSubId { get; set; } = -1;
        [JsonPropertyName("primaryLotNumber")]
        public string? PrimaryLotNumber { get; set; }
        [JsonPropertyName("primaryLotType")]
        public string? PrimaryLotType { get; set; }
        [JsonPropertyName("saveBeginTimeGMT")]
        public DateTime SaveBeginTimeGMT { get; set; }
        [JsonPropertyName("saveEndTimeGMT")]
         public DateTime SaveEndTimeGMT { get; set; }
        [JsonPropertyName("confFileId")]
        public int ConfFileId { get; set; } = -1;
        [JsonPropertyName("dataNum")]
        public int DataNum { get; set; } = -1;
        [JsonPropertyName("saveFilePath")]
        public string? SaveFilePath { get;set; }
    }

}
