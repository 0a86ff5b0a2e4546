/*
 * Fetches history summaries, value-trend summaries, alarms, long-term plot data and batch CSV
 * files from cloud functions, and keeps each result in a field that the matching Get method
 * returns. InitCloud has to succeed first, because every request copies the storage connection
 * string, container and home from CloudConfig. With an end callback set, a search runs on a worker
 * thread beside a watch thread that polls IsCancel, and both take the static searchAutoEvent
 * before reporting through OnSearchEnd, which hands the cancel form to finishSearchCallback. The
 * scan and find methods are single blocking calls that hide the cancel form and return one summary
 * or null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Talsaro.Utility.Log;
using Talsaro.App.Common;
using Talsaro.App.DaldaVik;
using System.Text;

namespace Talsaro.App.HistManager
{
    /// <summary>
    /// 履歴データ取得処理を行うクラスです。
    /// Azure
    /// </summary>
    public class HistAzureAccessor : HistoryAccessor
    {
        //-------------------
        // type
        //-------------------
        /// <summary>
        /// デリゲート クローズ処理
        /// </summary>
        private delegate void CloseCancelFormCallback();

        /// <summary>
        /// デリゲート
        /// </summary>
        /// <param name="isCancel"></param>
        private delegate void SetIsCancelCallback(bool isCancel);

        //-------------------
        // field
        //-------------------
        private ArrayList summaryList = null;                    //検索中履歴サマリリスト
        /// <summary>
        /// Filled by DoSearchAlarm on the worker thread and read back through GetAlarmList once
        /// finishSearchCallback reports the end. SearchAlarm and DoSearchAlarm each replace it with
        /// a new empty list.
        /// </summary>
        private ArrayList alarmList = null;                      //アラームリスト
        /// <summary>
        /// Null while DoGetLongTermHistData runs, until it has passed its cancel check and the
        /// event wait. After that it holds one GraphPlotInfo per CSV line of the decoded response.
        /// </summary>
        private ArrayList plotList = null;                       //プロットリスト
        /// <summary>
        /// Cloud-side CSV paths returned by DoCreateBatchCsvHist, stored unchanged and handed out
        /// by GetBatchCsvFileList.
        /// </summary>
        private ArrayList csvFilePathList = null;                //CSVファイル一覧
        /// <summary>
        /// Input for DoGetBatchCsvHistData, set by GetBatchCsvHistData before the worker starts.
        /// The ToString() of each entry becomes the CsvFilePath of one request.
        /// </summary>
        private ArrayList readCsvFilePathList = null;            //CSVファイル一覧(読み込み用)
        /// <summary>
        /// Output folder. Each downloaded CSV is written here under the file-name part of its cloud
        /// path.
        /// </summary>
        private string saveCsvFilePath = null;                   //CSV保存先
        /// <summary>
        /// Static, so every instance shares it and result handling is serialized across all
        /// accessors in the process. It starts signaled, so the first WaitOne passes at once and
        /// resets it, and the Set in each finally lets the next waiter through. The watch threads
        /// also take it before reporting CANCEL, so that report waits while a worker holds it.
        /// </summary>
        private static AutoResetEvent searchAutoEvent = new AutoResetEvent(true);   //検索排他用ミューテックス
        /// <summary>
        /// Cleared at the start of DoGetBatchCsvHistData and set by CreateCsvFile when a write
        /// throws. The download loop checks it after each file and stops with NG.
        /// </summary>
        private bool isException = false;                        //処理中例外発生
        /// <summary>
        /// Set by each public search entry before its worker starts. The Create...Request methods
        /// read it on the worker thread.
        /// </summary>
        private SearchCondition searchCond;                      //検索条件

        /// <summary>
        /// Replaced by CreateCancelForm only when an Application is present. The helpers below all
        /// test IsCancelFormEnabled, so without an Application they skip the form.
        /// </summary>
        private CancelForm cancelForm = null;
        /// <summary>
        /// True only when an Application is set. Without one, no form is used and the cancel state
        /// lives only in isCancelFlag.
        /// </summary>
        private bool IsCancelFormEnabled { get { return this.Application != null; } }

        /// <summary>
        /// キャンセルプロパティ
        /// </summary>
        public override bool IsCancel
        {
            get
            {
                // While a live form exists, its IsCancel is the source and is copied into
                // isCancelFlag. Once the form is disposed or absent, the last copied or set value
                // is returned, so a cancel clicked before CloseCancelForm is still seen
                // afterwards.
                if (IsCancelFormEnabled && this.cancelForm != null && !this.cancelForm.IsDisposed)
                {
                    this.isCancelFlag = this.cancelForm.IsCancel;
                }
                return this.isCancelFlag;
            }
            // Goes through SetIsCancel, so a value set from a worker thread reaches the form on
            // the form's own UI thread.
            set { this.SetIsCancel(value); }
        }

        //2016/03/07 R454 アラーム区間チャート表示対応
        private bool chartSupportFlg = false;       //チャート表示対応

        /// <summary>
        /// チャート表示対応
        /// </summary>
        public bool ChartSupportFlg
        {
            // Reflects only the last successful alarm search. A failed or over-limit search leaves
            // the earlier value in place.
            get { return this.chartSupportFlg; }
        }

        /// <summary>
        /// チャート表示対応(アラーム検索の結果)
        /// </summary>
        public override bool GetChartSupportFlg()
        {
            return this.chartSupportFlg;
        }

        //2017/04/06 R644 値別トレンド検索対応
        private ArrayList valueSummaryList = null;   // 検索中履歴値サマリリスト

        /// <summary>
        /// Created in InitCloud once CloudConfig is known and released in Dispose.
        /// </summary>
        private AbsCloudStorageAdapter storageAdapter = null;

        /// <summary>
        /// One client per accessor. DoWatchDurableFunc calls CancelCloudDurableFunc on this same
        /// instance to cancel durable work started through it.
        /// </summary>
        private CloudAPIClient cloud = new CloudAPIClient();

        /// <summary>
        ///  コンストラクタ
        /// </summary>
        public HistAzureAccessor() { }

        /// <summary>
        /// リクエスト商よ情報初期化
        /// </summary>
        /// <param name="talsaroHome"></param>
        public bool InitCloud(string talsaroHome)
        {
            // Returns true only when a CloudConfig is available and the storage adapter's
            // InitAdpter returned true. Otherwise it returns false.
            var ret = false;
            // Mirnadaコードによる連携データ送受信 
            if ("azure" == this.projectConfig.TargetCloud && !string.IsNullOrEmpty(this.projectConfig.AzureDeviceConnetSetting))
            {
                // Because the test is <=, it makes CloudConfigRetryCnt + 1 attempts: with a count
                // of 3 that is up to 4 tries. Each attempt builds and disposes its own device
                // adapter.
                for (int i =0; i <= CloudDefine.CloudConfigRetryCnt; i++)
                {
                    using (var device = IoTDeviceAdpterFactory.CreateInstance(CloudDefine.EnumAdpterType.Azure))
                    {
                        if (device.InitAdpter(this.projectConfig.AzureDeviceConnetSetting))
                        {
                            // The break skips the sleep, so the wait below only follows a failed
                            // attempt, including the last one.
                            this.CloudConfig = device.GetCloudConfig();

                            break;
                        }
                    }
                    System.Threading.Thread.Sleep(CloudDefine.CloudConfigRetryInterval);
                }
            }
            // Checked outside the loop, so a CloudConfig set earlier is still used when the target
            // is not azure or when every attempt failed.
            if (this.CloudConfig != null)
            {
                // Stored on the config so every request built later can send it as
                // AzureTalsaroHome.
                this.CloudConfig.TalsaroHome = talsaroHome;
                this.storageAdapter = CloudStorageAdpterFactory.CreateInstance(CloudDefine.EnumAdpterType.Azure);
                // The adapter is created and initialised from the connection string and container
                // name that the device adapter returned.
                ret = this.storageAdapter.InitAdpter(this.CloudConfig.StorageConnectString, this.CloudConfig.StorageContainerName);
            }
            return ret;
        }

        #region 履歴検索
        /// <summary>
        /// 表示対象期間指定の履歴データ検索
        /// </summary>
        /// <param name="cond"></param>
        /// <returns></returns>
        public override ArrayList SearchHistSummary(SearchCondition cond)
        {
            // Clears the cancel state before the form exists. CreateCancelForm then resets
            // isCancelFlag again for the new form.
            this.IsCancel = false;
            this.searchResult = RESULT_ENUM.RUN;
            this.searchCond = cond;
            this.CreateCancelForm();
            this.SetCancelFormMessage(HistMessageUtil.GetResString("HISTMNG_SEARCHING_HISTDATA_MSG"));

            // With an end callback the search is asynchronous: this returns null at once, and the
            // caller reads GetHistSummaryList when finishSearchCallback fires. Without one, it
            // blocks and returns the list directly.
            if (this.GetHasEndCallbackMethod())
            {
                Thread thread = new Thread(new ThreadStart(this.DoSearchHistSummary));
                // Both threads copy the caller's culture, so resource strings and date formatting
                // on them match the calling thread.
                thread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                thread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
                thread.Start();

                // The form is positioned and shown on the calling thread while the worker already
                // runs. The watch thread started next polls IsCancel against this form.
                this.SetCancelFormWindowPosition();
                this.ShowCancelForm();

                Thread watchThread = new Thread(new ThreadStart(this.DoWatchHistSummary));
                watchThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                watchThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
                watchThread.Start();
            }
            else
            {
                // Synchronous path. A failed status still returns the list, which is then empty,
                // so the outcome shows only through OnSearchEnd and the limit flag.
                this.DoSearchHistSummary();

                return this.summaryList;
            }

            return null;
        }

        /// <summary>
        /// 全て取得した履歴サマリリストを返します。
        /// </summary>
        /// <returns></returns>
        public override ArrayList GetHistSummaryList()
        {
            // Holds the result of the last summary search, or an empty list after any scan or find
            // call, since those also reset summaryList.
            return this.summaryList;
        }

        /// <summary>
        /// 履歴の取得処理本体
        /// </summary>
        private void DoSearchHistSummary()
        {
            // Reset before the call, so an earlier over-limit result does not carry over into this
            // search.
            HasBeenOverHistSummaryCountLimit = false;
            this.summaryList = new ArrayList();
            HistSearchRequest request = this.CreateHistSearchRequest();
            // The cloud call blocks this worker until it returns. It runs before searchAutoEvent
            // is taken, so only the handling of the response is serialized.
            var response = cloud.CallCloudDurableFunc<HistSearchResponse>(this.CloudConfig.HistSearchUrl, request);
            try
            {
                //---------------------------------------------------------
                //多重起動で同じパスに結果ファイルが作成されると
                //データが取得できないのでシングルスレッド実行
                //---------------------------------------------------------
                searchAutoEvent.WaitOne();

                // Moves searchResult off RUN before the cancel check, so the state no longer reads
                // as running whether the worker reports or returns early.
                this.searchResult = RESULT_ENUM.STOP;

                //検索中止
                if (this.IsCancel) { return; }

                // A cancelled search has already returned without calling OnSearchEnd, because the
                // watch thread reports CANCEL itself. Status 0 is success, and each item is parsed
                // into a HistoricalSummary.
                if (response != null && response.Status == 0)
                {
                    foreach (var item in response.SummaryList)
                    {
                        this.summaryList.Add(HistoricalSummary.Parse(item));
                    }
                    this.OnSearchEnd(RESULT_ENUM.OK);
                }
                else if (response != null && 35 == response.Status)
                {
                    // Status 35 is handled as the summary-count limit. It raises
                    // HasBeenOverHistSummaryCountLimit and ends NG without calling the exception
                    // callback.
                    HasBeenOverHistSummaryCountLimit = true;
                    LogWriter.Warn("HistCloudAccessor::DoSearchHistSummary() error reason=SEARCH_HIST_SUMMARY_COUNT_OVER_LIMIT");
                    this.OnSearchEnd(RESULT_ENUM.NG);
                }
                else
                {
                    // Any other outcome goes to onExceptionCallback. A null response is reported
                    // with COMMUNICATION_CONNECT_ERR; otherwise the returned status is used.
                    CloudStatusErrorException cloudStatus = response == null
                        ? new CloudStatusErrorException(CloudAPIClient.COMMUNICATION_CONNECT_ERR, "HistSearch")
                        : new CloudStatusErrorException(response.Status, "HistSearch");
                    if (this.onExceptionCallback != null)
                    {
                        this.onExceptionCallback(cloudStatus);
                    }
                    LogWriter.Error("HistCloudAccessor::DoSearchHistSummary() error status=<{0}>", response?.Status);
                    this.OnSearchEnd(RESULT_ENUM.NG);
                }
            }
            finally
            {
                // Released in finally, so the early cancel return and any exception still free the
                // event for the next search.
                searchAutoEvent.Set();
            }
        }

        /// <summary>
        /// HISTサーチリクエストモデルの作成
        /// </summary>
        /// <returns></returns>
        private HistSearchRequest CreateHistSearchRequest()
        {
            // Both local times pass through ToUniversalTime. With a +9 hour offset, a local 10:00
            // is sent as 01:00 UTC in the fields named ...Local. A null lot number or lot type is
            // sent as an empty string.
            HistSearchRequest request = new HistSearchRequest
            {
                AzureStrageConnectString = this.CloudConfig.StorageConnectString,
                AzureStrageContainerName = this.CloudConfig.StorageContainerName,
                AzureTalsaroHome = this.CloudConfig.TalsaroHome,

                ProjectId = searchCond.projectId,
                ServerId = searchCond.serverId,
                DriverId = searchCond.driverId,
                GroupId = searchCond.groupId,

                LotNumber = searchCond.lotNumber != null ? searchCond.lotNumber : string.Empty,
                LotType = searchCond.lotType != null ? searchCond.lotType : string.Empty,
                IsAllPeriod = searchCond.isAllPeriod,
                SearchBeginTimeLocal = searchCond.searchBeginTimeLocal.ToUniversalTime(),
                SearchEndTimeLocal = searchCond.searchEndTimeLocal.ToUniversalTime(),

                IsHitSavingData = searchCond.isHitSavingData,
                ConfigId = searchCond.configId,
            };

            return request;
        }

        /// <summary>
        /// 取得作業中止監視処理本体
        /// </summary>
        private void DoWatchHistSummary()
        {
            // Exceptions from the polling loop are logged here and end only this watch thread. The
            // worker keeps running.
            try
            {
                this.DoWatchDurableFunc();
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistCloudAccessor::DoWatchHistSummary() error exception=<{0}>", ex.Message);
            }
        }
        #endregion
        #region 値別トレンド検索
        /// <summary>
        /// 値別トレンド検索
        /// </summary>
        /// <param name="cond">値別トレンド検索条件</param>
        /// <returns>値別トレンド検索結果</returns>
        public override ArrayList SearchHistValueSummary(SearchCondition cond)
        {
            // Unlike SearchHistSummary, no new cancel form is created and no message is set.
            // Positioning and showing act on whatever form CreateCancelForm made last, or on none
            // without an Application.
            this.IsCancel = false;
            this.searchResult = RESULT_ENUM.RUN;
            this.searchCond = cond;

            // 非同期
            if (this.GetHasEndCallbackMethod())
            {
                // Same asynchronous pattern as SearchHistSummary. Results are read with
                // GetHistValueSummaryList after the end callback.
                Thread thread = new Thread(new ThreadStart(this.DoSearchValueSummary));
                thread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                thread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
                thread.Start();

                this.SetCancelFormWindowPosition();
                this.ShowCancelForm();

                // 監視スレッド 
                Thread watchThread = new Thread(new ThreadStart(this.DoWatchValueSummary));
                watchThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                watchThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
                watchThread.Start();
            }
            else
            {
                this.DoSearchValueSummary();

                // Synchronous path. Returns the value list, which is empty after a failed status.
                return this.valueSummaryList;
            }

            return null;
        }

        /// <summary>
        /// 全て取得した履歴サマリリストを返します。
        /// </summary>
        /// <returns>値別トレンド検索結果一覧</returns>
        public override ArrayList GetHistValueSummaryList()
        {
            // Null until the first value search has run.
            return this.valueSummaryList;
        }

        /// <summary>
        /// 値別トレンドの取得処理本体
        /// </summary>
        private void DoSearchValueSummary()
        {
            // Shares HasBeenOverHistSummaryCountLimit with the summary search, so the same flag
            // reports the limit for both.
            HasBeenOverHistSummaryCountLimit = false;
            this.valueSummaryList = new ArrayList();

            // 検索リクエストの作成
            HistValueSearchRequest request = this.CreateHistValueSearchRequest();

            // 結果受け取り箱
            var response = cloud.CallCloudDurableFunc<HistValueSearchResponse>(this.CloudConfig.HistValueSearchUrl, request);
            RESULT_ENUM result = RESULT_ENUM.OK;

            try
            {
                //---------------------------------------------------------
                //多重起動で同じパスに結果ファイルが作成されると
                //データが取得できないのでシングルスレッド実行
                //---------------------------------------------------------
                searchAutoEvent.WaitOne();

                this.searchResult = RESULT_ENUM.STOP;

                //検索中止
                if (this.IsCancel) { return; }

                // Success is compared with TalsaroRespons.OK here, and each item becomes a
                // HistoricalValueSummary. Status 35 below is again treated as the count limit.
                if (response != null && response.Status == TalsaroRespons.OK)
                {
                    foreach (var item in response.SummaryList)
                    {
                        this.valueSummaryList.Add(HistoricalValueSummary.Parse(item));
                    }
                    this.OnSearchEnd(RESULT_ENUM.OK);
                }
                else if (response != null && 35 == response.Status)
                {
                    HasBeenOverHistSummaryCountLimit = true;
                    LogWriter.Warn("HistCloudAccessor::DoSearchValueSummary() error reason=SEARCH_HIST_SUMMARY_COUNT_OVER_LIMIT");
                    this.OnSearchEnd(RESULT_ENUM.NG);
                }
                else
                {
                    CloudStatusErrorException cloudStatus = response == null
                        ? new CloudStatusErrorException(CloudAPIClient.COMMUNICATION_CONNECT_ERR, "HistValueSearch")
                        : new CloudStatusErrorException(response.Status, "HistValueSearch");
                    if (this.onExceptionCallback != null)
                    {
                        this.onExceptionCallback(cloudStatus);
                    }
                    LogWriter.Error("HistCloudAccessor::DoSearchValueSummary() error status=<{0}>", response?.Status);
                    this.OnSearchEnd(RESULT_ENUM.NG);
                }
            }
            finally
            {
                searchAutoEvent.Set();
            }
        }

        /// <summary>
        /// 値別トレンドのリクエストの作成
        /// </summary>
        /// <returns>値別トレンドのリクエスト</returns>
        private HistValueSearchRequest CreateHistValueSearchRequest()
        {
            // Builds the same fields as CreateHistSearchRequest, plus the change-point flag,
            // compare type and value list, which pass through as given.
            HistValueSearchRequest request = new HistValueSearchRequest
            {
                AzureStrageConnectString = this.CloudConfig.StorageConnectString,
                AzureStrageContainerName = this.CloudConfig.StorageContainerName,
                AzureTalsaroHome = this.CloudConfig.TalsaroHome,

                ProjectId = searchCond.projectId,
                ServerId = searchCond.serverId,
                DriverId = searchCond.driverId,
                GroupId = searchCond.groupId,

                LotNumber = searchCond.lotNumber != null ? searchCond.lotNumber : string.Empty,
                LotType = searchCond.lotType != null ? searchCond.lotType : string.Empty,
                IsAllPeriod = searchCond.isAllPeriod,
                SearchBeginTimeLocal = searchCond.searchBeginTimeLocal.ToUniversalTime(),
                SearchEndTimeLocal = searchCond.searchEndTimeLocal.ToUniversalTime(),

                IsHitSavingData = searchCond.isHitSavingData,
                ConfigId = searchCond.configId,
                ChangePointSearch = searchCond.changePointSearch,
                CompareType = searchCond.compareType,
                ValueSearchList = searchCond.valueSearchList,
            };

            return request;
        }

        /// <summary>
        /// 値別トレンド取得作業中止監視処理本体
        /// </summary>
        private void DoWatchValueSummary()
        {
            try
            {
                // Uses the same durable-function watch as the summary search, so a cancel also
                // asks the cloud client to stop.
                this.DoWatchDurableFunc();
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistCloudAccessor::DoWatchValueSummary() error exception=<{0}>", ex.Message);
            }
        }
        #endregion

        #region データ取得
        /// <summary>
        /// 過渡状態データの取得
        /// </summary>
        /// <param name="summary">履歴保存情報</param>
        /// <returns>指定した時間範囲の履歴データのリスト</returns>
        public override ArrayList GetHistDataList(HistoricalSummary summary)
        {
            // Synchronous: one plain cloud call, then the base64 payload is inflated and parsed by
            // ReadHistDataList against the given summary.
            ArrayList rList = null;
            try
            {
                // Only the storage fields and the summary's save file path are sent.
                GetHistDataRequest request = new GetHistDataRequest
                {
                    AzureStrageConnectString = this.CloudConfig.StorageConnectString,
                    AzureStrageContainerName = this.CloudConfig.StorageContainerName,
                    AzureTalsaroHome = this.CloudConfig.TalsaroHome,
                    SaveFilePath = summary.saveFilePath,
                };

                // Any failure from here on lands in the catch below, including a null response
                // whose SaveDataString is read.
                var response = cloud.CallCloudFunc<GetHistDataResponse>(this.CloudConfig.GetHistDataUrl, request);

                using (MemoryStream mstr = this.GetStreamFromBase64Str(response.SaveDataString))
                {
                    try
                    {
                        rList = this.ReadHistDataList(mstr, summary);
                    }
                    finally
                    {
                        mstr.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the result is null. For a long-display-period summary that null is
                // returned as no data; for any other summary the exception is rethrown to the
                // caller.
                LogWriter.Error("HistCloudAccessor::GetHistDataList() exception=<{0}>", ex.Message);
                rList = null;
                //2015/03/05 R311 ファイルが存在しない場合に「データなし」への
                if (!summary.isLongDisplayPeriod)
                {
                    throw;
                }
            }
            return rList;
        }
        #endregion

        #region アラーム検索
        /// <summary>
        /// 対象期間指定の検索
        /// </summary>
        /// <param name="cond">検索条件</param>
        public override void SearchAlarm(SearchCondition cond)
        {
            // Always asynchronous: unlike the other searches it does not check for an end callback
            // and returns nothing, so results come only through GetAlarmList.
            this.IsCancel = false;
            this.searchResult = RESULT_ENUM.RUN;
            this.searchCond = cond;

            //キャンセルフォーム作成
            this.CreateCancelForm();
            this.SetCancelFormMessage(HistMessageUtil.GetResString("HISTMNG_SEARCHING_ALARMDATA_MSG"));

            //キャンセルフォームウインドウを良い位置へ移動
            this.SetCancelFormWindowPosition();

            // Cleared here, so GetAlarmList returns an empty list, not the previous result, while
            // the worker runs.
            this.alarmList = new ArrayList();

            Thread thread = new Thread(new ThreadStart(this.DoSearchAlarm));
            thread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
            thread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
            thread.Start();

            Thread watchThread = new Thread(new ThreadStart(this.DoWatchAlarm));
            watchThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
            watchThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
            watchThread.Start();

            // The form is shown only after both threads have started. SetCancelFormWindowPosition
            // ran earlier, while the form was still hidden.
            this.ShowCancelForm();
        }

        /// <summary>
        /// 全て取得したアラームリストを返します。
        /// </summary>
        /// <returns></returns>
        public override ArrayList GetAlarmList()
        {
            return this.alarmList;
        }

        /// <summary>
        /// アラームリスト検索処理の本体
        /// </summary>
        private void DoSearchAlarm()
        {
            // Resets HasBeenOverAlarmCountLimit, the alarm counterpart of the summary limit flag.
            HasBeenOverAlarmCountLimit = false;
            this.alarmList = new ArrayList();
            AlarmSearchRequest request = this.CreateAlarmSearchRequest();
            var response = cloud.CallCloudDurableFunc<AlarmSearchResponse>(this.CloudConfig.AlarmSearchUrl, request);

            try
            {
                // Taken only after the blocking cloud call returns, as in DoSearchHistSummary.
                searchAutoEvent.WaitOne();

                this.searchResult = RESULT_ENUM.STOP;

                //検索中止
                if (this.IsCancel) { return; }

                if (response != null && response.Status == 0)
                { 
                    foreach (var item in response.AlarmSearchResultList)
                    {
                        // DateTime.MinValue marks a time that is not set, so no local string is
                        // made for it. For example, a RecoverTimeGMT of MinValue leaves
                        // RecoverTimeLocalStr as the response gave it.
                        if (item.DetectTimeGMT != DateTime.MinValue)
                        {
                            item.DetectTimeLocalStr = DateUtil.MakeLocalTimeString(item.DetectTimeGMT);
                        }
                        if (item.CheckTimeGMT != DateTime.MinValue)
                        {
                            item.CheckTimeLocalStr = DateUtil.MakeLocalTimeString(item.CheckTimeGMT);
                        }
                        if (item.RecoverTimeGMT != DateTime.MinValue)
                        {
                            item.RecoverTimeLocalStr = DateUtil.MakeLocalTimeString(item.RecoverTimeGMT);
                        }

                        // The response items themselves are stored, with their local-time strings
                        // filled in.
                        this.alarmList.Add(item);
                    }

                    //2016/03/07 R454 アラーム区間チャート表示対応
                    this.chartSupportFlg = response.ChartSupport;

                    // chartSupportFlg was set just before, so GetChartSupportFlg is already
                    // current when the end callback runs.
                    this.OnSearchEnd(RESULT_ENUM.OK);
                }
                else if (response != null && 32 == response.Status)
                {
                    // Alarms use status 32 for their count limit, not 35.
                    HasBeenOverAlarmCountLimit = true;
                    LogWriter.Warn("HistCloudAccessor::DoSearchAlarm() error reason=SEARCH_ALARM_COUNT_OVER_LIMIT");
                    this.OnSearchEnd(RESULT_ENUM.NG);
                }
                else
                {
                    CloudStatusErrorException cloudStatus = response == null
                        ? new CloudStatusErrorException(CloudAPIClient.COMMUNICATION_CONNECT_ERR, "AlarmSearch")
                        : new CloudStatusErrorException(response.Status, "AlarmSearch");
                    if (this.onExceptionCallback != null)
                    {
                        this.onExceptionCallback(cloudStatus);
                    }
                    LogWriter.Error("HistCloudAccessor::DoSearchAlarm() error status=<{0}>", response?.Status);
                    this.OnSearchEnd(RESULT_ENUM.NG);
                }
            }
            finally
            {
                searchAutoEvent.Set();
            }
        }

        /// <summary>
        /// アラームサーチリクエストモデルを生成します
        /// </summary>
        /// <returns></returns>
        private AlarmSearchRequest CreateAlarmSearchRequest()
        {
            // Unlike the history requests, no lot fields are sent. Message, count, the over-limit
            // switch and search kind come from the condition.
            AlarmSearchRequest request = new AlarmSearchRequest
            {
                AzureStrageConnectString = this.CloudConfig.StorageConnectString,
                AzureStrageContainerName = this.CloudConfig.StorageContainerName,
                AzureTalsaroHome = this.CloudConfig.TalsaroHome,

                ProjectId = searchCond.projectId,
                ServerId = searchCond.serverId,
                DriverId = searchCond.driverId,
                GroupId = searchCond.groupId,
                IsAllPeriod = searchCond.isAllPeriod,
                SearchBeginTimeLocal = searchCond.searchBeginTimeLocal.ToUniversalTime(),
                SearchEndTimeLocal = searchCond.searchEndTimeLocal.ToUniversalTime(),

                AlarmMessage = searchCond.alarmMessage,
                AlarmCount = searchCond.alarmCount,
                RaisesErrorWhenOver = searchCond.raisesErrorWhenOverAlarmCount,
                SearchKind = searchCond.searchKind,
            };

            return request;
        }

        /// <summary>
        /// 検索中止処理本体
        /// </summary>
        private void DoWatchAlarm()
        {
            try
            {
                // Same durable-function watch as the history searches.
                this.DoWatchDurableFunc();
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistCloudAccessor::DoWatchAlarm() error exception=<{0}>", ex.Message);
            }
        }

        #endregion
        // REn-30: start
        #region 履歴スキャン
        /// <summary>
        /// HISTスキャン処理本体
        /// </summary>
        /// <param name="current">検索中のサマリ</param>
        /// <param name="isNext">次データかどうか</param>
        /// <returns></returns>
        public override HistoricalSummary GetNextDataSummary(HistoricalSummary currentSummary, bool isNext)
        {
            // The status from GetSummaryNextData is dropped. Callers get a summary or null, so a
            // non-OK status looks the same as having no neighbouring data.
            HistoricalSummary result = null;
            this.GetSummaryNextData(currentSummary, isNext, ref result);
            return result;
        }
        public override bool IsExistNextData(HistoricalSummary currentSummary, bool isNext)
        {
            // Each check makes a full cloud round trip through GetNextDataSummary. Calling this
            // and then GetNextDataSummary sends the request twice.
            return this.GetNextDataSummary(currentSummary, isNext) != null;
        }
        /// <summary>
        /// HISTスキャン処理本体
        /// </summary>
        /// <param name="current">検索中のサマリ</param>
        /// <param name="isNext">次データかどうか</param>
        /// <returns></returns>
        private int GetSummaryNextData(HistoricalSummary current, bool isNext, ref HistoricalSummary summary)
        {
            // Returns OK, with summary still null, when the service answers
            // ERROR_TARGET_DATA_NOT_FOUND_ERR, so reaching the end of the data is not logged as an
            // error.
            int status = TalsaroRespons.OK;

            try
            {
                // A fresh form is created and hidden at once, so scanning shows no progress
                // window. Creating it also resets isCancelFlag.
                this.CreateCancelForm();

                if (this.IsCancelFormEnabled)
                {
                    this.cancelForm.Hide();
                }

                // Side effect: after any scan, GetHistSummaryList returns an empty list.
                this.summaryList = new ArrayList();

                //------------------------
                //検索条件を作成
                //------------------------
                GetSummaryNextDataRequest request = new GetSummaryNextDataRequest
                {
                    AzureStrageConnectString = this.CloudConfig.StorageConnectString,
                    AzureStrageContainerName = this.CloudConfig.StorageContainerName,
                    AzureTalsaroHome = this.CloudConfig.TalsaroHome,

                    IsNext = isNext,  // 指定した検索対象日時が過去の場合はfalse 指定過去にしない場合にはそもそも呼び出さない
                    ProjectId = current.projectId,
                    ServerId = current.serverId,
                    DriverId = current.driverId,
                    GroupId = current.groupId,
                    HistIndex = current.histIndex,
                    HistoricalId = current.historicalId,
                    HistoricalSubId = current.historicalSubId,
                    SaveFilePath = current.saveFilePath,
                    ConfFileId = current.confFileId,
                };

                // Plain, non-durable call. The response is used without a null check, so a null
                // response throws, and the catch logs and rethrows it.
                var response = cloud.CallCloudFunc<GetSummaryNextDataResponse>(this.CloudConfig.GetSummaryNextDataUrl, request);

                if (response.Status == TalsaroRespons.OK)
                {
                    // Identity and display names are then copied from the current summary, so the
                    // neighbour keeps the caller's project, server, driver and group whatever the
                    // parsed response held.
                    summary = HistoricalSummary.Parse(response);

                    summary.driverId = current.driverId;
                    summary.driverName = current.driverName;
                    summary.groupConfig = current.groupConfig;
                    summary.groupId = current.groupId;
                    summary.groupName = current.groupName;
                    summary.projectId = current.projectId;
                    summary.projectName = current.projectName;
                    summary.serverId = current.serverId;
                    summary.serverName = current.serverName;
                }
                else if (response.Status != TalsaroRespons.ERROR_TARGET_DATA_NOT_FOUND_ERR)
                {
                    // Any other status is logged and returned, with summary left as the caller
                    // passed it.
                    LogWriter.Error("HistCloudAccessor::GetSummaryNextData() error status=<{0}>", response.Status);
                    status = response.Status;
                }
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistCloudAccessor::GetSummaryNextData() exception=<{0}>", ex.Message);
                // summary is cleared before rethrowing, so a caller that catches the exception
                // still sees null.
                summary = null;
                throw;
            }

            return status;
        }

        /// <summary>
        /// 履歴検索
        /// </summary>
        /// <param name="targetGroupConfig">該当グループ</param>
        /// <param name="findDateTimeGMT">該当グループの検出日時</param>
        /// <param name="currentConfId">conf.xmlのID</param>
        /// <param name="isNowSaving">保存中かどうか</param>
        /// <returns>検出日時に一番近い履歴ファイル名</returns>
        public override HistoricalSummary FindHistoricalSummary(
            GroupConfig targetGroupConfig,
            DateTime findDateTimeGMT,
            int currentConfId,
            bool isNowSaving
        )
        {
            // currentConfId and isNowSaving are not used. The lookup asks for the Equals position
            // at findDateTimeGMT.
            HistoricalSummary result = null;
            this.GetSummaryDetectGMT(DetectGMTPositionType.Equals, targetGroupConfig, findDateTimeGMT, ref result);

            return result;
        }

        /// <summary>
        /// 履歴検索
        /// </summary>
        /// <param name="targetGroupConfig">該当グループ</param>
        /// <param name="findDateTimeGMT">該当グループの検出日時</param>
        /// <param name="histRootPath">履歴フォルダパス</param>
        /// <returns>検出日時に一番近い履歴ファイル名</returns>
        public override HistoricalSummary FindHistoricalSummary(
            GroupConfig targetGroupConfig,
            DateTime findDateTimeGMT,
            String histRootPath
        )
        {
            // Passes isNowSaving as true to the overload below, which ignores it along with
            // histRootPath.
            return this.FindHistoricalSummary(targetGroupConfig, findDateTimeGMT, histRootPath, true);
        }

        /// <summary>
        /// 履歴検索
        /// </summary>
        /// <param name="targetGroupConfig">該当グループ</param>
        /// <param name="findDateTimeGMT">該当グループの検出日時</param>
        /// <param name="histRootPath">履歴フォルダパス</param>
        /// <param name="isNowSaving">保存中かどうか</param>
        /// <returns>検出日時に一番近い履歴ファイル名</returns>
        public override HistoricalSummary FindHistoricalSummary(
            GroupConfig targetGroupConfig,
            DateTime findDateTimeGMT,
            String histRootPath,
            bool isNowSaving
        )
        {
            // histRootPath and isNowSaving are not used. The lookup is the same Equals request as
            // in the other overloads.
            HistoricalSummary result = null;
            this.GetSummaryDetectGMT(DetectGMTPositionType.Equals, targetGroupConfig, findDateTimeGMT, ref result);

            return result;
        }

        /// <summary>
        /// 履歴検索
        /// </summary>
        /// <param name="targetGroupConfig">該当グループ</param>
        /// <param name="histRootPath">履歴フォルダパス</param>
        /// <param name="histId">Id</param>
        /// <param name="subId">SubId</param>
        /// <returns>HistIdとHistSubIdに一致する履歴ファイル名</returns>
        public override HistoricalSummary FindHistoricalSummary(
            GroupConfig targetGroupConfig,
            string histRootPath,
            int histId,
            int subId
        )
        {
            HistoricalSummary result = null;

            return result;
        }

        /// <summary>
        /// 検出日時の前の履歴より、一番近い履歴ファイル名を返す
        /// </summary>
        /// <param name="targetGroupConfig">該当グループ</param>
        /// <param name="findDateTimeGMT">該当グループの検出日時</param>
        /// <returns>検出日時に一番近い履歴ファイル名</returns>
        public override HistoricalSummary FindHistoricalPrevSummary(
            GroupConfig targetGroupConfig,
            DateTime findDateTimeGMT
        )
        {
            // Prev asks the service for the nearest history before findDateTimeGMT.
            HistoricalSummary result = null;
            this.GetSummaryDetectGMT(DetectGMTPositionType.Prev, targetGroupConfig, findDateTimeGMT, ref result);

            return result;
        }

        /// <summary>
        /// 検出日時の前の履歴より、一番近い履歴ファイル名を返す
        /// </summary>
        /// <param name="targetGroupConfig">該当グループ</param>
        /// <param name="findDateTimeGMT">該当グループの検出日時</param>
        /// <param name="rootPath">履歴フォルダパス</param>
        /// <returns>検出日時に一番近い履歴ファイル名</returns>
        public override HistoricalSummary FindHistoricalPrevSummary(
            GroupConfig targetGroupConfig,
            DateTime findDateTimeGMT,
            string rootPath
        )
        {
            // rootPath is not used; the cloud lookup needs only the group and the time.
            return this.FindHistoricalPrevSummary(targetGroupConfig, findDateTimeGMT);
        }

        /// <summary>
        /// 検出日時の次の履歴より、一番近い履歴ファイル名を返す
        /// </summary>
        /// <param name="targetGroupConfig">該当グループ</param>
        /// <param name="findDateTimeGMT">該当グループの検出日時</param>
        /// <returns>検出日時に一番近い履歴ファイル名</returns>
        public override HistoricalSummary FindHistoricalNextSummary(
            GroupConfig targetGroupConfig,
            DateTime findDateTimeGMT
        )
        {
            // Next asks the service for the nearest history after findDateTimeGMT.
            HistoricalSummary result = null;
            this.GetSummaryDetectGMT(DetectGMTPositionType.Next, targetGroupConfig, findDateTimeGMT, ref result);

            return result;
        }

        /// <summary>
        /// 検出日時の次の履歴より、一番近い履歴ファイル名を返す
        /// </summary>
        /// <param name="targetGroupConfig">該当グループ</param>
        /// <param name="findDateTimeGMT">該当グループの検出日時</param>
        /// <param name="rootPath">履歴フォルダパス</param>
        /// <returns>検出日時に一番近い履歴ファイル名</returns>
        public override HistoricalSummary FindHistoricalNextSummary(
            GroupConfig targetGroupConfig,
            DateTime findDateTimeGMT,
            String rootPath
        )
        {
            // rootPath is not used, as in the Prev overload.
            return this.FindHistoricalNextSummary(targetGroupConfig, findDateTimeGMT);
        }

        /// <summary>
        /// 指定したDetectGMTに一番近いHist情報を返す
        /// </summary>
        /// <param name="position">カレント/次/前どのHistを取得するか</param>
        /// <param name="targetGroupConfig">該当グループ</param>
        /// <param name="detectTimeGMT">該当グループの検出日時</param>
        /// <returns>検出日時に一番近い履歴ファイル名</returns>
        private int GetSummaryDetectGMT(
            DetectGMTPositionType position,
            GroupConfig targetGroupConfig,
            DateTime detectTimeGMT,
            ref HistoricalSummary summary
        )
        {
            // A non-OK status is logged and returned with summary unchanged, so callers that pass
            // null get null back. Only a missing response or an exception is thrown.
            int status = TalsaroRespons.OK;

            try
            {
                // Resets summaryList as the scan does, then creates a fresh form and hides it.
                this.summaryList = new ArrayList();

                this.CreateCancelForm();

                if (this.IsCancelFormEnabled)
                {
                    this.cancelForm.Hide();
                }

                GetSummaryDetectGMTRequest request = new GetSummaryDetectGMTRequest
                {
                    AzureStrageConnectString = this.CloudConfig.StorageConnectString,
                    AzureStrageContainerName = this.CloudConfig.StorageContainerName,
                    AzureTalsaroHome = this.CloudConfig.TalsaroHome,

                    Pos = position,
                    ProjectId = targetGroupConfig.GetProjectId(),
                    ServerId = targetGroupConfig.GetServerId(),
                    DriverId = targetGroupConfig.GetDriverId(),
                    GroupId = targetGroupConfig.GroupID,
                    DetectTimeGMT = detectTimeGMT,
                };

                var response = cloud.CallCloudFunc<GetSummaryDetectGMTResponse>(this.CloudConfig.GetSummaryDetectGMTUrl, request);

                // A null response is turned into a CloudStatusErrorException with
                // COMMUNICATION_CONNECT_ERR, which the catch below logs and rethrows.
                if (response == null)
                {
                    throw new CloudStatusErrorException(CloudAPIClient.COMMUNICATION_CONNECT_ERR, "GetSummaryDetectGMT");
                }

                status = response.Status;
                if (status == TalsaroRespons.OK)
                {
                    // The names come from targetGroupConfig, and the group config itself is
                    // attached, so the returned summary carries its group.
                    summary = HistoricalSummary.Parse(response as HistSummaryData);
                    summary.projectName = targetGroupConfig.GetProjectName();
                    summary.serverName = targetGroupConfig.GetServerName();
                    summary.driverName = targetGroupConfig.GetDriverName();
                    summary.groupName = targetGroupConfig.GroupName;
                    summary.groupConfig = targetGroupConfig;
                }
                else
                {
                    // 処理続行
                    LogWriter.Error("HistCloudAccessor::GetSummaryDetectGMT() error status=<{0}>", response.Status);
                }
            }
            catch (Exception ex)
            {
                // summary is cleared before rethrowing, as in GetSummaryNextData.
                LogWriter.Error("HistCloudAccessor::GetHistDataList() exception=<{0}>", ex.Message);
                summary = null;
                throw;
            }

            return status;
        }

        /// <summary>
        /// 指定したDetectGMTに一番近いHist情報を返す
        /// </summary>
        /// <param name="targetGroupConfig">該当グループ</param>
        /// <param name="historicalId">HistId</param>
        /// <param name="historicalSubId">subId</param>
        /// <returns>Id、subIdに一致する履歴ファイル名</returns>
        private int GetSummaryAssign(
            GroupConfig targetGroupConfig,
            int historicalId,
            int historicalSubId,
            ref HistoricalSummary summary
        )
        {
            int status = TalsaroRespons.OK;

            try
            {
                this.summaryList = new ArrayList();

                this.CreateCancelForm();

                if (this.IsCancelFormEnabled)
                {
                    this.cancelForm.Hide();
                }

                // This request is filled field by field and carries no storage connection string,
                // container or home, unlike the other cloud requests here.
                GetSummaryAssignRequest request = new GetSummaryAssignRequest();
                request.ProjectId = targetGroupConfig.GetProjectId();
                request.ServerId = targetGroupConfig.GetServerId();
                request.DriverId = targetGroupConfig.GetDriverId();
                request.GroupId = targetGroupConfig.GroupID;
                request.HistoricalId = historicalId;
                request.HistoricalSubId = historicalSubId;

                GetSummaryAssignResponse response = null;

                status = response.Status;
                if (status == TalsaroRespons.OK)
                {
                    summary = HistoricalSummary.Parse(response as HistSummaryData);
                    summary.projectName = targetGroupConfig.GetProjectName();
                    summary.serverName = targetGroupConfig.GetServerName();
                    summary.driverName = targetGroupConfig.GetDriverName();
                    summary.groupName = targetGroupConfig.GroupName;
                    summary.groupConfig = targetGroupConfig;
                }
                else
                {
                    // 処理続行
                    LogWriter.Error("HistCloudAccessor::GetSummaryDetectGMT() error status=<{0}>", response.Status);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistCloudAccessor::GetHistDataList() exception=<{0}>", ex.Message);
                summary = null;
                throw;
            }

            return status;
        }
        #endregion
        // REn-30: end

        //-------------------------------------------------
        // キャンセルフォーム処理
        //-------------------------------------------------
        #region キャンセルフォームプロパティ
        /// <summary>
        /// キャンセルフォームを生成
        /// </summary>
        private void CreateCancelForm()
        {
            // Each call makes a new form when an Application exists, and the old reference is
            // replaced.
            if (this.IsCancelFormEnabled)
            {
                this.cancelForm = new CancelForm(this.Application);
            }
            // Writes the flag directly instead of going through SetIsCancel, so no Invoke is
            // involved.
            this.isCancelFlag = false;
        }

        /// <summary>
        /// キャンセルフォーム ステータス設定
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="current"></param>
        private void SetCancelFormStatus(int min, int max, int current)
        {
            // Uses the same SyncObjectCancelForm lock as OnSearchEnd, so a progress update cannot
            // run while OnSearchEnd holds the lock to close the form.
            lock (SyncObjectCancelForm)
            {
                if (this.IsCancelFormEnabled && this.cancelForm != null && !this.cancelForm.IsDisposed)
                {
                    this.cancelForm.SetStatus(min, max, current);
                }
            }
        }

        /// <summary>
        /// キャンセルフォーム ウインドウ位置調整
        /// </summary>
        private void SetCancelFormWindowPosition()
        {
            if (this.IsCancelFormEnabled && this.cancelForm != null && !this.cancelForm.IsDisposed)
            {
                this.cancelForm.SetWindowPosition();
            }
        }

        /// <summary>
        /// キャンセルフォーム表示
        /// </summary>
        private void ShowCancelForm()
        {
            // Show is modeless, so the caller returns while the worker and watch threads run.
            if (this.IsCancelFormEnabled && this.cancelForm != null && !this.cancelForm.IsDisposed)
            {
                this.cancelForm.Show();
            }
        }

        /// <summary>
        /// キャンセルフォーム メッセージ設定
        /// </summary>
        /// <param name="message"></param>
        private void SetCancelFormMessage(string message)
        {
            if (this.IsCancelFormEnabled && this.cancelForm != null && !this.cancelForm.IsDisposed)
            {
                this.cancelForm.Message = message;
            }
        }

        /// <summary>
        /// キャンセルフォーム クローズ
        /// </summary>
        public void CloseCancelForm()
        {
            //終わった
            if (this.IsCancelFormEnabled && this.cancelForm != null && !this.cancelForm.IsDisposed)
            {
                //現在のスレッドのIDとフォームのスレッドIDとが異なる
                if (this.cancelForm.InvokeRequired)
                {
                    // Called from a worker or watch thread, the method re-enters itself on the
                    // form's UI thread through a blocking Invoke. The else branch then closes and
                    // disposes the form there.
                    CloseCancelFormCallback cb = new CloseCancelFormCallback(this.CloseCancelForm);
                    this.cancelForm.Invoke(cb);
                }
                else
                {
                    // After Dispose, IsDisposed is true, so later calls here and the IsCancel
                    // getter fall back to isCancelFlag.
                    this.cancelForm.Close();
                    this.cancelForm.Dispose();
                }
            }
        }

        /// <summary>
        /// キャンセルフォーム キャンセル状態設定
        /// </summary>
        /// <param name="isCancel"></param>
        private void SetIsCancel(bool isCancel)
        {
            if (this.IsCancelFormEnabled && this.cancelForm != null)
            {
                //現在のスレッドのIDとフォームのスレッドIDとが異なる
                if (this.cancelForm.InvokeRequired)
                {
                    SetIsCancelCallback cb = new SetIsCancelCallback(this.SetIsCancel);

                    //----------------------------------------
                    //2015/04/27 R361 データ保存時の
                    //不具合対応
                    //------------------------------------------
                    if (!this.cancelForm.IsDisposed)
                    {
                        // Invoke is skipped for a disposed form, since invoking on a disposed
                        // control throws. isCancelFlag below is still updated.
                        this.cancelForm.Invoke(cb, new object[] { isCancel });
                    }
                    //------------------------------------------
                }
                //cancelFormとの直列動作
                else
                {
                    // On the form's own thread the value is set directly.
                    this.cancelForm.IsCancel = isCancel;
                }
            }
            // Always recorded here, so the value outlives the form and is what IsCancel returns
            // when there is no form.
            this.isCancelFlag = isCancel;
        }
        #endregion

        #region ロングターム・メロウ
        /// <summary>
        /// 対象期間指定の履歴データ検索
        /// </summary>
        /// <param name="cond"></param>
        /// <returns></returns>
        public override ArrayList GetLongTermHist(SearchCondition cond)
        {
            // Long-term plot search. Same threading pattern as SearchHistSummary, but the form is
            // not recreated; results are read with GetLongTermHistDataPlotList.
            this.IsCancel = false;
            this.searchResult = RESULT_ENUM.RUN;
            this.searchCond = cond;

            //RESTの実行は連続２回以上のリクエストはサービス側で弾ける仕様のため、リトライ処理は不要

            if (this.GetHasEndCallbackMethod())
            {
                Thread thread = new Thread(new ThreadStart(this.DoGetLongTermHistData));
                thread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                thread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
                thread.Start();

                this.SetCancelFormWindowPosition();
                this.ShowCancelForm();

                //-----------------------------
                //キャンセル監視のスレッド起動
                //-----------------------------
                Thread watchThread = new Thread(new ThreadStart(this.DoWatchLongTermHistData));
                watchThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                watchThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
                watchThread.Start();
            }
            else
            {
                this.DoGetLongTermHistData();

                // The synchronous path can return null when the search was cancelled before the
                // event wait. Otherwise it returns a list, which is empty after a failed status.
                return this.plotList;
            }

            return null;
        }

        /// <summary>
        /// 全て取得したグラフプロットリストを返します。
        /// </summary>
        /// <returns></returns>
        public override ArrayList GetLongTermHistDataPlotList()
        {
            return this.plotList;
        }

        /// <summary>
        /// 履歴の取得処理本体
        /// </summary>
        private void DoGetLongTermHistData()
        {
            // Shares the summary limit flag; status 35 below sets it.
            HasBeenOverHistSummaryCountLimit = false;
            this.plotList = null;
            GetLongTermHistDataRequest request = this.CreateGetLongTermHistDataRequest();
            var response = cloud.CallCloudDurableFunc<GetLongTermHistDataResponse>(this.CloudConfig.GetLongTermHistDataUrl, request);

            try
            {
                // Unlike the other workers, cancel is checked before waiting on searchAutoEvent.
                // The early return skips OnSearchEnd, which the watch thread sends instead.
                if (this.IsCancel)
                {
                    LogWriter.Log("HistCloudAccessor::DoGetLongTermHistData() Cancel");
                    return;
                }
                searchAutoEvent.WaitOne();

                this.searchResult = RESULT_ENUM.STOP;

                // Created only now, so plotList is null for a cancelled run and a list in every
                // other case.
                this.plotList = new ArrayList();

                if (response != null && response.Status == 0)
                {
                    // Only the success branch decodes. A payload that fails base64 decoding or
                    // inflating comes back as null and ends the search NG with a log line.
                    MemoryStream dataStream = this.GetStreamFromBase64Str(response.SaveDataString);
                    if (dataStream == null)
                    {
                        LogWriter.Error("HistCloudAccessor::DoGetLongTermHistData() error reason=SAVE_DATA_STREAM_NULL");
                        this.OnSearchEnd(RESULT_ENUM.NG);
                        return;
                    }
                    // The inflated bytes are read as Shift-JIS text.
                    using (MemoryStream mstr = dataStream)
                    using (StreamReader sreader = new StreamReader(mstr, AsciiCharsUtil.GetSjisEncoding()))
                    {
                        GraphPlotInfo plotInfo = null;

                        LogWriter.Log("HistCloudAccessor::DoGetLongTermHistData() CSVString To plotList START!!!");
                        // Rewound so reading starts at byte 0, whatever position Decompress left
                        // the stream at.
                        mstr.Seek(0,SeekOrigin.Begin);  //2015/04/24 R361 csvを２度和離すと読み込めない不具合対応
                        // Peek returns -1 only at the end of the stream, so every line is read,
                        // including a last one without a newline.
                        while (sreader.Peek() >= 0)
                        {
                            // データが終端なら終了
                            string readString = sreader.ReadLine();
                            readString = readString.Replace("\n", "");

                            // GraphPlot情報
                            plotInfo = new GraphPlotInfo();
                            // convertCSVStringToGraphPlotInfo fills the new object through the ref
                            // parameter. One GraphPlotInfo is added per line, so a 3-line payload
                            // gives a plotList.Count of 3.
                            plotInfo.convertCSVStringToGraphPlotInfo(readString, ref plotInfo);
                            this.plotList.Add(plotInfo);

                            // 初期化
                            plotInfo = null;
                        }
                        LogWriter.Log("HistCloudAccessor::DoGetLongTermHistData() CSVString To plotList END!!! [plotList.Count={0}]", this.plotList.Count);
                    }

                    this.OnSearchEnd(RESULT_ENUM.OK);
                }
                else if (response != null && 35 == response.Status)
                {
                    HasBeenOverHistSummaryCountLimit = true;
                    LogWriter.Warn("HistCloudAccessor::DoGetLongTermHistData() error reason=SEARCH_HIST_SUMMARY_COUNT_OVER_LIMIT");
                    this.OnSearchEnd(RESULT_ENUM.NG);
                }
                else
                {
                    CloudStatusErrorException cloudStatus = response == null
                        ? new CloudStatusErrorException(CloudAPIClient.COMMUNICATION_CONNECT_ERR, "GetLongTermHistData")
                        : new CloudStatusErrorException(response.Status, "GetLongTermHistData");
                    if (this.onExceptionCallback != null)
                    {
                        this.onExceptionCallback(cloudStatus);
                    }
                    LogWriter.Error("HistCloudAccessor::DoGetLongTermHistData() error status=<{0}>", response?.Status);
                    this.OnSearchEnd(RESULT_ENUM.NG);
                }
            }
            catch (Exception ex)
            {
                // Any exception while parsing ends the search NG. plotList keeps the plots that
                // were read before the failure.
                LogWriter.Error("HistCloudAccessor::DoGetLongTermHistData() error exception=<{0}>", ex.Message);
                this.OnSearchEnd(RESULT_ENUM.NG);
            }
            finally
            {
                searchAutoEvent.Set();
            }
        }

        /// <summary>
        /// base64文字列からストリーム生成
        /// </summary>
        /// <param name="base64str">base64文字列</param>
        /// <returns></returns>
        private MemoryStream GetStreamFromBase64Str(string base64str)
        {
            // Expects base64 of deflate-compressed bytes and returns the inflated data as a
            // MemoryStream. Any failure, including a null or malformed string, is logged and
            // returns null, so callers have to check for null.
            try
            {
                var compressed = Convert.FromBase64String(base64str);
                var outstr =  DeflateComp.Decompress(compressed);
                // Logs the compressed and inflated sizes with N0 grouping, for example 12,345. An
                // inflated result of null is shown as (null..).
                LogWriter.Log("HistCloudAccessor::GetStreamFrom() Org=[{0:N0}], Cnv=[{1}]", compressed.Length
                    , outstr!=null?outstr.Length.ToString("N0"):"(null..)");

                return outstr;
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistCloudAccessor::GetStreamFrom() exception=<{0}>", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 検索中止処理本体
        /// </summary>
        private void DoWatchLongTermHistData()
        {
            try
            {
                this.DoWatchDurableFunc();
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistCloudAccessor::DoWatchLongTermHistData() error exception=<{0}>", ex.Message);
            }
        }

        /// <summary>
        /// ロングターム検索リクエスト作成
        /// </summary>
        public GetLongTermHistDataRequest CreateGetLongTermHistDataRequest()
        {
            // Adds the display term type and signal list to the common history fields.
            // showSignalList passes through as given, including null.
            GetLongTermHistDataRequest request = new GetLongTermHistDataRequest
            {
                AzureStrageConnectString = this.CloudConfig.StorageConnectString,
                AzureStrageContainerName = this.CloudConfig.StorageContainerName,
                AzureTalsaroHome = this.CloudConfig.TalsaroHome,

                ProjectId = searchCond.projectId,
                ServerId = searchCond.serverId,
                DriverId = searchCond.driverId,
                GroupId = searchCond.groupId,

                LotNumber = searchCond.lotNumber != null ? searchCond.lotNumber : string.Empty,
                LotType = searchCond.lotType != null ? searchCond.lotType : string.Empty,
                IsAllPeriod = searchCond.isAllPeriod,
                SearchBeginTimeLocal = searchCond.searchBeginTimeLocal.ToUniversalTime(),
                SearchEndTimeLocal = searchCond.searchEndTimeLocal.ToUniversalTime(),

                IsHitSavingData = searchCond.isHitSavingData,
                ConfigId = searchCond.configId,

                DisplayTermType = searchCond.displayTermType,
                ShowSignalList = searchCond.showSignalList
            };

            return request;
        }
        #endregion

        //2016/03/22 アラーム区間チャート表示 start
        #region パフォーマンスデータバッチ採取
        /// <summary>
        /// CSVファイルのリストを生成
        /// </summary>
        /// <param name="cond">検索条件</param>
        public override ArrayList CreateBatchCsvHist(SearchCondition cond)
        {
            // Batch CSV list creation. Same threading pattern as SearchHistSummary; results are
            // read with GetBatchCsvFileList.
            this.IsCancel = false;
            this.searchResult = RESULT_ENUM.RUN;
            this.searchCond = cond;

            //RESTの実行は連続２回以上のリクエストはサービス側で弾ける仕様のため、リトライ処理は不要

            //処理対象チェック
            if (this.GetHasEndCallbackMethod())
            {
                Thread thread = new Thread(new ThreadStart(this.DoCreateBatchCsvHist));
                thread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                thread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
                thread.Start();

                this.SetCancelFormWindowPosition();
                this.ShowCancelForm();

                //-----------------------------
                //キャンセル監視のスレッド起動
                //-----------------------------
                Thread watchThread = new Thread(new ThreadStart(this.DoWatchCreateBatchCsvHist));
                watchThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                watchThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
                watchThread.Start();
            }
            else
            {
                this.DoCreateBatchCsvHist();

                // Synchronous path. Returns the path list, which is empty after a failed status or
                // a cancel.
                return this.csvFilePathList;
            }

            return null;
        }

        /// <summary>
        /// 全て取得したグラフプロットリストを返します。
        /// </summary>
        /// <returns></returns>
        public override ArrayList GetBatchCsvFileList()
        {
            return this.csvFilePathList;
        }

        /// <summary>
        /// CSVファイルのリストを生成
        /// </summary>
        private void DoCreateBatchCsvHist()
        {
            // Shares the summary limit flag; status 35 below sets it.
            HasBeenOverHistSummaryCountLimit = false;
            this.csvFilePathList = new ArrayList();
            CreateBatchCsvHistDataRequest request = this.CreateBatchCsvHistDataRequest();
            var response = cloud.CallCloudDurableFunc<CreateBatchCsvHistDataResponse>(this.CloudConfig.CreateBatchCsvHistDataUrl, request);

            try
            {
                // Taken only after the blocking cloud call returns, as in the other durable
                // searches.
                searchAutoEvent.WaitOne();

                this.searchResult = RESULT_ENUM.STOP;

                //検索中止
                if (this.IsCancel) { return; }

                if (response != null && response.Status == 0)
                {
                    // Each returned path is stored unchanged.
                    foreach (var item in response.CsvFilePathList)
                    {
                        this.csvFilePathList.Add(item);
                    }
                    this.OnSearchEnd(RESULT_ENUM.OK);
                }
                else if (response != null && 35 == response.Status)
                {
                    HasBeenOverHistSummaryCountLimit = true;
                    LogWriter.Warn("HistCloudAccessor::DoCreateBatchCsvHist() error reason=SEARCH_HIST_SUMMARY_COUNT_OVER_LIMIT");
                    this.OnSearchEnd(RESULT_ENUM.NG);
                }
                else
                {
                    CloudStatusErrorException cloudStatus = response == null
                        ? new CloudStatusErrorException(CloudAPIClient.COMMUNICATION_CONNECT_ERR, "CreateBatchCsvHistData")
                        : new CloudStatusErrorException(response.Status, "CreateBatchCsvHistData");
                    if (this.onExceptionCallback != null)
                    {
                        this.onExceptionCallback(cloudStatus);
                    }
                    LogWriter.Error("HistCloudAccessor::DoCreateBatchCsvHist() error status=<{0}>", response?.Status);
                    this.OnSearchEnd(RESULT_ENUM.NG);
                }
            }
            finally
            {
                searchAutoEvent.Set();
            }
        }

        /// <summary>
        /// 検索中止処理本体
        /// </summary>
        private void DoWatchCreateBatchCsvHist()
        {
            try
            {
                this.DoWatchDurableFunc();
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistCloudAccessor::DoWatchCreateBatchCsvHist() error exception=<{0}>", ex.Message);
            }
        }

        /// <summary>
        /// パフォーマンスデータバッチ採取リクエスト作成
        /// </summary>
        private CreateBatchCsvHistDataRequest CreateBatchCsvHistDataRequest()
        {
            // CsvEncoding sends 1 only for an encoding equal to Encoding.UTF8 and 0 for any other,
            // such as Shift-JIS. A null showSignalList is sent as an empty list, and a non-null
            // one is copied into a new List<int>.
            CreateBatchCsvHistDataRequest request = new CreateBatchCsvHistDataRequest
            {
                AzureStrageConnectString = this.CloudConfig.StorageConnectString,
                AzureStrageContainerName = this.CloudConfig.StorageContainerName,
                AzureTalsaroHome = this.CloudConfig.TalsaroHome,

                ProjectId = searchCond.projectId,
                ServerId = searchCond.serverId,
                DriverId = searchCond.driverId,
                GroupId = searchCond.groupId,

                LotNumber = searchCond.lotNumber != null ? searchCond.lotNumber : string.Empty,
                LotType = searchCond.lotType != null ? searchCond.lotType : string.Empty,
                IsAllPeriod = searchCond.isAllPeriod,
                SearchBeginTimeLocal = searchCond.searchBeginTimeLocal.ToUniversalTime(),
                SearchEndTimeLocal = searchCond.searchEndTimeLocal.ToUniversalTime(),

                IsHitSavingData = searchCond.isHitSavingData,
                ConfigId = searchCond.configId,

                TargetAllSignals = searchCond.targetAllSignals,
                OutputInterval = searchCond.outputInterval,
                ByEachDay = searchCond.byEachDay,
                NumberOfRows = searchCond.numberOfRows,
                DispForm = (int)searchCond.dispForm,
                CsvEncoding = this.csvEncoding == Encoding.UTF8 ? 1 : 0,
                ShowSignalList = new List<int>(searchCond.showSignalList ?? new int[0])
            };

            return request;
        }

        /// <summary>
        /// パフォーマンスデータバッチ採取
        /// </summary>
        /// <param name="csvFilePathList">CSVファイル一覧</param>
        /// <param name="outPath">CSV保存先</param>
        public override void GetBatchCsvHistData(ArrayList csvFilePathList, string outPath)
        {
            // キャンセルOFF
            this.IsCancel = false;
            // Unlike the searches, searchCond is not set and no form is created here. The threads
            // use the list and folder stored below.
            this.searchResult = RESULT_ENUM.RUN;

            try
            {
                this.readCsvFilePathList = csvFilePathList;
                this.saveCsvFilePath = outPath;

                //出力先フォルダを作成
                if (!Directory.Exists(this.saveCsvFilePath))
                {
                    // Created up front so the file writes in the worker have an existing folder.
                    // CreateDirectory also creates missing parent folders.
                    Directory.CreateDirectory(this.saveCsvFilePath);
                }

                //RESTの実行は連続２回以上のリクエストはサービス側で弾ける仕様のため、リトライ処理は不要

                if (GetHasEndCallbackMethod())
                {
                    Thread thread = new Thread(new ThreadStart(this.DoGetBatchCsvHistData));
                    thread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                    thread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
                    thread.Start();

                    this.SetCancelFormWindowPosition();
                    this.ShowCancelForm();

                    //-----------------------------
                    //キャンセル監視のスレッド起動
                    //-----------------------------
                    Thread watchThread = new Thread(new ThreadStart(this.DoWatchGetBatchCsvHistData));
                    watchThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                    watchThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
                    watchThread.Start();
                }
                else
                {
                    // Synchronous path: returns only after every file has been handled or the loop
                    // has stopped.
                    this.DoGetBatchCsvHistData();
                }
            }
            catch (Exception ex)
            {
                // Exceptions here, for example from creating the folder, are logged and not
                // rethrown.
                LogWriter.Error("HistRemoteAccessor::GetBatchCsvHistData() exception=<{0}>", ex.Message);
            }
        }

        /// <summary>
        /// 内部処理
        /// </summary>
        private void DoGetBatchCsvHistData()
        {
            string csvDataStr = null;
            // Set when a failed response or a write error ended the loop, so that the closing OK
            // report is skipped.
            bool IsErr = false;
            //例外発生時の判断用フラグをクリア
            this.isException = false;

            //キャンセルフォーム設定
            this.SetCancelFormStatus(0, readCsvFilePathList.Count, 0);

            // Progress runs from 0 to the list count: for 3 files the form shows 1, 2 and 3 of 3
            // as each file's turn begins.
            for (int index = 0; index < this.readCsvFilePathList.Count; index++)
            {
                //キャンセル処理
                if (this.IsCancel)
                {
                    // Cancel is polled once per file, before its request. The watch thread sends
                    // the CANCEL report.
                    break;
                }

                try
                {
                    // The progress update takes searchAutoEvent, so it waits while a watch thread
                    // is reporting a cancel.
                    searchAutoEvent.WaitOne();
                    
                    this.SetCancelFormStatus(0, readCsvFilePathList.Count, index + 1);
                }
                finally
                {
                    searchAutoEvent.Set();
                }

                // CLOUD連続アクセス緩和
                if ((index % 500) == 0)
                {
                    // index % 500 is 0 at 0, 500, 1000 and so on, so a 5 ms pause comes before the
                    // first request and before every 500th one after it.
                    System.Threading.Thread.Sleep(5);
                }

                GetBatchCsvHistDataRequest request = new GetBatchCsvHistDataRequest
                {
                    AzureStrageConnectString = this.CloudConfig.StorageConnectString,
                    AzureStrageContainerName = this.CloudConfig.StorageContainerName,
                    AzureTalsaroHome = this.CloudConfig.TalsaroHome,
                    CsvFilePath = this.readCsvFilePathList[index].ToString(),
                };
                // Each file is a separate plain cloud call, not a durable one, which is why the
                // watch for this job sends no cloud cancel.
                var response = cloud.CallCloudFunc<GetBatchCsvHistDataResponse>(this.CloudConfig.GetBatchCsvHistDataUrl, request);

                if (response != null && response.Status == TalsaroRespons.OK)
                {
                    try
                    {
                        //ファイルストリーム取得
                        using (var mstr = this.GetStreamFromBase64Str(response.CsvDataString))
                        {
                            // The inflated bytes are decoded with csvEncoding, and CreateCsvFile
                            // writes them back in the same encoding.
                            string csvData = this.csvEncoding.GetString(mstr.ToArray());
                            csvDataStr = csvData;

                            string outCsvFile = Path.Combine(this.saveCsvFilePath, Path.GetFileName(request.CsvFilePath));

                            //CSV作成
                            this.CreateCsvFile(outCsvFile, csvDataStr);
                        }

                        //例外発生で処理中止
                        if (this.isException)
                        {
                            // A write failure flagged by CreateCsvFile stops the whole batch with
                            // NG.
                            this.OnSearchEnd(RESULT_ENUM.NG);
                            IsErr = true;
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        //例外発生時は例外を出力
                        LogWriter.Error("HistRemorteAccessor::GetBatchCsvHistData() exception=<{0}>", ex.Message);
                        // A decode failure, including a null stream from GetStreamFromBase64Str,
                        // is only logged. The loop moves on to the next file, and no file is
                        // written for this one.
                        csvDataStr = null;
                    }
                }
                else
                {
                    // A null response or a non-OK status ends the batch: the exception callback
                    // receives it, NG is reported, and later files are not requested.
                    CloudStatusErrorException cloudStatus = response == null
                        ? new CloudStatusErrorException(CloudAPIClient.COMMUNICATION_CONNECT_ERR, "GetBatchCsvHistData")
                        : new CloudStatusErrorException(response.Status, "GetBatchCsvHistData");
                    if (this.onExceptionCallback != null)
                    {
                        this.onExceptionCallback(cloudStatus);
                    }
                    LogWriter.Error("HistRemoteAccessor::GetBatchCsvHistData() error status=<{0}>", response?.Status);
                    this.OnSearchEnd(RESULT_ENUM.NG);
                    IsErr = true;
                    break;
                }
            }
          
            // OK is reported only when neither error path above has run.
            if (!IsErr)
            {
                this.OnSearchEnd(RESULT_ENUM.OK);
            }
        }
        /// <summary>
        /// 検索中止処理本体
        /// </summary>
        private void DoWatchGetBatchCsvHistData()
        {
            try
            {
                while (true)
                {
                    // Polls at the interval of the WatchWaitTime setting and stops once the job
                    // has left RUN.
                    Thread.Sleep(CsHistManager.Properties.Settings.Default.WatchWaitTime);

                    //検索終了
                    if (this.SearchResult != RESULT_ENUM.RUN)
                    {
                        break;
                    }

                    // No cloud cancel is sent here, since each file is its own call. The download
                    // loop stops at its next IsCancel check.
                    if (this.IsCancel)
                    {
                        try
                        {
                            // Taken around the report so it waits while the worker is updating
                            // progress.
                            searchAutoEvent.WaitOne();
                            this.OnSearchEnd(RESULT_ENUM.CANCEL);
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
                LogWriter.Error("HistCloudAccessor::DoWatchHistSummary() error exception=<{0}>", ex.Message);
            }
        }

        /// <summary>
        /// ローカルにCSVファイルを作成します。
        /// </summary>
        /// <param name="csvFileName"></param>
        /// <param name="csvData"></param>
        private void CreateCsvFile(string csvFileName, string csvData)
        {
            try
            {
                // Overwrites any existing file (append is false) and writes in csvEncoding.
                StreamWriter sw = null;
                sw = new StreamWriter(csvFileName, false, this.csvEncoding);
                sw.Write(csvData);
                sw.Close();
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistRemorteAccessor::CreateCsvFile() error exception=<{0}>", ex.Message);
                // Errors are not thrown. The flag makes the download loop stop after this file.
                this.isException = true;
            }
        }
        #endregion
        //2016/03/22 アラーム区間チャート表示 end

        /// <summary>
        /// 検索完了
        /// </summary>
        /// <param name="result"></param>
        public override void OnSearchEnd(RESULT_ENUM result)
        {
            // The base handling runs first. The callback part below runs only when
            // finishSearchCallback is set.
            base.OnSearchEnd(result);
            if (this.finishSearchCallback != null)
            {
                LogWriter.Log("HistCloudAccessor::OnSearchEnd() call finishSearchCallback() {0}", result);
                // Held for the whole branch, so progress updates through SetCancelFormStatus wait
                // until the form is closed and the callback has returned.
                lock (HistoryAccessor.SyncObjectCancelForm)
                {
                    // Results other than OK, CANCEL and NG get only the base handling.
                    if (result == RESULT_ENUM.OK)
                    {
                        this.SetIsCancel(false);
                        // On OK the form stays open and is passed to the callback still live.
                        // Cancel is cleared first, so that form reads as not cancelled.
                        this.finishSearchCallback(cancelForm);  // REn-16

                    }
                    else if (result == RESULT_ENUM.CANCEL)
                    {
                        this.SetIsCancel(true);

                        // On CANCEL the flag is set before closing, so IsCancel stays true after
                        // the form is disposed. The callback receives the disposed form reference.
                        this.CloseCancelForm();
                        this.finishSearchCallback(cancelForm);  // REn-16
                    }
                    else if (result == RESULT_ENUM.NG)
                    {
                        // On NG cancel is cleared, the form is closed, and the callback then
                        // receives it.
                        this.SetIsCancel(false);
                        this.CloseCancelForm();
                        this.finishSearchCallback(cancelForm);  // REn-16
                    }
                }
            }
        }

        /// <summary>
        /// durableFuncの監視処理
        /// </summary>
        private void DoWatchDurableFunc()
        {
            while (true)
            {
                // Shared by the durable-search watch threads. Each poll sleeps for WatchWaitTime,
                // and the loop ends once the search has left RUN.
                Thread.Sleep(CsHistManager.Properties.Settings.Default.WatchWaitTime);

                //検索終了
                if (this.SearchResult != RESULT_ENUM.RUN)
                {
                    break;
                }

                if (this.IsCancel)
                {
                    // Asks the client to cancel its durable work first, then reports CANCEL. The
                    // worker later sees IsCancel as true and returns without a second report.
                    cloud.CancelCloudDurableFunc();
                    try
                    {
                        // Taken around the report so it cannot overlap a worker that holds the
                        // event while handling its response.
                        searchAutoEvent.WaitOne();
                        this.OnSearchEnd(RESULT_ENUM.CANCEL);
                    }
                    finally
                    {
                        searchAutoEvent.Set();
                    }
                }
            }
        }

        /// <summary>
        /// ビューセッティングファイルが作成されているか確認します。
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public override Boolean CheckViewSettingFile(string filePath)
        {
            Boolean result = false;

            return result;
        }

        /// <summary>
        /// Azure blob ストレージアップロード処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Upload_Progress(object sender, ProgressEventArg e)
        {
            // Forwards upload progress to the form and to the base progress handling.
            this.OnSearchProgressed(e.Min, e.Max, e.CurrentValue);
        }

        /// <summary>
        /// 検索中イベント
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="count"></param>
        public override void OnSearchProgressed(int min, int max, int count)
        {
            // Updates the form first, then runs the base progress handling.
            this.SetCancelFormStatus(min, max, count);
            base.OnSearchProgressed(min, max, count);
        }

        #region キャンセルフォーム表示処理
        /// <summary>
        /// キャンセルフォームを表示
        /// </summary>
        private void DoCancelFormShowDialog()
        {
            if (this.IsCancelFormEnabled)
            {
                // Modal display, which blocks the calling thread until the form closes.
                this.cancelForm.ShowDialog();
            }
        }
        #endregion

        /// <summary>
        /// HistAzureAccessorキャッシュクリア
        /// </summary>
        public void Dispose()
        {
            // Releases the storage adapter created by InitCloud, and does nothing when none was
            // created.
            this.storageAdapter?.Dispose();
        }

    }
}
