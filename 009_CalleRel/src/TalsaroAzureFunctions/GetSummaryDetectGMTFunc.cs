/*
 * Serves an admin HTTP POST that finds the history-file recording-start summary nearest a given
 * GMT time for one project, server, driver and group. Run parses the body and builds a storage
 * adapter. GetSummaryDetectGMT then calls RecvSummaryDetect to turn the request's IDs into a
 * linked config chain and to pull out the time and position. After that it picks a previous, equal
 * or next lookup on HistFileCloudAccessor. The resulting status always reaches the JSON response,
 * but summary fields are copied into it only when the lookup succeeded.
 */
using System;
using System.Threading.Tasks;

using Microsoft.Azure.Functions.Worker;
using Microsoft.Azure.Functions.Worker.Http;

using Talsaro.App.Common;
using Talsaro.App.DaldaVik;
using Talsaro.Utility.Log;
using Talsaro.App.HistManager;
using Microsoft.Extensions.Logging;


namespace Talsaro.App.CalleRel
{
    public class GetSummaryDetectGMTFunc
    {
        public GetSummaryDetectGMTFunc(ILoggerFactory loggerFactory)
        {
        }

        [Function("GetSummaryDetectGMT")]
        public async Task<HttpResponseData> Run([HttpTrigger(AuthorizationLevel.Admin, "post")] HttpRequestData req)
        {
            // ログ出力
            LogCloudWriter.Log("GetSummaryDetectGMT HTTP request.");

            HttpResponseData response = req.CreateResponse();
            GetSummaryDetectGMTResponse ret = new GetSummaryDetectGMTResponse();

            try
            {
                GetSummaryDetectGMTRequest request = ConvertUtil.GetRequestDataFromHttp<GetSummaryDetectGMTRequest>(req);
                LogCloudWriter.Log("\nGetSummaryDetectGMTRequest" + ':' + (request==null ? "null" : request.ToString()));
                if( request == null )
                {
                    ret.Status = (int)CloudDefine.ResponceStatusEnum.InvalidData;
                    await response.WriteAsJsonAsync(ret);
                    return response;
                }
                AbsCloudStorageAdapter storageAdapter = AzureDefine.GetInitStorageAdapter(request);

                // 指定設備の指定時刻直近ヒストリファイル収録開始サマリを取得
                HistoricalSummary histSummary;
                ret.Status = GetSummaryDetectGMT(storageAdapter, request, out histSummary);
                // Both checks are needed: the copy happens only with a Successful status and a
                // non-null summary, so on any failure the response carries just the status.
                if( ret.Status == (int)CloudDefine.ResponceStatusEnum.Successful && histSummary != null )
                {
                    ret.CopyFromHistSummaryData(ConvertUtil.CreateHistSummaryData(histSummary));
                }
            }
            catch(Exception e)
            {
                LogCloudWriter.Error("GetSummaryDetectGMTFunc::Run() exception=<{0}>", e.Message);
                // This catch handles exceptions from parsing the request or building the adapter.
                // Storage lookups have their own catch in GetSummaryDetectGMT and come back as a
                // status instead.
                ret.Status = (int)CloudDefine.ResponceStatusEnum.ProccessingFailure;
            }
            LogCloudWriter.Log("\nGetSummaryDetectGMTResponse" + ':' + ret.ToString());
            await response.WriteAsJsonAsync(ret);
            return response;
        }

        /// <summary>
        /// GetSummaryDetectGMT() … ヒストリファイル収録開始サマリ指定GMT取得
        /// </summary>
        /// <param name="storageAdapter">ストレージアダプタ</param>
        /// <param name="request">取得対象指定受信変数</param>
        /// <param name="histSummary">取得結果サマリ</param>
        private int GetSummaryDetectGMT(AbsCloudStorageAdapter storageAdapter, GetSummaryDetectGMTRequest request, out HistoricalSummary histSummary)
        {
            histSummary = null;
            // The search root is the request's home path plus the shared data path, and the same
            // root is passed to whichever lookup runs below.
            string searchTargetPath = request.AzureTalsaroHome + CloudDefine.TalsaroDataPath;
            int status = 0;
            GroupConfig searchGroupConfig = null;

            // These initial values are overwritten, because RecvSummaryDetect assigns all three
            // out parameters before any of them is read.
            DateTime detectTimeGMT = DateTime.Now;

            DetectGMTPositionType position = new DetectGMTPositionType();

            // 受信データの取得
            status = RecvSummaryDetect(request, out searchGroupConfig, out detectTimeGMT, out position);

            // ヒストリーファイルアクセス
            if( status==(int)CloudDefine.ResponceStatusEnum.Successful )
            {
                try
                {
                    HistFileCloudAccessor histFileAccessor = new HistFileCloudAccessor(storageAdapter, request.AzureTalsaroHome);

                    // Exactly one lookup runs for each known position. A position other than Prev,
                    // Equals or Next runs none, so histSummary stays null and the status becomes
                    // NoHistoryFile.
                    if( position == DetectGMTPositionType.Prev )
                    {
                        histSummary = histFileAccessor.FindHistoricalPrevSummary(searchGroupConfig, detectTimeGMT, searchTargetPath);
                    }
                    else if( position == DetectGMTPositionType.Equals )
                    {
                        histSummary = histFileAccessor.FindHistoricalSummary(searchGroupConfig, detectTimeGMT, searchTargetPath);
                    }
                    else if( position == DetectGMTPositionType.Next )
                    {
                        histSummary = histFileAccessor.FindHistoricalNextSummary(searchGroupConfig, detectTimeGMT, searchTargetPath);
                    }
                    if( histSummary == null )
                    {
                        // ヒストリーファイルが見つからない
                        status = (int)CloudDefine.ResponceStatusEnum.NoHistoryFile;
                    }
                }
				catch (Exception e)
				{
                    LogCloudWriter.Error("GetSummaryDetectGMTFunc::GetSummaryDetectGMT() exception=<{0}>", e.Message);
                    // The failure is logged and returned as a status rather than rethrown, so Run
                    // still writes a normal response carrying ProccessingFailure.
                    status = (int)CloudDefine.ResponceStatusEnum.ProccessingFailure;
				}
            }
            return status;
        }

        /// <summary>
        /// RecvSummaryDetect() … ヒストリファイル収録開始サマリ指定GMT取得受信
        /// </summary>
        /// <param name="req">取得対象指定受信変数</param>
        /// <param name="searchGroupConfig">指定グループコンフィグ</param>
        /// <param name="detectTimeGMT">指定タイム</param>
        /// <param name="position">指定位置区分</param>
        private int RecvSummaryDetect(GetSummaryDetectGMTRequest req, out GroupConfig searchGroupConfig , out DateTime detectTimeGMT, out DetectGMTPositionType position)
        {
            // This method always returns 0, and the caller's success check on that value decides
            // whether any lookup runs.
            int status = 0;
            position = req.Pos;
            int projectId = req.ProjectId;
            int serverId = req.ServerId;
            int driverId = req.DriverId;
            int groupId = req.GroupId;
            detectTimeGMT = req.DetectTimeGMT;
            // Builds a minimal parent chain with only IDs set: project, then server, then driver,
            // then group. The single GroupConfig passed to the lookup therefore carries all four
            // IDs through its parent links.
            ProjectConfig projectConfig = new ProjectConfig();
            projectConfig.ProjectId = projectId;
            ServerConfig serverConfig = new ServerConfig();
            serverConfig.ServerId = serverId;
            serverConfig.ParentProjectConfig = projectConfig;
            DummyDriverConfig driverConfig = new DummyDriverConfig();
            driverConfig.DriverId = driverId;
            driverConfig.ParentServerConfig = serverConfig;
            searchGroupConfig = new GroupConfig();
            searchGroupConfig.GroupID = groupId;
            searchGroupConfig.ParentDriverConfig = driverConfig;
            return status;
        }

    }
}
