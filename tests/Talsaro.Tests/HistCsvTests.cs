/*
 * Exports histories of a HistFolder as batch CSV through HistFileAccessor and checks the file
 * name, header block, column heads and the rows thinned by outputInterval. StartHost runs first,
 * because the CSV writer reads ItemNameList files beside the host program. CreateBatchCsvHist
 * writes to a temporary folder. GetBatchCsvHistData then delivers the files to the chosen folder
 * and removes the temporary one.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Talsaro.App.HistManager;
using Xunit;

namespace Talsaro.Tests
{
    [Collection("Hist")]
    public class HistCsvTests
    {
        static readonly DateTime T0 = new DateTime(2024, 3, 1, 8, 0, 0);

        [Fact]
        public void ExportsHistoriesAsBatchCsv()
        {
            HistFolder.StartHost();
            var f = new HistFolder();
            // Two histories of 5 records, 10 s apart and in different lots, exported into one
            // file.
            f.Add(0, 1, 0, T0, 5);
            f.Add(1, 2, 0, T0.AddSeconds(10), 5, "LOT2", "B");
            SearchCondition c = f.Cond();
            c.outputInterval = 2000;   // a row every 2 s
            HistFileAccessor acc = HistFolder.Accessor(f.Project);

            ArrayList temp = acc.CreateBatchCsvHist(c);
            Assert.Equal(HistoryAccessor.RESULT_ENUM.OK, acc.SearchResult);
            string outDir = TalsaroXmlTests.TempFile("out");
            Directory.CreateDirectory(outDir);
            acc.GetBatchCsvHistData(temp, outDir);
            Assert.False(Directory.Exists(Path.GetDirectoryName((string)temp[0])));   // the temporary folder is gone

            string[] lines = File.ReadAllLines(Path.Combine(outDir, "HistoricalTrend-grp-0001-2024.03.01 080000.csv"));   // one byte-order mark, at the start
            Assert.Equal("[TALSARO_TREND],2", lines[0]);
            Assert.Contains("GroupName       :grp", lines);
            Assert.Contains("End time        :2024/03/01 08:00:14.000", lines);
            Assert.Contains("PrimaryLotNumber:LOT1", lines);
            int head = Array.IndexOf(lines, "DATETIME,UWORD,ULONG,LONG,STRING,STRING,WORD,FLOAT,BIT,STRING");
            Assert.Equal("100,101,102,103,104,105,106,106,106,106", lines[head + 1]);
            Assert.Equal("Date Time,Millisecond,Sequence No,Error Code,lot: D120[u],kind: D130[u],temp: D100[u],press: D110[u],run: D140[u],code: D150[u]", lines[head + 2]);
            // With 2 s steps, records 0, 2 and 4 of each history are kept: sequence i+1 gives 1,
            // 3, 5, temp 10*i gives 0, 20, 40 and press i/2 gives 0, 1, 2. Substring(11) drops the
            // date and its space.
            Assert.Equal(new[] { "08:00:00,000,1,0,LOT1,A,0,0,0,AB0", "08:00:02,000,3,0,LOT1,A,20,1,0,AB2", "08:00:04,000,5,0,LOT1,A,40,2,0,AB4",
                "08:00:10,000,1,0,LOT2,B,0,0,0,AB0", "08:00:12,000,3,0,LOT2,B,20,1,0,AB2", "08:00:14,000,5,0,LOT2,B,40,2,0,AB4" },
                lines.Skip(head + 3).Select(l => l.Substring(11)));
        }

        [Fact]
        public void ThinsByTheWholeIntervalAndExportsNothingForAnEmptySearch()
        {
            HistFolder.StartHost();
            var f = new HistFolder();
            f.Add(0, 1, 0, T0, 3);
            f.Add(1, 2, 0, T0.AddHours(1), 3);
            SearchCondition c = f.Cond();
            c.outputInterval = 60000;   // a row a minute: one from each history, an hour apart
            HistFileAccessor acc = HistFolder.Accessor(f.Project);
            // Three records per history and an hour between histories. With 60 s steps only the
            // first record of each history is kept, so two data rows start with the year.
            string csv = (string)acc.CreateBatchCsvHist(c)[0];
            Assert.Equal(2, File.ReadAllLines(csv).Count(l => l.StartsWith("2024/")));

            // A lot number that no history has makes the search empty: no file comes back, yet the
            // result stays OK.
            c.lotNumber = "none";
            Assert.Empty(acc.CreateBatchCsvHist(c));
            Assert.Equal(HistoryAccessor.RESULT_ENUM.OK, acc.SearchResult);
        }
    }
}
