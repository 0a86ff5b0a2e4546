/*
 * Uploads a history folder built by HistFolder into a fresh blob container and checks that each
 * cloud reader returns what the local HistFileAccessor returns for the same data. Uploaded
 * registers the project file the way the upload expects it, writes two histories and two alarms,
 * searches them locally and runs HistoryCloudUpload on the result. Each call of Uploaded opens a
 * new container, so no test sees another test's blobs. The cloud search conditions differ from the
 * local ones only in searchTargetPath, so Text and Plots can compare local and cloud results as
 * plain strings. The tests cover the uploaded layout and project reading; searches, trends, alarms
 * and CSV export; and deletion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Talsaro.App.Common;
using Talsaro.App.DaldaVik;
using Talsaro.App.HistManager;
using Talsaro.App.PrjManager;
using Xunit;

namespace Talsaro.Tests
{
    /// <summary>A local history folder uploaded to a Talsaro home in storage, then read back from there.</summary>
    [Collection("Hist")]
    public class HistCloudTests : IClassFixture<AzuriteFixture>
    {
        /// <summary>
        /// Storage prefix the upload writes under; the data, Conf and ConfMng paths of CloudDefine
        /// are appended to it.
        /// </summary>
        const string Home = "plant/home1";
        /// <summary>
        /// Base time of every history and alarm; Add and AddAlarms take it as GMT.
        /// </summary>
        static readonly DateTime T0 = new DateTime(2024, 3, 1, 8, 0, 0);
        readonly AzuriteFixture az;

        public HistCloudTests(AzuriteFixture az)
        {
            this.az = az;
        }

        // Two histories and alarms of group 1, the project file as the engineering tool registers it
        // (Conf/ConfMng/<name>-<stamp>.mpj, TalsaroProject.lst, CurrentProject.ini), uploaded to a new container.
        (HistFolder f, AbsCloudStorageAdapter adapter, ArrayList local) Uploaded()
        {
            return Uploaded(az, Home);
        }

        internal static (HistFolder f, AbsCloudStorageAdapter adapter, ArrayList local) Uploaded(AzuriteFixture az, string home)
        {
            var f = new HistFolder();
            string confMng = Path.Combine(Environment.GetEnvironmentVariable("TALSARO_DATA_HOME"), "Conf", "ConfMng");
            string mpj = "line" + f.ConfId + "-20240101-000000.mpj";
            // Copies the project file that HistFolder wrote to a name with a dash-separated stamp.
            // It is then registered in TalsaroProject.lst and in CurrentProject.ini (current id,
            // sequence and PROJECT_HISTORY entry), so the upload has a registered project file to
            // carry along.
            File.Copy(Path.Combine(confMng, new ProjectManager().GetProjectFile(f.ConfId)), Path.Combine(confMng, mpj), true);
            Win32.WritePrivateProfileString("PROJECTFILE_INFO", f.ConfId.ToString(), mpj, Path.Combine(confMng, "TalsaroProject.lst"));
            string ini = Path.Combine(confMng, "CurrentProject.ini");
            Win32.WritePrivateProfileString("CURRNET_PROJECT", "id", f.ConfId.ToString(), ini);
            Win32.WritePrivateProfileString("PROJECT_INFO", "sequential_id", "1", ini);
            Win32.WritePrivateProfileString("PROJECT_HISTORY", f.ConfId.ToString(), @"..\ConfMng\" + mpj, ini);

            // History 1 at list index 0 has 5 records from T0. History 2 at index 1 has 8 records
            // from T0+10 s, in another lot and type.
            f.Add(0, 1, 0, T0, 5);
            f.Add(1, 2, 0, T0.AddSeconds(10), 8, "LOT2", "B");
            // Two alarms of group 1 in alarm file 1, detected at T0+1 s and T0+12 s.
            f.AddAlarms(1, (1, T0.AddSeconds(1), "温度高"), (1, T0.AddSeconds(12), "圧力低"));
            // Written by hand, because AddAlarms writes only the .bin and the TalsaroAlarm.lst
            // line.
            File.WriteAllText(Path.Combine(f.GroupDir, "..", "Alarm", "AlarmId.ini"), "[ALARM_ID]\r\nID=2\r\n");
            // The upload takes the summaries of a local search as its input.
            ArrayList local = HistFolder.Accessor(f.Project).SearchHistSummary(f.Cond());

            AbsCloudStorageAdapter adapter = az.Open(az.NewContainer());
            var upload = new HistoryCloudUpload(adapter, home, local);
            // Two OK results, one for each of the two summaries.
            Assert.Equal(new[] { HistoryAccessor.RESULT_ENUM.OK, HistoryAccessor.RESULT_ENUM.OK }, upload.Execute());
            return (f, adapter, local);
        }

        /// <summary>
        /// Joins the summary fields that must agree between disk and storage, one line per summary,
        /// so a mismatch shows as a string difference. saveFilePath is left out, since a cloud
        /// summary holds a blob path there.
        /// </summary>
        internal static string Text(ArrayList summaries)
        {
            return string.Join("\n", summaries.Cast<HistoricalSummary>().Select(s => string.Join("|", s.historicalId, s.historicalSubId, s.histIndex, s.primaryLotNumber, s.primaryLotType,
                s.saveBeginTimeGMT.ToString("o"), s.saveEndTimeGMT.ToString("o"), s.confFileId, s.dataNum, s.projectName, s.serverName, s.driverName, s.groupName)));
        }

        internal static string Plots(ArrayList plots)
        {
            // Null stays null, so a failed read can be told apart from an empty list.
            return plots == null ? null : string.Join("\n", plots.Cast<GraphPlotInfo>().Select(p => p.convertGraphPlotInfoToCSVString(p)));
        }

        SearchCondition CloudCond(HistFolder f)
        {
            SearchCondition c = f.Cond();
            // The only change from the local condition: the search runs under the home's data path
            // in storage.
            c.searchTargetPath = Home + CloudDefine.TalsaroDataPath;
            return c;
        }

        [Fact]
        public void UploadsProjectListsHistoriesAndAlarms()
        {
            var (f, adapter, local) = Uploaded();
            string data = Home + CloudDefine.TalsaroDataPath;
            string group = CloudDefine.GetHistDataPath(data, 1, 1, 1, 1);
            Encoding sjis = Encoding.GetEncoding("shift_jis");

            Assert.Equal("line", CloudProfileUtil.GetProfileString("PROJECT_INFO", "000001", "", adapter.GetBlobStream(data + "/Project.lst")));
            Assert.Equal("grp", CloudProfileUtil.GetProfileString("GROUP_INFO", "000001", "", adapter.GetBlobStream(data + "/Project#000001/Server#000001/Driver#000001/Group.lst")));
            // the history list: the local rows at their fixed offsets
            byte[] lst = File.ReadAllBytes(Path.Combine(f.GroupDir, "TalsaroHistory0000.lst"));
            // The list is read as Shift-JIS text and turned back into bytes, so it can be compared
            // byte for byte with the local file.
            byte[] cloudLst = sjis.GetBytes(AzuriteFixture.ReadText(adapter, group + "/TalsaroHistory0000.lst", sjis));
            Assert.Equal(lst, cloudLst.Take(lst.Length).ToArray());
            // The cloud list has full size: a 16-byte header and 10000 rows of 104 bytes, 1040016
            // bytes in all, although the local file holds only two rows.
            Assert.Equal(16 + 104 * 10000, cloudLst.Length);
            // The highest history id of the group, 2, is kept in HistoryId.ini.
            Assert.Equal("2", CloudProfileUtil.GetProfileString("HISTORY_TOTAL_ID", "ID", "", adapter.GetBlobStream(group + "/HistoryId.ini")));
            // History 2's .bin is stored under the Y/M/D folders of its begin time, with the same
            // size as the local file.
            Assert.Equal((uint)File.ReadAllBytes(((HistoricalSummary)local[1]).saveFilePath).Length,
                adapter.GetBlobInfoList(group + "/Y2024/M03/D01", false).Single(b => b.Path.EndsWith("HistoryId0000000002.000000.bin")).Size);
            // The Alarm folder holds exactly these three blobs, compared in ordinal order.
            Assert.Equal(new[] { "Alarm000001.bin", "AlarmId.ini", "TalsaroAlarm.lst" },
                adapter.GetBlobs(data + "/Project#000001/Server#000001/Driver#000001/Alarm").Select(adapter.GetFileName).OrderBy(n => n, StringComparer.Ordinal));

            // the project file: ConfMng, Conf and CurrentProject.ini, read through ProjectCloudManager
            string confMng = Home + CloudDefine.TalsaroConfMngPath;
            // The project file is also copied to Conf under its name without the stamp.
            Assert.True(adapter.ExistsPath(Home + CloudDefine.TalsaroConfPath + "/line" + f.ConfId + ".mpj"));
            var manager = new ProjectCloudManager(adapter, Home);
            // The current project resolves, through the uploaded CurrentProject.ini, to the
            // stamped copy under ConfMng.
            Assert.Equal(confMng + "/line" + f.ConfId + "-20240101-000000.mpj", manager.GetCurrentProjectFile());
            Assert.True(manager.LoadProject(manager.GetCurrentProjectFile()));
            Assert.True(manager.LoadProject(f.ConfId));
            Assert.Equal("grp", manager.GetProjectConfig().GetServerById(1).GetDriverById(1).GetGroupById(1).GroupName);
            // An id that has no registered project file fails to load.
            Assert.False(manager.LoadProject(f.ConfId + 1000));
        }

        [Fact]
        public void ReadsTheUploadedHistoryAsTheLocalFolderDoes()
        {
            var (f, adapter, local) = Uploaded();
            HistFileAccessor files = HistFolder.Accessor(f.Project);
            // The accessor takes a device name and the UTC offset in force at T0. The device name
            // reappears in the CSV temp blob path below.
            var cloud = new HistFileCloudAccessor(adapter, Home, "dev-1", TimeZoneInfo.Local.GetUtcOffset(T0)) { projectConfig = f.Project };
            SearchCondition c = CloudCond(f);

            ArrayList summaries = cloud.SearchHistSummary(c);
            Assert.Equal(Text(local), Text(summaries));
            Assert.Equal(HistoryAccessor.RESULT_ENUM.OK, cloud.SearchResult);
            var first = (HistoricalSummary)summaries[0];
            // Both summaries need a group config before GetHistDataList: the cloud one is read
            // from storage, and the local one takes the project's group.
            first.groupConfig = LongTermHistCloudUtil.GetGroupConfig(adapter, Home, first);
            ((HistoricalSummary)local[0]).groupConfig = f.Group;
            Assert.Equal(Plots(files.GetHistDataList((HistoricalSummary)local[0])), Plots(cloud.GetHistDataList(first)));

            SearchCondition v = f.Cond(), cv = CloudCond(f);
            // One value condition on both searches: signal 1 (D100, WORD) at 60 or more.
            v.valueSearchList = cv.valueSearchList = new List<VALUE_SEARCH_CONDITION> { new VALUE_SEARCH_CONDITION
            {
                SignalID = 1, DevAddress = "D100", DataType = Define.DATA_TYPE.WORD, TermID = ValueSearchInfo.CONDITION_OPERATOR.GE, ConditionValue = 60L,
            } };
            ArrayList values = cloud.SearchHistValueSummary(cv);
            Assert.Equal(Text(files.SearchHistValueSummary(v)), Text(values));
            // temp is 10*i, so history 1 (0 to 40) never qualifies. In history 2 the first
            // qualifying record is i = 6, at T0+10 s+6 s = T0+16 s, and that is the one result.
            Assert.Equal(new[] { T0.AddSeconds(16) }, values.Cast<HistoricalValueSummary>().Select(s => s.plotTimeGMT));

            SearchCondition t = f.Cond(), ct = CloudCond(f);
            t.isAllPeriod = ct.isAllPeriod = false;
            // A window from 3 s before T0 to 30 s after it, given in local time.
            t.searchBeginTimeLocal = ct.searchBeginTimeLocal = T0.AddSeconds(-3).ToLocalTime();
            t.searchEndTimeLocal = ct.searchEndTimeLocal = T0.AddSeconds(30).ToLocalTime();
            ArrayList trend = cloud.GetLongTermHist(ct);
            Assert.Equal(33, trend.Count);                          // the grid's tail is kept
            Assert.Equal(Plots(files.GetLongTermHist(t)), Plots(trend));
            ct.searchBeginTimeLocal = T0.AddDays(1).ToLocalTime();   // a period without histories: nothing of the last answer
            ct.searchEndTimeLocal = T0.AddDays(2).ToLocalTime();
            Assert.Empty(cloud.GetLongTermHist(ct));

            // Both alarm searches ask for up to 100 alarms. c is reused from the summary search
            // above.
            c.alarmCount = 100;
            SearchCondition a = f.Cond();
            a.alarmCount = 100;
            files.SearchAlarm(a);
            cloud.SearchAlarm(c);
            Assert.Equal(HistoryAccessor.RESULT_ENUM.OK, cloud.SearchResult);
            // Messages come back newest first (T0+12 s, then T0+1 s). They are trimmed of the NUL
            // and space padding of their fixed field before comparing.
            Assert.Equal(new[] { "圧力低", "温度高" }, cloud.GetAlarmList().Cast<AlarmInfo>().Select(x => x.Message.TrimEnd('\0', ' ')));
            Assert.Equal(files.GetAlarmList().Cast<AlarmInfo>().Select(x => x.DetectTimeGMT), cloud.GetAlarmList().Cast<AlarmInfo>().Select(x => x.DetectTimeGMT));

            HistFolder.StartHost();                                   // the CSV writer reads ItemNameList beside the host program
            SearchCondition b = f.Cond(), cb = CloudCond(f);
            b.targetAllSignals = cb.targetAllSignals = true;
            ArrayList csvFiles = files.CreateBatchCsvHist(b, Encoding.UTF8);
            ArrayList csvBlobs = cloud.CreateBatchCsvHist(cb, Encoding.UTF8);
            Assert.Equal(HistoryAccessor.RESULT_ENUM.OK, cloud.SearchResult);
            // The cloud CSVs are temporary blobs under Temp/Csv for the device name given to the
            // accessor.
            Assert.StartsWith(Home + "/TalsaroData/Temp/Csv/dev-1/", (string)csvBlobs[0]);
            // Each local CSV file must match the text of its blob, in the same order.
            Assert.Equal(csvFiles.Cast<string>().Select(File.ReadAllText), csvBlobs.Cast<string>().Select(p => AzuriteFixture.ReadText(adapter, p)));
        }

        [Fact]
        public void DeletesHistoriesAndFindsTheOldest()
        {
            var (f, adapter, local) = Uploaded();
            var cloud = new HistFileCloudAccessor(adapter, Home) { projectConfig = f.Project };
            string list = CloudDefine.GetHistDataPath(Home + CloudDefine.TalsaroDataPath, 1, 1, 1, 1) + "/TalsaroHistory0000.lst";
            // Reads the list blob afresh on each call, so it reflects the deletes below.
            Func<(int, int, DateTime)> oldest = () =>
            {
                int index = 0;
                return new HistoryListCloudAccessor(adapter).GetOldHistData(new List<(string, Stream)> { (list, adapter.GetBlobStream(list)) }, ref index);
            };
            // The time returned is the oldest history's end: 5 records from T0 end at T0+4 s.
            // After the delete, 8 records from T0+10 s end at T0+17 s.
            Assert.Equal((1, 0, T0.AddSeconds(4)), oldest());

            ArrayList summaries = cloud.SearchHistSummary(CloudCond(f));
            // Deleting history 1 removes its .bin blob, and a later search no longer finds it.
            new HistoryCloudUpload(adapter, Home, new ArrayList { summaries[0] }).DeleteExecute();
            Assert.False(adapter.ExistsPath(((HistoricalSummary)summaries[0]).saveFilePath));
            Assert.Equal(new[] { 2 }, cloud.SearchHistSummary(CloudCond(f)).Cast<HistoricalSummary>().Select(s => s.historicalId));
            Assert.Equal((2, 0, T0.AddSeconds(17)), oldest());

            new HistoryCloudUpload(adapter, Home, new ArrayList { summaries[1] }).DeleteExecute();
            Assert.False(adapter.ExistsPath(list));                  // no history left: the list goes too
        }
    }
}
