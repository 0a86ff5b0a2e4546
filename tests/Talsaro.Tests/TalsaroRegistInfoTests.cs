/*
 * Tests the registration info file kept in a cloud folder. A second upload updates keep days and
 * registration time but keeps the totals another writer put in the file. An unreadable file makes
 * reads throw, device id lookups return empty and uploads fail, and the file is left as it was.
 */
using System;
using System.IO;
using System.Text;
using Talsaro.App.Common;
using Talsaro.App.DaldaVik;
using Xunit;

namespace Talsaro.Tests
{
    [Collection("Azurite")]
    public class TalsaroRegistInfoTests
    {
        private readonly AzuriteFixture az;

        public TalsaroRegistInfoTests(AzuriteFixture az)
        {
            this.az = az;
        }

        /// <summary>
        /// Builds the project settings an upload reads; the DeviceId in the connection string is
        /// what the file later reports.
        /// </summary>
        private static ProjectConfig Project(int keepDays)
        {
            return new ProjectConfig { CloudAutoDeleteMode = 0, CloudAutoDeleteKeepDays = keepDays, CloudTargetFolder = "homes/h1",
                AzureDeviceConnetSetting = "HostName=hub.local;DeviceId=dev-7;SharedAccessKey=a2V5" };
        }

        [Fact]
        public void UploadKeepsTotalsAndReadsBack()
        {
            string container = az.NewContainer();
            AbsCloudStorageAdapter adapter = az.Open(container);
            // Before any upload there is no file, and the read gives null.
            Assert.Null(TalsaroRegistInfo.ReadTalsaroRegistInfo(adapter, "homes/h1"));
            Assert.True(TalsaroRegistInfo.UploadTalsaroRegistInfo(adapter, Project(30), new DateTime(2024, 5, 1, 8, 0, 0)));

            // the cloud's auto delete records its totals
            TalsaroRegistInfo info = TalsaroRegistInfo.ReadTalsaroRegistInfo(adapter, "homes/h1");
            info.TotalFileSize = 1234;
            info.LastAutoDeleteDateTime = new DateTime(2024, 5, 2, 1, 0, 0);
            var stream = new MemoryStream();
            info.WriteXml(stream);
            adapter.UploadStream(stream, "homes/h1" + TalsaroRegistInfo.FILE_NAME);

            Assert.True(TalsaroRegistInfo.UploadTalsaroRegistInfo(adapter, Project(7), new DateTime(2024, 6, 1, 9, 30, 0)));
            info = TalsaroRegistInfo.ReadTalsaroRegistInfo(adapter, "homes/h1");
            // The device id comes from the connection string and keep days from the new settings,
            // while TotalFileSize survives from the stored file.
            Assert.Equal(("dev-7", 7, 1234), (info.DeviceId, info.AutoDeleteKeepDays, info.TotalFileSize));
            Assert.Equal(new DateTime(2024, 6, 1, 9, 30, 0), info.LastRegistDateTime);
            Assert.Equal(new DateTime(2024, 5, 2, 1, 0, 0), info.LastAutoDeleteDateTime);
            Assert.Equal("dev-7", TalsaroRegistInfo.GetMirandHomeDeviceId(adapter, "homes/h1"));
            // This call gets the adapter type, connection string and container instead of an
            // adapter, and finds the same device id.
            Assert.Equal("dev-7", TalsaroRegistInfo.GetTalsaroHomeDeviceId(CloudDefine.EnumAdpterType.Azure, az.ConnectionString, container, "homes/h1"));
        }

        [Fact]
        public void UnreadableFileIsAFailure()
        {
            AbsCloudStorageAdapter adapter = az.Open(az.NewContainer());
            // Only an unclosed opening element, which does not parse as XML.
            adapter.UploadStream(new MemoryStream(Encoding.UTF8.GetBytes("<TalsaroResistInfo>")), "homes/h1" + TalsaroRegistInfo.FILE_NAME);

            Assert.Throws<ApplicationException>(() => TalsaroRegistInfo.ReadTalsaroRegistInfo(adapter, "homes/h1"));
            Assert.Equal("", TalsaroRegistInfo.GetMirandHomeDeviceId(adapter, "homes/h1"));
            Assert.False(TalsaroRegistInfo.UploadTalsaroRegistInfo(adapter, Project(7), DateTime.Now));
            // The failed upload left the unreadable file unchanged.
            Assert.Equal("<TalsaroResistInfo>", AzuriteFixture.ReadText(adapter, "homes/h1" + TalsaroRegistInfo.FILE_NAME));
        }
    }
}
