/*
 * Round-trips three kinds of settings file through TalsaroXmlWriter and TalsaroXmlReader. A
 * project built with five driver types, three alarm watch types, level and edge groups, a monitor
 * and database tables, a Tmpds file and a Patlite file are each written, read back and written
 * again, and the two outputs must match as text. The helpers fill every driver of the project with
 * the same contents. A last test reads a version 2.0 project from memory to show how older
 * elements and values map onto the current model. Unknown driver or group types make a read or
 * write fail.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Talsaro.App.Common;
using Talsaro.App.Parser;
using Xunit;

namespace Talsaro.Tests
{
    public class TalsaroXmlTests
    {
        /// <summary>
        /// Each file gets its own new folder under the temp directory, so files named alike in
        /// different tests don't overwrite each other.
        /// </summary>
        internal static string TempFile(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }

        /// <summary>
        /// Creates a signal with fixed settings and adds it to the driver's signal list, which
        /// later lookups by id depend on; a BIT signal gets no value conversion, every other type a
        /// range conversion.
        /// </summary>
        static SignalConfig Signal(DriverConfig d, int id, Define.DATA_TYPE type, string addr)
        {
            var sc = new SignalConfig { SignalID = id, SignalName = "sig" + id, DeviceAddress = addr, OpcTagName = "tag." + id, DataType = type, StringLength = 8, Unit = "mm",
                DMinValue = -5, DMaxValue = 500, ConvertFlag = (type == Define.DATA_TYPE.BIT) ? EngValueConvert.ConvetFlagType.NONE : EngValueConvert.ConvetFlagType.RANGE_CONVERT, Scale = 0.5, PlcValueMin = 0, PlcValueMax = 4000, EngValueMin = 1, EngValueMax = 2, ParentDriverConfig = d };
            d.AddSignalList(sc);
            return sc;
        }

        // signals 1 BIT, 2 WORD, 3 FLOAT, 4 DOUBLE, 5 STRING; alarms 10 constant (heavy), 11 timeout (light), 12 band (event);
        // group 20 level trigger, group 21 edge trigger with end detail; monitor 30; trend and alarm DB tables
        static void AddContents(DriverConfig d)
        {
            // Each counter is one above the highest id of its kind added below: signals 1 to 5
            // give 6, groups 20 and 21 give 22, monitor 30 gives 31, and table ids 0 and 1 give 2.
            d.SequentialSignalId = 6; d.SequentialGroupId = 22; d.SequentialMonitorId = 31; d.SequentialDatabaseId = 2;
            var types = new[] { Define.DATA_TYPE.BIT, Define.DATA_TYPE.WORD, Define.DATA_TYPE.FLOAT, Define.DATA_TYPE.DOUBLE, Define.DATA_TYPE.STRING };
            // Five signals, ids 1 to 5 at D100 to D104, one per data type in the order listed.
            for (int i = 0; i < types.Length; i++) Signal(d, i + 1, types[i], "D" + (100 + i));

            // Each condition fills the value field matching its signal's type: LVal for the BIT
            // and WORD signals, FVal for FLOAT signal 3, DVal for DOUBLE signal 4.
            var constant = new AlarmConfig { AlarmID = 10, AlarmWatchType = AlarmInfo.ALARM_WATCH_TYPE.CONSTANT, AlarmLevel = Define.ALARM_LEVEL.HEAVY_ALARM, Message = "over", PlcWriteEnable = true, PlcWriteDevice = "M10", PlcOffDelayMin = 3, MailSendEnable = true, MailFormatId = 2 };
            constant.AddSaveCondition(Define.SAVE_COND_SIGNAL_TYPE.ALARM_DETECT, new AlarmSignalCond { SignalId = 2, Operator = "GT", LVal = 300 });
            constant.AddSaveCondition(Define.SAVE_COND_SIGNAL_TYPE.ALARM_RECOVER, new AlarmSignalCond { SignalId = 3, Operator = "LE", FVal = 1.5F });
            var timeout = new AlarmConfig { AlarmID = 11, AlarmWatchType = AlarmInfo.ALARM_WATCH_TYPE.TIMEOUT, AlarmLevel = Define.ALARM_LEVEL.LIGHT_ALARM, TimeOutValue = 60, Message = "slow" };
            timeout.AddSaveCondition(Define.SAVE_COND_SIGNAL_TYPE.ALARM_DETECT, new AlarmSignalCond { SignalId = 1, Operator = "RE", LVal = 1 });
            // A second detect condition on the same alarm, set apart by Index = 1.
            timeout.AddSaveCondition(Define.SAVE_COND_SIGNAL_TYPE.ALARM_DETECT, new AlarmSignalCond { Index = 1, SignalId = 4, Operator = "EQ", DVal = 2.25 });
            var band = new AlarmConfig { AlarmID = 12, AlarmWatchType = AlarmInfo.ALARM_WATCH_TYPE.GRAPH, AlarmLevel = Define.ALARM_LEVEL.EVENT, CompareId = 3, BaseGraphName = "base", Message = "band" };
            // The graph alarm carries a full BaseGraphInfo, so all of its fields take part in the
            // text comparison.
            band.BaseGraphInfo = new BaseGraphInfo { GroupName = "g", ProjectName = "p", DriverComment = "c", Cycle = 100, SignalName = "sig3", DataType = 8, Comment = "bg", RangeMin = -1, RangeMax = 9,
                Average = 3, TolerranceLevel = 2, BaseColorNum = 4, BaseGraphStyle = 1, UpperLimit = 7.5, LowerLimit = 0.5, BaseData = 2 };
            band.BaseGraphInfo.StartTrigger = new StartTriggerData { Signal = "sig1", Cond = "RE", Val = "1" };
            // PlotNum matches the three values in each PlotData list, here and in the max and min
            // graphs.
            band.BaseGraphInfo.GraphData = new GraphData { PlotData = new List<double> { 1, 2.5, 3 }, PlotNum = 3, PlotStr = "1,2.5,3" };
            band.BaseGraphInfo.MultiGraph.MaxGraph = new GraphData { PlotData = new List<double> { 2, 3.5, 4 }, PlotNum = 3, PlotStr = "max" };
            band.BaseGraphInfo.MultiGraph.MinGraph = new GraphData { PlotData = new List<double> { 0, 1.5, 2 }, PlotNum = 3, PlotStr = "min" };
            band.AddSaveCondition(Define.SAVE_COND_SIGNAL_TYPE.ALARM_DETECT, new AlarmSignalCond { SignalId = 1, Operator = "RE", LVal = 1 });
            // Alarms registered here are read back after the load through GetAlarmById.
            d.AddAlarmList(constant); d.AddAlarmList(timeout); d.AddAlarmList(band);

            // Both lot signal ids point at signal 5, the STRING signal, which the groups below do
            // not sample.
            var level = new GroupConfig { GroupID = 20, GroupName = "lv", IsEffectiveGroup = true, SamplingCycle = 100, GraphRefreshCycle = 500, PreSaveTime = 5, PostSaveTime = 6, IsAutoDelete = true,
                LotNumberSignalId = 5, LotTypeSignalId = 5, IsAutoAccumulate = true, IsVideoSave = true, IsAutoCsvOutput = true, AutoCsvOut = 1, AutoCsvSave = 9, IsAutoCsvFolderByEachDay = true, IsAutoCsvFileByEachRow = true, FileRows = 77,
                OpcActive = true, OpcUpdateRate = 250, OpcTimeBias = 9, OpcDeadBand = 0.5F, ParentDriverConfig = d };
            var levelCond = new LevelTriggerCond();
            levelCond.AddSaveCondition(Define.SAVE_COND_SIGNAL_TYPE.LEVEL, new LevelSignalCond { SignalId = 3, Operator = "GE", FVal = 1.5F });
            // A level condition can name an alarm instead of a signal; id 10 is the constant alarm
            // above.
            levelCond.AddSaveCondition(Define.SAVE_COND_SIGNAL_TYPE.LEVEL, new LevelSignalCond { AlarmId = 10 });
            level.SaveCondition = levelCond;
            // 0x1A2B is the id of the camera BuildProject adds to the project, and the monitor
            // below names it as "0x00001A2B".
            level.AddCameraId(0x1A2B);
            var edge = new GroupConfig { GroupID = 21, GroupName = "ed", SamplingCycle = 200, IsStartupTrigger = true, IsTimeOutDetection = true, EndDetailTimeOut = 30, IsAlarmTimeOutDetection = true, IsTimeOutDetectedAccumulation = true, ParentDriverConfig = d };
            var edgeCond = new EdgeTriggerCond();
            edgeCond.AddSaveCondition(Define.SAVE_COND_SIGNAL_TYPE.EDGE_START, new EdgeSignalCond { SignalId = 2, Operator = "EQ", LVal = 4 });
            // A test below checks that this group, 21, reads back with IsEdgeTriggerCond set.
            edgeCond.AddSaveCondition(Define.SAVE_COND_SIGNAL_TYPE.EDGE_END, new EdgeSignalCond { SignalId = 4, Operator = "LT", DVal = 0.75 });
            edge.SaveCondition = edgeCond;
            foreach (GroupConfig g in new[] { level, edge })
            {
                // Signals 1 to 4 go to positions 0 to 3 of each group; GetSignalConfig finds them
                // because Signal registered them, and AddGroupSignal takes the signal by ref.
                for (int i = 1; i <= 4; i++) { SignalConfig sc = d.GetSignalConfig(i); g.AddGroupSignal(ref sc, i - 1); }
                d.AddGroupList(g);
            }

            // The monitor points at both groups, once by camera and once by signal, with its ids
            // held as strings.
            var monitor = new MonitorConfig { MonitorID = 30, MonitorName = "mon", IsEffectiveMonitor = true, MonitorLayout = 4, SwitchingTime = "15", ParentDriverConfig = d };
            monitor.AddMonitorCamera(new MonitorCamera { Id = 0, GroupId = 20, Type = Define.SpecifyType.CAMERA, StrCameraId = "0x00001A2B", StrAlarmId = "10" });
            monitor.AddMonitorCamera(new MonitorCamera { Id = 1, GroupId = 21, Type = Define.SpecifyType.SIGNAL, StrSignalId = "2" });
            d.AddMonitorList(monitor);

            var db = new DatabaseConfig { Product = 1, Host = "dbhost", Name = "db", User = "u", Password = "pw", Auth = 1, ParentDriverConfig = d };
            // The trend table is tied to group 20 and, through AddSignalInfo, to signal 2; only
            // CollectTime and SequenceNo are switched on.
            var table = new DatabaseTableConfig { Id = 0, IsEffective = true, Name = "t", SaveMethod = 1, KeepDays = 8, ThinningInterval = 60, GroupId = 20, TableName = "trend_t", CreateSql = "CREATE",
                CollectTime = new DatabaseTableConfig.COLLECT_INFO { effect = true, fieldName = "ct" }, SequenceNo = new DatabaseTableConfig.COLLECT_INFO { effect = true, fieldName = "sq" },
                ErrorCode = new DatabaseTableConfig.COLLECT_INFO { fieldName = "ec" }, LotNo = new DatabaseTableConfig.COLLECT_INFO { fieldName = "ln" }, LotType = new DatabaseTableConfig.COLLECT_INFO { fieldName = "lt" } };
            table.AddSignalInfo(new DatabaseTableConfig.SIGNAL_INFO { signalId = 2, effect = true, fieldName = "f2" });
            db.AddDatabaseTableConfig(table);
            d.AddDatabaseConfig(db);
            var alarmDb = new AlarmDatabaseConfig();
            var info = new AlarmDatabaseTableConfig.ALARM_INFO { effect = true, fieldName = "x" };
            // One ALARM_INFO value fills all ten column fields.
            alarmDb.AddDatabaseTableConfig(new AlarmDatabaseTableConfig { Id = 1, IsEffective = true, KeepDays = 4, TableName = "alarm_t", CreateSql = "CREATE2",
                DetectId = info, CollectId = info, GroupId = info, CollectName = info, GroupName = info, Level = info, DetectTime = info, RecoverTime = info, ConfirmTime = info, Message = info });
            d.AddAlarmDatabaseConfig(alarmDb);
        }

        /// <summary>
        /// Builds a project with one server holding five drivers of different types; AddContents
        /// fills each driver alike, so only the driver-specific settings differ between them.
        /// </summary>
        internal static ProjectConfig BuildProject()
        {
            var pc = new ProjectConfig { ProjectId = 3, ProjectName = "line", BroadcastAddress = "127.255.255.255", IsAlarmDistribute = true, AlarmPortNumber = 50100, IsCoreStatusDistribute = true, CoreStatusPortNumber = 50101,
                HistoricalPath = "hist", AutoCsvPath = "csv", AutoCsvUnicode = 1, IsStopCollectWhenClosingViewer = true, AutoDeleteMode = 2, AutoDeleteDiscRemain = 800, AutoDeleteDays = 15,
                DiguardSettingAuth = "a", DiguardSettingCommap = "b", DiguardSettingComponent = "c", DiguardSettingDgNetAvxManager = "d", DiguardSettingCamconf = "e",
                CloudEnable = true, TargetCloud = "azure", AzureDeviceConnetSetting = "HostName=h;DeviceId=x", CloudSpecifyGroup = true, CloudTargetFolder = "folder", CloudAutoDeleteMode = 1, CloudAutoDeleteStorageSize = 50, CloudAutoDeleteKeepDays = 9, SequentialServerId = 2 };
            pc.AddCamera(new Camera { Id = 0x1A2B, Name = "cam", Model = "m", DestinationToSave = "rec", RecorderId = "r1", RecorderVersion = "2", IsPtz = true });
            // The cloud target names server 1, driver 1 and group 20, all of which exist in the
            // project built below.
            var target = new ProjectConfig.CloudRegistTargetServer { ServerId = 1 };
            target.Drivers.Add(new ProjectConfig.CloudRegistTargetDriver { DriverId = 1, Groups = { new ProjectConfig.CloudRegistTargetGroup { GroupId = 20 } } });
            pc.CloudRegistTargets.Add(target);

            var server = new ServerConfig { ServerId = 1, Host = "127.0.0.1", Comment = "srv", RequestPortNumber = 50200, DistributePortNumber = 50201, Timeout = 30, DriverLib = "lib", SequentialDriverId = 6, ParentProjectConfig = pc };
            pc.AddServerConfig(server);

            // multiCpuRefresh and ioAssign are indexed without being created here, so the
            // constructor supplies them; the three io slots below get three different setups.
            var cunit = new CUnitDriverConfig { DriverId = 1, DriverType = Define.PLC_DRIVER_TYPE.CUNIT, TargetCpuNo = 1, InterruptionNumber = 2 };
            cunit.multiCpuRefresh[0].totalSize = 10;
            cunit.multiCpuRefresh[0].refreshSetting[0].TopDevice = "D100";
            cunit.multiCpuRefresh[0].refreshSetting[0].DeviceSize = 5;
            cunit.ioAssign[0].Type = Define.UNIT_TYPE.DX_DY;
            cunit.ioAssign[0].Comment = "io0"; cunit.ioAssign[0].XYCount = 16; cunit.ioAssign[0].XYNumber = 0x20; cunit.ioAssign[0].IsTarget = true;
            cunit.ioAssign[0].DXStartAddr = "D0"; cunit.ioAssign[0].DXSize = 4; cunit.ioAssign[0].DYStartAddr = "D10"; cunit.ioAssign[0].DYSize = 2;
            // Io slot 1 gets a controller collect setting with two device ranges.
            var cc = new CUnitDriverConfig.CControllerSetting();
            cc.cControllerSetting[0].DeviceType = "M"; cc.cControllerSetting[0].StartAddr = "100"; cc.cControllerSetting[0].Points = 32;
            cc.cControllerSetting[1].DeviceType = "ZR"; cc.cControllerSetting[1].StartAddr = "200"; cc.cControllerSetting[1].Points = 10;
            cunit.ioAssign[1].collectSetting = cc;
            cunit.ioAssign[2].Type = Define.UNIT_TYPE.CPU_RE;
            // Io slot 2 gets a link device collect setting of another type, so both kinds of
            // collectSetting are written.
            var link = new CUnitDriverConfig.LinkDeviceSetting { IsAssurance = true };
            link.linkDeviceSetting[0].DeviceType = "LB"; link.linkDeviceSetting[0].StartAddr = "0"; link.linkDeviceSetting[0].Points = 32;
            link.linkDeviceSetting[1].DeviceType = "LW"; link.linkDeviceSetting[1].StartAddr = "10"; link.linkDeviceSetting[1].Points = 8;
            cunit.ioAssign[2].collectSetting = link;

            var flnet = new FLnetBoardConfig { FLnetIPAddress = "192.168.250.1", TokenMonitorTimeout = 50, MinimumFrameCycle = 2, NodeName = "node", TransferRate = 100, Com1Address = 1, Com1Size = 2, Com2Address = 3, Com2Size = 4 };
            // The PC driver carries its FL-net board settings as a separate object.
            var pcBoard = new PcDriverConfig { DriverId = 2, DriverType = Define.PLC_DRIVER_TYPE.PC, PcBoardType = Define.PC_BOARD_TYPE.FLNET, PcBoardNumber = 1, FlNetboardConfig = flnet };
            var ez = new EZPartsDriverConfig { DriverId = 3, DriverType = Define.PLC_DRIVER_TYPE.EZPARTS, CpuTypeStr = "Q06H", NetworkNumber = 1, StationNumber = 2, UnitNumber = 3, IONumber = 0x3FF, CpuType = 0x23, ProtocolType = 2,
                HostAddress = "10.0.0.5", TimeOut = 1000, CnctCpuDefineStr = "cpu", CnctParamDefineStr = "param", IsUseLLT2 = true, IsOtherStation = true, HostNetworkNumber = 4, HostStationNumber = 5 };
            // OPC DA and OPC UA share OpcDriverConfig and differ by DriverType and by which fields
            // are set.
            var da = new OpcDriverConfig { DriverId = 4, DriverType = Define.PLC_DRIVER_TYPE.OPC_DA, OpcProgid = "Prog.1", OpcTagDelim = ".", OpcHost = "opchost", OpcClientName = "client" };
            da.AddImportPath("root.node");
            var ua = new OpcDriverConfig { DriverId = 5, DriverType = Define.PLC_DRIVER_TYPE.OPC_UA, OpcUaEndpoint = "opc.tcp://127.0.0.1:4840", OpcUaSecurityMode = 2, OpcUaSecurityPolicy = 3, OpcTagDelim = "/", OpcUaIsAnonymous = false, OpcUaUserName = "user", OpcUaPassword = "pass" };
            foreach (DriverConfig d in new DriverConfig[] { cunit, pcBoard, ez, da, ua })
            {
                // Ports come out as 50301 to 50305 from driver ids 1 to 5.
                d.DriverHost = "127.0.0.1"; d.DriverPort = 50300 + d.DriverId; d.Comment = "drv" + d.DriverId; d.ParentServerConfig = server;
                AddContents(d);
                server.AddDriverConfig(d);
            }
            return pc;
        }

        [Fact]
        public void ProjectFileWrittenLoadsBackUnchanged()
        {
            // The first file holds the built project, the second the project read back.
            string first = TempFile("a.mpj"), second = TempFile("b.mpj");
            Assert.True(new TalsaroXmlWriter(first).Write(BuildProject()));
            Assert.DoesNotContain("live_check_tool_setting", File.ReadAllText(first));   // no serial number, no notification licence: its settings are left out

            var reader = new TalsaroXmlReader(first);
            Assert.True(reader.Read());
            ProjectConfig pc = reader.ProjectConfigObj;
            Assert.True(new TalsaroXmlWriter(second).Write(pc));
            // Writing the loaded project gives exactly the first file, so every value the writer
            // puts out survives the read.
            Assert.Equal(File.ReadAllText(first), File.ReadAllText(second));

            ServerConfig server = pc.GetServerById(1);
            // Drivers keep the order they were added in.
            Assert.Equal(new[] { Define.PLC_DRIVER_TYPE.CUNIT, Define.PLC_DRIVER_TYPE.PC, Define.PLC_DRIVER_TYPE.EZPARTS, Define.PLC_DRIVER_TYPE.OPC_DA, Define.PLC_DRIVER_TYPE.OPC_UA },
                new[] { 0, 1, 2, 3, 4 }.Select(i => server.GetDriverByIndex(i).DriverType).ToArray());
            Assert.Equal("client", ((OpcDriverConfig)server.GetDriverById(4)).OpcClientName);
            DriverConfig d = server.GetDriverById(1);
            Assert.Equal(Define.ALARM_LEVEL.HEAVY_ALARM, d.GetAlarmById(10).AlarmLevel);
            Assert.Equal(AlarmInfo.ALARM_WATCH_TYPE.GRAPH, d.GetAlarmById(12).AlarmWatchType);
            Assert.Equal(3, d.GetAlarmById(12).BaseGraphInfo.MultiGraph.MaxGraph.PlotNum);
            Assert.True(d.GetGroupById(21).IsEdgeTriggerCond);
            // The camera id list is read back from the level group.
            Assert.Equal(0x1A2B, d.GetGroupById(20).GetCameraIdList()[0]);

            // a driver of no known type fails the write
            server.AddDriverConfig(new PcDriverConfig { DriverId = 9, DriverType = (Define.PLC_DRIVER_TYPE)99 });
            // Write reports the failure as false.
            Assert.False(new TalsaroXmlWriter(TempFile("c.mpj")).Write(pc));
        }
            [Fact]
        public void TmpdsFileWrittenLoadsBackUnchanged()
        {
            // The PlcConfig gets the TmpdsConfig in its constructor and is also assigned to it,
            // linking the two both ways.
            var tc = new TmpdsConfig();
            var plc = new PlcConfig(tc) { IsAutoCollect = true, SequentialSignalId = 3 };
            tc.PlcConfig = plc;
            plc.AddDriverList(new TmpdsEZPartsDriverConfig(plc) { DriverType = Define.PLC_DRIVER_TYPE.EZPARTS, CpuTypeStr = "R04", NetworkNumber = 1, StationNumber = 2, HostAddress = "10.0.0.9", CnctCpuDefineStr = "cpu" });
            plc.AddDriverList(new TmpdsPcDriverConfig(plc) { DriverType = Define.PLC_DRIVER_TYPE.PC, PcBoardType = Define.PC_BOARD_TYPE.FLNET, PcBoardNumber = 2 });
            var types = new[] { Define.TMPDS_SIGNAL_DATA_TYPE.BOOL, Define.TMPDS_SIGNAL_DATA_TYPE.DINT, Define.TMPDS_SIGNAL_DATA_TYPE.TEXT };
            for (int i = 0; i < types.Length; i++)
            {
                // Signal ids 0 to 2, one per Tmpds data type listed.
                plc.AddSignalList(new TmpdsSignalConfig(plc) { SignalID = i, SignalName = "t" + i, DeviceAddress = "D" + i, DataType = types[i], StringLength = 6, GroupUse = true });
            }
            foreach (string type in new[] { "high", "middle", "low" })
            {
                // Cycle and PacketID come from the name length: high gives 40 and 4, middle 60 and
                // 6, low 30 and 3; DestPort is 6000 plus the same length.
                var group = new TmpdsGroupConfig(plc) { GroupType = type, Cycle = type.Length * 10 };
                var packet = new TmpdsPacketConfig(group) { PacketID = type.Length, IsEffectiveGroup = true, PacketSize = 8, Comment = "pk " + type, DestAddr = "127.0.0.1", DestPort = 6000 + type.Length };
                // Every packet takes all three signals, and AddPacketSignal must report success
                // for each.
                for (int i = 0; i < 3; i++) { var sc = (TmpdsSignalConfig)plc.SignalList[i]; Assert.True(packet.AddPacketSignal(ref sc)); }
                group.AddPacketList(packet);
                plc.AddTmpdsGroupList(group);
            }

            string first = TempFile("a.xml"), second = TempFile("b.xml");
            Assert.True(new TalsaroXmlWriter(first).Write(tc));
            // Read with an extra true argument; the result is in TmpdsConfig rather than
            // ProjectConfigObj.
            var reader = new TalsaroXmlReader(first, true);
            Assert.True(reader.Read());
            // A freshly read config is not marked modified.
            Assert.False(reader.TmpdsConfig.IsModify);
            Assert.True(new TalsaroXmlWriter(second).Write(reader.TmpdsConfig));
            Assert.Equal(File.ReadAllText(first), File.ReadAllText(second));

            PlcConfig read = reader.TmpdsConfig.PlcConfig;
            // The test never sets ControllerNumber; after the read it equals
            // Define.TMPDS_CONTROLLER_NUMBER.
            Assert.Equal(Define.TMPDS_CONTROLLER_NUMBER, read.ControllerNumber);
            Assert.IsType<TmpdsEZPartsDriverConfig>(read.GetDriverByIndex(0));
            Assert.Equal(Define.TMPDS_SIGNAL_DATA_TYPE.TEXT, ((TmpdsSignalConfig)read.SignalList[2]).DataType);
            Assert.Equal(3, read.GetTmpdsGroupByType("low").GetPacketConfigByIndex(0).Signals.Count);

            // a group type other than high / middle / low is not written
            plc.GetTmpdsGroupByIndex(0).GroupType = "fast";
            // plc is still tc's PlcConfig, so renaming its first group makes writing tc fail.
            Assert.False(new TalsaroXmlWriter(TempFile("c.xml")).Write(tc));
        }

        [Fact]
        public void PatliteFileWrittenLoadsBackUnchanged()
        {
            var config = new PatliteConfig { PatliteInterval = 5, PatliteName = "tower", PatliteHostName = "127.0.0.1", PatlitePortNo = 10001, PatliteDelayTime = 20 };
            // Each entry of Define.PATLITE_OUTPUT_KIND must also be a member name of
            // PATLITE_CHECK_KIND, or Enum.Parse throws.
            foreach (string kind in Define.PATLITE_OUTPUT_KIND)
            {
                var checkKind = (Define.PATLITE_CHECK_KIND)System.Enum.Parse(typeof(Define.PATLITE_CHECK_KIND), kind);
                // The interval is 30 plus the kind's numeric value, checked again for COMMAND
                // after the read.
                config.AddCheckInfo(checkKind, 30 + (int)checkKind);
                // Two outputs per kind: a steady green light on START, then a blinking red light
                // with the buzzer on ERROR.
                config.PatliteOutputs.Add(new PatliteOutput { CheckKind = checkKind, PatliteSatatus = Define.PATLITE_STATUS.START, PatliteColor = Define.PATLITE_COLOR.GREEN, PatliteLight = Define.PATLITE_LIGHT.ON });
                config.PatliteOutputs.Add(new PatliteOutput { CheckKind = checkKind, PatliteSatatus = Define.PATLITE_STATUS.ERROR, PatliteColor = Define.PATLITE_COLOR.RED, PatliteLight = Define.PATLITE_LIGHT.BLINK, PatliteBuzzer = Define.PATLITE_BUZZER.ON });
            }

            string first = TempFile("a.xml"), second = TempFile("b.xml");
            Assert.True(new TalsaroXmlWriter(first).Write(config));
            var read = new PatliteConfig();
            // ReadPatliteConfig fills the config it is given and reports success as a bool.
            Assert.True(new TalsaroXmlReader().ReadPatliteConfig(first, read));
            Assert.True(new TalsaroXmlWriter(second).Write(read));
            Assert.Equal(File.ReadAllText(first), File.ReadAllText(second));

            Assert.Equal(30 + (int)Define.PATLITE_CHECK_KIND.COMMAND, read.GetCheckInterval(Define.PATLITE_CHECK_KIND.COMMAND));
            // Six outputs at two per kind means the loop ran over three kinds.
            Assert.Equal(6, read.PatliteOutputs.Count);
            // Index 5 is the ERROR output of the last kind; only ERROR outputs set the buzzer.
            Assert.Equal(Define.PATLITE_BUZZER.ON, read.PatliteOutputs[5].PatliteBuzzer);
            Assert.Equal("tower", read.PatliteName);
            Assert.Equal(20, read.PatliteDelayTime);
        }
    

        // A version 2.0 file: alarm and group conditions in the pre-2.1 elements, BCD condition values as their raw code, "datdatype".
        const string OldProject = @"<project><version>2.0</version><id>1</id><name>old</name>
<servers sequential_id='1'><server id='1'><host>h</host><drivers sequential_id='1'><driver id='1' type='CUNIT'>
<signals sequential_id='3'><signal id='1'><name>b</name><addr>X0</addr><datatype>BIT</datatype></signal><signal id='2'><name>w</name><addr>D0</addr><datatype>BCD16</datatype></signal></signals>
<alarms><alarm id='5' signal_id='1'><detect_cond>GT</detect_cond><detect_condval>0</detect_condval><recover_cond>LE</recover_cond><recover_condval>0</recover_condval><level>HEAVY</level><message>m</message></alarm></alarms>
<groups sequential_id='3'><group id='1' effect='1'><name>g</name><save_always>0</save_always><save_condition_signal>2</save_condition_signal><save_condition>EQ</save_condition><save_condition_val>12</save_condition_val></group>
<group id='2' effect='0'><name>h</name><save_always>0</save_always><save_conditions type='level'><save_condition index='0' signal='2' cond='GE' val='18'/></save_conditions></group></groups>
<tables sequential_id='1'><table id='0' effect='1' datdatype='alarm'><keep_days>3</keep_days></table></tables>
</driver></drivers></server></servers></project>";

        [Fact]
        public void OldFormatProjectFileLoads()
        {
            // The reader also takes a stream, here the UTF-8 bytes of the version 2.0 text above.
            var reader = new TalsaroXmlReader(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(OldProject)));
            Assert.True(reader.Read());
            DriverConfig d = reader.ProjectConfigObj.GetServerById(1).GetDriverById(1);

            AlarmConfig alarm = d.GetAlarmById(5);
            Assert.Equal(Define.ALARM_LEVEL.HEAVY_ALARM, alarm.AlarmLevel);
            // The old alarm element names no watch type and loads as NORMAL.
            Assert.Equal(AlarmInfo.ALARM_WATCH_TYPE.NORMAL, alarm.AlarmWatchType);
            // on a BIT signal "> 0" is "= 1" and "<= 0" is "= 0"
            Assert.Equal(new object[] { 1, "EQ", 1L }, new object[] { alarm.DetectSignalCond.SignalId, alarm.DetectSignalCond.Operator, alarm.DetectSignalCond.LVal });
            Assert.Equal(new object[] { 1, "EQ", 0L }, new object[] { alarm.RecoverOrDetectToSignalCond.SignalId, alarm.RecoverOrDetectToSignalCond.Operator, alarm.RecoverOrDetectToSignalCond.LVal });

            // Group 1's single save_condition elements become a LEVEL condition at index 0.
            AbsSaveSignalCond old = d.GetGroupById(1).SaveCondition.GetSignalCond(Define.SAVE_COND_SIGNAL_TYPE.LEVEL, 0);
            Assert.Equal(new object[] { 2, "EQ", 12L }, new object[] { old.SignalId, old.Operator, old.LVal });
            // before 2.11 a BCD value was kept as its raw code: 0x12 is 12
            Assert.Equal(12L, d.GetGroupById(2).SaveCondition.GetSignalCond(Define.SAVE_COND_SIGNAL_TYPE.LEVEL, 0).LVal);
            // The table marked datdatype='alarm' goes to the driver's alarm database with its
            // three keep days.
            Assert.Equal(3, d.GetAlarmDatabaseConfig().GetDatabaseTableConfigByIndex(0).KeepDays);

            // an unknown driver type fails the whole load
            reader = new TalsaroXmlReader(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(OldProject.Replace("CUNIT", "EZ_PARTS"))));
            Assert.False(reader.Read());
            // The failed load leaves no project behind.
            Assert.Null(reader.ProjectConfigObj);
        }
    }
}
