/*
 * Request naming one history summary by its ids, index, file path and config file id, plus the
 * IsNext flag, on top of AzureRequestBase.
 */
using System.Text.Json.Serialization;

namespace Talsaro.App.DaldaVik
{
    public class GetSummaryNextDataRequest : AzureRequestBase
    {
        [JsonPropertyName("isNext")]
        public bool IsNext { get; set; }
        /// <summary>
        /// Ids default to 0, unlike the -1 defaults in HistSummaryData.
        /// </summary>
        [JsonPropertyName("projectId")]
        public int ProjectId { get; set; }
        [JsonPropertyName("serverId")]
        public int ServerId { get; set; }
        [JsonPropertyName("driverId")]
        public int DriverId { get; set; }
        [JsonPropertyName("groupId")]
        public int GroupId { get; set; }
        [JsonPropertyName("histIndex")]
        public int HistIndex { get; set; }
        [JsonPropertyName("historicalId")]
        public int HistoricalId { get; set; }
        [JsonPropertyName("historicalSubId")]
        public int HistoricalSubId { get; set; }
        /// <summary>
        /// Has no initializer, so SaveFilePath is null unless set; string.Format prints null as
        /// empty text.
        /// </summary>
        [JsonPropertyName("saveFilePath")]
        public string SaveFilePath { get; set; }
        [JsonPropertyName("confFileId")]
        public int ConfFileId { get; set; }
        #region OverrideMethods
        public override string ToString()
        {
            // Base text first, then the fields on three further lines.
            return "{"
                    + base.ToString()
                    + string.Format(",\nIsNext:{0}, ProjectId:{1}, ServerId:{2}, DriverId:{3}, GroupId:{4},\n", IsNext,  ProjectId,  ServerId,  DriverId,  GroupId)
                    + string.Format(" HistIndex:{0}, HistoricalId:{1}, HistoricalSubId:{2},\n", HistIndex, HistoricalId, HistoricalSubId)
                    + string.Format(" SaveFilePath:{0}, ConfFileId:{1}", SaveFilePath, ConfFileId)
                    + "}"
                    ;
        }
        #endregion OverrideMethods
    }
}
