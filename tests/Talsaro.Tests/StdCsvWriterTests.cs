/*
 * Builds trend files in memory with StdDataFormatTests.WriteStdFile, loads them, and writes them
 * as CSV through StdCsvWriter using the trend file type definition. Checks the header block, the
 * type, data-use and name rows, and the value rows. Also checks that values still land under their
 * own headers when entry definitions are not in data-use order.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Talsaro.App.DataManagerTypes;
using Talsaro.App.HistManager;
using Xunit;

namespace Talsaro.Tests
{
    public class StdCsvWriterTests
    {
        static object[] Entry(int use, SystemDataTypeEnum type, int size, string name, string unit = "", string addr = "", string flag = "", string scale = "")
        {
            // Same column layout as StdDataFormatTests.Entry, with the four range columns left
            // empty.
            return new object[] { "", size, use, (int)type, name, unit, addr, false, flag, scale, "", "", "", "" };
        }

        [Fact]
        public void WritesAStandardTrendFileAsCsv()
        {
            DateTime t0 = new DateTime(2024, 5, 1, 12, 0, 0);
            // Data use 100 is the time, 101 the milliseconds, 103 the error code, and 106 a value
            // with convert flag 1 and scale 0.5.
            object[][] entries = { Entry(100, SystemDataTypeEnum.Uinteger, 4, "time", "utime"), Entry(101, SystemDataTypeEnum.Short, 2, "msec", "msec"),
                Entry(103, SystemDataTypeEnum.Integer, 4, "err"), Entry(106, SystemDataTypeEnum.Short, 2, "press", "kPa", "D100", "1", "0.5") };
            Action<BinaryWriter> Record(int s, int error, short press) => bw =>
            {
                // Each 12-byte record holds seconds since 1970 (4 bytes), milliseconds as 10 × s
                // (2), the error code (4) and the raw pressure (2).
                bw.Write((uint)(t0.AddSeconds(s) - new DateTime(1970, 1, 1)).TotalSeconds); bw.Write((short)(10 * s)); bw.Write(error); bw.Write(press);
            };
            var data = new StdDataFormat();
            data.Load(new MemoryStream(StdDataFormatTests.WriteStdFile(1, BaseFileType.TrendData, entries, 12, Record(1, 0, 100), Record(2, 7, 120))));
            string csv = TalsaroXmlTests.TempFile("trend.csv");
            new StdCsvWriter(data, FileTypeDefineFactory.CreateFileTypeDefine(data.FileType), "trend.dat").WriteData(csv);

            // The CSV is written in code page 932, so it is read back with that encoding.
            string[] lines = File.ReadAllLines(csv, Encoding.GetEncoding(932));
            // The type row shows the time as DATETIME and marks the converted WORD with *; the
            // name row adds device and unit to the converted value.
            Assert.Equal(new[] { "[TALSARO_TREND],1", "", "Product         :Talsaro", "GroupName       :line 1", "FileType        :TrendData", "FileName        :trend.dat", "",
                "DATETIME,UWORD,LONG,WORD*", "100,101,103,106", "time,msec,err,press: D100[kPa]" }, lines.Take(10));
            // the time is local, milliseconds come from it; an error code marks the record's values missing
            Assert.Equal(new[] { string.Format("{0:yyyy/MM/dd HH:mm:ss},010,0,50", t0.AddSeconds(1).ToLocalTime()), string.Format("{0:yyyy/MM/dd HH:mm:ss},020,7,欠測", t0.AddSeconds(2).ToLocalTime()) },
                lines.Skip(10));

            // definitions not in data-use order: each value is still written under its own header
            data = new StdDataFormat();
            // The definitions of 106 and 103 are swapped, and the record bytes follow that order:
            // the 2-byte pressure comes before the 4-byte error.
            data.Load(new MemoryStream(StdDataFormatTests.WriteStdFile(1, BaseFileType.TrendData, new[] { entries[0], entries[1], entries[3], entries[2] }, 12, bw =>
            {
                bw.Write((uint)(t0.AddSeconds(1) - new DateTime(1970, 1, 1)).TotalSeconds); bw.Write((short)10); bw.Write((short)100); bw.Write(0);
            })));
            new StdCsvWriter(data, FileTypeDefineFactory.CreateFileTypeDefine(data.FileType), "trend.dat").WriteData(csv);
            lines = File.ReadAllLines(csv, Encoding.GetEncoding(932));
            // Skip(9) starts at the name row, which now lists press before err, matching the
            // values.
            Assert.Equal(new[] { "time,msec,press: D100[kPa],err", string.Format("{0:yyyy/MM/dd HH:mm:ss},010,50,0", t0.AddSeconds(1).ToLocalTime()) }, lines.Skip(9));
        }
    }
}
