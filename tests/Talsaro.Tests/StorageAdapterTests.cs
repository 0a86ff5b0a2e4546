/*
 * Runs the storage adapter against a local emulator through AzuriteFixture. One test walks
 * directories, uploads, listings, a rename and leases in order, each step relying on the blobs the
 * earlier steps left. The other checks that a lease held by one adapter still blocks a second
 * adapter after its fifteen-second duration.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Talsaro.App.DaldaVik;
using Xunit;

namespace Talsaro.Tests
{
    [Collection("Azurite")]
    public class StorageAdapterTests
    {
        /// <summary>
        /// xUnit passes this shared fixture to the constructor; it supplies the connection string
        /// and opens adapters on containers.
        /// </summary>
        private readonly AzuriteFixture az;

        public StorageAdapterTests(AzuriteFixture az)
        {
            this.az = az;
        }

        [Fact]
        public void DirectoriesFilesListsAndLeases()
        {
            // InitAdpter reports false for a container that is not there.
            Assert.False(CloudStorageAdpterFactory.CreateInstance(CloudDefine.EnumAdpterType.Azure).InitAdpter(az.ConnectionString, "missing"));
            AbsCloudStorageAdapter adapter = az.Open(az.NewContainer());

            Assert.True(adapter.CreateDirectory("home/a"));
            Assert.True(adapter.ExistsPath("home/a"));
            adapter.UploadStream(new MemoryStream(Encoding.UTF8.GetBytes("one")), "home/a/x.lst");
            string local = Path.GetTempFileName();
            File.WriteAllText(local, "two");
            adapter.UploadFile(local, "home/a/y.bin");
            Assert.Equal("one", AzuriteFixture.ReadText(adapter, "home/a/x.lst"));
            Assert.Equal(new[] { "home/a/x.lst" }, adapter.GetBlobs("home/a", @"\.lst$"));
            // With true, listing from home also returns the two files one level down in home/a;
            // the paths are sorted because the listing order is not asserted.
            Assert.Equal(new[] { "home/a/x.lst", "home/a/y.bin" }, adapter.GetBlobInfoList("home", true).Select(b => b.Path).OrderBy(n => n));
            // "two" written by File.WriteAllText is three UTF-8 bytes, hence Size 3.
            Assert.Equal(3u, adapter.GetBlobInfoList("home/a", false).Single(b => b.Path.EndsWith("y.bin")).Size);

            Assert.True(adapter.RenameDirectory("home/a", "home/b"));
            Assert.Equal(new[] { "home/b" }, adapter.GetDirectories("home"));
            Assert.Equal("two", AzuriteFixture.ReadText(adapter, "home/b/y.bin"));
            Assert.False(adapter.ExistsPath("home/a/y.bin"));

            string lease = adapter.AcquireLease("home/b/x.lst", TimeSpan.FromSeconds(15), 1, true);
            // An empty string would mean the lease was not granted.
            Assert.NotEqual("", lease);
            Assert.False(adapter.DeleteFile("home/b/x.lst"));           // leased by another
            adapter.UploadStream(new MemoryStream(Encoding.UTF8.GetBytes("three")), "home/b/x.lst", lease);
            Assert.Equal("three", AzuriteFixture.ReadText(adapter, "home/b/x.lst"));
            adapter.ReleaseLease("home/b/x.lst", lease);
            Assert.True(adapter.DeleteFile("home/b/x.lst"));

            adapter.AcquireLease("home/b/y.bin", null);                  // infinite lease
            // Breaking the lease needs no lease id and frees the blob, so the delete below can
            // succeed.
            adapter.BreakLease("home/b/y.bin");
            Assert.True(adapter.DeleteFile("home/b/y.bin"));
            Assert.True(adapter.DeleteDirectory("home"));
            Assert.False(adapter.ExistsPath("home/b"));
            adapter.Dispose();
        }

        [Fact]
        public void AutoRenewalKeepsTheLeasePastItsDuration()
        {
            string container = az.NewContainer();
            AbsCloudStorageAdapter owner = az.Open(container), other = az.Open(container);
            owner.UploadStream(new MemoryStream(new byte[] { 1 }), "f.bin");
            Assert.NotEqual("", owner.AcquireLease("f.bin", TimeSpan.FromSeconds(15), 1, true));
            // Seventeen seconds is two past the lease duration, yet the second adapter below still
            // cannot take the lease.
            System.Threading.Thread.Sleep(17000);
            Assert.Equal("", other.AcquireLease("f.bin", TimeSpan.FromSeconds(15)));
            owner.Dispose();
        }
    }
}
