/*
 * Checks how HistFileAccessor reads the history .bin files: whole and partial record lists, the
 * file header and size, lot info, the fallback to the flat older layout, and the decoding of each
 * signal type from a hand-written record. Each test searches for or builds a HistoricalSummary and
 * sets its groupConfig, which gives the reader the record layout.
 */
using System;
using System.Collections;
using System.IO;
using Talsaro.App.Common;
using Talsaro.App.HistManager;
using Xunit;

namespace Talsaro.Tests
{
    [Collection("Hist")]
    public class HistDataTests
    {
        static readonly DateTime T0 = new DateTime(2024, 3, 1, 8, 0, 0);

        [Fact]
        public void ReadsAHistoryFileIntoRecords()
        {
            var f = new HistFolder();
            f.Add(0, 7, 0, T0, 5, "L-0042", "K9");
            HistFileAccessor acc = HistFolder.Accessor(f.Project);
            var s = (HistoricalSummary)acc.SearchHistSummary(f.Cond())[0];
            s.groupConfig = f.Group;

            ArrayList all = acc.GetHistDataList(s);
            Assert.Equal(5, all.Count);
            // Record index 3 has sequence 4 (SeqNo is i+1), temp 30, press 1.5 and run 1.
            var p = (GraphPlotInfo)all[3];
            Assert.Equal(T0.AddSeconds(3), p.DateTimeGMT);
            Assert.Equal(4u, p.SeqNo);
            Assert.Equal(new object[] { (short)30, 1.5f, (short)1 }, new[] { p.GetValue(0), p.GetValue(1), p.GetValue(2) });
            Assert.Equal("L-0042", ((string)p.GetValue(GraphPlotInfo.PRODUCT_INDEX.LOT_NO)).TrimEnd('\0'));
            // Arguments 2 and 20 give sequences 3 to 5: the list runs from index 2 to the last
            // record.
            Assert.Equal(new uint[] { 3, 4, 5 }, Seqs(acc.GetHistDataList(s, 2, 20)));
            // The record stamped exactly T0+3 s (sequence 4) is included.
            Assert.Equal(new uint[] { 4, 5 }, Seqs(acc.GetHistDataList(s, T0.AddSeconds(3))));

            HistoricalDataHeader h = acc.GetHistDataHeader(s);
            Assert.Equal(new[] { 7, 0, 20, 5 }, new[] { h.historicalId, h.historicalSubId, h.sizePerData, h.dataNum });
            // The size is the 64-byte header plus 5 records, each of 28 bytes of sequence, spare
            // int and time, and 40 bytes of data: 64 + 5 * 68 = 404.
            Assert.Equal(64 + 5 * (28 + 40), acc.GetHistDataSize(s));

            ArrayList lot = acc.GetPrimaryLotInfo(s.saveFilePath, f.Group, out DateTime begin, out DateTime end);
            Assert.Equal(new[] { "L-0042", "K9" }, new[] { ((string)lot[0]).Trim(), ((string)lot[1]).Trim() });
            // Begin and end are the first and last record times, T0 and T0+4 s.
            Assert.Equal(new[] { T0, T0.AddSeconds(4) }, new[] { begin, end });

            // a file kept in the old layout (no Y/M/D folders) is found there
            File.Move(s.saveFilePath, Path.Combine(f.GroupDir, Path.GetFileName(s.saveFilePath)));
            Assert.Equal(5, acc.GetHistDataList(s).Count);
        }

        [Fact]
        public void DecodesEachSignalTypeByItsSize()
        {
            var f = new HistFolder();
            var d = f.Project.GetServerById(1).GetDriverById(1);
            var g = new GroupConfig { GroupID = 9, ParentDriverConfig = d, SaveCondition = new LevelTriggerCond() };
            var types = new[] { Define.DATA_TYPE.BYTE, Define.DATA_TYPE.UBYTE, Define.DATA_TYPE.UWORD, Define.DATA_TYPE.LONG, Define.DATA_TYPE.ULONG, Define.DATA_TYPE.DOUBLE, Define.DATA_TYPE.STRING, Define.DATA_TYPE.WORD };
            // Eight signals, one of each type, at positions 0 to 7. StringLength 3 matters only
            // for the STRING one.
            for (int i = 0; i < types.Length; i++) { var sc = new SignalConfig { SignalID = 50 + i, DataType = types[i], StringLength = 3 }; g.AddGroupSignal(ref sc, i); }
            string bin = Path.Combine(f.GroupDir, "HistoryId0000000009.000000.bin");
            using (var w = new BinaryWriter(File.Create(bin)))
            {
                // Header ints with history 9, sub 0, a size of 16 words per record and 1 record,
                // in the positions Add uses.
                foreach (int v in new[] { 9, 0, 1, 1, 1, 9, 16, 1, 1, 0, 0, 0, 0, 0, 0, 0 }) w.Write(v);
                w.Write(1u); w.Write(0);
                foreach (int v in new[] { 2024, 3, 5, 1, 8, 0, 0, 0, 0, 0 }) w.Write((short)v);
                // BYTE and UBYTE each take a 2-byte slot and only the low byte counts: 0x00FF
                // reads as BYTE -1, and 0x01FF reads as UBYTE 255.
                w.Write((ushort)0x00FF); w.Write((ushort)0x01FF); w.Write((ushort)0xFFFF); w.Write(-5); w.Write(4000000000u); w.Write(2.5);
                // The length-3 STRING takes 4 bytes, its text and a NUL, and decodes as abc.
                w.Write(new byte[] { (byte)'a', (byte)'b', (byte)'c', 0 }); w.Write((short)-7);
            }
            var s = new HistoricalSummary { serverId = 1, driverId = 1, groupId = 9, saveFilePath = bin, groupConfig = g };
            var p = (GraphPlotInfo)HistFolder.Accessor(f.Project).GetHistDataList(s)[0];
            Assert.Equal(new object[] { (short)-1, (ushort)255, (ushort)65535, -5, 4000000000u, 2.5, "abc", (short)-7 },
                new[] { p.GetValue(0), p.GetValue(1), p.GetValue(2), p.GetValue(3), p.GetValue(4), p.GetValue(5), p.GetValue(6), p.GetValue(7) });
        }

        /// <summary>
        /// Collects each record's SeqNo, so that partial reads can be compared as arrays.
        /// </summary>
        internal static uint[] Seqs(ArrayList list)
        {
            var seqs = new uint[list.Count];
            for (int i = 0; i < seqs.Length; i++) seqs[i] = ((GraphPlotInfo)list[i]).SeqNo;
            return seqs;
        }
    }
}
