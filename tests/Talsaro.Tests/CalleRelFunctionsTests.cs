/*
 * Calls the HTTP functions through the FuncHost started on this class's AzuriteFixture, and
 * compares the results with data built locally. Call posts a request body; for a durable function
 * it follows the Location header until the run is Completed, then deserialises that run's output.
 * The tests cover history search, setting id and project-config filtering, and the status each
 * function gives for a body that is not JSON. They also cover 5 MiB round trips through
 * GetHistData and GetBatchCsvHistData, and LogCloudWriter.Terminate in a fresh AppDomain.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Xml;
using Talsaro.App.Common;
using Talsaro.App.DaldaVik;
using Xunit;

namespace Talsaro.Tests
{
    /// <summary>009's HTTP functions called through the Functions-host stand-in on a Talsaro home uploaded from a local folder.</summary>
    [Collection("Hist")]
    public class CalleRelFunctionsTests : IClassFixture<AzuriteFixture>, IClassFixture<FuncHost>
    {
        /// <summary>
        /// This is the home that HistCloudTests.Uploaded fills and that every request names in
        /// AzureTalsaroHome.
        /// </summary>
        const string Home = "plant/line1";
        readonly FuncHost host;

        public CalleRelFunctionsTests(AzuriteFixture az, FuncHost fh)
        {
            // The host returned by Start keeps the fixture; tests reach the storage through
            // host.Az.
            host = fh.Start(az);
        }

        // POSTs the request as the client serializes it (a string as it is); a durable starter answers 202, and its Location
        // answers 202 until the orchestration's output is there.
        static T Call<T>(HttpClient http, string url, object request, bool durable)
        {
            // A string is sent as it is and anything else is JSON-serialised, so "not json"
            // reaches the function unchanged.
            HttpResponseMessage r = http.PostAsync(url, new StringContent(request as string ?? JsonSerializer.Serialize(request), Encoding.UTF8, "application/json")).Result;
            Assert.Equal(durable ? HttpStatusCode.Accepted : HttpStatusCode.OK, r.StatusCode);
            // The loop runs only for a durable call, polling the Location from the first 202 every
            // 100 ms; a plain call skips it and reads the first response's body.
            for (Uri status = r.Headers.Location; durable; Thread.Sleep(100))
            {
                r = http.GetAsync(status).Result;
                JsonElement s = JsonDocument.Parse(r.Content.ReadAsStringAsync().Result).RootElement;
                // On each poll the status code must match runtimeStatus: 200 only when it is
                // Completed, 202 before that.
                Assert.Equal(s.GetProperty("runtimeStatus").GetString() == "Completed" ? HttpStatusCode.OK : HttpStatusCode.Accepted, r.StatusCode);
                if (r.StatusCode == HttpStatusCode.OK) return JsonSerializer.Deserialize<T>(s.GetProperty("output").GetRawText());
            }
            return JsonSerializer.Deserialize<T>(r.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void DurableSearchSettingIdProjectConfigAndUnreadableBodies()
        {
            // Uploaded gives the upload's file info, an adapter on its container, and the local
            // summaries used as expected values.
            var (f, adapter, local) = HistCloudTests.Uploaded(host.Az, Home);
            CloudConfig config = host.Config(adapter.ContainerName, Home);
            // A local function fills in the three storage fields that every request carries.
            T Request<T>(T r) where T : AzureRequestBase
            {
                r.AzureStrageConnectString = host.Az.ConnectionString;
                r.AzureStrageContainerName = adapter.ContainerName;
                r.AzureTalsaroHome = Home;
                return r;
            }
            using (var http = new HttpClient())
            {
                // This searches the whole period for project, server, driver and group 1.
                var found = Call<HistSearchResponse>(http, config.HistSearchUrl, Request(new HistSearchRequest { ProjectId = 1, ServerId = 1, DriverId = 1, GroupId = 1, IsAllPeriod = true }), true);
                Assert.Equal(0, found.Status);
                // Ids and end times must match the local summaries one for one, in the same order.
                Assert.Equal(local.Cast<App.HistManager.HistoricalSummary>().Select(s => (s.historicalId, s.saveEndTimeGMT)), found.SummaryList.Select(s => (s.HistoricalId, s.SaveEndTimeGMT)));

                var id = Call<GetSettingIdResponse>(http, config.GetSettingIdUrl, Request(new GetSettingIdRequest()), false);
                // Without a setting id, GetSettingId returns the uploaded configuration's id.
                Assert.Equal((0, f.ConfId), (id.Status, id.SettingID));

                // the current project (no setting id) cut to server 1 / driver 1 / group 1, with signals and groups
                XmlDocument xml = ProjectConfig(http, config, Request(new GetProjectConfigRequest { ResponseType = ResponseTypeEnum.Signal | ResponseTypeEnum.Group, ServerId = "1", DriverId = "1", GroupId = "1" }), 0);
                // The signal names must come back in this order.
                Assert.Equal(new[] { "temp", "press", "run", "code" }, xml.SelectNodes("project/servers/server/drivers/driver/signals/signal").Cast<XmlElement>().Select(e => e["name"].InnerText));
                Assert.Single(xml.SelectNodes("project/servers/server/drivers/driver/groups/group"));
                // With an explicit setting id and only Alarm requested, the XML holds no signals
                // or groups element.
                xml = ProjectConfig(http, config, Request(new GetProjectConfigRequest { SettingId = f.ConfId.ToString(), ResponseType = ResponseTypeEnum.Alarm }), 0);
                Assert.Empty(xml.SelectNodes("//signals"));
                Assert.Empty(xml.SelectNodes("//groups"));
                // Driver 9 under server 1 gives status 34, so ProjectConfig leaves the document
                // empty.
                ProjectConfig(http, config, Request(new GetProjectConfigRequest { ResponseType = ResponseTypeEnum.All, ServerId = "1", DriverId = "9" }), 34);

                // Each function gets the same non-JSON body. All answer 14 except AlarmSearch,
                // which answers 1.
                foreach (var (url, durable, status) in new[] { (config.HistSearchUrl, true, 14), (config.HistValueSearchUrl, true, 14), (config.AlarmSearchUrl, true, 1),
                    (config.GetLongTermHistDataUrl, true, 14), (config.CreateBatchCsvHistDataUrl, true, 14), (config.GetBatchCsvHistDataUrl, false, 14), (config.GetHistDataUrl, false, 14),
                    (config.GetSettingIdUrl, false, 14), (config.GetProjectConfigUrl, false, 14), (config.GetSummaryDetectGMTUrl, false, 14), (config.GetSummaryNextDataUrl, false, 14) })
                {
                    // The property is matched ignoring case, so a response may name it Status or
                    // status.
                    Assert.Equal(status, Call<JsonElement>(http, url, "not json", durable).EnumerateObject().Single(p => p.Name.ToLower() == "status").Value.GetInt32());
                }
            }
        }

        [Fact]
        public void LargeFilesComeBackWhole()
        {
            // larger than the one buffer that a single Read of the storage's stream gives (4 MiB)
            string container = host.Az.NewContainer();
            AbsCloudStorageAdapter adapter = host.Az.Open(container);
            // 5 << 20 is 5,242,880 bytes, above 4 MiB; the seeded Random gives the same data on
            // every run.
            var data = new byte[5 << 20];
            new Random(1).NextBytes(data);
            string bin = "home/TalsaroData/HistoryId0000000001.000000.bin", csv = "home" + CloudDefine.CsvTempPathBase + "/1/a.csv";
            adapter.UploadStream(new MemoryStream(data), bin);
            adapter.UploadStream(new MemoryStream(data), csv);
            CloudConfig config = host.Config(container, "home");
            var api = new CloudAPIClient();
            // Both responses carry the file as Base64 text of deflated bytes; this undoes both
            // steps to compare with the original.
            Func<string, byte[]> decompress = b64 => DeflateComp.Decompress(Convert.FromBase64String(b64)).ToArray();

            var hist = api.CallCloudFunc<GetHistDataResponse>(config.GetHistDataUrl, new GetHistDataRequest
                { AzureStrageConnectString = host.Az.ConnectionString, AzureStrageContainerName = container, AzureTalsaroHome = "home", SaveFilePath = bin });
            Assert.Equal(data, decompress(hist.SaveDataString));
            var batch = api.CallCloudFunc<GetBatchCsvHistDataResponse>(config.GetBatchCsvHistDataUrl, new GetBatchCsvHistDataRequest
                { AzureStrageConnectString = host.Az.ConnectionString, AzureStrageContainerName = container, AzureTalsaroHome = "home", CsvFilePath = csv });
            Assert.Equal(data, decompress(batch.CsvDataString));
            Assert.False(adapter.ExistsPath(csv));
            Assert.False(adapter.ExistsPath(adapter.GetDirectoryName(csv)));   // handed out: the file and its emptied folder go
        }

        [Fact]
        public void CloudLogTerminateWithoutInitialize()
        {
            // Program.Main's finally, when LogCloudWriter.Initialize failed: in a fresh AppDomain the log was never initialised
            AppDomain domain = AppDomain.CreateDomain("log", null, AppDomain.CurrentDomain.SetupInformation);
            // Terminate runs in a domain where Initialize never ran; the test passes when no
            // exception comes out of DoCallBack.
            try
            {
                domain.DoCallBack(Talsaro.Utility.Log.LogCloudWriter.Terminate);
            }
            finally
            {
                // The domain is unloaded in finally, so it goes even when the callback throws.
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// Checks the response status first; only for status 0 does it decode the Base64, inflate,
        /// and parse the UTF-8 XML, otherwise it returns an empty document.
        /// </summary>
        static XmlDocument ProjectConfig(HttpClient http, CloudConfig config, GetProjectConfigRequest request, int status)
        {
            var r = Call<GetProjectConfigResponse>(http, config.GetProjectConfigUrl, request, false);
            Assert.Equal(status, r.Status);
            var xml = new XmlDocument();
            if (status == 0)
            {
                using (MemoryStream s = DeflateComp.Decompress(Convert.FromBase64String(r.ProjectConfigString)))
                {
                    xml.LoadXml(Encoding.UTF8.GetString(s.ToArray()));
                }
            }
            return xml;
        }
    }
}
