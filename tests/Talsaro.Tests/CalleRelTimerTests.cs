/*
 * Tests the timer functions run inside the FuncHost fixture. Each test first writes a device-twin
 * JSON file into the host's hub folder so the timer can find its storage. It then fires the timer
 * with an admin POST and polls storage until the timer's effect appears, because the POST returns
 * before the timer finishes. AutoDeleted prepares a home for the two auto-delete tests and returns
 * the history ids that survive. The table test instead starts its own Azurite table process with a
 * shifted clock and checks which rows the table timer removes.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using Talsaro.App.DaldaVik;
using Talsaro.App.HistManager;
using Xunit;

namespace Talsaro.Tests
{
    /// <summary>009's timer functions, fired through the Functions-host stand-in (POST /admin/functions/{name}); they find
    /// their storage through the device twins of the host's IoT Hub stand-in.</summary>
    [Collection("Hist")]
    public class CalleRelTimerTests : IClassFixture<AzuriteFixture>, IClassFixture<FuncHost>
    {
        /// <summary>
        /// Taken once for the whole class, so every test measures "two hours ago" and "ten minutes
        /// ago" from the same instant.
        /// </summary>
        static readonly DateTime Now = DateTime.Now.ToUniversalTime();
        readonly FuncHost host;

        public CalleRelTimerTests(AzuriteFixture az, FuncHost fh)
        {
            // xUnit builds a new instance for each test, so Start runs before every test with the
            // shared Azurite fixture.
            host = fh.Start(az);
        }

        /// <summary>
        /// A 202 Accepted only shows that the host took the request, not that the timer has
        /// finished, so callers poll for its effects afterwards.
        /// </summary>
        void Fire(string timer)
        {
            using (var http = new HttpClient())
            {
                // Blocks on Result, so Fire returns only after the host has answered.
                Assert.Equal(HttpStatusCode.Accepted, http.PostAsync(host.Url + "/admin/functions/" + timer, new StringContent("")).Result.StatusCode);
            }
        }

        /// <summary>
        /// Writes &lt;device&gt;.json with the twin's desired "talsaro" property taken from
        /// host.TwinJson; a null connectionString is passed on to TwinJson unchanged. The device id
        /// is pasted into the JSON unescaped, so it must not contain quotes.
        /// </summary>
        void Twin(string device, string container, string connectionString = null)
        {
            File.WriteAllText(Path.Combine(host.HubDir, device + ".json"),
                "{\"deviceId\":\"" + device + "\",\"properties\":{\"desired\":{\"talsaro\":" + host.TwinJson(container, connectionString) + "}}}");
        }

        // A home uploaded from a local folder (histories 1 and 2 of 2024, 3 ended two hours ago, 4 ten minutes ago), registered
        // for automatic deletion in the given mode, with a device twin naming its storage; the timer has run once.
        (AbsCloudStorageAdapter adapter, TalsaroRegistInfo info, int[] left) AutoDeleted(string home, int mode, Action<AbsCloudStorageAdapter, string> more = null)
        {
            // Uploaded returns the local folder, the cloud adapter and a local value that is not
            // used here.
            var (f, adapter, local) = HistCloudTests.Uploaded(host.Az, home);
            // Now cut to whole seconds, for example 10:15:30.742 becomes 10:15:30. The same s
            // stamps the registration below.
            DateTime s = new DateTime(Now.Year, Now.Month, Now.Day, Now.Hour, Now.Minute, Now.Second);
            // Adds the third and fourth histories locally, ending two hours and ten minutes before
            // s.
            f.Add(2, 3, 0, s.AddHours(-2), 5);
            f.Add(3, 4, 0, s.AddMinutes(-10), 5);
            // GetRange(2, 2) takes entries 2 and 3 of the search result, the two histories just
            // added, and uploads them; the upload must report one OK for each.
            ArrayList all = HistFolder.Accessor(f.Project).SearchHistSummary(f.Cond());
            Assert.Equal(new[] { HistoryAccessor.RESULT_ENUM.OK, HistoryAccessor.RESULT_ENUM.OK }, new HistoryCloudUpload(adapter, home, all.GetRange(2, 2)).Execute());
            // The storage path of the history group under the home's data path; the optional
            // callback receives it so it can put extra blobs beside the histories.
            string group = CloudDefine.GetHistDataPath(home + CloudDefine.TalsaroDataPath, 1, 1, 1, 1);
            more?.Invoke(adapter, group);
            f.Project.CloudTargetFolder = home;
            // Keep-days 1 and a storage limit of 0 cover both modes; only the chosen mode decides
            // what the timer deletes.
            f.Project.CloudAutoDeleteMode = mode;
            f.Project.CloudAutoDeleteKeepDays = 1;
            f.Project.CloudAutoDeleteStorageSize = 0;
            Assert.True(TalsaroRegistInfo.UploadTalsaroRegistInfo(adapter, f.Project, s));
            // The container name serves as both the device id and the container the twin points
            // to.
            Twin(adapter.ContainerName, adapter.ContainerName);

            Fire("TimerAutoDeleteStart");
            TalsaroRegistInfo info = null;
            // Polls up to 120 times every 500 ms, about a minute, until the registration shows an
            // auto-delete time. A read that throws ApplicationException is simply retried.
            for (int i = 0; i < 120 && (info?.LastAutoDeleteDateTime ?? DateTime.MinValue) == DateTime.MinValue; i++)
            {
                Thread.Sleep(500);
                try { info = TalsaroRegistInfo.ReadTalsaroRegistInfo(adapter, home); } catch (ApplicationException) { }   // (while it is rewritten)
            }
            Assert.NotEqual(DateTime.MinValue, info.LastAutoDeleteDateTime);
            // The cloud accessor needs the project config and the home's data path to list what
            // remains after the timer has run.
            var cloud = new HistFileCloudAccessor(adapter, home) { projectConfig = f.Project };
            SearchCondition c = f.Cond();
            c.searchTargetPath = home + CloudDefine.TalsaroDataPath;
            return (adapter, info, cloud.SearchHistSummary(c).Cast<HistoricalSummary>().Select(x => x.historicalId).ToArray());
        }

        [Fact]
        public void AutoDeleteKeepsTheDaysOfItsSetting()
        {
            var (adapter, info, left) = AutoDeleted("plant/keep", (int)TalsaroRegistInfo.EnumAutoDeleteMode.KeepDays);
            // Histories 1 and 2, dated 2024, are older than the one kept day; 3 and 4 ended within
            // it.
            Assert.Equal(new[] { 3, 4 }, left);                       // one day kept
            Assert.Equal(0, info.TotalFileSize);                       // MB left
        }

        [Fact]
        public void AutoDeleteFreesStorageButNotTheLastHour()
        {
            // a history file with no row in the list is counted but can't be picked: the search for files to delete still ends
            string stray = null;
            // The stray blob holds 100 bytes. stray is assigned inside the callback, which runs
            // before the timer fires.
            var (adapter, info, left) = AutoDeleted("plant/size", (int)TalsaroRegistInfo.EnumAutoDeleteMode.StorageSize,
                (a, group) => a.UploadStream(new MemoryStream(new byte[100]), stray = group + "/Y2024/M03/D01/HistoryId0000000009.000000.bin"));
            // With a 0 GB limit, history 3 (two hours old) goes too; only the ten-minute-old
            // history 4 remains.
            Assert.Equal(new[] { 4 }, left);                           // a limit of 0 GB, but nothing newer than an hour ago
            // The stray file has no row in the history list, so the timer counts it but cannot
            // delete it.
            Assert.True(adapter.ExistsPath(stray));
        }

        [Fact]
        public void TableDeleteRemovesTheOldRowsOfTheThreeTables()
        {
            // Table storage whose clock runs ten minutes behind: every row it stores was written ten minutes ago.
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "table-past-" + Guid.NewGuid().ToString("N"))).FullName;
            // Script preloaded with node -r. It replaces the global Date so that Date.now() and
            // new Date() without arguments return a time 600000 ms (ten minutes) earlier; a Date
            // built from explicit arguments is unchanged.
            string past = Path.Combine(dir, "past.js");
            File.WriteAllText(past, "const R = Date; global.Date = class extends R { constructor(...a) { if (a.length) super(...a); else super(R.now() - 600000); } static now() { return R.now() - 600000; } };");
            int port = FuncHost.FreePort();
            string azurite = Path.Combine(FuncHost.RepoRoot(), "node_modules", "azurite", "dist", "src", "table", "main.js");
            // Runs Azurite's table service on the free port, storing its data in the temporary
            // folder, with the clock-shifting script loaded first.
            var psi = new ProcessStartInfo("node", $"-r \"{past}\" \"{azurite}\" --tablePort {port} --location \"{dir}\" --disableTelemetry --skipApiVersionCheck")
            { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process table = Process.Start(psi))
            {
                try
                {
                    string line;
                    // Reads stdout until the startup line. If the process exits first, line ends
                    // up null and the next assert fails.
                    while ((line = table.StandardOutput.ReadLine()) != null && !line.Contains("successfully started")) { }
                    Assert.NotNull(line);
                    // Replaces only the TableEndpoint, so blobs still go to the shared fixture
                    // while tables go to the shifted process.
                    string conn = Regex.Replace(host.Az.ConnectionString, "TableEndpoint=[^;]*", $"TableEndpoint=http://127.0.0.1:{port}/devstoreaccount1");
                    // the only device: the timer takes one storage account per account name, and Azurite's are all devstoreaccount1
                    foreach (string twin in Directory.GetFiles(host.HubDir)) File.Delete(twin);
                    // A fresh container and the rewritten connection string; this twin is the only
                    // file left in the hub folder.
                    Twin("tables", host.Az.NewContainer(), conn);

                    AbsCloudTableAdapter tables = CloudStorageAdpterFactory.CreateTableInstance(CloudDefine.EnumAdpterType.Azure);
                    Assert.True(tables.InitAdapter(conn));
                    // SEND_EVENT_TO_CORE is created as well, so the test can check that the timer
                    // leaves that table alone.
                    foreach (string name in new[] { CloudDefine.WINDOW_MONITOR_TABLE, CloudDefine.REALTIME_TREND_DATA_TABLE, CloudDefine.ALARM_EVENT_DATA_TABLE, CloudDefine.SEND_EVENT_TO_CORE_TABLE })
                    {
                        Assert.True(tables.CreateTableIfNotExists(name));
                    }
                    tables.AddEntity(new RealtimeTrendData { PartitionKey = "p", RowKey = "trend", CollectTime = DateTime.UtcNow });
                    tables.AddEntity(new AlarmEventData { PartitionKey = "p", RowKey = "alarm" });
                    tables.AddEntity(new SendEventToCore { PartitionKey = "p", RowKey = "event" });
                    // LastAccess two minutes in the past for "left" and one minute ahead for
                    // "open"; the assertions expect only "open" to survive.
                    tables.AddEntity(new DspWindowMonitor { PartitionKey = "p", RowKey = "left", LastAccess = DateTime.UtcNow.AddMinutes(-2) });
                    tables.AddEntity(new DspWindowMonitor { PartitionKey = "p", RowKey = "open", LastAccess = DateTime.UtcNow.AddMinutes(1) });

                    Fire("TimerTableDeleteStart");
                    // Waits up to a minute for the alarm table to empty, then one second more so
                    // the other tables can be cleared too.
                    for (int i = 0; i < 120 && tables.QueryData<AlarmEventData>("PartitionKey eq 'p'").Count != 0; i++) Thread.Sleep(500);
                    Thread.Sleep(1000);
                    Assert.Empty(tables.QueryData<RealtimeTrendData>("PartitionKey eq 'p'"));
                    Assert.Empty(tables.QueryData<AlarmEventData>("PartitionKey eq 'p'"));
                    Assert.Equal("open", tables.QueryData<DspWindowMonitor>("PartitionKey eq 'p'").Single().RowKey);   // seen in the last minute
                    Assert.Single(tables.QueryData<SendEventToCore>("PartitionKey eq 'p'"));                          // not one of the three
                }
                finally
                {
                    // Kills the node process in finally, so it ends even when an assertion fails.
                    table.Kill();
                }
            }
        }
    }
}
