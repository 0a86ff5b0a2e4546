/*
 * Builds on disk a history data folder and a registered project file for the history tests. It
 * then writes history .bin files, their list rows and alarm files in the layouts the readers
 * parse. The constructor writes the project with TalsaroXmlWriter and registers it in
 * TalsaroProject.lst. It loads the project back through ProjectManager, so tests use the parsed
 * Project and Group, then writes the Project, Server, Driver and Group .lst name files. Add,
 * WriteRow and AddAlarms fill the group folder; Cond and Accessor give a search condition and a
 * reader pointed at it. StartHost sets up the host program the CSV writer needs.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using Talsaro.App.Common;
using Talsaro.App.HistManager;
using Talsaro.App.Parser;
using Talsaro.App.PrjManager;
using Xunit;

namespace Talsaro.Tests
{
    /// <summary>History tests share accessor singletons and Define flags: they run one at a time.</summary>
    [CollectionDefinition("Hist")]
    public class HistCollection { }

    /// <summary>
    /// A history data folder laid out as HistFileAccessor reads it: Project.lst .. Group.lst, TalsaroHistory0000.lst,
    /// Y/M/D/HistoryIdNNNNNNNNNN.SSSSSS.bin, Driver#/Alarm; the project file in TALSARO_DATA_HOME/Conf/ConfMng.
    /// Group 1 of driver 1: level condition on "temp", lot number "lot" and lot type "kind" (STRING 12), signals temp (WORD), press (FLOAT), run (BIT), code (STRING 6);
    /// a record holds the condition signal, lot, type and signals: 20 words.
    /// </summary>
    internal sealed class HistFolder
    {
        /// <summary>
        /// Static, so each folder in a run gets its own configuration id and its own project file
        /// name.
        /// </summary>
        static int nextConfId = 100;
        public readonly string DataRoot = TalsaroXmlTests.TempFile("TalsaroData");
        public readonly int ConfId = nextConfId++;
        public ProjectConfig Project;
        public GroupConfig Group;
        public string GroupDir;

        /// <param name="camera">group 1 records video of camera 0x1A2B (IsVideoSave)</param>
        public HistFolder(bool camera = false)
        {
            Directory.CreateDirectory(DataRoot);
            // The project file goes under the data home's Conf/ConfMng, the folder HistCloudTests
            // reaches through TALSARO_DATA_HOME.
            string confMng = Path.Combine(DataRegistConfigTests.UseDataHome(), "Conf", "ConfMng");
            Directory.CreateDirectory(confMng);
            // The stamp is underscore-separated here; HistCloudTests copies the file under a
            // dash-separated name.
            string mpj = "line" + ConfId + "_20240101_000000.mpj";
            Assert.True(new TalsaroXmlWriter(Path.Combine(confMng, mpj)).Write(Build(camera)));
            Win32.WritePrivateProfileString("PROJECTFILE_INFO", ConfId.ToString(), mpj, Path.Combine(confMng, "TalsaroProject.lst"));
            var pm = new ProjectManager();
            // Loading by id resolves the file through the TalsaroProject.lst entry just written,
            // so Project is the parsed form and not the object Build returned.
            Assert.True(pm.LoadProject(ConfId));
            Project = pm.GetProjectConfig();
            Group = Project.GetServerById(1).GetDriverById(1).GetGroupById(1);

            GroupDir = Path.Combine(DataRoot, "Project#000001", "Server#000001", "Driver#000001", "Group#000001");
            Directory.CreateDirectory(GroupDir);
            // Each level's .lst maps id 000001 to the name that searches report as project,
            // server, driver and group name.
            Win32.WritePrivateProfileString("PROJECT_INFO", "000001", "line", Path.Combine(DataRoot, "Project.lst"));
            Win32.WritePrivateProfileString("SERVER_INFO", "000001", "srv", Path.Combine(DataRoot, "Project#000001", "Server.lst"));
            Win32.WritePrivateProfileString("DRIVER_INFO", "000001", "drv", Path.Combine(DataRoot, "Project#000001", "Server#000001", "Driver.lst"));
            Win32.WritePrivateProfileString("GROUP_INFO", "000001", "grp", Path.Combine(GroupDir, "..", "Group.lst"));
        }

        ProjectConfig Build(bool camera)
        {
            var pc = new ProjectConfig { ProjectId = 1, ProjectName = "line", HistoricalPath = DataRoot };
            var server = new ServerConfig { ServerId = 1, Host = "127.0.0.1", Comment = "srv", ParentProjectConfig = pc };
            pc.AddServerConfig(server);
            var d = new EZPartsDriverConfig { DriverId = 1, DriverType = Define.PLC_DRIVER_TYPE.EZPARTS, CpuTypeStr = "Q06H", HostAddress = "127.0.0.1", Comment = "drv", ParentServerConfig = server };
            server.AddDriverConfig(d);
            string[] names = { "temp", "press", "lot", "kind", "run", "code" };
            var types = new[] { Define.DATA_TYPE.WORD, Define.DATA_TYPE.FLOAT, Define.DATA_TYPE.STRING, Define.DATA_TYPE.STRING, Define.DATA_TYPE.BIT, Define.DATA_TYPE.STRING };
            for (int i = 0; i < names.Length; i++)
            {
                // Signals 1 to 6 at D100 to D150 in steps of 10. StringLength is 12 for the first
                // five and 6 for code.
                d.AddSignalList(new SignalConfig { SignalID = i + 1, SignalName = names[i], DeviceAddress = "D" + (100 + 10 * i), DataType = types[i], StringLength = i < 5 ? 12 : 6, Unit = "u", ParentDriverConfig = d });
            }
            var g = new GroupConfig { GroupID = 1, GroupName = "grp", IsEffectiveGroup = true, SamplingCycle = 1000, ParentDriverConfig = d };
            var cond = new LevelTriggerCond();
            cond.AddSaveCondition(Define.SAVE_COND_SIGNAL_TYPE.LEVEL, new LevelSignalCond { SignalId = 1, Operator = "GE", LVal = 0 });
            g.SaveCondition = cond;
            // Group signals in order temp, press, run, code. lot and kind are linked below only by
            // their ids.
            foreach (int id in new[] { 1, 2, 5, 6 }) { SignalConfig sc = d.GetSignalConfig(id); g.AddGroupSignal(ref sc, g.SignalCount); }
            if (camera)
            {
                pc.AddCamera(new Camera { Id = 0x1A2B, Name = "cam" });
                g.AddCameraId(0x1A2B);
                g.IsVideoSave = true;
            }
            g.LotNumberSignalId = 3;
            g.LotTypeSignalId = 4;
            d.AddGroupList(g);
            return pc;
        }

        /// <summary>
        /// Pads or cuts a value to the 12 characters of a list row's lot and type fields.
        /// </summary>
        static string Pad(string s) { return s.PadRight(12).Substring(0, 12); }

        /// <summary>Writes a history .bin of n records one second apart (temp = 10*i, press = i/2, run = i%2, code = "AB"+i) and its row in the .lst.</summary>
        public HistoricalSummary Add(int histIndex, int histId, int subId, DateTime beginGmt, int n, string lot = "LOT1", string kind = "A", bool open = false, DateTime? endGmt = null)
        {
            // The .bin goes under Y/M/D folders taken from the begin time.
            string dir = Path.Combine(GroupDir, string.Format("Y{0:0000}", beginGmt.Year), string.Format("M{0:00}", beginGmt.Month), string.Format("D{0:00}", beginGmt.Day));
            Directory.CreateDirectory(dir);
            string bin = Path.Combine(dir, string.Format("HistoryId{0:0000000000}.{1:000000}.bin", histId, subId));
            using (var w = new BinaryWriter(File.Create(bin)))
            {
                // 16 header ints: history and sub id, four ones, 20 words per record, the record
                // count, then zeros.
                foreach (int v in new[] { histId, subId, 1, 1, 1, 1, 20, n, 1, 0, 0, 0, 0, 0, 0, 0 }) w.Write(v);
                for (int i = 0; i < n; i++)
                {
                    DateTime t = beginGmt.AddSeconds(i);
                    // Each record starts with sequence i+1, a zero int, and ten shorts of time
                    // (year, month, weekday, day, hour, minute, second, millisecond, two zeros).
                    w.Write((uint)(i + 1)); w.Write(0);
                    foreach (int v in new[] { t.Year, t.Month, (int)t.DayOfWeek, t.Day, t.Hour, t.Minute, t.Second, t.Millisecond, 0, 0 }) w.Write((short)v);
                    // The level-condition signal comes first. Lot and type follow as 12 NUL-padded
                    // bytes each, then the four group signals.
                    w.Write((short)(10 * i));
                    w.Write(Encoding.ASCII.GetBytes(lot.PadRight(12, '\0'))); w.Write(Encoding.ASCII.GetBytes(kind.PadRight(12, '\0')));
                    w.Write((short)(10 * i)); w.Write(i / 2f); w.Write((short)(i % 2)); w.Write(Encoding.ASCII.GetBytes(("AB" + i).PadRight(6, '\0')));
                }
            }
            // An open history gets the dashed placeholder as its end time. endGmt replaces the
            // default end, the last record's time.
            string end = open ? "----/--/-- --:--:--.---" : DateUtil.MakeTimeString(endGmt ?? beginGmt.AddSeconds(n - 1));
            // 102 characters: a leading space, ids 10.6, '=', lot 12, type 12, two 23-character
            // times, the 6-digit config id, and three spaces, with commas between fields.
            WriteRow(histIndex, string.Format(" {0:0000000000}.{1:000000}={2},{3},{4},{5},{6:000000}   ", histId, subId, Pad(lot), Pad(kind), DateUtil.MakeTimeString(beginGmt), end, ConfId));
            return new HistoricalSummary { projectId = 1, serverId = 1, driverId = 1, groupId = 1, historicalId = histId, historicalSubId = subId, histIndex = histIndex,
                saveBeginTimeGMT = beginGmt, saveEndTimeGMT = beginGmt.AddSeconds(n - 1), confFileId = ConfId, saveFilePath = bin, groupConfig = Group, primaryLotNumber = Pad(lot), primaryLotType = Pad(kind) };
        }

        /// <summary>Writes one fixed-width row (102 characters and CRLF) of TalsaroHistoryNNNN.lst, filling earlier rows with '#' rows.</summary>
        public void WriteRow(int histIndex, string row)
        {
            // Each list file holds 10000 rows: index 12345 goes to TalsaroHistory0001.lst, row
            // 2345.
            string lst = Path.Combine(GroupDir, string.Format("TalsaroHistory{0:0000}.lst", histIndex / 10000));
            // A new list starts with its 16-byte header line.
            if (!File.Exists(lst)) File.WriteAllText(lst, "[HISTORY_INFO]\r\n");
            using (var fs = new FileStream(lst, FileMode.Open, FileAccess.ReadWrite))
            {
                string empty = "#----------.------=------------,------------,----/--/-- --:--:--.---,----/--/-- --:--:--.---,------   \r\n";
                // Appends '#' placeholder rows until the target row's offset exists. Rows already
                // present are left as they are.
                while (fs.Length < 16 + 104 * (histIndex % 10000)) { fs.Seek(0, SeekOrigin.End); fs.Write(Encoding.ASCII.GetBytes(empty), 0, 104); }
                // Row r starts at 16 + 104 * r, and the write overwrites whatever is there, a
                // placeholder included.
                fs.Seek(16 + 104 * (histIndex % 10000), SeekOrigin.Begin);
                // Exactly 104 bytes are written, so the row must supply at least 102 characters;
                // anything longer is cut.
                fs.Write(Encoding.ASCII.GetBytes(row + "\r\n"), 0, 104);
            }
        }

        /// <summary>Writes Driver#/Alarm/AlarmNNNNNN.bin (48-byte header, 160-byte records, detect times GMT) and its line in TalsaroAlarm.lst.</summary>
        public void AddAlarms(int manageId, params (int group, DateTime detect, string msg)[] alarms)
        {
            // Alarms live in the driver folder, beside the group folders.
            string dir = Path.Combine(GroupDir, "..", "Alarm");
            Directory.CreateDirectory(dir);
            using (var w = new BinaryWriter(File.Create(Path.Combine(dir, string.Format("Alarm{0:000000}.bin", manageId)))))
            {
                // 12 header ints, the fifth being the alarm count: 48 bytes.
                foreach (int v in new[] { 1, 1, 1, -1, alarms.Length, 0, 0, 0, 0, 0, 0, 0 }) w.Write(v);
                for (int i = 0; i < alarms.Length; i++)
                {
                    DateTime t = alarms[i].detect;
                    // A record is 32 bytes of ints and shorts, 16 bytes of detect time, 32 zero
                    // bytes and an 80-byte message: 160 bytes.
                    foreach (int v in new[] { 100 * manageId + i, alarms[i].group, i, 0, 10 }) w.Write(v);
                    w.Write((short)0); w.Write((short)0); w.Write(0); w.Write(0);
                    foreach (int v in new[] { t.Year, t.Month, (int)t.DayOfWeek, t.Day, t.Hour, t.Minute, t.Second, t.Millisecond }) w.Write((short)v);
                    w.Write(new byte[32]);
                    byte[] msg = new byte[80];
                    // The Shift-JIS message must encode to at most 80 bytes; the rest of the field
                    // stays zero.
                    Encoding.GetEncoding("shift_jis").GetBytes(alarms[i].msg).CopyTo(msg, 0);
                    w.Write(msg);
                }
            }
            // The line holds the file id and the times of the first and last alarm in array order,
            // so at least one alarm is needed.
            File.AppendAllText(Path.Combine(dir, "TalsaroAlarm.lst"), string.Format("{0:000000},{1},{2}\r\n", manageId,
                DateUtil.MakeTimeString(alarms[0].detect), DateUtil.MakeTimeString(alarms[alarms.Length - 1].detect)));
        }

        public SearchCondition Cond()
        {
            // Every period of group 1 under DataRoot, the starting point that tests then narrow.
            return new SearchCondition { projectId = 1, serverId = 1, driverId = 1, groupId = 1, isAllPeriod = true, searchTargetPath = DataRoot, isHitSavingData = true };
        }

        /// <summary>
        /// Serializes StartHost, so the host is built and run only once.
        /// </summary>
        static readonly object hostLock = new object();

        /// <summary>
        /// The library reads ItemNameList_*.xml beside the host program (the entry assembly), which the test runner's domain lacks:
        /// an empty host program is started once in this domain, beside the assemblies where the build ships those files.
        /// </summary>
        public static void StartHost()
        {
            lock (hostLock)
            {
                // After the host has run, GetEntryAssembly returns it, and later calls stop here.
                if (Assembly.GetEntryAssembly() != null) return;
                var name = new AssemblyName("TalsaroTestHost");
                // The host .exe is saved in the base directory, beside the files the library looks
                // for.
                AssemblyBuilder ab = AppDomain.CurrentDomain.DefineDynamicAssembly(name, AssemblyBuilderAccess.Save, AppDomain.CurrentDomain.BaseDirectory);
                TypeBuilder tb = ab.DefineDynamicModule(name.Name, name.Name + ".exe").DefineType("Host", TypeAttributes.Public);
                MethodBuilder main = tb.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static, typeof(void), new[] { typeof(string[]) });
                // Main only returns; the host exists only to become the entry assembly.
                main.GetILGenerator().Emit(OpCodes.Ret);
                tb.CreateType();
                ab.SetEntryPoint(main);
                ab.Save(name.Name + ".exe");
                // Running the assembly makes it this domain's entry assembly.
                AppDomain.CurrentDomain.ExecuteAssembly(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name.Name + ".exe"));
            }
        }

        public static HistFileAccessor Accessor(ProjectConfig pc)
        {
            // A new reader on each call, with only projectConfig set. Tests set callbacks and
            // other fields themselves.
            return new HistFileAccessor { projectConfig = pc };
        }
    }
}
