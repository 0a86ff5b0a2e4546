/*
 * Exercises stepping and lookups between the histories of one group, using three histories: 1/0 at
 * T0, 1/1 ten seconds later and 2/0 an hour later. Results are compared as id*10+subId through Id,
 * with -1 standing for null. The second test points the history server at another host name and
 * shows that the lookup by save time still finds history 2.
 */
using System;
using System.Collections;
using Talsaro.App.Common;
using Talsaro.App.HistManager;
using Xunit;

namespace Talsaro.Tests
{
    [Collection("Hist")]
    public class HistNavigationTests
    {
        static readonly DateTime T0 = new DateTime(2024, 3, 1, 8, 0, 0);

        static HistFolder Folder()
        {
            var f = new HistFolder();
            f.Add(0, 1, 0, T0, 3);
            f.Add(1, 1, 1, T0.AddSeconds(10), 3);
            f.Add(2, 2, 0, T0.AddHours(1), 3);
            return f;
        }

        [Fact]
        public void MovesBetweenHistories()
        {
            HistFolder f = Folder();
            HistFileAccessor acc = HistFolder.Accessor(f.Project);
            string root = f.DataRoot;

            // The summary found by ids carries the group's name and the same GroupConfig object.
            HistoricalSummary s = acc.FindHistoricalSummary(f.Group, root, 1, 0);
            Assert.Equal("grp", s.groupName);
            Assert.Same(f.Group, s.groupConfig);
            // Forward (true) from 1/0 finds 1/1; backward from the first history finds nothing.
            Assert.True(acc.IsExistNextData(s, true));
            Assert.False(acc.IsExistNextData(s, false));

            HistoricalSummary next = acc.GetNextDataSummary(s, true);
            // histIndex 1 is the position of the 1/1 row, and its begin is T0+10s.
            Assert.Equal(new object[] { 1, 1, 1, T0.AddSeconds(10) }, new object[] { next.historicalId, next.historicalSubId, next.histIndex, next.saveBeginTimeGMT });
            // The Ex call steps forward from 1/1 to 2/0; stepping back from 2/0 lands on history
            // 1.
            HistoricalSummary after = acc.GetNextDataSummaryEx(next, true);
            Assert.Equal(2, after.historicalId);
            Assert.Equal(1, acc.GetNextDataSummary(after, false).historicalId);

            Assert.Equal(2, acc.FindHistoricalSummary(f.Group, T0.AddHours(1).AddSeconds(1), root).historicalId);
            // T0+5s lies between 1/0 and 1/1, so the previous summary is 10 and the next is 11.
            Assert.Equal(10, Id(acc.FindHistoricalPrevSummary(f.Group, T0.AddSeconds(5))));
            Assert.Equal(11, Id(acc.FindHistoricalNextSummary(f.Group, T0.AddSeconds(5))));
            Assert.Equal(20, Id(acc.FindHistoricalLatestSummary(f.Group, root, true)));
            Assert.Equal(10, Id(acc.FindHistoricalSummary(f.Group, T0.AddSeconds(1), f.ConfId, true)));

            // Empty plots from T0 to T0+5s at 1000 ms come to four, and the first lies at T0+1s
            // rather than at T0; signal 1 of each is INVALID.
            ArrayList empty = acc.GetEmptyDataList(T0, T0.AddSeconds(5), 1000, 2, true);
            Assert.Equal(4, empty.Count);
            var p = (GraphPlotInfo)empty[0];
            Assert.Equal(T0.AddSeconds(1), p.DateTimeGMT);
            Assert.Equal(Define.DATA_TYPE.INVALID, p.GetType(1));
        }

        [Fact]
        public void FindsBySaveTimeWhenTheHistoryServerIsAnotherHost()
        {
            HistFolder f = Folder();
            // The host is a static setting, so finally restores it for the other tests in the Hist
            // collection.
            string host = Define.TARGET_SERVER_HOST;
            try
            {
                Define.TARGET_SERVER_HOST = "history-server";   // a data path without '\' stays the one searched
                Assert.Equal(20, Id(HistFolder.Accessor(f.Project).FindHistoricalSummary(f.Group, T0.AddHours(1).AddSeconds(1), f.ConfId, true)));
            }
            finally
            {
                Define.TARGET_SERVER_HOST = host;
            }
        }

        static int Id(HistoricalSummary s) { return s == null ? -1 : s.historicalId * 10 + s.historicalSubId; }
    }
}
