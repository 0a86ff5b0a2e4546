/*
 * Builds OpenParam from a driver config and from another OpenParam. Checks that each instance
 * looks up its CPU series from its own CPU type text. Checks that SetOpenParamForSim overwrites
 * the unit, protocol, I/O, port and station fields with presets that depend on both the simulator
 * type and the series.
 */
using Talsaro.App.Common;
using Xunit;

namespace Talsaro.Tests
{
    public class OpenParamTests
    {
        [Fact]
        public void CopiesLooksUpSeriesAndSetsSimulatorPresets()
        {
            var ez = new EZPartsDriverConfig { CpuTypeStr = "R04", CpuType = 0x1001, HostAddress = "127.0.0.1", PortNumber = 5002, StationNumber = 3, IsOtherStation = true };
            var r04 = new OpenParam(ez);
            Assert.Equal(Define.CPU_SERIES.IQR, r04.CpuSeries);
            Assert.Equal("127.0.0.1", r04.HostAddress);
            Assert.Equal(5002, r04.PortNumber);
            // The copy constructor carries over the other-station flag that came from the driver
            // config.
            Assert.True(new OpenParam(r04).IsOtherStation);

            // each OpenParam keeps its own series
            var q = new OpenParam(new EZPartsDriverConfig { CpuTypeStr = "Q06H" });
            Assert.Equal(Define.CPU_SERIES.Q_QnA, q.CpuSeries);
            Assert.Equal(Define.CPU_SERIES.IQR, r04.CpuSeries);
            // The exact text "Q06HCPU" is not recognised and yields NONE, although "Q06H" gives
            // Q_QnA.
            Assert.Equal(Define.CPU_SERIES.NONE, new OpenParam { CpuTypeStr = "Q06HCPU" }.CpuSeries);

            q.SetOpenParamForSim(Define.SIMULATER_TYPE.SIMULATOR);
            Assert.Equal(new[] { 11, 6, 0x3FF, 255 }, new[] { q.UnitType, q.ProtocolType, q.IONumber, q.StationNumber });
            r04.SetOpenParamForSim(Define.SIMULATER_TYPE.SIMULATOR);
            // For the IQR series the same SIMULATOR preset leaves IONumber at 0, where the Q
            // series above got 0x3FF.
            Assert.Equal(0, r04.IONumber);
            r04.SetOpenParamForSim(Define.SIMULATER_TYPE.SIMULATOR2);
            Assert.Equal(48, r04.UnitType);
            r04.SetOpenParamForSim(Define.SIMULATER_TYPE.SIMULATOR3);
            // SIMULATOR3 also rewrites PortNumber to 1, so the configured port does not survive
            // this preset.
            Assert.Equal(new[] { 49, 1, 0x3FF }, new[] { r04.UnitType, r04.PortNumber, r04.IONumber });
        }
    }
}
