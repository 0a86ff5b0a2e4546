// Stand-in for the Talsaro management server: the commands 010 TalsaroCommand sends, each answered by
// doing the work through 003's HistFileAccessor on the data folder (TALSARO_DATA_HOME), with the reply
// keys the client's Parse methods read. Status values are 006's Talsaro.App.DataManagerUtility.Error.
// A long command (HistSearch, AlarmSearch, GetLongTermHistData, CreateBatchCsvHistData, HistValueSearch)
// keeps its accessor under the client's address and ProcessId while it runs, so that the client's
// *Progress and *Stop commands (other connections) read its progress and cancel it.
// GetSettingId and GetProjectConfig, which no caller in the repository sends and HistFileAccessor does
// not answer, get NOT_SUPPORT_COMMAND like any other unknown command.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Talsaro.App.Common;
using Talsaro.App.HistManager;
using Error = Talsaro.App.DataManagerUtility.Error;

namespace MgmtServer
{
    /// <summary>Status and "Key: value" lines of a reply.</summary>
    public class Reply
    {
        public int Status;
        public bool IsUnicode;
        public StringBuilder Body = new StringBuilder();

        public Reply Add(string key, object value)
        {
            Body.Append(key).Append(": ").Append(Convert.ToString(value)).Append("\r\n");
            return this;
        }
    }

    public static class Commands
    {
        /// <summary>The last line each request class writes (request complete once it has arrived).</summary>
        public static readonly Dictionary<string, string> LastKeys = new Dictionary<string, string>
        {
            { "GetServerVersion", "Command" }, { "GetProductInfo", "ProcessId" },
            { "HistSearch", "ConfigId" }, { "HistSearchProgress", "ProcessId" }, { "HistSearchStop", "ProcessId" },
            { "GetHistData", "SaveFilePath" },
            { "AlarmSearch", "IsUnicode" }, { "AlarmSearchProgress", "ProcessId" }, { "AlarmSearchStop", "IsUnicode" },
            { "GetSummaryNextData", "ConfFileId" }, { "GetSummaryDetectGMT", "DetectTimeGMT" }, { "GetSummaryAssign", "HistoricalSubId" },
            { "GetLongTermHistDataProgress", "ProcessId" }, { "GetLongTermHistDataStop", "ProcessId" },
            { "CreateBatchCsvHistData", "CsvEncoding" }, { "CreateBatchCsvHistDataProgress", "ProcessId" },
            { "CreateBatchCsvHistDataStop", "ProcessId" }, { "GetBatchCsvHistData", "CsvFilePath" },
            { "HistValueSearchProgress", "ProcessId" }, { "HistValueSearchStop", "ProcessId" },
            { "CheckViewSetting", "ProjectId" }, { "GetViewSettingList", "GroupName" }, { "CheckViewSettingFile", "FilePath" },
            { "ReadViewSettingFile", "FilePath" }, { "CanSaveViewSettingFile", "FilePath" }, { "DeleteViewSettingFile", "FilePath" },
            { "CountViewSettingGroup", "GroupName" }, { "SaveViewSettingFile", "XmlData" }, { "RenameViewSettingFile", "NewFilePath" },
            { "GetGuardBandList", "IsUnicode" }, { "CheckGuardBandFile", "IsUnicode" }, { "ReadGuardBandFile", "IsUnicode" },
            { "SaveGuardBandFile", "IsUnicode" }, { "DeleteGuardBandFile", "IsUnicode" },
        };

        /// <summary>Last line of a request that ends with a counted list (null: the count has not arrived).</summary>
        public static string LastListKey(string command, Dictionary<string, string> dict)
        {
            string countKey = (command == "HistValueSearch") ? "ConditionNum" : "ShowSignalListNum";
            string itemKey = (command == "HistValueSearch") ? "ConditionSignalID" : "ShowSignalList";
            if (command == "CreateBatchCsvHistData")
            {
                return "CsvEncoding";
            }
            string count;
            if (!dict.TryGetValue(countKey, out count))
            {
                return null;
            }
            int n = int.Parse(count);
            return (n == 0) ? countKey : itemKey + n;
        }

        static readonly ConcurrentDictionary<string, Running> running = new ConcurrentDictionary<string, Running>();

        /// <summary>Answers one request.</summary>
        public static Reply Handle(Dictionary<string, string> d, string address)
        {
            Reply r = new Reply();
            r.IsUnicode = d.ContainsKey("IsUnicode") && d["IsUnicode"] == "1";
            string command = d.ContainsKey("Command") ? d["Command"] : string.Empty;
            if (!d.ContainsKey("Magic") || d["Magic"] != "TALSARO" || !d.ContainsKey("Type") || d["Type"] != "Request")
            {
                r.Status = (int)Error.COMMUNICATION_FORMAT_ERR;
                return r;
            }
            string owner = address + "/" + (d.ContainsKey("ProcessId") ? d["ProcessId"] : string.Empty) + "/";
            try
            {
                switch (command)
                {
                    case "GetServerVersion": GetServerVersion(r); break;
                    case "GetProductInfo": GetProductInfo(r); break;
                    case "HistSearch": HistSearch(d, r, owner); break;
                    case "GetHistData": SendFile(S(d, "SaveFilePath"), r); break;
                    case "AlarmSearch": AlarmSearch(d, r, owner); break;
                    case "GetSummaryNextData": GetSummaryNextData(d, r); break;
                    case "GetSummaryDetectGMT": GetSummaryDetectGMT(d, r); break;
                    case "GetSummaryAssign": GetSummaryAssign(d, r); break;
                    case "GetLongTermHistData": GetLongTermHistData(d, r, owner); break;
                    case "CreateBatchCsvHistData": CreateBatchCsvHistData(d, r, owner); break;
                    case "GetBatchCsvHistData": SendFile(S(d, "CsvFilePath"), r); break;
                    case "HistValueSearch": HistValueSearch(d, r, owner); break;
                    case "HistSearchProgress": Progress(owner + "HistSearch", r, "SummaryPos", "SummaryCount"); break;
                    case "AlarmSearchProgress": Progress(owner + "AlarmSearch", r, "Pos", "Count"); break;
                    case "GetLongTermHistDataProgress": Progress(owner + "GetLongTermHistData", r, "Pos", "Count"); break;
                    case "CreateBatchCsvHistDataProgress": Progress(owner + "CreateBatchCsvHistData", r, "Pos", "Count"); break;
                    case "HistValueSearchProgress": Progress(owner + "HistValueSearch", r, "SummaryPos", "SummaryCount"); break;
                    case "HistSearchStop": Stop(owner + "HistSearch", r, true); break;
                    case "AlarmSearchStop": Stop(owner + "AlarmSearch", r, true); break;
                    case "GetLongTermHistDataStop": Stop(owner + "GetLongTermHistData", r, false); break;
                    case "CreateBatchCsvHistDataStop": Stop(owner + "CreateBatchCsvHistData", r, false); break;
                    case "HistValueSearchStop": Stop(owner + "HistValueSearch", r, true); break;
                    case "CheckViewSetting":
                        Result(r, Accessor().CheckViewSetting(I(d, "ProjectId"), null, null, null)); break;
                    case "GetViewSettingList": GetViewSettingList(d, r); break;
                    case "CheckViewSettingFile": Result(r, Accessor().CheckViewSettingFile(S(d, "FilePath"))); break;
                    case "ReadViewSettingFile": ReadViewSetting(d, r); break;
                    case "CanSaveViewSettingFile":
                        Result(r, Accessor().CanSaveViewSetting(I(d, "ProjectId"), S(d, "FilePath"))); break;
                    case "DeleteViewSettingFile": Result(r, Accessor().DeleteViewSetting(S(d, "FilePath"))); break;
                    case "CountViewSettingGroup":
                        r.Add("Count", Accessor().CountViewSettingGroup(S(d, "FilePath"), I(d, "GroupId"), S(d, "GroupName"))); break;
                    case "SaveViewSettingFile": SaveViewSetting(d, r); break;
                    case "RenameViewSettingFile":
                        Result(r, Accessor().RenameViewSetting(S(d, "OldFilePath"), S(d, "NewFilePath"))); break;
                    case "GetGuardBandList": GetGuardBandList(d, r); break;
                    case "CheckGuardBandFile": Result(r, Accessor().CheckGuardBandFile(S(d, "FilePath"))); break;
                    case "ReadGuardBandFile":
                        {
                            string xml = null;
                            if (Accessor().ReadGuardBand(S(d, "FilePath"), ref xml))
                                r.Add("Bytes", xml.Length).Add("Data", xml);
                            else
                                r.Status = (int)Error.FILE_READ_ERR;
                        }
                        break;
                    case "SaveGuardBandFile":
                        Result(r, Accessor().SaveGuardBand(I(d, "ProjectId"), S(d, "FilePath"),
                            GuardBandDefine.DecompressString(S(d, "XmlData"), r.IsUnicode ? 1 : 0))); break;
                    case "DeleteGuardBandFile": Result(r, Accessor().DeleteGuardBand(S(d, "FilePath"))); break;
                    default:
                        r.Status = (int)Error.NOT_SUPPORT_COMMAND;
                        break;
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("mgmtserver: {0}: {1}", command, ex);
                r = new Reply { Status = (int)Error.INTERNAL_ERR, IsUnicode = r.IsUnicode };
            }
            return r;
        }

        #region 要求値
        static string S(Dictionary<string, string> d, string key) { return d[key]; }
        static int I(Dictionary<string, string> d, string key) { return int.Parse(d[key]); }
        static bool B(Dictionary<string, string> d, string key) { return d[key] == "1"; }
        static DateTime D(Dictionary<string, string> d, string key) { return DateTime.Parse(d[key]); }

        /// <summary>Search condition of the history requests, on the data folder's histories.</summary>
        static SearchCondition Condition(Dictionary<string, string> d, HistFileAccessor acc)
        {
            SearchCondition cond = new SearchCondition();
            cond.searchTargetPath = HistRoot(acc);
            cond.projectId = I(d, "ProjectId");
            cond.serverId = I(d, "ServerId");
            cond.driverId = I(d, "DriverId");
            cond.groupId = I(d, "GroupId");
            cond.isAllPeriod = B(d, "IsAllPeriod");
            cond.searchBeginTimeLocal = D(d, "SearchBeginTimeLocal");
            cond.searchEndTimeLocal = D(d, "SearchEndTimeLocal");
            if (d.ContainsKey("LotNumber"))
            {
                cond.lotNumber = S(d, "LotNumber");
                cond.lotType = S(d, "LotType");
                cond.isHitSavingData = B(d, "IsHitSavingData");
                cond.configId = I(d, "ConfigId");
            }
            return cond;
        }

        /// <summary>An accessor on the server's current project (null when the data folder has none).</summary>
        static HistFileAccessor Accessor()
        {
            HistFileAccessor acc = new HistFileAccessor();
            acc.projectConfig = CurrentProject();
            return acc;
        }

        /// <summary>The histories' folder: the current project's HistoricalPath (by default TALSARO_DATA_HOME/Data).</summary>
        static string HistRoot(HistFileAccessor acc)
        {
            return (acc.projectConfig != null) ? acc.projectConfig.HistoricalPath : Define.HISTORY_DATA_SAVE_PATH;
        }

        /// <summary>The group a request names, in a project/server/driver tree built from its ids.</summary>
        static GroupConfig Group(Dictionary<string, string> d)
        {
            ProjectConfig project = new ProjectConfig();
            project.ProjectId = I(d, "ProjectId");
            ServerConfig server = new ServerConfig();
            server.ServerId = I(d, "ServerId");
            server.ParentProjectConfig = project;
            DummyDriverConfig driver = new DummyDriverConfig();
            driver.DriverId = I(d, "DriverId");
            driver.ParentServerConfig = server;
            GroupConfig group = new GroupConfig();
            group.GroupID = I(d, "GroupId");
            group.ParentDriverConfig = driver;
            return group;
        }

        /// <summary>
        /// The data folder's current project: Conf/ConfMng/CurrentProject.ini [CURRNET_PROJECT] filename,
        /// loaded through 003's ProjectManager (as 009 loads the cloud's current project).
        /// </summary>
        static ProjectConfig CurrentProject()
        {
            string confMng = Path.Combine(Path.Combine(Environment.GetEnvironmentVariable("TALSARO_DATA_HOME"), "Conf"), "ConfMng");
            StringBuilder fileName = new StringBuilder(256);
            Win32.GetPrivateProfileString("CURRNET_PROJECT", "filename", "", fileName, (uint)fileName.Capacity,
                Path.Combine(confMng, "CurrentProject.ini"));
            Talsaro.App.PrjManager.ProjectManager manager = new Talsaro.App.PrjManager.ProjectManager();
            return manager.LoadProject(Path.Combine(confMng, fileName.ToString())) ? manager.GetProjectConfig() : null;
        }

        static int[] SignalList(Dictionary<string, string> d)
        {
            int[] list = new int[I(d, "ShowSignalListNum")];
            for (int i = 0; i < list.Length; i++)
            {
                list[i] = I(d, "ShowSignalList" + (i + 1));
            }
            return list;
        }
        #endregion

        #region 応答
        static void Result(Reply r, bool result)
        {
            r.Add("Result", result ? 1 : 0);
        }

        static string Time(DateTime t)
        {
            return t.ToString("yyyy/MM/dd HH:mm:ss.fff");
        }

        static void AddSummary(Reply r, HistoricalSummary s, string n)
        {
            r.Add("ProjectId" + n, s.projectId).Add("ProjectName" + n, s.projectName)
             .Add("ServerId" + n, s.serverId).Add("ServerName" + n, s.serverName)
             .Add("DriverId" + n, s.driverId).Add("DriverName" + n, s.driverName)
             .Add("GroupId" + n, s.groupId).Add("GroupName" + n, s.groupName)
             .Add("HistIndex" + n, s.histIndex).Add("HistoricalId" + n, s.historicalId).Add("HistoricalSubId" + n, s.historicalSubId)
             .Add("PrimaryLotNumber" + n, s.primaryLotNumber).Add("PrimaryLotType" + n, s.primaryLotType)
             .Add("SaveBeginTimeGMT" + n, Time(s.saveBeginTimeGMT)).Add("SaveEndTimeGMT" + n, Time(s.saveEndTimeGMT))
             .Add("ConfFileId" + n, s.confFileId).Add("DataNum" + n, s.dataNum).Add("SaveFilePath" + n, s.saveFilePath);
        }

        static void OneSummary(Reply r, HistoricalSummary s)
        {
            if (s == null)
                r.Status = (int)Error.TARGET_DATA_NOT_FOUND_ERR;
            else
                AddSummary(r, s, string.Empty);
        }

        /// <summary>Data: Base64 of the deflated bytes (DeflateComp), Bytes: their length before.</summary>
        static void AddData(Reply r, byte[] bytes)
        {
            using (MemoryStream source = new MemoryStream(bytes))
            using (MemoryStream deflated = DeflateComp.Compress(source))
            {
                r.Add("Bytes", bytes.Length).Add("Data", Convert.ToBase64String(deflated.ToArray()));
            }
        }

        static void SendFile(string path, Reply r)
        {
            if (!File.Exists(path))
                r.Status = (int)Error.FILE_NOT_FOUND_ERR;
            else
                AddData(r, File.ReadAllBytes(path));
        }

        /// <summary>Status of a finished search: over the limit, cancelled, failed or OK.</summary>
        static bool Finished(HistFileAccessor acc, Reply r, Error overLimit, bool overLimitFlag)
        {
            if (overLimitFlag)
                r.Status = (int)overLimit;
            else if (acc.SearchResult == HistoryAccessor.RESULT_ENUM.CANCEL)
                r.Status = (int)Error.DETECTED_COMPULSION_INTERRUPTION_ERR;
            else if (acc.SearchResult != HistoryAccessor.RESULT_ENUM.OK)
                r.Status = (int)Error.INTERNAL_ERR;
            return r.Status == 0;
        }
        #endregion

        #region 実行中の命令
        /// <summary>
        /// A HistFileAccessor whose stop request holds even when it arrives before the search began
        /// (HistFileAccessor clears its cancel flag when a search starts).
        /// </summary>
        class Running : HistFileAccessor
        {
            public volatile bool Stopped;

            public override bool IsCancel
            {
                get { return Stopped || base.IsCancel; }
                set { base.IsCancel = value; }
            }
        }

        static HistFileAccessor Start(string key)
        {
            // 進捗要求が来る前に登録してから設定を読む
            Running acc = new Running();
            running[key] = acc;
            acc.projectConfig = CurrentProject();
            return acc;
        }

        static void End(string key, HistFileAccessor acc)
        {
            ((ICollection<KeyValuePair<string, Running>>)running).Remove(new KeyValuePair<string, Running>(key, (Running)acc));
        }

        static void Progress(string key, Reply r, string posKey, string countKey)
        {
            Running acc;
            if (!running.TryGetValue(key, out acc))
            {
                r.Status = (int)Error.TARGET_DATA_NOT_FOUND_ERR;
                return;
            }
            r.Add(posKey, acc.ProgressStatus.ProgressCount).Add(countKey, acc.ProgressStatus.MaxCount);
        }

        static void Stop(string key, Reply r, bool withRecordNum)
        {
            Running acc;
            if (!running.TryGetValue(key, out acc))
            {
                r.Status = (int)Error.TARGET_DATA_NOT_FOUND_ERR;
                return;
            }
            acc.Stopped = true;
            if (withRecordNum)
            {
                r.Add("RecordNum", 0);
            }
        }
        #endregion

        #region 製品情報
        static void GetServerVersion(Reply r)
        {
            RegistryAccessor registry = RegistryAccessor.GetInstance();
            string version = registry.GetStringValue(new RegInfoProduct(RegInfoProduct.RegName.VERSION));
            int product = registry.GetDwordValue(new RegInfoProduct(RegInfoProduct.RegName.Product));
            r.Add("Version", version).Add("Product", product);
        }

        static void GetProductInfo(Reply r)
        {
            int productId, editionId;
            if (Accessor().GetProductInfo(out productId, out editionId))
                r.Add("ProductId", productId).Add("EditionId", editionId);
            else
                r.Status = (int)Error.INTERNAL_ERR;
        }
        #endregion

        #region 履歴
        static void HistSearch(Dictionary<string, string> d, Reply r, string owner)
        {
            string key = owner + "HistSearch";
            HistFileAccessor acc = Start(key);
            try
            {
                ArrayList list = acc.SearchHistSummary(Condition(d, acc));
                if (Finished(acc, r, Error.SEARCH_HIST_SUMMARY_COUNT_OVER_LIMIT, acc.HasBeenOverHistSummaryCountLimit))
                {
                    r.Add("RecordNum", list.Count);
                    for (int i = 0; i < list.Count; i++)
                    {
                        AddSummary(r, (HistoricalSummary)list[i], (i + 1).ToString());
                    }
                }
            }
            finally
            {
                End(key, acc);
            }
        }

        static void AlarmSearch(Dictionary<string, string> d, Reply r, string owner)
        {
            string key = owner + "AlarmSearch";
            HistFileAccessor acc = Start(key);
            try
            {
                SearchCondition cond = Condition(d, acc);
                cond.alarmMessage = S(d, "AlarmMessage");
                cond.alarmCount = I(d, "AlarmCount");
                cond.raisesErrorWhenOverAlarmCount = B(d, "RaisesErrorWhenOverAlarmCount");
                cond.searchKind = B(d, "SearchKind");
                acc.SearchAlarm(cond);
                // 件数超過は要求が求めたときだけエラー（求めなければ上限までの件数を返す）
                if (!Finished(acc, r, Error.SEARCH_ALARM_COUNT_OVER_LIMIT, acc.HasBeenOverAlarmCountLimit && cond.raisesErrorWhenOverAlarmCount))
                {
                    return;
                }
                ArrayList list = acc.GetAlarmList();
                r.Add("RecordNum", list.Count).Add("ChartSupportFlg", acc.GetChartSupportFlg() ? 1 : 0);
                for (int i = 0; i < list.Count; i++)
                {
                    AlarmInfo a = (AlarmInfo)list[i];
                    string n = (i + 1).ToString();
                    r.Add("OperationType" + n, a.OperationType).Add("ProjectId" + n, a.ProjectId).Add("ServerId" + n, a.ServerId)
                     .Add("DriverId" + n, a.DriverId).Add("GroupId" + n, a.GroupId).Add("AlarmDetectId" + n, a.AlarmDetectId)
                     .Add("AlarmConfigId" + n, a.AlarmConfigId).Add("Message" + n, a.Message)
                     .Add("DetectTimeGMT" + n, Time(a.DetectTimeGMT)).Add("DetectTimeLocalStr" + n, a.DetectTimeLocalStr)
                     .Add("RecoverTimeGMT" + n, Time(a.RecoverTimeGMT)).Add("RecoverTimeLocalStr" + n, a.RecoverTimeLocalStr)
                     .Add("CheckTimeLocalStr" + n, a.CheckTimeLocalStr).Add("IsHeavyAlarm" + n, (int)a.AlarmKind)
                     .Add("RepairTimeSpan" + n, a.RepairTimeSpan).Add("RepairTimeSpanStr" + n, a.RepairTimeSpanStr)
                     .Add("HistoricalId" + n, a.HistoricalId).Add("HistoricalSubId" + n, a.HistoricalSubId);
                }
            }
            finally
            {
                End(key, acc);
            }
        }

        static void GetSummaryNextData(Dictionary<string, string> d, Reply r)
        {
            HistoricalSummary current = new HistoricalSummary();
            current.projectId = I(d, "ProjectId");
            current.serverId = I(d, "ServerId");
            current.driverId = I(d, "DriverId");
            current.groupId = I(d, "GroupId");
            current.histIndex = I(d, "HistIndex");
            current.historicalId = I(d, "HistoricalId");
            current.historicalSubId = I(d, "HistoricalSubId");
            current.saveFilePath = S(d, "SaveFilePath");
            current.confFileId = I(d, "ConfFileId");
            OneSummary(r, Accessor().GetNextDataSummary(current, B(d, "IsNext")));
        }

        static void GetSummaryDetectGMT(Dictionary<string, string> d, Reply r)
        {
            HistFileAccessor acc = Accessor();
            GroupConfig group = Group(d);
            DateTime time = D(d, "DetectTimeGMT");
            string root = HistRoot(acc);
            switch (I(d, "Pos"))
            {
                case -1: OneSummary(r, acc.FindHistoricalPrevSummary(group, time, root)); break;
                case 1: OneSummary(r, acc.FindHistoricalNextSummary(group, time, root)); break;
                default: OneSummary(r, acc.FindHistoricalSummary(group, time, root)); break;
            }
        }

        static void GetSummaryAssign(Dictionary<string, string> d, Reply r)
        {
            HistFileAccessor acc = Accessor();
            OneSummary(r, acc.FindHistoricalSummary(Group(d), HistRoot(acc), I(d, "HistoricalId"), I(d, "HistoricalSubId")));
        }

        static void GetLongTermHistData(Dictionary<string, string> d, Reply r, string owner)
        {
            string key = owner + "GetLongTermHistData";
            HistFileAccessor acc = Start(key);
            try
            {
                SearchCondition cond = Condition(d, acc);
                cond.displayTermType = I(d, "DisplayTermType");
                cond.showSignalList = SignalList(d);
                ArrayList plots = acc.GetLongTermHist(cond);
                if (!Finished(acc, r, Error.SEARCH_HIST_SUMMARY_COUNT_OVER_LIMIT, acc.HasBeenOverHistSummaryCountLimit))
                {
                    return;
                }
                // 1 行 1 プロットの CSV (Shift_JIS) を圧縮して送る
                StringBuilder csv = new StringBuilder();
                foreach (GraphPlotInfo plot in plots)
                {
                    csv.Append(plot.convertGraphPlotInfoToCSVString(plot)).Append("\n");
                }
                r.Add("RecordNum", plots.Count);
                AddData(r, AsciiCharsUtil.GetSjisEncoding().GetBytes(csv.ToString()));
            }
            finally
            {
                End(key, acc);
            }
        }

        static void CreateBatchCsvHistData(Dictionary<string, string> d, Reply r, string owner)
        {
            string key = owner + "CreateBatchCsvHistData";
            HistFileAccessor acc = Start(key);
            try
            {
                SearchCondition cond = Condition(d, acc);
                cond.targetAllSignals = B(d, "TargetAllSignals");
                cond.outputInterval = I(d, "OutputInterval");
                cond.byEachDay = B(d, "ByEachDay");
                cond.numberOfRows = I(d, "NumberOfRows");
                cond.dispForm = (Define.DISP_FORM_OF_SIGNAL_VALUE)I(d, "DispForm");
                cond.CsvEncoding = I(d, "CsvEncoding");
                if (!cond.targetAllSignals)
                {
                    cond.showSignalList = SignalList(d);
                }
                Encoding encoding = (cond.CsvEncoding == 1) ? Encoding.UTF8 : AsciiCharsUtil.GetSjisEncoding();
                acc.CreateBatchCsvHist(cond, encoding);
                if (Finished(acc, r, Error.SEARCH_HIST_SUMMARY_COUNT_OVER_LIMIT, acc.HasBeenOverHistSummaryCountLimit))
                {
                    ArrayList paths = acc.GetBatchCsvFileList();
                    r.Add("RecordNum", paths.Count);
                    for (int i = 0; i < paths.Count; i++)
                    {
                        r.Add("CsvFilePath" + (i + 1), paths[i]);
                    }
                }
            }
            finally
            {
                End(key, acc);
            }
        }

        static void HistValueSearch(Dictionary<string, string> d, Reply r, string owner)
        {
            string key = owner + "HistValueSearch";
            HistFileAccessor acc = Start(key);
            try
            {
                SearchCondition cond = Condition(d, acc);
                cond.changePointSearch = I(d, "ChangePointSearch");
                cond.compareType = I(d, "CompareType");
                cond.valueSearchList = new List<VALUE_SEARCH_CONDITION>();
                for (int i = 1; i <= I(d, "ConditionNum"); i++)
                {
                    VALUE_SEARCH_CONDITION c = new VALUE_SEARCH_CONDITION();
                    c.SignalID = I(d, "SearchSignalID" + i);
                    c.DevAddress = S(d, "DevAddress" + i);
                    c.DataType = (Define.DATA_TYPE)I(d, "DataType" + i);
                    c.TermID = (ValueSearchInfo.CONDITION_OPERATOR)I(d, "TermID" + i);
                    c.ConditionType = I(d, "ConditionType" + i);
                    c.ConditionValue = ConditionValue(c.DataType, d.ContainsKey("ConditionValue" + i) ? S(d, "ConditionValue" + i) : null);
                    c.ConditionSignalID = I(d, "ConditionSignalID" + i);
                    cond.valueSearchList.Add(c);
                }
                ArrayList list = acc.SearchHistValueSummary(cond);
                if (Finished(acc, r, Error.SEARCH_HIST_SUMMARY_COUNT_OVER_LIMIT, acc.HasBeenOverHistSummaryCountLimit))
                {
                    r.Add("RecordNum", list.Count);
                    for (int i = 0; i < list.Count; i++)
                    {
                        HistoricalValueSummary s = (HistoricalValueSummary)list[i];
                        AddSummary(r, s, (i + 1).ToString());
                        r.Add("PlotTimeGMT" + (i + 1), Time(s.plotTimeGMT));
                    }
                }
            }
            finally
            {
                End(key, acc);
            }
        }

        /// <summary>The condition value as HistValueSearchRequest wrote it for the type.</summary>
        static object ConditionValue(Define.DATA_TYPE type, string text)
        {
            switch (type)
            {
                case Define.DATA_TYPE.BIT: return text == "1";
                case Define.DATA_TYPE.FLOAT:
                case Define.DATA_TYPE.DOUBLE: return double.Parse(text);
                case Define.DATA_TYPE.WORD:
                case Define.DATA_TYPE.LONG:
                case Define.DATA_TYPE.UWORD:
                case Define.DATA_TYPE.ULONG:
                case Define.DATA_TYPE.BYTE:
                case Define.DATA_TYPE.UBYTE:
                case Define.DATA_TYPE.BCD16:
                case Define.DATA_TYPE.BCD32: return long.Parse(text);
                default: return text;
            }
        }
        #endregion

        #region ビュー設定・ガイド帯
        static void GetViewSettingList(Dictionary<string, string> d, Reply r)
        {
            ArrayList list = Accessor().GetViewSettingList(B(d, "IsProjectAll"), I(d, "ProjectId"), B(d, "IsGroupAll"),
                I(d, "GroupId"), S(d, "GroupName"), null, null, null);
            r.Add("RecordNum", list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                ViewSettingList v = (ViewSettingList)list[i];
                string n = (i + 1).ToString();
                r.Add("ProjectName" + n, v.projectName).Add("GroupName" + n, v.groupName)
                 .Add("FileTimeGMT" + n, Time(v.fileTimeGMT)).Add("FilePath" + n, v.filePath);
            }
        }

        static void ReadViewSetting(Dictionary<string, string> d, Reply r)
        {
            XmlDocument doc = null;
            if (!Accessor().ReadViewSetting(S(d, "FilePath"), ref doc))
            {
                r.Status = (int)Error.FILE_READ_ERR;
                return;
            }
            byte[] xml = Encoding.UTF8.GetBytes(doc.OuterXml);
            r.Add("Bytes", xml.Length).Add("Data", Convert.ToBase64String(xml));
        }

        static void SaveViewSetting(Dictionary<string, string> d, Reply r)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Encoding.UTF8.GetString(Convert.FromBase64String(S(d, "XmlData"))).TrimStart('\uFEFF'));
            Result(r, Accessor().SaveViewSetting(I(d, "ProjectId"), S(d, "FilePath"), doc));
        }

        static void GetGuardBandList(Dictionary<string, string> d, Reply r)
        {
            ArrayList list = Accessor().GetGuardBandList(B(d, "IsProjectAll"), I(d, "ProjectId"), B(d, "IsGroupAll"),
                I(d, "GroupId"), B(d, "IsBit"), B(d, "IsAll"), null);
            r.Add("RecordNum", list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                GuardBandList g = (GuardBandList)list[i];
                string n = (i + 1).ToString();
                r.Add("ProjectName" + n, g.ProjectName).Add("GroupName" + n, g.GroupName).Add("DriverComment" + n, g.DriverComment)
                 .Add("FilePath" + n, g.FilePath).Add("Comment" + n, g.Comment).Add("Cycle" + n, g.Cycle).Add("SaveDate" + n, g.SaveDate);
            }
        }
        #endregion
    }
}
