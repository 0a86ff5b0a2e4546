/*
 * Checks that a group folder's history index is read into summaries under each search mode, and
 * that reading it writes an end time into an open row of the index file. Load builds a new
 * HistoryListAccessor on each call, so each mode reads the file as the previous load left it.
 * Summaries become one int each, id*10+subId. The last part keeps one loaded accessor and checks
 * lookups by time, by ids and by neighbour.
 */
using System;
using System.IO;
using System.Linq;
using Talsaro.App.HistManager;
using Xunit;

namespace Talsaro.Tests
{
    [Collection("Hist")]
    public class HistListTests
    {
        static readonly DateTime T0 = new DateTime(2024, 3, 1, 8, 0, 0);

        static SummarySearchCondition Mode(SummarySearchCondition.SUMMARY_SEARCH_ENUM mode) { return new SummarySearchCondition { smryScrh = mode }; }

        /// <summary>
        /// Encodes each summary as historicalId*10+historicalSubId, so history 1 sub 1 becomes 11;
        /// this works only while sub ids stay below 10, as they do here.
        /// </summary>
        static int[] Load(HistFolder f, SummarySearchCondition mode, bool includeSaving = true)
        {
            var list = new HistoryListAccessor();
            list.LoadSummary(f.GroupDir, includeSaving, null, mode);
            Assert.False(list.IsLoadError);
            return list.GetSummaryList().Cast<HistoricalSummary>().Select(s => s.historicalId * 10 + s.historicalSubId).ToArray();
        }

        [Fact]
        public void LoadsTheIndexInEachModeAndWritesBackTheEndOfAnOpenRow()
        {
            var f = new HistFolder();
            // Four rows with ids 1/0, 1/1, 2/0 and 3/0 at 0, 1, 10 and 20 minutes; rows 1/1 and
            // 3/0 are written open. The first argument is the row index that FROM_INDEX uses
            // below.
            f.Add(0, 1, 0, T0, 3);
            f.Add(1, 1, 1, T0.AddMinutes(1), 3, open: true);
            f.Add(2, 2, 0, T0.AddMinutes(10), 3);
            f.Add(3, 3, 0, T0.AddMinutes(20), 3, open: true);

            Assert.Equal(new[] { 10, 11, 20, 30 }, Load(f, Mode(SummarySearchCondition.SUMMARY_SEARCH_ENUM.ALL)));
            // the open row followed by another one got that one's begin as its end
            string row = File.ReadAllLines(Path.Combine(f.GroupDir, "TalsaroHistory0000.lst"))[2];
            Assert.Contains("2024/03/01 08:01:00.000,2024/03/01 08:10:00.000,", row);
            // The length check fails the test if the rewrite changes the row's width from 102
            // characters.
            Assert.Equal(102, row.Length);
            // the last row still being saved is left out unless asked for
            Assert.Equal(new[] { 10, 11, 20 }, Load(f, Mode(SummarySearchCondition.SUMMARY_SEARCH_ENUM.NEW), false));

            // The results are 1/0, 1/1 and 2/0: HIST on 1/1 gives the rows up to 2/0, and the open
            // row 3/0 is not among them even though saving rows are included.
            Assert.Equal(new[] { 10, 11, 20 }, Load(f, new SummarySearchCondition { smryScrh = SummarySearchCondition.SUMMARY_SEARCH_ENUM.HIST, histId = 1, subId = 1 }));
            // 08:10:01 lies inside row 2/0, yet the DATE result begins one row earlier, at 1/1.
            Assert.Equal(new[] { 11, 20, 30 }, Load(f, new SummarySearchCondition { smryScrh = SummarySearchCondition.SUMMARY_SEARCH_ENUM.DATE, findDateTime = T0.AddMinutes(10).AddSeconds(1) }));
            // Index 1 is the 1/1 row, and the result begins at the row after it, 2/0.
            Assert.Equal(new[] { 20, 30 }, Load(f, new SummarySearchCondition { smryScrh = SummarySearchCondition.SUMMARY_SEARCH_ENUM.FROM_INDEX, histIndex = 1 }));

            var acc = new HistoryListAccessor();
            acc.LoadSummary(f.GroupDir, true, null, Mode(SummarySearchCondition.SUMMARY_SEARCH_ENUM.ALL));
            // 08:10:02 lies in the row that begins at 08:10, history 2.
            Assert.Equal(2, acc.FindSummary(T0.AddMinutes(10).AddSeconds(2)).historicalId);
            Assert.Equal(1, acc.FindSummary(1, 1).historicalSubId);
            // 08:15 lies between 2/0 at 08:10 and 3/0 at 08:20, so the previous summary is 2 and
            // the next is 3.
            Assert.Equal(2, acc.FindPrevSummary(T0.AddMinutes(15)).historicalId);
            Assert.Equal(3, acc.FindNextSummary(T0.AddMinutes(15)).historicalId);
            HistoricalSummary second = acc.FindSummary(1, 1);
            // From 1/1, true steps forward to 2/0 and false steps back to 1/0.
            Assert.Equal(2, acc.GetNeighborSummary(second, true).historicalId);
            Assert.Equal(0, acc.GetNeighborSummary(second, false).historicalSubId);
            // A time one day before the first row finds no summary.
            Assert.Null(acc.FindSummary(T0.AddDays(-1)));
        }
    }
}
