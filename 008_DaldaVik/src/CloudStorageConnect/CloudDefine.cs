/*
 * Central constants and helpers for the cloud connector: timeouts and retry settings, table and
 * path names, status codes returned by cloud functions, and the character escapes used in table
 * keys. Its path builders produce the Project#/Server#/Driver#/Group# folder layout with six-digit
 * ids. The parsing helpers pull single fields out of semicolon-separated connection strings.
 * CreatePertitionKey and CreateRowKey build Azure table keys from a device id, container, home
 * path and time, using fixed marker strings as separators. Forbidden key characters in the home
 * path are replaced first, using the CvtCharStr table.
 */
using System;
using System.Collections.Generic;
using Talsaro.App.Common;

namespace Talsaro.App.DaldaVik
{
    public static class CloudDefine
    {
        public enum EnumAdpterType
        {
            Azure
        };

        /// <summary>
        /// CalleRel(Azure Functions)のレスポンス Status。値はクライアント(HistAzureAccessor)が読む
        /// 管理サーバのステータス番号(Talsaro.App.DataManagerUtility.Error)。
        /// </summary>
        public enum ResponceStatusEnum
        {
            Successful = 0,             // OK
            ProccessingFailure = 1,     // INTERNAL_ERR
            NoProjectFile = 2,          // FILE_NOT_FOUND_ERR
            UnableInformation = 4,      // FILE_READ_ERR
            InvalidData = 14,           // COMMUNICATION_FORMAT_ERR
            NoHistoryFile = 34,         // TARGET_DATA_NOT_FOUND_ERR
            /// <summary>
            /// NoHistoryFile and NoTargetId share the value 34, so they compare equal and cannot be
            /// told apart once converted to or from an int.
            /// </summary>
            NoTargetId = 34,            // TARGET_DATA_NOT_FOUND_ERR
            OverRecordSearchLimit = 35, // SEARCH_HIST_SUMMARY_COUNT_OVER_LIMIT
        };
        public static readonly int AccessTimeout = 60000;

        public static readonly int AccessTimeoutShort = 10000;

        public static readonly int TableAccessTimeout = 5000;

        public static readonly int IoTAccessTimeout = 20000;

        public static readonly int CloudConfigRetryCnt = 5;

        public static readonly int CloudConfigRetryInterval = 1000;

        public static readonly int retryInterval = 2000;

        public static readonly string IOT_CONN_HOST_NAME_PART = "HostName=";

        public static readonly string IOT_CONN_DEVICE_ID_PART = "DeviceId=";
        public static readonly string WINDOW_MONITOR_TABLE = "TalsaroDspWindowMonitor";
        public static readonly string SEND_EVENT_TO_CORE_TABLE = "TalsaroSendEventToCore";
        public static readonly string REALTIME_TREND_DATA_TABLE = "TalsaroRealtimeTrendData";
        public static readonly string ALARM_EVENT_DATA_TABLE = "TalsaroAlarmEventData";

        public static readonly string DSP_WINDOW_REALTIME_TREND = "RealtimeTrend";
        public static readonly string DSP_WINDOW_REALTIME_ALARM = "AlarmEvent";

        public static readonly TimeSpan LEASE_INTERVAL_SHORT = TimeSpan.FromSeconds(15);
        public static readonly TimeSpan LEASE_INTERVAL_LONG = TimeSpan.FromSeconds(60);
        public static readonly char SegmentDelimiter = '/';


        public static readonly string TalsaroPath = @"/Talsaro";
        public static readonly string TalsaroConfPath = @"/Talsaro/Conf";
        public static readonly string TalsaroConfMngPath = @"/Talsaro/Conf/ConfMng";

        public static readonly string TalsaroDataPath = @"/TalsaroData";
        public static readonly string CsvTempPathBase = @"/TalsaroData/Temp/Csv";

        public static readonly string ConfIdMetaDataKey = "ConfId";

        public static readonly string ContainerNameKey = "Container";

        public static readonly string TalsaroHomeKey = "TalsaroHome";

        public static readonly string AccountNamePrefix = "AccountName=";

        public static readonly string UtcDateTimeFormat = "yyyy-MM-ddTHH:mm:ss.fffZ";

        public static readonly string RowkeyDateTimeFormat = "yyyyMMddHHmmssfff";

        public static readonly string CvtNulCharStr = "@A0x00";
        public static readonly string CvtSlashCharStr = "@A0x2f";

        /// <summary>
        /// Replacement pairs applied in row order by CreatePertitionKey. None of the replacement
        /// strings contains '\\', '#' or '?', so a later row never rewrites what an earlier row
        /// inserted.
        /// </summary>
        public static readonly string[,] CvtCharStr = new string[,]
        {
            { SegmentDelimiter.ToString(), CvtSlashCharStr },
            { "\\", "@A0x5c" },
            { "#", "@A0x23" },
            { "?", "@A0x3f" }
        };

        /// <summary>
        /// The mixed-case names are aliases with the same values, so Project and PROJECT are
        /// interchangeable in switches and comparisons.
        /// </summary>
        public enum EnumTargetLevel
        {
            PROJECT,
            SERVER,
            DRIVER,
            GROUP,
            // 003 の呼び出し側の名前
            Project = PROJECT,
            Server = SERVER,
            Driver = DRIVER,
            Group = GROUP
        };

        /// <summary>
        /// Picks the list file one level above the target level's entries. For example, SERVER with
        /// basePath "/r" and projctId 5 gives "/r/Project#000005/Server.lst". Ids are padded to six
        /// digits, and the default -1 formats as "-000001". A level value outside the four named
        /// ones gives an empty string.
        /// </summary>
        public static string GetHistLstFilePath(EnumTargetLevel level, string basePath, int projctId = -1, int serverId = -1, int driverId = -1)
        {
            string filePath = string.Empty;
            switch (level)
            {
                case EnumTargetLevel.PROJECT:
                    filePath = $@"{basePath}/Project.lst";
                    break;

                case EnumTargetLevel.SERVER:
                    filePath = $@"{basePath}/Project#{projctId:000000}/Server.lst";
                    break;

                case EnumTargetLevel.DRIVER:
                    filePath = $@"{basePath}/Project#{projctId:000000}/Server#{serverId:000000}/Driver.lst";
                    break;

                case EnumTargetLevel.GROUP:
                    filePath = $@"{basePath}/Project#{projctId:000000}/Server#{serverId:000000}/Driver#{driverId:000000}/Group.lst";
                    break;
            }
            return filePath;
        }

        public static string GetHistDataDirPath(GroupConfig groupConfig, string histRootPath)
        {
            return GetHistDataPath(histRootPath, groupConfig.GetProjectId(), groupConfig.GetServerId(), groupConfig.GetDriverId(), groupConfig.GroupID);
        }

        /// <summary>
        /// Absolute group folder under basePath, with no trailing slash. For example, "/r", 1, 2,
        /// 3, 4 gives "/r/Project#000001/Server#000002/Driver#000003/Group#000004".
        /// </summary>
        public static string GetHistDataPath(string basePath, int projctId, int serverId, int driverId, int groupId)
        {
            return $@"{basePath}/Project#{projctId:000000}/Server#{serverId:000000}/Driver#{driverId:000000}/Group#{groupId:000000}";
        }
        /// <summary>
        /// Relative form with no base path and a trailing '/', unlike the overloads above.
        /// </summary>
        public static string GetHistDataDirPath(int projectId, int serverId, int driverId, int groupId)
        {
            return $@"Project#{projectId:000000}/Server#{serverId:000000}/Driver#{driverId:000000}/Group#{groupId:000000}/";
        }

        /// <summary>
        /// True only when at least one entry ends with "/Talsaro" and at least one ends with
        /// "/TalsaroData". The two entries need not share a parent. For example, {"x/Talsaro",
        /// "y/TalsaroData"} gives true.
        /// </summary>
        public static bool IsTalsaroHome(string[] folders)
        {
            var folder_list = new List<string>(folders);
            var indexTalsaro = folder_list.FindIndex(i => i.EndsWith(TalsaroPath));
            var indexTalsaroData = folder_list.FindIndex(i => i.EndsWith(TalsaroDataPath));
            return (-1 != indexTalsaro && -1 != indexTalsaroData);
        }

        /// <summary>
        /// When CloudSpecifyGroup is off, every group qualifies. Otherwise the group must appear
        /// under the matching server and driver in CloudRegistTargets. The break only ends the
        /// group scan, but once isTarget is true it is never reset.
        /// </summary>
        public static bool IsCloudTargetGroup(ProjectConfig projectConfig, int serverId, int driverId, int groupId)
        {
            bool isTarget = false;
            if (false == projectConfig.CloudSpecifyGroup)
            {
                isTarget = true;
            }
            else
            {
                foreach (var server in projectConfig.CloudRegistTargets)
                {
                    if (server.ServerId == serverId)
                    {
                        foreach (var driver in server.Drivers)
                        {
                            if (driver.DriverId == driverId)
                            {
                                foreach (var group in driver.Groups)
                                {
                                    if (group.GroupId == groupId)
                                    {
                                        isTarget = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return isTarget;
        }

        /// <summary>
        /// Splits on ';' and returns the value of the first segment that starts with "AccountName="
        /// exactly. For example, "X=y;AccountName=acct" gives "acct". If no segment matches, the
        /// result is an empty string.
        /// </summary>
        public static string GetStorageAccountName(string storageConnStr)
        {
            string accountNmae = string.Empty;
            var splitSrc = storageConnStr.Split(';');
            foreach (var src in splitSrc)
            {
                if (src.StartsWith(AccountNamePrefix))
                {
                    accountNmae = src.Substring(AccountNamePrefix.Length);
                    break;
                }
            }
            return accountNmae;
        }

        /// <summary>
        /// Same scan as GetStorageAccountName, but for the "DeviceId=" segment. If no segment
        /// matches, the result is an empty string.
        /// </summary>
        public static string GetCloudDeviceId(string deviceConnetSetting)
        {
            string deviceId = string.Empty;
            var splitSrc = deviceConnetSetting.Split(';');
            foreach (var src in splitSrc)
            {
                if (src.StartsWith(IOT_CONN_DEVICE_ID_PART))
                {
                    deviceId = src.Substring(IOT_CONN_DEVICE_ID_PART.Length);
                    break;
                }
            }
            return deviceId;
        }

        /// <summary>
        /// Escapes the home path and then joins the parts with the two marker strings. For example,
        /// device "d1", container "c1" and home "/h#1" give "d1@A0x00c1@A0x2f@A0x2fh@A0x231". The
        /// device id and container name are not escaped.
        /// </summary>
        public static string CreatePertitionKey(string deviceId, string containerName, string talsaroHome)
        {
            string convTalsaroHome = talsaroHome;
            for (int i = 0; i < CvtCharStr.GetLength(0); i++)
            {
                convTalsaroHome = convTalsaroHome.Replace(CvtCharStr[i, 0], CvtCharStr[i, 1]);
            }

            return deviceId + CvtNulCharStr + containerName + CvtSlashCharStr + convTalsaroHome;
        }

        /// <summary>
        /// Without a time, the current UTC time is used. A supplied time is formatted as given and
        /// not converted. The result is the 17-digit time, then the offset padded to three digits,
        /// then the marker and the device id. For example, offset 7 adds "007". An offset above 999
        /// or below 0 breaks the fixed width.
        /// </summary>
        public static string CreateRowKey(string deviceId, DateTime? dateTime = null, short offset = 0)
        {
            if (false == dateTime.HasValue)
            {
                dateTime = DateTime.Now.ToUniversalTime();
            }
            string targetDateTime = dateTime.Value.ToString(RowkeyDateTimeFormat);

            return targetDateTime + offset.ToString("000") + CvtNulCharStr + deviceId;
        }

        public static string DeviceIdParameterKey = "deviceid";
    }
}
