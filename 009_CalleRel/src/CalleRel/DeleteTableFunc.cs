/*
 * Purges old rows from three Azure tables in each storage account. The orchestrator gets one
 * request per account, starts a DeleteTable activity for each with only the connection string, and
 * waits for all of them. Each activity connects to the account and, for every table that exists,
 * queries entities older than a cutoff and deletes them in a batch. A failure in one table is
 * logged and does not stop the others.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Talsaro.App.DaldaVik;

using Microsoft.Azure.Functions.Worker;
using Microsoft.DurableTask;

using Talsaro.Utility.Log;

namespace CalleRel
{
    public static class DeleteTableFunc
    {
        /// <summary>
        /// These negative minute offsets are added to the current time to form each cutoff. Window
        /// monitor rows older than one minute are removed, and trend and alarm rows older than five
        /// minutes.
        /// </summary>
        public static readonly int DspWinMonitorRemovalMinute = -1;
        public static readonly int TreanDataRemovalMinute = -5;
        public static readonly int AlarmEventDataRemovalMinute = -5;

        [Function(nameof(DeleteTableFunc))]
        public static async Task RunOrchestrator([OrchestrationTrigger] TaskOrchestrationContext context, List<AzureRequestBase> input)
        {
            LogCloudWriter.Log($"DeleteTableFunc RunOrchestrator. ID = '{context.InstanceId}'");

            List<Task> parallelTasks = new List<Task>();

            // Activities are started without awaiting each one, so they run in parallel;
            // Task.WhenAll then waits until every account is done. An empty list completes at
            // once.
            for (int i = 0; i < input.Count; i++)
            {
                parallelTasks.Add(context.CallActivityAsync("DeleteTable", input[i].AzureStrageConnectString));
            }
            await Task.WhenAll(parallelTasks);
        }

        [Function(nameof(DeleteTable))]
        public static void DeleteTable([ActivityTrigger] string connectString, FunctionContext executionContext)
        {
            AzureTableAdapter adapter = new AzureTableAdapter();
            // A failed connection only logs an error, and the activity still ends normally.
            if (adapter.InitAdapter(connectString))
            {
                LogCloudWriter.Log($"Delete Table at account:{CloudDefine.GetStorageAccountName(connectString)}");

                if (adapter.ExistsTable(CloudDefine.WINDOW_MONITOR_TABLE))
                {
                    DeleteWindowMonitorEntity(adapter);
                }
                if (adapter.ExistsTable(CloudDefine.REALTIME_TREND_DATA_TABLE))
                {
                    DeleteRealtimeTrendDataEntity(adapter);
                }
                if (adapter.ExistsTable(CloudDefine.ALARM_EVENT_DATA_TABLE))
                {
                    DeleteAlarmEventDataEntity(adapter);
                }
            }
            else
            {
                LogCloudWriter.Error($"DeleteTable(): Failed connect to table.");
            }
        }

        private static void DeleteRealtimeTrendDataEntity(AzureTableAdapter adapter)
        {
            try
            {
                // Example: a local time of 10:30 gives a cutoff of 10:25 local. That is converted
                // to UTC and written into an OData filter that selects rows whose Timestamp is
                // earlier.
                DateTime dt = DateTime.Now;
                dt = dt.AddMinutes(TreanDataRemovalMinute);
                DateTime utcTime = dt.ToUniversalTime();
                string filterCondition =
                    $"Timestamp lt datetime'{utcTime.ToString(CloudDefine.UtcDateTimeFormat)}'";

                List<RealtimeTrendData> tobeRemovedData = adapter.QueryData<RealtimeTrendData>(filterCondition);

                LogCloudWriter.Log(
                    $"DeleteRealtimeTrend Before DateTime:{utcTime.ToString(CloudDefine.UtcDateTimeFormat)} Count:{tobeRemovedData.Count}");

                // The query and the delete are separate steps, so rows written after the query are
                // left for a later run.
                adapter.ManipulateBatchData(AzureTableAdapter.EnumBatchType.Delete, tobeRemovedData);

                LogCloudWriter.Log($" DeleteRealtimeTrend Success.");

            }
            catch (Exception ex)
            {
                LogCloudWriter.Error($"DeleteRealtimeTrendDataEntity():{ex.Message}");
            }
        }

        private static void DeleteAlarmEventDataEntity(AzureTableAdapter adapter)
        {
            try
            {
                // Uses the same cutoff scheme as the trend table, with
                // AlarmEventDataRemovalMinute.
                DateTime dt = DateTime.Now;
                dt = dt.AddMinutes(AlarmEventDataRemovalMinute);
                DateTime utcTime = dt.ToUniversalTime();
                string filterCondition =
                    $"Timestamp lt datetime'{utcTime.ToString(CloudDefine.UtcDateTimeFormat)}'";

                List<AlarmEventData> tobeRemovedData = adapter.QueryData<AlarmEventData>(filterCondition);

                LogCloudWriter.Log($" DeleteAlarmEvent Before DateTime:{utcTime.ToString(CloudDefine.UtcDateTimeFormat)} Count:{tobeRemovedData.Count}");

                adapter.ManipulateBatchData(AzureTableAdapter.EnumBatchType.Delete, tobeRemovedData);

                LogCloudWriter.Log($" DeleteAlarmEvent Success.");
            }
            catch (Exception ex)
            {
                LogCloudWriter.Error($"DeleteAlarmEventDataEntity():{ex.Message}");
            }
        }

        private static void DeleteWindowMonitorEntity(AzureTableAdapter adapter)
        {
            try
            {
                DateTime dt = DateTime.Now;
                dt = dt.AddMinutes(DspWinMonitorRemovalMinute);
                DateTime utcTime = dt.ToUniversalTime();
                string filterCondition =
                    $"LastAccess lt datetime'{utcTime.ToString(CloudDefine.UtcDateTimeFormat)}'";

                List<DspWindowMonitor> tobeRemovedData = adapter.QueryData<DspWindowMonitor>(filterCondition);

                LogCloudWriter.Log($" DeleteWindowMonitor Before DateTime:{utcTime.ToString(CloudDefine.UtcDateTimeFormat)} Count:{tobeRemovedData.Count}");

                adapter.ManipulateBatchData(AzureTableAdapter.EnumBatchType.Delete, tobeRemovedData);

                LogCloudWriter.Log($" DeleteWindowMonitor Success.");

            }
            catch (Exception ex)
            {
                LogCloudWriter.Error($"DeleteWindowMonitorEntity():{ex.Message}");
            }
        }
    }
}
