/*
 * Gathers stateless conversion helpers for the HTTP functions. Some map history-manager summary
 * objects field by field to their DaldaVik data counterparts. The others deserialize a JSON
 * request body, compress a stream into a Base64 string, and look up a device ID in the request
 * query string.
 */
using System;
using System.IO;
using System.Collections.Specialized;
using System.Text.Json;
using System.Web;

using Talsaro.App.Common;
using Talsaro.App.DaldaVik;
using Talsaro.Utility.Log;
using Talsaro.App.HistManager;
using Microsoft.Azure.Functions.Worker.Http;

namespace Talsaro.App.CalleRel
{
    public static class ConvertUtil
    {
        /// <summary>
        /// Builds a new object with each listed field copied one to one. Item must not be null,
        /// because its fields are read directly and a null item throws NullReferenceException.
        /// </summary>
        public static HistSummaryData CreateHistSummaryData(HistoricalSummary item)
        {
            HistSummaryData data = new HistSummaryData
            {
                ProjectId = item.projectId,
                ProjectName = item.projectName,
                ServerId = item.serverId,
                ServerName = item.serverName,
                DriverId = item.driverId,
                DriverName = item.driverName,
                GroupId = item.groupId,
                GroupName = item.groupName,
                HistIndex = item.histIndex,
                HistoricalId = item.historicalId,
                HistoricalSubId = item.historicalSubId,
                PrimaryLotNumber = item.primaryLotNumber,
                PrimaryLotType = item.primaryLotType,
                SaveBeginTimeGMT = item.saveBeginTimeGMT,
                SaveEndTimeGMT = item.saveEndTimeGMT,
                ConfFileId = item.confFileId,
                DataNum = item.dataNum,
                SaveFilePath = item.saveFilePath
            };
            return data;
        }

        /// <summary>
        /// Does the same mapping as CreateHistSummaryData, plus PlotTimeGMT. The type names are
        /// fully qualified to pick the DaldaVik and HistManager types.
        /// </summary>
        public static Talsaro.App.DaldaVik.HistValueSummaryData CreateHistValueSummaryData(Talsaro.App.HistManager.HistoricalValueSummary item)
        {
            Talsaro.App.DaldaVik.HistValueSummaryData data = new Talsaro.App.DaldaVik.HistValueSummaryData
            {
                ProjectId = item.projectId,
                ProjectName = item.projectName,
                ServerId = item.serverId,
                ServerName = item.serverName,
                DriverId = item.driverId,
                DriverName = item.driverName,
                GroupId = item.groupId,
                GroupName = item.groupName,
                HistIndex = item.histIndex,
                HistoricalId = item.historicalId,
                HistoricalSubId = item.historicalSubId,
                PrimaryLotNumber = item.primaryLotNumber,
                PrimaryLotType = item.primaryLotType,
                SaveBeginTimeGMT = item.saveBeginTimeGMT,
                SaveEndTimeGMT = item.saveEndTimeGMT,
                ConfFileId = item.confFileId,
                DataNum = item.dataNum,
                SaveFilePath = item.saveFilePath,
                PlotTimeGMT = item.plotTimeGMT
            };
            return data;
        }

        /// <summary>
        /// Fills an existing object instead of creating one. A null source leaves data unchanged,
        /// while data itself is not checked for null.
        /// </summary>
        public static void CopyHistoricalSummary(HistSummaryData data, HistoricalSummary histSummary)
        {
            if (null != histSummary)
            {
                data.ProjectId = histSummary.projectId;
                data.ProjectName = histSummary.projectName;
                data.ServerId = histSummary.serverId;
                data.ServerName = histSummary.serverName;
                data.DriverId = histSummary.driverId;
                data.DriverName = histSummary.driverName;
                data.GroupId = histSummary.groupId;
                data.GroupName = histSummary.groupName;
                data.HistIndex = histSummary.histIndex;
                data.HistoricalId = histSummary.historicalId;
                data.HistoricalSubId = histSummary.historicalSubId;
                data.PrimaryLotNumber = histSummary.primaryLotNumber;
                data.PrimaryLotType = histSummary.primaryLotType;
                data.SaveBeginTimeGMT = histSummary.saveBeginTimeGMT;
                data.SaveEndTimeGMT = histSummary.saveEndTimeGMT;
                data.ConfFileId = histSummary.confFileId;
                data.DataNum = histSummary.dataNum;
                data.SaveFilePath = histSummary.saveFilePath;
            }
        }

        /// <summary>
        /// Reads the whole body as text and deserializes it with default JsonSerializer options, so
        /// property names must match case exactly. Any failure, such as an empty body or malformed
        /// JSON, is logged and yields null. A body of literal null also yields null.
        /// </summary>
        public static T GetRequestDataFromHttp<T>(HttpRequestData req) where T : class
        {
            T resData = default;
            try
            { 
                // Disposing the reader also disposes req.Body, so the body cannot be read again
                // after this call.
                using (var sr = new StreamReader(req.Body))
                {
                    string reqData = sr.ReadToEnd();
                    resData = JsonSerializer.Deserialize<T>(reqData);
                }
            }
            catch (Exception ex)
            {
                LogCloudWriter.Error("ConvertUtil::GetRequestDataFromHttp() exception=<{0}>", ex.Message);
            }
            return resData;
        }

        /// <summary>
        /// Compresses the source with DeflateComp and returns the compressed bytes as Base64. Only
        /// the compressed stream is disposed here; msSrc stays with the caller.
        /// </summary>
        public static string GetStringFromStream(MemoryStream msSrc)
        {
            using (MemoryStream msGz = DeflateComp.Compress(msSrc))
            {
                return System.Convert.ToBase64String(msGz.ToArray());
            }
        }
   
        /// <summary>
        /// Returns the value of the first query key equal, case-sensitively, to
        /// CloudDefine.DeviceIdParameterKey, or an empty string if there is none. If that key is
        /// repeated, NameValueCollection returns its values joined by commas.
        /// </summary>
        public static string GetRequestDevieId(HttpRequestData req)
        {
            string deviceId = string.Empty;
            NameValueCollection parameterCollection = HttpUtility.ParseQueryString(req.Url.Query);

            foreach (string key in parameterCollection.Keys)
            {
                if (CloudDefine.DeviceIdParameterKey == key)
                {
                    deviceId = parameterCollection[key];
                    break;
                }
            }
            return deviceId;
        }

    }
}
