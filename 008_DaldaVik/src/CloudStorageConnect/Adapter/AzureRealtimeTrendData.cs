/*
 * Table-storage form of RealtimeTrendData: a trend record as raw bytes, its collection time, and
 * the setting, project, server, driver and group ids. The copying constructor fills this
 * ITableEntity row from the application object before it is written. ConvertToEntity rebuilds the
 * application object after a read. The ETag is wrapped as Azure.ETag going in and converted with
 * ToString coming out.
 */
using System;

namespace Talsaro.App.DaldaVik
{
    internal class AzureRealtimeTrendData : AzureEntityBase
    {
        public int SettingId { get; set; }

        /// <summary>
        /// トレンド用データ収集日時
        /// </summary>
        public DateTime CollectTime { get; set; }

        public int ProjectId { get; set; }

        public int ServerId { get; set; }

        public int DriverId { get; set; }

        public int GroupId { get; set; }

        public byte[] Record { get; set; }


        /// <summary>
        /// Kept for the table client, which creates entities through a parameterless constructor
        /// when reading rows.
        /// </summary>
        public AzureRealtimeTrendData()
        {
        }

        public AzureRealtimeTrendData(RealtimeTrendData src)
        {
            PartitionKey = src.PartitionKey;
            RowKey = src.RowKey;
            Timestamp = src.Timestamp;
            SettingId = src.SettingId;
            CollectTime = src.CollectTime;
            ProjectId = src.ProjectId;
            ServerId = src.ServerId;
            DriverId = src.DriverId;
            GroupId = src.GroupId;
            Record = src.Record;
            ETag = new Azure.ETag(src.ETag);
        }

        override public object ConvertToEntity()
        {
            return new RealtimeTrendData()
            {
                PartitionKey = PartitionKey,
                RowKey = RowKey,
                Timestamp = Timestamp,
                SettingId = SettingId,
                CollectTime = CollectTime,
                ProjectId = ProjectId,
                ServerId = ServerId,
                DriverId = DriverId,
                GroupId = GroupId,
                Record = Record,
                ETag = ETag.ToString(),
            };
        }
    }
}
