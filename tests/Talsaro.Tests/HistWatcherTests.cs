/*
 * Checks that HistoricalSummaryWatcher reports only histories added after its saved last index,
 * leaves out one still being saved, and never reports the same one twice. accessorInstance is
 * cleared before and after so that no shared accessor carries over between tests.
 */
using System;
using System.Linq;
using Talsaro.App.HistManager;
using Xunit;

namespace Talsaro.Tests
{
    [Collection("Hist")]
    public class HistWatcherTests
    {
        [Fact]
        public void ReportsHistoriesAddedSinceTheLastLook()
        {
            DateTime t0 = new DateTime(2024, 3, 1, 8, 0, 0);
            var f = new HistFolder();
            f.Add(0, 1, 0, t0, 3);
            HistoryAccessor.accessorInstance = null;
            try
            {
                var watcher = new HistoricalSummaryWatcher(f.Project);
                watcher.GetAndSaveLastHistIndex(f.Group);
                // Right after the last index is saved, nothing counts as new.
                Assert.Empty(watcher.GetTargetHistoricalSummary(f.Group));

                f.Add(1, 2, 0, t0.AddHours(1), 3);
                f.Add(2, 3, 0, t0.AddHours(2), 3, open: true);   // still being saved: not reported yet
                var added = watcher.GetTargetHistoricalSummary(f.Group);
                Assert.Equal(new[] { 2 }, added.Select(s => s.historicalId));
                Assert.Same(f.Group, added[0].groupConfig);
                // Looking again right away returns nothing, because the earlier look moved past
                // history 2.
                Assert.Empty(watcher.GetTargetHistoricalSummary(f.Group));
            }
            finally
            {
                HistoryAccessor.accessorInstance = null;
            }
        }
    }
}
