/*
 * Runs HistFileAccessor's alarm searches over a HistFolder with alarms added in two batches. It
 * covers the newest-first search, message and period filters, the count limit, the oldest-first
 * search, the per-condition full list, and the bulk search on a worker thread with its callbacks.
 * Cond builds a condition for one group, or -1 for all, with an optional period in minutes from
 * T0. The "Hist" collection keeps these tests from running in parallel with the other tests in it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Talsaro.App.Common;
using Talsaro.App.HistManager;
using Xunit;

namespace Talsaro.Tests
{
    [Collection("Hist")]
    public class HistAlarmTests
    {
        static readonly DateTime T0 = new DateTime(2024, 3, 1, 8, 0, 0);

        static HistFolder Folder()
        {
            var f = new HistFolder();
            f.Add(0, 1, 0, T0, 3);
            // Each alarm tuple is (group, detect time, message); Cond's group number filters on
            // the first element.
            f.AddAlarms(1, (1, T0, "over temp"), (2, T0.AddMinutes(1), "low press"), (1, T0.AddMinutes(2), "over press"));
            f.AddAlarms(2, (1, T0.AddHours(1), "over temp"), (1, T0.AddHours(2), "stop"));
            return f;
        }

        /// <summary>
        /// NaN bounds leave the search over the whole period. Otherwise both bounds are minutes
        /// after T0, turned to local time because the condition takes local bounds.
        /// </summary>
        static SearchCondition Cond(HistFolder f, int group, double fromMin = double.NaN, double toMin = double.NaN)
        {
            SearchCondition c = f.Cond();
            c.groupId = group;
            // A limit of 100 is far above the five alarms, so only the test that lowers it reaches
            // the limit.
            c.alarmCount = 100;
            if (!double.IsNaN(fromMin))
            {
                c.isAllPeriod = false;
                c.searchBeginTimeLocal = T0.AddMinutes(fromMin).ToLocalTime();
                c.searchEndTimeLocal = T0.AddMinutes(toMin).ToLocalTime();
            }
            return c;
        }

        /// <summary>
        /// Messages come back padded, so trailing NULs and spaces are trimmed before comparing.
        /// </summary>
        static string[] Msgs(ArrayList alarms) { return alarms.Cast<AlarmInfo>().Select(a => a.Message.TrimEnd('\0', ' ')).ToArray(); }

        [Fact]
        public void SearchesAlarmsNewestFirst()
        {
            HistFolder f = Folder();
            HistFileAccessor acc = HistFolder.Accessor(f.Project);

            acc.SearchAlarm(Cond(f, -1));
            // All five alarms from both batches appear, newest detection first.
            Assert.Equal(new[] { "stop", "over temp", "over press", "low press", "over temp" }, Msgs(acc.GetAlarmList()));
            var first = (AlarmInfo)acc.GetAlarmList()[0];
            // The newest alarm carries its group, detect time and group name.
            Assert.Equal(new object[] { 1, 201, T0.AddHours(2), "grp" }, new object[] { first.GroupId, first.AlarmDetectId, first.DetectTimeGMT, first.GroupName });

            SearchCondition c = Cond(f, 1, 0, 90);   // group 1 in a period: found through the binary search
            // "OVER" matches "over temp" and "over press", so the message filter ignores case.
            c.alarmMessage = "OVER";
            acc.SearchAlarm(c);
            Assert.Equal(new[] { "over temp", "over press", "over temp" }, Msgs(acc.GetAlarmList()));

            c = Cond(f, -1);
            // A limit of 2 cuts the list to two entries and raises HasBeenOverAlarmCountLimit.
            c.alarmCount = 2;
            acc.SearchAlarm(c);
            Assert.Equal(2, acc.GetAlarmList().Count);
            Assert.True(acc.HasBeenOverAlarmCountLimit);

            acc.SearchAlarmFromOld(Cond(f, -1, -10, 1.5));   // every alarm detected before the end
            // The alarms at 0 and 1 minute fall before the 1.5-minute end and the one at 2 minutes
            // does not; they are listed oldest first.
            Assert.Equal(new[] { "low press", "over temp" }, Msgs(acc.GetAlarmList()));

            Assert.True(acc.GetAllAlarmData(Cond(f, 2)));   // the condition's alarms alone, on a new accessor too
            Assert.Equal(new[] { "low press" }, Msgs(acc.GetAlarmList()));
            HistFileAccessor fresh = HistFolder.Accessor(f.Project);
            Assert.True(fresh.GetAllAlarmData(Cond(f, 2)));
            Assert.Equal(new[] { "low press" }, Msgs(fresh.GetAlarmList()));

            // histories and alarms together, on the worker thread
            var done = new ManualResetEventSlim();
            // Results are read only after this callback has signalled the wait.
            acc.finishSearchCallback = form => done.Set();
            acc.SearchBulkHistAlarm(new List<(HistoryAccessor.SEARCH_TYPE, SearchCondition)> { (HistoryAccessor.SEARCH_TYPE.HISTORICAL, f.Cond()), (HistoryAccessor.SEARCH_TYPE.ALARM, Cond(f, 2)) });
            Assert.True(done.Wait(10000));
            Assert.Equal(HistoryAccessor.RESULT_ENUM.OK, acc.SearchResult);
            // One history matches the historical search, and group 2's single alarm comes from the
            // alarm search.
            Assert.Single(acc.GetMultiSummaryList()[0].Item2);
            Assert.Equal(new[] { "low press" }, Msgs(acc.GetMultiAlarmList()[0].Item2));
        }

        [Fact]
        public void GroupWhoseOnlyAlarmIsTheFirstRecordOutsideThePeriodFindsNothing()
        {
            // Group 3's only alarm is the first record, at T0, outside the 10 to 20 minute period;
            // the search must still end OK with an empty list.
            var f = new HistFolder();
            f.AddAlarms(1, (3, T0, "early"), (2, T0.AddMinutes(5), "other"), (2, T0.AddMinutes(30), "late"));
            HistFileAccessor acc = HistFolder.Accessor(f.Project);
            acc.SearchAlarm(Cond(f, 3, 10, 20));
            Assert.Equal(HistoryAccessor.RESULT_ENUM.OK, acc.SearchResult);
            Assert.Empty(acc.GetAlarmList());
        }

        [Fact]
        public void BulkSearchWithOnlyAnEndCallbackEndsCleanly()
        {
            HistFolder f = Folder();
            HistFileAccessor acc = HistFolder.Accessor(f.Project);
            var ended = new ManualResetEventSlim();
            object thrown = null;
            // Records any exception left unhandled on the worker thread, so the test can assert
            // that none occurred.
            UnhandledExceptionEventHandler onThrow = (s, e) => thrown = e.ExceptionObject;
            AppDomain.CurrentDomain.UnhandledException += onThrow;
            try
            {
                // Only the end callback is set; finishSearchCallback stays unset.
                acc.histSearchEndCallback = e => ended.Set();
                acc.SearchBulkHistAlarm(new List<(HistoryAccessor.SEARCH_TYPE, SearchCondition)> { (HistoryAccessor.SEARCH_TYPE.ALARM, Cond(f, 1)) });
                Assert.True(ended.Wait(10000));
                Thread.Sleep(300);   // the worker thread goes on past the end callback; it must not throw there
            }
            finally
            {
                AppDomain.CurrentDomain.UnhandledException -= onThrow;
            }
            Assert.Null(thrown);
            // Group 1 has four alarms over the whole period: two in each batch.
            Assert.Equal(4, acc.GetMultiAlarmList()[0].Item2.Count);
        }
    }
}
