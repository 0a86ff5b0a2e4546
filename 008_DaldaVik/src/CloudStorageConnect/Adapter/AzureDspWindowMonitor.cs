/*
 * Table-storage form of DspWindowMonitor, which records the last access time for a device and
 * window at a given project, server, driver and group. The copying constructor maps each
 * application field onto this ITableEntity row, and ConvertToEntity maps every column back, so the
 * two shapes stay interchangeable. The ETag crosses as a string on one side and as Azure.ETag on
 * the other.
 */
using System;

namespace Talsaro.App.DaldaVik
{
    internal class AzureDspWindowMonitor : AzureEntityBase
    {
        public DateTime LastAccess { get; set; }

        /// <summary>
        /// The string columns start out empty, so a row built with the parameterless constructor
        /// never holds null device or window text unless null is assigned.
        /// </summary>
        public string DspDeviceId { get; set; } = string.Empty;

        public string DspWindow { get; set; } = string.Empty;

        public int SettingId { get; set; }

        public int ProjectId { get; set; }

        public int ServerId { get; set; }

        public int DriverId { get; set; }

        public int GroupId { get; set; }

        /// <summary>
        /// The table client needs this parameterless constructor to create instances for rows it
        /// reads, since Azure.Data.Tables requires new() on entity types.
        /// </summary>
        public AzureDspWindowMonitor()
        {
        }
        public AzureDspWindowMonitor(DspWindowMonitor src)
        {
            PartitionKey = src.PartitionKey;
            RowKey = src.RowKey;
            Timestamp = src.Timestamp;
            LastAccess = src.LastAccess;
            DspDeviceId = src.DspDeviceId;
            DspWindow = src.DspWindow;
            SettingId = src.SettingId;
            ProjectId = src.ProjectId;
            ServerId = src.ServerId;
            DriverId = src.DriverId;
            GroupId = src.GroupId;
            ETag = new Azure.ETag(src.ETag);
        }

        override public object ConvertToEntity()
        {
            return new DspWindowMonitor()
            {
                PartitionKey = PartitionKey,
                RowKey = RowKey,
                Timestamp = Timestamp,
                LastAccess = LastAccess,
                DspDeviceId = DspDeviceId,
                DspWindow = DspWindow,
                SettingId = SettingId,
                ProjectId = ProjectId,
                ServerId = ServerId,
                DriverId = DriverId,
                GroupId = GroupId,
                ETag = ETag.ToString(),
            };
        }
    }
}
