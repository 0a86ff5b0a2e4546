/*
 * Request to locate a history summary for a project, server, driver and group, at a position
 * chosen by Pos, with DetectTimeGMT as the time.
 */
using System;
using System.Text.Json.Serialization;

namespace Talsaro.App.DaldaVik
{
    public class GetSummaryDetectGMTRequest : AzureRequestBase
    {
        [JsonPropertyName("pos")]
        public DetectGMTPositionType Pos { get; set; }

        /// <summary>
        /// Ids default to 0, not -1 as in HistSearchRequest.
        /// </summary>
        [JsonPropertyName("projectId")]
        public int ProjectId { get; set; }
        [JsonPropertyName("serverId")]
        public int ServerId { get; set; }
        [JsonPropertyName("driverId")]
        public int DriverId { get; set; }
        [JsonPropertyName("groupId")]
        public int GroupId { get; set; }

        // Talsaro.App.DaldaVik.DetectGMTPositionType Exact 時指定
        [JsonPropertyName("detectTimeGMT")]
        public DateTime DetectTimeGMT { get; set; }
        #region OverrideMethods
        public override string ToString()
        {
            // Pos is printed by its enum name. DetectTimeGMT is printed with the yyyy/MM/dd
            // HH:mm:ss pattern whatever Pos is.
            return "{"
                    + base.ToString() + ",\n"
                    + string.Format("Pos:{0}, ProjectId:{1}," ,Pos.ToString(), ProjectId)
                    +string.Format(" ServerId:{0}, DriverId:{1}," ,ServerId, DriverId)
                    + string.Format(" GroupId:{0}, DetectTimeGMT:{1:yyyy/MM/dd HH:mm:ss}" ,GroupId, DetectTimeGMT)
                    + "}";
        }
        #endregion OverrideMethods
    }

}
