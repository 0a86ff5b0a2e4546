/*
 * Checks the function URLs CloudConfig builds from the URL, the application key and the device id,
 * and the bracket quoting in SqlHelper.CreateTableSQL.
 */
using System;
using System.Collections.Generic;
using Talsaro.App.Common;
using Xunit;

namespace Talsaro.Tests
{
    public class CloudConfigTests
    {
        [Fact]
        public void FunctionUrlsAndCreateTableSql()
        {
            var config = new TalsaroConfig
            {
                Function = new FuctionConfig { Url = "http://127.0.0.1:7071", ApplicationKey = "key1" },
                Storage = new StorageConfig { ContainerName = "talsaro", ConnectString = "UseDevelopmentStorage=true" },
            };
            var cloud = new CloudConfig(config) { DeviceId = "dev1" };
            Assert.Equal("http://127.0.0.1:7071/api/HistSearchStart?code=key1&deviceid=dev1", cloud.HistSearchUrl);
            Assert.Equal("http://127.0.0.1:7071/api/GetLongTermHistDataStart?code=key1&deviceid=dev1", cloud.GetLongTermHistDataUrl);
            Assert.Equal("talsaro", cloud.StorageContainerName);
            config.Function.ApplicationKey = "";
            // With an empty key the code= parameter is left out, and only deviceid remains.
            Assert.Equal("http://127.0.0.1:7071/api/GetBatchCsvHistData?deviceid=dev1", new CloudConfig(config) { DeviceId = "dev1" }.GetBatchCsvHistDataUrl);

            var columns = new List<ColumnInfo>
            {
                new ColumnInfo { Name = "collect_time", DataType = "datetime" },
                new ColumnInfo { Name = " lot]no ", DataType = "varchar", ArrayNum = 32 },
            };
            string nl = Environment.NewLine;
            // Worked example: " db" is trimmed to [db]; " lot]no " is trimmed and its "]" doubled
            // into [lot]]no]; varchar with ArrayNum 32 gets (32), while datetime gets no length.
            Assert.Equal("USE [db]" + nl + "CREATE TABLE [t1](" + nl + "\t [collect_time] [datetime]," + nl + "\t [lot]]no] [varchar](32)" + nl + "\t)",
                SqlHelper.CreateTableSQL(" db", "t1", columns));
        }
    }
}
