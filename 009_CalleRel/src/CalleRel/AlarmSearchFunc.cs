/*
 * Serves alarm searches through a Durable Functions chain. The HTTP starter reads a POSTed JSON
 * body into an AlarmSearchRequest, schedules the orchestrator and returns the status-check
 * response at once. The orchestrator passes the request unchanged to the AlarmSearch activity and
 * returns its response as the orchestration output. The activity does all the storage work: it
 * builds a storage adapter from the request, loads the current project file, copies the request
 * into a SearchCondition, runs the alarm search and maps the accessor's result and alarm list into
 * the response.
 */
using System;
using System.Threading.Tasks;
using Talsaro.App.DaldaVik;
using Talsaro.App.HistManager;
using Microsoft.Azure.Functions.Worker;
using Microsoft.Azure.Functions.Worker.Http;
using Microsoft.DurableTask;
using Microsoft.DurableTask.Client;
using Talsaro.Utility.Log;

namespace Talsaro.App.CalleRel
{
    public static class AlarmSearchFunc
    {
        [Function(nameof(AlarmSearchFunc))]
        public static async Task<AlarmSearchResponse> RunOrchestrator(
            [OrchestrationTrigger] TaskOrchestrationContext context, AlarmSearchRequest input)
        {
            LogCloudWriter.Log($"AlarmSearch RunOrchestrator. ID = '{context.InstanceId}'");
            if (!context.IsReplaying)
            {
                // Guarded by IsReplaying so the request is logged once, on first execution, and
                // not again each time the framework replays the orchestrator.
                LogCloudWriter.Log($"\nAlarmSearchRequest:{(input != null ? input.ToString() : "null")}");
            }

            // Awaiting the activity checkpoints the orchestration, so on replay the stored result
            // is returned instead of running the search again.
            var outputs = await context.CallActivityAsync<AlarmSearchResponse>("AlarmSearch", input);

            return outputs;
        }

        [Function("AlarmSearchStart")]
        public static async Task<HttpResponseData> HistSearchStart(
            [HttpTrigger(Microsoft.Azure.Functions.Worker.AuthorizationLevel.Function, "post")] HttpRequestData req,
            [DurableClient] DurableTaskClient client)
        {
            LogCloudWriter.Log($"AlarmSearchStart HTTP request.");

            // This is null when the body is empty or not valid JSON. That null still starts an
            // orchestration, and the activity answers it with an error status.
            AlarmSearchRequest request = ConvertUtil.GetRequestDataFromHttp<AlarmSearchRequest>(req);

            string instanceId = await client.ScheduleNewOrchestrationInstanceAsync(nameof(AlarmSearchFunc), request);
            LogCloudWriter.Log($"Started orchestration with ID = '{instanceId}'");

            return client.CreateCheckStatusResponse(req, instanceId);
        }

        [Function(nameof(AlarmSearch))]
        public static AlarmSearchResponse AlarmSearch([ActivityTrigger] AlarmSearchRequest request, FunctionContext executionContext)
        {
            AlarmSearchResponse response = new AlarmSearchResponse();
            try
            {
                // A null request returns the history-accessor error status without touching
                // storage.
                if (null == request)
                {
                    response.Status = (int)(HistoryAccessor.RESULT_ENUM.RESULT_ERROR_FROM_HISTORY_ACCESSOR);
                    return response;
                }

                AbsCloudStorageAdapter adapter = AzureDefine.GetInitStorageAdapter(request);

                // プロジェクト設定反映
                var projManager = new PrjManager.ProjectCloudManager(adapter, request.AzureTalsaroHome);
                // A project that fails to load throws, so the catch below sets Status to 1.
                if (!projManager.LoadProject(projManager.GetCurrentProjectFile()))
                {
                    throw new ApplicationException("Read Project File Failed.");
                }
                var prjConfig = projManager.GetProjectConfig();

                // 検索条件セット
                SearchCondition condition = new SearchCondition();
                GetSearchCondition(request, ref condition);

                // 検索エンジンの生成
                HistFileCloudAccessor accessor
                    = new HistFileCloudAccessor(adapter, request.AzureTalsaroHome);
                accessor.projectConfig = prjConfig;

                // 検索
                accessor.SearchAlarm(condition);

                MakeAlarmReply(ref response, accessor);
            }
            catch (Exception ex)
            {
                LogCloudWriter.Error("AlarmSearchFunc::AlarmSearch() exception=<{0}>", ex.Message);

                // Any exception above ends here with Status 1, including a failed cast of an alarm
                // list element, and any alarms already added stay in the response.
                response.Status = 1;
            }

            LogCloudWriter.Log($"\nAlarmSearchResponse:{response}");

            return response;
        }

        private static void MakeAlarmReply(ref AlarmSearchResponse response, HistFileCloudAccessor accessor)
        {
            // The over-limit flag takes priority: the status reports the limit and no alarms are
            // copied, whatever SearchResult holds.
            if (accessor.HasBeenOverAlarmCountLimit)
            {
                response.Status = (int)HistoryAccessor.RESULT_ENUM.RESULT_ALARM_COUNT_IS_OVER_LIMIT;
            }
            else
            {
                response.Status = (int)accessor.SearchResult;
                // Alarms are copied only on RESULT_OK; any other result returns just the status
                // and adds no alarms.
                if (HistoryAccessor.RESULT_ENUM.RESULT_OK == accessor.SearchResult)
                {
                    System.Collections.ArrayList alarmList = accessor.GetAlarmList();
                    // The foreach casts each ArrayList element to Common.AlarmInfo, so an element
                    // of another type throws InvalidCastException.
                    foreach (Common.AlarmInfo info in alarmList)
                    {
                        response.AlarmSearchResultList.Add(info);
                    }
                }
            }
        }

        private static int GetSearchCondition(AlarmSearchRequest request, ref SearchCondition condition)
        {
            condition.searchTargetPath = request.AzureTalsaroHome + CloudDefine.TalsaroDataPath;
            condition.projectId = request.ProjectId;
            condition.serverId = request.ServerId;
            condition.driverId = request.DriverId;
            condition.groupId = request.GroupId;

            condition.isAllPeriod = request.IsAllPeriod;
            condition.searchBeginTimeLocal = request.SearchBeginTimeLocal;
            condition.searchEndTimeLocal = request.SearchEndTimeLocal;
            condition.alarmMessage = request.AlarmMessage;
            condition.alarmCount = request.AlarmCount;
            condition.raisesErrorWhenOverAlarmCount = request.RaisesErrorWhenOver;
            condition.searchKind = request.SearchKind;

            return 0;
        }

    }
}
