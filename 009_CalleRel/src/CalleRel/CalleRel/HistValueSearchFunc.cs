/*
 * Runs a history value search as a Durable Functions flow. An HTTP POST to HistValueSearchStart
 * reads the request body and starts the HistValueSearchFunc orchestration. The caller gets back
 * status-check URLs, not the result. The orchestrator passes the request to the
 * SearchValueHistSummary activity. That activity turns the request into a SearchCondition, runs
 * the search through HistFileCloudAccessor against the storage the request names, and maps the
 * accessor's outcome and summaries into a HistValueSearchResponse. That response becomes the
 * orchestration output.
 */
using Talsaro.Utility.Log;
using Microsoft.Azure.Functions.Worker;
using Microsoft.DurableTask;
using Microsoft.DurableTask.Client;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Azure.Functions.Worker.Http;
using Talsaro.App.DaldaVik;
using System.Text.Json;
using Talsaro.App.HistManager;
using System.Collections;
using Talsaro.App.Common;

namespace Talsaro.App.CalleRel
{
    public static class HistValueSearchFunc
    {
        /// <summary>
        /// Orchestrator body; it does no I/O itself and returns exactly what the activity returns,
        /// so replays rebuild the output from the recorded activity result.
        /// </summary>
        [Function(nameof(HistValueSearchFunc))]
        public static async Task<HistValueSearchResponse> RunOrchestrator(
            [OrchestrationTrigger] TaskOrchestrationContext context, HistValueSearchRequest input)
        {
            // This line runs on every replay, so it may be logged several times for one instance;
            // the request dump below is guarded by IsReplaying and is written only on the first,
            // non-replay execution.
            LogCloudWriter.Log(string.Format("HistValueSearch RunOrchestrator. ID = '{0}'", context.InstanceId));
            if (!context.IsReplaying)
            {
                LogCloudWriter.Log("\nHistValueSearchRequest:" + (input != null ? input.ToString() : "null"));
            }
            HistValueSearchResponse outputs = await context.CallActivityAsync<HistValueSearchResponse>("SearchValueHistSummary", input);
            return outputs;
        }

        /// <summary>
        /// The scheduled task name must equal the orchestrator's Function name,
        /// nameof(HistValueSearchFunc); the reply is the standard check-status response, so clients
        /// poll for the search output.
        /// </summary>
        [Function("HistValueSearchStart")]
        public static async Task<HttpResponseData> HistSearchStart(
            [HttpTrigger(AuthorizationLevel.Function, "post")] HttpRequestData req,
            [DurableClient] DurableTaskClient client)
        {
            LogCloudWriter.Log("HistValueSearchStart HTTP request.");
            HistValueSearchRequest request = ConvertUtil.GetRequestDataFromHttp<HistValueSearchRequest>(req);
            string instanceId = await client.ScheduleNewOrchestrationInstanceAsync(new TaskName("HistValueSearchFunc"), request);

            LogCloudWriter.Log(string.Format("Started orchestration with ID = '{0}'", instanceId));
            return client.CreateCheckStatusResponse(req, instanceId);
        }

        /// <summary>
        /// Activity that does the actual search and never throws: every outcome, including
        /// failures, is reported through response.Status.
        /// </summary>
        [Function("SearchValueHistSummary")]
        public static HistValueSearchResponse SearchValueHistSummary([ActivityTrigger]HistValueSearchRequest request, FunctionContext executionContext)
        {
            HistValueSearchResponse response = new HistValueSearchResponse();
            try
            {
                // A missing or undeserializable request body reaches here as null and is answered
                // with ERR_INVALID_PARAM before any storage is touched.
                if(request == null)
                {
                    response.Status = (int)HistValueSearchResponse.RESULT_CODE.ERR_INVALID_PARAM;
                    return response;
                }

                AbsCloudStorageAdapter storage = AzureDefine.GetInitStorageAdapter(request);
                SearchCondition searchCondition = new SearchCondition();
                // Besides copying fields, this converts the JSON value conditions in place, so a
                // malformed condition value throws here and ends in the catch below.
                GetSearchCondition(request, ref searchCondition);

                HistFileCloudAccessor accsessor = new HistFileCloudAccessor(storage, request.AzureTalsaroHome);
                accsessor.SearchHistValueSummary(searchCondition);
                MakeHistSummaryReply(ref response, accsessor);
            }
            catch (Exception ex)
            {
                // Any exception from storage setup, condition building or the search becomes
                // ERR_UNKONWN, so the orchestration still completes with a response instead of
                // failing.
                LogCloudWriter.Error("HistValueSearchFunc::SearchValueHistSummary() exception=<{0}>", ex.Message);
                response.Status = (int)HistValueSearchResponse.RESULT_CODE.ERR_UNKONWN;
            }
            LogCloudWriter.Log("\nHistSearchResponse:" + response.ToString());
            return response;
        }

        /// <summary>
        /// Fills Status and SummaryList from the accessor's state after SearchHistValueSummary has
        /// run.
        /// </summary>
        private static void MakeHistSummaryReply(ref HistValueSearchResponse response, HistFileCloudAccessor accsessor)
        {
            // Exceeding the summary count limit overrides whatever SearchResult holds, and no
            // summaries are returned in that case.
            if (accsessor.HasBeenOverHistSummaryCountLimit)
            {
                response.Status = (int)HistValueSearchResponse.RESULT_CODE.ERR_NO_HIT_WITHIN_LIMITATION;
            }
            else
            {
                // Status takes the numeric value of HistoryAccessor.RESULT_ENUM, so in this branch
                // accessor codes and RESULT_CODE values share one field.
                response.Status = (int)accsessor.SearchResult;
                if (accsessor.SearchResult == HistoryAccessor.RESULT_ENUM.OK)
                {
                    ArrayList summaryList = accsessor.GetHistValueSummaryList();
                    // A null list on an OK result leaves SummaryList as it was constructed.
                    if(summaryList == null) return;
                    foreach(HistoricalValueSummary summary in summaryList)
                    {
                        response.SummaryList.Add(ConvertUtil.CreateHistValueSummaryData(summary));
                    }
                }
            }
        }

        /// <summary>
        /// Maps request fields one-to-one onto the condition; it always returns 0, and the caller
        /// ignores the value.
        /// </summary>
        private static int GetSearchCondition(HistValueSearchRequest request, ref SearchCondition condition)
        {
            // Plain concatenation inserts no separator between AzureTalsaroHome and the data path.
            condition.searchTargetPath = request.AzureTalsaroHome  + CloudDefine.TalsaroDataPath;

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
            condition.changePointSearch = request.ChangePointSearch;
            condition.compareType = request.CompareType;
            // The conversion replaces each element's ConditionValue in the request's own list, and
            // that same list object is then stored in the condition.
            ConvertValueSearchValue(request.ValueSearchList);
            condition.valueSearchList = request.ValueSearchList;
            return 0;
        }

        /// <summary>
        /// ConditionValue arrives as a JsonElement from deserialization; this replaces it with a
        /// CLR value matching DataType, e.g. a WORD condition holding JSON 100 becomes long 100,
        /// and a FLOAT holding 1.5 becomes double 1.5.
        /// </summary>
        private static void ConvertValueSearchValue(List<VALUE_SEARCH_CONDITION> conds)
        {
            // A null list throws here; a value that is not a JsonElement fails the cast below;
            // both surface as ERR_UNKONWN.
            foreach (VALUE_SEARCH_CONDITION valueCond in conds)
            {
                switch (valueCond.DataType)
                {
                    case Common.Define.DATA_TYPE.BIT:
                        // GetBoolean throws unless the JSON is literally true or false, so "1" or
                        // 1 are rejected.
                        valueCond.ConditionValue = ((JsonElement)valueCond.ConditionValue).GetBoolean();
                        break;
                    case Common.Define.DATA_TYPE.BYTE:
                    case Common.Define.DATA_TYPE.WORD:
                    case Common.Define.DATA_TYPE.LONG:
                    case Common.Define.DATA_TYPE.UBYTE:
                    case Common.Define.DATA_TYPE.UWORD:
                    case Common.Define.DATA_TYPE.ULONG:
                    case Common.Define.DATA_TYPE.BCD16:
                    case Common.Define.DATA_TYPE.BCD32:
                    case Common.Define.DATA_TYPE.BINARY:
                        // All integer-like types widen to long; a number with a fractional part or
                        // beyond the Int64 range throws.
                        valueCond.ConditionValue = ((JsonElement)valueCond.ConditionValue).GetInt64();
                        break;
                    case Common.Define.DATA_TYPE.FLOAT:
                    case Common.Define.DATA_TYPE.DOUBLE:
                        valueCond.ConditionValue = ((JsonElement)valueCond.ConditionValue).GetDouble();
                        break;
                    case Common.Define.DATA_TYPE.STRING:
                        valueCond.ConditionValue = ((JsonElement)valueCond.ConditionValue).GetString();
                        // Data types not listed fall through and keep their JsonElement value.
                        break;
                }
            }
        }
    }
}
