/*
 * Round-trips a data registration request through Write and Read, and checks that malformed
 * request files make Read return false with an error message. UseDataHome points TALSARO_DATA_HOME
 * at a folder named after the process id. Every test in the run therefore sets the same value, and
 * Write places its files under that folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using Talsaro.App.Common;
using Xunit;

namespace Talsaro.Tests
{
    public class DataRegistConfigTests
    {
        /// <summary>One TALSARO_DATA_HOME for the whole test run, so tests that set it in parallel agree.</summary>
        internal static string UseDataHome()
        {
            string home = Path.Combine(Path.GetTempPath(), "talsaro-data-" + Process.GetCurrentProcess().Id);
            Environment.SetEnvironmentVariable("TALSARO_DATA_HOME", home);
            return home;
        }

        [Fact]
        public void WritesAndReadsARequestFile()
        {
            string home = UseDataHome();
            var config = new DataRegistConfig();
            config.AddRegistTrend(1, 2, 3, 4);
            // LastAddItem is the trend entry just added, so the history info attaches to it and is
            // read back through GetHistInfo(0).
            config.LastAddItem.AddHistInfo(new DataRegistConfig.HIST_INFO(100, 1));
            config.AddRegistAlarm(1, 2, 5);
            // The alarm entry is added after the trend entry, which is why Read returns it second
            // at index 1.
            Assert.True(config.Write());
            Assert.StartsWith(Path.Combine(home, "DataRegist"), config.GetFilePath());

            var read = new DataRegistConfig();
            Assert.True(read.Read(config.GetFilePath()));
            Assert.Equal(2, read.RegistInfos.Count);
            DataRegistConfig.RegistInfo trend = read.RegistInfos[0];
            Assert.Equal(new[] { 1, 2, 3, 4 }, new[] { trend.ProjectId, trend.ServerId, trend.DriverId, trend.GroupId });
            Assert.Equal(100, trend.GetHistInfo(0).histId);
            Assert.Equal(Define.DATA_REGIST_TYPE_ALARM, read.RegistInfos[1].DataType);
            Assert.Equal(5, read.RegistInfos[1].DriverId);
        }

        [Theory]
        [InlineData("<regist target=\"db\" datatype=\"trend\"><project_id></project_id></regist>")]
        [InlineData("<filelist><file hist_id=\"1\" sub_id=\"2\"/></filelist>")]
        public void ReadReportsAnError(string body)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "<dataregistlist>" + body + "</dataregistlist>");
            var read = new DataRegistConfig();
            Assert.False(read.Read(path));
            Assert.NotEqual("", read.GetLastError());
        }
    }
}
