/*
 * Tests HistFileAccessor's backup and delete operations. A backup writes a TalsaroData tree with
 * list files, INI files, and history and alarm binaries, plus a Talsaro/Conf tree with the project
 * file and view settings; it must then read back as a data folder of its own. Further tests check
 * that the stored history count keeps the highest id, that camera video is copied only when asked,
 * and that histories are deleted and bulk-handled by search conditions. Ini reads one INI value
 * through GetPrivateProfileString, returning "" when the key is absent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Talsaro.App.Common;
using Talsaro.App.HistManager;
using Xunit;

namespace Talsaro.Tests
{
    [Collection("Hist")]
    public class HistBackupTests
    {
        static readonly DateTime T0 = new DateTime(2024, 3, 1, 8, 0, 0);

        static string Ini(string section, string key, string file)
        {
            // The 256-character buffer caps the value read.
            var sb = new StringBuilder(256);
            Win32.GetPrivateProfileString(section, key, "", sb, 256, file);
            return sb.ToString();
        }

        [Fact]
        public void BacksUpHistoriesIntoAFolderTreeThatReadsBack()
        {
            var f = new HistFolder();
            f.Add(0, 1, 0, T0, 3);
            f.Add(1, 2, 0, T0.AddDays(1), 3);
            f.AddAlarms(1, (1, T0, "over"));
            // A view setting for project 1 is placed in the shared data home so that the backup
            // copies it.
            string viewDir = Path.Combine(DataRegistConfigTests.UseDataHome(), "Conf", "TalsaroViewer", "ViewSetting", "Project#000001");
            Directory.CreateDirectory(viewDir);
            string view = Path.Combine(viewDir, "view" + f.ConfId + ".xml");
            File.WriteAllText(view, "<view><engineering_info><project_id>1</project_id><group_id>1</group_id><group_name>grp</group_name></engineering_info></view>");
            HistFileAccessor acc = HistFolder.Accessor(f.Project);
            ArrayList summaries = acc.SearchHistSummary(f.Cond());

            string dst = TalsaroXmlTests.TempFile("backup");
            // One OK is returned for each backed-up summary.
            Assert.Equal(new[] { HistoryAccessor.RESULT_ENUM.OK, HistoryAccessor.RESULT_ENUM.OK }, acc.BackupHistData(dst, summaries, false));
            File.Delete(view);   // the data home is shared by the run

            string data = Path.Combine(dst, "TalsaroData"), conf = Path.Combine(dst, "Talsaro", "Conf");
            Assert.Equal("line", Ini("PROJECT_INFO", "000001", Path.Combine(data, "Project.lst")));
            string group = Path.Combine(data, "Project#000001", "Server#000001", "Driver#000001", "Group#000001");
            Assert.Equal("grp", Ini("GROUP_INFO", "000001", Path.Combine(group, "..", "Group.lst")));
            // Two histories were added, so the total id stored is 2.
            Assert.Equal("2", Ini("HISTORY_TOTAL_ID", "ID", Path.Combine(group, "HistoryId.ini")));
            // The second history starts a day after T0, so it lands in day folder D02 under a file
            // named with its id zero-padded.
            Assert.True(File.Exists(Path.Combine(group, "Y2024", "M03", "D02", "HistoryId0000000002.000000.bin")));
            Assert.True(File.Exists(Path.Combine(group, "..", "Alarm", "Alarm000001.bin")));
            string mpj = Ini("PROJECTFILE_INFO", f.ConfId.ToString(), Path.Combine(conf, "ConfMng", "TalsaroProject.lst"));
            // The project list entry names the project file with the ConfId and a suffix.
            Assert.Equal("line" + f.ConfId + "_20240101_000000.mpj", mpj);
            Assert.True(File.Exists(Path.Combine(conf, "line" + f.ConfId + ".mpj")));
            Assert.True(File.Exists(Path.Combine(conf, "TalsaroViewer", "ViewSetting", "Project#000001", "view" + f.ConfId + ".xml")));

            // the backup is searched and read as a data folder of its own, with the project file it carries
            SearchCondition c = f.Cond();
            c.searchTargetPath = data;
            c.isSearchBackupHist = true;
            // No project is given here; the backup supplies its own.
            ArrayList copies = HistFolder.Accessor(null).SearchHistSummary(c);
            Assert.Equal(new[] { 1, 2 }, HistSearchTests.Ids(copies));
            var copy = (HistoricalSummary)copies[1];
            // The backup's Talsaro path is the Talsaro folder beside TalsaroData.
            Assert.Equal(Path.Combine(dst, "Talsaro"), copy.GetBackupTalsaroPath());
            GroupConfig gc = LongTermHistUtil.GetGroupConfig(copy, true);
            // The copy's group config must carry the group name "grp", matching the project file
            // in the backup.
            Assert.Equal("grp", gc.GroupName);
            copy.groupConfig = gc;
            Assert.Equal(3, acc.GetHistDataList(copy).Count);
            // Pointing BackupRootPath at the backup data makes the view settings list come from
            // the backup.
            acc.BackupRootPath = data;   // the backup's view settings, as a viewer of the backup lists them
            Assert.Equal("view" + f.ConfId + ".xml", Path.GetFileName(((ViewSettingList)Assert.Single(acc.GetViewSettingList(false, 1, true, 0, "", null, null, null))).filePath));
        }

        [Fact]
        public void HistoryCountKeepsTheHighestIndexBackedUp()
        {
            var f = new HistFolder();
            // Three one-point histories, one hour apart, with ids 1 to 3.
            for (int i = 0; i < 3; i++) f.Add(i, i + 1, 0, T0.AddHours(i), 1);
            HistFileAccessor acc = HistFolder.Accessor(f.Project);
            ArrayList s = acc.SearchHistSummary(f.Cond());
            string dst = TalsaroXmlTests.TempFile("backup");
            acc.BackupHistData(dst, new ArrayList { s[0] }, false);
            acc.BackupHistData(dst, new ArrayList { s[2], s[1] }, false);   // the later history first
            // The ID stays at 3, the highest id backed up, even though history 2 was written last.
            Assert.Equal("3", Ini("HISTORY_TOTAL_ID", "ID", Path.Combine(dst, "TalsaroData", "Project#000001", "Server#000001", "Driver#000001", "Group#000001", "HistoryId.ini")));
        }

        [Fact]
        public void CameraGroupsVideoIsCopiedOrLeftOnTheRecorder()
        {
            var f = new HistFolder(camera: true);
            HistoricalSummary s = f.Add(0, 1, 0, T0, 3);
            Directory.CreateDirectory(VideoFileOperator.GetMovieDirAbsolutePath(s));
            File.WriteAllText(Path.Combine(VideoFileOperator.GetMovieDirAbsolutePath(s), "cam.mp4"), "movie");
            string viewer = Path.Combine(Define.GetHomePath(), "bin", "DGVideoViewer.exe");   // the collabo DIGUARD viewer is installed
            // Records whether the test created the viewer file, so that finally deletes only a
            // file it placed itself.
            bool placed = !File.Exists(viewer);
            Directory.CreateDirectory(Path.GetDirectoryName(viewer));
            File.AppendAllText(viewer, "");
            try
            {
                HistFileAccessor acc = HistFolder.Accessor(f.Project);
                ArrayList summaries = acc.SearchHistSummary(f.Cond());
                string dst = TalsaroXmlTests.TempFile("video");
                Assert.Equal(HistoryAccessor.RESULT_ENUM.OK, acc.BackupHistData(dst, summaries, true)[0]);   // recorded video goes with the history
                string day = Path.Combine(dst, "TalsaroData", "Project#000001", "Server#000001", "Driver#000001", "Group#000001", "Y2024", "M03", "D01");
                // The video is copied into the day folder under the history's movie link path.
                Assert.Equal("movie", File.ReadAllText(Path.Combine(day, VideoFileOperator.GetMovieLinkPath(s), "cam.mp4")));

                // without video the backup's project file, edited through the XML reader and writer, leaves the video to the recorder
                dst = TalsaroXmlTests.TempFile("novideo");
                Assert.Equal(HistoryAccessor.RESULT_ENUM.OK, acc.BackupHistData(dst, summaries, false)[0]);
                var reader = new Talsaro.App.Parser.TalsaroXmlReader(Path.Combine(dst, "Talsaro", "Conf", "ConfMng", "line" + f.ConfId + "_20240101_000000.mpj"));
                Assert.True(reader.Read());
                // In the backup's project file the group's IsVideoSave is false, while the live
                // project keeps it true.
                Assert.False(reader.ProjectConfigObj.GetServerById(1).GetDriverById(1).GetGroupById(1).IsVideoSave);
                Assert.True(f.Group.IsVideoSave);
            }
            finally
            {
                if (placed) File.Delete(viewer);
            }
        }

        [Fact]
        public void DeletesHistoriesAndBacksUpBySearchConditions()
        {
            var f = new HistFolder();
            HistoricalSummary first = f.Add(0, 1, 0, T0, 3);
            HistoricalSummary second = f.Add(1, 2, 0, T0.AddHours(1), 3);
            // The link directory is created so the delete below can show that it is removed.
            Directory.CreateDirectory(VideoFileOperator.GetLinkDirAbsolutePath(first));
            HistFileAccessor acc = HistFolder.Accessor(f.Project);

            var copies = new ArrayList();
            string dst = TalsaroXmlTests.TempFile("bulk");
            // The bulk backup returns one result per history matched and adds each copy to the
            // list.
            Assert.Equal(2, acc.BulkBackupHistData(dst, new List<SearchCondition> { f.Cond() }, false, copies).Length);
            Assert.Equal(2, copies.Count);

            // An empty list gives an empty result array.
            Assert.Empty(acc.DeleteHistData(new ArrayList()));
            Assert.Equal(new[] { true }, acc.DeleteHistData(new ArrayList { first }));
            Assert.False(File.Exists(first.saveFilePath));
            Assert.False(Directory.Exists(VideoFileOperator.GetLinkDirAbsolutePath(first)));
            Assert.Equal(new[] { 2 }, HistSearchTests.Ids(acc.SearchHistSummary(f.Cond())));   // its row is marked '#'

            var deleted = new ArrayList();
            // One condition gives one result; afterward no history remains to be found.
            Assert.Equal(new[] { true }, acc.BulkDeleteHistData(new List<SearchCondition> { f.Cond() }, deleted));
            Assert.Empty(acc.SearchHistSummary(f.Cond()));
        }
    }
}
