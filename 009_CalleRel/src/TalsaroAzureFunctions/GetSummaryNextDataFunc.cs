/*
 * Serves an admin HTTP POST that steps from one known history recording-start summary to the next
 * or previous one. Run parses the body. GetSummaryNexData rebuilds the current summary from the
 * request's fields through RecvHistoricalSummaryForNextData, then asks HistFileCloudAccessor for
 * the neighbouring summary in the direction given by IsNext. The status and whatever summary came
 * back are copied into the response. The response is always written as JSON, including after a
 * null request or an exception.
 */
using System;
using System.Threading.Tasks;

using Microsoft.Azure.Functions.Worker;
using Microsoft.Azure.Functions.Worker.Http;

using Talsaro.App.HistManager;
using Talsaro.App.DaldaVik;
using Talsaro.Utility.Log;
using Microsoft.Extensions.Logging;

namespace Talsaro.App.CalleRel
{
    public class GetSummaryNextDataFunc
    {
        public GetSummaryNextDataFunc(ILoggerFactory loggerFactory)
        {
        }

        [Function("GetSummaryNextData")]
        public async Task<HttpResponseData> Run([HttpTrigger(AuthorizationLevel.Admin, "post")] HttpRequestData req)
        {
            // ログ出力
            LogCloudWriter.Log("GetSummaryNextData HTTP request.");

            HttpResponseData response = req.CreateResponse();
            GetSummaryNextDataResponse ret = new GetSummaryNextDataResponse();

            try
            {
                GetSummaryNextDataRequest request = ConvertUtil.GetRequestDataFromHttp<GetSummaryNextDataRequest>(req);
                LogCloudWriter.Log("\nGetSummaryNextDataRequest" + ':' + (request==null ? "null" : request.ToString()));
                if( request == null )
                {
                    ret.Status = (int)CloudDefine.ResponceStatusEnum.InvalidData;
                    await response.WriteAsJsonAsync(ret);
                    return response;
                }
                AbsCloudStorageAdapter storageAdapter = AzureDefine.GetInitStorageAdapter(request);

                // ヒストリファイル収録開始サマリを取得
                HistoricalSummary histSummary;
                // histSummary is null whenever the status isn't Successful, and it is handed to
                // CopyHistoricalSummary either way.
                ret.Status = GetSummaryNexData(storageAdapter, request, out histSummary);

                ConvertUtil.CopyHistoricalSummary(ret, histSummary);
            }
            catch(Exception e)
            {
                // This catch covers failures in parsing the request, creating the adapter and
                // copying into the response. The accessor lookup has its own catch inside
                // GetSummaryNexData.
                LogCloudWriter.Error("GetSettingIDFunc::Run() exception=<{0}>", e.Message);
                ret.Status = (int)CloudDefine.ResponceStatusEnum.ProccessingFailure;
            }
            LogCloudWriter.Log("\nGetSummaryNextDataResponse" + ':' + ret.ToString());
            await response.WriteAsJsonAsync(ret);
            return response;
        }

        /// <summary>
        /// GetSummaryNexData() … 指定サマリの次/前のヒストリファイル収録開始サマリ取得
        /// </summary>
        /// <param name="storageAdapter">ストレージアダプタ</param>
        /// <param name="request">取得対象指定受信変数</param>
        /// <param name="histSummary">取得結果サマリ</param>
        private int GetSummaryNexData(AbsCloudStorageAdapter storageAdapter, GetSummaryNextDataRequest request, out HistoricalSummary histSummary)
        {
            // Starting at null means every failure path returns no summary, including a
            // non-success status from the receive step.
            histSummary = null;
            bool isNext = false;
            HistoricalSummary currentSummary = null;
            int status = 0;

            // 受信データの取得
            status = RecvHistoricalSummaryForNextData(request, out isNext, out currentSummary);

            if( status==(int)CloudDefine.ResponceStatusEnum.Successful )
            {
                try
                {
                    HistFileCloudAccessor histFileAccessor = new HistFileCloudAccessor(storageAdapter, request.AzureTalsaroHome);
                    // The direction flag and the rebuilt summary are the only inputs, so the
                    // result depends entirely on the identifying fields copied from the request.
                    histSummary = histFileAccessor.GetNextDataSummary(currentSummary, isNext);
                    if( histSummary == null )
                    {
                        // ヒストリーファイルが見つからない
                        status = (int)CloudDefine.ResponceStatusEnum.NoHistoryFile;		
                    }
                }
				catch (Exception e)
				{
                    LogCloudWriter.Error("GetSummaryNextDataFunc::GetSummaryNexData() exception=<{0}>", e.Message);
                    // The failure is logged and returned as a status, so Run still builds and
                    // writes a normal response.
                    status = (int)CloudDefine.ResponceStatusEnum.ProccessingFailure;
				}
            }
            return status;
        }

        /// <summary>
        /// RecvHistoricalSummaryForNextData() … 指定履歴収録開始サマリ取得受信
        /// </summary>
        /// <param name="req">取得対象指定受信変数</param>
        /// <param name="isNext">次[true]/前[false]</param>
        /// <param name="currentSummary">指定収録開始サマリ情報</param>
        private int RecvHistoricalSummaryForNextData(GetSummaryNextDataRequest req, out bool isNext, out HistoricalSummary currentSummary)
        {
            // This method always returns 0, and no request field is checked here.
            int status = 0;

            bool next = req.IsNext;
            isNext = next;

            // Only identifying fields are filled: the four IDs, the history index, the historical
            // ID and sub ID, and the save file path. All other summary fields keep their defaults.
            currentSummary = new HistoricalSummary();
            currentSummary.projectId = req.ProjectId;
            currentSummary.serverId = req.ServerId;
            currentSummary.driverId = req.DriverId;
            currentSummary.groupId = req.GroupId;
            currentSummary.histIndex = req.HistIndex;
            currentSummary.historicalId = req.HistoricalId;
            currentSummary.historicalSubId = req.HistoricalSubId;
            currentSummary.saveFilePath = req.SaveFilePath;

            return status;
        }
    }
}
