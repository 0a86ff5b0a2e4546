/*
 * Every 20 minutes, collects storage settings from the desired properties of all enabled IoT Hub
 * device twins. Configs are grouped by storage account, and each distinct container in an account
 * is opened once. Its directory tree is walked to find home directories, which
 * CloudDefine.IsTalsaroHome detects. Each container then becomes an AutoDeleteRequest listing
 * those homes, and the whole list is passed to one AutoDeleteFunc orchestration. The timer
 * invocation waits until that orchestration completes.
 */
using Microsoft.Azure.Devices;
using Microsoft.Azure.Devices.Shared;
using Microsoft.Azure.Functions.Worker;
using Microsoft.DurableTask;
using Microsoft.DurableTask.Client;
using Talsaro.App.Common;
using Talsaro.App.DaldaVik;
using Talsaro.Utility.Log;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Talsaro.App.CalleRel
{
    public class TimerAutoDeleteStart
    {
        /// <summary>
        /// Shared static client built on first access from GetCloudConfigs; Lazy's default
        /// thread-safe mode creates a single RegistryManager even if invocations overlap.
        /// </summary>
        private static Lazy<RegistryManager> lazyRegManager =  new Lazy<RegistryManager>(InitializeRegistryManager);
        private static RegistryManager registryManager => lazyRegManager.Value;
        /// <summary>
        /// Reads the IoT Hub connection string from the environment at first use, not at startup.
        /// </summary>
        private static RegistryManager InitializeRegistryManager()
        {
            IDictionary envset = Environment.GetEnvironmentVariables();
            string connectString = (string)envset[AzureDefine.IoTHubConnectString];
            return RegistryManager.CreateFromConnectionString(connectString);
        }


        public TimerAutoDeleteStart()
        {
        }

        /// <summary>
        /// Six-field cron with seconds: fires at second 0 of minutes 0, 20 and 40 of every hour.
        /// </summary>
        [Function("TimerAutoDeleteStart")]
        public async Task Run(
            [TimerTrigger("0 */20 * * * *")] TimerInfo myTimer,
            [DurableClient] DurableTaskClient client)
        {
            LogCloudWriter.Log("Auto Delete Function Start.'");

            List<CloudConfig> configs = await GetCloudConfigs();
            List<(CloudConfig, List<string>)> autoDeleteList = CreateAutoDeleteList(configs);
            List<AutoDeleteRequest> requestList = CreateRequestList(autoDeleteList);
            
            // Scheduled even when no device yields a config, in which case the orchestration
            // receives an empty list.
            string instanceId = await client.ScheduleNewOrchestrationInstanceAsync(new TaskName("AutoDeleteFunc"), requestList);

            LogCloudWriter.Log(string.Format("Started orchestration with ID = '{0}'.", instanceId));

            // The timer call stays open until the deletion orchestration finishes, so its duration
            // is that of the whole cleanup.
            await client.WaitForInstanceCompletionAsync(instanceId);
            LogCloudWriter.Log(string.Format("Auto Delete Function End."));


            // ScheduleStatus can be null, so the next-run log is written only when it is present.
            if (myTimer.ScheduleStatus != null)
            {
                LogCloudWriter.Log($"Auto Delete Next schedule at: {myTimer.ScheduleStatus.Next}");
            }
        }

        /// <summary>
        /// One request per container entry, carrying that config's connection string, container
        /// name and discovered homes.
        /// </summary>
        private List<AutoDeleteRequest> CreateRequestList(List<(CloudConfig config, List<string> homeList)> autoDeleteList)
        {
            List<AutoDeleteRequest> requestList = new List<AutoDeleteRequest>();
            foreach ((CloudConfig config, List<string> homeList) pair in autoDeleteList)
            {
                requestList.Add(new AutoDeleteRequest()
                {
                    AzureStrageConnectString = pair.config.StorageConnectString,
                    AzureStrageContainerName = pair.config.StorageContainerName,
                    TalsaroHomes = pair.homeList
                });
            }
            return requestList;
        }

        /// <summary>
        /// Two passes: configs are bucketed by storage account name parsed from their connection
        /// strings, then each bucket is reduced to one entry per container name. E.g. three configs
        /// on account A with containers x, x, y yield two entries, x (from the first config) and y.
        /// </summary>
        private List<(CloudConfig config,List<string> homeList)> CreateAutoDeleteList(List<CloudConfig> configs)
        {
            Dictionary<string, List<CloudConfig>> storageAccountMap = new Dictionary<string, List<CloudConfig>>();
            List<(CloudConfig,List<string>)> ret = new List<(CloudConfig, List<string>)>();
            string storageAccountName;
            foreach (CloudConfig config in configs)
            {
                storageAccountName = CloudDefine.GetStorageAccountName(config.StorageConnectString);
                if (storageAccountMap.ContainsKey(storageAccountName))
                {
                    storageAccountMap[storageAccountName].Add(config);
                }
                else
                {
                    storageAccountMap.Add(storageAccountName, new List<CloudConfig>() { config });
                }
            }
            foreach (List<CloudConfig> homeSetsInOneAccount in storageAccountMap.Values)
            {
                List<(CloudConfig, List<string>)> containerPathList = new List<(CloudConfig, List<string>)>();
                foreach (CloudConfig config in homeSetsInOneAccount)
                {
                    // Only the first config seen for a container name within an account is kept;
                    // later ones with the same name are skipped.
                    int pos = containerPathList.FindIndex(delegate ((CloudConfig config, List<string> list) i) { return i.config.StorageContainerName == config.StorageContainerName; });
                    if (-1 == pos)
                    {
                        using (AzureStorageAdapter adapter = new AzureStorageAdapter())
                        {
                            // If the adapter fails to initialize, nothing is added, so a later
                            // config naming the same container gets another attempt.
                            if (adapter.InitAdpter(config.StorageConnectString, config.StorageContainerName))
                            {
                                containerPathList.Add((config, GetMiradaHomeList(adapter)));
                            }
                        }
                    }
                }
                ret.AddRange(containerPathList);
            }
            return ret;
        }

        /// <summary>
        /// The catch wraps the whole recursive walk, so one listing failure discards every home
        /// found so far in this container and yields an empty list.
        /// </summary>
        private List<string> GetMiradaHomeList(AzureStorageAdapter adapter)
        {
            List<string> ret = new List<string>();
            try
            {
                // Empty path lists the container's top-level directories as the starting points.
                string[] searchChildren = adapter.GetDirectories("", "");
                ret.AddRange(GetChildrenTalsaroHome(adapter, searchChildren));
            }
            catch (Exception ex)
            {
                LogCloudWriter.Error(ex.Message);
            }
            return ret;
        }

        /// <summary>
        /// Depth-first search: a directory whose children mark it as a home is recorded and not
        /// descended into; otherwise its non-empty child list is searched recursively.
        /// </summary>
        private List<string> GetChildrenTalsaroHome(AzureStorageAdapter adapter, string[] searchChildren)
        {
            List<string> ret = new List<string>();
            foreach (string childPath in searchChildren)
            {
                string[] grandChildren = adapter.GetDirectories(childPath, "");
                if (CloudDefine.IsTalsaroHome(grandChildren))
                {
                    ret.Add(childPath);
                }
                else if (0 < grandChildren.Length)
                {
                    // Directories with no children end that branch without being recorded.
                    ret.AddRange(GetChildrenTalsaroHome(adapter, grandChildren));
                }
            }
            return ret;
        }

        /// <summary>
        /// Pages through all device twins 50 at a time and keeps a config for each enabled device
        /// whose desired properties parse to a non-null CloudConfig.
        /// </summary>
        private async Task<List<CloudConfig>> GetCloudConfigs()
        {
            List<CloudConfig> ret = new List<CloudConfig>();
            var query = registryManager.CreateQuery("SELECT * FROM devices", 50);
            try
            {
                while (query.HasMoreResults)
                {
                    var page = await query.GetNextAsTwinAsync();
                    foreach (var twin in page)
                    {
                        if (DeviceStatus.Enabled == twin.Status)
                        {
                            CloudConfig config = AzureIoTDeviceAdapter.ParseDeviceProperties(twin.Properties.Desired);
                            if (config != null) ret.Add(config);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An error mid-query is logged and the configs gathered from earlier pages are
                // still returned.
                LogCloudWriter.Error(ex.Message);
            }
            return ret;
        }

        /// <summary>
        /// Treats two configs as equal when their container names match, with two nulls equal; the
        /// hash uses the container name, consistent with Equals.
        /// </summary>
        private class SameStorageContainer : EqualityComparer<CloudConfig>
        {
            public override bool Equals(CloudConfig c1, CloudConfig c2)
            {
                if (c1 == null && c2 == null) return true;
                else if (c1 == null || c2 == null) return false;
                else return c1.StorageContainerName == c2.StorageContainerName;
            }
            public override int GetHashCode(CloudConfig c)
            {
                return c.StorageContainerName.GetHashCode();
            }
        }
    }
}
