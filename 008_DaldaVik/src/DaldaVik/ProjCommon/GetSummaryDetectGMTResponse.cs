/*
 * Response that adds a status to HistSummaryData, fills the summary from another HistSummaryData
 * and formats the whole record for logging.
 */
using System.Text.Json.Serialization;

namespace Talsaro.App.DaldaVik
{
    public class GetSummaryDetectGMTResponse:HistSummaryData
    {
        /// <summary>
        /// Serialised at the same JSON level as the inherited summary fields.
        /// </summary>
        [JsonPropertyName("status")]
        public int Status { get; set; }
        /// <summary>
        /// A null argument is ignored, which leaves the HistSummaryData defaults (ids -1, names
        /// null). Otherwise all 18 summary properties are copied. Status is never touched by the
        /// copy and must be set separately. Any property added to HistSummaryData must be added
        /// here too.
        /// </summary>
        public void CopyFromHistSummaryData(HistSummaryData? histSummary)
        {
            if(histSummary != null)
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
        #region OverrideMethods
        public override string ToString()
        {
            // Spreads the record over four lines. Null names and paths print as empty text, and
            // times use the yyyy/MM/dd HH:mm:ss pattern with the culture's separators.
            return "{"
                    + string.Format("Status:{0}, ProjectId:{1}, ProjectName: {2}," ,Status, ProjectId,  ProjectName)
                    +string.Format(" ServerId: {0}, ServerName: {1}, DriverId: {2},", ServerId,  ServerName, DriverId)
                    +string.Format(" GroupId: {0}, GroupName: {1},\n", GroupId,  GroupName)
                    +string.Format(" HistIndex: {0}, HistoricalId: {1}, HistoricalSubId: {2},", HistIndex,  HistoricalId,  HistoricalSubId)
                    +" PrimaryLotNumber: " +  PrimaryLotNumber +", PrimaryLotType: " + PrimaryLotType+",\n"
                    +string.Format(" SaveBeginTimeGMT: {0:yyyy/MM/dd HH:mm:ss}, SaveEndTimeGMT: {1:yyyy/MM/dd HH:mm:ss},",  SaveBeginTimeGMT,  SaveEndTimeGMT)
                    +string.Format(" ConfFileId: {0}, ConfFileId: {1}, DataNum: {2},\n",  ConfFileId, ConfFileId,  DataNum)
                    + " SaveFilePath: " + SaveFilePath 
                    + "}";
        }
        #endregion OverrideMethods
    }
}
