/*
 * Request for a project configuration by setting id and response type, optionally narrowed by
 * server, driver and group ids held as strings.
 */
using System.Text.Json.Serialization;


namespace Talsaro.App.DaldaVik
{
    public class GetProjectConfigRequest : AzureRequestBase
    {
        /// <summary>
        /// These strings have no initializer, so they are null unless set; ToString prints null as
        /// empty text.
        /// </summary>
        [JsonPropertyName("settingId")]
        public string SettingId { get; set; }
        [JsonPropertyName("responseType")]
        public ResponseTypeEnum ResponseType { get; set; }
        [JsonPropertyName("serverId")]
        public string ServerId { get; set; }
        [JsonPropertyName("driverId")]
        public string DriverId { get; set; }
        [JsonPropertyName("groupId")]
        public string GroupId { get; set; }

        #region OverrideMethods
        public override string ToString()
        {
            // ResponseType is printed as its integer value.
            return "{"  
                    + base.ToString() + ",\n"
                    + string.Format("SettingId:{0}, ResponseType:{1},", SettingId, (int)ResponseType)
                    + " ServerId:" + ServerId + ", DriverId:" + DriverId + ", GroupId:" + GroupId
                    + "}"
                    ;
        }
        #endregion OverrideMethods
    }
}
