/*
 * Pins DateUtil's text formats, parsing, local and GMT conversion, time_t conversion and cycle
 * rounding with fixed values. A DateTime one year past DateTime.MinValue serves as the empty
 * value. It formats as DateTimeEmptyString and is also what an unparseable string, such as one
 * with month 13, converts to.
 */
using System;
using Talsaro.App.Common;
using Xunit;

namespace Talsaro.Tests
{
    public class DateUtilTests
    {
        [Fact]
        public void FormatsParsesAndConverts()
        {
            var dt = new DateTime(2024, 1, 2, 3, 4, 5, 678);
            Assert.Equal("2024/01/02 03:04:05.678", DateUtil.MakeTimeString(dt));
            Assert.Equal("20240102_030405.678", DateUtil.MakeTimeStringForFilename(dt));
            Assert.Equal(DateUtil.DateTimeEmptyString, DateUtil.MakeTimeString(new DateTime().AddYears(1)));
            Assert.Equal(dt, DateUtil.ConvertStrToDateTime(DateUtil.MakeTimeString(dt)));
            Assert.Equal(new DateTime().AddYears(1), DateUtil.ConvertStrToDateTime("2024/13/02 03:04:05.678"));
            Assert.False(DateUtil.CheckDateStringFormat("2024/01/02 03:04"));

            DateTime gmt = DateUtil.ConvertToGmtDateTime(dt);
            Assert.Equal(DateUtil.MakeTimeString(dt.ToUniversalTime()), DateUtil.MakeGmtTimeString(dt));
            Assert.Equal(dt, DateUtil.ConvertToLocalDateTime(gmt));
            Assert.Equal(gmt, DateUtil.ConvertStrToGmtDateTime("2024/01/02 03:04:05.678"));

            // The same count of seconds converts to this DateTime and back unchanged.
            Assert.Equal(1000000000u, DateUtil.ConvertDateTimeToTime_T(new DateTime(2001, 9, 9, 1, 46, 40)));
            Assert.Equal(new DateTime(2001, 9, 9, 1, 46, 40), DateUtil.ConvertTime_TToDateTime(1000000000));

            // Rounding to the nearest 100 ms cycle: 96 ms goes up to 100, and 49 ms goes down to
            // 0. A time 40 ms before midnight rounds up across the day boundary.
            Assert.Equal(new DateTime(2024, 1, 1, 0, 0, 0, 100), DateUtil.CorrectedTimeCloseToCycleTime(new DateTime(2024, 1, 1, 0, 0, 0, 96), 100));
            Assert.Equal(new DateTime(2024, 1, 1, 0, 0, 0, 0), DateUtil.CorrectedTimeCloseToCycleTime(new DateTime(2024, 1, 1, 0, 0, 0, 49), 100));
            Assert.Equal(new DateTime(2024, 1, 1), DateUtil.CorrectedTimeCloseToCycleTime(new DateTime(2023, 12, 31, 23, 59, 59, 960), 100));
        }

        [Theory]
        [InlineData(1, 45, "01:45:00.000")]
        [InlineData(26, 0, "26:00:00.000")]
        public void TimeSpanHoursAreNotRounded(int hours, int minutes, string expected)
        {
            // The hour field counts total hours, so 26 hours prints as 26 rather than wrapping
            // into a day part.
            Assert.Equal(expected, DateUtil.MakeTimeSpanString(new TimeSpan(hours, minutes, 0)));
        }
    }
}
