/*
 * Implements the remote side of the history accessor. Most operations create a TalsaroCommand
 * aimed at hostName, send one request object and turn the response into a list, a summary, a bool
 * or a count. The long searches are history summaries, alarms, long-term plots, batch CSV creation
 * and download, and value summaries. Each stores its condition in searchCond, runs a worker that
 * waits for the server's answer, and usually runs a watcher that polls progress or sends a stop
 * request when the cancel form reports a cancel. Worker and watcher serialize result handling and
 * form updates through the static searchAutoEvent and report outcomes through OnSearchEnd, which
 * closes or hands over the cancel form and calls finishSearchCallback. Summary lookups,
 * view-setting and guard-band files, and product and version queries are plain synchronous request
 * and response calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Xml;

using Talsaro.App.Common;
using Talsaro.App.EvreRel;

using Talsaro.Utility.Log;
using Talsaro.Utility;

using Talsaro.App.HistManager;

using TalsaroRespons = Talsaro.App.EvreRel.ResponseStatCode.CommandStatusCode;

namespace Talsaro.App.HistManager
{
    /// <summary>
    /// Each call talks to the server named by hostName through a fresh TalsaroCommand. Instance
    /// fields carry the current search's condition, results and cancel form, so starting another
    /// search on the same instance replaces searchCond and the result lists that an earlier search
    /// would still be reading or writing.
    /// </summary>
    public class HistRemoteAccessor : HistoryAccessor
    {
        /// <summary>
        /// Created signaled and reset automatically after each WaitOne, so it behaves like a mutex:
        /// every WaitOne below is paired with a Set in a finally block. It is static, so worker and
        /// watcher threads of all accessor instances in the process take turns on the same event.
        /// </summary>
        private static AutoResetEvent searchAutoEvent = new AutoResetEvent(true);
        /// <summary>
        /// A cancel form is only created, shown or queried when Application is non-null. Otherwise
        /// cancellation is tracked through isCancelFlag alone and the progress and window calls
        /// below do nothing.
        /// </summary>
        private bool IsCancelFormEnabled
        {
            get { return Application != null; }
        }
        /// <summary>
        /// These result lists are filled on worker threads and read back through
        /// GetHistSummaryList, GetAlarmList, GetLongTermHistDataPlotList, GetBatchCsvFileList and
        /// GetHistValueSummaryList once the end callback has fired, or returned directly by the
        /// synchronous path.
        /// </summary>
        private ArrayList summaryList;
        private ArrayList alarmList;
        private ArrayList plotList;
        /// <summary>
        /// csvFilePathList holds the server-side CSV paths produced by batch creation.
        /// readCsvFilePathList is the list handed to GetBatchCsvHistData for download, and
        /// saveCsvFilePath is the local folder those downloads are written into.
        /// </summary>
        private ArrayList csvFilePathList;
        private ArrayList readCsvFilePathList;
        private string saveCsvFilePath;
        private ArrayList valueSummaryList;

        /// <summary>
        /// While a live cancel form exists, reading this property copies the form's IsCancel into
        /// isCancelFlag, so a click on the form is seen by polling threads on their next read. With
        /// no form, or a disposed one, the last stored flag is returned.
        /// </summary>
        public override bool IsCancel
        {
            get
            {
                if (IsCancelFormEnabled && cancelForm != null && !cancelForm.IsDisposed)
                {
                    isCancelFlag = cancelForm.IsCancel;
                }
                return isCancelFlag;
            }
            // Writes go through SetIsCancel so the form's own flag is changed on its UI thread and
            // isCancelFlag stays in step with it.
            set
            {
                SetIsCancel(value);
            }
        }

        /// <summary>
        /// Set by each public search entry point and read later by the worker thread to build its
        /// request; the worker sees whatever condition was stored last.
        /// </summary>
        private SearchCondition searchCond;
        private CancelForm cancelForm = null;
        /// <summary>
        /// Taken from the last successful alarm search response and returned by GetChartSupportFlg;
        /// it keeps its previous value when an alarm search fails.
        /// </summary>
        private bool chartSupportFlg = false;
        /// <summary>
        /// Raised by CreateCsvFile when writing a local CSV fails and reset at the start of each
        /// download run. DoGetBatchCsvHistData checks it after each file to stop the loop.
        /// </summary>
        private bool isException = false;

        public bool ChartSupportFlg
        {
            get
            {
                return chartSupportFlg;
            }
        }

        public HistRemoteAccessor() : base()
        {
        }

        /// <summary>
        /// With an end callback registered, the search runs on a worker thread, the cancel form is
        /// shown and a watcher thread polls progress; the method then returns null and results
        /// arrive through OnSearchEnd and GetHistSummaryList. Without a callback, it searches on
        /// the calling thread and returns the list directly.
        /// </summary>
        public override ArrayList SearchHistSummary(SearchCondition cond)
        {
            // The flag is cleared and the state set to RUN before any thread starts, because each
            // watcher loop ends as soon as SearchResult is no longer RUN.
            IsCancel = false;
            searchResult = RESULT_ENUM.RUN;
            searchCond = cond;

            // キャンセルフォームの生成
            CreateCancelForm();

            // The form is created and given its message on every path, but on the synchronous path
            // it is never shown.
            SetCancelFormMessage(HistMessageUtil.GetResString("HISTMNG_SEARCHING_HISTDATA_MSG"));

            if (GetHasEndCallbackMethod())
            {
                // 非同期で照会し、コールバックで処理する
                Thread thread = new Thread(new ThreadStart(DoSearchHistSummary));
                // Copying both cultures makes resource lookups and number and date formatting on
                // the worker match the caller's thread rather than the process default.
                thread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                thread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
                // The worker starts before the form is shown, so a fast reply can reach
                // OnSearchEnd while the form is still being positioned; the shared lock in
                // OnSearchEnd and SetCancelFormStatus keeps those form calls from overlapping.
                thread.Start();

                // 照会中画面の位置
                SetCancelFormWindowPosition();

                // 照会中画面の表示
                ShowCancelForm();

                // 照会中画面の更新スレット作成と開始
                Thread watchThread = new Thread(new ThreadStart(DoWatchHistSummary));
                watchThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                watchThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
                // The watcher starts last and first sleeps for WatchWaitTime, so there is no
                // progress request before that interval has passed.
                watchThread.Start();
            }
            else
            {
                // 同期で照会し、結果を返す
                DoSearchHistSummary();
                // On this path no watcher runs, so the search cannot be cancelled and no progress
                // is shown.
                return summaryList;
            }
            // Callers on the asynchronous path must wait for finishSearchCallback and then read
            // GetHistSummaryList.
            return null;
        }

        public override ArrayList GetHistSummaryList()
        {
            return summaryList;
        }

        /// <summary>
        /// Worker for history summary searches. It sends the search request, blocks for the answer,
        /// takes searchAutoEvent, and then either stops because the watcher already reported a
        /// cancel, or fills summaryList and reports OK or NG.
        /// </summary>
        private void DoSearchHistSummary()
        {
            // サーバの上限値超え判定初期化
            HasBeenOverHistSummaryCountLimit = false;

            // Each thread uses its own command object, so the worker's blocking request and the
            // watcher's progress and stop requests do not share one command.
            TalsaroCommand talsaroCommand = new TalsaroCommand();
            talsaroCommand.HostName = hostName;

            try
            {
                HistSearchRequest histSearchRequest = searchCond.CreateHistSearchRequest();
                // This call returns only when the server answers, so the worker sits here for the
                // whole remote search while the watcher handles progress and cancellation.
                HistSearchResponse histSearchResponse = (HistSearchResponse)talsaroCommand.HistSearch(histSearchRequest);

                try
                {
                    // Taking the event here means the watcher cannot be halfway through
                    // OnSearchEnd(CANCEL) or a progress update while this thread decides the
                    // outcome.
                    searchAutoEvent.WaitOne();

                    // 中止は監視スレッドが通知済み
                    if (SearchResult == RESULT_ENUM.CANCEL)
                    {
                        // Leaving here still runs the finally block, which releases the event.
                        // summaryList keeps whatever it held before, and no second end
                        // notification is sent.
                        return;
                    }

                    // リモート側での照会処理終了通知
                    searchResult = RESULT_ENUM.STOP;

                    // 照会結果格納ArrayList作成
                    summaryList = new ArrayList();

                    // summaryList is recreated before the status check, so a failed search leaves
                    // an empty list rather than the previous search's results.
                    if (histSearchResponse.Status == TalsaroRespons.OK)
                    {
                        foreach (HistorySummaryData data in histSearchResponse.HistSearchResultList)
                        {
                            // Each wire record becomes a HistoricalSummary through its Parse
                            // method, keeping the server's order.
                            summaryList.Add(Talsaro.App.HistManager.HistoricalSummary.Parse(data));
                        }

                        OnSearchEnd(RESULT_ENUM.OK);
                    }
                    else
                    {
                        // When the server refuses because too many summaries matched,
                        // HasBeenOverHistSummaryCountLimit is raised so the caller can tell this
                        // refusal apart from other errors. Both cases end as NG.
                        if (Talsaro.App.EvreRel.ResponseStatCode.CommandStatusCode.SEARCH_HIST_SUMMARY_COUNT_OVER_LIMIT == histSearchResponse.Status)
                        {
                            // サーバの履歴件数上限超え判定
                            HasBeenOverHistSummaryCountLimit = true;
                            LogWriter.Warn("HistRemorteAccessor::DoSearchHistSummary() error reason=SEARCH_HIST_SUMMARY_COUNT_OVER_LIMIT");
                        }

                        LogWriter.Error("HistRemorteAccessor::DoSearchHistSummary() error status=<{0}>",
                            histSearchResponse.Status);
                        OnSearchEnd(RESULT_ENUM.NG);
                    }
                }
                finally
                {
                    // The event is released on every path, including the early return for a
                    // cancelled search and any exception thrown while parsing.
                    searchAutoEvent.Set();
                }

            }
            catch (Exception ex)
            {
                // Exceptions thrown by the request or by parsing are reported as NG first and only
                // then passed to onExceptionCallback, so the cancel form is already closed when
                // the callback runs.
                OnSearchEnd(RESULT_ENUM.NG);

                if (null != onExceptionCallback)
                {
                    this.onExceptionCallback(ex);
                }

                LogWriter.Error("HistRemorteAccessor::DoSearchHistSummary() error exception=<{0}>", ex.Message);
            }
        }

        /// <summary>
        /// Watcher for history summary searches. Every WatchWaitTime it either sends a stop request
        /// when the user has cancelled, or asks the server for progress and pushes it to the cancel
        /// form. It ends when SearchResult leaves RUN or the server no longer knows the search.
        /// </summary>
        private void DoWatchHistSummary()
        {
            TalsaroCommand talsaroCommand = new TalsaroCommand();
            talsaroCommand.HostName = hostName;

            try
            {
                while (true)
                {
                    // The sleep comes before the state check, so a search that ends within one
                    // interval never triggers a progress request.
                    Thread.Sleep(CsHistManager.Properties.Settings.Default.WatchWaitTime);
                    // The worker sets STOP once it holds the answer, and end notifications change
                    // the result as well; either one ends this loop.
                    if (SearchResult != RESULT_ENUM.RUN)
                    {
                        break;
                    }

                    // Reading IsCancel refreshes the flag from the cancel form, so a click on the
                    // form is picked up here within one interval.
                    if (IsCancel)
                    {
                        // 照会中止
                        HistSearchStopRequest histSearchStopRequest = new HistSearchStopRequest();
                        // The stop request carries no search identity; the server decides which
                        // running search it applies to.
                        HistSearchResponse histSearchResponse = (HistSearchResponse)talsaroCommand.HistSearchStop(histSearchStopRequest);
                        // ERROR_TARGET_DATA_NOT_FOUND_ERR means the server has already finished
                        // the search, so the worker will report the result and the watcher just
                        // leaves.
                        if (histSearchResponse.Status == TalsaroRespons.ERROR_TARGET_DATA_NOT_FOUND_ERR)
                        {
                            // サーバの照会処理が終了済み
                            break;
                        }

                        try
                        {
                            searchAutoEvent.WaitOne();

                            // CANCEL is reported while holding the event, so the worker, once it
                            // gets the event, sees SearchResult CANCEL and returns without sending
                            // a second notification.
                            OnSearchEnd(RESULT_ENUM.CANCEL);
                        }
                        finally
                        {
                            searchAutoEvent.Set();
                        }

                        // The loop restarts instead of polling progress, and its state check ends
                        // it once the cancel has changed SearchResult.
                        continue;
                    }

                    // 照会進捗状況取得
                    HistSearchProgressRequest progressRequest = new HistSearchProgressRequest();
                    // Any status other than OK or not found is skipped silently and polled again
                    // on the next pass.
                    HistSearchProgressResponse progressResponse = (HistSearchProgressResponse)talsaroCommand.HistSearchProgress(progressRequest);
                    if (progressResponse.Status == TalsaroRespons.ERROR_TARGET_DATA_NOT_FOUND_ERR)
                    {
                        // サーバの照会処理が終了済み
                        break;
                    }
                    if (progressResponse.Status == TalsaroRespons.OK)
                    {
                        try
                        {
                            searchAutoEvent.WaitOne();

                            // The minimum is fixed at 0, the server's total is the maximum and its
                            // position is the current value. For example, SummaryCount 200 and
                            // SummaryPos 50 set the bar to 50 of 0..200.
                            SetCancelFormStatus(0, progressResponse.SummaryCount, progressResponse.SummaryPos);

                        }
                        finally
                        {
                            searchAutoEvent.Set();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception, such as a dropped connection during polling, only ends the
                // watcher; the worker's search continues without further progress updates or
                // cancel handling.
                LogWriter.Error("HistRemorteAccessor::DoWatchHistSummary() error exception=<{0}>", ex.Message);
            }
        }

        /// <summary>
        /// Fetches one history file's contents for a summary: the server returns the saved data as
        /// a Base64 string, which is decoded into bytes and handed to ReadHistDataList as a memory
        /// stream.
        /// </summary>
        public override ArrayList GetHistDataList(HistoricalSummary summary)
        {
            ArrayList historyList = null;

            try
            {
                TalsaroCommand talsaroCommand = new TalsaroCommand();
                talsaroCommand.HostName = hostName;

                GetHistDataRequest getHistDataRequest = new GetHistDataRequest();
                getHistDataRequest.SaveFilePath = summary.saveFilePath;

                // Only summary.saveFilePath is sent, so the summary must come from this server
                // with its saved file path filled in.
                GetHistDataResponse getHistDataResponse = (GetHistDataResponse)talsaroCommand.GetHistData(getHistDataRequest);

                // Base64文字列→バイト列
                byte[] base64EncodedBytes = System.Convert.FromBase64String(getHistDataResponse.SaveDataString);

                // バイト列をストリーム化
                using (MemoryStream ms = new MemoryStream(base64EncodedBytes, 0, base64EncodedBytes.Length))
                {
                    try
                    {
                        // 履歴データ展開
                        historyList = ReadHistDataList(ms, summary);
                    }
                    finally
                    {
                        ms.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistRemorteAccessor::GetHistDataList() exception=<{0}>", ex.Message);

                historyList = null;
                // For summaries marked isLongDisplayPeriod a failure is logged and null is
                // returned so the caller can carry on. Any other summary rethrows, and the caller
                // sees the original exception.
                if (!summary.isLongDisplayPeriod)
                {
                    throw;
                }
            }

            return historyList;
        }

        /// <summary>
        /// Always asynchronous, whether or not an end callback is registered: the worker and
        /// watcher start, the form is shown, and results are read later through GetAlarmList and
        /// GetChartSupportFlg.
        /// </summary>
        public override void SearchAlarm(SearchCondition cond)
        {
            IsCancel = false;
            searchResult = RESULT_ENUM.RUN;
            searchCond = cond;

            // キャンセルフォームの生成
            CreateCancelForm();

            SetCancelFormMessage(HistMessageUtil.GetResString("HISTMNG_SEARCHING_ALARMDATA_MSG"));
            // 照会中画面の位置
            SetCancelFormWindowPosition();


            // The list is replaced before the threads start, so GetAlarmList returns an empty list
            // while a search is running instead of the previous results.
            alarmList = new ArrayList();

            Thread thread = new Thread(new ThreadStart(DoSearchAlarm));
            thread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
            thread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
            thread.Start();

            // 照会中画面の更新スレット作成と開始
            Thread watchThread = new Thread(new ThreadStart(DoWatchAlarm));
            watchThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
            watchThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
            // Here the form is shown after both threads have started, unlike the other searches,
            // which show it between starting the worker and the watcher.
            watchThread.Start();

            // 照会中画面の表示
            ShowCancelForm();
        }

        public override ArrayList GetAlarmList()
        {
            return alarmList;
        }

        /// <summary>
        /// Worker for alarm searches. It asks the server for its version first so the command and
        /// request can be flagged for Unicode, then follows the same lock, cancel check and result
        /// handling as the summary worker, storing AlarmInfoData records unchanged.
        /// </summary>
        private void DoSearchAlarm()
        {
            TalsaroCommand talsaroCommand = new TalsaroCommand();
            talsaroCommand.HostName = hostName;

            // GetServerVersion makes its own network round trip before the search; a failure there
            // yields 0, and the search is then sent with IsUnicode 0.
            int version = GetServerVersion();

            talsaroCommand.IsUnicode = version;

            try
            {
                AlarmSearchRequest alarmSearchRequest = searchCond.CreateAlarmSearchRequest();
                alarmSearchRequest.IsUnicode = version;

                // Blocks until the server returns the complete alarm result; progress and
                // cancellation are handled meanwhile by DoWatchAlarm.
                AlarmSearchResponse alarmSearchResponse = (AlarmSearchResponse)talsaroCommand.AlarmSearch(alarmSearchRequest);

                try
                {
                    searchAutoEvent.WaitOne();

                    // 中止は監視スレッドが通知済み
                    if (SearchResult == RESULT_ENUM.CANCEL)
                    {
                        return;
                    }

                    // リモート側での照会処理終了通知
                    searchResult = RESULT_ENUM.STOP;

                    // 照会結果格納ArrayList作成
                    summaryList = new ArrayList();
                    alarmList = new ArrayList();

                    // On OK, records are copied as they are and the chart support flag is taken
                    // from the same response.
                    if (alarmSearchResponse.Status == TalsaroRespons.OK)
                    {
                        foreach (AlarmInfoData data in alarmSearchResponse.AlarmSearchResultList)
                        {
                            alarmList.Add(data);
                        }

                        chartSupportFlg = alarmSearchResponse.ChartSupportFlg;

                        // A cancel set after the server had already answered is still reported as
                        // CANCEL, even though the list is filled.
                        if (IsCancel)
                        {
                            OnSearchEnd(RESULT_ENUM.CANCEL);
                        }
                        else
                        {
                            OnSearchEnd(RESULT_ENUM.OK);
                        }
                    }
                    else
                    {
                        OnSearchEnd(RESULT_ENUM.NG);

                        // A non-OK status is reported as NG first, then passed to
                        // onExceptionCallback as a CommandStatusErrorException that carries the
                        // status and the operation name.
                        CommandStatusErrorException error = new CommandStatusErrorException(alarmSearchResponse.Status, "AlarmSearch");
                        if (null != onExceptionCallback)
                        {
                            onExceptionCallback(error);
                        }
                        LogWriter.Error("HistRemorteAccessor::DoSearchAlarm() error status=<{0}>",
                            alarmSearchResponse.Status);
                    }
                }
                finally
                {
                    searchAutoEvent.Set();
                }
            }
            catch (Exception ex)
            {
                OnSearchEnd(RESULT_ENUM.NG);

                if (null != onExceptionCallback)
                {
                    onExceptionCallback(ex);
                }

                LogWriter.Error("HistRemorteAccessor::DoSearchAlarm() error exception=<{0}>", ex.Message);
            }
        }

        /// <summary>
        /// Watcher for alarm searches. It works like DoWatchHistSummary but fetches the server
        /// version for its own command, uses the alarm stop and progress requests, and leaves the
        /// loop right after reporting a cancel.
        /// </summary>
        private void DoWatchAlarm()
        {
            TalsaroCommand talsaroCommand = new TalsaroCommand();
            talsaroCommand.HostName = hostName;

            int version = GetServerVersion();

            talsaroCommand.IsUnicode = version;

            try
            {
                while (true)
                {
                    Thread.Sleep(CsHistManager.Properties.Settings.Default.WatchWaitTime);
                    if (SearchResult != RESULT_ENUM.RUN)
                    {
                        break;
                    }

                    if (IsCancel)
                    {
                        // 照会中止
                        AlarmSearchStopRequest alarmSearchStopRequest = new AlarmSearchStopRequest();
                        alarmSearchStopRequest.IsUnicode = version;

                        // The stop request is flagged with the same Unicode version as the search
                        // it is meant to stop.
                        AlarmSearchResponse alarmSearchResponse = (AlarmSearchResponse)talsaroCommand.AlarmSearchStop(alarmSearchStopRequest);
                        if (alarmSearchResponse.Status == TalsaroRespons.ERROR_TARGET_DATA_NOT_FOUND_ERR)
                        {
                            // サーバの照会処理が終了済み
                            break;
                        }

                        try
                        {
                            searchAutoEvent.WaitOne();

                            OnSearchEnd(RESULT_ENUM.CANCEL);
                            // Breaking from inside the try still runs the finally block, so the
                            // event is released before the watcher exits.
                            break;
                        }
                        finally
                        {
                            searchAutoEvent.Set();
                        }
                    }

                    // 照会進捗状況取得
                    AlarmSearchProgressRequest progressRequest = new AlarmSearchProgressRequest();

                    AlarmSearchProgressResponse progressResponse = (AlarmSearchProgressResponse)(talsaroCommand.AlarmSearchProgress(progressRequest));
                    if (progressResponse.Status == TalsaroRespons.ERROR_TARGET_DATA_NOT_FOUND_ERR)
                    {
                        // サーバの照会処理が終了済み
                        break;
                    }
                    if (progressResponse.Status == TalsaroRespons.OK)
                    {
                        try
                        {
                            searchAutoEvent.WaitOne();

                            // Alarm progress uses Count as the maximum and Pos as the current
                            // value, with a minimum of 0.
                            SetCancelFormStatus(0, progressResponse.Count, progressResponse.Pos);
                        }
                        finally
                        {
                            searchAutoEvent.Set();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistRemorteAccessor::DoWatchAlarm() error exception=<{0}>", ex.Message);
            }
        }

        /// <summary>
        /// The remote server has no separate oldest-first alarm search; this runs the same request
        /// as SearchAlarm with the given condition.
        /// </summary>
        public override void SearchAlarmFromOld(SearchCondition cond)
        {
            SearchAlarm(cond);
        }

        public override bool GetChartSupportFlg()
        {
            return chartSupportFlg;
        }

        /// <summary>
        /// Decides by actually fetching the neighbour: each call makes a server request and creates
        /// a new cancel form, so calling this and then GetNextDataSummary queries the server twice.
        /// </summary>
        public override bool IsExistNextData(HistoricalSummary currentSummary, bool isNext)
        {
            HistoricalSummary next = GetNextDataSummary(currentSummary, isNext);

            return (next != null);
        }

        /// <summary>
        /// Returns the neighbouring summary in the direction given by isNext, or null when the
        /// server reports none. The status code from GetSummaryNextData is not passed on, so a
        /// server error also appears as null.
        /// </summary>
        public override HistoricalSummary GetNextDataSummary(HistoricalSummary currentSummary, bool isNext)
        {
            HistoricalSummary summary = null;
            GetSummaryNextData(currentSummary, isNext, ref summary);

            return summary;
        }

        /// <summary>
        /// Requests the summary that comes before or after current. Returns OK both when one is
        /// found and when the server answers not found, in which case summary stays null. Any other
        /// status is logged and returned. Exceptions are logged, summary is set to null and the
        /// exception is rethrown.
        /// </summary>
        private int GetSummaryNextData(
            HistoricalSummary current,
            bool isNext,
            ref HistoricalSummary summary)
        {
            int status = TalsaroRespons.OK;
            try
            {
                // summaryList is emptied here, so after a neighbour lookup GetHistSummaryList no
                // longer returns the last search's results.
                summaryList = new ArrayList();

                // キャンセルフォームの生成
                CreateCancelForm();

                // The fresh cancel form is hidden straight away; it is used for its cancel flag
                // rather than shown during this single request.
                if (IsCancelFormEnabled)
                {
                    //次のデータがある場合、キャンセルフォームを閉じる。
                    cancelForm.Hide();
                }

                TalsaroCommand talsaroCommand = new TalsaroCommand();

                talsaroCommand.HostName = hostName;

                GetSummaryNextDataRequest getSummaryNextDataRequest =
                    new GetSummaryNextDataRequest();

                // true asks for the following summary and false for the preceding one, relative to
                // the identity fields copied below.
                getSummaryNextDataRequest.IsNext = isNext;

                getSummaryNextDataRequest.ProjectId = current.projectId;
                getSummaryNextDataRequest.ServerId = current.serverId;
                getSummaryNextDataRequest.DriverId = current.driverId;
                getSummaryNextDataRequest.GroupId = current.groupId;
                // histIndex is converted to unsigned for the request; a negative value makes
                // Convert.ToUInt32 throw OverflowException, which the catch block logs and
                // rethrows.
                getSummaryNextDataRequest.HistIndex = Convert.ToUInt32(current.histIndex);
                getSummaryNextDataRequest.HistoricalId = current.historicalId;
                getSummaryNextDataRequest.HistoricalSubId = current.historicalSubId;
                getSummaryNextDataRequest.SaveFilePath = current.saveFilePath;
                getSummaryNextDataRequest.ConfFileId = current.confFileId;
                GetSummaryNextDataResponse getSummaryNextDataResponse =
                    (GetSummaryNextDataResponse)talsaroCommand.GetSummaryNextData(getSummaryNextDataRequest);
                if (getSummaryNextDataResponse.Status == TalsaroRespons.OK)
                {
                    // Parse builds the summary from the response; the group identity, display
                    // names and group configuration are then copied from current, so the neighbour
                    // belongs to the same project, server, driver and group as the summary it was
                    // found from.
                    summary = Talsaro.App.HistManager.HistoricalSummary.Parse(getSummaryNextDataResponse);

                    // 対象のグループ情報をデータに設定する
                    summary.driverId = current.driverId;
                    summary.driverName = current.driverName;
                    summary.groupConfig = current.groupConfig;
                    summary.groupId = current.groupId;
                    summary.groupName = current.groupName;
                    summary.projectId = current.projectId;
                    summary.projectName = current.projectName;
                    summary.serverId = current.serverId;
                    summary.serverName = current.serverName;

                    // グループコンフィグの設定
                    summary.groupConfig = current.groupConfig;
                }
                else if (getSummaryNextDataResponse.Status != TalsaroRespons.ERROR_TARGET_DATA_NOT_FOUND_ERR)
                {
                    LogWriter.Error("HistRemorteAccessor::GetSummaryNextData() error status=<{0}>",
                        getSummaryNextDataResponse.Status);

                    // Error codes other than not found are both logged and returned, while summary
                    // stays null.
                    status = getSummaryNextDataResponse.Status;
                }
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistRemorteAccessor::GetSummaryNextData() exception=<{0}>", ex.Message);
                summary = null;
                // Setting summary to null before rethrowing means a caller that catches the
                // exception never sees a half-filled summary through the ref argument.
                throw;
            }
            return status;
        }

        /// <summary>
        /// Finds the summary containing the given GMT time for the group by asking the server with
        /// FindCurrent. The result is null when the server reports none or answers with another
        /// error.
        /// </summary>
        public override HistoricalSummary FindHistoricalSummary(
            GroupConfig targetGroupConfig,
            DateTime findDateTimeGMT,
            int currentConfId,
            bool isNowSaving)
        {
            HistoricalSummary summary = null;

            GetSummaryDetectGMT(
                DetectGMTPositionType.FindCurrent,
                targetGroupConfig,
                findDateTimeGMT,
                ref summary
                );

            return summary;
        }

        /// <summary>
        /// Forwards to the four-argument overload with isNowSaving true; that overload sends the
        /// same FindCurrent request.
        /// </summary>
        public override HistoricalSummary FindHistoricalSummary(
            GroupConfig targetGroupConfig,
            DateTime findDateTimeGMT,
            string histRootPath)
        {
            return FindHistoricalSummary(targetGroupConfig, findDateTimeGMT, histRootPath, true);
        }

        /// <summary>
        /// Sends the same FindCurrent lookup as the overload taking a configuration id; the request
        /// carries only the group identity and the time.
        /// </summary>
        public override HistoricalSummary FindHistoricalSummary(
            GroupConfig targetGroupConfig,
            DateTime findDateTimeGMT,
            string histRootPath,
            bool isNowSaving)
        {
            HistoricalSummary summary = null;

            GetSummaryDetectGMT(
                DetectGMTPositionType.FindCurrent,
                targetGroupConfig,
                findDateTimeGMT,
                ref summary
                );

            return summary;
        }

        /// <summary>
        /// 履歴概略情報検索(指定取得)
        /// </summary>
        public override HistoricalSummary FindHistoricalSummary(GroupConfig targetGroupConfig, string histRootPath, int histId, int subId)
        {
            // Fetches a specific summary by history id and sub-id within the group; null when the
            // server has no such entry or answers with another error.
            HistoricalSummary summary = null;

            GetSummaryAssign(
                targetGroupConfig,
                histId,
                subId,
                ref summary
                );

            return summary;
        }

        /// <summary>
        /// Asks the server for the summary preceding the given GMT time in this group, using
        /// FindPrev; null when there is none.
        /// </summary>
        public override HistoricalSummary FindHistoricalPrevSummary(
            GroupConfig targetGroupConfig,
            DateTime findDateTimeGMT)
        {
            HistoricalSummary summary = null;

            GetSummaryDetectGMT(
                DetectGMTPositionType.FindPrev,
                targetGroupConfig,
                findDateTimeGMT,
                ref summary
                );

            return summary;
        }

        /// <summary>
        /// Forwards to the two-argument overload, so rootPath does not change the request.
        /// </summary>
        public override HistoricalSummary FindHistoricalPrevSummary(
            GroupConfig targetGroupConfig,
            DateTime findDateTimeGMT,
            string rootPath)
        {
            return FindHistoricalPrevSummary(targetGroupConfig, findDateTimeGMT);
        }

        /// <summary>
        /// Asks the server for the summary following the given GMT time in this group, using
        /// FindNext; null when there is none.
        /// </summary>
        public override HistoricalSummary FindHistoricalNextSummary(
            GroupConfig targetGroupConfig,
            DateTime findDateTimeGMT)
        {
            HistoricalSummary summary = null;

            GetSummaryDetectGMT(
                DetectGMTPositionType.FindNext,
                targetGroupConfig,
                findDateTimeGMT,
                ref summary
                );

            return summary;
        }

        /// <summary>
        /// Forwards to the two-argument overload, so rootPath does not change the request.
        /// </summary>
        public override HistoricalSummary FindHistoricalNextSummary(
            GroupConfig targetGroupConfig,
            DateTime findDateTimeGMT,
            string rootPath)
        {
            return FindHistoricalNextSummary(targetGroupConfig, findDateTimeGMT);
        }

        /// <summary>
        /// Shared body of the time-based lookups. The position selects current, previous or next
        /// relative to detectTimeGMT. Status handling is the same as in GetSummaryNextData: OK or
        /// not found return OK, other codes are logged and returned, and exceptions null the
        /// summary and are rethrown.
        /// </summary>
        private int GetSummaryDetectGMT(
            DetectGMTPositionType position,
            GroupConfig targetGroupConfig,
            DateTime detectTimeGMT,
            ref HistoricalSummary summary)
        {
            int status = TalsaroRespons.OK;
            try
            {
                summaryList = new ArrayList();

                // キャンセルフォームの生成
                CreateCancelForm();

                if (IsCancelFormEnabled)
                {
                    //次のデータがある場合、キャンセルフォームを閉じる。
                    cancelForm.Hide();
                }

                TalsaroCommand talsaroCommand = new TalsaroCommand();
                talsaroCommand.HostName = hostName;

                GetSummaryDetectGMTRequest getSummaryDetectGMTRequest = new GetSummaryDetectGMTRequest();
                // The group is identified by the project, server and driver ids read from
                // targetGroupConfig plus its GroupID; the time is sent as given, so callers must
                // pass GMT.
                getSummaryDetectGMTRequest.Pos = position;
                getSummaryDetectGMTRequest.ProjectId = targetGroupConfig.GetProjectId();
                getSummaryDetectGMTRequest.ServerId = targetGroupConfig.GetServerId();
                getSummaryDetectGMTRequest.DriverId = targetGroupConfig.GetDriverId();
                getSummaryDetectGMTRequest.GroupId = targetGroupConfig.GroupID;
                getSummaryDetectGMTRequest.DetectTimeGMT = detectTimeGMT;
                GetSummaryDetectGMTResponse getSummaryDetectGMTResponse =
                    (GetSummaryDetectGMTResponse)talsaroCommand.GetSummaryDetectGMT(getSummaryDetectGMTRequest);

                if (getSummaryDetectGMTResponse.Status == TalsaroRespons.OK)
                {
                    // Ids come from the parsed response, while display names and the configuration
                    // object are taken from targetGroupConfig so the summary can be shown and used
                    // without another lookup.
                    summary = Talsaro.App.HistManager.HistoricalSummary.Parse(getSummaryDetectGMTResponse);

                    // 対象のグループ情報をデータに設定する
                    summary.projectName = targetGroupConfig.GetProjectName();
                    summary.serverName = targetGroupConfig.GetServerName();
                    summary.driverName = targetGroupConfig.GetDriverName();
                    summary.groupName = targetGroupConfig.GroupName;

                    // グループコンフィグの設定
                    summary.groupConfig = targetGroupConfig;
                }
                else if (getSummaryDetectGMTResponse.Status != TalsaroRespons.ERROR_TARGET_DATA_NOT_FOUND_ERR)
                {
                    LogWriter.Error("HistRemorteAccessor::GetSummaryDetectGMT() error status=<{0}>",
                        getSummaryDetectGMTResponse.Status);

                    // Not found is treated as a normal empty result; only other codes are logged
                    // and returned to the caller.
                    status = getSummaryDetectGMTResponse.Status;
                }
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistRemorteAccessor::GetHistDataList() exception=<{0}>", ex.Message);
                summary = null;
                throw;
            }
            return status;
        }

        /// <summary>
        /// 履歴概略情報取得(指定取得)
        /// </summary>
        private int GetSummaryAssign(GroupConfig targetGroupConfig, int historicalId, int historicalSubId, ref HistoricalSummary summary)
        {
            // Looks up one summary by historical id and sub-id within the group described by
            // targetGroupConfig, returning a status code and the summary through the ref argument,
            // with the same not-found and exception rules as GetSummaryDetectGMT.
            int status = TalsaroRespons.OK;

            try
            {
                summaryList = new ArrayList();

                // キャンセルフォームの生成
                CreateCancelForm();

                if (IsCancelFormEnabled)
                {
                    cancelForm.Hide();
                }

                TalsaroCommand talsaroCommand = new TalsaroCommand();
                talsaroCommand.HostName = hostName;

                GetSummaryAssignRequest getSummaryAssignRequest = new GetSummaryAssignRequest();
                getSummaryAssignRequest.ProjectId = targetGroupConfig.GetProjectId();
                getSummaryAssignRequest.ServerId = targetGroupConfig.GetServerId();
                getSummaryAssignRequest.DriverId = targetGroupConfig.GetDriverId();
                getSummaryAssignRequest.GroupId = targetGroupConfig.GroupID;
                getSummaryAssignRequest.HistoricalId = historicalId;
                getSummaryAssignRequest.HistoricalSubId = historicalSubId;

                GetSummaryAssignResponse getSummaryAssignResponse = (GetSummaryAssignResponse)talsaroCommand.GetSummaryAssign(getSummaryAssignRequest);

                if (getSummaryAssignResponse.Status == TalsaroRespons.OK)
                {
                    // Unlike the time-based lookup, the ids are also overwritten from the
                    // configuration, so the returned summary always carries the requested group's
                    // identity whatever the response contained.
                    summary = Talsaro.App.HistManager.HistoricalSummary.Parse(getSummaryAssignResponse);

                    // 対象のグループ情報をデータに設定する
                    summary.projectId = targetGroupConfig.GetProjectId();
                    summary.serverId = targetGroupConfig.GetServerId();
                    summary.driverId = targetGroupConfig.GetDriverId();
                    summary.groupId = targetGroupConfig.GroupID;
                    summary.projectName = targetGroupConfig.GetProjectName();
                    summary.serverName = targetGroupConfig.GetServerName();
                    summary.driverName = targetGroupConfig.GetDriverName();
                    summary.groupName = targetGroupConfig.GroupName;

                    // グループコンフィグの設定
                    summary.groupConfig = targetGroupConfig;
                }
                else if (getSummaryAssignResponse.Status != TalsaroRespons.ERROR_TARGET_DATA_NOT_FOUND_ERR)
                {
                    LogWriter.Error("HistRemorteAccessor::GetSummaryDetectGMT() error status=<{0}>",
                        getSummaryAssignResponse.Status);

                    status = getSummaryAssignResponse.Status;
                }
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistRemorteAccessor::GetHistDataList() exception=<{0}>", ex.Message);

                summary = null;
                throw;
            }

            return status;
        }

        /// <summary>
        /// Lets the base class record the result, then, if an end callback is registered, updates
        /// the cancel flag and form under SyncObjectCancelForm and calls finishSearchCallback with
        /// the form. Results other than OK, CANCEL and NG call nothing.
        /// </summary>
        public override void OnSearchEnd(RESULT_ENUM result)
        {
            // The base call runs first, so by the time the callback runs the recorded result
            // already reflects this outcome; watcher loops and workers read that result through
            // SearchResult.
            base.OnSearchEnd(result);

            if (finishSearchCallback != null)
            {
                // プログレスバーを閉じる処理は、全ての照会処理完了後(キャンセル含む)に行う
                LogWriter.Log("HistRemoteAccessor::OnSearchEnd() call finishSearchCallback() {0}", result);
                // lock(集積日付照会結果リスト,処理終了通知の呼び出し)
                lock (SyncObjectCancelForm)
                {
                    // On OK the form is left open and handed to the callback, which then decides
                    // when to close it; the existing comment above refers to closing only after
                    // all processing has finished.
                    if (result == RESULT_ENUM.OK)
                    {
                        // キャンセルフォームのキャンセルフラグ解除
                        SetIsCancel(false);

                        // The callback runs while the lock is held, so progress updates from the
                        // watcher wait until it returns.
                        finishSearchCallback(cancelForm);
                    }
                    else if (result == RESULT_ENUM.CANCEL)
                    {
                        // キャンセルフォームのキャンセルフラグ立てる
                        SetIsCancel(true);
                        // キャンセルフォームのクローズ
                        CloseCancelForm();

                        // On CANCEL the flag is set and the form closed before the callback, so
                        // the callback receives a disposed form.
                        finishSearchCallback(cancelForm);
                    }
                    else if (result == RESULT_ENUM.NG)
                    {
                        // キャンセルフォームのキャンセルフラグ解除
                        SetIsCancel(false);
                        // キャンセルフォームのクローズ
                        CloseCancelForm();

                        // On NG the flag is cleared so a later search does not start out
                        // cancelled, and the form is closed before the callback runs.
                        finishSearchCallback(cancelForm);
                    }
                }
            }
        }

        // キャンセルフォームの生成
        private void CreateCancelForm()
        {
            // Each call creates a new form when forms are enabled, replacing the reference to any
            // earlier one, so later progress and close calls act only on the newest form.
            if (IsCancelFormEnabled)
            {
                cancelForm = new CancelForm(Application);
            }
            // The flag is cleared even when no form is created, so with forms disabled every
            // search still starts uncancelled.
            isCancelFlag = false;
        }

        // キャンセルフォームのステータス設定
        private void SetCancelFormStatus(
            int min,
            int max,
            int current
            )
        {
            // lock(集積日付照会結果リスト,処理終了通知の呼び出し)
            lock (SyncObjectCancelForm)
            {
                // Takes the same lock as OnSearchEnd so a progress update never reaches a form
                // that is being closed or handed to the callback. The existence checks make the
                // call a no-op once the form is disposed.
                if (IsCancelFormEnabled && cancelForm != null && !cancelForm.IsDisposed)
                {
                    cancelForm.SetStatus(min, max, current);
                }
            }
        }

        // キャンセルフォームの位置設定
        private void SetCancelFormWindowPosition()
        {
            // Position and show are no-ops when forms are disabled or the form is already
            // disposed, so the asynchronous paths stay the same with or without a form.
            if (IsCancelFormEnabled && cancelForm != null && !cancelForm.IsDisposed)
            {
                cancelForm.SetWindowPosition();
            }
        }

        // キャンセルフォームの表示
        private void ShowCancelForm()
        {
            if (IsCancelFormEnabled && cancelForm != null && !cancelForm.IsDisposed)
            {
                cancelForm.Show();
            }
        }

        // キャンセルフォームのメッセージの設定
        private void SetCancelFormMessage(string message)
        {
            if (IsCancelFormEnabled && cancelForm != null && !cancelForm.IsDisposed)
            {
                cancelForm.Message = message;
            }
        }

        /// <summary>
        /// Delegate used to re-enter CloseCancelForm on the form's UI thread.
        /// </summary>
        delegate void CloseCancelFormCallback();

        // キャンセルフォームの閉処理
        public void CloseCancelForm()
        {
            // Closing is only valid on the form's UI thread: from any other thread the method
            // calls itself again through Invoke, which blocks the caller until the form has been
            // closed and disposed. Later calls then do nothing because IsDisposed is true.
            if (IsCancelFormEnabled && cancelForm != null && !cancelForm.IsDisposed)
            {
                //日付フォームにて使用しているため注意
                if (this.cancelForm.InvokeRequired)
                {
                    CloseCancelFormCallback d = new CloseCancelFormCallback(this.CloseCancelForm);
                    this.cancelForm.Invoke(d);
                }
                else
                {
                    cancelForm.Close();
                    // Disposing right after Close makes IsDisposed true, and every form helper
                    // checks that flag, so later progress, position and cancel calls are skipped.
                    cancelForm.Dispose();
                }
            }
        }

        /// <summary>
        /// Delegate used to re-run SetIsCancel on the form's UI thread.
        /// </summary>
        delegate void SetIsCancelCallback(bool isCancel);

        /*
         * キャンセル中断の設定
         */
        private void SetIsCancel(bool isCancel)
        {
            // Form properties are set on the UI thread: from another thread the call is marshalled
            // with Invoke, and when the form is already disposed the marshalling is skipped so
            // only isCancelFlag changes.
            if (IsCancelFormEnabled && cancelForm != null)
            {
                if (cancelForm.InvokeRequired)
                {
                    SetIsCancelCallback d = new SetIsCancelCallback(SetIsCancel);
                    if (!cancelForm.IsDisposed)
                    {
                        //キャンセルフォーム内でタイムアウトが発生し、閉じられた状態で「中止」等を押下すると
                        //例外が発生するため、「!cancelForm.IsDisposed」で判定し回避。
                        cancelForm.Invoke(d, new object[] { isCancel });
                    }
                }
                else
                {
                    // Writing the form's own flag keeps IsCancel's getter, which reads the form
                    // first, consistent with the value just stored.
                    cancelForm.IsCancel = isCancel;
                }
            }
            // Set on every path, so the cancel state is kept even when no form exists or the form
            // is already gone.
            isCancelFlag = isCancel;
        }

        #region 長期履歴データ取得

        /// <summary>
        /// 長期履歴データ取得
        /// </summary>
        /// <param name="cond">検索条件</param>
        public override ArrayList GetLongTermHist(SearchCondition cond)
        {
            // Starts a long-term history plot fetch. With an end callback it runs asynchronously
            // with a watcher and returns null; without one it runs on the calling thread and
            // returns plotList, which is null if the request failed before the list was created.
            // No new cancel form is created here; the current one is positioned and shown.
            IsCancel = false;
            searchResult = RESULT_ENUM.RUN;
            searchCond = cond;

            if (this.GetHasEndCallbackMethod())
            {
                // 非同期で照会し、コールバックで処理する
                Thread thread = new Thread(new ThreadStart(DoGetLongTermHistData));
                thread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                thread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
                thread.Start();

                // 照会中画面の位置
                SetCancelFormWindowPosition();

                // 照会中画面の表示
                ShowCancelForm();

                // 照会中画面の更新スレット作成と開始
                Thread watchThread = new Thread(new ThreadStart(DoWatchLongTermHistData));
                watchThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                watchThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
                watchThread.Start();
            }
            else
            {
                // 同期で照会し、結果を返す
                DoGetLongTermHistData();
                // plotList is set to null at the start of the worker, so a failure before the
                // response is processed returns null instead of stale plots.
                return plotList;
            }

            return (null);
        }

        /// <summary>
        /// 長期履歴データ取得リターン
        /// </summary>
        public override ArrayList GetLongTermHistDataPlotList()
        {
            // Returns the plots of the last long-term fetch; null while a fetch has not yet
            // produced a list or after an early failure.
            return plotList;
        }

        /// <summary>
        /// 長期履歴データ取得スレット
        /// </summary>
        private void DoGetLongTermHistData()
        {
            // サーバの上限値超え判定初期化
            HasBeenOverHistSummaryCountLimit = false;

            // Clearing the list first means a reader never mistakes an older fetch's plots for
            // this one's while the request is in flight.
            plotList = null;

            TalsaroCommand talsaroCommand = new TalsaroCommand();

            talsaroCommand.HostName = hostName;
            try
            {
                GetLongTermHistDataRequest getLongTermHistDataRequest = searchCond.CreateGetLongTermHistDataRequest();
                GetLongTermHistDataResponse getLongTermHistDataResponse = (GetLongTermHistDataResponse)talsaroCommand.GetLongTermHistData(getLongTermHistDataRequest);

                try
                {
                    // Unlike the other workers, this one checks IsCancel before taking the event,
                    // and a cancel noticed here is reported as CANCEL directly from the worker.
                    if (IsCancel)
                    {
                        OnSearchEnd(RESULT_ENUM.CANCEL);
                        LogWriter.Log("HistRemoteAccessor::DoGetLongTermHistData() Cancel");
                        return;
                    }

                    // From here on the watcher is held off, so setting STOP and filling plotList
                    // cannot interleave with a stop request or a progress update.
                    searchAutoEvent.WaitOne();

                    // リモート側での照会処理終了通知
                    searchResult = RESULT_ENUM.STOP;

                    // 照会結果格納ArrayList作成
                    plotList = new ArrayList();

                    if (getLongTermHistDataResponse.Status == TalsaroRespons.OK)
                    {
                        // string→圧縮データデシリアライズ
                        using (MemoryStream ms = GetStreamFrom(getLongTermHistDataResponse.SaveDataString))
                        {
                            // 履歴CSVファイルを読み取りリスト化
                            using (StreamReader sr = new StreamReader(ms, AsciiCharsUtil.GetSjisEncoding()))
                            {
                                LogWriter.Log("HistRemoteAccessor::DoGetLongTermHistData() CSVString To plotList START!!!");

                                // ストリームの先頭に移動
                                ms.Seek(0, SeekOrigin.Begin);

                                // On OK, the Base64 payload is decoded and inflated by
                                // GetStreamFrom and then read line by line as text in the encoding
                                // returned by AsciiCharsUtil.GetSjisEncoding. If GetStreamFrom
                                // returns null, the StreamReader constructor throws
                                // ArgumentNullException, which the outer catch reports as NG.
                                GraphPlotInfo tmpPlotInfo = null;

                                // Peek returns -1 at the end of the stream, so an empty payload
                                // leaves plotList empty and still reports OK.
                                while (sr.Peek() >= 0)
                                {
                                    string convCSVString = sr.ReadLine();
                                    // 改行コードを除去
                                    convCSVString = convCSVString.Replace("\n", "");
                                    // CSVファイルの文字列をGraphPlotInfoクラスに変換する
                                    tmpPlotInfo = new GraphPlotInfo();
                                    // Each line is turned into one GraphPlotInfo, so plotList has
                                    // exactly one entry per line of the decompressed CSV text.
                                    tmpPlotInfo.convertCSVStringToGraphPlotInfo(convCSVString, ref tmpPlotInfo);
                                    // 変換した結果のオブジェクトをListへ追加
                                    plotList.Add(tmpPlotInfo);
                                    // A fresh GraphPlotInfo is created for every line, so entries
                                    // already added to plotList are never overwritten by the next
                                    // conversion.
                                    tmpPlotInfo = null;
                                }

                                LogWriter.Log("HistRemoteAccessor::DoGetLongTermHistData() CSVString To plotList END!!! [plotList.Count={0}]", plotList.Count);
                            }
                        }

                        // search処理終了通知
                        if (IsCancel)
                        {
                            // A cancel that arrived while the lines were being parsed still wins,
                            // although plotList is already filled.
                            OnSearchEnd(RESULT_ENUM.CANCEL);
                        }
                        else
                        {
                            OnSearchEnd(RESULT_ENUM.OK);
                        }
                    }
                    else
                    {
                        if (Talsaro.App.EvreRel.ResponseStatCode.CommandStatusCode.SEARCH_HIST_SUMMARY_COUNT_OVER_LIMIT == getLongTermHistDataResponse.Status)
                        {
                            //サーバの履歴件数上限超え判定
                            HasBeenOverHistSummaryCountLimit = true;
                            LogWriter.Warn("HistRemorteAccessor::DoGetLongTermHistData() error reason=SEARCH_HIST_SUMMARY_COUNT_OVER_LIMIT");
                        }
                        else
                        {
                            // Socketクローズなどへの対応
                            SocketException socketException = new SocketException();
                            // For statuses other than the summary count limit, a new
                            // SocketException is passed to onExceptionCallback, so callers handle
                            // these failures through the same path as connection errors before NG
                            // is reported.
                            if (null != onExceptionCallback)
                            {
                                onExceptionCallback(socketException);
                            }
                        }

                        LogWriter.Error("HistRemoteAccessor::DoGetLongTermHistData() error status=<{0}>",
                            getLongTermHistDataResponse.Status);

                        OnSearchEnd(RESULT_ENUM.NG);
                    }
                }
                finally
                {
                    searchAutoEvent.Set();
                }
            }
            catch (Exception ex)
            {
                OnSearchEnd(RESULT_ENUM.NG);
                if (null != onExceptionCallback)
                {
                    onExceptionCallback(ex);
                }

                LogWriter.Error("HistRemoteAccessor::DoGetLongTermHistData() error exception=<{0}>", ex.Message);
            }
        }

        /// <summary>
        /// string→MemoryStreamデシリアライズ＋解凍
        /// </summary>
        private MemoryStream GetStreamFrom(string base64str)
        {
            // Turns a Base64 string into bytes, inflates them with DeflateComp.Decompress and
            // returns the resulting stream. Any exception, including invalid Base64, is logged and
            // turned into null, which callers have to handle.
            try
            {
                byte[] compressedBytes = System.Convert.FromBase64String(base64str);

                // 解凍データ
                MemoryStream decompMS = DeflateComp.Decompress(compressedBytes);
                // The log shows compressed and inflated sizes with thousands separators in the
                // thread's culture; for example 1234 compressed bytes log as [1,234] under an
                // English culture. A null result logs "(null..)" instead of throwing.
                LogWriter.Log("HistRemoteAccessor::GetStreamFrom() Org=[{0:N0}], Cnv=[{1}]", compressedBytes.Length, decompMS?.Length.ToString("N0") ?? "(null..)");
                return decompMS;
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistRemoteAccessor::GetStreamFrom() exception=<{0}>", ex.Message);
                // Returning null instead of rethrowing moves the failure to the caller: the
                // long-term reader fails on the null stream, and the batch download skips that
                // file.
                return null;
            }
        }

        /// <summary>
        /// 長期履歴データ取得中画面描画スレット
        /// </summary>
        private void DoWatchLongTermHistData()
        {
            // Watcher for long-term plot fetches. It follows the same stop-or-poll loop as
            // DoWatchHistSummary, with the long-term stop and progress requests; after reporting a
            // cancel it continues and the state check ends the loop.
            TalsaroCommand talsaroCommand = new TalsaroCommand();

            talsaroCommand.HostName = hostName;
            try
            {
                while (true)
                {
                    Thread.Sleep(CsHistManager.Properties.Settings.Default.WatchWaitTime);
                    if (SearchResult != RESULT_ENUM.RUN)
                    {
                        break;
                    }

                    if (IsCancel)
                    {
                        // 照会中止
                        GetLongTermHistStopRequest longTermHistStopRequest = new GetLongTermHistStopRequest();
                        GetLongTermHistStopResponse longTermHistStopResponse = (GetLongTermHistStopResponse)talsaroCommand.GetLongTermHistStop(longTermHistStopRequest);

                        if (longTermHistStopResponse.Status == TalsaroRespons.ERROR_TARGET_DATA_NOT_FOUND_ERR)
                        {
                            // サーバの照会処理が終了済み
                            break;
                        }

                        try
                        {
                            searchAutoEvent.WaitOne();

                            OnSearchEnd(RESULT_ENUM.CANCEL);
                        }
                        finally
                        {
                            searchAutoEvent.Set();
                        }

                        continue;
                    }

                    // 照会進捗状況取得
                    GetLongTermHistProgressRequest progressRequest = new GetLongTermHistProgressRequest();
                    GetLongTermHistProgressResponse progressResponse = (GetLongTermHistProgressResponse)talsaroCommand.GetLongTermHistProgress(progressRequest);
                    if (progressResponse.Status == TalsaroRespons.ERROR_TARGET_DATA_NOT_FOUND_ERR)
                    {
                        // サーバの照会処理が終了済み
                        break;
                    }
                    if (progressResponse.Status == TalsaroRespons.OK)
                    {
                        try
                        {
                            searchAutoEvent.WaitOne();

                            // Progress is counted in plot files: PlotFileMax is the total and
                            // PlotFileIndex the file being processed.
                            SetCancelFormStatus(0, progressResponse.PlotFileMax, progressResponse.PlotFileIndex);

                        }
                        finally
                        {
                            searchAutoEvent.Set();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistRemorteAccessor::DoWatchLongTermHistData() error exception=<{0}>", ex.Message);
            }
        }

        #endregion

        #region 一括CSV出力

        /// <summary>
        /// 一括履歴データCSVファイルを作成
        /// </summary>
        /// <param name="cond">検索条件</param>
        public override ArrayList CreateBatchCsvHist(SearchCondition cond)
        {
            IsCancel = false;
            searchResult = RESULT_ENUM.RUN;
            // searchCond must be assigned before the next line writes the CSV encoding into it.
            // The server is asked for 1 when csvEncoding equals Encoding.UTF8 and 0 otherwise;
            // equality follows Encoding.Equals, so a UTF-8 encoding configured differently, for
            // example without a BOM, also sends 0.
            searchCond = cond;

            // 文字コードチェック
            // 出力コードをCsv履歴エクスプローラの設定と合わせる
            searchCond.CsvEncoding = (csvEncoding == Encoding.UTF8) ? 1 : 0;

            // Asynchronous with a watcher when an end callback exists, returning null; otherwise
            // it runs on the calling thread and returns csvFilePathList with the server-side
            // paths.
            if (this.GetHasEndCallbackMethod())
            {
                // 非同期で照会し、コールバックで処理する
                Thread thread = new Thread(new ThreadStart(DoCreateBatchCsvHist));
                thread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                thread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
                thread.Start();

                // 照会中画面の位置
                SetCancelFormWindowPosition();

                // 照会中画面の表示
                ShowCancelForm();

                // 照会中画面の更新スレット作成と開始
                Thread watchThread = new Thread(new ThreadStart(DoWatchCreateBatchCsvHist));
                watchThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                watchThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
                watchThread.Start();
            }
            else
            {
                // 同期で照会し、結果を返す
                DoCreateBatchCsvHist();
                return csvFilePathList;
            }

            return (null);
        }

        /// <summary>
        /// 集積データCSVファイルリスト取得リターン
        /// </summary>
        public override ArrayList GetBatchCsvFileList()
        {
            // Returns the server-side CSV paths from the last batch creation; these are the paths
            // GetBatchCsvHistData expects as input.
            return csvFilePathList;
        }

        /// <summary>
        /// 集積データCSVファイルリスト作成スレット
        /// </summary>
        private void DoCreateBatchCsvHist()
        {
            // サーバの上限値超え判定初期化
            HasBeenOverHistSummaryCountLimit = false;
            // The list is replaced before the request, so a failed or cancelled run leaves it
            // empty rather than holding the previous run's paths.
            csvFilePathList = new ArrayList();

            TalsaroCommand talsaroCommand = new TalsaroCommand();

            talsaroCommand.HostName = hostName;
            try
            {
                CreateBatchCsvHistDataRequest createBatchCsvHistDataRequest = searchCond.CreateBatchCsvHistDataRequest();
                // The server writes the CSV files on its side and answers with their paths; this
                // call blocks until it does, while the watcher reports file progress and handles
                // cancellation.
                CreateBatchCsvHistDataResponse createBatchCsvHistDataResponse = (CreateBatchCsvHistDataResponse)talsaroCommand.CreateBatchCsvHistData(createBatchCsvHistDataRequest);

                try
                {
                    searchAutoEvent.WaitOne();

                    // 中止は監視スレッドが通知済み
                    if (SearchResult == RESULT_ENUM.CANCEL)
                    {
                        return;
                    }

                    // リモート側での照会処理終了通知
                    searchResult = RESULT_ENUM.STOP;

                    // 照会結果格納ArrayList作成
                    plotList = new ArrayList();

                    // On OK each returned entry is stored as a string path, in the server's order.
                    if (createBatchCsvHistDataResponse.Status == TalsaroRespons.OK)
                    {
                        for (int cnt = 0; cnt < createBatchCsvHistDataResponse.CreateBatchCsvHistDataResultList.Count; cnt++)
                        {
                            csvFilePathList.Add(createBatchCsvHistDataResponse.CreateBatchCsvHistDataResultList[cnt].ToString());
                        }

                        // search処理終了通知
                        if (IsCancel)
                        {
                            OnSearchEnd(RESULT_ENUM.CANCEL);
                        }
                        else
                        {
                            OnSearchEnd(RESULT_ENUM.OK);
                        }
                    }
                    // エラーの場合
                    else if (createBatchCsvHistDataResponse.Status == TalsaroRespons.WRITE_ERROR)
                    {
                        // A server-side write failure is logged and ends as NG without calling
                        // onExceptionCallback, unlike the branch below.
                        LogWriter.Error("HistRemoteAccessor::DoCreateBatchCsvHist() error status=<{0}>",
                            createBatchCsvHistDataResponse.Status);

                        OnSearchEnd(RESULT_ENUM.NG);
                    }
                    else
                    {
                        // The count limit raises HasBeenOverHistSummaryCountLimit; any other
                        // status is passed to onExceptionCallback as a new SocketException before
                        // NG is reported.
                        if (Talsaro.App.EvreRel.ResponseStatCode.CommandStatusCode.SEARCH_HIST_SUMMARY_COUNT_OVER_LIMIT == createBatchCsvHistDataResponse.Status)
                        {
                            //サーバの履歴件数上限超え判定
                            HasBeenOverHistSummaryCountLimit = true;
                            LogWriter.Warn("HistRemorteAccessor::DoCreateBatchCsvHist() error reason=SEARCH_HIST_SUMMARY_COUNT_OVER_LIMIT");
                        }
                        else
                        {
                            // Socketクローズなどへの対応
                            SocketException socketException = new SocketException();
                            if (null != onExceptionCallback)
                            {
                                onExceptionCallback(socketException);
                            }
                        }

                        LogWriter.Error("HistRemoteAccessor::DoCreateBatchCsvHist() error status=<{0}>",
                            createBatchCsvHistDataResponse.Status);

                        OnSearchEnd(RESULT_ENUM.NG);
                    }
                }
                finally
                {
                    searchAutoEvent.Set();
                }
            }
            catch (Exception ex)
            {
                OnSearchEnd(RESULT_ENUM.NG);
                if (null != onExceptionCallback)
                {
                    onExceptionCallback(ex);
                }

                LogWriter.Error("HistRemoteAccessor::DoCreateBatchCsvHist() error exception=<{0}>", ex.Message);
            }
        }


        /// <summary>
        /// 集積データCSVファイルリスト作成中画面描画スレット
        /// </summary>
        private void DoWatchCreateBatchCsvHist()
        {
            // Watcher for batch CSV creation. It follows the same stop-or-poll loop as the other
            // watchers, with the batch stop and progress requests.
            TalsaroCommand talsaroCommand = new TalsaroCommand();

            talsaroCommand.HostName = hostName;
            try
            {
                while (true)
                {
                    Thread.Sleep(CsHistManager.Properties.Settings.Default.WatchWaitTime);
                    if (SearchResult != RESULT_ENUM.RUN)
                    {
                        break;
                    }

                    if (IsCancel)
                    {
                        // 照会中止
                        CreateBatchCsvHistDataStopRequest createBatchCsvHistDataStopRequest = new CreateBatchCsvHistDataStopRequest();
                        CreateBatchCsvHistDataStopResponse createBatchCsvHistDataStopResponse = (CreateBatchCsvHistDataStopResponse)talsaroCommand.CreateBatchCsvHistDataStop(createBatchCsvHistDataStopRequest);

                        if (createBatchCsvHistDataStopResponse.Status == TalsaroRespons.ERROR_TARGET_DATA_NOT_FOUND_ERR)
                        {
                            // サーバの照会処理が終了済み
                            break;
                        }

                        try
                        {
                            searchAutoEvent.WaitOne();

                            OnSearchEnd(RESULT_ENUM.CANCEL);
                        }
                        finally
                        {
                            searchAutoEvent.Set();
                        }

                        continue;
                    }

                    // 照会進捗状況取得
                    CreateBatchCsvHistDataProgressRequest progressRequest = new CreateBatchCsvHistDataProgressRequest();
                    CreateBatchCsvHistDataProgressResponse progressResponse = (CreateBatchCsvHistDataProgressResponse)talsaroCommand.CreateBatchCsvHistDataProgress(progressRequest);
                    if (progressResponse.Status == TalsaroRespons.ERROR_TARGET_DATA_NOT_FOUND_ERR)
                    {
                        // サーバの照会処理が終了済み
                        break;
                    }
                    if (progressResponse.Status == TalsaroRespons.OK)
                    {
                        try
                        {
                            searchAutoEvent.WaitOne();

                            // Progress is counted in files: FileMax is the total and FileIndex the
                            // current file.
                            SetCancelFormStatus(0, progressResponse.FileMax, progressResponse.FileIndex);

                        }
                        finally
                        {
                            searchAutoEvent.Set();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistRemorteAccessor::DoWatchCreateBatchCsvHist() error exception=<{0}>", ex.Message);
            }
        }

        /// <summary>
        /// 一括履歴データCSVファイルを取得
        /// </summary>
        /// <param name="csvFilePathList">CSVファイルパスリスト</param>
        /// <param name="outPath">CSVファイル取得出力パス</param>
        public override void GetBatchCsvHistData(ArrayList csvFilePathList, string outPath)
        {
            // Downloads each server-side CSV in csvFilePathList into outPath. The list is kept by
            // reference, not copied, so the caller must not change it while a download runs. Any
            // exception while preparing, such as an invalid output path, is logged and reported as
            // NG.
            IsCancel = false;
            searchResult = RESULT_ENUM.RUN;

            try
            {
                // リモート側CSVファイル取得用ファイルパス格納
                readCsvFilePathList = csvFilePathList;

                // ローカル側CSVファイル保存先パス格納
                this.saveCsvFilePath = outPath;

                // フォルダが存在しない場合作成する
                if (!Directory.Exists(this.saveCsvFilePath))
                {
                    // Directory.CreateDirectory also creates missing parent folders, so a nested
                    // output path works in one call.
                    Directory.CreateDirectory(this.saveCsvFilePath);
                }

                // With an end callback, the download runs on a worker with a cancel-only watcher;
                // otherwise it runs on the calling thread. No new cancel form is created, so
                // progress goes to the form currently held.
                if (this.GetHasEndCallbackMethod())
                {
                    // 非同期で照会し、コールバックで処理する
                    Thread thread = new Thread(new ThreadStart(DoGetBatchCsvHistData));
                    thread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                    thread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
                    thread.Start();

                    // 照会中画面の位置
                    SetCancelFormWindowPosition();

                    // 照会中画面の表示
                    ShowCancelForm();

                    // 照会中画面の更新スレット作成と開始
                    Thread watchThread = new Thread(new ThreadStart(DoWatchGetBatchCsvHistData));
                    watchThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                    watchThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
                    watchThread.Start();

                }
                else
                {
                    // 同期で照会し、結果を返す
                    DoGetBatchCsvHistData();
                }
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistRemoteAccessor::GetBatchCsvHistData() exception=<{0}>", ex.Message);
                // Only failures before the worker starts reach this catch; failures inside the
                // worker are reported there.
                OnSearchEnd(RESULT_ENUM.NG);
            }
        }

        /// <summary>
        /// 一括履歴データCSVファイルを取得スレット
        /// </summary>
        private void DoGetBatchCsvHistData()
        {
            // Downloads the files one at a time and writes each next to the others in
            // saveCsvFilePath. Cancel is checked before each file, progress shows the 1-based file
            // number, and a bad status or a local write failure stops the run as NG, while a file
            // that cannot be inflated or decoded is only logged and skipped.
            isException = false;
            // Set when NG has already been reported, so the end of the method does not report OK
            // as well.
            bool isExistError = false;
            string convCSVString = null;

            TalsaroCommand talsaroCommand = new TalsaroCommand();

            talsaroCommand.HostName = hostName;
            try
            {
                try
                {
                    searchAutoEvent.WaitOne();

                    // The bar is reset to 0 of the file count before the first file is requested.
                    SetCancelFormStatus(0, this.readCsvFilePathList.Count, 0);
                }
                finally
                {
                    searchAutoEvent.Set();
                }

                // メインスレッドをSleep状態に置くことで、
                // メインスレッドが進捗状況を更新できるようにする
                Thread.Sleep(5);

                // For N files the bar shows 1..N as each file starts. The short sleep runs when
                // cnt is a multiple of 500, so for 1200 files it runs before files 0, 500 and
                // 1000. An empty list skips the loop and reports OK straight away unless
                // cancelled.
                for (int cnt = 0; cnt < this.readCsvFilePathList.Count; cnt++)
                {
                    // キャンセルした場合
                    if (IsCancel)
                    {
                        // Breaking here leaves files already written in place; the end of the
                        // method then reports CANCEL.
                        break;
                    }

                    try
                    {
                        searchAutoEvent.WaitOne();

                        // CSVファイル数を取得し、進捗状況を表示する
                        SetCancelFormStatus(0, this.readCsvFilePathList.Count, cnt + 1);
                    }
                    finally
                    {
                        searchAutoEvent.Set();
                    }

                    // 500ループに1度は、スレットに制御を移動させることでメインスレッドの面がグレーアウトすることをを止める
                    if (cnt % 500 == 0)
                        Thread.Sleep(5);

                    GetBatchCsvHistDataRequest getBatchCsvHistDataRequest = new GetBatchCsvHistDataRequest();
                    // The remote path is taken from the stored list by position, so the list must
                    // keep its order and count while the loop runs.
                    getBatchCsvHistDataRequest.CsvFilePath = this.readCsvFilePathList[cnt].ToString();
                    GetBatchCsvHistDataResponse getBatchCsvHistDataResponse 
                        = (GetBatchCsvHistDataResponse)talsaroCommand.GetBatchCsvHistData(getBatchCsvHistDataRequest);
                    // On OK the payload is inflated, decoded with csvEncoding and written locally.
                    // If GetStreamFrom returned null, the ToArray call throws, the catch below
                    // logs it, and the loop moves on to the next file.
                    if (getBatchCsvHistDataResponse.Status == TalsaroRespons.OK)
                    {
                        // CSVファイルのオープンに失敗しても処理を継続する
                        try
                        {
                            // string→圧縮データデシリアライズ
                            using (MemoryStream ms = GetStreamFrom(getBatchCsvHistDataResponse.CsvDataString))
                            {
                                // 圧縮ファイルのデータを文字列にしてCSVファイルを作成する
                                convCSVString = csvEncoding.GetString(ms.ToArray()).TrimStart('\uFEFF');   // 書き込みで BOM が付くので読んだ BOM は除く

                                // 作成するCSVファイル名を作成し、CSVファイルを作成する
                                string csvFileName = Path.Combine(this.saveCsvFilePath, Path.GetFileName(getBatchCsvHistDataRequest.CsvFilePath));
                                // The local name is saveCsvFilePath joined with the remote file
                                // name; for example a remote path ending in \data\0001.csv and
                                // outPath C:\out give C:\out\0001.csv. Two remote paths with the
                                // same file name write to the same local file, and the later one
                                // replaces the earlier.
                                this.CreateCsvFile(csvFileName, convCSVString);
                            }
                            // CSVファイル作成中にエラーが発生した場合
                            if (isException == true)
                            {
                                // CreateCsvFile reports a write failure through isException rather
                                // than by throwing, so it is checked after each file and stops the
                                // whole run.
                                OnSearchEnd(RESULT_ENUM.NG);
                                isExistError = true;
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Errors inflating or decoding one file are logged and that file is
                            // skipped, so the run can still end as OK with some files missing.
                            LogWriter.Error("HistRemorteAccessor::GetBatchCsvHistData() exception=<{0}>", ex.Message);
                            convCSVString = null;
                        }
                    }
                    else
                    {
                        // Socketクローズなどへの対応
                        SocketException socketException = new SocketException();
                        // Any non-OK status for a file passes a new SocketException to
                        // onExceptionCallback, reports NG and stops the loop, leaving files
                        // already written in place.
                        if (null != onExceptionCallback)
                        {
                            onExceptionCallback(socketException);
                        }

                        LogWriter.Error("HistRemoteAccessor::GetBatchCsvHistData() error status=<{0}>",
                            getBatchCsvHistDataResponse.Status);

                        OnSearchEnd(RESULT_ENUM.NG);
                        isExistError = true;
                        break;
                    }
                }

                // search処理終了通知
                if (IsCancel)
                {
                    // A cancel is reported even if an error was already reported during the loop,
                    // so the end callback can run twice in that case.
                    OnSearchEnd(RESULT_ENUM.CANCEL);
                }
                else if (!isExistError)
                {
                    OnSearchEnd(RESULT_ENUM.OK);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistRemorteAccessor::GetBatchCsvHistData() exception=<{0}>", ex.Message);
                // Exceptions outside the per-file handler, such as a failure while updating
                // progress, end the run as NG.
                OnSearchEnd(RESULT_ENUM.NG);
            }
        }

        /// <summary>
        /// 一括履歴データCSVファイルを取得中画面描画スレット
        /// </summary>
        private void DoWatchGetBatchCsvHistData()
        {
            // Cancel-only watcher for the batch download: the worker reports its own progress, so
            // this loop only sends a stop request and reports CANCEL once the user cancels. The
            // stop request is the batch creation stop, and not found from the server ends the
            // loop.
            TalsaroCommand talsaroCommand = new TalsaroCommand();

            talsaroCommand.HostName = hostName;
            try
            {
                while (true)
                {
                    Thread.Sleep(CsHistManager.Properties.Settings.Default.WatchWaitTime);
                    if (SearchResult != RESULT_ENUM.RUN)
                    {
                        break;
                    }

                    if (IsCancel)
                    {
                        // 照会中止
                        CreateBatchCsvHistDataStopRequest createBatchCsvHistDataStopRequest = new CreateBatchCsvHistDataStopRequest();
                        CreateBatchCsvHistDataStopResponse createBatchCsvHistDataStopResponse = (CreateBatchCsvHistDataStopResponse)talsaroCommand.CreateBatchCsvHistDataStop(createBatchCsvHistDataStopRequest);

                        if (createBatchCsvHistDataStopResponse.Status == TalsaroRespons.ERROR_TARGET_DATA_NOT_FOUND_ERR)
                        {
                            // サーバの照会処理が終了済み
                            break;
                        }

                        try
                        {
                            searchAutoEvent.WaitOne();

                            // There is no continue or break after reporting; the next pass ends
                            // the loop once SearchResult has left RUN.
                            OnSearchEnd(RESULT_ENUM.CANCEL);
                        }
                        finally
                        {
                            searchAutoEvent.Set();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistRemorteAccessor::DoWatchGetBatchCsvHistData() error exception=<{0}>", ex.Message);
            }
        }

        /// <summary>
        /// 一括のCSVデータ書き込み
        /// </summary>
        /// <param name="csvFileName">CSV出力ファイル名</param>
        /// <param name="csvData">CSV文字列</param>
        private void CreateCsvFile(string csvFileName, string csvData)
        {
            // Writes one CSV, replacing any existing file, in csvEncoding; an encoding with a
            // preamble writes its BOM first. Failures are logged and turned into isException =
            // true instead of being thrown.
            try
            {
                StreamWriter writer = null;

                writer = new StreamWriter(csvFileName, false, csvEncoding);

                writer.Write(csvData);

                //ファイル保存
                writer.Close();
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistRemorteAccessor::CreateCsvFile() error exception=<{0}>", ex.Message);
                // The flag stays set until the next download run resets it, so one failed file
                // stops the current run.
                isException = true;
            }
        }
        #endregion

        #region 履歴データ値集計

        /// <summary>
        /// 履歴データの値集計開始
        /// </summary>
        public override ArrayList SearchHistValueSummary(SearchCondition cond)
        {
            // Starts a value summary search with the same structure as SearchHistSummary, but no
            // new cancel form or message is set here. It returns null when run asynchronously and
            // valueSummaryList when run on the calling thread.
            IsCancel = false;
            searchResult = RESULT_ENUM.RUN;
            searchCond = cond;

            if (GetHasEndCallbackMethod())
            {
                // 非同期で照会し、コールバックで処理する
                Thread thread = new Thread(new ThreadStart(DoSearchValueSummary));
                thread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                thread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
                thread.Start();

                // 照会中画面の位置
                SetCancelFormWindowPosition();

                // 照会中画面の表示
                ShowCancelForm();

                // 照会中画面の更新スレット作成と開始
                Thread watchThread = new Thread(new ThreadStart(DoWatchValueSummary));
                watchThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                watchThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
                watchThread.Start();
            }
            else
            {
                // 同期で照会し、結果を返す
                DoSearchValueSummary();
                return valueSummaryList;
            }
            return null;
        }


        /// <summary>
        /// 履歴データの値集計結果取得
        /// </summary>
        private void DoSearchValueSummary()
        {
            // サーバの上限値超え判定初期化
            HasBeenOverHistSummaryCountLimit = false;

            TalsaroCommand talsaroCommand = new TalsaroCommand();
            talsaroCommand.HostName = hostName;

            try
            {
                // The request is built from searchCond by its HistValueSearchRequest method and
                // sent as a blocking call, while the watcher polls progress.
                HistValueSearchRequest request = searchCond.HistValueSearchRequest();
                HistValueSearchResponse response = (HistValueSearchResponse)talsaroCommand.HistValueSearch(request);

                try
                {
                    searchAutoEvent.WaitOne();

                    // 中止は監視スレッドが通知済み
                    if (SearchResult == RESULT_ENUM.CANCEL)
                    {
                        return;
                    }

                    // リモート側での照会処理終了通知
                    searchResult = RESULT_ENUM.STOP;

                    // 照会結果格納ArrayList作成
                    valueSummaryList = new ArrayList();

                    if (response.Status == TalsaroRespons.OK)
                    {
                        foreach (HistoryValueSummaryData data in response.HistValueSearchResultList)
                        {
                            // Each wire record becomes a HistoricalValueSummary in the server's
                            // order; valueSummaryList is recreated just before, so a failed search
                            // leaves it empty.
                            valueSummaryList.Add(Talsaro.App.HistManager.HistoricalValueSummary.Parse(data));
                        }

                        OnSearchEnd(RESULT_ENUM.OK);
                    }
                    else
                    {
                        if (Talsaro.App.EvreRel.ResponseStatCode.CommandStatusCode.SEARCH_HIST_SUMMARY_COUNT_OVER_LIMIT == response.Status)
                        {
                            // サーバの履歴件数上限超え判定
                            HasBeenOverHistSummaryCountLimit = true;
                            LogWriter.Warn("HistRemorteAccessor::DoSearchValueSummary() error reason=SEARCH_HIST_SUMMARY_COUNT_OVER_LIMIT");
                        }
                        else
                        {
                            // Socketクローズなどへの対応
                            SocketException socketException = new SocketException();
                            // Statuses other than the count limit pass a new SocketException to
                            // onExceptionCallback before NG is reported, unlike
                            // DoSearchHistSummary, which only logs them.
                            if (null != onExceptionCallback)
                            {
                                onExceptionCallback(socketException);
                            }
                        }

                        LogWriter.Error("HistRemoteAccessor::DoSearchValueSummary() error status=<{0}>",
                            response.Status);

                        OnSearchEnd(RESULT_ENUM.NG);
                    }
                }
                finally
                {
                    searchAutoEvent.Set();
                }
            }
            catch (Exception ex)
            {
                OnSearchEnd(RESULT_ENUM.NG);

                if (null != onExceptionCallback)
                {
                    this.onExceptionCallback(ex);
                }

                LogWriter.Error("HistRemoteAccessor::DoSearchValueSummary() error exception=<{0}>", ex.Message);
            }
        }


        /// <summary>
        /// 履歴データの値集計進捗状況取得
        /// </summary>
        private void DoWatchValueSummary()
        {
            // Watcher for value summary searches. It follows the same stop-or-poll loop as
            // DoWatchHistSummary, with the value search stop and progress requests and
            // SummaryCount and SummaryPos as the bar's range and position.
            TalsaroCommand talsaroCommand = new TalsaroCommand();
            talsaroCommand.HostName = hostName;

            try
            {
                while (true)
                {
                    Thread.Sleep(CsHistManager.Properties.Settings.Default.WatchWaitTime);
                    if (SearchResult != RESULT_ENUM.RUN)
                    {
                        break;
                    }

                    if (IsCancel)
                    {
                        // 照会中止
                        HistValueSearchStopRequest request = new HistValueSearchStopRequest();
                        HistValueSearchResponse response = (HistValueSearchResponse)talsaroCommand.HistValueSearchStop(request);
                        if (response.Status == TalsaroRespons.ERROR_TARGET_DATA_NOT_FOUND_ERR)
                        {
                            // サーバの照会処理が終了済み
                            break;
                        }

                        try
                        {
                            searchAutoEvent.WaitOne();

                            OnSearchEnd(RESULT_ENUM.CANCEL);
                        }
                        finally
                        {
                            searchAutoEvent.Set();
                        }

                        continue;
                    }

                    // 照会進捗状況取得
                    HistValueSearchProgressRequest progressRequest = new HistValueSearchProgressRequest();
                    HistValueSearchProgressResponse progressResponse = (HistValueSearchProgressResponse)talsaroCommand.HistValueSearchProgress(progressRequest);
                    if (progressResponse.Status == TalsaroRespons.ERROR_TARGET_DATA_NOT_FOUND_ERR)
                    {
                        // サーバの照会処理が終了済み
                        break;
                    }
                    if (progressResponse.Status == TalsaroRespons.OK)
                    {
                        try
                        {
                            searchAutoEvent.WaitOne();
                            SetCancelFormStatus(0, progressResponse.SummaryCount, progressResponse.SummaryPos);
                        }
                        finally
                        {
                            searchAutoEvent.Set();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistRemorteAccessor::DoWatchValueSummary() error exception=<{0}>", ex.Message);
            }
        }

        /// <summary>
        /// 履歴データの値集計結果取得リターン
        /// </summary>
        public override ArrayList GetHistValueSummaryList()
        {
            // Returns the last value summary results; empty after a failed search and unchanged by
            // a search that was cancelled before its answer was processed.
            return valueSummaryList;
        }
        #endregion

        #region 基準設定

        /// <summary>
        /// Asks the server whether view settings exist for projectId; only the project id is sent.
        /// The result is the response's CheckResult, whatever the status, and false when the
        /// request throws.
        /// </summary>
        public override bool CheckViewSetting(int projectId, string projectNo, string jobId, string destination)
        {
            bool result = false;

            TalsaroCommand talsaroCommand = new TalsaroCommand();

            talsaroCommand.HostName = hostName;

            try
            {
                CheckViewSettingRequest request = new CheckViewSettingRequest();
                request.ProjectId = projectId;

                CheckViewSettingResponse response = (CheckViewSettingResponse)talsaroCommand.CheckViewSetting(request);
                // CheckResult is taken without looking at Status.
                result = response.CheckResult;
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistRemoteAccessor::CheckViewSetting() error exception=<{0}>", ex.Message);
            }


            return result;
        }

        /// <summary>
        /// Lists view-setting files for the given project and group filters. The all flags tell the
        /// server to ignore the matching id, and the group name is sent as well. Each result is
        /// copied into a ViewSettingList; on an exception the entries already copied are returned.
        /// </summary>
        public override ArrayList GetViewSettingList(bool projectAll, int projectId, bool groupAll, int groupId, string groupName, string projectNo, string jobId, string destination)
        {
            ArrayList list = new ArrayList();

            TalsaroCommand talsaroCommand = new TalsaroCommand();

            talsaroCommand.HostName = hostName;

            try
            {
                GetViewSettingListRequest request = new GetViewSettingListRequest();
                request.IsProjectAll = projectAll;
                request.ProjectId = projectId;
                request.IsGroupAll = groupAll;
                request.GroupId = groupId;
                request.GroupName = groupName;

                GetViewSettingListResponse response = (GetViewSettingListResponse)talsaroCommand.GetViewSettingList(request);

                // Only project name, group name, file path and GMT file time are copied from each
                // result row.
                for (int i = 0; i < response.ViewSettingResultList.Count; i++)
                {
                    ViewSettingList viewList = new ViewSettingList();
                    viewList.projectName = response.ViewSettingResultList[i].ProjectName;
                    viewList.groupName = response.ViewSettingResultList[i].GroupName;
                    viewList.filePath = response.ViewSettingResultList[i].FilePath;
                    viewList.fileTimeGMT = response.ViewSettingResultList[i].FileTimeGMT;
                    list.Add(viewList);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistRemoteAccessor::GetViewSettingList() error exception=<{0}>", ex.Message);
            }
            // Never null: a failed request returns an empty list, so callers cannot tell a failure
            // from no matches.
            return list;
        }

        /// <summary>
        /// Asks the server whether a view-setting file exists at filePath; false on any exception.
        /// </summary>
        public override bool CheckViewSettingFile(string filePath)
        {
            bool result = false;

            TalsaroCommand talsaroCommand = new TalsaroCommand();

            talsaroCommand.HostName = hostName;

            try
            {
                CheckViewSettingFileRequest request = new CheckViewSettingFileRequest();
                request.FilePath = filePath;
                CheckViewSettingFileResponse response = (CheckViewSettingFileResponse)talsaroCommand.CheckViewSettingFile(request);

                result = response.CheckResult;
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistRemoteAccessor::CheckViewSettingFile() error exception=<{0}>", ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Downloads a view-setting XML file and loads it into xmlDocument. The caller's document
        /// is always replaced by a new one, so on failure it receives an empty or partly loaded
        /// document, not its original.
        /// </summary>
        public override bool ReadViewSetting(string filePath, ref XmlDocument xmlDocument)
        {
            bool result = false;
            // Replacing the ref document before the request means the caller's object is never
            // modified, even when the load succeeds.
            xmlDocument = new XmlDocument();

            TalsaroCommand talsaroCommand = new TalsaroCommand();

            talsaroCommand.HostName = hostName;

            try
            {
                ReadViewSettingRequest request = new ReadViewSettingRequest();
                request.FilePath = filePath;
                ReadViewSettingResponse response = (ReadViewSettingResponse)talsaroCommand.ReadViewSetting(request);

                byte[] readXmlBytes = null;

                // The returned text is encoded as UTF-8 bytes and loaded from a memory stream;
                // text that is not well-formed XML makes Load throw, and the method returns false.
                readXmlBytes = System.Text.Encoding.UTF8.GetBytes(response.ViewSettingString);
                using (MemoryStream memStream = new System.IO.MemoryStream(readXmlBytes))
                {
                    xmlDocument.Load(memStream);
                }
                // Success needs both a load without exceptions and an OK status, so a loaded
                // document can still come back with false.
                result = (response.Status == TalsaroRespons.OK);
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistRemoteAccessor::ReadViewSetting() error exception=<{0}>", ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Asks the server whether the given project may save a view setting at filePath; false on
        /// any exception.
        /// </summary>
        public override bool CanSaveViewSetting(int projectId, string filePath)
        {
            bool result = false;

            TalsaroCommand talsaroCommand = new TalsaroCommand();

            talsaroCommand.HostName = hostName;

            try
            {
                CanSaveViewSettingRequest request = new CanSaveViewSettingRequest();
                request.ProjectId = projectId;
                request.FilePath = filePath;
                CanSaveViewSettingResponse response = (CanSaveViewSettingResponse)talsaroCommand.CanSaveViewSetting(request);

                result = response.CheckResult;
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistRemoteAccessor::CanSaveViewSetting() error exception=<{0}>", ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Asks the server to delete the view-setting file; the response's Result is returned and
        /// false on any exception.
        /// </summary>
        public override bool DeleteViewSetting(string filePath)
        {
            bool result = false;

            TalsaroCommand talsaroCommand = new TalsaroCommand();

            talsaroCommand.HostName = hostName;

            try
            {
                DeleteViewSettingRequest request = new DeleteViewSettingRequest();
                request.FilePath = filePath;
                DeleteViewSettingResponse response = (DeleteViewSettingResponse)talsaroCommand.DeleteViewSetting(request);

                result = response.Result;

            }
            catch (Exception ex)
            {
                LogWriter.Error("HistRemoteAccessor::DeleteViewSetting() error exception=<{0}>", ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Counts view-setting files for a group on the server. A failed request returns 0, the
        /// same as a real count of zero.
        /// </summary>
        public override int CountViewSettingGroup(string filePath, int groupId, string groupName)
        {
            int value = 0;

            TalsaroCommand talsaroCommand = new TalsaroCommand();
            talsaroCommand.HostName = hostName;

            try
            {
                CountViewSettingGroupRequest request = new CountViewSettingGroupRequest();
                request.FilePath = filePath;
                request.GroupId = groupId;
                request.GroupName = groupName;

                CountViewSettingGroupResponse response = (CountViewSettingGroupResponse)talsaroCommand.CountViewSettingGroup(request);
                value = response.FileCount;
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistRemoteAccessor::CountViewSettingGroup() error exception=<{0}>", ex.Message);
            }

            return value;
        }

        /// <summary>
        /// Serializes xmlDocument to a memory stream, turns it into text and back into UTF-8 bytes,
        /// and sends them Base64-encoded with the project id and target path. The server's Result
        /// is returned, and false on any exception.
        /// </summary>
        public override bool SaveViewSetting(int projectId, string filePath, XmlDocument xmlDocument)
        {
            bool value = false;

            TalsaroCommand talsaroCommand = new TalsaroCommand();
            talsaroCommand.HostName = hostName;

            try
            {
                SaveViewSettingRequest request = new SaveViewSettingRequest();
                request.ProjectId = projectId;
                request.FilePath = filePath;

                byte[] xmlBytes = null;

                string xmlText = null;
                string outBase64Text = null;

                using (MemoryStream memStream = new System.IO.MemoryStream())
                {
                    // Saving to a stream writes the document with its own declaration; the bytes
                    // are then read as UTF-8 text before being re-encoded.
                    xmlDocument.Save(memStream);
                    xmlText = System.Text.Encoding.UTF8.GetString(memStream.ToArray(), 0, memStream.ToArray().Length);
                }
                xmlBytes = System.Text.Encoding.UTF8.GetBytes(xmlText);

                try
                {
                    // 配列全体をBase64表記に変換
                    outBase64Text = System.Convert.ToBase64String(xmlBytes);
                }
                catch (Exception ex)
                {
                    LogWriter.Error("HistRemoteAccessor::SaveViewSetting() error exception=<{0}>", ex.Message);
                }
                // If the Base64 conversion failed, the request is still sent with a null payload
                // and the server's answer decides the result.
                request.ViewSettingString = outBase64Text;

                SaveViewSettingResponse response = (SaveViewSettingResponse)talsaroCommand.SaveViewSetting(request);

                value = response.Result;
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistRemoteAccessor::SaveViewSetting() error exception=<{0}>", ex.Message);
            }
            return value;
        }

        /// <summary>
        /// Asks the server to rename a view-setting file; the server's Result is returned, false on
        /// any exception.
        /// </summary>
        public override bool RenameViewSetting(string oldFilePath, string newFilePath)
        {
            bool value = false;

            TalsaroCommand talsaroCommand = new TalsaroCommand();
            talsaroCommand.HostName = hostName;
            try
            {
                RenameViewSettingRequest request = new RenameViewSettingRequest();
                request.OldFilePath = oldFilePath;
                request.NewFilePath = newFilePath;

                RenameViewSettingResponse response = (RenameViewSettingResponse)talsaroCommand.RenameViewSetting(request);
                value = response.Result;

            }
            catch (Exception ex)
            {
                LogWriter.Error("HistRemoteAccessor::RenameViewSetting() error exception=<{0}>", ex.Message);
            }
            return value;
        }

        #endregion


        #region ソフト情報取得

        /// <summary>
        /// Reads the local installation rather than the server: the product id comes from
        /// Define.ProductMode and the version string from the registry. If the registry read
        /// throws, productId has already been set, version is left unchanged and the method returns
        /// false.
        /// </summary>
        public override bool GetServerVersion(ref string version, out int productId)
        {
            productId = 0;
            bool result = false;
            try
            {
                // productId is set to 0 first, so even an exception thrown by the cast still
                // leaves the out value assigned.
                productId = (int)Define.ProductMode;

                RegistryAccessor client = RegistryAccessor.GetInstance();

                RegInfoProduct registry2 = new RegInfoProduct(RegInfoProduct.RegName.VERSION);

                // version is only overwritten when the registry read succeeds.
                version = client.GetStringValue(registry2);

                result = true;
            }

            catch (Exception ex)
            {
                LogWriter.Error("HistFileAccessor::GetServerVersion() catch Exception={0}, StackTrace=<{1}>", ex.Message, ex.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// Asks the server for its product and edition ids. Both out values are copied from the
        /// response whatever its status, and the return value is true only for OK; on an exception
        /// both stay 0.
        /// </summary>
        public override bool GetProductInfo(out int productId, out int editionId)
        {
            productId = 0;
            editionId = 0;
            bool result = false;

            TalsaroCommand talsaroCommand = new TalsaroCommand();
            talsaroCommand.HostName = hostName;

            try
            {
                GetProductInfoRequest request = new GetProductInfoRequest();

                GetProductInfoResponse response = (GetProductInfoResponse)talsaroCommand.GetProductInfo(request);

                productId = response.ProductID;
                editionId = response.EditionID;
                result = (response.Status == TalsaroRespons.OK);
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistRemoteAccessor::GetProductInfo() error exception=<{0}>", ex.Message);
            }

            return result;
        }

        #endregion


        #region ガードバンド設定

        /// <summary>
        /// Lists guard-band files matching the project and group filters, plus the bit and all
        /// flags. The server version is fetched first so both command and request carry the Unicode
        /// flag; each result row becomes a GuardBandList.
        /// </summary>
        public override ArrayList GetGuardBandList(bool allProject, int projectId, bool allGroup, int groupId, bool isBit, bool isAll, string destination)
        {
            ArrayList list = new ArrayList();

            TalsaroCommand talsaroCommand = new TalsaroCommand();

            talsaroCommand.HostName = hostName;

            // Like the other guard-band calls, each call costs an extra round trip for the version
            // before the real request.
            int version = GetServerVersion();

            talsaroCommand.IsUnicode = version;

            try
            {
                GetGuardBandListRequest request = new GetGuardBandListRequest();
                request.IsProjectAll = allProject;
                request.ProjectId = projectId;
                request.IsGroupAll = allGroup;
                request.GroupId = groupId;
                request.IsBit = isBit;
                request.IsAll = isAll;
                request.IsUnicode = version;

                GetGuardBandListResponse response = (GetGuardBandListResponse)talsaroCommand.GetGuardBandList(request);

                for (int i = 0; i < response.GuardBandResultList.Count; i++)
                {
                    GuardBandList guardList = new GuardBandList();
                    GuardBandListData data = response.GuardBandResultList[i];
                    // The graph name is the file name without folder or extension; for example a
                    // path ending in \gb\Line1.xml gives Line1.
                    guardList.GraphName = Path.GetFileNameWithoutExtension(data.FilePath);
                    guardList.ProjectName = data.ProjectName;
                    guardList.GroupName = data.GroupName;
                    guardList.DriverComment = data.DriverComment;
                    // Cycle is stored as text using the thread's current culture.
                    guardList.Cycle = data.Cycle.ToString();
                    guardList.Comment = data.Comment;
                    guardList.FilePath = data.FilePath;
                    list.Add(guardList);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistRemoteAccessor::GetGuardBandList() error exception=<{0}>", ex.Message);
            }

            return list;
        }

        /// <summary>
        /// Asks the server whether a guard-band file exists at filePath, with the Unicode flag from
        /// the server version; false on any exception.
        /// </summary>
        public override bool CheckGuardBandFile(string filePath)
        {
            bool result = false;

            TalsaroCommand talsaroCommand = new TalsaroCommand();

            talsaroCommand.HostName = hostName;

            int version = GetServerVersion();

            talsaroCommand.IsUnicode = version;

            try
            {
                CheckGuardBandFileRequest request = new CheckGuardBandFileRequest();
                request.FilePath = filePath;
                request.IsUnicode = version;

                CheckGuardBandFileResponse response = (CheckGuardBandFileResponse)talsaroCommand.CheckGuardBandFile(request);

                result = response.CheckResult;
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistRemoteAccessor::CheckGuardBandFile() error exception=<{0}>", ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Downloads a guard-band file's XML text into xmlData, with the Unicode flag set from the
        /// server version.
        /// </summary>
        public override bool ReadGuardBand(string filePath, ref string xmlData)
        {
            bool result = false;

            TalsaroCommand talsaroCommand = new TalsaroCommand();

            talsaroCommand.HostName = hostName;

            int version = GetServerVersion();

            talsaroCommand.IsUnicode = version;
            try
            {
                ReadGuardBandRequest request = new ReadGuardBandRequest();
                request.FilePath = filePath;
                request.IsUnicode = version;

                ReadGuardBandResponse response = (ReadGuardBandResponse)talsaroCommand.ReadGuardBand(request);

                // xmlData is overwritten with the response text even when the status is not OK;
                // only the return value tells success.
                xmlData = response.GuardBandString;

                result = (response.Status == TalsaroRespons.OK);
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistRemoteAccessor::ReadGuardBand() error exception=<{0}>", ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Uploads guard-band XML for a project to filePath, with the Unicode flag from the server
        /// version; the server's Result is returned, false on any exception.
        /// </summary>
        public override bool SaveGuardBand(int projectId, string filePath, string xmlData)
        {
            bool result = false;

            TalsaroCommand talsaroCommand = new TalsaroCommand();

            talsaroCommand.HostName = hostName;

            int version = GetServerVersion();

            talsaroCommand.IsUnicode = version;

            try
            {
                SaveGuardBandRequest request = new SaveGuardBandRequest();
                request.ProjectId = projectId;
                request.FilePath = filePath;
                request.IsUnicode = version;

                // The XML text is converted by GuardBandDefine.CompressString using the same
                // version flag sent in the request, so both sides agree on the text encoding.
                var valueBase64Converted = GuardBandDefine.CompressString(xmlData, version);
                request.GuardBandString = valueBase64Converted;

                SaveGuardBandResponse response = (SaveGuardBandResponse)talsaroCommand.SaveGuardBand(request);
                result = response.Result;
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistRemoteAccessor::SaveGuardBand() error exception=<{0}>", ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Asks the server to delete the guard-band file, with the Unicode flag from the server
        /// version; false on any exception.
        /// </summary>
        public override bool DeleteGuardBand(string filePath)
        {
            bool result = false;

            TalsaroCommand talsaroCommand = new TalsaroCommand();

            talsaroCommand.HostName = hostName;

            int version = GetServerVersion();

            talsaroCommand.IsUnicode = version;

            try
            {
                DeleteGuardBandRequest request = new DeleteGuardBandRequest();
                request.FilePath = filePath;
                request.IsUnicode = version;

                DeleteGuardBandResponse response = (DeleteGuardBandResponse)talsaroCommand.DeleteGuardBand(request);
                result = response.Result;
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistRemoteAccessor::DeleteGuardBand() error exception=<{0}>", ex.Message);
            }
            return result;
        }

        #endregion

        #region マルチ編集用

        /// <summary>
        /// Starts a multi-condition search on a worker thread, always asynchronously and without a
        /// watcher, so no progress or stop requests are sent. The cancel form is created, given the
        /// history search message, positioned and shown.
        /// </summary>
        public override void SearchBulkHistAlarm(List<(HistoryAccessor.SEARCH_TYPE, SearchCondition)> conditions)
        {
            IsCancel = false;
            searchResult = RESULT_ENUM.RUN;

            // キャンセルフォームの生成
            CreateCancelForm();

            SetCancelFormMessage(HistMessageUtil.GetResString("HISTMNG_SEARCHING_HISTDATA_MSG"));

            // 非同期で照会し、コールバックで処理する
            Thread thread = new Thread(new ParameterizedThreadStart(DoSearchAllHistAlarm));
            thread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
            thread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
            // The condition list is passed as the thread's start argument instead of through
            // searchCond.
            thread.Start(conditions);

            // 照会中画面の位置
            SetCancelFormWindowPosition();

            // 照会中画面の表示
            ShowCancelForm();
        }

        private void DoSearchAllHistAlarm(object argObject)
        {
            // ParameterizedThreadStart delivers its argument as object, so it is cast back to the
            // list passed by SearchBulkHistAlarm.
            List<(HistoryAccessor.SEARCH_TYPE, SearchCondition)> conditions = (List<(HistoryAccessor.SEARCH_TYPE, SearchCondition)>)argObject;

            // サーバの上限値超え判定初期化
            HasBeenOverHistSummaryCountLimit = false;

            try
            {
                Thread.Sleep(100);
                throw new SocketException();
            }
            catch (Exception ex)
            {
                OnSearchEnd(RESULT_ENUM.NG);
                if (null != onExceptionCallback)
                {
                    this.onExceptionCallback(ex);
                }

                LogWriter.Error("HistRemorteAccessor::DoSearchMultiHistSummary() error exception=<{0}>", ex.Message);
            }
        }
        #endregion

        #region サーババージョン

        /// <summary>
        /// Asks the server for its version and product and returns 1 when Unicode requests may be
        /// used, otherwise 0. A non-OK status or any exception also yields 0.
        /// </summary>
        public int GetServerVersion()
        {
            int version = 0;

            TalsaroCommand talsaroCommand = new TalsaroCommand();

            talsaroCommand.HostName = hostName;

            try
            {
                GetServerVersionRequest request = new GetServerVersionRequest();

                GetServerVersionResponse response = (GetServerVersionResponse)talsaroCommand.GetServerVersion(request);

                if (response.Status == TalsaroRespons.OK)
                {
                    string serverVersion = response.Version;
                    double serverValue = double.MinValue;
                    // Only the part returned by GetVersionUntilSecondPeriod is parsed as a double,
                    // using the calling thread's culture, so worker threads given the UI culture
                    // parse it the same way as the UI thread.
                    serverVersion = RegistryAccessor.GetVersionUntilSecondPeriod(serverVersion);
                    // An empty result skips parsing and an unparsable one is forced back to
                    // double.MinValue; in both cases the comparison below fails and the result
                    // stays 0.
                    if (!string.IsNullOrEmpty(serverVersion)
                        && !double.TryParse(serverVersion, out serverValue))
                    {
                        serverValue = double.MinValue;
                    }

                    // Both conditions must hold: the parsed version at least
                    // Define.UNICODE_SERVER_VERSION and a product code of 5, 6 or 7. For example
                    // product 4 gives 0 at any version, and product 6 gives 1 once the version
                    // reaches the threshold.
                    if (Define.UNICODE_SERVER_VERSION <= serverValue
                        && (5 == response.Product
                            || 6 == response.Product
                            || 7 == response.Product))
                    {
                        version = 1;
                    }
                }
                else
                {
                    LogWriter.Error("HistRemorteAccessor::GetServerVersion() error status=<{0}>", response.Status);

                }
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistRemorteAccessor::GetServerVersion() error exception=<{0}>", ex.Message);
            }

            // Callers copy this value into both the command's and the request's IsUnicode so the
            // two stay consistent for one call.
            return version;
        }
        #endregion

    }
}
