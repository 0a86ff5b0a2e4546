/*
 * Drives CSGLCnctSetting against a set of files that share one base path (.err, .ep3, .cpu3,
 * .param). ConnectionSetup runs with its dialog closed through OK, and the files are then read
 * back. A leftover .err makes the read report once and leave the parameters unset. The second test
 * writes registry values to check CheckOverGXWorks3Version and then deletes the key.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Talsaro.App.Common;
using Xunit;

namespace Talsaro.Tests
{
    [Collection("WinForms")]
    public class CSGLCnctSettingTests
    {
        [Fact]
        public void WritesTheFilesEditsThroughTheDialogAndReadsThemBack()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, "Driv01");
            // An empty .err before setup is there so the assert after setup can show it has gone.
            File.WriteAllText(path + ".err", "");
            // Bytes that include 0x00 and 0xFF travel as Base64 in CnctEp3DefineStr, so the assert
            // on the .ep3 file shows they are written as raw bytes.
            var ep3 = new byte[] { 0x45, 0x50, 0x00, 0xFF, 0x10 };
            var files = new CnctSettingFile
            {
                CnctCpu3DefineStr = "CPU_TYPE_TAG R04",
                CnctEp3DefineStr = Convert.ToBase64String(ep3),
                CnctParamDefineStr = "[STECMOPEN]\r\nlNetworkNumber=2\r\nlStationNumber=7\r\nlUnitType=4097\r\nlProtocolType=5\r\nlpszHostAddress=192.168.3.39\r\nlTimeOut=5000",
            };
            var param = new OpenParam();

            // CSGL 3.X: the connection dialog opens; its OK keeps the defaults of an iQ-R (USB to the CPU)
            long result = -1;
            // Modal.Run makes the call while onForm clicks the dialog's OK button, so the
            // parameters hold the dialog's unedited defaults.
            Modal.Run(() => result = new CSGLCnctSetting(path, "R04", CSGLCnctSetting.CSGL_VER3X).ConnectionSetup(ref param, ref files),
                onForm: f => ((Button)f.Controls.Find("buttonOk", true).Single()).PerformClick());
            Assert.Equal(0, result);
            Assert.False(File.Exists(path + ".err"));
            Assert.Equal(ep3, File.ReadAllBytes(path + ".ep3"));
            Assert.Equal("EZCnctPcManagerVer\t3.XX\nCPU_TYPE_TAG R04", files.CnctCpuDefineStr);
            // The setup results are 30000 and the USB unit, not the 5000 and unit type given in
            // CnctParamDefineStr.
            Assert.Equal(new[] { (int)MelsecEasysocketDefine.UNIT_TYPE.UNIT_RUSB, Define.PROTOCOL_USB, 30000 }, new[] { param.UnitType, param.ProtocolType, param.TimeOut });
            Assert.Equal("R04", param.CpuTypeStr);
            Assert.Equal("USB 接続", CSGLCnctSetting.GetConnectDspStr(param));

            // CSGL 3.0 read-back: .cpu3, .ep3 and the [STECMOPEN] keys of .param
            var read = new OpenParam();
            var back = new CnctSettingFile();
            // A second instance, built with a different version constant, reads back the same
            // files.
            var reader = new CSGLCnctSetting(path, "R04", CSGLCnctSetting.CSGL_VER21);
            reader.ReadMelsecCnctDefine(ref read, ref back);
            Assert.Equal("CPU_TYPE_TAG R04", back.CnctCpu3DefineStr);
            Assert.Equal(files.CnctEp3DefineStr, back.CnctEp3DefineStr);
            // StartsWith rather than Equal: the read-back text may carry more after the keys that
            // were supplied.
            Assert.StartsWith(files.CnctParamDefineStr, back.CnctParamDefineStr);
            // These values come from .param: 0x1001 is the lUnitType 4097 and 5000 is the
            // lTimeOut, unlike the dialog defaults above.
            Assert.Equal(new[] { 2, 7, 0x1001, 5000 }, new[] { read.NetworkNumber, read.StationNumber, read.UnitType, read.TimeOut });
            // Once a host address is set, the display string is that address instead of the USB
            // text.
            Assert.Equal("192.168.3.39", CSGLCnctSetting.GetConnectDspStr(read));

            // an error file left by the setting tool is reported and nothing is read
            File.WriteAllText(path + ".err", "");
            var none = new OpenParam();
            // Single expects one item back from Modal.Run, and a UnitType still at 0 shows that
            // nothing was read.
            Assert.Single(Modal.Run(() => reader.ReadMelsecCnctDefine(ref none, ref back)));
            Assert.Equal(0, none.UnitType);

            // Each CPU name is mapped to a version: R04 to 3.0, Q06H to 2.0, Q2A to 1.6.
            Assert.Equal(new[] { "3.0", "2.0", "1.6" }, new[] { "R04", "Q06H", "Q2A" }.Select(CSGLCnctSetting.GetCSGLVer));
        }

        [Fact]
        public void ComparesTheInstalledGxWorks3Version()
        {
            var reg = RegistryAccessor.GetInstance();
            var setting = new CSGLCnctSetting("", "R04", CSGLCnctSetting.CSGL_VER3X);
            try
            {
                // Major 1 stays fixed, so only the minor string decides the result: "090U" passes
                // GXWKS3_VALIDITY_VER and "015R" does not.
                reg.SetDwordValue(new RegInfoGXW3Ver(RegInfoGXW3Ver.RegName.MajorVersion), 1);
                reg.SetStringValue(new RegInfoGXW3Ver(RegInfoGXW3Ver.RegName.MinorVersion), "090U");
                Assert.True(setting.CheckOverGXWorks3Version(CSGLCnctSetting.GXWKS3_VALIDITY_VER));
                reg.SetStringValue(new RegInfoGXW3Ver(RegInfoGXW3Ver.RegName.MinorVersion), "015R");
                Assert.False(setting.CheckOverGXWorks3Version(CSGLCnctSetting.GXWKS3_VALIDITY_VER));
            }
            finally
            {
                // The values were written under the 32-bit LocalMachine view, so that view's key
                // is deleted; false stops a missing key from throwing.
                RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).DeleteSubKeyTree("SOFTWARE\\MITSUBISHI\\SWnDN-GPPW3", false);
            }
            // With the key gone, the check gives false.
            Assert.False(setting.CheckOverGXWorks3Version(CSGLCnctSetting.GXWKS3_VALIDITY_VER));
        }
    }
}
