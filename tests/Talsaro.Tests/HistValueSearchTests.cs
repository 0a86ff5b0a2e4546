/*
 * Checks value searches on one signal at a time over two histories and reports each hit as
 * history@seconds after its save began. Search builds a condition with one entry, whose device
 * address follows from the signal id (signal 1 is D100, signal 5 is D140). It returns one string
 * per summary found.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Talsaro.App.Common;
using Talsaro.App.HistManager;
using Xunit;
using Op = Talsaro.App.Common.ValueSearchInfo.CONDITION_OPERATOR;

namespace Talsaro.Tests
{
    [Collection("Hist")]
    public class HistValueSearchTests
    {
        static readonly DateTime T0 = new DateTime(2024, 3, 1, 8, 0, 0);

        /// <summary>History, sub-history and the second of its found plot, for a search on one signal.</summary>
        static string[] Search(HistFolder f, int signal, Define.DATA_TYPE type, Op op, object value)
        {
            SearchCondition c = f.Cond();
            c.valueSearchList = new List<VALUE_SEARCH_CONDITION> { new VALUE_SEARCH_CONDITION { SignalID = signal, DevAddress = "D" + (90 + 10 * signal), DataType = type, TermID = op, ConditionValue = value } };
            HistFileAccessor acc = HistFolder.Accessor(f.Project);
            ArrayList found = acc.SearchHistValueSummary(c);
            Assert.Equal(HistoryAccessor.RESULT_ENUM.OK, acc.SearchResult);
            return found.Cast<HistoricalValueSummary>().Select(v => string.Format("{0}@{1}", v.historicalId, (v.plotTimeGMT - v.saveBeginTimeGMT).TotalSeconds)).ToArray();
        }

        [Fact]
        public void SearchesHistoriesBySignalValue()
        {
            var f = new HistFolder();
            f.Add(0, 1, 0, T0, 5);             // temp 0..40
            f.Add(1, 2, 0, T0.AddHours(1), 3); // temp 0..20
            // MAX gives a single hit: history 1 at second 4, where temp reaches 40.
            Assert.Equal(new[] { "1@4" }, Search(f, 1, Define.DATA_TYPE.WORD, Op.MAX, 0L));
            Assert.Equal(new[] { "1@0", "2@0" }, Search(f, 1, Define.DATA_TYPE.WORD, Op.MIN, 0L));
            // Temp first exceeds 25 at second 3 of history 1, with 30; history 2 never goes above
            // 20.
            Assert.Equal(new[] { "1@3" }, Search(f, 1, Define.DATA_TYPE.WORD, Op.GT, 25L));
            // NE 0 gives the first second in each history whose temp is not 0.
            Assert.Equal(new[] { "1@1", "2@1" }, Search(f, 1, Define.DATA_TYPE.WORD, Op.NE, 0L));
            Assert.Equal(new[] { "1@2", "2@2" }, Search(f, 2, Define.DATA_TYPE.FLOAT, Op.GE, 1.0));
            // The bit rises at second 1 and falls at second 2 in both histories.
            Assert.Equal(new[] { "1@1", "2@1" }, Search(f, 5, Define.DATA_TYPE.BIT, Op.RISING, true));
            Assert.Equal(new[] { "1@2", "2@2" }, Search(f, 5, Define.DATA_TYPE.BIT, Op.FALLING, false));
            Assert.Equal(new[] { "1@3" }, Search(f, 6, Define.DATA_TYPE.STRING, Op.CONTAINS, "B3"));
        }
    }
}
