/*
 * Identifies one history summary by project, server, driver and group ids plus historical id and
 * sub-id. Unlike the other requests it does not extend AzureRequestBase, and every id defaults to
 * 0.
 */
using System.Text.Json.Serialization;

namespace Talsaro.App.DaldaVik
{
    public class GetSummaryAssignRequest
    {
        [JsonPropertyName("projectId")]
        public int ProjectId { get; set; }
        [JsonPropertyName("serverId")]
        public int ServerId { get; set; }
        [JsonPropertyName("driverId")]
        public int DriverId { get; set; }
        [JsonPropertyName("groupId")]
        public int GroupId { get; set; }
        [JsonPropertyName("historicalId")]
        public int HistoricalId { get; set; }
        [JsonPropertyName("historicalSubId")]
        public int HistoricalSubId { get; set; }
    }
}
