/*
 * Handles an admin-level HTTP POST that reports the current setting ID, read from the 'id' key of
 * the CURRNET_PROJECT section of CurrentProject.ini under the request's home path. Run parses the
 * request, builds a storage adapter from it and passes both to GetSettingID, which returns a
 * status code and gives back the parsed ID through an out parameter. Every path, including a null
 * request and a caught exception, ends by writing the response object as JSON.
 */
using System;
using System.Threading.Tasks;

using Microsoft.Azure.Functions.Worker;
using Microsoft.Azure.Functions.Worker.Http;

using Talsaro.App.DaldaVik;
using Talsaro.Utility.Log;

using Talsaro.App.Common;
using System.IO;

namespace Talsaro.App.CalleRel
{
    public class GetSettingIDFunc
    {
        public GetSettingIDFunc()
        {
        }

        [Function("GetSettingId")]
        public async Task<HttpResponseData> Run([HttpTrigger(AuthorizationLevel.Admin, "post")] HttpRequestData req)
        {
            // ログ出力
            LogCloudWriter.Log("GetSettingId HTTP request.");

            HttpResponseData response = req.CreateResponse();
            GetSettingIdResponse ret = new GetSettingIdResponse();
            try
            {
                GetSettingIdRequest request = ConvertUtil.GetRequestDataFromHttp<GetSettingIdRequest>(req);
                LogCloudWriter.Log("\nGetSettingIdRequest" + ':' + (request==null ? "null" : request.ToString()));
                // A body that can't be turned into a request is answered at once with InvalidData,
                // and no storage is touched.
                if( request == null )
                {
                    ret.Status = (int)CloudDefine.ResponceStatusEnum.InvalidData;
                    await response.WriteAsJsonAsync(ret);
                    return response;
                }

                AbsCloudStorageAdapter storageAdapter = AzureDefine.GetInitStorageAdapter(request);

                int settingId;
                ret.Status = GetSettingID(storageAdapter, request.AzureTalsaroHome, out settingId);

                ret.SettingID = settingId;

            }
            catch(Exception e)
            {
                LogCloudWriter.Error("GetSettingIDFunc::Run() exception=<{0}>", e.Message);
                // SettingID is not assigned on this path, because the assignment after
                // GetSettingID is skipped once an exception is thrown.
                ret.Status = (int)CloudDefine.ResponceStatusEnum.ProccessingFailure;
            }
            LogCloudWriter.Log("\nGetSettingIdResponse" + ':' + ret.ToString());
            await response.WriteAsJsonAsync(ret);
            return response;
        }

        private int GetSettingID(AbsCloudStorageAdapter storageAdapter, string talsaroHome, out int settingID)
        {
            int status = (int)CloudDefine.ResponceStatusEnum.Successful;
            // settingID stays 0 on every path that doesn't parse an integer: a missing file, an
            // empty id, or text that isn't a number.
            settingID = 0;
            string currentProjectId = string.Empty;
            string currentProjectFilePath = talsaroHome + CloudDefine.TalsaroConfMngPath + "/" + "CurrentProject.ini";

            if( storageAdapter.ExistsPath(currentProjectFilePath) == true )
            {
                using (Stream s = storageAdapter.GetBlobStream(currentProjectFilePath))
                {
                    currentProjectId = CloudProfileUtil.GetProfileString("CURRNET_PROJECT", "id", string.Empty, s);
                    // TryParse leaves settingID at 0 when the text isn't an integer. For example,
                    // '12' gives 12, while 'abc' gives 0 and the status stays Successful.
                    int.TryParse( currentProjectId , out settingID );
                }
                // Only an empty or missing id changes the status here, and the check runs after
                // the stream has been disposed.
                if( string.IsNullOrEmpty(currentProjectId) == true )
                {
                    LogCloudWriter.Error("GetSettingIDFunc::GetSettingID() Unable to read CURRNET_PROJECT_ID");
                    status = (int)CloudDefine.ResponceStatusEnum.UnableInformation;
                }
            }
            else
            {
                LogCloudWriter.Error("GetSettingIDFunc::GetSettingID() Not Found File:" + currentProjectFilePath);
                status = (int)CloudDefine.ResponceStatusEnum.NoProjectFile;
            }
            return status;
        }

    }
}
