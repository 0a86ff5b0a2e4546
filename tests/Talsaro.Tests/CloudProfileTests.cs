/*
 * Stores a Shift-JIS ini file as a blob in a fresh container, then reads, updates and creates ini
 * files through CloudProfileUtil. Every read opens a new blob stream from the adapter.
 */
using System.IO;
using System.Linq;
using System.Text;
using Talsaro.App.DaldaVik;
using Xunit;

namespace Talsaro.Tests
{
    [Collection("Azurite")]
    public class CloudProfileTests
    {
        private readonly AzuriteFixture az;

        public CloudProfileTests(AzuriteFixture az)
        {
            this.az = az;
        }

        [Fact]
        public void ReadsAndUpdatesShiftJisIniInStorage()
        {
            Encoding sjis = Encoding.GetEncoding("shift_jis");
            AbsCloudStorageAdapter adapter = az.Open(az.NewContainer());
            // The line starting with ";" is commented out, and "srv ; note" carries an inline
            // comment.
            adapter.UploadStream(new MemoryStream(sjis.GetBytes("[PROJECT_INFO]\r\n000001=ライン1\r\n;000009=x\r\n[SERVER_INFO]\r\n000002=srv ; note\r\n")), "h/Project.lst");

            Assert.Equal("ライン1", CloudProfileUtil.GetProfileString("PROJECT_INFO", "000001", "-", adapter.GetBlobStream("h/Project.lst")));
            // The value stops before ";" and is trimmed: "srv ; note" gives "srv".
            Assert.Equal("srv", CloudProfileUtil.GetProfileString("SERVER_INFO", "000002", "-", adapter.GetBlobStream("h/Project.lst")));
            // The key exists only in another section, so the default "-" is returned.
            Assert.Equal("-", CloudProfileUtil.GetProfileString("SERVER_INFO", "000001", "-", adapter.GetBlobStream("h/Project.lst")));

            CloudProfileUtil.UpdateProfileString(adapter, "h/Project.lst", "PROJECT_INFO", "000000", "ライン0");
            // Group.lst does not exist yet; the update creates it with the section and the key.
            CloudProfileUtil.UpdateProfileString(adapter, "h/Group.lst", "GROUP_INFO", "000003", "グループ");
            var all = CloudProfileUtil.GetAllProfileData(adapter.GetBlobStream("h/Project.lst"));
            // The commented-out 000009 is not returned, and the new key 000000 comes before
            // 000001.
            Assert.Equal(new[] { "000000", "000001" }, all["PROJECT_INFO"].Keys.ToArray());
            Assert.Equal("ライン0", all["PROJECT_INFO"]["000000"]);
            Assert.Equal("srv", all["SERVER_INFO"]["000002"]);
            Assert.Equal("グループ", CloudProfileUtil.GetProfileString("GROUP_INFO", "000003", "-", adapter.GetBlobStream("h/Group.lst")));
            Assert.StartsWith("[GROUP_INFO]", AzuriteFixture.ReadText(adapter, "h/Group.lst", sjis));
        }
    }
}
