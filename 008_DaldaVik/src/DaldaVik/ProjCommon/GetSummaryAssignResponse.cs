/*
 * Response that adds a status to HistSummaryData and fills the summary fields from another
 * HistSummaryData.
 */
using System.Text.Json.Serialization;

namespace Talsaro.App.DaldaVik
{
    public class GetSummaryAssignResponse:HistSummaryData
    {
        [JsonPropertyName("status")]
        public int Status { get; set; }
        /// <summary>
        /// Copies all 18 properties declared by HistSummaryData and leaves Status alone. There is
        /// no null check, so the argument must not be null. Any property added to HistSummaryData
        /// must be added here too.
        /// </summary>
        public void CopyFromHistSummaryData(HistSummaryData histSummary)
        { 
            ProjectId= histSummary.ProjectId;
            ProjectName=histSummary.ProjectName;
            ServerId=histSummary.ServerId;
            ServerName=histSummary.ServerName;
            DriverId=histSummary.DriverId;
            DriverName=histSummary.DriverName;
            GroupId=histSummary.GroupId;
            GroupName=histSummary.GroupName;
            HistIndex=histSummary.HistIndex;
            HistoricalId=histSummary.HistoricalId;
            HistoricalSubId=histSummary.HistoricalSubId;
            PrimaryLotNumber=histSummary.PrimaryLotNumber;
            PrimaryLotType=histSummary.PrimaryLotType;
            SaveBeginTimeGMT=histSummary.SaveBeginTimeGMT;
            SaveEndTimeGMT=histSummary.SaveEndTimeGMT;
            ConfFileId=histSummary.ConfFileId;
            DataNum=histSummary.DataNum;
            SaveFilePath=histSummary.SaveFilePath;
        }
    }
}
