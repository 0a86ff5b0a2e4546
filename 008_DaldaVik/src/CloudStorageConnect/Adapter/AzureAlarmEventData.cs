/*
 * Table-storage form of AlarmEventData. The copying constructor turns an AlarmEventData into this
 * ITableEntity row before it is written, and ConvertToEntity turns a row that was read back into
 * an AlarmEventData. On the application side the ETag is a string, while here it is an Azure.ETag.
 * It is therefore wrapped on the way in and converted back with ToString on the way out. Every
 * other column is carried across unchanged.
 */
namespace Talsaro.App.DaldaVik
{
    internal class AzureAlarmEventData : AzureEntityBase
    {
        public int SettingId { get; set; }

        public int ProjectId { get; set; }

        public int ServerId { get; set; }

        public byte[] Record { get; set; }


        public AzureAlarmEventData()
        {
        }

        public AzureAlarmEventData(AlarmEventData src)
        {
            PartitionKey = src.PartitionKey;
            RowKey = src.RowKey;
            Timestamp = src.Timestamp;
            SettingId = src.SettingId;
            ProjectId = src.ProjectId;
            ServerId = src.ServerId;
            Record = src.Record;
            ETag = new Azure.ETag(src.ETag);
        }
        override public object ConvertToEntity()
        {
            return new AlarmEventData()
            {
                PartitionKey = PartitionKey,
                RowKey = RowKey,
                Timestamp = Timestamp,
                SettingId = SettingId,
                ProjectId = ProjectId,
                ServerId = ServerId,
                Record = Record,
                ETag = ETag.ToString(),
            };
        }
    }
}
