/*
 * Tests the accessor's file handling for view settings and guard bands stored per project id, plus
 * the product info and finding a project file in a backup folder. nextProject gives each test its
 * own project id, counting up from 500, so files from one test never appear in another's lists.
 * View builds the smallest view XML the list filters read: the project name and id and the group
 * name and id.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Xml;
using Talsaro.App.Common;
using Talsaro.App.HistManager;
using Xunit;

namespace Talsaro.Tests
{
    [Collection("Hist")]
    public class HistSettingsTests
    {
        static int nextProject = 500;

        static XmlDocument View(int project, int group, string name)
        {
            var doc = new XmlDocument();
            doc.LoadXml(string.Format("<view><engineering_info><project_name>line</project_name><project_id>{0}</project_id><group_name>{2}</group_name><group_id>{1}</group_id></engineering_info></view>", project, group, name));
            return doc;
        }

        [Fact]
        public void ManagesViewSettingFiles()
        {
            int pid = nextProject++;
            var acc = HistFolder.Accessor(new ProjectConfig());
            // Before anything is saved, the project has no view setting.
            Assert.False(acc.CheckViewSetting(pid, "P" + pid, "J1", null));
            Assert.True(acc.CanSaveViewSetting(pid, "a.xml"));
            Assert.True(acc.SaveViewSetting(pid, "a.xml", View(pid, 1, "grp")));
            Assert.True(acc.SaveViewSetting(pid, "b.xml", View(pid, 2, "other")));
            // With null names the check still finds the saved settings.
            Assert.True(acc.CheckViewSetting(pid, null, null, null));

            // Filtering on group 1 named "grp" returns only a.xml; with the third argument true
            // and group 0, both files are listed.
            var list = acc.GetViewSettingList(false, pid, false, 1, "grp", null, null, null).Cast<ViewSettingList>().ToArray();
            ViewSettingList a = Assert.Single(list);
            Assert.Equal(new[] { "line", "grp", "a.xml" }, new[] { a.projectName, a.groupName, Path.GetFileName(a.filePath) });
            // The file time comes back as UTC.
            Assert.Equal(DateTimeKind.Utc, a.fileTimeGMT.Kind);
            Assert.Equal(2, acc.GetViewSettingList(false, pid, true, 0, "", null, null, null).Count);
            // Group 2, "other", is counted once in the folder.
            Assert.Equal(1, acc.CountViewSettingGroup(Path.GetDirectoryName(a.filePath), 2, "other"));

            XmlDocument read = null;
            Assert.True(acc.ReadViewSetting(a.filePath, ref read));
            Assert.Equal("grp", read.SelectSingleNode("//group_name").InnerText);
            string renamed = Path.Combine(Path.GetDirectoryName(a.filePath), "c.xml");
            Assert.True(acc.RenameViewSetting(a.filePath, renamed));
            // After the rename the old path no longer exists.
            Assert.False(acc.CheckViewSettingFile(a.filePath));
            new FileInfo(renamed).IsReadOnly = true;
            // A read-only file with the same name cannot be saved over, so the flag is cleared
            // before the delete.
            Assert.False(acc.CanSaveViewSetting(pid, "c.xml"));
            new FileInfo(renamed).IsReadOnly = false;
            Assert.True(acc.DeleteViewSetting(renamed));
            Assert.False(acc.CheckViewSettingFile(renamed));
            Assert.True(acc.DeleteViewSetting(Path.Combine(Path.GetDirectoryName(renamed), "b.xml")));   // the data home is shared by the run
        }

        [Fact]
        public void ManagesGuardBandFiles()
        {
            int pid = nextProject++;
            var acc = HistFolder.Accessor(new ProjectConfig());
            var band = new BaseGraphInfo { GroupId = 1, GroupName = "grp", ProjectName = "line", Cycle = 100, SignalName = "temp", DataType = (int)Define.DATA_TYPE.WORD, Comment = "band" };
            // The plot points are compressed, and the string ReadGuardBand returns is decompressed
            // before it is parsed below.
            band.GraphData.PlotStr = GuardBandDefine.CompressString("1,2\n2,4", 0);
            Assert.True(acc.SaveGuardBand(pid, "band1.xml", band.ToXMLString(false)));
            band.DataType = (int)Define.DATA_TYPE.BIT;
            band.GroupId = 2;
            Assert.True(acc.SaveGuardBand(pid, "bits.xml", band.ToXMLString(false)));

            // The first query finds only the WORD band in group 1; the second, with other flags,
            // finds only the BIT band saved as bits.xml.
            GuardBandList found = Assert.Single(acc.GetGuardBandList(false, pid, false, 1, false, false, null).Cast<GuardBandList>());
            // GraphName is the file name without ".xml", and Cycle comes back as the text "100".
            Assert.Equal(new[] { "band1", "grp", "100", "band" }, new[] { found.GraphName, found.GroupName, found.Cycle, found.Comment });
            Assert.Equal("bits", acc.GetGuardBandList(false, pid, true, 0, true, false, null).Cast<GuardBandList>().Single().GraphName);
            Assert.True(acc.CheckGuardBandFile(found.FilePath));
            string xml = null;
            Assert.True(acc.ReadGuardBand(found.FilePath, ref xml));
            Assert.Equal("temp", BaseGraphInfo.LoadFromXMLString(GuardBandDefine.DecompressString(xml)).SignalName);
            Assert.True(acc.DeleteGuardBand(found.FilePath));
            Assert.False(acc.CheckGuardBandFile(found.FilePath));
        }

        [Fact]
        public void ReportsTheProductAndFindsAProjectFileInABackup()
        {
            Assert.True(HistFolder.Accessor(null).GetProductInfo(out int product, out int edition));
            // Product 0 and edition 3 are returned, and the call reports success.
            Assert.Equal(new[] { 0, 3 }, new[] { product, edition });

            string backup = TalsaroXmlTests.TempFile("Talsaro");
            Directory.CreateDirectory(Path.Combine(backup, "Conf", "ConfMng"));
            // Writes an entry that maps id 12 to a project file name in the backup's Conf/ConfMng
            // list; the lookup returns that name joined to the same folder.
            Win32.WritePrivateProfileString("PROJECTFILE_INFO", "12", "line_20240101_000000.mpj", Path.Combine(backup, "Conf", "ConfMng", "TalsaroProject.lst"));
            Assert.Equal(Path.Combine(backup, "Conf", "ConfMng", "line_20240101_000000.mpj"), HistFolder.Accessor(null).GetProjectFileById(backup, 12));
        }
    }
}
