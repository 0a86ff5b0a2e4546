/*
 * Exports two histories to PB.bin files, then one of them to an Ibin file, and checks the names,
 * the record layout and the values. Each summary from SearchHistSummary is paired with a
 * HistPBbinFile numbered from 1 under a temporary root, and CreateBatchPBbinHist writes all the
 * pairs in one call. For the Ibin file the signals are first built from the group, and the
 * summary's groupConfig is set before OutputIbin runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CsHistManager;
using Talsaro.App.Common;
using Talsaro.App.HistManager;
using Xunit;

namespace Talsaro.Tests
{
    [Collection("Hist")]
    public class HistPBbinTests
    {
        static readonly DateTime T0 = new DateTime(2024, 3, 1, 8, 0, 0);

        [Fact]
        public void ExportsHistoriesAsPBbinFiles()
        {
            var f = new HistFolder();
            f.Add(0, 1, 0, T0, 5);
            f.Add(1, 2, 0, T0.AddHours(1), 3);
            var acc = new HistFilePBbinAccessor { projectConfig = f.Project };
            string root = TalsaroXmlTests.TempFile("pb");
            var files = acc.SearchHistSummary(f.Cond()).Cast<HistoricalSummary>().Select((s, i) =>
            {
                var pb = new HistPBbinFile();
                // Numbering starts at 1, so the first export goes to folder 0000000001.
                pb.SetPBbinFilePath(root, i + 1);
                return (s, pb);
            }).ToList();

            acc.CreateBatchPBbinHist(f.Cond(), files);
            Assert.Equal("", acc.errorMsg);
            Assert.Equal(HistoryAccessor.RESULT_ENUM.OK, acc.SearchResult);
            // The project, server, driver and group names come from the project; the root folder
            // is the parent of the data root.
            Assert.Equal(new[] { "line", "srv", "drv", "grp", Path.GetDirectoryName(f.DataRoot) },
                new[] { acc.HistoricalPBbin.ProjectName, acc.HistoricalPBbin.ServerName, acc.HistoricalPBbin.DriverName, acc.HistoricalPBbin.GroupName, acc.HistoricalPBbin.RootFolder });

            // 15-byte header and temp (WORD), press (FLOAT), run (BIT), code (12-byte STRING)
            HistPBbinFile first = files[0].pb;
            Assert.Equal(20, first.PBSignals.TotalDataByteNum);
            Assert.Equal(Path.Combine(root, "0000000001", "0000.PB.bin"), first.PBbinFilePath);
            byte[] bytes = File.ReadAllBytes(first.PBbinFilePath);
            // Each record is 15 header bytes plus 20 data bytes, so 35 bytes, and there are five
            // records for the five rows.
            Assert.Equal(5 * 35, bytes.Length);
            Assert.Equal(Enumerable.Range(0, 5).Select(i => DateUtil.ConvertToLocalDateTime(T0.AddSeconds(i))), first.GetPBinDateTimeList(5, 20, first.PBbinFilePath));
            // Record 3 starts at byte 3*35=105. The short at +2 reads 4; the data begins at +15
            // with temp (2 bytes), so press is at +17 (4 bytes), run at +21 (2 bytes) and the code
            // at +23.
            Assert.Equal(new object[] { (short)4, (short)30, 1.5f, (short)1, "AB3" },
                new object[] { BitConverter.ToInt16(bytes, 3 * 35 + 2), BitConverter.ToInt16(bytes, 3 * 35 + 15), BitConverter.ToSingle(bytes, 3 * 35 + 17), BitConverter.ToInt16(bytes, 3 * 35 + 21), System.Text.Encoding.ASCII.GetString(bytes, 3 * 35 + 23, 3) });
            Assert.Equal(TimeSpan.FromSeconds(1), first.CollectCycle);
            Assert.True(HistPBbinFile.SearchPBbinFile(root, 2));

            // the rows of several histories whose times match go into one Ibin file
            var ibin = new HistPBbinFile();
            ibin.SetIbinFilePath(first.PBbinFilePath, 1);
            Assert.True(ibin.CreatePbSignals(new List<GroupConfig> { f.Group }));
            files[0].s.groupConfig = f.Group;
            new HistFilePBbinAccessor { projectConfig = f.Project }.OutputIbin(f.Cond(), new List<(ArrayList, HistPBbinFile)> { (new ArrayList { files[0].s }, ibin) });
            Assert.True(HistPBbinFile.SearchPBIbinFile(root, 1));
            // An Ibin file made from one history has the same 5*35 bytes as that history's PB.bin
            // file.
            Assert.Equal(5 * 35, new FileInfo(ibin.PBbinFilePath).Length);
        }
    }
}
