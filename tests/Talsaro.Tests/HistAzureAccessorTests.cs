/*
 * Compares HistAzureAccessor, which searches through a hosted function over uploaded storage, with
 * HistFileAccessor reading the same local folder, and expects identical answers. Client uploads
 * the folder, registers the home, adds a device whose twin names the host's function URL, and
 * initialises the cloud accessor from that device. The tests cover summary, value and alarm
 * searches, next and previous lookups, long-term trend, batch CSV output and cancelling. Wait
 * polls the result because some cloud searches return before they finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Talsaro.App.Common;
using Talsaro.App.DaldaVik;
using Talsaro.App.HistManager;
using Xunit;

namespace Talsaro.Tests
{
    /// <summary>003's cloud client (HistAzureAccessor) against 009 in the Functions-host stand-in, on a Talsaro home uploaded
    /// from a local folder: its answers are HistFileAccessor's on that folder.</summary>
    [Collection("Hist")]
    public class HistAzureAccessorTests : IClassFixture<AzuriteFixture>, IClassFixture<FuncHost>
    {
        /// <summary>
        /// Folder under which the home is uploaded; InitCloud is given the same path.
        /// </summary>
        const string Home = "plant/line2";
        static readonly DateTime T0 = new DateTime(2024, 3, 1, 8, 0, 0);
        readonly FuncHost host;

        public HistAzureAccessorTests(AzuriteFixture az, FuncHost fh)
        {
            // The host is started against the storage fixture, so it reads the data Client uploads
            // there.
            host = fh.Start(az);
        }

        // The uploaded home, and the client initialised from the device twin whose Function.Url is the stand-in host.
        (HistFolder f, HistAzureAccessor cloud, HistFileAccessor files, ArrayList local) Client()
        {
            var (f, adapter, local) = HistCloudTests.Uploaded(host.Az, Home);
            f.Project.TargetCloud = "azure";
            f.Project.CloudTargetFolder = Home;
            Assert.True(TalsaroRegistInfo.UploadTalsaroRegistInfo(adapter, f.Project, T0));   // as the home is registered
            // The device id is built from the project's ConfId, and its twin carries the upload
            // container's name.
            f.Project.AzureDeviceConnetSetting = host.Az.AddDevice("viewer-" + f.ConfId, host.TwinJson(adapter.ContainerName));
            var cloud = new HistAzureAccessor { projectConfig = f.Project };
            Assert.True(cloud.InitCloud(Home));
            // InitCloud must build the search URL from the host's URL, ending in an empty deviceid
            // parameter.
            Assert.Equal(host.Url + "/api/HistSearchStart?code=key&deviceid=", cloud.CloudConfig.HistSearchUrl);
            return (f, cloud, HistFolder.Accessor(f.Project), local);
        }

        static void Wait(HistoryAccessor accessor)
        {
            // Polls every 100 ms, at most 200 times (about 20 s), while the result is RUN or STOP.
            for (int i = 0; i < 200 && (accessor.SearchResult == HistoryAccessor.RESULT_ENUM.RUN || accessor.SearchResult == HistoryAccessor.RESULT_ENUM.STOP); i++) Thread.Sleep(100);
        }

        [Fact]
        public void SearchesReadsAndMovesAsTheLocalFolder()
        {
            var (f, cloud, files, local) = Client();
            ArrayList summaries = cloud.SearchHistSummary(f.Cond());
            Assert.Equal(HistCloudTests.Text(local), HistCloudTests.Text(summaries));
            // Both lists get the same group config before their data are read, so the two reads
            // differ only in where the data come from.
            foreach (HistoricalSummary s in summaries.Cast<HistoricalSummary>().Concat(local.Cast<HistoricalSummary>())) s.groupConfig = f.Group;
            Assert.Equal(HistCloudTests.Plots(files.GetHistDataList((HistoricalSummary)local[1])), HistCloudTests.Plots(cloud.GetHistDataList((HistoricalSummary)summaries[1])));

            // value conditions of each kind the function turns from JSON back into values by their data type
            foreach (var (signal, type, op, value) in new (int, Define.DATA_TYPE, ValueSearchInfo.CONDITION_OPERATOR, object)[] {
                (1, Define.DATA_TYPE.WORD, ValueSearchInfo.CONDITION_OPERATOR.GE, 60L), (2, Define.DATA_TYPE.FLOAT, ValueSearchInfo.CONDITION_OPERATOR.GE, 1.0),
                (5, Define.DATA_TYPE.BIT, ValueSearchInfo.CONDITION_OPERATOR.RISING, true), (6, Define.DATA_TYPE.STRING, ValueSearchInfo.CONDITION_OPERATOR.CONTAINS, "B3") })
            {
                // Each case puts one condition on signal n at device address D(90+10n), for
                // example signal 2 at D110. The local search must find something so that the
                // comparison is not empty on both sides.
                SearchCondition v = f.Cond();
                v.valueSearchList = new List<VALUE_SEARCH_CONDITION> { new VALUE_SEARCH_CONDITION { SignalID = signal, DevAddress = "D" + (90 + 10 * signal), DataType = type, TermID = op, ConditionValue = value } };
                ArrayList found = files.SearchHistValueSummary(v);
                Assert.NotEmpty(found);
                ArrayList cloudFound = cloud.SearchHistValueSummary(v);
                Assert.Equal(HistCloudTests.Text(found), HistCloudTests.Text(cloudFound));
                // Plot times are compared as well, point for point and in order.
                Assert.Equal(found.Cast<HistoricalValueSummary>().Select(x => x.plotTimeGMT), cloudFound.Cast<HistoricalValueSummary>().Select(x => x.plotTimeGMT));
            }

            SearchCondition a = f.Cond();
            a.alarmCount = 100;
            files.SearchAlarm(a);
            cloud.SearchAlarm(a);
            // Only the cloud search is waited on before its alarm list is read.
            Wait(cloud);
            Assert.Equal(HistoryAccessor.RESULT_ENUM.OK, cloud.SearchResult);
            Func<HistoryAccessor, string> alarms = h => string.Join("\n", h.GetAlarmList().Cast<AlarmInfo>().Select(x => x.DetectTimeGMT.ToString("o") + x.Message.TrimEnd('\0', ' ')));
            Assert.Equal(alarms(files), alarms(cloud));
            Assert.Equal(files.GetChartSupportFlg(), cloud.GetChartSupportFlg());

            var first = (HistoricalSummary)summaries[0];
            var second = (HistoricalSummary)summaries[1];
            Func<HistoricalSummary, string> id = s => s == null ? "none" : s.historicalId + "/" + s.histIndex + "/" + s.saveBeginTimeGMT.ToString("o");
            Assert.Equal((true, false), (cloud.IsExistNextData(first, true), cloud.IsExistNextData(first, false)));   // none before the first: "not found"
            Assert.Equal(id(files.GetNextDataSummary((HistoricalSummary)local[0], true)), id(cloud.GetNextDataSummary(first, true)));
            Assert.Equal(id(files.GetNextDataSummary((HistoricalSummary)local[1], false)), id(cloud.GetNextDataSummary(second, false)));
            Assert.Equal(id(files.GetNextDataSummary((HistoricalSummary)local[1], true)), id(cloud.GetNextDataSummary(second, true)));
            foreach (DateTime at in new[] { T0.AddSeconds(2), T0.AddSeconds(7), T0.AddSeconds(12) })
            {
                // The local lookup needs the data root; the cloud lookup is given an empty string.
                Assert.Equal(id(files.FindHistoricalSummary(f.Group, at, f.DataRoot)), id(cloud.FindHistoricalSummary(f.Group, at, "")));
                Assert.Equal(id(files.FindHistoricalPrevSummary(f.Group, at)), id(cloud.FindHistoricalPrevSummary(f.Group, at)));
                Assert.Equal(id(files.FindHistoricalNextSummary(f.Group, at)), id(cloud.FindHistoricalNextSummary(f.Group, at)));
            }
            // The summary found through the cloud carries the group name.
            Assert.Equal("grp", cloud.FindHistoricalNextSummary(f.Group, T0.AddSeconds(12)).groupName);
        }

        [Fact]
        public void LongTermTrendAndBatchCsvAsTheLocalFolder()
        {
            HistFolder.StartHost();
            var (f, cloud, files, local) = Client();
            SearchCondition t = f.Cond();
            t.isAllPeriod = false;
            t.searchBeginTimeLocal = T0.AddSeconds(-3).ToLocalTime();
            t.searchEndTimeLocal = T0.AddSeconds(30).ToLocalTime();
            // the plots travel as GraphPlotInfo CSV lines, where an empty value comes back as 0
            var sent = new ArrayList();
            // Local plots pass through the GraphPlotInfo CSV format first, so that both sides lose
            // the same information.
            foreach (GraphPlotInfo p in files.GetLongTermHist(t))
            {
                var q = new GraphPlotInfo();
                q.convertCSVStringToGraphPlotInfo(p.convertGraphPlotInfoToCSVString(p), ref q);
                sent.Add(q);
            }
            Assert.Equal(HistCloudTests.Plots(sent), HistCloudTests.Plots(cloud.GetLongTermHist(t)));

            SearchCondition c = f.Cond();
            c.outputInterval = 2000;
            // targetAllSignals puts every signal into the batch output.
            c.targetAllSignals = true;
            string localDir = TalsaroXmlTests.TempFile("local"), cloudDir = TalsaroXmlTests.TempFile("cloud");
            Directory.CreateDirectory(localDir);
            files.GetBatchCsvHistData(files.CreateBatchCsvHist(c), localDir);
            ArrayList csv = cloud.CreateBatchCsvHist(c);
            Assert.Equal(HistoryAccessor.RESULT_ENUM.OK, cloud.SearchResult);
            cloud.GetBatchCsvHistData(csv, cloudDir);
            Assert.Equal(HistoryAccessor.RESULT_ENUM.OK, cloud.SearchResult);
            string[] names = Directory.GetFiles(localDir).Select(Path.GetFileName).ToArray();
            Assert.NotEmpty(names);
            // Both runs must write the same file names, in the same order, with identical bytes.
            Assert.Equal(names, Directory.GetFiles(cloudDir).Select(Path.GetFileName).ToArray());
            foreach (string name in names)
            {
                Assert.Equal(File.ReadAllBytes(Path.Combine(localDir, name)), File.ReadAllBytes(Path.Combine(cloudDir, name)));
            }
        }
    
        [Fact]
        public void CancelTerminatesTheCloudSearch()
        {
            using (var silent = new SilentStorage())
            {
                // Config is built by the host for Home on the SilentStorage connection string
                // rather than through InitCloud.
                var cloud = new HistAzureAccessor { CloudConfig = host.Config("c", Home, silent.ConnectionString) };
                var ended = new ManualResetEventSlim();
                bool canceled = false;
                cloud.histSearchEndCallback = e => { canceled = e.IsCanceled; ended.Set(); };
                Assert.Null(cloud.SearchHistSummary(new SearchCondition { isAllPeriod = true }));     // runs on with the callback
                Thread.Sleep(2000);
                // Cancelling while the search runs must end it through the end callback with
                // IsCanceled set and the result at CANCEL.
                cloud.IsCancel = true;
                Assert.True(ended.Wait(10000));
                Assert.True(canceled);
                Assert.Equal(HistoryAccessor.RESULT_ENUM.CANCEL, cloud.SearchResult);
                // the orchestration was terminated: the search's call returns and the search stops
                for (int i = 0; i < 100 && cloud.SearchResult == HistoryAccessor.RESULT_ENUM.CANCEL; i++) Thread.Sleep(100);
                // After the terminated orchestration returns, the result settles at STOP.
                Assert.Equal(HistoryAccessor.RESULT_ENUM.STOP, cloud.SearchResult);
            }
        }
    }
}
