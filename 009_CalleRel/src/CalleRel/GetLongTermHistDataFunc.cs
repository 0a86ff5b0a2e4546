/*
 * Fetches long-term history plot data and returns it as one CSV text through a durable
 * orchestration started by HTTP POST. GetLongTermHistDataStart parses the body and schedules the
 * orchestrator with it, answering with the durable status-check response; the orchestrator passes
 * the request to the GetLongTermHistData activity and returns its result. The activity turns the
 * request into a SearchCondition, lets HistFileCloudAccessor collect plots, and
 * MakeLongTermHistDataReply converts the plot list into text through
 * GetLongTermHistDataReplyString. Status is decided in layers: over-limit flag first, then
 * SearchResult, then the result of building the string.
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
using System.Threading.Tasks;
using System.IO;

namespace Talsaro.App.CalleRel
{
    public static class GetLongTermHistDataFunc
    {
        [Function("GetLongTermHistDataStart")]
        public static async Task<HttpResponseData> GetLongTermHistDataStart(
            [HttpTrigger(AuthorizationLevel.Function, "post")] HttpRequestData req,
            [DurableClient] DurableTaskClient client)
        {
            LogCloudWriter.Log("GetLongTermHistDataStart HTTP request.");
            // Unlike the batch CSV start, no device id is added, and a null request is scheduled
            // as is; the activity answers it with status 14.
            GetLongTermHistDataRequest request = ConvertUtil.GetRequestDataFromHttp<GetLongTermHistDataRequest>(req);

            // Function input comes from the request content.
            string instanceId = await client.ScheduleNewOrchestrationInstanceAsync(
                nameof(GetLongTermHistDataFunc), request);

            LogCloudWriter.Log("Started orchestration with ID = '" + instanceId + "'");

            // Returns an HTTP 202 response with an instance management payload.
            // See https://microsoft.github.io/durabletask-net/api/Microsoft.DurableTask.Client.DurableTaskClientExtensions.html#Microsoft_DurableTask_Client_DurableTaskClientExtensions_CreateCheckStatusResponse_Microsoft_DurableTask_Client_DurableTaskClient_Microsoft_Azure_Functions_Worker_Http_HttpRequestData_System_String_System_Nullable_System_Threading_CancellationToken__
            return client.CreateCheckStatusResponse(req, instanceId);
        }

        /// <summary>
        /// The name must equal the string given to ScheduleNewOrchestrationInstanceAsync so the
        /// scheduled instance runs this method.
        /// </summary>
        [Function(nameof(GetLongTermHistDataFunc))]
        public static async Task<GetLongTermHistDataResponse> RunOrchestrator(
            [OrchestrationTrigger] TaskOrchestrationContext context,
            GetLongTermHistDataRequest input)
        {
            LogCloudWriter.Log("GetLongTermHistData RunOrchestrator. ID = '" + context.InstanceId + "'");
            // Replay reruns this body; the IsReplaying guard keeps the request dump to the first
            // execution.
            if (!context.IsReplaying) { LogCloudWriter.Log("\nGetLongTermHistDataRequest:" + (input ?? (object)"null").ToString()); }

            // On replay the activity result comes from orchestration history, so the storage
            // search is not repeated.
            GetLongTermHistDataResponse outputs = await context.CallActivityAsync<GetLongTermHistDataResponse>(
                "GetLongTermHistData",
                input);

            return outputs;
        }

        #region ### 過去データ取得 ###
        /// <summary>
        /// Every path returns a response object: 14 for a null request, 1 for an exception,
        /// otherwise the status set by MakeLongTermHistDataReply.
        /// </summary>
        [Function("GetLongTermHistData")]
        public static GetLongTermHistDataResponse GetLongTermHistData(
            [ActivityTrigger] GetLongTermHistDataRequest request, FunctionContext executionContext)
        {
            GetLongTermHistDataResponse retRes = new GetLongTermHistDataResponse();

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

                // 検索条件取得
                SearchCondition condition = new SearchCondition();
                GetLongTermHistDataCondition(request, ref condition);

                // プロット情報取得
                HistFileCloudAccessor cloudAccessor = new HistFileCloudAccessor(storageAdapter, request.AzureTalsaroHome);
                // Results stay on the accessor (over-limit flag, SearchResult, plot list) for the
                // reply step to read.
                cloudAccessor.GetLongTermHist(condition);

                // リプライ作成
                MakeLongTermHistDataReply(ref retRes, cloudAccessor);
            }
            catch (Exception ex)
            {
                LogCloudWriter.Error("GetLongTermHistDataFunc::GetLongTermHistData() exception=<{0}>", ex.Message);
                retRes.Status = 1;
            }
            LogCloudWriter.Log("\nGetLongTermHistDataResponse:" + (retRes ?? (object)"null").ToString());
            return retRes;
        }

        /// <summary>
        /// GetLongTermHistDataリプライ作成
        /// </summary>
        /// <param name="response">response</param>
        /// <param name="accessor">accessor</param>
        static void MakeLongTermHistDataReply(ref GetLongTermHistDataResponse response, HistFileCloudAccessor accessor)
        {
            // Over the summary count limit, the search result and plots are ignored and only the
            // limit status is returned.
            if (true == accessor.HasBeenOverHistSummaryCountLimit)
            {
                response.Status = (int)RESULT_ENUM.SEARCH_HIST_SUMMARY_COUNT_OVER_LIMIT;
                LogCloudWriter.Log("GetLongTermHistDataFunc::GetLongTermHistDataReply() ret_status=SEARCH_HIST_SUMMARY_COUNT_OVER_LIMIT");
            }
            else
            {
                // Provisional status from the search; on NORMAL_END it is overwritten by the
                // string builder's result.
                response.Status = (int)accessor.SearchResult;

                if (accessor.SearchResult == HistoryAccessor.RESULT_ENUM.NORMAL_END)
                {
                    ArrayList plotList = accessor.GetLongTermHistDataPlotList();

                    // CSV情報( 送信バッファ文字列 )作成
                    string sendString = string.Empty;
                    // sendString is passed by ref and set to empty on any failure, so no partial
                    // text reaches the response.
                    response.Status = GetLongTermHistDataReplyString(plotList, ref sendString);

                    if (response.Status == (int)RESULT_ENUM.NORMAL_END)
                    {
                        // RecordNum counts plots and Bytes counts characters of the CSV text;
                        // both, and the text, are set only when building succeeded.
                        response.RecordNum = plotList.Count;
                        response.Bytes = sendString.Length;
                        response.SaveDataString = sendString;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the CSV text for a plot list: 34 with an empty string for a null list, 1 with an
        /// empty string if formatting or encoding a plot throws, otherwise NORMAL_END with the
        /// decoded text.
        /// </summary>
        static int GetLongTermHistDataReplyString(ArrayList plotList, ref string sendStr)
        {
            int ret_stat = (int)RESULT_ENUM.NORMAL_END;

            StringBuilder sb = new StringBuilder();
            string saveFileString = null;

            if (ret_stat == (int)RESULT_ENUM.NORMAL_END)
            {
                if (plotList == null)
                {
                    ret_stat = 34;
                    LogCloudWriter.Error("GetLongTermHistDataFunc::GetLongTermHistDataReplyString() recv error(plotList not found)");
                }
            }

            // スケール変換をし、CSVを作成する
            if (ret_stat == (int)RESULT_ENUM.NORMAL_END)
            {
                // Lines are accumulated as encoded bytes in memory and decoded back to one string
                // at the end.
                MemoryStream stream = new MemoryStream();
                try
                {
                    for (int i = 0; i < plotList.Count; i++)
                    {
                        string line = string.Empty;

                        // スケール変換
                        GraphPlotInfo plotInfo = (GraphPlotInfo)plotList[i];
                        // Each plot is formatted by its own convertGraphPlotInfoToCSVString, which
                        // receives the same object as its argument.
                        line = plotInfo.convertGraphPlotInfoToCSVString(plotInfo);

                        if (i < plotList.Count)
                        {
                            line += "\n";
                        }

                        // エンコード
                        byte[] bytes = AsciiCharsUtil.ConvertSjisStringToByte(line);
                        // Each line is encoded with AsciiCharsUtil.ConvertSjisStringToByte before
                        // being appended; the same bytes are later decoded by
                        // ConvertUtil.GetStringFromStream.
                        stream.Write(bytes, 0, bytes.Length);
                    }
                }
                catch (Exception ex)
                {
                    LogCloudWriter.Error("GetLongTermHistDataFunc::GetLongTermHistDataReplyString() exception=<{0}>", ex.Message);

                    sendStr = string.Empty;

                    // Returns at once, skipping the decode step and the later status checks.
                    return 1;
                }

                saveFileString = ConvertUtil.GetStringFromStream(stream);
            }
            if (ret_stat == (int)RESULT_ENUM.NORMAL_END)
            {
                if (saveFileString != null)
                {
                    sb.Append(saveFileString);
                }
            }
            if (ret_stat == (int)RESULT_ENUM.NORMAL_END)
            {
                // The result is the whole decoded stream; a null result from GetStringFromStream
                // leaves the builder, and so the text, empty.
                sendStr = sb.ToString();
            }
            else
            {
                sendStr = string.Empty ;
            }
            return ret_stat;
        }

        /// <summary>
        /// GetLongTermHistDataリクエストから過去データ取得条件取得
        /// </summary>
        /// <param name="request">request</param>
        /// <param name="condition">条件</param>
        /// <returns>処理結果(0:正常 0以外:異常)</returns>
        static int GetLongTermHistDataCondition(GetLongTermHistDataRequest request, ref SearchCondition condition)
        {
            // Same search root rule as the batch CSV path; displayTermType takes the place of the
            // CSV-only fields such as outputInterval and rows.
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
            condition.displayTermType = request.DisplayTermType;
            // ShowSignalList is assigned directly rather than copied to an array as in the batch
            // CSV path, so the condition refers to the request's own instance.
            condition.showSignalList = request.ShowSignalList;

            return (int)RESULT_ENUM.NORMAL_END;
        }
        #endregion
    }
}
