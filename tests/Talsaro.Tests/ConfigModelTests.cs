/*
 * BuildTree builds a one-project, one-server, one-driver, one-group configuration tree for these
 * tests. The tests then check lookups through the tree and the group's size, counted in words.
 * They also cover how deep Clone and CloneFull copy, how alarm lists are deleted, and how a signal
 * keeps its scale text when cloned.
 */
using Talsaro.App.Common;
using Xunit;

namespace Talsaro.Tests
{
    public class ConfigModelTests
    {
        // Project 1 / server 2 / driver 3 with signals 10 (WORD), 11 (FLOAT), 12 (STRING 5), group 4, guard-band alarms.
        internal static GroupConfig BuildTree(out ProjectConfig pc, out DriverConfig driver)
        {
            pc = new ProjectConfig { ProjectId = 1, ProjectName = "P" };
            var server = new ServerConfig { ServerId = 2, Host = "127.0.0.1", ParentProjectConfig = pc };
            pc.AddServerConfig(server);
            driver = new PcDriverConfig { DriverId = 3, ParentServerConfig = server };
            server.AddDriverConfig(driver);
            var types = new[] { Define.DATA_TYPE.WORD, Define.DATA_TYPE.FLOAT, Define.DATA_TYPE.STRING };
            for (int i = 0; i < 3; i++)
            {
                // Every signal gets StringLength 5, but the size check below shows it only counts
                // for the STRING signal.
                driver.AddSignalList(new SignalConfig { SignalID = 10 + i, SignalName = "S" + i, DeviceAddress = "D" + i, DataType = types[i], StringLength = 5, ParentDriverConfig = driver });
            }
            var gc = new GroupConfig { GroupID = 4, GroupName = "G", ParentDriverConfig = driver };
            driver.AddGroupList(gc);
            // Only signals 10 and 11 join the group; 12 is kept for use as the lot-number signal.
            for (int i = 0; i < 2; i++)
            {
                SignalConfig sc = driver.GetSignalConfig(10 + i);
                gc.AddGroupSignal(ref sc, i);
            }
            return gc;
        }

        [Fact]
        public void TreeLookUpsAndGroupBookkeeping()
        {
            GroupConfig gc = BuildTree(out ProjectConfig pc, out DriverConfig driver);
            driver.AddAlarmList(new AlarmConfig { AlarmID = 7, AlarmWatchType = AlarmInfo.ALARM_WATCH_TYPE.GRAPH, CompareId = 11 });
            driver.AddAlarmList(new AlarmConfig { AlarmID = 8, AlarmWatchType = AlarmInfo.ALARM_WATCH_TYPE.CONSTANT, CompareId = 11 });

            Assert.Same(gc, pc.GetGroupConfig(2, 3, 4));
            Assert.Same(driver, pc.GetServerById(2).GetDriverById(3));
            // No driver 9 exists, so the lookup gives null.
            Assert.Null(pc.GetGroupConfig(2, 9, 4));
            Assert.Equal(8, driver.GetAlarmById(8).AlarmID);
            // Only alarm 7, watch type GRAPH, counts as guard band; alarm 8 compares the same
            // signal but is CONSTANT.
            Assert.Equal(new[] { 7 }, driver.GetGuardBandAlarmsBySignalId(11).ConvertAll(a => a.AlarmID));

            Assert.Equal(3, gc.SignalTotalSize);          // WORD 1 + FLOAT 2
            gc.LotNumberSignalId = 12;                    // STRING 5 -> 3 words
            Assert.Equal(6, gc.SignalTotalSize);
            gc.LotNumberSignalId = 12;                    // set again: the old lot signal's words are taken off first
            Assert.Equal(6, gc.SignalTotalSize);
            // Built from the server, driver and group ids 2, 3 and 4.
            Assert.Equal("S2_D3_G4", gc.ToStringForFile());
            Assert.Equal(2, gc.ShowSignalCount);
            gc.RemoveSignalConfigByIndex(0);
            // Removing index 0, the one-word WORD signal, takes the size from 6 to 5 and the show
            // count from 2 to 1.
            Assert.Equal(5, gc.SignalTotalSize);
            Assert.Equal(1, gc.ShowSignalCount);
            Assert.True(gc.AddShowSignalByIndex(0));

            GroupConfig clone = gc.Clone();
            // Clone shares the Signals list. CloneFull copies the signals, and its show signals
            // point at those copies.
            Assert.Same(gc.Signals, clone.Signals);
            GroupConfig full = gc.CloneFull();
            Assert.NotSame(gc.GetSignalConfigByIndex(0), full.GetSignalConfigByIndex(0));
            Assert.Same(full.GetSignalConfigByIndex(0), full.GetShowSignal(0).signal);
            Assert.Equal(gc.SignalTotalSize, full.SignalTotalSize);
        }

        [Fact]
        public void CloneFullKeepsItsClonedLotSignals()
        {
            GroupConfig gc = BuildTree(out _, out _);
            gc.LotNumberSignalId = 12;
            gc.LotTypeSignalId = 10;
            GroupConfig full = gc.CloneFull();
            Assert.NotSame(gc.LotNumberSignalConfig, full.LotNumberSignalConfig);
            Assert.NotSame(gc.LotTypeSignalConfig, full.LotTypeSignalConfig);
            Assert.Equal(12, full.LotNumberSignalId);
            Assert.Equal(gc.SignalTotalSize, full.SignalTotalSize);
        }

        [Fact]
        public void DeleteAlarmListRemovesNeighboursWithTheSameId()
        {
            BuildTree(out _, out DriverConfig driver);
            foreach (int id in new[] { 1, 5, 5, 2 })
            {
                driver.AddAlarmList(new AlarmConfig { AlarmID = id });
            }
            driver.DeleteAlarmList(5);
            Assert.Null(driver.GetAlarmById(5));
            // Ids 1, 5, 5, 2: both adjacent 5s go, leaving 1 and 2.
            Assert.Equal(2, driver.AlarmList.Count);
        }

        [Fact]
        public void SignalCloneKeepsRangeScaleText()
        {
            var sc = new SignalConfig { SignalName = "A", ConvertFlag = EngValueConvert.ConvetFlagType.RANGE_CONVERT, Scale = 0.01, ScaleText = "x0.01" };
            // With RANGE_CONVERT, ValueConvertString returns the ScaleText, and Clone keeps it.
            Assert.Equal("x0.01", sc.Clone().ValueConvertString);
        }
    }
}
