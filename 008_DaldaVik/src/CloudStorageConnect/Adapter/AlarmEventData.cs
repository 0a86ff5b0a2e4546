/*
 * Application-side alarm-event row: the EntityBase keys plus setting, project and server ids and
 * the record as raw bytes.
 */
namespace Talsaro.App.DaldaVik
{
    public class AlarmEventData : EntityBase
    {
        public int SettingId { get; set; }

        public int ProjectId { get; set; }

        public int ServerId { get; set; }

        public byte[] Record { get; set; }
    }
}
