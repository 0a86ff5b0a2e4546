/*
 * Runs history summary searches as a Durable Functions orchestration. HistSearchStart parses the
 * POST body, schedules a HistSearchFunc instance with it, and returns the standard check-status
 * response so the caller can poll for the result. The orchestrator forwards its input to the
 * SearchHistSummary activity and returns that activity's response as its output. The activity
 * builds a SearchCondition from the request, runs the search through HistFileCloudAccessor, and
 * copies the matches into the response.
 */
using System;
using System.Collections;
using System.Threading.Tasks;

using Microsoft.Azure.Functions.Worker;
using Microsoft.Azure.Functions.Worker.Http;
using Microsoft.DurableTask;
using Microsoft.DurableTask.Client;

using Talsaro.App.HistManager;
using Talsaro.App.DaldaVik;
using Talsaro.Utility.Log;

namespace Talsaro.App.CalleRel
{
    public static class HistSearchFunc
    {
        /// <summary>
        /// ヒストリックファイルに対して検索処理を行う
        /// </summary>
        /// <param name="context">コンテキスト</param>
        [Function(nameof(HistSearchFunc))]
        public static async Task<HistSearchResponse> RunOrchestrator([OrchestrationTrigger] TaskOrchestrationContext context, HistSearchRequest input)
        {
            // Orchestrator code replays from the start each time it resumes, so this line is
            // logged again on every replay, unlike the guarded request log below.
            LogCloudWriter.Log("HistSearch RunOrchestrator. ID = '" + context.InstanceId + "'");

            if( context.IsReplaying == false )
            {
                LogCloudWriter.Log("\nHistSearchRequest" + ':' + (input==null ? "null" : input.ToString()));
            }

            // Storage access happens in the activity rather than here, because orchestrator code
            // is replayed and must stay deterministic. On replay, the recorded activity result is
            // returned instead of running the search again.
            HistSearchResponse outputs = await context.CallActivityAsync<HistSearchResponse>(nameof(SearchHistSummary), input);

            return outputs;
        }

        /// <summary>
        /// orchestrator function をスケデュールします
        /// </summary>
        /// <param name="req">関数を呼び出す HTTP 要求</param>
        /// <param name="client">DurableTaskClient</param>
        [Function("HistSearchStart")]
        public static async Task<HttpResponseData> HistSearchStart(
            [HttpTrigger(AuthorizationLevel.Admin, "post")] HttpRequestData req,
            [DurableClient] DurableTaskClient client)
        {
            // ログ出力
            LogCloudWriter.Log("HistSearchStart HTTP request.");

            HistSearchRequest request = ConvertUtil.GetRequestDataFromHttp<HistSearchRequest>(req);
            // The request is scheduled even if parsing produced null, and the activity answers
            // that case with InvalidData.
            string instanceId = await client.ScheduleNewOrchestrationInstanceAsync(nameof(HistSearchFunc), request);

            LogCloudWriter.Log("Started orchestration with ID = '" + instanceId + "'");

            // The caller gets the instance's status endpoints straight away; the search result is
            // available only as the orchestration's output.
            return client.CreateCheckStatusResponse(req, instanceId);
        }

        /// <summary>
        /// サマリファイルから指定した条件にあう情報を取得するアクティビティ関数
        /// </summary>
        [Function(nameof(SearchHistSummary))]
        public static HistSearchResponse SearchHistSummary([ActivityTrigger] HistSearchRequest request, FunctionContext executionContext)
        {
            HistSearchResponse ret = new HistSearchResponse();

            try
            {
                if( request==null )
                {
                    ret.Status = (int)CloudDefine.ResponceStatusEnum.InvalidData;
                    return ret;
                }
                AbsCloudStorageAdapter storageAdapter = AzureDefine.GetInitStorageAdapter(request);

                // 検索条件を初期化

                SearchCondition sc = new SearchCondition();

                GetSearchCondition(request, ref sc);

                HistFileCloudAccessor accessor = new HistFileCloudAccessor(storageAdapter, request.AzureTalsaroHome);

                // The search fills the accessor's own state, and MakeHistSummaryReply reads both
                // the limit flag and the results back from it.
                accessor.SearchHistSummary(sc);

                // 取得したサマリ情報をレスポンスに設定
                MakeHistSummaryReply(ref ret, accessor);

            }
            catch(Exception e)
            {
                LogCloudWriter.Error("HistSearchFunc::SearchHistSummary() exception=<{0}>", e.Message);
                ret.Status = (int)CloudDefine.ResponceStatusEnum.ProccessingFailure;
            }
            LogCloudWriter.Log("\nHistSearchResponse" + ':' + ret.ToString());
            return ret;
        }

        /// <summary>
        /// 取得したサマリ情報をレスポンスに設定
        /// </summary>
        private static void MakeHistSummaryReply(ref HistSearchResponse response, HistFileCloudAccessor accessor)
        {
            // Hitting the count limit takes priority over the search result and leaves SummaryList
            // empty.
            if( accessor.HasBeenOverHistSummaryCountLimit == true )
            {
                response.Status = (int)CloudDefine.ResponceStatusEnum.OverRecordSearchLimit;
                return;
            }
            // The accessor's result enum is passed through as the numeric status, and the list is
            // filled only when that result is Success.
            response.Status = (int)accessor.SearchResult;

            if( accessor.SearchResult == HistoryAccessor.RESULT_ENUM.Success )
            {
                ArrayList summaryList = accessor.GetHistSummaryList();
                foreach(HistoricalSummary summary in summaryList)
                {
                    response.SummaryList.Add(ConvertUtil.CreateHistSummaryData(summary));
                }
            }
        }

        /// <summary>
        /// 受信データから検索条件を作成
        /// </summary>
        private static int GetSearchCondition(HistSearchRequest request, ref SearchCondition condition)
        {
            // The search root is the home path plus the shared data path, the same expression
            // GetSummaryDetectGMTFunc uses for its lookups.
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
            // This method always returns 0, and the caller ignores the value.
            return 0;
        }
    }
}
