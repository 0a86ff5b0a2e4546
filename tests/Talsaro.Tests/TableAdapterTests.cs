/*
 * Exercises the table adapter against the emulator. It creates the four named tables, then does
 * ETag-checked add, update and delete on one entity kind, single adds of two more kinds, and a
 * 101-row batch add, a limited query and a batch delete of the fourth, all inside one partition
 * made for this run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Talsaro.App.DaldaVik;
using Xunit;

namespace Talsaro.Tests
{
    [Collection("Azurite")]
    public class TableAdapterTests
    {
        private readonly AzuriteFixture az;

        public TableAdapterTests(AzuriteFixture az)
        {
            this.az = az;
        }

        [Fact]
        public void FourEntityKindsCrudQueryAndBatches()
        {
            AbsCloudTableAdapter table = CloudStorageAdpterFactory.CreateTableInstance(CloudDefine.EnumAdpterType.Azure);
            Assert.True(table.InitAdapter(az.ConnectionString));
            foreach (string name in new[] { CloudDefine.WINDOW_MONITOR_TABLE, CloudDefine.SEND_EVENT_TO_CORE_TABLE, CloudDefine.REALTIME_TREND_DATA_TABLE, CloudDefine.ALARM_EVENT_DATA_TABLE })
            {
                Assert.True(table.CreateTableIfNotExists(name));
                Assert.True(table.ExistsTable(name));
            }
            Assert.False(table.ExistsTable("TalsaroNothing"));

            DateTime at = new DateTime(2024, 5, 1, 8, 0, 0, DateTimeKind.Utc);
            // A new GUID in the device part gives each run its own partition, so the filter sees
            // only rows this test added.
            string pk = CloudDefine.CreatePertitionKey("dev-" + Guid.NewGuid().ToString("N"), "cont", "homes/h#1");
            string filter = $"PartitionKey eq '{pk}'";
            var window = new DspWindowMonitor { PartitionKey = pk, RowKey = CloudDefine.CreateRowKey("d", at), LastAccess = at, SettingId = 3, DspWindow = CloudDefine.DSP_WINDOW_REALTIME_TREND };
            string etag = table.AddEntity(window);
            // The entity carries the ETag from the add; the update returns a newer one.
            window.ETag = etag;
            window.SettingId = 4;
            string etag2 = table.UpdateEntity(window);
            // The entity still holds the first ETag, since etag2 was not stored back, so this
            // second update is refused.
            Assert.Throws<ApplicationException>(() => table.UpdateEntity(window));      // stale ETag
            // The refused update left the stored SettingId at 4.
            Assert.Equal(4, table.QueryData<DspWindowMonitor>(filter).Single().SettingId);
            window.ETag = etag2;
            Assert.True(table.DeleteEntity(window));
            Assert.Empty(table.QueryData<DspWindowMonitor>(filter));

            // Both kinds use the same PartitionKey and RowKey, and each is read back by its own
            // type.
            table.AddEntity(new SendEventToCore { PartitionKey = pk, RowKey = "r1", ProjectId = 1, RequestEvent = "start" });
            table.AddEntity(new AlarmEventData { PartitionKey = pk, RowKey = "r1", SettingId = 2, Record = new byte[] { 1, 2 } });
            Assert.Equal("start", table.QueryData<SendEventToCore>(filter).Single().RequestEvent);
            Assert.Equal(new byte[] { 1, 2 }, table.QueryData<AlarmEventData>(filter).Single().Record);

            // 101 rows is one more than the 100 entities an Azure table batch transaction may
            // hold.
            List<RealtimeTrendData> rows = Enumerable.Range(0, 101).Select(i => new RealtimeTrendData
            {
                PartitionKey = pk, RowKey = CloudDefine.CreateRowKey("d", at, (short)i), CollectTime = at.AddSeconds(i), GroupId = 5, Record = new byte[] { (byte)i },
            }).ToList();
            table.ManipulateBatchData(AbsCloudTableAdapter.EnumBatchType.Add, rows);
            List<RealtimeTrendData> read = table.QueryData<RealtimeTrendData>(filter);
            Assert.Equal(101, read.Count);
            // ToUniversalTime makes the check independent of the DateTimeKind returned; the row
            // added with i = 100 is expected last, 100 seconds past the start.
            Assert.Equal(at.AddSeconds(100), read.Last().CollectTime.ToUniversalTime());
            // The second argument caps the result at 10 of the 101 rows.
            Assert.Equal(10, table.QueryData<RealtimeTrendData>(filter, 10).Count);
            table.ManipulateBatchData(AbsCloudTableAdapter.EnumBatchType.Delete, read);
            Assert.Empty(table.QueryData<RealtimeTrendData>(filter));
        }
    }
}
