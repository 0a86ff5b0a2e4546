/*
 * Starts a durable orchestration from an HTTP POST that writes historical data into batch CSV
 * files in cloud storage and reports the resulting file paths. HttpStart parses the body, stamps
 * the caller's device id onto it and schedules the orchestrator, so it answers with the durable
 * status-check response rather than the result. The orchestrator forwards the same request to one
 * activity, which does the work: it loads registration info, builds a SearchCondition, lets
 * HistFileCloudAccessor create the files and copies the accessor's outcome into the response. The
 * orchestrator and activity name strings must match their Function attributes for the calls to
 * resolve.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections;
using System.Text;
using Microsoft.DurableTask;
using Microsoft.DurableTask.Client;
using Microsoft.Azure.Functions.Worker;
using Microsoft.Azure.Functions.Worker.Http;
using Talsaro.App.DaldaVik;
using Talsaro.Utility.Log;
using Talsaro.App.HistManager;
using Talsaro.App.Common;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;

namespace Talsaro.App.CalleRel
{
    public static class CreateBatchCsvHistDataFunc
    {
        [Function("CreateBatchCsvHistDataStart")]
        public static async Task<HttpResponseData> HttpStart(
            [HttpTrigger(AuthorizationLevel.Anonymous, "post")] HttpRequestData req,
            [DurableClient] DurableTaskClient client)
        {
            LogCloudWriter.Log("CreateBatchCsvHistDataStart HTTP request.");
            // A null request is still scheduled; the activity answers it with status 14 instead of
            // failing here.
            CreateBatchCsvHistDataRequest request = ConvertUtil.GetRequestDataFromHttp<CreateBatchCsvHistDataRequest>(req);
            if (request != null)
            {
                // The device id is taken from the HTTP request itself rather than the body, and is
                // later handed to HistFileCloudAccessor.
                request.DeviceId = ConvertUtil.GetRequestDevieId(req);
            }

            // Function input comes from the request content.
            string instanceId = await client.ScheduleNewOrchestrationInstanceAsync(
                nameof(CreateBatchCsvHistDataFunc), request);

            LogCloudWriter.Log("Started orchestration with ID = '" + instanceId + "'");

            // Returns an HTTP 202 response with an instance management payload.
            // See https://microsoft.github.io/durabletask-net/api/Microsoft.DurableTask.Client.DurableTaskClientExtensions.html#Microsoft_DurableTask_Client_DurableTaskClientExtensions_CreateCheckStatusResponse_Microsoft_DurableTask_Client_DurableTaskClient_Microsoft_Azure_Functions_Worker_Http_HttpRequestData_System_String_System_Nullable_System_Threading_CancellationToken__
            return client.CreateCheckStatusResponse(req, instanceId);
        }

        /// <summary>
        /// Registered under the class name so the string passed to
        /// ScheduleNewOrchestrationInstanceAsync resolves to this orchestrator.
        /// </summary>
        [Function(nameof(CreateBatchCsvHistDataFunc))]
        public static async Task<CreateBatchCsvHistDataResponse> RunOrchestrator(
            [OrchestrationTrigger] TaskOrchestrationContext context,
            CreateBatchCsvHistDataRequest input)
        {
            LogCloudWriter.Log("CreateBatchCsvHistData RunOrchestrator. ID = '" + context.InstanceId + "'");
            // Orchestrator code reruns on every replay; the IsReplaying guard keeps the request
            // dump to the first execution.
            if (!context.IsReplaying) { LogCloudWriter.Log("\nCreateBatchCsvHistDataRequest:" + (input ?? (object)"null").ToString()); }

            // The activity result is recorded in orchestration history, so on replay the awaited
            // value comes from history and the CSV creation is not repeated.
            CreateBatchCsvHistDataResponse outputs = await context.CallActivityAsync<CreateBatchCsvHistDataResponse>(
                "CreateBatchCsvHistData",
                input);

            return outputs;
        }

        #region ### 過去データCSV作成 ###
        /// <summary>
        /// Every path ends in a response object rather than an exception: 14 for a null request, 1
        /// for any exception, otherwise the status set by MakeCreateBatchCsvReply.
        /// </summary>
        [Function("CreateBatchCsvHistData")]
        public static CreateBatchCsvHistDataResponse CreateBatchCsvHistData(
            [ActivityTrigger] CreateBatchCsvHistDataRequest request, FunctionContext executionContext)
        {
            CreateBatchCsvHistDataResponse retRes = new CreateBatchCsvHistDataResponse();

            try
            {
                // HTTPトリガーメソッドの処理内で、Requestデータを作成
                if (request == null)
                {
                    retRes.Status = 14;
                    return retRes;
                }

                // Init
                AbsCloudStorageAdapter storageAdapter = AzureDefine.GetInitStorageAdapter(request);
                // The registration info supplies both the UTC offset later given to the accessor
                // and the locale put on this thread's UI culture, so UI-culture lookups done
                // afterwards on this thread follow it.
                TalsaroRegistInfo info = TalsaroRegistInfo.ReadTalsaroRegistInfo(storageAdapter, request.AzureTalsaroHome);
                System.Threading.Thread.CurrentThread.CurrentUICulture = info.EnvLocaleInfo;
                LogCloudWriter.Log(string.Format("UtcOffset:{0} Culture Lcid:{1}", info.EnvDateTime, info.EnvLocaleInfo.LCID));

                // 検索条件取得
                SearchCondition condition = new SearchCondition();
                // condition must be filled before CreateBatchCsvHist runs, which reads it together
                // with the encoding chosen next.
                GetCreateBatchCsvHistDataCondition(request, ref condition);
                Encoding csv_encoding = GetCsvEncoding(request);

                // 履歴データ一括CSVファイル作成
                HistFileCloudAccessor cloudAccessor = new HistFileCloudAccessor(storageAdapter, request.AzureTalsaroHome, request.DeviceId, info.EnvDateTime);
                // Creates the files and leaves the outcome on the accessor (over-limit flag,
                // SearchResult, file list), which MakeCreateBatchCsvReply reads afterwards.
                cloudAccessor.CreateBatchCsvHist(condition, csv_encoding);

                // リプライ作成
                MakeCreateBatchCsvReply(ref retRes, cloudAccessor);
            }
            catch (Exception ex)
            {
                LogCloudWriter.Error("CreateBatchCsvHistDataFunc::CreateBatchCsvHistData() exception=<{0}>", ex.Message);
                // Status 1 replaces whatever the reply builder may have set if it threw part way.
                retRes.Status = 1;
            }
            LogCloudWriter.Log("\nCreateBatchCsvHistDataResponse:" + (retRes ?? (object)"null").ToString());
            return retRes;
        }

        /// <summary>
        /// CreateBatchCsvHistDataリプライ作成
        /// </summary>
        /// <param name="response">response</param>
        /// <param name="accessor">accessor</param>
        static void MakeCreateBatchCsvReply(ref CreateBatchCsvHistDataResponse response, HistFileCloudAccessor accessor)
        {
            // The over-limit flag takes priority: when set, SearchResult is ignored and no paths
            // are returned.
            if (true == accessor.HasBeenOverHistSummaryCountLimit)
            {
                response.Status = (int)RESULT_ENUM.SEARCH_HIST_SUMMARY_COUNT_OVER_LIMIT;
            }
            else
            {
                // SearchResult becomes the response status through its integer value.
                response.Status = (int)accessor.SearchResult;

                if (accessor.SearchResult == HistoryAccessor.RESULT_ENUM.NORMAL_END)
                {
                    // Paths are copied only on NORMAL_END; any other result leaves CsvFilePathList
                    // as the response type created it.
                    ArrayList pathList = accessor.GetBatchCsvFileList();

                    foreach (string path in pathList)
                    {
                        response.CsvFilePathList.Add(path);
                    }
                }
            }
        }

        /// <summary>
        /// CreateBatchCsvHistDataリクエストから一括CSVファイル作成条件取得
        /// </summary>
        /// <param name="request">request</param>
        /// <param name="condition">条件</param>
        /// <returns>処理結果(0:正常 0以外:異常)</returns>
        static int GetCreateBatchCsvHistDataCondition(CreateBatchCsvHistDataRequest request, ref SearchCondition condition)
        {
            // The search root is AzureTalsaroHome with CloudDefine.TalsaroDataPath appended
            // directly, so any separator must already be part of one of them.
            condition.searchTargetPath = request.AzureTalsaroHome + CloudDefine.TalsaroDataPath;
            condition.projectId = request.ProjectId;
            condition.serverId = request.ServerId;
            condition.driverId = request.DriverId;
            condition.groupId = request.GroupId;
            condition.lotNumber = request.LotNumber;
            condition.lotType = request.LotType;
            condition.isAllPeriod = request.IsAllPeriod;
            condition.searchBeginTimeLocal = request.SearchBeginTimeLocal;
            condition.searchEndTimeLocal = request.SearchEndTimeLocal;
            condition.isHitSavingData = request.IsHitSavingData;
            condition.configId = request.ConfigId;
            condition.targetAllSignals = request.TargetAllSignals;
            condition.outputInterval = request.OutputInterval;
            condition.byEachDay = request.ByEachDay;
            condition.numberOfRows = request.NumberOfRows;
            // The numeric DispForm is cast without a range check; a number with no enum member
            // passes through unchanged.
            condition.dispForm = (Define.DISP_FORM_OF_SIGNAL_VALUE)request.DispForm;
            // If ShowSignalList is null, ToArray throws, and the catch in CreateBatchCsvHistData
            // turns that into status 1.
            condition.showSignalList = request.ShowSignalList.ToArray();

            return (int)RESULT_ENUM.NORMAL_END;
        }

        /// <summary>
        /// CSVエンコーディング取得
        /// </summary>
        /// <param name="request">request</param>
        /// <returns>エンコーディング</returns>
        static Encoding GetCsvEncoding(CreateBatchCsvHistDataRequest request)
        {
            // The encoding from AsciiCharsUtil.GetSjisEncoding is the default; only CsvEncoding ==
            // 1 switches to UTF-8, so 0 or 2 both keep the default.
            Encoding encoding = AsciiCharsUtil.GetSjisEncoding();
            if (request.CsvEncoding == 1)
            {
                encoding = Encoding.UTF8;
            }
            return encoding;
        }
        #endregion
    }
}
