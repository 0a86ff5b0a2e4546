/*
 * Checks the static cloud log writer against a fresh Azurite container. Before the writer starts,
 * the current append blob is filled to its size limit and an older one-byte generation already
 * exists as app.log.0. After initialising, logging twice and terminating, the full blob must have
 * moved to app.log.0 and the old generation to app.log.1. The new entries must be in a new
 * app.log. Blob renaming is checked last, on the generations left behind.
 */
using System.IO;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Specialized;
using Talsaro.Utility.Log;
using Xunit;

namespace Talsaro.Tests
{
    [Collection("Azurite")]
    public class LogCloudWriterTests
    {
        private readonly AzuriteFixture az;

        public LogCloudWriterTests(AzuriteFixture az)
        {
            this.az = az;
        }

        // LogCloudWriter is static and can be initialised once a process: one test.
        [Fact]
        public void AppendsRotatesAtItsSizeAndTerminates()
        {
            string container = az.NewContainer();
            var blobs = new BlobContainerClient(az.ConnectionString, container);
            AppendBlobClient current = blobs.GetAppendBlobClient("logs/app.log");
            current.Create();
            for (int i = 0; i < 2; i++)
            {
                // Two blocks of 1,572,864 bytes give 3,145,728, the length asserted later for
                // app.log.0 after rotation.
                current.AppendBlock(new MemoryStream(new byte[1572864]));       // 3 MB: full
            }
            // A single '0' byte, so finding "0" in app.log.1 shows that each generation shifted up
            // by one.
            blobs.GetBlobClient("logs/app.log.0").Upload(new MemoryStream(new byte[] { 0x30 }));

            LogCloudWriter.Initialize(az.ConnectionString, container, "logs", "app.log");
            LogCloudWriter.Log("request:{A:1}");     // no arguments: not a format
            LogCloudWriter.Log("hello {0}", 42);
            LogCloudWriter.Terminate();

            Assert.Contains("[LOG]", Text(blobs, "logs/app.log"));
            Assert.Contains("request:{A:1}", Text(blobs, "logs/app.log"));
            Assert.EndsWith("hello 42" + System.Environment.NewLine, Text(blobs, "logs/app.log"));
            Assert.Equal(3145728, blobs.GetBlobClient("logs/app.log.0").GetProperties().Value.ContentLength);
            Assert.Equal("0", Text(blobs, "logs/app.log.1"));

            // Renaming an existing blob returns true; a missing source returns false.
            Assert.True(LogCloudWriter.RenameBlobFile("logs/app.log.1", "logs/app.log.2"));
            Assert.False(LogCloudWriter.RenameBlobFile("logs/none", "logs/other"));
        }

        private static string Text(BlobContainerClient blobs, string name)
        {
            return blobs.GetBlobClient(name).DownloadContent().Value.Content.ToString();
        }
    }
}
