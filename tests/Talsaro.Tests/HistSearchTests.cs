/*
 * Covers which accessor each terminal type gets, and how HistFileAccessor searches summaries. The
 * first test clears the static accessor instances and resets the terminal type, both at the start
 * and in finally, because every test in the run shares them. The search tests filter three
 * histories by lot and by period, and apply the summary count limit. They also show that setting
 * finishSearchCallback runs the search on its own thread, after which GetHistSummaryList gives the
 * results.
 */
using System;
using System.Collections;
using System.Threading;
using Talsaro.App.Common;
using Talsaro.App.HistManager;
using Xunit;

namespace Talsaro.Tests
{
    [Collection("Hist")]
    public class HistSearchTests
    {
        static readonly DateTime T0 = new DateTime(2024, 3, 1, 8, 0, 0);

        [Fact]
        public void AccessorForTheTerminalIsTheLocalFileAccessor()
        {
            var pc = new ProjectConfig();
            try
            {
                // With both statics cleared, GetInstance builds new accessors rather than
                // returning ones that other tests left.
                HistoryAccessor.accessorInstance = HistoryAccessor.backupAccessorInstance = null;
                Define.SYSTEM_TERMINAL_TYPE = Define.TerminalType.SERVER_SETTING;
                HistoryAccessor server = HistoryAccessor.GetInstance(pc);
                Assert.IsType<HistFileAccessor>(server);
                // Called with no project, GetInstance returns the accessor that was already built.
                Assert.Same(server, HistoryAccessor.GetInstance(null, false));
                HistoryAccessor.SetNewInstance(pc, true);   // a server terminal keeps its accessor
                Assert.Same(server, HistoryAccessor.GetInstance(pc));

                Define.SYSTEM_TERMINAL_TYPE = Define.TerminalType.REMOTE_TERMINAL;
                // The backup accessor (true) is a separate object from the main one.
                HistoryAccessor backup = HistoryAccessor.GetInstance(pc, true);
                Assert.IsType<HistFileAccessor>(backup);
                Assert.NotSame(server, backup);
                // On a remote terminal SetNewInstance replaces the main accessor, and the new
                // accessor holds the project it was given.
                HistoryAccessor.SetNewInstance(pc, true);
                Assert.NotSame(server, HistoryAccessor.GetInstance(pc));
                Assert.Same(pc, HistoryAccessor.GetInstance(pc).projectConfig);

                Define.SYSTEM_TERMINAL_TYPE = Define.TerminalType.MONITOR;   // a monitor client asks the server, except for backups
                Assert.IsType<HistRemoteAccessor>(AccessorFactory.CreateInstance());
                Assert.IsType<HistFileAccessor>(AccessorFactory.CreateInstance(true));
            }
            finally
            {
                Define.SYSTEM_TERMINAL_TYPE = Define.TerminalType.SERVER_SETTING;
                HistoryAccessor.accessorInstance = HistoryAccessor.backupAccessorInstance = null;
            }
        }

        [Fact]
        public void SearchesSummariesByGroupPeriodAndLot()
        {
            var f = new HistFolder();
            f.Add(0, 1, 0, T0, 5, "LOT1");
            f.Add(1, 2, 0, T0.AddHours(1), 5, "LOT2", "B");
            f.Add(2, 3, 0, T0.AddDays(1), 5, "LOT1");
            HistFileAccessor acc = HistFolder.Accessor(f.Project);

            SearchCondition cond = f.Cond();
            ArrayList all = acc.SearchHistSummary(cond);
            Assert.Equal(new[] { 1, 2, 3 }, Ids(all));
            var first = (HistoricalSummary)all[0];
            Assert.Equal("line/srv/drv/grp", string.Join("/", first.projectName, first.serverName, first.driverName, first.groupName));
            Assert.Equal(f.ConfId, first.confFileId);
            Assert.EndsWith("HistoryId0000000001.000000.bin", first.saveFilePath);

            // The lot match ignores case: "lot1" finds histories 1 and 3, which were saved as
            // LOT1.
            cond.lotNumber = "lot1";
            Assert.Equal(new[] { 1, 3 }, Ids(acc.SearchHistSummary(cond)));
            cond.lotNumber = null;
            cond.isAllPeriod = false;
            // The period from 30 minutes to 2 hours after T0 holds only history 2, which begins
            // one hour after T0.
            cond.searchBeginTimeLocal = T0.AddMinutes(30).ToLocalTime();
            cond.searchEndTimeLocal = T0.AddHours(2).ToLocalTime();
            Assert.Equal(new[] { 2 }, Ids(acc.SearchHistSummary(cond)));

            // with a finish callback the search runs on its own thread and is fetched afterwards
            var done = new ManualResetEventSlim();
            acc.finishSearchCallback = form => done.Set();
            // The wait allows up to ten seconds for the callback before the test fails.
            Assert.Null(acc.SearchHistSummary(f.Cond()));
            Assert.True(done.Wait(10000));
            Assert.Equal(HistoryAccessor.RESULT_ENUM.OK, acc.SearchResult);
            Assert.Equal(3, acc.GetHistSummaryList().Count);
        }

        [Fact]
        public void SearchOverTheSummaryLimitAnswersNg()
        {
            var f = new HistFolder();
            for (int i = 0; i < 3; i++) f.Add(i, i + 1, 0, T0.AddHours(i), 2);
            HistFileAccessor acc = HistFolder.Accessor(f.Project);
            int limit = Define.SEARCH_HIST_SUMMARY_COUNT_LIMIT;
            try
            {
                // Three histories against a limit of 2 give an empty list and NG, not a shortened
                // list; the limit is static, so finally restores it.
                Define.SEARCH_HIST_SUMMARY_COUNT_LIMIT = 2;
                Assert.Empty(acc.SearchHistSummary(f.Cond()));
                Assert.Equal(HistoryAccessor.RESULT_ENUM.NG, acc.SearchResult);
                Assert.True(acc.HasBeenOverHistSummaryCountLimit);
            }
            finally
            {
                Define.SEARCH_HIST_SUMMARY_COUNT_LIMIT = limit;
            }
        }

        /// <summary>
        /// Returns only the history ids, in list order.
        /// </summary>
        internal static int[] Ids(ArrayList list)
        {
            var ids = new int[list.Count];
            for (int i = 0; i < ids.Length; i++) ids[i] = ((HistoricalSummary)list[i]).historicalId;
            return ids;
        }
    }
}
