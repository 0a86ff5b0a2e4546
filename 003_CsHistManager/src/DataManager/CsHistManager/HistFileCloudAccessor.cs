/*
 * Reads and exports historical and alarm data kept in cloud blob storage, going through the
 * injected storage adapter for every existence check, read, upload and delete. A search first
 * resolves the project, server, driver and group from the search condition, checks that the target
 * path exists, and looks up display names in list files; this fills the inherited summary or alarm
 * lists. The value-summary, long-term and batch-CSV paths then walk those summaries in order,
 * reloading the group configuration whenever confFileId changes, and read each summary's data
 * file. Batch CSV output is built in memory, staged as a data blob in a per-device temp folder,
 * then merged under a header into the uploaded result file.
 */
using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using Talsaro.App.Common;
using Utility = Talsaro.Utility;
using Talsaro.App.DaldaVik;

namespace Talsaro.App.HistManager
{
    public class HistFileCloudAccessor : HistFileAccessor
    {
        /// <summary>
        /// Every blob existence check, read, upload, directory listing and delete in this class
        /// goes through this adapter.
        /// </summary>
        private AbsCloudStorageAdapter storageAdapter = null;
        /// <summary>
        /// Integer status set by SearchProjectFolder: 31 for an unsupported search type, 13 for a
        /// missing target path. SearchAlarm resets it to OK before searching and maps any other
        /// value to NG; SearchHistSummary never reads it.
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// Root prefix for the group-config lookups and for the batch CSV temp folder.
        /// </summary>
        public string TalsaroHome { get; private set; } = string.Empty;
        /// <summary>
        /// Path segment under the CSV temp base, so each device cleans up and writes only its own
        /// temp folders; it stays empty with the two-argument constructor.
        /// </summary>
        public string DeviceId { get; private set; } = string.Empty;
        /// <summary>
        /// Added to GMT times and to search times to get CSV-local times; it stays zero with the
        /// two-argument constructor.
        /// </summary>
        public TimeSpan UtcOffset { get; private set; } = TimeSpan.Zero;

        public HistFileCloudAccessor(AbsCloudStorageAdapter storageAdapter, string talsaroHome)
        {
            this.storageAdapter = storageAdapter;
            TalsaroHome = talsaroHome;
        }

        public HistFileCloudAccessor(AbsCloudStorageAdapter storageAdapter, string talsaroHome, string deviceId, TimeSpan utcOffset)
        {
            this.storageAdapter = storageAdapter;
            TalsaroHome = talsaroHome;
            DeviceId = deviceId;
            UtcOffset = utcOffset;
        }

        // Search the summary of Historical Data
        public override ArrayList SearchHistSummary(SearchCondition cond)
        {
            // Reset the limit flag and the result list so nothing from an earlier search leaks
            // into this one; SearchProjectFolder fills summaryList and sets the flag.
            HasBeenOverHistSummaryCountLimit = false;
            this.summaryList = new ArrayList();

            SearchProjectFolder(cond.searchTargetPath, cond, HistoryAccessor.SEARCH_TYPE.HISTORICAL);

            HistoryAccessor.RESULT_ENUM result = HistoryAccessor.RESULT_ENUM.OK;
            if (HasBeenOverHistSummaryCountLimit == true)
            {
                result = HistoryAccessor.RESULT_ENUM.NG;
                Utility.Log.LogCloudWriter.Warn("HistFileCloudAccessor::SearchHistSummary() error reason=SEARCH_HIST_SUMMARY_COUNT_OVER_LIMIT");
            }

            this.searchResult = result;
            return this.summaryList;
        }

        // Refer to the summary information acquired by searching
        public override ArrayList GetHistSummaryList()
        {
            // Returns whatever the last search left; after GetLongTermHist has finished its data
            // pass this is null.
            return this.summaryList;
        }

        /// <summary>
        /// Checks that the target path exists, resolves display names for each level, then hands
        /// off to the historical or alarm search. Historical searches check the group's data path,
        /// while alarm searches check the directory that holds the group-level list file. Any other
        /// search type sets result to 31 and does nothing. A missing path logs an error, sets
        /// result to 13 and returns before the summary or alarm lists are touched.
        /// </summary>
        protected override void SearchProjectFolder(string historicalPath, SearchCondition cond, HistoryAccessor.SEARCH_TYPE searchType)
        {
            string chkPath = string.Empty;

            if (searchType == HistoryAccessor.SEARCH_TYPE.HISTORICAL)
            {
                chkPath = CloudDefine.GetHistDataPath(historicalPath, cond.projectId, cond.serverId, cond.driverId, cond.groupId);
            }
            else if (HistoryAccessor.SEARCH_TYPE.ALARM == searchType)
            {
                chkPath = CloudDefine.GetHistLstFilePath(CloudDefine.EnumTargetLevel.Group, historicalPath, cond.projectId, cond.serverId, cond.driverId);
                chkPath = this.storageAdapter.GetDirectoryName(chkPath);
            }
            else
            {
                this.result = 31;
                return;
            }
            if (!this.storageAdapter.ExistsPath(chkPath))
            {
                Utility.Log.LogCloudWriter.Error("Directory not Found:" + chkPath);
                this.result = 13;
                return;
            }

            HistoricalSummary idName = new HistoricalSummary();
            string path = CloudDefine.GetHistLstFilePath(CloudDefine.EnumTargetLevel.Project, historicalPath, -1, -1, -1);
            // Names are looked up by six-digit, zero-padded id strings; for example, projectId 7
            // becomes "000007". Each level's list file sits one level up, so the project list path
            // is built with all ids at -1, the server list with the project id only, and so on.
            string projcetName = this.GetNameByIdStr(cond.projectId.ToString("000000"), TARGET_LEVEL.PROJECT, path);
            path = CloudDefine.GetHistLstFilePath(CloudDefine.EnumTargetLevel.Server, historicalPath, cond.projectId, -1, -1);
            string serverName = this.GetNameByIdStr(cond.serverId.ToString("000000"), TARGET_LEVEL.SERVER, path);
            path = CloudDefine.GetHistLstFilePath(CloudDefine.EnumTargetLevel.Driver, historicalPath, cond.projectId, cond.serverId, -1);
            string driverName = this.GetNameByIdStr(cond.driverId.ToString("000000"), TARGET_LEVEL.DRIVER, path);

            idName.projectId = cond.projectId;
            idName.projectName = projcetName;
            idName.serverId = cond.serverId;
            idName.serverName = serverName;
            idName.driverId = cond.driverId;
            idName.driverName = driverName;

            // Only a historical search needs the group name, so that lookup is done only in this
            // case.
            switch (searchType)
            {
                case HistoryAccessor.SEARCH_TYPE.HISTORICAL:
                    path = CloudDefine.GetHistLstFilePath(CloudDefine.EnumTargetLevel.Group, historicalPath, cond.projectId, cond.serverId, cond.driverId);
                    string groupName = this.GetNameByIdStr(cond.groupId.ToString("000000"), TARGET_LEVEL.GROUP, path);
                    idName.groupId = cond.groupId;
                    idName.groupName = groupName;

                    SearchHistoricalData(chkPath, cond, idName);
                    break;
                case HistoryAccessor.SEARCH_TYPE.ALARM:
                    SearchAlarmData(chkPath, cond);
                    break;
            }
        }

        /// <summary>
        /// Picks the INI-style section for the level and reads idStr's value from the list blob
        /// through CloudProfileUtil. An unmatched level leaves the section as "". A missing key
        /// yields the "" default. The stream is disposed as soon as the read is done.
        /// </summary>
        private string GetNameByIdStr(string idStr, TARGET_LEVEL targetLevel, string targetPath)
        {
            string ret = string.Empty;
            string section = "";
            switch (targetLevel)
            {
                case TARGET_LEVEL.PROJECT:
                    section = "PROJECT_INFO";
                    break;
                case TARGET_LEVEL.SERVER:
                    section = "SERVER_INFO";
                    break;
                case TARGET_LEVEL.DRIVER:
                    section = "DRIVER_INFO";
                    break;
                case TARGET_LEVEL.GROUP:
                    section = "GROUP_INFO";
                    break;
            }
            using (var stream = this.storageAdapter.GetBlobStream(targetPath))
            {
                ret = CloudProfileUtil.GetProfileString(section, idStr, "", stream);
            }
            return ret;
        }

        /// <summary>
        /// Searching historical display data
        /// </summary>
        /// <param name="cond">Search condition</param>
        /// <returns>Hist summary</returns>
        public override ArrayList SearchHistValueSummary(SearchCondition cond)
        {
            try
            {
                this.searchCond = cond;
                // Integer division turns the millisecond output interval into whole seconds; for
                // example, 1500 becomes 1. Unlike CreateBatchCsvHist, the start and end times are
                // used here without adding UtcOffset.
                this.intervalTime = this.searchCond.outputInterval / 1000;
                this.startTime = this.searchCond.searchBeginTimeLocal;
                this.endTime = this.searchCond.searchEndTimeLocal;
                this.rowsCnt = this.searchCond.numberOfRows;
                this.byEachDay = this.searchCond.byEachDay;
                // startDay is startTime truncated to midnight of the same date.
                this.startDay = new DateTime(this.startTime.Year, this.startTime.Month, this.startTime.Day);
                this.isAllPeriod = this.searchCond.isAllPeriod;

                SetValueSearchCondition();

                DoSearchValueSummary();
                // On success this returns the list built by DoSearchValueSummary. Both catch
                // blocks set the result to NG and fall through to return null, so callers must
                // handle null.
                return this.valueSearch.valueSummaryList;
            }
            catch (ArgumentOutOfRangeException e)
            {
                Utility.Log.LogCloudWriter.Error("HistFileCloudAccessor::SearchHistValueSummary() catch ArgumentOutOfRangeException={0}", e.Message);

                this.searchResult = HistoryAccessor.RESULT_ENUM.NG;
            }
            catch (Exception e)
            {
                Utility.Log.LogCloudWriter.Error("HistFileCloudAccessor::SearchHistValueSummary() catch Exception={0}, StackTrace=<{1}>", e.Message, e.StackTrace);

                this.searchResult = HistoryAccessor.RESULT_ENUM.NG;
            }

            return null;
        }

        /// <summary>
        /// Walks summaryList in order and adds one value summary for each summary whose data has a
        /// plot point matching the condition. globalMax and globalMin start near the limits of
        /// double and are passed by ref across every summary, so the match check sees the extremes
        /// carried over from earlier data. Any exception, including one rethrown by
        /// GetHistDataList, is logged and sets isException instead of propagating.
        /// </summary>
        protected override void SearchValueData()
        {
            try
            {
                HistoricalSummary summary = null;
                HistoricalValueSummary valueSummary = null;
                ArrayList histDataList = null;
                double globalMax = System.Convert.ToDouble("1.797E308");
                double globalMin = System.Convert.ToDouble("-1.797E308");

                GroupConfig groupConfig = null;
                int prevConfId = -1;
                for (int index = 0; index < this.summaryList.Count; index++)
                {
                    summary = (HistoricalSummary)this.summaryList[index];
                    int confId = summary.confFileId;
                    // The group config, rowCnt and signal index are reloaded only when confFileId
                    // changes, so consecutive summaries that share a config reuse one load.
                    if (prevConfId != confId)
                    {
                        prevConfId = summary.confFileId;
                        this.rowCnt = 0;
                        groupConfig = LongTermHistCloudUtil.GetGroupConfig(storageAdapter, this.TalsaroHome, summary);
                        this.valueSearch.SignalIndex = this.valueSearch.GetSignalIndex(groupConfig);
                    }
                    // A signal index of -1 means the configured signal is not in this group
                    // config, so this summary is skipped without reading its data.
                    if (this.valueSearch.SignalIndex == -1)
                    {
                        //Don't found matched signal name.
                        continue;
                    }
                    summary.groupConfig = groupConfig;
                    histDataList = GetHistDataList(summary);
                    if (histDataList != null)
                    {
                        GraphPlotInfo plotInfo = GetMatcheCodiotionPlot(histDataList, ref globalMax, ref globalMin);
                        if (plotInfo != null)
                        {
                            valueSummary = new HistoricalValueSummary();
                            valueSummary.projectId = summary.projectId;
                            valueSummary.projectName = summary.projectName;
                            valueSummary.serverId = summary.serverId;
                            valueSummary.serverName = summary.serverName;
                            valueSummary.driverId = summary.driverId;
                            valueSummary.driverName = summary.driverName;
                            valueSummary.groupId = summary.groupId;
                            valueSummary.groupName = summary.groupName;
                            valueSummary.histIndex = summary.histIndex;
                            valueSummary.historicalId = summary.historicalId;
                            valueSummary.historicalSubId = summary.historicalSubId;
                            if (summary.primaryLotNumber != null)
                            {
                                valueSummary.primaryLotNumber = summary.primaryLotNumber;
                            }
                            if (summary.primaryLotType != null)
                            {
                                valueSummary.primaryLotType = summary.primaryLotType;
                            }
                            valueSummary.saveBeginTimeGMT = summary.saveBeginTimeGMT;
                            valueSummary.saveEndTimeGMT = summary.saveEndTimeGMT;
                            valueSummary.confFileId = summary.confFileId;
                            valueSummary.dataNum = summary.dataNum;
                            if (summary.saveFilePath != null)
                            {
                                valueSummary.saveFilePath = summary.saveFilePath;
                            }
                            valueSummary.plotTimeGMT = plotInfo.DateTimeGMT;
                            this.valueSearch.valueSummaryList.Add(valueSummary);
                            valueSummary = null;
                        }
                        // Stops the loop as soon as an exception flag was raised while the match
                        // was being processed.
                        if (this.isException == true)
                        {
                            break;
                        }
                    }
                }
            }
            catch (ArgumentOutOfRangeException e)
            {
                Utility.Log.LogCloudWriter.Error("HistFileCloudAccessor::SearchValueData() catch ArgumentOutOfRangeException={0}", e.Message);

                this.isException = true;
            }
            catch (Exception e)
            {
                Utility.Log.LogCloudWriter.Error("HistFileCloudAccessor::SearchValueData() catch Exception={0}, StackTrace=<{1}>", e.Message, e.StackTrace);

                this.isException = true;
            }
        }

        /// <summary>
        /// Getting Long Term historical display data
        /// </summary>
        /// <param name="cond">Search condition</param>
        public override ArrayList GetLongTermHist(SearchCondition cond)
        {
            // Same summary search as SearchHistSummary. The plot data is built only when the
            // summary count stayed within the limit, so an over-limit search returns the previous
            // plotList.
            HasBeenOverHistSummaryCountLimit = false;
            this.summaryList = new ArrayList();

            SearchProjectFolder(cond.searchTargetPath, cond, HistoryAccessor.SEARCH_TYPE.HISTORICAL);

            HistoryAccessor.RESULT_ENUM result = HistoryAccessor.RESULT_ENUM.OK;
            if (HasBeenOverHistSummaryCountLimit == true)
            {
                result = HistoryAccessor.RESULT_ENUM.NG;
                Utility.Log.LogCloudWriter.Warn("HistFileCloudAccessor::DoGetLongTermHistData() error reason=SEARCH_HIST_SUMMARY_COUNT_OVER_LIMIT");
            }
            if (result == HistoryAccessor.RESULT_ENUM.OK)
            {
                GetLongTermHistoricalData(cond);
            }

            this.searchResult = result;
            return this.plotList;
        }

        public override ArrayList GetLongTermHistDataPlotList()
        {
            return this.plotList;
        }

        /// <summary>
        /// Builds plotList by mapping each summary's data onto a default plot grid that spans the
        /// search period. The grid is sized from the first summary's signal count. An empty
        /// summaryList throws at index 0, which is caught and logged, leaving plotList empty. A
        /// null first group config returns early with an empty list.
        /// </summary>
        private void GetLongTermHistoricalData(SearchCondition searchCond)
        {
            ArrayList vacantList = new ArrayList();

            ArrayList defaultPlotList = null;
            HistoricalSummary summary = null;
            ArrayList histDataList = null;

            try
            {
                this.plotList = new ArrayList();
                this.plotList.Clear();
                summary = (HistoricalSummary)this.summaryList[0];

                GroupConfig groupConfig = LongTermHistCloudUtil.GetGroupConfig(storageAdapter, this.TalsaroHome, summary);
                if (groupConfig == null)
                {
                    Utility.Log.LogCloudWriter.Log("HistFileCloudAccessor::GetLongTermHistoricalData() GetGroupConfig() error!");
                    return;
                }
                // refConfig keeps the first summary's config for the final fill, even if
                // groupConfig changes within the loop.
                GroupConfig refConfig = groupConfig;

                defaultPlotList = LongTermHistUtil.MakeDefaultPlotInfo(
                    searchCond.searchBeginTimeLocal,
                    searchCond.searchEndTimeLocal,
                    groupConfig.SignalCount,
                    searchCond.displayTermType);

                int findPlotReadPos = 0;
                // When GetEndCondition returns 2, the loop uses MappingSummary_Pattern1; any other
                // value uses MappingSummary.
                int targetPattern = LongTermHistUtil.GetEndCondition(groupConfig, searchCond.displayTermType);
                int confId = summary.confFileId;
                for (int index = 0; index < this.summaryList.Count; index++)
                {
                    summary = (HistoricalSummary)summaryList[index];
                    if (confId != summary.confFileId)
                    {
                        groupConfig = LongTermHistCloudUtil.GetGroupConfig(storageAdapter, this.TalsaroHome, summary);
                        confId = summary.confFileId;
                    }
                    summary.groupConfig = groupConfig;
                    // The flag is set only around the read, so GetHistDataList logs and returns
                    // null for a broken file instead of rethrowing. That summary is then skipped
                    // and the rest are still processed.
                    summary.isLongDisplayPeriod = true;
                    histDataList = GetHistDataList(summary);
                    summary.isLongDisplayPeriod = false;
                    if (histDataList != null)
                    {
                        ArrayList matchPlotList = new ArrayList();
                        matchPlotList.Clear();
                        if (targetPattern == 2)
                        {
                            matchPlotList = LongTermHistUtil.MappingSummary_Pattern1(searchCond, groupConfig, findPlotReadPos, defaultPlotList, histDataList, searchCond.displayTermType, index);
                        }
                        else
                        {
                            matchPlotList = LongTermHistUtil.MappingSummary(searchCond, groupConfig, findPlotReadPos, defaultPlotList, histDataList, searchCond.displayTermType, index);
                        }
                        this.plotList.AddRange(matchPlotList);
                        // The next mapping starts at the current plot count; for example, after
                        // 120 plots have been added, the next summary's mapping starts at position
                        // 120.
                        findPlotReadPos = this.plotList.Count;

                        matchPlotList = null;
                    }
                    summary = null;
                }
                LongTermHistUtil.FillDefaultPlotList(
                    refConfig,
                    findPlotReadPos,
                    defaultPlotList,
                    this.plotList);
                // Clears the summaries once they are consumed, so GetHistSummaryList returns null
                // after a completed long-term run.
                summaryList = null;
            }
            catch (Exception e)
            {
                Utility.Log.LogCloudWriter.Error("HistFileCloudAccessor::GetLongTermHistoricalData() exception=<{0}>", e.Message);
            }
        }

        /// <summary>
        /// Reads the blob at summary.saveFilePath through ReadHistDataList and disposes the stream
        /// afterwards. On failure, the error is always logged. It is rethrown only when
        /// isLongDisplayPeriod is false; otherwise the method returns histDataList, which is still
        /// null if the read threw.
        /// </summary>
        public override ArrayList GetHistDataList(HistoricalSummary summary)
        {
            ArrayList histDataList = null;

            try
            {
                string targetPath = summary.saveFilePath;
                using (var stream = this.storageAdapter.GetBlobStream(targetPath))
                {
                    histDataList = ReadHistDataList(stream, summary);
                }
            }
            catch (Exception e)
            {
                Utility.Log.LogCloudWriter.Error("HistFileCloudAccessor::GetHistDataList() exception=<{0}>", e.Message);
                if (summary.isLongDisplayPeriod == false)
                {
                    histDataList = null;

                    throw;
                }
            }

            return histDataList;
        }

        public override void SearchAlarm(SearchCondition cond)
        {
            HasBeenOverAlarmCountLimit = false;
            this.alarmList = new ArrayList();
            // this.result must be reset to OK here because SearchProjectFolder only writes it on
            // failure.
            this.result = (int)HistoryAccessor.RESULT_ENUM.OK;

            SearchProjectFolder(cond.searchTargetPath, cond, HistoryAccessor.SEARCH_TYPE.ALARM);

            HistoryAccessor.RESULT_ENUM result =
                (this.result == (int)HistoryAccessor.RESULT_ENUM.OK) ? HistoryAccessor.RESULT_ENUM.OK : HistoryAccessor.RESULT_ENUM.NG;
            if (HasBeenOverAlarmCountLimit == true)
            {
                result = HistoryAccessor.RESULT_ENUM.NG;
                Utility.Log.LogCloudWriter.Warn("HistFileCloudAccessor::SearchHistSummary() error reason=SEARCH_ALARM_COUNT_OVER_LIMIT");
            }

            this.searchResult = result;
        }

        public override ArrayList CreateBatchCsvHist(SearchCondition cond)
        {
            this.searchCond = cond;
            this.intervalTime = cond.outputInterval / 1000;
            // Batch CSV searches shift both ends of the range by UtcOffset before use;
            // SearchHistValueSummary does not.
            this.startTime = cond.searchBeginTimeLocal.Add(UtcOffset);
            this.endTime = cond.searchEndTimeLocal.Add(UtcOffset);
            this.rowsCnt = cond.numberOfRows;
            this.byEachDay = cond.byEachDay;
            this.startDay = new DateTime(this.startTime.Year, this.startTime.Month, this.startTime.Day);
            this.isAllPeriod = cond.isAllPeriod;

            HasBeenOverHistSummaryCountLimit = false;
            this.summaryList = new ArrayList();

            SearchProjectFolder(cond.searchTargetPath, cond, HistoryAccessor.SEARCH_TYPE.HISTORICAL);

            this.csvFilePathList = new ArrayList();
            // isException is reset only after the summary search, so the flag reflects the CSV
            // build alone.
            this.isException = false;

            if (HasBeenOverHistSummaryCountLimit == true)
            {
                this.isException = true;
                Utility.Log.LogCloudWriter.Warn("HistFileAccessor::DoCreateBatchCsvHist() error reason=SEARCH_HIST_SUMMARY_COUNT_OVER_LIMIT");
            }

            if (this.isException == false)
            {
                CreateBatchCsvFile();
            }

            // On any failure the path list is discarded and IsCancel is set. Otherwise IsCancel
            // decides between CANCEL and OK.
            if (this.isException == true)
            {
                this.searchResult = HistoryAccessor.RESULT_ENUM.NG;
                this.csvFilePathList = null;
                IsCancel = true;
            }
            else
            {
                this.searchResult = this.IsCancel ? HistoryAccessor.RESULT_ENUM.CANCEL : HistoryAccessor.RESULT_ENUM.OK;
            }

            return this.csvFilePathList;
        }

        /// <summary>
        /// Writes one CSV for each run of summaries that share a confFileId. The data rows go to a
        /// staged blob, and each change of config closes that blob and emits a header file for the
        /// rows already written. An empty summary list, a failed temp folder or a null first config
        /// returns with no files. In those cases only the temp folder failure sets isException.
        /// </summary>
        private void CreateBatchCsvFile()
        {
            HistoricalSummary summary = null;
            ArrayList histDataList = null;
            GraphPlotInfo topPlotInfo = null;
            GraphPlotInfo endPlotInfo = null;

            this.rowCnt = 0;
            // Output file numbering restarts at 1 for each batch; openHeaderStreamWriter
            // post-increments it per file.
            this.fileNo = 1;

            if (CreateTempFolder() == false)
            {
                Utility.Log.LogCloudWriter.Log("HistFileCloudAccessor::CreateBatchCsvFile() CreateTempFolder() error!");
                return;
            }

            GroupConfig groupConfig = null;
            if (this.summaryList.Count == 0)
            {
                return;
            }
            summary = (HistoricalSummary)this.summaryList[0];
            int prevConfId = summary.confFileId;
            groupConfig = LongTermHistCloudUtil.GetGroupConfig(storageAdapter, this.TalsaroHome, summary);
            if (groupConfig == null)
            {
                Utility.Log.LogCloudWriter.Log("HistFileCloudAccessor::CreateBatchCsvFile() GetGroupConfig() error!");
                return;
            }

            for (int index = 0; index < this.summaryList.Count; index++)
            {
                summary = (HistoricalSummary)this.summaryList[index];
                int confId = summary.confFileId;
                // The header is written with the config from before the reload, because the rows
                // staged so far belong to the previous group.
                if (confId != prevConfId)
                {
                    prevConfId = summary.confFileId;
                    closeStreamWriter();
                    openHeaderStreamWriter(groupConfig, summary, topPlotInfo, endPlotInfo);
                    this.rowCnt = 0;
                    //Get GroupConfig
                    groupConfig = LongTermHistCloudUtil.GetGroupConfig(storageAdapter, this.TalsaroHome, summary);
                }
                summary.groupConfig = groupConfig;
                histDataList = GetHistDataList(summary);
                if (histDataList != null)
                {
                    // Writes this summary's rows and updates topPlotInfo and endPlotInfo through
                    // ref, so the next header knows the time span it covers.
                    CreateBatchCSVFileFromHistData(groupConfig, index, summary, histDataList, ref topPlotInfo, ref endPlotInfo);
                }
            }
            // Emits the header file for the last staged block. This is skipped when no writer is
            // open or an error already occurred.
            if ((CSVWriter != null) && (this.isException == false))
            {
                closeStreamWriter();
                openHeaderStreamWriter(groupConfig, summary, topPlotInfo, endPlotInfo);
            }
        }

        /// <summary>
        /// Converts a GMT time to CSV-local time by adding UtcOffset; for example, with an offset
        /// of +9h, 00:00 becomes 09:00.
        /// </summary>
        protected override DateTime ConvertCSVLocalTime(DateTime dateTime)
        {
            return dateTime.Add(UtcOffset);
        }
        /// <summary>
        /// Open the batch CSV Data file
        /// </summary>
        /// <param name="gc">Group Config of saveFilePath</param>
        /// <param name="summary">HistSummary</param>
        protected override void openDataStreamWriter(GroupConfig gc, HistoricalSummary summary)
        {
            try
            {
                // Data rows are staged under connectFileName in the temp folder; appendData later
                // copies them into the header file and deletes the blob.
                this.filePath = this.saveTempPath + Talsaro.App.DaldaVik.CloudDefine.SegmentDelimiter + this.connectFileName;

                csv = new HistBatchCSVCloudWriter(gc, this.searchCond, UtcOffset);

                // The writer targets an in-memory buffer with an initial capacity of 10240 bytes.
                // Nothing reaches storage until closeStreamWriter uploads the buffer to filePath.
                this.CSVWriter = new StreamWriter(new MemoryStream(10240), this.csvEncoding);
            }
            catch (IOException ioe)
            {
                Utility.Log.LogCloudWriter.Error("HistFileCloudAccessor::openDataStreamWriter() exception=<{0}>", ioe.Message, ioe.StackTrace);
                this.isException = true;
            }
        }

        /// <summary>
        /// Writes one finished CSV: the header block, the definitions, and then the staged data
        /// rows. The result is uploaded and its path is recorded. It does nothing when topPlotInfo
        /// is null, or when the shifted top plot time is not later than the last outputEndDate, so
        /// the same block is not emitted twice. A failure at any step sets isException.
        /// </summary>
        protected override void openHeaderStreamWriter(GroupConfig gc, HistoricalSummary summary, GraphPlotInfo topPlotInfo, GraphPlotInfo endPlotInfo)
        {
            if (topPlotInfo == null)
            {
                return;
            }
            DateTime topPlotTime = topPlotInfo.DateTimeGMT.Add(UtcOffset);
            if (topPlotTime > this.outputEndDate)
            {
                this.outputEndDate = topPlotTime;
            }
            else
            {
                return;
            }

            try
            {
                csv = new HistBatchCSVCloudWriter(gc, this.searchCond, UtcOffset);

                setSummaryInfo(topPlotInfo);
                csv.setSummaryInfo(this.csvSummaryInfo);

                // The file name is built from the group name, a "HistoricalTrend-" prefix, the
                // next file number and outputEndDate.
                fileName = BatchCSVUtil.getBatchCSVFileName(gc.GroupName, "HistoricalTrend-", this.fileNo++, this.outputEndDate);

                this.filePath = this.saveTempPath + Talsaro.App.DaldaVik.CloudDefine.SegmentDelimiter + fileName;

                this.CSVWriter = new StreamWriter(new MemoryStream(1024), this.csvEncoding);

                csv.WriteBlock(this.CSVWriter, DateUtil.MakeTimeString(this.outputEndDate), DateUtil.MakeTimeString(endPlotInfo.DateTimeGMT.Add(UtcOffset)), intervalTime);

                csv.WriteDefine(this.CSVWriter);

                // Must run before closeStreamWriter, since it writes into the open header writer
                // and then deletes the staged data blob.
                appendData();

                closeStreamWriter();

                this.csvFilePathList.Add(this.filePath);
            }
            catch (Exception e)
            {
                Utility.Log.LogCloudWriter.Error("HistFileCloudAccessor::openHeaderStreamWriter() exception=<{0}>", e.Message, e.StackTrace);
                this.isException = true;
            }
        }

        /// <summary>
        /// Copies the staged data blob line by line into the current writer using the CSV encoding,
        /// then deletes the blob. The delete runs only after the copy succeeds; any failure sets
        /// isException.
        /// </summary>
        private void appendData()
        {
            try
            {
                var path = this.saveTempPath + Talsaro.App.DaldaVik.CloudDefine.SegmentDelimiter + this.connectFileName;
                using (var stream = new StreamReader(this.storageAdapter.GetBlobStream(path), this.csvEncoding))
                {
                    string line;
                    while ((line = stream.ReadLine()) != null)
                    {
                        this.CSVWriter.WriteLine(line);
                    }
                }
                this.storageAdapter.DeleteFile(path);
            }
            catch (Exception e)
            {
                Utility.Log.LogCloudWriter.Error("HistFileCloudAccessor::connectCSVFile() exception=<{0}>", e.Message, e.StackTrace);

                this.isException = true;
            }
        }

        /// <summary>
        /// Flushes before uploading so buffered text reaches the MemoryStream. The writer is closed
        /// only after the upload, because closing it also closes the underlying stream. IOException
        /// is logged without setting isException. The writer is always nulled, so a second call is
        /// a no-op.
        /// </summary>
        protected override void closeStreamWriter()
        {
            if (CSVWriter != null)
            {
                try
                {
                    this.CSVWriter.Flush();
                    storageAdapter.UploadStream(CSVWriter.BaseStream, this.filePath);
                    this.CSVWriter.Close();
                }
                catch (IOException ioe)
                {
                    Utility.Log.LogCloudWriter.Error("HistFileCloudAccessor::closeStreamWriter() exception=<{0}>", ioe.Message, ioe.StackTrace);
                }
                finally
                {
                    this.CSVWriter = null;
                }
            }
        }

        protected override HistoryListAccessor GetHistoryListAccessor()
        {
            return new HistoryListCloudAccessor(storageAdapter);
        }

        protected override string GetHistDataDirPath(HistoricalSummary summary)
        {
            return CloudDefine.GetHistDataDirPath(summary.projectId, summary.serverId, summary.driverId, summary.groupId);
        }

        protected override string GetHistDataDirPath(GroupConfig groupConfig, string histRootPath)
        {
            return CloudDefine.GetHistDataDirPath(groupConfig, histRootPath);
        }

        /// <summary>
        /// List files hold 10000 indexes each; for example, histIndex 23456 gives 23456 / 10000 =
        /// 2, which appends "TalsaroHistory0002.lst" to groupPath.
        /// </summary>
        protected override string GetHistListFilePath(string groupPath, int histIndex)
        {
            return groupPath + String.Format("TalsaroHistory{0:0000}.lst", histIndex / 10000);
        }

        /// <summary>
        /// The key is the historical id padded to ten digits and the sub id to six; for example, id
        /// 42 and sub id 3 give "0000000042.000003" in the HISTORY_INFO section.
        /// </summary>
        protected override string GetHistoryListText(string listFile, HistoricalSummary summary, int subId)
        {
            string ret = string.Empty;
            using (var stream = this.storageAdapter.GetBlobStream(listFile))
            {
                ret = CloudProfileUtil.GetProfileString("HISTORY_INFO", String.Format("{0:0000000000}.{1:000000}", summary.historicalId, subId), "", stream);
            }
            return ret;
        }

        /// <summary>
        /// Returns null when the list blob is missing; otherwise the caller receives the open
        /// stream and must dispose it.
        /// </summary>
        protected override Stream CreateTalsaroAlarmListFileStream(string driverPath)
        {
            string alarmListFilePath = driverPath + "/Alarm/TalsaroAlarm.lst";
            if (!this.storageAdapter.ExistsPath(alarmListFilePath))
            {
                return null;
            }
            Stream lstStream = this.storageAdapter.GetBlobStream(alarmListFilePath);

            return lstStream;
        }

        protected override Stream CreateAlarmDataFileStream(string driverPath, int manageId) 
        {
            // The manage id is padded to six digits; for example, 12 gives "Alarm000012.bin" in
            // the driver's Alarm folder.
            string databpath = $"{driverPath}/Alarm/Alarm{manageId:000000}.bin";
            if (!this.storageAdapter.ExistsPath(databpath))
            {
                return null;
            }
            Stream binStream = this.storageAdapter.GetBlobStream(databpath);

            return binStream;
        }

        /// <summary>
        /// Prepares this device's CSV temp folder under TalsaroHome. The cutoff name is the current
        /// time minus three hours, formatted yyyyMMddHHmmssfff, for example "20240101093000000".
        /// Because the names are fixed-width digits, string comparison matches time order, and
        /// every device subfolder that sorts before the cutoff is deleted. The new folder is named
        /// with the cutoff itself, so this run does not delete it. Any failure sets isException and
        /// returns false.
        /// </summary>
        private bool CreateTempFolder()
        {
            bool result = true;
            try
            {
                DateTime now = DateTime.Now;
                string parentPath = this.TalsaroHome + Talsaro.App.DaldaVik.CloudDefine.CsvTempPathBase;
                string deleteBaseFolder = string.Format("{0:yyyyMMddHHmmssfff}", now.AddHours(-3));
                
                if (this.storageAdapter.ExistsPath(parentPath + Talsaro.App.DaldaVik.CloudDefine.SegmentDelimiter + this.DeviceId))
                {
                    string[] dirList = new string[0];
                    dirList = this.storageAdapter.GetDirectories(parentPath + Talsaro.App.DaldaVik.CloudDefine.SegmentDelimiter + this.DeviceId);
                    foreach (string p in dirList)
                    {
                        if (0 > string.Compare(this.storageAdapter.GetFileName(p), deleteBaseFolder))
                        {
                            this.storageAdapter.DeleteDirectory(p);
                        }
                    }
                }
                this.saveTempPath = parentPath + Talsaro.App.DaldaVik.CloudDefine.SegmentDelimiter
                                              + this.DeviceId + Talsaro.App.DaldaVik.CloudDefine.SegmentDelimiter + deleteBaseFolder;
                if (!this.storageAdapter.ExistsPath(this.saveTempPath) && !this.storageAdapter.CreateDirectory(this.saveTempPath))
                {
                    throw new System.ApplicationException("Failed create temp folder.");
                }
            }
            catch (Exception e)
            {
                Utility.Log.LogCloudWriter.Error("HistFileCloudAccessor::CreateTempFolder() exception=<{0}>", e.Message);

                this.isException = true;
                result = false;
            }

            return result;
        }

    }
}
