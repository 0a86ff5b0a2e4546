/*
 * Tests CloudAPIClient and HistAzureAccessor against the Functions host fixture. Request fills in
 * the storage fields every request needs, defaulting to the Azurite connection. A direct call
 * reads a setting id from an ini file placed in storage. A durable call reports progress and can
 * be cancelled while its storage never answers. A search against a missing container comes back as
 * a CloudStatusErrorException through the accessor's callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Talsaro.App.Common;
using Talsaro.App.DaldaVik;
using Talsaro.App.HistManager;
using Xunit;

namespace Talsaro.Tests
{
    /// <summary>008's CloudAPIClient (and the client's status error) against 009 in the Functions-host stand-in.</summary>
    [Collection("Azurite")]
    public class CloudAPIClientTests : IClassFixture<FuncHost>
    {
        readonly FuncHost host;

        public CloudAPIClientTests(AzuriteFixture az, FuncHost fh)
        {
            host = fh.Start(az);
        }

        /// <summary>
        /// Returns the same request object, so it can be built inline; a null connectionString
        /// falls back to the fixture's.
        /// </summary>
        T Request<T>(T r, string container, string connectionString = null) where T : AzureRequestBase
        {
            r.AzureStrageConnectString = connectionString ?? host.Az.ConnectionString;
            r.AzureStrageContainerName = container;
            r.AzureTalsaroHome = "home";
            return r;
        }

        [Fact]
        public void DirectAndDurableCallsCanConnectAndCancel()
        {
            string container = host.Az.NewContainer();
            // The section name CURRNET_PROJECT is spelled as the reader expects; id 7 comes back
            // as SettingID below, with status 0.
            using (var ini = new MemoryStream(Encoding.ASCII.GetBytes("[CURRNET_PROJECT]\r\nid=7\r\n")))
            {
                host.Az.Open(container).UploadStream(ini, "home" + CloudDefine.TalsaroConfMngPath + "/CurrentProject.ini");
            }
            CloudConfig config = host.Config(container, "home");
            var api = new CloudAPIClient();
            GetSettingIdResponse direct = api.CallCloudFunc<GetSettingIdResponse>(config.GetSettingIdUrl, Request(new GetSettingIdRequest(), container));
            Assert.Equal((0, 7), (direct.Status, direct.SettingID));

            var progress = new List<int>();
            // Each progress value the client reports is recorded, so the test can check their
            // order.
            api.OnChangeProgerss = progress.Add;
            HistSearchResponse durable = api.CallCloudDurableFunc<HistSearchResponse>(config.HistSearchUrl, Request(new HistSearchRequest { IsAllPeriod = true }, container));
            Assert.Empty(durable.SummaryList);                  // a home without history
            Assert.Equal(new[] { 0 }, progress);                // no orchestrator sets a custom status

            Assert.True(api.CanConnect(host.Url));
            // Nothing listens on a port just reported free, so CanConnect must return false.
            Assert.False(api.CanConnect("http://127.0.0.1:" + FuncHost.FreePort() + "/"));

            // storage that never answers keeps the orchestration running until the client terminates it
            using (var silent = new SilentStorage())
            {
                // Runs the call on a separate task, so the test thread can cancel it while it
                // blocks.
                Task<HistSearchResponse> run = Task.Run(() => api.CallCloudDurableFunc<HistSearchResponse>(config.HistSearchUrl, Request(new HistSearchRequest(), container, silent.ConnectionString)));
                Thread.Sleep(2500);
                Assert.False(run.IsCompleted);
                api.CancelCloudDurableFunc();
                // Cancelling must end the call within 10 seconds.
                Assert.True(run.Wait(10000));
                Assert.Null(run.Result);                        // the status URL answered Terminated
            }
        }

        [Fact]
        public void FailingStatusGivesCloudStatusErrorException()
        {
            var accessor = new HistAzureAccessor { CloudConfig = host.Config("no-such-container", "home") };
            var errors = new List<Exception>();
            // Errors arrive through the callback instead of being thrown, so the search itself
            // returns normally.
            accessor.onExceptionCallback = errors.Add;
            Assert.Empty(accessor.SearchHistSummary(new SearchCondition { isAllPeriod = true }));
            Assert.Equal(HistoryAccessor.RESULT_ENUM.NG, accessor.SearchResult);
            var e = Assert.IsType<CloudStatusErrorException>(Assert.Single(errors));
            // Status 1 and the command name "HistSearch" come from the failing status answer.
            Assert.Equal((1, "HistSearch"), (e.Status, e.CommandName));
            Assert.Equal("クラウドとの通信でエラーが発生しました。検索条件を絞り込んで再度検索してください。", e.Message);
        }
    }
}
