/*
 * Builds the fixed-size plot series for long-term trend graphs. MakeDefaultPlotInfo lays out
 * evenly spaced empty slots and stores the corrected end time in a static field. MappingSummary or
 * MappingSummary_Pattern1 then walks those slots in order and fills each one from the nearest
 * sample in a time-ordered summary list. FillDefaultPlotList appends the remaining slots unchanged
 * apart from rounding their times. Plots whose rounded time repeats the previous one are either
 * marked invalid or held back and spread evenly over the gap to the next distinct time, or up to
 * the stored end time. MakeDefaultPlotInfo must therefore run before the mapping methods.
 */
using System;
using System.Collections;
using Talsaro.App.Common;
using Talsaro.App.PrjManager;
using Talsaro.Utility.Log;

namespace Talsaro.App.HistManager
{
    public class LongTermHistUtil
    {
        /// <summary>
        /// Written by MakeDefaultPlotInfo and read by both mapping methods as the time up to which
        /// trailing held plots are spread. It is static, so the value is shared by every caller.
        /// </summary>
        private static DateTime longTermEndDate = new DateTime(1970, 1, 1);

        /// <summary>
        /// Only static members are used, so instances cannot be created.
        /// </summary>
        private LongTermHistUtil()
        {

        }

        /// <summary>
        /// Returns slots starting at startDate and stepping by the plot interval for index, each
        /// with signalCnt FLOAT signals and no values. It stops before endDate or at
        /// LONGTERM_GRAPH_PLOT_MAX. For example, a start of 00:00, a 1-minute interval and an end
        /// of 00:05 give five slots, 00:00 through 00:04, provided the cap is larger.
        /// </summary>
        public static System.Collections.ArrayList MakeDefaultPlotInfo(DateTime startDate, DateTime endDate, int signalCnt, int index)
        {
            // 指定された終了時刻より未来を指すと見なされた場合、ひとつ前の時刻に時刻を戻す。
            DateTime returnedTimeObject = DateUtil.CorrectedTimeCloseToCycleTime(endDate, 1000);
            longTermEndDate = DateUtil.ConvertToGmtDateTime(returnedTimeObject);

            ArrayList retList = new ArrayList();
            DateTime datetimeGMT = new DateTime();
            TimeSpan ts = Define.GetPlotInterval(index);
            for (int plotIndex = 0; plotIndex < Define.LONGTERM_GRAPH_PLOT_MAX; ++plotIndex)
            {
                GraphPlotInfo gpi = new GraphPlotInfo();
                if (plotIndex == 0)
                {
                    datetimeGMT = startDate;
                }
                else
                {
                    datetimeGMT += ts;
                }

                // Compares against the raw endDate, not the corrected value stored in
                // longTermEndDate, and the end time itself never gets a slot.
                if (datetimeGMT >= endDate)
                {
                    break;
                }

                // Only the stored slot time is converted; stepping continues from the unconverted
                // datetimeGMT.
                gpi.DateTimeGMT = DateUtil.ConvertToGmtDateTime(datetimeGMT);

                for (int j = 0; j < signalCnt; ++j)
                {
                    EngValueConvert evc = null;
                    gpi.AddPlcSignal(j, Define.DATA_TYPE.FLOAT, null, evc);
                }

                retList.Add(gpi);
            }

            return retList;
        }

        /// <summary>
        /// For backup data, resolves the project file path by id under the backup Talsaro folder
        /// and returns null if loading fails. Otherwise it loads the project by id without checking
        /// the result. An exception anywhere in the server, driver and group lookup chain is logged
        /// and yields null.
        /// </summary>
        public static GroupConfig GetGroupConfig(HistoricalSummary summary, bool isBackupData)
        {
            ProjectManager projectLoader = new ProjectManager();

            ProjectConfig projectConfig = null;
            ServerConfig serverConfig = null;
            DriverConfig driverConfig = null;
            GroupConfig groupConfig = null;

            try
            {
                // 指定された過去データとなるプロジェクトファイルを読み込む
                if (isBackupData)
                {
                    // [注]Talsaro_BackupFolder 配下で、プロジェクトファイル Id を元に、該当プロジェクトへのフルパスを取得する。

                    // バックアップ用Talsaroフォルダ名を取得する
                    string backupTalsaroPath = summary.GetBackupTalsaroPath();

                    HistoryAccessor hisAccessor = HistoryAccessor.GetInstance(null, isBackupData, false);
                    string prjFilePath = hisAccessor.GetProjectFileById(backupTalsaroPath, summary.confFileId);

                    // 指定されたプロジェクトファイルを読み込む
                    if (projectLoader.LoadProject(prjFilePath) == false)
                    {
                        return null;
                    }
                }
                else
                {
                    projectLoader.LoadProject(summary.confFileId);
                }

                projectConfig = projectLoader.GetProjectConfig();
                serverConfig = projectConfig.GetServerById(summary.serverId);
                driverConfig = serverConfig.GetDriverById(summary.driverId);
                groupConfig = driverConfig.GetGroupById(summary.groupId);
            }
            catch (Exception ex)
            {
                LogWriter.Error("LongTermHistUtil::GetGroupConfig() exception=<{0}>", ex.Message);
            }

            return groupConfig;
        }

        /// <summary>
        /// Fills slots from mappingCnt onward using mappingList, the sampled plots of one summary
        /// pack. Slots earlier than the first sample stay as empty placeholders. Each later slot
        /// takes the values of the sample at the same time, or of the nearer of the two samples
        /// around it. Mapping stops at the first slot that no pair of samples encloses. The result
        /// is a new list, and mappingList must hold at least one sample because entry 0 is read.
        /// </summary>
        public static ArrayList MappingSummary(SearchCondition cond, GroupConfig gc, int mappingCnt, ArrayList defaultList, ArrayList mappingList, int index, int summaryListCnt)
        {
            //---------------------------------------
            // プロパティ取得
            //---------------------------------------
            // マッピング処理で前回成功したマッチングインデックスから後で探すための準備
            int startMappingIndex = 0;

            // PC時刻と比較して同じ時刻の場合、以前の時刻のデータを使用する。
            // サンプリング周期が落ち着いた時点でタイムスタンプを取得し、以前使用した時刻を元に補正をかける。

            // 結果リストに対する補正を行い、安定させてから出力する
            int intervalOfSecond = gc.SamplingCycle; //何秒毎にプロットするかを取得
            // The search for each slot resumes at the last matched sample, so this forward-only
            // scan relies on both slot times and sample times ascending.
            int signalCnt = gc.SignalCount;

            // サンプリング周期によって終了条件を変更する
            int endCondition = GetEndCondition(gc, index);

            //---------------------------------------
            // 処理開始
            //---------------------------------------
            DateTime prevDateTime = new DateTime(1970, 1, 1);
            // prevDateTime starts at 1970 so that the first real plot is never mistaken for a
            // repeat.
            ArrayList tmpList = new ArrayList();
            tmpList.Clear();

            // Holds plots whose rounded time repeated the previous one when padding plots are not
            // displayed; they receive spread-out times once a new time arrives.
            ArrayList paddingPlotList = new ArrayList();
            paddingPlotList.Clear();

            try
            {
                GraphPlotInfo startPlotInfo = null;
                bool addedStartPlotInfo = false;
                // 正確な先頭データが欠損してしまう場合、該当データを別途作る
                if (summaryListCnt == 0)
                {
                    // Built only for the first pack (summaryListCnt is 0): a copy of the first
                    // sample, with its time rounded, that replaces the placeholder at the same
                    // time.
                    startPlotInfo = new GraphPlotInfo();
                    for (int j = 0; j < gc.SignalCount; ++j)
                    {
                        EngValueConvert evc = null;
                        startPlotInfo.AddPlcSignal(j, Define.DATA_TYPE.FLOAT, null, evc);
                    }

                    startPlotInfo.ObjectCopy(gc, cond.showSignalList, (GraphPlotInfo)mappingList[0], startPlotInfo);
                    startPlotInfo.DateTimeGMT = DateUtil.CorrectedTimeCloseToCycleTime(startPlotInfo.DateTimeGMT, intervalOfSecond);
                }

                // サマリー結果(パック分)から一時データ(4096空データ)にマッピング
                for (int i = mappingCnt; i < Define.LONGTERM_GRAPH_PLOT_MAX; ++i)
                {
                    GraphPlotInfo dataPitch = (GraphPlotInfo)defaultList[i];
                    GraphPlotInfo mappingInitPitch = (GraphPlotInfo)mappingList[0];
                    // A slot before the first sample keeps empty values but gets its time rounded
                    // to the sampling cycle. prevDateTime follows it, so a first sample rounding
                    // to the same time counts as a repeat.
                    if (dataPitch.DateTimeGMT < mappingInitPitch.DateTimeGMT)
                    {
                        dataPitch.DateTimeGMT = DateUtil.CorrectedTimeCloseToCycleTime(dataPitch.DateTimeGMT, intervalOfSecond);
                        if (prevDateTime != dataPitch.DateTimeGMT)
                        {
                            prevDateTime = dataPitch.DateTimeGMT;
                        }

                        // 正確な先頭データが欠損してしまう場合、該当データを別途作って置き換える
                        if (summaryListCnt == 0 && dataPitch.DateTimeGMT == startPlotInfo.DateTimeGMT && !addedStartPlotInfo)
                        {
                            // summaryListCnt is tested first, so later packs never touch the null
                            // startPlotInfo. Once the start plot is added, all remaining earlier
                            // placeholders are dropped, because the else branch also requires it
                            // not to have been added.
                            tmpList.Add(startPlotInfo);
                            addedStartPlotInfo = true;
                        }
                        else if (!addedStartPlotInfo)
                        {
                            tmpList.Add(dataPitch);
                        }
                        continue;
                    }

                    bool isLoopFinished = false;
                    for (int j = startMappingIndex; j < mappingList.Count; ++j)
                    {
                        // GetEndCondition decides where the scan stops. With 1 it tries every
                        // adjacent pair up to the last sample; with 2 it stops one pair sooner, at
                        // j equal to Count minus 2.
                        if (j == mappingList.Count - endCondition)
                        {
                            break;
                        }

                        GraphPlotInfo workPlotInfo = (GraphPlotInfo)mappingList[j];
                        GraphPlotInfo workPlotInfo2 = (GraphPlotInfo)mappingList[j + 1];
                        GraphPlotInfo interpolatedPitch = null;

                        // 比較用データを作成
                        interpolatedPitch = new GraphPlotInfo();
                        for (int k = 0; k < gc.SignalCount; ++k)
                        {
                            EngValueConvert evc = null;
                            interpolatedPitch.AddPlcSignal(k, Define.DATA_TYPE.FLOAT, null, evc);
                        }

                        if (dataPitch.DateTimeGMT == workPlotInfo.DateTimeGMT)
                        {
                            interpolatedPitch.ObjectCopy(gc, cond.showSignalList, workPlotInfo, interpolatedPitch);
                            interpolatedPitch.DateTimeGMT = DateUtil.CorrectedTimeCloseToCycleTime(interpolatedPitch.DateTimeGMT, intervalOfSecond);
                            selectPaddingPlotProcess(ref prevDateTime, ref interpolatedPitch, signalCnt, tmpList, paddingPlotList);
                            // Resuming at j rather than j + 1 lets the same pair serve the next
                            // slot as well.
                            startMappingIndex = j;
                            isLoopFinished = true;
                            break;
                        }
                        else if (workPlotInfo.DateTimeGMT <= dataPitch.DateTimeGMT && dataPitch.DateTimeGMT < workPlotInfo2.DateTimeGMT)
                        {
                            // The slot lies between two samples, and the closer one wins, with
                            // ties going to the earlier sample. A slot at 10:00:03 between samples
                            // at 10:00:00 and 10:00:05 is 3 s from the first and 2 s from the
                            // second, so the second is copied.
                            TimeSpan inFrontMillisecond = dataPitch.DateTimeGMT - workPlotInfo.DateTimeGMT;
                            TimeSpan backMillisecond = workPlotInfo2.DateTimeGMT - dataPitch.DateTimeGMT;
                            if (inFrontMillisecond <= backMillisecond)
                            {
                                interpolatedPitch.ObjectCopy(gc, cond.showSignalList, workPlotInfo, interpolatedPitch);
                            }
                            else
                            {
                                interpolatedPitch.ObjectCopy(gc, cond.showSignalList, workPlotInfo2, interpolatedPitch);
                            }
                            interpolatedPitch.DateTimeGMT = DateUtil.CorrectedTimeCloseToCycleTime(interpolatedPitch.DateTimeGMT, intervalOfSecond);
                            selectPaddingPlotProcess(ref prevDateTime, ref interpolatedPitch, signalCnt, tmpList, paddingPlotList);
                            startMappingIndex = j;
                            isLoopFinished = true;
                            break;
                        }
                    }

                    // No pair enclosed this slot, so mapping ends here and the remaining slots are
                    // left out of the result.
                    if (!isLoopFinished)
                    {
                        break;
                    }
                }

                // 最後の余白プロットを補完
                if (!Define.DISPLAY_PADDING_PLOT && paddingPlotList.Count > 0)
                {
                    // Held plots still pending after the loop are spread between the last added
                    // plot and longTermEndDate.
                    GraphPlotInfo lastGpi = (GraphPlotInfo)tmpList[tmpList.Count - 1];
                    addLastPaddingPlotList(paddingPlotList, lastGpi, longTermEndDate, tmpList);
                }
            }
            catch (Exception ex)
            {
                // On an exception, whatever was added to tmpList so far is returned.
                LogWriter.Error("LongTermHistUtil::MappingSummary() catch Exception={0}", ex.Message);
            }

            return tmpList;
        }

        /// <summary>
        /// Same as MappingSummary, except that each step also tries the next pair, samples j + 1
        /// and j + 2. A slot matched there moves the resume point to j + 1, so the scan skips past
        /// a sample that falls before the slot.
        /// </summary>
        public static ArrayList MappingSummary_Pattern1(SearchCondition cond, GroupConfig gc, int mappingCnt, ArrayList defaultList, ArrayList mappingList, int index, int summaryListCnt)
        {
            //---------------------------------------
            // プロパティ取得
            //---------------------------------------
            // マッピング処理で前回成功したマッチングインデックスから後で探すための準備
            int startMappingIndex = 0;

            // PC時刻と比較して同じ時刻の場合、以前の時刻のデータを使用する。
            // サンプリング周期が落ち着いた時点でタイムスタンプを取得し、以前使用した時刻を元に補正をかける。

            // 結果リストに対する補正を行い、安定させてから出力する
            int intervalOfSecond = gc.SamplingCycle; //何秒毎にプロットするかを取得
            int signalCnt = gc.SignalCount;

            // サンプリング周期によって終了条件を変更する
            int endCondition = GetEndCondition(gc, index);

            //---------------------------------------
            // 処理開始
            //---------------------------------------
            DateTime prevDateTime = new DateTime(1970, 1, 1);
            ArrayList tmpList = new ArrayList();
            tmpList.Clear();

            ArrayList paddingPlotList = new ArrayList();
            paddingPlotList.Clear();

            try
            {
                GraphPlotInfo startPlotInfo = null;
                bool addedStartPlotInfo = false;
                // 正確な先頭データが欠損してしまう場合、該当データを別途作る
                if (summaryListCnt == 0)
                {
                    startPlotInfo = new GraphPlotInfo();
                    for (int j = 0; j < gc.SignalCount; ++j)
                    {
                        EngValueConvert evc = null;
                        startPlotInfo.AddPlcSignal(j, Define.DATA_TYPE.FLOAT, null, evc);
                    }

                    startPlotInfo.ObjectCopy(gc, cond.showSignalList, (GraphPlotInfo)mappingList[0], startPlotInfo);
                    startPlotInfo.DateTimeGMT = DateUtil.CorrectedTimeCloseToCycleTime(startPlotInfo.DateTimeGMT, intervalOfSecond);
                }

                // サマリー結果(パック分)から一時データ(4096空データ)にマッピング
                for (int i = mappingCnt; i < Define.LONGTERM_GRAPH_PLOT_MAX; ++i)
                {
                    GraphPlotInfo dataPitch = (GraphPlotInfo)defaultList[i];
                    GraphPlotInfo mappingInitPitch = (GraphPlotInfo)mappingList[0];
                    if (dataPitch.DateTimeGMT < mappingInitPitch.DateTimeGMT)
                    {
                        dataPitch.DateTimeGMT = DateUtil.CorrectedTimeCloseToCycleTime(dataPitch.DateTimeGMT, intervalOfSecond);
                        if (prevDateTime != dataPitch.DateTimeGMT)
                        {
                            prevDateTime = dataPitch.DateTimeGMT;
                        }

                        // 正確な先頭データが欠損してしまう場合、該当データを別途作って置き換える
                        if (summaryListCnt == 0 && dataPitch.DateTimeGMT == startPlotInfo.DateTimeGMT && !addedStartPlotInfo)
                        {
                            tmpList.Add(startPlotInfo);
                            addedStartPlotInfo = true;
                        }
                        else if (!addedStartPlotInfo)
                        {
                            tmpList.Add(dataPitch);
                        }
                        continue;
                    }

                    bool isLoopFinished = false;
                    for (int j = startMappingIndex; j < mappingList.Count; ++j)
                    {
                        if (j == mappingList.Count - endCondition)
                        {
                            break;
                        }

                        GraphPlotInfo workPlotInfo = (GraphPlotInfo)mappingList[j];
                        GraphPlotInfo workPlotInfo2 = (GraphPlotInfo)mappingList[j + 1];
                        // At the end of the list, reusing workPlotInfo2 makes the third range
                        // empty, because no time can be both at or after a value and before that
                        // same value.
                        GraphPlotInfo workPlotInfo3 = (j + 2 < mappingList.Count) ? (GraphPlotInfo)mappingList[j + 2] : workPlotInfo2;
                        GraphPlotInfo interpolatedPitch = null;

                        // 比較用データを作成
                        interpolatedPitch = new GraphPlotInfo();
                        for (int k = 0; k < gc.SignalCount; ++k)
                        {
                            EngValueConvert evc = null;
                            interpolatedPitch.AddPlcSignal(k, Define.DATA_TYPE.FLOAT, null, evc);
                        }

                        // １：正確な座標の際は、その座標を使用
                        if (dataPitch.DateTimeGMT == workPlotInfo.DateTimeGMT)
                        {
                            interpolatedPitch.ObjectCopy(gc, cond.showSignalList, workPlotInfo, interpolatedPitch);
                            interpolatedPitch.DateTimeGMT = DateUtil.CorrectedTimeCloseToCycleTime(interpolatedPitch.DateTimeGMT, intervalOfSecond);
                            selectPaddingPlotProcess(ref prevDateTime, ref interpolatedPitch, signalCnt, tmpList, paddingPlotList);
                            startMappingIndex = j;
                            isLoopFinished = true;
                            break;
                        }
                        else if (workPlotInfo.DateTimeGMT <= dataPitch.DateTimeGMT && dataPitch.DateTimeGMT < workPlotInfo2.DateTimeGMT)
                        {
                            // ２；予定の座標より前後３座標のパターン
                            TimeSpan inFrontMillisecond = dataPitch.DateTimeGMT - workPlotInfo.DateTimeGMT;
                            TimeSpan backMillisecond = workPlotInfo2.DateTimeGMT - dataPitch.DateTimeGMT;
                            if (inFrontMillisecond <= backMillisecond)
                            {
                                interpolatedPitch.ObjectCopy(gc, cond.showSignalList, workPlotInfo, interpolatedPitch);
                            }
                            else
                            {
                                interpolatedPitch.ObjectCopy(gc, cond.showSignalList, workPlotInfo2, interpolatedPitch);
                            }
                            interpolatedPitch.DateTimeGMT = DateUtil.CorrectedTimeCloseToCycleTime(interpolatedPitch.DateTimeGMT, intervalOfSecond);
                            selectPaddingPlotProcess(ref prevDateTime, ref interpolatedPitch, signalCnt, tmpList, paddingPlotList);
                            startMappingIndex = j;
                            isLoopFinished = true;
                            break;
                        }
                        else if (workPlotInfo2.DateTimeGMT <= dataPitch.DateTimeGMT && dataPitch.DateTimeGMT < workPlotInfo3.DateTimeGMT)
                        {
                            // ３；予定の座標より前後で比較するパターン
                            TimeSpan inFrontMillisecond = dataPitch.DateTimeGMT - workPlotInfo2.DateTimeGMT;
                            // Reached only when the slot is not before workPlotInfo2, and it
                            // compares samples j + 1 and j + 2 the same way. For example, samples
                            // at 0 s, 4 s and 10 s with a slot at 6 s give 2 s against 4 s, so
                            // sample j + 1 is used.
                            TimeSpan backMillisecond = workPlotInfo3.DateTimeGMT - dataPitch.DateTimeGMT;
                            if (inFrontMillisecond <= backMillisecond)
                            {
                                interpolatedPitch.ObjectCopy(gc, cond.showSignalList, workPlotInfo2, interpolatedPitch);
                            }
                            else
                            {
                                interpolatedPitch.ObjectCopy(gc, cond.showSignalList, workPlotInfo3, interpolatedPitch);
                            }
                            interpolatedPitch.DateTimeGMT = DateUtil.CorrectedTimeCloseToCycleTime(interpolatedPitch.DateTimeGMT, intervalOfSecond);
                            selectPaddingPlotProcess(ref prevDateTime, ref interpolatedPitch, signalCnt, tmpList, paddingPlotList);
                            // Resumes from j + 1 because this pair, not the one starting at j,
                            // enclosed the slot.
                            startMappingIndex = j + 1;
                            isLoopFinished = true;
                            break;
                        }
                    }

                    if (!isLoopFinished)
                    {
                        break;
                    }
                }

                // 最後の余白プロットを補完
                if (!Define.DISPLAY_PADDING_PLOT && paddingPlotList.Count > 0)
                {
                    // Same trailing spread as MappingSummary, also ending at longTermEndDate.
                    GraphPlotInfo lastGpi = (GraphPlotInfo)tmpList[tmpList.Count - 1];
                    addLastPaddingPlotList(paddingPlotList, lastGpi, longTermEndDate, tmpList);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Error("LongTermHistUtil::MappingSummary_Pattern1() catch Exception={0}", ex.Message);
            }

            return tmpList;
        }

        /// <summary>
        /// Returns 2 when the sampling cycle exceeds twice the plot interval for index, and 1
        /// otherwise. A cycle of 10 with an interval of 3 gives 10 &gt; 6, so 2. An interval of 5
        /// gives 10 &gt; 10, which is false, so 1.
        /// </summary>
        public static int GetEndCondition(GroupConfig gc, int index)
        {
            int samplingCycle = gc.SamplingCycle;
            int interval = Define.GetPlotIntervalForAnalyzeTrend(index);
            int endCondition;
            if (samplingCycle > (interval * 2))
            {
                endCondition = 2;
            }
            else
            {
                endCondition = 1;
            }
            return endCondition;
        }

        /// <summary>
        /// Appends defaultList entries from mappingCnt onward to plotList after rounding their
        /// times to the sampling cycle. mappingCnt must be at least 1 and plotList must already
        /// hold that many plots, since entry mappingCnt - 1 is read first. Otherwise the exception
        /// is logged and nothing is appended.
        /// </summary>
        public static void FillDefaultPlotList(GroupConfig gc, int mappingCnt, ArrayList defaultList, ArrayList plotList)
        {
            int intervalOfSecond = gc.SamplingCycle; // 何秒毎にプロットするかを取得
            int signalCnt = gc.SignalCount;
            try
            {
                GraphPlotInfo gpi = (GraphPlotInfo)plotList[mappingCnt - 1];
                DateTime prevDateTime = gpi.DateTimeGMT;
                for (int i = mappingCnt; i < defaultList.Count; ++i)
                {
                    GraphPlotInfo defaultpi = (GraphPlotInfo)defaultList[i];

                    defaultpi.DateTimeGMT = DateUtil.CorrectedTimeCloseToCycleTime(defaultpi.DateTimeGMT, intervalOfSecond);
                    if (prevDateTime != defaultpi.DateTimeGMT)
                    {
                        prevDateTime = defaultpi.DateTimeGMT;
                    }

                    plotList.Add(defaultpi);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Error("LongTermHistUtil::FillDefaultPlotList() catch Exception={0}", ex.Message);
            }
        }

        private static DateTime updateMilliSec(DateTime dt, int addMilliSec)
        {
            // DateTime is a value type, so the caller's value is unchanged and the shifted copy is
            // returned.
            DateTime returnDt = dt.AddMilliseconds(addMilliSec);
            return returnDt;
        }

        /// <summary>
        /// Spreads the held plots evenly over the gap from prevDt to the new plot, using their own
        /// times as the base, which equal prevDt. For example, two held plots with a 3000 ms gap
        /// get a step of 3000 / 3 = 1000, landing at +1000 ms and +2000 ms, and the list is then
        /// cleared.
        /// </summary>
        private static void addPaddingPlotList(ArrayList paddingPlotList, GraphPlotInfo workPlotInfo, DateTime prevDt, ArrayList plotList)
        {
            TimeSpan ts = workPlotInfo.DateTimeGMT.Subtract(prevDt);
            // The cast applies before the division, so fractional milliseconds are truncated, and
            // the remainder of the integer division is dropped.
            int divided = (int)ts.TotalMilliseconds / (paddingPlotList.Count + 1);
            int count = divided;
            for (int i = 0; i < paddingPlotList.Count; ++i)
            {
                GraphPlotInfo gpi = (GraphPlotInfo)paddingPlotList[i];
                gpi.DateTimeGMT = updateMilliSec(gpi.DateTimeGMT, count);
                plotList.Add(gpi);
                count += divided;
            }
            paddingPlotList.Clear();
        }

        /// <summary>
        /// With padding display on, a plot that repeats prevDt is still appended, but its signals
        /// are switched to INVALID through ChangeSignalType. With padding display off, a repeat is
        /// held in paddingPlotList and not appended. A new time first releases the held plots over
        /// the gap, then is appended and becomes prevDt.
        /// </summary>
        private static void selectPaddingPlotProcess(
            ref DateTime prevDt, ref GraphPlotInfo workPlotInfo, int signalCnt, ArrayList plotList, ArrayList paddingPlotList)
        {
            if (Define.DISPLAY_PADDING_PLOT)
            {
                if (prevDt == workPlotInfo.DateTimeGMT)
                {
                    workPlotInfo.ChangeSignalType(Define.DATA_TYPE.INVALID, 0, signalCnt);
                }
                else
                {
                    prevDt = workPlotInfo.DateTimeGMT;
                }

                plotList.Add(workPlotInfo);
            }
            else
            {
                if (prevDt == workPlotInfo.DateTimeGMT)
                {
                    paddingPlotList.Add(workPlotInfo);
                    return;
                }
                else
                {
                    if (paddingPlotList.Count > 0)
                    {
                        // Must run before prevDt is updated, because the spread is measured from
                        // the old time.
                        addPaddingPlotList(paddingPlotList, workPlotInfo, prevDt, plotList);
                    }

                    prevDt = workPlotInfo.DateTimeGMT;
                    plotList.Add(workPlotInfo);
                }
            }
        }

        /// <summary>
        /// Spreads the trailing held plots between the last plot and lastDt, using the same step as
        /// addPaddingPlotList. Ten seconds and four held plots give a step of 2000 ms, so the plots
        /// land at +2, +4, +6 and +8 s. A lastDt earlier than the last plot gives a negative step.
        /// </summary>
        private static void addLastPaddingPlotList(ArrayList paddingPlotList, GraphPlotInfo lastPlotInfo, DateTime lastDt, ArrayList plotList)
        {
            // 既に余白の最後がセットされている場合は余白セットしない
            if (plotList.Count == Define.LONGTERM_GRAPH_PLOT_MAX)
            {
                // A full list, or a zero gap below, returns early, leaving the held plots
                // unappended and the padding list uncleared.
                return;
            } 

            TimeSpan ts = lastDt.Subtract(lastPlotInfo.DateTimeGMT);
            TimeSpan zeroTs = new TimeSpan(0, 0, 0, 0, 0);
            if (ts == zeroTs)
            {
                return;
            }

            int divided = (int)ts.TotalMilliseconds / (paddingPlotList.Count + 1);
            int count = divided;
            for (int i = 0; i < paddingPlotList.Count; ++i)
            {
                GraphPlotInfo gpi = (GraphPlotInfo)paddingPlotList[i];
                gpi.DateTimeGMT = updateMilliSec(gpi.DateTimeGMT, count);
                plotList.Add(gpi);
                count += divided;
            }
            paddingPlotList.Clear();
        }
    }
}
