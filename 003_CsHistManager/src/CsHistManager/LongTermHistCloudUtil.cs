/*
 * Loads a project through the given cloud storage adapter and follows the ids in the historical
 * summary from project to server, driver and group, returning that group's configuration. Any
 * exception along the chain is written to the cloud log, and the method then returns null.
 */
using System;
using Talsaro.App.Common;
using Talsaro.App.DaldaVik;
using Talsaro.App.PrjManager;
using Talsaro.Utility.Log;

namespace Talsaro.App.HistManager
{
    public class LongTermHistCloudUtil
    {
        public static GroupConfig GetGroupConfig(AbsCloudStorageAdapter storageAdapter, string talsaroHome, HistoricalSummary summary)
        {
            ProjectCloudManager projectLoader = new ProjectCloudManager(storageAdapter, talsaroHome);

            ProjectConfig projectConfig = null;
            ServerConfig serverConfig = null;
            DriverConfig driverConfig = null;
            GroupConfig groupConfig = null;

            try
            {
                projectLoader.LoadProject(summary.confFileId);
                projectConfig = projectLoader.GetProjectConfig();
                serverConfig = projectConfig.GetServerById(summary.serverId);
                driverConfig = serverConfig.GetDriverById(summary.driverId);
                groupConfig = driverConfig.GetGroupById(summary.groupId);
            }
            catch (Exception ex)
            {
                LogCloudWriter.Error("LongTermHistCloudUtil::GetGroupConfig() exception=<{0}>", ex.Message);
            }

            // Null unless every lookup step completed without throwing.
            return groupConfig;
        }
    }
}
