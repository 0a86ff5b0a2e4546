using System;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System.Xml;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32;
using Talsaro.App.Common;
using Talsaro.App.EvreRel;
using Talsaro.App.HistManager;
using Xunit;

namespace Talsaro.Tests
{
    /// <summary>The management-server stand-in (stubs/mgmtserver) as a process on a free port of 127.0.0.1.</summary>
    public class MgmtServer : IDisposable
    {
        /// <summary>
        /// This is either the shared data home or a temporary folder named per namespace. Dispose
        /// deletes only the namespace folder.
        /// </summary>
        public readonly string DataDir;
        public readonly int Port;
        /// <summary>
        /// Input and output are redirected. Output carries the port line and input is closed to end
        /// the process.
        /// </summary>
        readonly Process process;

        /// <summary>On the test process's data home (TALSARO_DATA_HOME), where HistFolder puts the project files.</summary>
        public MgmtServer() : this(null, false)
        {
        }

        /// <param name="netns">network namespace to run it in (ip netns exec), or null</param>
        internal MgmtServer(string netns, bool discovery)
        {
            // With no namespace the server uses the test process's own data home, so files
            // HistFolder writes are the ones the server reads.
            DataDir = (netns == null) ? DataRegistConfigTests.UseDataHome() : Path.Combine(Path.GetTempPath(), "mgmtserver-" + netns);
            Directory.CreateDirectory(DataDir);
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mgmtserver.exe");
            // Port 0 lets the server take a free port, which it then prints.
            string args = string.Format("\"{0}\" --port 0 --data \"{1}\"{2}", exe, DataDir, discovery ? " --discovery" : string.Empty);
            // Inside a namespace the same mono command runs under "ip netns exec".
            ProcessStartInfo info = (netns == null) ? new ProcessStartInfo("mono", args) : new ProcessStartInfo("ip", "netns exec " + netns + " mono " + args);
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            process = Process.Start(info);
            string line = process.StandardOutput.ReadLine();
            Assert.StartsWith("listening 127.0.0.1:", line);
            Port = int.Parse(line.Substring(line.LastIndexOf(':') + 1));
        }

        /// <summary>Points the client (EvreRel Settings.PortNumber) at this server.</summary>
        public TalsaroCommand Command()
        {
            // SetPort changes a shared client setting, so every client made after this call talks
            // to this server.
            EvreRelTests.SetPort(Port);
            return new TalsaroCommand { HostName = "127.0.0.1" };
        }

        public void Dispose()
        {
            process.StandardInput.Close();
            // The process gets five seconds to exit after its input closes before it is killed.
            if (!process.WaitForExit(5000)) process.Kill();
            // Only the temporary namespace folder is removed, never the shared data home.
            if (DataDir.Contains("mgmtserver-")) Directory.Delete(DataDir, true);
        }
    }

    /// <summary>In the history collection: HistFolder's project list and EvreRel's port setting are shared.</summary>
    [Collection("Hist")]
    public class MgmtServerTests : IClassFixture<MgmtServer>
    {
        readonly MgmtServer server;

        public MgmtServerTests(MgmtServer server)
        {
            this.server = server;
        }

        /// <summary>
        /// Checks that the server is reachable, then checks the version and product it reports
        /// against values the test writes, and compares product info with the local reading.
        /// </summary>
        [Fact]
        public void ServerCheckAndInformation()
        {
            TalsaroCommand command = server.Command();
            Assert.Equal(ConnectResultEnum.OK, ((INetworkCommand)command).CanConnect());

            // the server's version and product as its installer writes them (HKLM\SOFTWARE\PRIRORIO\Talsaro)
            RegistryAccessor registry = RegistryAccessor.GetInstance();
            // The server reads these registry values, so writing them here fixes what it must
            // answer.
            registry.SetStringValue(new RegInfoProduct(RegInfoProduct.RegName.VERSION), "5.2.1");
            registry.SetDwordValue(new RegInfoProduct(RegInfoProduct.RegName.Product), 5);
            try
            {
                GetServerVersionResponse version = (GetServerVersionResponse)command.GetServerVersion(new GetServerVersionRequest());
                Assert.Equal("5.2.1", version.Version);
                Assert.Equal(5, version.Product);
                Assert.Equal(1, Remote().GetServerVersion());   // 5.2 of product 5: strings in UTF-8
                string local = null;
                int localProduct;
                Assert.True(Remote().GetServerVersion(ref local, out localProduct));   // this PC's own version
                Assert.Equal("5.2.1", local);
            }
            finally
            {
                // Both values are removed even on failure so later tests see the registry as
                // before. The 32-bit view must match where the values were written.
                using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey("SOFTWARE\\PRIRORIO\\Talsaro", true))
                {
                    key.DeleteValue("VERSION", false);
                    key.DeleteValue("Product", false);
                }
            }

            int productId, editionId;
            // The local product info is the reference for both the command and the accessor
            // answers.
            Assert.True(new HistFileAccessor().GetProductInfo(out productId, out editionId));
            GetProductInfoResponse product = (GetProductInfoResponse)command.GetProductInfo(new GetProductInfoRequest());
            Assert.Equal(0, product.Status);
            Assert.Equal(productId, product.ProductID);
            Assert.Equal(editionId, product.EditionID);
            int remoteProduct, remoteEdition;
            Assert.True(Remote().GetProductInfo(out remoteProduct, out remoteEdition));
            Assert.Equal(new[] { productId, editionId }, new[] { remoteProduct, remoteEdition });
        }

        /// <summary>
        /// Base time for all history files. Offsets keep files and alarms apart in time.
        /// </summary>
        static readonly DateTime T0 = new DateTime(2024, 3, 1, 8, 0, 0);

        /// <summary>A history folder whose project is the data home's current project (the server's).</summary>
        static HistFolder Folder()
        {
            var f = new HistFolder();
            // The server picks its project from CurrentProject.ini in the data home. Writing the
            // folder's ConfId and project file under "CURRNET_PROJECT" makes it search this
            // folder's data.
            string ini = Path.Combine(Environment.GetEnvironmentVariable("TALSARO_DATA_HOME"), "Conf", "ConfMng", "CurrentProject.ini");
            Win32.WritePrivateProfileString("CURRNET_PROJECT", "id", f.ConfId.ToString(), ini);
            Win32.WritePrivateProfileString("CURRNET_PROJECT", "filename", new Talsaro.App.PrjManager.ProjectManager().GetProjectFile(f.ConfId), ini);
            return f;
        }

        HistRemoteAccessor Remote()
        {
            // Called only to set the shared port; the returned command is dropped.
            server.Command();
            return new HistRemoteAccessor { HostName = "127.0.0.1" };
        }

        /// <summary>
        /// Flattens a summary into one string so a mismatch shows in the assertion text. A null
        /// summary becomes "null", so two nulls compare equal. Lot fields are trimmed of their
        /// padding, and times are kept to the millisecond.
        /// </summary>
        static string Core(object o)
        {
            var s = (HistoricalSummary)o;
            return s == null ? "null" : string.Join("|", s.projectId, s.serverId, s.driverId, s.groupId, s.histIndex, s.historicalId, s.historicalSubId,
                s.primaryLotNumber.Trim(), s.primaryLotType.Trim(), s.saveBeginTimeGMT.ToString("yyyy-MM-dd HH:mm:ss.fff"),
                s.saveEndTimeGMT.ToString("yyyy-MM-dd HH:mm:ss.fff"), s.confFileId, s.saveFilePath);
        }

        /// <summary>
        /// Adds the names and the data count to each summary's core fields, one line per summary.
        /// </summary>
        static string Text(ArrayList list)
        {
            var sb = new StringBuilder();
            foreach (HistoricalSummary s in list) sb.AppendLine(Core(s) + "|" + string.Join("/", s.projectName, s.serverName, s.driverName, s.groupName) + "|" + s.dataNum);
            return sb.ToString();
        }

        /// <summary>
        /// Uses the plots' own CSV form, so every field takes part in the comparison.
        /// </summary>
        static string Plots(ArrayList plots)
        {
            var sb = new StringBuilder();
            foreach (GraphPlotInfo p in plots) sb.AppendLine(p.convertGraphPlotInfoToCSVString(p));
            return sb.ToString();
        }

        [Fact]
        public void SearchesSummariesAndReadsHistoryData()
        {
            // Two files in different places with lots LOT1 and LOT2, the second with lot type "B".
            var f = Folder();
            f.Add(0, 1, 0, T0, 5, "LOT1");
            f.Add(1, 2, 0, T0.AddHours(1), 5, "LOT2", "B");
            HistFileAccessor local = HistFolder.Accessor(f.Project);
            ArrayList expected = local.SearchHistSummary(f.Cond());
            ArrayList remote = Remote().SearchHistSummary(f.Cond());
            Assert.Equal(2, remote.Count);
            Assert.Equal(Text(expected), Text(remote));

            var summary = (HistoricalSummary)remote[1];
            // Both sides get the same group config before reading, so their plot lists are built
            // alike. The second file holds the 5 plots the count checks.
            summary.groupConfig = f.Group;
            ((HistoricalSummary)expected[1]).groupConfig = f.Group;
            ArrayList plots = Remote().GetHistDataList(summary);
            Assert.Equal(5, plots.Count);
            Assert.Equal(Plots(local.GetHistDataList((HistoricalSummary)expected[1])), Plots(plots));
        }

        [Fact]
        public void MovesBetweenSummaries()
        {
            // Makes two files close in time and a third one hour later, then compares next,
            // previous and time-based lookups between local and remote.
            var f = Folder();
            HistoricalSummary a = f.Add(0, 1, 0, T0, 5), b = f.Add(1, 1, 1, T0.AddSeconds(10), 5);
            f.Add(2, 2, 0, T0.AddHours(1), 5);
            HistFileAccessor local = HistFolder.Accessor(f.Project);
            HistRemoteAccessor remote = Remote();
            // GetSummaryNextData carries no lot, and the next file's lot is taken from the current summary
            a.primaryLotNumber = a.primaryLotType = b.primaryLotNumber = b.primaryLotType = string.Empty;
            Assert.Equal(Core(local.GetNextDataSummary(a, true)), Core(remote.GetNextDataSummary(a, true)));
            Assert.Equal(Core(local.GetNextDataSummary(b, false)), Core(remote.GetNextDataSummary(b, false)));
            // From a, the first file, the check with true finds more data and the check with false
            // finds none.
            Assert.True(remote.IsExistNextData(a, true));
            Assert.False(remote.IsExistNextData(a, false));
            // Twelve seconds after T0 falls after b's start at T0 + 10 s.
            DateTime t = T0.AddSeconds(12);
            Assert.Equal(Core(local.FindHistoricalSummary(f.Group, t, f.DataRoot, true)), Core(remote.FindHistoricalSummary(f.Group, t, f.DataRoot, true)));
            Assert.Equal(Core(local.FindHistoricalPrevSummary(f.Group, t, f.DataRoot)), Core(remote.FindHistoricalPrevSummary(f.Group, t, f.DataRoot)));
            Assert.Equal(Core(local.FindHistoricalNextSummary(f.Group, t, f.DataRoot)), Core(remote.FindHistoricalNextSummary(f.Group, t, f.DataRoot)));
            Assert.Equal(Core(local.FindHistoricalSummary(f.Group, f.DataRoot, 2, 0)), Core(remote.FindHistoricalSummary(f.Group, f.DataRoot, 2, 0)));
            // Index 9 matches no file, so the lookup returns null.
            Assert.Null(remote.FindHistoricalSummary(f.Group, f.DataRoot, 9, 0));
        }

        static string Alarms(ArrayList list)
        {
            var sb = new StringBuilder();
            // The message is trimmed of trailing NULs and spaces from its fixed-size field. Null
            // local time strings become empty, so both sides compare alike.
            foreach (AlarmInfo a in list)
                sb.AppendLine(string.Join("|", a.OperationType, a.ProjectId, a.ServerId, a.DriverId, a.GroupId, a.AlarmDetectId, a.AlarmConfigId,
                    a.Message.TrimEnd('\0', ' '), a.DetectTimeGMT.ToString("yyyy-MM-dd HH:mm:ss.fff"), a.DetectTimeLocalStr, a.RecoverTimeGMT.ToString("yyyy-MM-dd HH:mm:ss.fff"),
                    a.RecoverTimeLocalStr ?? "", a.CheckTimeLocalStr ?? "", a.AlarmKind, a.RepairTimeSpan, a.HistoricalId, a.HistoricalSubId));
            return sb.ToString();
        }

        [Fact]
        public void SearchesAlarmsAndReportsAnErrorStatus()
        {
            // Three alarms on one file. groupId -1 is used with a count of 100, which covers all
            // three.
            var f = Folder();
            f.Add(0, 1, 0, T0, 3);
            f.AddAlarms(1, (1, T0, "over temp"), (2, T0.AddMinutes(1), "low press"), (1, T0.AddMinutes(2), "over press"));
            SearchCondition c = f.Cond();
            c.groupId = -1;
            c.alarmCount = 100;
            HistFileAccessor local = HistFolder.Accessor(f.Project);
            // The local search runs synchronously. The remote one ends through
            // finishSearchCallback, so the test waits on an event for up to ten seconds.
            local.SearchAlarm(c);

            HistRemoteAccessor remote = Remote();
            var done = new ManualResetEventSlim();
            remote.finishSearchCallback = form => done.Set();
            remote.SearchAlarm(c);
            Assert.True(done.Wait(10000));
            Assert.Equal(HistoryAccessor.RESULT_ENUM.OK, remote.SearchResult);
            Assert.Equal(3, remote.GetAlarmList().Count);
            Assert.Equal(Alarms(local.GetAlarmList()), Alarms(remote.GetAlarmList()));

            // over the count when the request asks for an error: status 32 reaches the caller as CommandStatusErrorException
            Exception error = null;
            var failed = new ManualResetEventSlim();
            remote.onExceptionCallback = e => { error = e; failed.Set(); };
            // A limit of 2 is below the three stored alarms, and the flag asks for an error
            // instead of a cut list.
            c.alarmCount = 2;
            c.raisesErrorWhenOverAlarmCount = true;
            remote.SearchAlarm(c);
            Assert.True(failed.Wait(10000));
            var status = Assert.IsType<CommandStatusErrorException>(error);
            Assert.Equal(32, status.Status);
            Assert.Equal("命令 AlarmSearch がエラーを返しました (ステータス 32)。", status.Message);
        }

        [Fact]
        public void SearchesValues()
        {
            var f = Folder();
            f.Add(0, 1, 0, T0, 5);
            f.Add(1, 2, 0, T0.AddHours(1), 8);
            SearchCondition c = f.Cond();
            // One value condition: the WORD at D100 must be at least 40.
            c.valueSearchList = new List<VALUE_SEARCH_CONDITION> { new VALUE_SEARCH_CONDITION
            {
                SignalID = 1, DevAddress = "D100", DataType = Define.DATA_TYPE.WORD, TermID = ValueSearchInfo.CONDITION_OPERATOR.GE, ConditionValue = 40L,
            } };
            ArrayList expected = HistFolder.Accessor(f.Project).SearchHistValueSummary(c);
            ArrayList remote = Remote().SearchHistValueSummary(c);
            Assert.NotEmpty(remote);
            Assert.Equal(Text(expected), Text(remote));
            // The first hit's plot time must match as well, not only the summary fields.
            Assert.Equal(((HistoricalValueSummary)expected[0]).plotTimeGMT, ((HistoricalValueSummary)remote[0]).plotTimeGMT);
        }

        [Fact]
        public void ReadsTheLongTermTrend()
        {
            var f = Folder();
            f.Add(0, 1, 0, T0, 5);
            f.Add(1, 2, 0, T0.AddMinutes(1), 5);
            SearchCondition c = f.Cond();
            // A limited period from T0 to two minutes later, given in local time because the
            // condition fields are local.
            c.isAllPeriod = false;
            c.searchBeginTimeLocal = T0.ToLocalTime();
            c.searchEndTimeLocal = T0.AddMinutes(2).ToLocalTime();
            c.displayTermType = 0;
            c.showSignalList = new[] { 1, 2, 5 };
            ArrayList expected = HistFolder.Accessor(f.Project).GetLongTermHist(c);
            ArrayList remote = Remote().GetLongTermHist(c);
            Assert.NotEmpty(remote);
            // the local plots as the protocol carries them: one CSV line each (an empty value reads back as 0)
            var carried = new ArrayList();
            foreach (GraphPlotInfo p in expected)
            {
                var q = new GraphPlotInfo();
                q.convertCSVStringToGraphPlotInfo(p.convertGraphPlotInfoToCSVString(p), ref q);
                carried.Add(q);
            }
            Assert.Equal(Signals(carried), Signals(remote));
            // A known plot three seconds into the first file must appear with its three signal
            // values in order.
            Assert.Contains("08:00:03.000|WORD:30|FLOAT:1.5|BIT:ON|", Signals(remote));
        }

        /// <summary>Time and signals (type, value, missing) of each plot: what the trend draws.</summary>
        static string Signals(ArrayList plots)
        {
            var sb = new StringBuilder();
            foreach (GraphPlotInfo p in plots)
            {
                sb.Append(p.DateTimeGMT.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                // A "-" follows each value the plot marks as missing.
                for (int i = 0; i < p.GetTypeLength(); i++) sb.Append("|").Append(p.GetType(i)).Append(":").Append(p.GetValueString(i, Define.DISP_FORM_OF_SIGNAL_VALUE.DEC)).Append(p.IsMissingData(i) ? "-" : "");
                sb.AppendLine();
            }
            return sb.ToString();
        }

        [Fact]
        public void CreatesBatchCsvOnTheServerAndDownloadsIt()
        {
            // Files of 5 and 3 plots give 8 rows. At 3 rows per CSV file, the server must write
            // more than one file.
            var f = Folder();
            f.Add(0, 1, 0, T0, 5);
            f.Add(1, 2, 0, T0.AddHours(1), 3);
            SearchCondition c = f.Cond();
            c.targetAllSignals = true;
            c.numberOfRows = 3;     // files of 3 rows
            HistRemoteAccessor remote = Remote();
            ArrayList paths = remote.CreateBatchCsvHist(c);    // files the server's HistFileAccessor wrote
            Assert.Equal(HistoryAccessor.RESULT_ENUM.OK, remote.SearchResult);
            Assert.True(paths.Count > 1);
            // The last created file is downloaded into its own folder, so the folder's content
            // shows exactly what arrived.
            string outDir = Path.Combine(f.DataRoot, "download"), path = (string)paths[paths.Count - 1];
            remote.GetBatchCsvHistData(new ArrayList { path }, outDir);    // the files asked for, not the list created last
            Assert.Equal(HistoryAccessor.RESULT_ENUM.OK, remote.SearchResult);
            string csv = Path.Combine(outDir, Path.GetFileName(path));
            Assert.Equal(new[] { csv }, Directory.GetFiles(outDir));
            // The download must match the server's file byte for byte.
            Assert.Equal(File.ReadAllBytes(path), File.ReadAllBytes(csv));
            Assert.Contains("LOT1", File.ReadAllText(csv));
        }

        [Fact]
        public void SearchOverTheServersLimitIsReported()
        {
            // Writes a list file with one entry more than the server's summary limit, since the
            // loop runs from 0 to the limit inclusive.
            var f = Folder();
            var lst = new StringBuilder("[HISTORY_INFO]\r\n");
            for (int i = 0; i <= Define.SEARCH_HIST_SUMMARY_COUNT_LIMIT; i++)
                lst.AppendFormat(" {0:0000000000}.000000={1},{2},{3},{4},{5:000000}   \r\n", i + 1, "LOT1".PadRight(12), "A".PadRight(12),
                    DateUtil.MakeTimeString(T0.AddMinutes(i)), DateUtil.MakeTimeString(T0.AddMinutes(i).AddSeconds(5)), f.ConfId);
            File.WriteAllText(Path.Combine(f.GroupDir, "TalsaroHistory0000.lst"), lst.ToString());
            HistRemoteAccessor remote = Remote();
            Assert.Empty(remote.SearchHistSummary(f.Cond()));     // status 35
            Assert.True(remote.HasBeenOverHistSummaryCountLimit);
            Assert.Equal(HistoryAccessor.RESULT_ENUM.NG, remote.SearchResult);
        }

        [DllImport("libc", EntryPoint = "close")] static extern int close(int fd);

        [Theory]
        [InlineData("HistSearch")]
        [InlineData("HistValueSearch")]
        [InlineData("CreateBatchCsvHistData")]
        public void SearchesAsynchronouslyWithProgressAndStop(string command)
        {
            // The same setup serves all three commands: all signals and 3-row files for the batch
            // CSV, and a value condition for the value search.
            var f = Folder();
            f.Add(0, 1, 0, T0, 5);
            SearchCondition c = f.Cond();
            c.targetAllSignals = true;
            c.numberOfRows = 3;
            c.valueSearchList = new List<VALUE_SEARCH_CONDITION> { new VALUE_SEARCH_CONDITION
            {
                SignalID = 1, DevAddress = "D100", DataType = Define.DATA_TYPE.WORD, TermID = ValueSearchInfo.CONDITION_OPERATOR.GE, ConditionValue = 40L,
            } };
            // the next list file is a pipe: the server's search waits in it until the test closes its other end
            string pipe = Path.Combine(f.GroupDir, "TalsaroHistory0001.lst");
            // mkfifo creates the named pipe that stalls the server's read of the second list file.
            Process.Start("mkfifo", "\"" + pipe + "\"").WaitForExit();
            HistRemoteAccessor remote = Remote();
            var ends = new List<HistoryAccessor.RESULT_ENUM>();
            var ended = new SemaphoreSlim(0);
            remote.finishSearchCallback = form => { ends.Add(remote.SearchResult); ended.Release(); };
            // Each asynchronous start returns null at once. The result arrives through
            // finishSearchCallback.
            Assert.Null(command == "HistSearch" ? remote.SearchHistSummary(c) : command == "HistValueSearch" ? remote.SearchHistValueSummary(c) : remote.CreateBatchCsvHist(c));
            int writer = -1;
            // A nonblocking write open of a FIFO fails until a reader has it open, so success
            // shows the server is blocked in its read. The retries give up after 200 × 50 ms,
            // about ten seconds.
            for (int i = 0; i < 200 && writer < 0; i++, Thread.Sleep(50)) writer = open(pipe, 1 | 0x800);   // O_WRONLY|O_NONBLOCK: once the server reads
            Assert.True(writer >= 0);
            try
            {
                // the running search's progress, as the watch thread asks for it
                if (command == "HistSearch")
                {
                    var progress = (HistSearchProgressResponse)server.Command().HistSearchProgress(new HistSearchProgressRequest());
                    // While the server is stalled, progress reports status 0 with no summaries.
                    Assert.Equal(new[] { 0, 0, 0 }, new[] { progress.Status, progress.SummaryPos, progress.SummaryCount });
                }
                remote.IsCancel = true;     // the watch thread sends the command's Stop: the caller hears CANCEL
                Assert.True(ended.Wait(5000));
            }
            finally
            {
                // Closing the writer ends the server's blocked read, so the search can finish
                // after the cancel.
                close(writer);
            }
            Assert.False(ended.Wait(2000));  // the server's answer to the cancelled search ends it no second time
            Assert.Equal(new[] { HistoryAccessor.RESULT_ENUM.CANCEL }, ends.ToArray());
            Assert.Equal(HistoryAccessor.RESULT_ENUM.CANCEL, remote.SearchResult);
            // After the cancelled search, the progress command reports status 34.
            Assert.Equal(34, ((HistSearchProgressResponse)server.Command().HistSearchProgress(new HistSearchProgressRequest())).Status);
        }

        [Fact]
        public void ViewSettingFiles()
        {
            // Walks one view setting file for project 7 through save, check, list, read, count,
            // rename and delete, checking the list entry against the local one.
            HistRemoteAccessor remote = Remote();
            HistFileAccessor local = new HistFileAccessor();
            string dir = ViewSettingDefine.GetProjectFolderPath(7, null, null, null), file = Path.Combine(dir, "view1.xml");
            var doc = new XmlDocument();
            doc.LoadXml("<view_setting><engineering_info><project_name>ライン</project_name><project_id>7</project_id>"
                + "<group_name>乾燥</group_name><group_id>3</group_id></engineering_info></view_setting>");
            Assert.True(remote.CanSaveViewSetting(7, file));
            Assert.True(remote.SaveViewSetting(7, file, doc));
            Assert.True(remote.CheckViewSettingFile(file));
            Assert.True(remote.CheckViewSetting(7, null, null, null));
            ViewSettingList item = (ViewSettingList)Assert.Single(remote.GetViewSettingList(false, 7, false, 3, "乾燥", null, null, null));
            var expected = (ViewSettingList)local.GetViewSettingList(false, 7, false, 3, "乾燥", null, null, null)[0];
            // File times are compared at millisecond precision, HH:mm:ss.fff, against the local
            // listing of the same file.
            Assert.Equal(new object[] { "ライン", "乾燥", file, expected.fileTimeGMT.ToString("HH:mm:ss.fff") },
                new object[] { item.projectName, item.groupName, item.filePath, item.fileTimeGMT.ToString("HH:mm:ss.fff") });
            XmlDocument read = null;
            Assert.True(remote.ReadViewSetting(file, ref read));
            Assert.Equal(doc.OuterXml, read.OuterXml);
            Assert.Equal(1, remote.CountViewSettingGroup(dir, 3, "乾燥"));
            string renamed = Path.Combine(dir, "view2.xml");
            Assert.True(remote.RenameViewSetting(file, renamed));
            Assert.False(remote.CheckViewSettingFile(file));
            Assert.True(remote.DeleteViewSetting(renamed));
            Assert.False(remote.CheckViewSetting(7, null, null, null));
            // After the delete, the renamed file can no longer be read.
            Assert.False(remote.ReadViewSetting(renamed, ref read));
        }

        [Fact]
        public void GuardBandFiles()
        {
            // Saves a guard band for project 8, then checks its file, list entry, raw XML and
            // decompressed plot data against the local accessor before deleting it.
            HistRemoteAccessor remote = Remote();
            HistFileAccessor local = new HistFileAccessor();
            string file = Path.Combine(GuardBandDefine.GetProjectFolderPath(8, null), "band.xml");
            var band = new BaseGraphInfo { Cycle = 100, SignalName = "温度", ProjectName = "ライン", GroupName = "乾燥", GroupId = 3, Comment = "上限" };
            // The plot text is stored compressed. Reading back must decompress to the second
            // column of each line: 2, 4, 6.
            band.GraphData.PlotStr = GuardBandDefine.CompressString("1,2\n2,4\n3,6", 0);
            Assert.True(remote.SaveGuardBand(8, file, band.ToXMLString(false)));
            Assert.True(remote.CheckGuardBandFile(file));
            GuardBandList item = (GuardBandList)Assert.Single(remote.GetGuardBandList(false, 8, true, -1, false, true, null));
            var expected = (GuardBandList)local.GetGuardBandList(false, 8, true, -1, false, true, null)[0];
            // Cycle comes back from the list as the string "100".
            Assert.Equal(new[] { "band", "ライン", "乾燥", "100", "上限", file },
                new[] { item.GraphName, item.ProjectName, item.GroupName, item.Cycle, item.Comment, item.FilePath });
            Assert.Equal(expected.DriverComment ?? "", item.DriverComment);
            string xml = null, localXml = null;
            Assert.True(remote.ReadGuardBand(file, ref xml));
            Assert.True(local.ReadGuardBand(file, ref localXml));
            Assert.Equal(localXml, xml);
            Assert.Equal(new List<double> { 2, 4, 6 }, BaseGraphInfo.LoadFromXMLString(GuardBandDefine.DecompressString(xml)).GraphData.PlotData);
            Assert.True(remote.DeleteGuardBand(file));
            Assert.False(remote.CheckGuardBandFile(file));
        }

        [DllImport("libc", SetLastError = true)] static extern int setns(int fd, int nstype);
        [DllImport("libc", SetLastError = true, EntryPoint = "open")] static extern int open(string path, int flags);

        static void Ip(string args)
        {
            // Any non-zero exit fails the test, so a failed namespace or link setup stops the test
            // there.
            using (Process p = Process.Start(new ProcessStartInfo("ip", args) { UseShellExecute = false }))
            {
                p.WaitForExit();
                Assert.Equal(0, p.ExitCode);
            }
        }

        /// <summary>
        /// Discovery runs only inside two network namespaces made here, joined by a veth pair on a /31
        /// link: the client's subnet-directed "broadcast" there is the peer's address, which Linux
        /// delivers to the listener's unicast-bound socket (a real broadcast it would not).
        /// </summary>
        [Fact]
        public void SearchHostFindsTheServerOnTheLink()
        {
            // The tag is the process id modulo 10000, so names stay short and differ between
            // concurrent runs. Process id 123456 gives "3456", "tsA3456" and "vA3456".
            string tag = (Process.GetCurrentProcess().Id % 10000).ToString(), nsA = "tsA" + tag, nsB = "tsB" + tag;
            Ip("netns add " + nsA);
            Ip("netns add " + nsB);
            try
            {
                // The veth pair is created with each end already placed in its namespace.
                Ip(string.Format("link add vA{0} netns {1} type veth peer name vB{0} netns {2}", tag, nsA, nsB));
                Ip(string.Format("-n {0} addr add 10.213.0.0/31 dev vA{1}", nsA, tag));
                Ip(string.Format("-n {0} addr add 10.213.0.1/31 dev vB{1}", nsB, tag));
                Ip(string.Format("-n {0} link set vA{1} up", nsA, tag));
                Ip(string.Format("-n {0} link set vB{1} up", nsB, tag));
                Ip("-n " + nsA + " link set lo up");
                Ip("-n " + nsB + " link set lo up");
                // Only this server runs with discovery turned on.
                using (MgmtServer inB = new MgmtServer(nsB, true))
                {
                    EvreRelTests.SetPort(inB.Port);
                    DataTable table = new DataTable();
                    Exception error = null;
                    // setns changes the namespace of the calling thread only. The client therefore
                    // runs on its own thread in namespace A, and the test thread stays where it
                    // was.
                    Thread client = new Thread(() =>
                    {
                        try
                        {
                            // The descriptor opens namespace A's file under /var/run/netns, and
                            // 0x40000000 is CLONE_NEWNET. SearchHost then runs from inside that
                            // namespace.
                            Assert.Equal(0, setns(open("/var/run/netns/" + nsA, 0), 0x40000000));
                            ((INetworkCommand)new TalsaroCommand()).SearchHost(table);
                        }
                        catch (Exception e)
                        {
                            error = e;
                        }
                    });
                    client.Start();
                    client.Join();
                    // The client thread's failure is rethrown on the test thread so xUnit reports
                    // it.
                    if (error != null) throw error;
                    // Exactly one host must answer: the server at B's address, with this machine's
                    // host name and run status 1.
                    DataRow row = Assert.Single(table.Select());
                    Assert.Equal("10.213.0.1", row["ipaddress"]);
                    Assert.Equal(System.Net.Dns.GetHostName(), row["hostname"]);
                    Assert.Equal(1, row["runstatus"]);
                }
            }
            finally
            {
                // The namespaces are always deleted, which also removes the veth ends inside them.
                Ip("netns del " + nsA);
                Ip("netns del " + nsB);
            }
        }
    }
}
