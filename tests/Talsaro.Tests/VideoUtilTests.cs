/*
 * Writes the DG video viewer ini files from the setting strings in ProjectConfig into a folder,
 * then rewrites device addresses in them from a ChangeNecaroku entry. The files are Shift_JIS.
 * Writing first removes files already in the folder. The rewrite is checked through
 * GetPrivateProfileString.
 */
using System.IO;
using System.Text;
using Talsaro.App.Common;
using Xunit;

namespace Talsaro.Tests
{
    public class VideoUtilTests
    {
        [Fact]
        public void WritesViewerFilesAndRewritesNecarokuAddresses()
        {
            var pc = new ProjectConfig
            {
                DiguardSettingAuth = "[Auth]\r\nUser=管理者\r\n",
                DiguardSettingCommap = "[Map]\r\nA=1\r\n",
                DiguardSettingComponent = "[0x02010001]\r\nName=入口カメラ\r\nIpAddress=192.168.0.10\r\nPort=80\r\n[0x01000001]\r\nIpAddress=192.168.0.10\r\nPort=80\r\n",
                DiguardSettingDgNetAvxManager = "[0x02010001]\r\nDEV_IPADDRESS=192.168.0.10\r\nDEV_PORT=80\r\n",
                DiguardSettingCamconf = "[Cam]\r\n",
            };
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            // A file with another name shows that writing clears the folder, not only the files it
            // replaces.
            File.WriteAllText(Path.Combine(dir, "stale.ini"), "");
            VideoUtil.OutputDGVideoViewerIniFiles(pc, dir);
            Assert.False(File.Exists(Path.Combine(dir, "stale.ini")));
            Assert.Contains("管理者", File.ReadAllText(Path.Combine(dir, "Auth.ini"), Encoding.GetEncoding("shift_jis")));

            string saved = Path.Combine(dir, "saved");
            pc.SaveDiguardSettingsAsFile(saved);
            // The five setting strings give five files.
            Assert.Equal(5, Directory.GetFiles(saved).Length);

            var change = new ChangeNecaroku();
            // From the asserts below, the first argument is the address matched and the third,
            // fourth and sixth become the new IP address, port and gateway.
            change.AddNecarokuInfo(new ChangeNecarokuInfo("192.168.0.10", "", "10.0.0.5", "8080", "255.0.0.0", "10.0.0.1"));
            VideoUtil.ChangeDGVideoViewerIniFiles(change, dir);

            var sb = new StringBuilder(256);
            string component = Path.Combine(dir, "Component.ini");
            // The same StringBuilder is used for each read and overwritten every time.
            Win32.GetPrivateProfileString("0x02010001", "IpAddress", "", sb, 256, component);
            Assert.Equal("10.0.0.5", sb.ToString());
            // This section has the old address too but is left unchanged. The rewrite reaches
            // section 0x02010001 only.
            Win32.GetPrivateProfileString("0x01000001", "IpAddress", "", sb, 256, component);
            Assert.Equal("192.168.0.10", sb.ToString());
            // Keys the rewrite does not touch keep their Shift_JIS text.
            Assert.Contains("Name=入口カメラ", File.ReadAllText(component, Encoding.GetEncoding("shift_jis")));
            string avx = Path.Combine(dir, "DGNetAVxManager.ini");
            Win32.GetPrivateProfileString("0x02010001", "DEV_PORT", "", sb, 256, avx);
            Assert.Equal("8080", sb.ToString());
            // DEV_GATEWAY was not in the input, so the rewrite adds it.
            Win32.GetPrivateProfileString("0x02010001", "DEV_GATEWAY", "", sb, 256, avx);
            Assert.Equal("10.0.0.1", sb.ToString());
        }
    }
}
