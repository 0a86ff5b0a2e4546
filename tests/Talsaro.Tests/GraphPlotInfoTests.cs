/*
 * Builds one GraphPlotInfo with five PLC signals and a lot number, then checks how it displays
 * values and applies engineering conversion. It then writes the plot to one CSV line and parses
 * that line into a fresh object, comparing header fields, values, missing flags and converters. A
 * theory checks that LogEnabledFlag survives the same round trip when it is null, empty or three
 * bytes long. The last test covers EngValueConvert's conversions and scale helpers.
 */
using System;
using System.Linq;
using Talsaro.App.Common;
using Xunit;
using DT = Talsaro.App.Common.Define.DATA_TYPE;
using Form = Talsaro.App.Common.Define.DISP_FORM_OF_SIGNAL_VALUE;

namespace Talsaro.Tests
{
    public class GraphPlotInfoTests
    {
        /// <summary>
        /// A RANGE_CONVERT with factor 0.1. The round trip expects this very instance back from
        /// GetEngValConf (Assert.Same), so the holder must hand out one object per setting.
        /// </summary>
        private static readonly EngValueConvert Range = EngValueConvertHolder.GetInstance(EngValueConvert.ConvetFlagType.RANGE_CONVERT, 0.1, 0, 0, 0, 0);

        /// <summary>
        /// Every header field gets a distinct value, so a swapped field would show in the round
        /// trip. The float is added with true, which the test later sees as missing data. The
        /// string has a comma and quotes to test CSV quoting.
        /// </summary>
        private static GraphPlotInfo Plot(byte[] logEnabled)
        {
            var plot = new GraphPlotInfo(5)
            {
                ServerId = 1, DriverId = 2, GroupId = 3, DateTimeGMT = new DateTime(2024, 1, 2, 3, 4, 5, 6), SeqNo = 7, ErrorCode = -1,
                LogEnabledFlag = logEnabled, DataLoggingIndex = 9, TriggerOccurredFlag = Define.HsdlTriggerCondition.ON, RecordIndex = 12,
            };
            plot.AddPlcSignal(0, DT.BIT, (short)1);
            plot.AddPlcSignal(1, DT.WORD, (short)-5, Range);
            plot.AddPlcSignal(2, DT.FLOAT, 1.5f, true);
            plot.AddPlcSignal(3, DT.STRING, "LOT,\"A\"");
            plot.AddPlcSignal(4, DT.UWORD, (ushort)0x4142);
            plot.SetProductSignal(GraphPlotInfo.PRODUCT_INDEX.LOT_NO, DT.STRING, "L-001", EngValueConvertHolder.ENG_VALUE_TYPE_NONE);
            return plot;
        }

        [Fact]
        public void FormatsConvertsAndRoundTripsOneCsvLine()
        {
            GraphPlotInfo plot = Plot(new byte[] { 1, 0, 255 });
            Assert.Equal("ON", GraphPlotInfo.GetDispSignalValueString(plot, 0, Form.DEC, false, null));
            // The WORD value goes through Range: -5 × 0.1 = -0.5.
            Assert.Equal("-0.5", GraphPlotInfo.GetDispSignalValueString(plot, 1, Form.DEC, false, null));
            Assert.Equal(GraphPlotInfo.DATA_MISSING, GraphPlotInfo.GetDispSignalValueString(plot, 2, Form.DEC, false, null));
            Assert.Equal("4142", plot.GetValueString(4, Form.HEX));
            // ASCII form puts the low byte first, so 0x42 then 0x41 give "BA".
            Assert.Equal("BA", plot.GetValueString(4, Form.ASCII));
            // A 15-character string is cut to its first 12 characters plus "...".
            Assert.Equal("ABCDEFGHIJKL...", GraphPlotInfo.ToDispSignalValueString("ABCDEFGHIJKLMNO", DT.STRING, Form.DEC, false));
            Assert.Equal("Inf", GraphPlotInfo.ToDispSignalValueString(float.PositiveInfinity, DT.FLOAT, Form.DEC, true));
            Assert.Equal("L-001", OutputFormat.PlotValueToString(plot, GraphPlotInfo.PRODUCT_INDEX.IDX_LOT_NO));
            Assert.Equal(0x4142, OutputFormat.PlotValueToInteger(plot, 4));
            Assert.Equal("T: D0[mm]", OutputFormat.MakeSignalName(new SignalConfig { SignalName = "T", DeviceAddress = "D0", Unit = "mm" }));
            Assert.Equal(-0.5, plot.GetEngValue(1), 9);

            // The method takes the plot to write as an argument, and the parse fills the object
            // passed by ref.
            string line = plot.convertGraphPlotInfoToCSVString(plot);
            var back = new GraphPlotInfo();
            back.convertCSVStringToGraphPlotInfo(line, ref back);
            Assert.Equal(plot.DateTimeGMT, back.DateTimeGMT);
            Assert.Equal(new object[] { 1, 2, 3, 7u, -1, 9u, 12u }, new object[] { back.ServerId, back.DriverId, back.GroupId, back.SeqNo, back.ErrorCode, back.DataLoggingIndex, back.RecordIndex });
            Assert.Equal(Define.HsdlTriggerCondition.ON, back.TriggerOccurredFlag);
            Assert.Equal(new object[] { (short)1, (short)-5, 1.5f, "LOT,\"A\"", (ushort)0x4142 }, new[] { 0, 1, 2, 3, 4 }.Select(back.GetValue));
            Assert.True(back.IsMissingData(2));
            Assert.Same(Range, back.GetEngValConf(1));
            Assert.Equal("L-001", GraphPlotInfo.GetDispLotNoString(back, true));
            // a truncated line is no plot
            Assert.Throws<IndexOutOfRangeException>(() => back.convertCSVStringToGraphPlotInfo(line.Substring(0, line.IndexOf(",(")), ref back));
        }

        [Theory]
        [InlineData(null)]
        [InlineData(new byte[0])]
        [InlineData(new byte[] { 1, 0, 255 })]
        public void LogEnabledFlagRoundTrips(byte[] flags)
        {
            GraphPlotInfo plot = Plot(flags);
            var back = new GraphPlotInfo();
            back.convertCSVStringToGraphPlotInfo(plot.convertGraphPlotInfoToCSVString(plot), ref back);
            Assert.Equal(flags, back.LogEnabledFlag);
        }

        [Fact]
        public void EngineeringUnitConversion()
        {
            // The test shows this converter maps 500 to 0 and 1000 to 100, and passes infinity
            // through unchanged.
            EngValueConvert eng = EngValueConvertHolder.GetInstance(EngValueConvert.ConvetFlagType.ENG_VALUE_CONVERT, 0.1, 1000, 0, 100, -100);
            Assert.Equal(0, eng.ConvertValue(500));
            // The "@"-separated string form with flag 2 and the same numbers gives the same
            // mapping.
            Assert.Equal(100, EngValueConvertHolder.GetInstance("2@0.1@1000@0@100@-100").ConvertValue(1000));
            Assert.Equal(double.PositiveInfinity, eng.ConvertValue(double.PositiveInfinity));
            // 250 × 0.1 = 25.
            Assert.Equal(25, Range.ConvertValue(250), 9);
            // A NONE flag ignores the numbers and returns the shared ENG_VALUE_TYPE_NONE instance.
            Assert.Same(EngValueConvertHolder.ENG_VALUE_TYPE_NONE, EngValueConvertHolder.GetInstance(EngValueConvert.ConvetFlagType.NONE, 1, 2, 3, 4, 5));
            Assert.Equal("x 1/100", EngValueConvert.getScaleText(0.01));
            Assert.Equal(1000, EngValueConvert.getScaleValue("x 1000"));
            Assert.Equal(EngValueConvert.ErrorType.ERROR_SCALE, EngValueConvert.CheckInputScaleValue(0.5));
            // The scale choice table has 14 rows.
            Assert.Equal(14, EngValueConvert.CreateScaleDataSource().Rows.Count);
            // A WORD signal with a conversion is reported as DOUBLE, since its converted values
            // are fractional.
            Assert.Equal(DT.DOUBLE, EngValueConvert.GetDataType(new SignalConfig { DataType = DT.WORD, ConvertFlag = EngValueConvert.ConvetFlagType.RANGE_CONVERT }));
        }
    }
}
