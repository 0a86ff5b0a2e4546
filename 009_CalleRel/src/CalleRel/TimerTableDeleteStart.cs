/*
 * Drives the table purge every minute. A timer function keeps a cached list of storage-account
 * requests built from IoT Hub device twins, starts a DeleteTableFunc orchestration with that list,
 * and waits for it to finish. The cache, the run counter and the registry manager are static, so
 * they last across timer runs within one host process and are rebuilt when the process restarts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

using Talsaro.App.Common;
using Talsaro.App.DaldaVik;
using Talsaro.Utility.Log;

using Microsoft.Azure.Functions.Worker;
using Microsoft.DurableTask.Client;
using Microsoft.Azure.Devices;
using Talsaro.App.CalleRel;

namespace CalleRel
{
    public class TimerTableDeleteStart
    {
        /// <summary>
        /// Created on first use from the connection string in the environment variable named by
        /// AzureDefine.IoTHubConnectString.
        /// </summary>
        private static Lazy<RegistryManager> lazyRegManager = new Lazy<RegistryManager>(InitializeRegistryManager);
        private static RegistryManager registryManager => lazyRegManager.Value;

        private static List<CloudConfig> CloudConfigs = new List<CloudConfig>();
        private static List<AzureRequestBase> requestList = new List<AzureRequestBase>();
        /// <summary>
        /// Counts timer runs in this process and drives the refresh every tenth run.
        /// </summary>
        private static int execCnt = 0;

        private static RegistryManager InitializeRegistryManager()
        {
            IDictionary dic = Environment.GetEnvironmentVariables();
            string connStr = (string)dic[AzureDefine.IoTHubConnectString];
            return RegistryManager.CreateFromConnectionString(connStr);
        }

        /// <summary>
        /// The six-field schedule fires at second 0 of every minute.
        /// </summary>
        [Function(nameof(TimerTableDeleteStart))]
        public async Task Run([TimerTrigger("0 * * * * *")] TimerInfo myTimer, [DurableClient] DurableTaskClient client)
        {
            LogCloudWriter.Log($"Delete Table Function Start.'");
            execCnt++;
            // Refreshes when the cache is empty or on runs 10, 20, 30 and so on, so runs 2 to 9
            // reuse the list from run 1. If no configs are found, the empty list makes every run
            // query again.
            if (CloudConfigs.Count == 0 || execCnt % 10 == 0)
            {
                CloudConfigs = await this.GetCloudConfigs();
                requestList = this.CreateRequetList(CloudConfigs);
            }

            string instanceId = await client.ScheduleNewOrchestrationInstanceAsync(nameof(DeleteTableFunc), requestList);
            LogCloudWriter.Log($"Started orchestration with ID = '{instanceId}'.");

            // Waiting here makes each timer run cover one full purge before it logs the next
            // schedule. Inputs and outputs are not fetched.
            await client.WaitForInstanceCompletionAsync(instanceId, false);
            LogCloudWriter.Log("Auto Delete Function End.");

            if (null != myTimer.ScheduleStatus)
            {
                LogCloudWriter.Log($"Delete Table Function Next schedule at: {myTimer.ScheduleStatus.Next}");
            }
        }

        /// <summary>
        /// Keeps one request per storage account name: a config is skipped when its account already
        /// has a request. An account whose adapter fails to initialize is not recorded, so a later
        /// config for the same account can still add it. Only the connection string is carried
        /// over.
        /// </summary>
        private List<AzureRequestBase> CreateRequetList(List<CloudConfig> configs)
        {
            List<AzureRequestBase> requestList = new List<AzureRequestBase>();
            List<string> storageAccount = new List<string>();

            int listIdx;
            foreach (var config in configs)
            {
                var storageName = CloudDefine.GetStorageAccountName(config.StorageConnectString);
                listIdx = storageAccount.FindIndex(x => x == storageName);
                if (listIdx == -1)
                {
                    using (AzureStorageAdapter adapter = new AzureStorageAdapter())
                    {
                        if (adapter.InitAdpter(config.StorageConnectString, config.StorageContainerName))
                        {
                            requestList.Add(new AzureRequestBase()
                            {
                                AzureStrageConnectString = config.StorageConnectString,
                            });
                            storageAccount.Add(storageName);
                        }
                    }
                }
            }
            return requestList;
        }

        private async Task<List<CloudConfig>> GetCloudConfigs()
        {
            List<CloudConfig> ret = new List<CloudConfig>();
            // Reads all device twins in pages of 50 and keeps the parsed desired properties of
            // enabled devices only. Null parse results are dropped.
            var query = registryManager.CreateQuery("SELECT * FROM devices", 50);
            try
            {
                while (query.HasMoreResults)
                {
                    IEnumerable<Microsoft.Azure.Devices.Shared.Twin> page = await query.GetNextAsTwinAsync();
                    foreach (Microsoft.Azure.Devices.Shared.Twin twin in page)
                    {
                        if (twin.Status == DeviceStatus.Enabled)
                        {
                            CloudConfig config = AzureIoTDeviceAdapter.ParseDeviceProperties(twin.Properties.Desired);
                            if (null != config) ret.Add(config);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // After an error, the configs gathered before it are still returned, and Run
                // caches that partial list until its next refresh.
                LogCloudWriter.Error(ex.Message);
            }

            return ret;
        }

    }
}
