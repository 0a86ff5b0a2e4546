/*
 * Writes binary data files in memory and reads them back through StdDataFormat, then turns them
 * into graph plots, alarm lists and file type descriptors. WriteStdFile is the shared builder.
 * StdMetaData writes the header with one definition row per entry, each caller's delegate appends
 * one record's bytes, and WriteSize fills in sizes and record count, so records must be written
 * between those two calls. Each entry's data-use code tells the reader what the field is. The
 * tests check how the version, error codes, gaps in sequence numbers and log flags change what
 * comes out. StdCsvWriterTests reuses WriteStdFile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Talsaro.App.Common;
using Talsaro.App.DataManagerTypes;
using Talsaro.App.DataManagerUtility;
using Xunit;
using DATA_TYPE = Talsaro.App.Common.Define.DATA_TYPE;
using LogWriter = Talsaro.App.DataManagerUtility.LogWriter;

namespace Talsaro.Tests
{
    public class StdDataFormatTests
    {
        /// <summary>
        /// Code page 932, used for the fixed-width text fields of records.
        /// </summary>
        static readonly Encoding Sjis = Encoding.GetEncoding(932);
        /// <summary>
        /// Base time of every record; records store it as whole seconds since 1970 through UTime.
        /// </summary>
        static readonly DateTime T0 = new DateTime(2024, 5, 1, 12, 0, 0);

        // entry: dataUse, SystemDataTypeEnum, data size, item name, unit, device, convert flag, scale, plc min, plc max, eng min, eng max
        static object[] Entry(int use, SystemDataTypeEnum type, int size, string name, string unit = "", string addr = "", string flag = "", string scale = "", string range = ",,,")
        {
            // The default ",,," splits into four empty strings, one per range column.
            string[] r = range.Split(',');
            // The leading empty column and the false after the device are the same for every
            // entry; the other columns come from the parameters.
            return new object[] { "", size, use, (int)type, name, unit, addr, false, flag, scale, r[0], r[1], r[2], r[3] };
        }

        // StdMetaData writes the header, the caller writes the records, WriteSize fills in the sizes.
        internal static byte[] WriteStdFile(int version, BaseFileType fileType, object[][] entries, int recordSize, params Action<BinaryWriter>[] records)
        {
            var meta = new StdMetaData { Magic = "TALSARO", Version = version, FileType = (ushort)fileType, Name = "\"line 1\"", EntryNum = (uint)entries.Length };
            foreach (object[] e in entries) meta.DtSignal.Rows.Add(e);
            var ms = new MemoryStream();
            var bw = new BinaryWriter(ms);
            LogWriter log = null;
            int headerSize = 0;
            // headerSize receives the header length and is not used further.
            Assert.Equal(0, meta.WriteMetaData(bw, ref headerSize, ref log));
            foreach (var record in records) record(bw);
            // The record size times the record count must match the bytes the delegates wrote: 32
            // × 3 = 96 for TrendFile.
            Assert.Equal(0, meta.WriteSize(bw, recordSize * records.Length, records.Length, ref log));
            return ms.ToArray();
        }

        /// <summary>
        /// The cast to uint truncates to whole seconds since 1970.
        /// </summary>
        static uint UTime(DateTime t) => (uint)(t - new DateTime(1970, 1, 1)).TotalSeconds;

        static void Text(BinaryWriter bw, string s, int size)
        {
            // The encoded text is copied into a zeroed buffer of the field's width, so shorter
            // text is zero-padded.
            byte[] b = new byte[size];
            Sjis.GetBytes(s).CopyTo(b, 0);
            bw.Write(b);
        }

        /// <summary>
        /// Trend definitions; the three entries with data use 106 are the plotted values: a scaled
        /// WORD, a FLOAT converted by range, and a BCD16.
        /// </summary>
        static readonly object[][] TrendEntries =
        {
            Entry(100, SystemDataTypeEnum.Uinteger, 4, "time", "utime"),
            Entry(101, SystemDataTypeEnum.Short, 2, "msec", "msec"),
            Entry(102, SystemDataTypeEnum.Uinteger, 4, "seq"),
            Entry(103, SystemDataTypeEnum.Integer, 4, "err"),
            Entry(104, SystemDataTypeEnum.String, 10, "lot"),
            Entry(106, SystemDataTypeEnum.Short, 2, "圧力", "kPa", "D100", "1", "0.5"),
            Entry(106, SystemDataTypeEnum.Single, 4, "temp", "C", "D102", "2", "", "0,4000,0,100"),
            Entry(106, SystemDataTypeEnum.Bcd16, 2, "count", "", "D104"),
        };

        static Action<BinaryWriter> TrendRecord(uint seq, int error, short press)
        {
            return bw =>
            {
                // Each 32-byte record holds time 4, milliseconds 250 as 2, sequence 4, error 4,
                // lot 10, pressure 2, float 4 and BCD 2.
                bw.Write(UTime(T0.AddSeconds(seq))); bw.Write((short)250); bw.Write(seq); bw.Write(error);
                Text(bw, "LOT" + seq, 10); bw.Write(press); bw.Write(2000f); bw.Write((ushort)0x1234);
            };
        }

        // trend file of sequence numbers 1, 2 and 4
        internal static byte[] TrendFile(int version = 1)
        {
            // Sequence 3 is absent, which gives the converter a gap to mark.
            return WriteStdFile(version, BaseFileType.TrendData, TrendEntries, 32, TrendRecord(1, 0, 100), TrendRecord(2, 0, 120), TrendRecord(4, 0, 140));
        }

        [Fact]
        public void StandardFileWrittenAndLoaded()
        {
            byte[] bytes = TrendFile();
            var std = new StdDataFormat();
            std.Load(new MemoryStream(bytes));

            Assert.True(std.IsValid());
            // The loaded file holds 3 records and 8 entries, and the quotes around the name are
            // gone.
            Assert.Equal(new object[] { "TALSARO", 1, BaseFileType.TrendData, "line 1", 3u, 8u }, new object[] { std.Magic, std.Version, std.FileType, std.Name, std.RecordCnt, std.EntryCnt });
            Assert.Equal("圧力", std.GetDefineColNameStr(5));
            Assert.Equal("D100", std.GetDefineDevAddrStr(5));
            // Scale and range are read as doubles, for example scale 0.5 and plcValueMax 4000.0.
            Assert.Equal(0.5, std.DtEntryDefine.Rows[5]["scale"]);
            Assert.Equal(4000.0, std.DtEntryDefine.Rows[6]["plcValueMax"]);
            // Record times are held as local DateTime values, so converting back to GMT recovers
            // T0 + 2 s.
            Assert.Equal(T0.AddSeconds(2), DateUtil.ConvertToGmtDateTime((DateTime)std.DtRecordData.Rows[1][0]));
            Assert.Equal("LOT4", std.DtRecordData.Rows[2][4]);
            Assert.Equal((short)140, std.DtRecordData.Rows[2][5]);
            // The raw ushort 0x1234, decoded as BCD, reads as the short 1234.
            Assert.Equal((short)1234, std.DtRecordData.Rows[2][7]);

            string path = TalsaroXmlTests.TempFile("trend.dat");
            File.WriteAllBytes(path, bytes);
            // GetFileType takes a path and reads the type from the file's header.
            Assert.Equal(BaseFileType.TrendData, StdDataFormat.GetFileType(path));
            var other = new StdDataFormat();
            // GetEntryDefine reads only the definitions, so no record columns are built.
            Assert.Equal(8, other.GetEntryDefine(new MemoryStream(bytes)).Rows.Count);
            Assert.Equal(0, other.DtRecordData.Columns.Count);
        }

        [Fact]
        public void VersionDecidesConvertFieldsAndValidity()
        {
            // version 0 carries no convert flag, scale or range: writer and reader both leave them out
            var std = new StdDataFormat();
            // A version 0 file has no convert fields: the flag reads 0.0 and the scale is null,
            // yet the record values are still read.
            std.Load(new MemoryStream(TrendFile(0)));
            Assert.Equal(0.0, std.DtEntryDefine.Rows[5]["dataConvertFlag"]);
            Assert.True(std.DtEntryDefine.Rows[5].IsNull("scale"));
            Assert.Equal((short)120, std.DtRecordData.Rows[1][5]);

            var newer = new StdDataFormat();
            newer.Load(new MemoryStream(TrendFile(3)));
            // Version 3 loads but is not valid; a path with no file gives Undefined.
            Assert.False(newer.IsValid());
            Assert.Equal(BaseFileType.Undefined, StdDataFormat.GetFileType(TalsaroXmlTests.TempFile("none.dat")));
        }

        [Fact]
        public void TrendRecordsBecomePlotsWithMissingPlotAtGap()
        {
            var std = new StdDataFormat();
            std.Load(new MemoryStream(TrendFile()));
            // Three records give four plots, because the jump from sequence 2 to 4 inserts a
            // separator plot.
            ArrayList plots = StdDataConverter.ToGraphPlotInfoList(std);

            Assert.Equal(4, plots.Count);
            var first = (GraphPlotInfo)plots[0];
            // Plot time is T0 plus seq seconds, plus the 250 ms field.
            Assert.Equal(T0.AddSeconds(1).AddMilliseconds(250), first.DateTimeGMT);
            Assert.Equal(1u, first.SeqNo);
            // Only the 106 entries become plot values, indexed 0 to 2 in definition order.
            Assert.Equal(new[] { DATA_TYPE.WORD, DATA_TYPE.FLOAT, DATA_TYPE.BCD16 }, new[] { first.GetType(0), first.GetType(1), first.GetType(2) });
            // Pressure 100 × 0.5 = 50; the float 2000 on the 0–4000 PLC range mapped to 0–100 is
            // also 50.
            Assert.Equal(50.0, first.GetEngValue(0));
            Assert.Equal(50.0, first.GetEngValue(1));
            Assert.Equal("LOT1", first.GetValue(GraphPlotInfo.PRODUCT_INDEX.LOT_NO));
            Assert.Equal(DATA_TYPE.OVERFLOW_SEPARATOR, ((GraphPlotInfo)plots[2]).GetType(0));
            Assert.Equal(4u, ((GraphPlotInfo)plots[3]).SeqNo);

            // an error code marks the record's data invalid
            var failed = new StdDataFormat();
            failed.Load(new MemoryStream(WriteStdFile(1, BaseFileType.TrendData, TrendEntries, 32, TrendRecord(1, 5, 100))));
            var plot = (GraphPlotInfo)StdDataConverter.ToGraphPlotInfoList(failed)[0];
            // Error 5 is copied to ErrorCode, and the values are typed INVALID.
            Assert.Equal(5, plot.ErrorCode);
            Assert.Equal(DATA_TYPE.INVALID, plot.GetType(0));
        }

        [Fact]
        public void GotDataLogFlagsMarkMissingSignals()
        {
            // flag bits are read from the lowest bit up; a FLOAT takes two bits and is missing when either is 0
            object[][] entries = { Entry(200, SystemDataTypeEnum.Uinteger, 4, "time", "sec"), Entry(201, SystemDataTypeEnum.Byte, 1, "flags"),
                Entry(202, SystemDataTypeEnum.Short, 2, "w1"), Entry(202, SystemDataTypeEnum.Single, 4, "f1"), Entry(202, SystemDataTypeEnum.Short, 2, "w2") };
            var std = new StdDataFormat();
            // Each 13-byte record holds time 4, flags 1, w1 2, f1 4 and w2 2. 0x0D is binary 1101:
            // bit 0 is set for w1. f1 uses bits 1 and 2, which are 0 and 1, so it is missing. Bit
            // 3 is set for w2.
            std.Load(new MemoryStream(WriteStdFile(1, BaseFileType.DataLog, entries, 13, bw => { bw.Write(UTime(T0)); bw.Write((byte)0x0D); bw.Write((short)1); bw.Write(2f); bw.Write((short)3); })));
            Assert.True(std.IsExistPlotDateFile);
            var plot = (GraphPlotInfo)StdDataConverter.ToGraphPlotInfoList(std)[0];
            Assert.Equal(new[] { false, true, false }, new[] { plot.IsMissingData(0), plot.IsMissingData(1), plot.IsMissingData(2) });
            // The raw flag byte is also kept on the plot.
            Assert.Equal(new byte[] { 0x0D }, plot.LogEnabledFlag);
            Assert.Equal(DATA_TYPE.FLOAT, plot.GetType(1));
        }

        // alarm file entries deliberately not in dataUse order
        static readonly object[][] AlarmEntries =
        {
            Entry(128, SystemDataTypeEnum.String, 16, "message"),
            Entry(120, SystemDataTypeEnum.Integer, 4, "id"),
            Entry(121, SystemDataTypeEnum.String, 2, "flag"),
            Entry(122, SystemDataTypeEnum.Uinteger, 4, "detect", "utime"), Entry(123, SystemDataTypeEnum.Short, 2, "detect ms", "msec"),
            Entry(124, SystemDataTypeEnum.Uinteger, 4, "recover", "utime"), Entry(125, SystemDataTypeEnum.Short, 2, "recover ms", "msec"),
            Entry(126, SystemDataTypeEnum.Uinteger, 4, "check", "utime"), Entry(127, SystemDataTypeEnum.Short, 2, "check ms", "msec"),
            Entry(129, SystemDataTypeEnum.Integer, 4, "group"),
            Entry(130, SystemDataTypeEnum.String, 12, "group name"),
        };

        static Action<BinaryWriter> AlarmRecord(int id, string flag, string message, int recoverAfter)
        {
            return bw =>
            {
                // Each 56-byte record holds message 16, id 4, flag 2, three time and millisecond
                // pairs of 6 each, group 4 and group name 12.
                Text(bw, message, 16); bw.Write(id); Text(bw, flag, 2);
                bw.Write(UTime(T0)); bw.Write((short)500);
                // Zero seconds means the alarm has not recovered.
                bw.Write(recoverAfter == 0 ? 0u : UTime(T0.AddSeconds(recoverAfter))); bw.Write((short)200);
                bw.Write(0u); bw.Write((short)0);
                bw.Write(7); Text(bw, "グループ", 12);
            };
        }

        [Fact]
        public void AlarmFileBecomesAlarmList()
        {
            var std = new StdDataFormat();
            std.Load(new MemoryStream(WriteStdFile(1, BaseFileType.AlarmData, AlarmEntries, 56, AlarmRecord(31, "1", "過熱", 90), AlarmRecord(32, "2", "start", 0))));
            // "alarm.dat" is stored on each alarm as its FileName.
            List<AlarmInfo> list = StdDataConverter.ToAlarmList(std, "dir", "alarm.dat");

            Assert.Equal(2, list.Count);
            AlarmInfo a = list[0];
            // Flag "1" gives a heavy alarm and flag "2" an event.
            Assert.Equal(new object[] { 31, AlarmInfo.ALARM_KIND.HEAVY, "過熱", 7, "グループ" }, new object[] { a.AlarmDetectId, a.AlarmKind, a.Message, a.GroupId, a.GroupName });
            Assert.Equal(T0.AddMilliseconds(500), a.DetectTimeGMT);
            // The repair span is recover minus detect: (T0 + 90 s + 200 ms) − (T0 + 500 ms) = 89.7
            // s.
            Assert.Equal("00:01:29.700", a.RepairTimeSpanStr);
            Assert.Equal(AlarmInfo.OPERATION_TYPE.NONE, a.OperationType);
            Assert.Equal("alarm.dat", a.FileName);
            Assert.Equal(AlarmInfo.ALARM_KIND.EVENT, list[1].AlarmKind);
            Assert.Equal(DateTime.MinValue, list[1].RecoverTimeGMT);
            // A zero recover time becomes DateTime.MinValue, and the span is shown as dashes.
            Assert.Equal("--:--:--.---", list[1].RepairTimeSpanStr);
        }

        [Fact]
        public void SmallConverters()
        {
            // Level "3" has no name and maps to an empty string.
            Assert.Equal(new[] { "Light Alarm", "Heavy Alarm", "event", "" }, Array.ConvertAll(new[] { "0", "1", "2", "3" }, StdDataConverter.GetAlarmLevelString));
            // Day 2 at 03:04:05 is 1 day + 3 h = 27 h after DateTime's start, printed as hours
            // padded to five digits.
            Assert.Equal("00027:04:05", StdDataConverter.GetAccumulateTimeString(new DateTime(1, 1, 2, 3, 4, 5)));
            // 1500 ns is 15 ticks of 100 ns after 1970; DBNull passes through as the same
            // instance.
            Assert.Equal(new DateTime(1970, 1, 1).AddTicks(15), StdDataConverter.NanoSecToDateTimeObject(1500L));
            Assert.Same(DBNull.Value, StdDataConverter.NanoSecToDateTimeObject(DBNull.Value));
            Assert.Equal((ushort)7, StdDataConverter.ConvertTrendDataObject(new byte[] { 7, 9 }));

            foreach (SystemDataTypeEnum type in new[] { SystemDataTypeEnum.SByte, SystemDataTypeEnum.Short, SystemDataTypeEnum.Byte, SystemDataTypeEnum.Ushort, SystemDataTypeEnum.Single,
                SystemDataTypeEnum.Double, SystemDataTypeEnum.String, SystemDataTypeEnum.Bit, SystemDataTypeEnum.Bcd16, SystemDataTypeEnum.Bcd32, SystemDataTypeEnum.Binary })
            {
                bool ok = false;
                // For each listed type, the round trip through DATA_TYPE must return the same
                // standard type and set ok.
                Assert.Equal(type, StdDataConverter.GetStdDatatype(StdDataConverter.GetDatatype((ushort)type), ref ok));
                Assert.True(ok);
            }
            Assert.Equal(DATA_TYPE.LONG, StdDataConverter.GetDatatype((ushort)SystemDataTypeEnum.Integer));
            // Integer maps to LONG; Char has no DATA_TYPE and maps to NA.
            Assert.Equal(DATA_TYPE.NA, StdDataConverter.GetDatatype((ushort)SystemDataTypeEnum.Char));
            bool converted = true;
            StdDataConverter.GetStdDatatype(DATA_TYPE.OVERFLOW_SEPARATOR, ref converted);
            // OVERFLOW_SEPARATOR has no standard type, so the flag is cleared.
            Assert.False(converted);
        }

        [Fact]
        public void FileTypeDescriptors()
        {
            // null means the file type has no menu title; AlarmLog and AlarmLogEx share a title,
            // as do the two recipe types and the two event types.
            var menus = new Dictionary<BaseFileType, string>
            {
                { BaseFileType.TrendData, null }, { BaseFileType.AlarmData, "Alarm_Event_Log" }, { BaseFileType.AlarmLog, "Alarm_Log" }, { BaseFileType.AlarmLogEx, "Alarm_Log" },
                { BaseFileType.Recipe, "Recipe_Log" }, { BaseFileType.RecipeEx, "Recipe_Log" }, { BaseFileType.OperationLog, "Operation_Log" },
                { BaseFileType.EventLogging, "Event_Log" }, { BaseFileType.DBEventData, "Event_Log" }, { BaseFileType.DataLog, null }, { BaseFileType.DataLogging, null },
                { BaseFileType.LoggingData, null }, { BaseFileType.DBTrendData, null },
            };
            foreach (var pair in menus)
            {
                IFileTypeDefine define = FileTypeDefineFactory.CreateFileTypeDefine(pair.Key);
                Assert.Equal(pair.Value, define.GetMenuTitle());
                // Every dialog title is a format string with a {0} slot.
                Assert.Contains("{0}", define.GetDialogTitle());
                Assert.NotNull(define.GetCsvFileInfoType());
            }
            IFileTypeDefine trend = FileTypeDefineFactory.CreateFileTypeDefine(BaseFileType.TrendData);
            Assert.Equal(LoggingProduct.Talsaro, trend.GetLoggingProduct());
            Assert.Equal("TALSARO_TREND", trend.GetCsvFileInfoType());
            Assert.Equal("Trend-{0}-{1}", trend.GetOutPutFileName());
            // Data use 100 with Uinteger becomes DATETIME, and a value with Bcd16 becomes BCD16.
            Assert.Equal("DATETIME", trend.GetCsvDataTypeInfoColumn(100, (ushort)SystemDataTypeEnum.Uinteger));
            Assert.Equal("BCD16", trend.GetCsvDataTypeInfoColumn(106, (ushort)SystemDataTypeEnum.Bcd16));
            // Undefined has no descriptor, so the factory returns null.
            Assert.Null(FileTypeDefineFactory.CreateFileTypeDefine(BaseFileType.Undefined));
        }
    }
}
