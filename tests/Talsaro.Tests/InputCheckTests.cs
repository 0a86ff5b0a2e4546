/*
 * Tests the input helpers: the key-press filters and the text and value-range checks in
 * RangeChecker and DataTypeUtil, MELSEC device address checking and normalising, DevDef parsing,
 * and ColumnSorter ordering for each column type. Each theory row gives an input and the outcome
 * expected for it.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Talsaro.App.Common;
using Xunit;

namespace Talsaro.Tests
{
    public class InputCheckTests
    {
        [Fact]
        public void KeyFiltersAndValueChecks()
        {
            var letter = new KeyPressEventArgs('a');
            Assert.False(RangeChecker.KeyPressDecNumCheck(letter));
            // A refused key is marked Handled, which in Windows Forms keeps the character out of
            // the text box.
            Assert.True(letter.Handled);
            Assert.True(RangeChecker.KeyPressHexNumCheck(new KeyPressEventArgs('F')));
            Assert.True(RangeChecker.KeyPressHostNameCheck(new KeyPressEventArgs('-')));
            Assert.True(RangeChecker.KeyPressRealNumCheckEX("1.5", 3, 0, new KeyPressEventArgs('e')));
            // The same text "1.5" accepts 'e' but refuses '.'.
            Assert.False(RangeChecker.KeyPressRealNumCheckEX("1.5", 1, 0, new KeyPressEventArgs('.')));
            Assert.True(RangeChecker.KeyPressRealNumCheckEX("", 0, 0, new KeyPressEventArgs('-')));   // a negative number starts with its sign
            Assert.True(RangeChecker.ContainsAsciiControlChars("a\tb"));
            // MidB counts bytes: from "abあい", skipping 1 byte and taking 3 gives 'b' (one byte)
            // plus 'あ' (two bytes).
            Assert.Equal("bあ", RangeChecker.MidB("abあい", 1, 3));

            Assert.False(DataTypeUtil.IsNumericDataType(Define.DATA_TYPE.BIT));
            Assert.False(DataTypeUtil.IsAvailableDataType(Define.DATA_TYPE.ALARM));
            Assert.True(DataTypeUtil.GetRangeValue(Define.DATA_TYPE.UWORD, out double min, out double max));
            // UWORD spans up to 65535; STRING has no numeric range, so the call returns false.
            Assert.Equal(65535, max);
            Assert.False(DataTypeUtil.GetRangeValue(Define.DATA_TYPE.STRING, out min, out max));
            Assert.Equal(DataTypeUtil.RangeCheckResult.IN_RANGE, DataTypeUtil.TryParseNumberPercent("50%", 0, 100, out double pct));
            Assert.Equal(50, pct);
            // A plain number is read without a percent sign, and 0.55 comes back as 0.5.
            DataTypeUtil.TryParseNumberPercent("0.55", 0, 100, out pct);
            Assert.Equal(0.5, pct);
            Assert.Equal(DataTypeUtil.RangeCheckResult.OVER_MAX, DataTypeUtil.TryParseNumberPercent("150", 0, 100, out pct));
            DataTypeUtil.GetRangeValue(Define.DATA_TYPE.BCD16, out min, out max);     // BCD digits up to 9999
            Assert.True(DataTypeUtil.IsRangeCheck(Define.DATA_TYPE.BCD16, 9999.0, min, max));
            // 10000 needs a fifth BCD digit, so it is out of range.
            Assert.False(DataTypeUtil.IsRangeCheck(Define.DATA_TYPE.BCD16, 10000.0, min, max));
            Assert.False(DataTypeUtil.IsAvailableValue(float.NaN));
            Assert.Equal(Define.DATA_TYPE.BCD32, DataTypeUtil.ConvertStringToDataType("BCD32"));
        }

        [Theory]
        [InlineData("XA0", Define.CPU_SERIES.Q_QnA, "X0A0", Define.MELSEC_DEVICE_CLASS.BIT)]
        [InlineData("D0100", Define.CPU_SERIES.Q_QnA, "D100", Define.MELSEC_DEVICE_CLASS.NA)]
        [InlineData("D100.f", Define.CPU_SERIES.Q_QnA, "D100.F", Define.MELSEC_DEVICE_CLASS.BIT)]
        [InlineData("LTN10", Define.CPU_SERIES.IQR, "LTN10", Define.MELSEC_DEVICE_CLASS.DWORD)]
        [InlineData("LTN10", Define.CPU_SERIES.Q_QnA, null, Define.MELSEC_DEVICE_CLASS.NA)]
        [InlineData("LTN10.1", Define.CPU_SERIES.IQR, null, Define.MELSEC_DEVICE_CLASS.BIT)]
        [InlineData("D100.10", Define.CPU_SERIES.Q_QnA, null, Define.MELSEC_DEVICE_CLASS.NA)]
        public void MelsecDeviceAddresses(string address, Define.CPU_SERIES series, string expected, Define.MELSEC_DEVICE_CLASS cls)
        {
            // Expected results: XA0 becomes X0A0, D0100 loses its zero to become D100, and a bit
            // suffix is upper-cased. LTN is accepted only for IQR, and a two-digit bit number .10
            // is rejected. A null expected address marks a rejected row.
            bool ok = RangeChecker.CheckAvailableDevice(Define.PLC_DRIVER_TYPE.EZPARTS, series, address, out Define.MELSEC_DEVICE_CLASS deviceClass, out string mod, out _, Define.PC_BOARD_TYPE.NONE);
            Assert.Equal(expected != null, ok);
            Assert.Equal(cls, deviceClass);
            if (ok)
            {
                Assert.Equal(expected, mod);
            }
        }

        [Fact]
        public void DevDefParsesAndCompares()
        {
            var dev = new DevDef(new SupDevList(), "x1f.a");
            Assert.True(dev.IsValid);
            Assert.Equal("X1F.A", dev.Addr);
            Assert.Equal(Define.MELSEC_DEVICE_TYPE.X, dev.DevType);
            // EqualParsing compares parsed addresses, so X01F.A still matches despite the leading
            // zero, but X1F without the bit part does not.
            Assert.True(dev.EqualParsing("X01F.A"));
            Assert.False(dev.EqualParsing("X1F"));
            Assert.Equal(Define.MELSEC_DEVICE_TYPE.ZR, new DevDef(new SupDevList(), "ZR12").DevType);
            Assert.False(new DevDef(new SupDevList(), "Q1").IsValid);
            // Q is not a device type here, and D alone has no number.
            Assert.False(new DevDef(new SupDevList(), "D").IsValid);
        }

        [Theory]
        [InlineData(Define.COLUMN_TYPE.DEVICE, "X9,X1A,D9,D10,XA0,Y0", "X9,X1A,XA0,Y0,D9,D10")]
        [InlineData(Define.COLUMN_TYPE.DEVICE_LABEL, "W1.F,W1.2,label,W0", "label,W0,W1.2,W1.F")]
        [InlineData(Define.COLUMN_TYPE.NUMBER_D, "2.5,-1,10", "-1,2.5,10")]
        [InlineData(Define.COLUMN_TYPE.STRING, "b,a,c", "a,b,c")]
        public void ColumnSorterOrders(Define.COLUMN_TYPE type, string values, string expected)
        {
            // Column 0 holds the original position, and column 1 holds the value that is sorted.
            ListViewItem[] items = values.Split(',').Select((v, i) => new ListViewItem(new[] { i.ToString(), v })).ToArray();
            // Given the row data, DEVICE puts X before Y before D and compares hex numbers by
            // value (X9=9 < X1A=26 < XA0=160); DEVICE_LABEL puts labels first, and NUMBER_D sorts
            // by number.
            Array.Sort(items, new ColumnSorter { SortColNum = 1, SortColType = type });
            Assert.Equal(expected, string.Join(",", items.Select(it => it.SubItems[1].Text)));
            Array.Sort(items, new ColumnSorter { SortColNum = 1, SortColType = type, SortOrder = Define.COLUMN_SORT_ORDER.DESCENDING });
            // Descending order is the exact reverse of the ascending order.
            Assert.Equal(Enumerable.Reverse(expected.Split(',')), items.Select(it => it.SubItems[1].Text));
        }
    }
}
