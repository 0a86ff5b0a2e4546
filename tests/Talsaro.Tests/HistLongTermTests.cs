using System;
using System.Collections;
using Talsaro.App.Common;
using Talsaro.App.HistManager;
using Xunit;

namespace Talsaro.Tests
{
    [Collection("Hist")]
    public class HistLongTermTests
    {
        static readonly DateTime T0 = new DateTime(2024, 3, 1, 8, 0, 0);

        [Fact]
        public void MapsHistoriesOntoTheLongTermGrid()
        {
            var f = new HistFolder();
            f.Add(0, 1, 0, T0, 5);
            f.Add(1, 2, 0, T0.AddSeconds(10), 5);
            SearchCondition c = f.Cond();
            c.isAllPeriod = false;
            // Search bounds are local times, while records hold GMT.
            c.searchBeginTimeLocal = T0.AddSeconds(-3).ToLocalTime();
            c.searchEndTimeLocal = T0.AddSeconds(20).ToLocalTime();
            c.displayTermType = 0;   // one plot a second

            HistFileAccessor acc = HistFolder.Accessor(f.Project);
            ArrayList plots = acc.GetLongTermHist(c);   // the group comes from the project file through ProjectManager
            Assert.Equal(HistoryAccessor.RESULT_ENUM.OK, acc.SearchResult);
            // One plot a second from T0 - 3 s to T0 + 20 s with the end left out gives 23 plots.
            Assert.Equal(23, plots.Count);
            for (int i = 0; i < plots.Count; i++)
            {
                var p = (GraphPlotInfo)plots[i];
                Assert.Equal(T0.AddSeconds(i - 3), p.DateTimeGMT);
                int s = i - 3;   // seconds from T0; each history's last record has no later one to map against
                bool data = (s >= 0 && s <= 3) || (s >= 10 && s <= 13);
                // Plots before, between and after the histories hold no value. In the second
                // history, s = 10..13 gives temp 0..30 again.
                Assert.Equal(data ? (object)(short)(10 * (s % 10)) : null, p.GetValue(0));
            }

            c.searchBeginTimeLocal = T0.AddDays(1).ToLocalTime();   // a period without histories: nothing of the last answer
            c.searchEndTimeLocal = T0.AddDays(2).ToLocalTime();
            Assert.Empty(acc.GetLongTermHist(c));
        }
    }
}
