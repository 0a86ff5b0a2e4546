/*
 * Returns the contents of one saved history data file as a string over HTTP POST. Run parses the
 * request, opens the storage adapter and calls GetHistDataString with the request's SaveFilePath,
 * then writes status, string length and text as JSON. Unlike the batch CSV reader, the file stays
 * in storage and its bytes are decoded as read, with no byte order mark removal.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Azure.Functions.Worker;
using Talsaro.App.Common;
using Talsaro.App.DaldaVik;
using Talsaro.Utility.Log;
using Microsoft.Azure.Functions.Worker.Http;
using System.IO;

namespace Talsaro.App.CalleRel
{
    public class GetHistDataFunc
    {
        public GetHistDataFunc()
        {
        }

        #region ### GetHistDataファンクション ###
        /// <summary>
        /// 履歴データ取得
        /// </summary>
        /// <param name="req">リクエストデータ</param>
        /// <returns>リスポンスデータ</returns>
        [Function("GetHistData")]
        public async Task<HttpResponseData> Run(
            [HttpTrigger(AuthorizationLevel.Function, "post")] HttpRequestData req)
        {
            LogCloudWriter.Log("GetHistData HTTP request.");

            HttpResponseData response = req.CreateResponse();

            GetHistDataResponse ret = new GetHistDataResponse();

            GetHistDataRequest request = ConvertUtil.GetRequestDataFromHttp<GetHistDataRequest>(req);
            LogCloudWriter.Log("\nGetHistDataRequest:" + (request ?? (object)"null").ToString());

            // HTTPトリガーメソッドの処理内で、リクエストデータを作成
            if (request == null)
            {
                // A body that cannot be parsed gives status 14 without touching storage.
                ret.Status = 14;
                await response.WriteAsJsonAsync(ret);
                return response;
            }

            AbsCloudStorageAdapter storageAdapter = AzureDefine.GetInitStorageAdapter(request);

            string dataString;
            // dataString is non-null here even on failure, because the helper assigns string.Empty
            // before anything can throw, so reading Length below cannot hit null.
            ret.Status = GetHistDataString(storageAdapter, request.SaveFilePath, out dataString);
            // Bytes holds the character count of the decoded string, not the file's byte count.
            ret.Bytes = dataString.Length;
            ret.SaveDataString = dataString;

            LogCloudWriter.Log("\nGetHistDataResponse:" + (ret ?? (object)"null").ToString());

            // レスポンスデータを返す
            await response.WriteAsJsonAsync(ret);
            return response;
        }

        #region ### 履歴データ取込み ###
        /// <summary>
        /// 履歴データ取込み
        /// </summary>
        /// <param name="storageAdapter">StorageAdapter参照</param>
        /// <param name="saveFilePath">履歴データファイルパス</param>
        /// <param name="dataString">履歴データ文字列(CSV形式)</param>
        /// <returns>処理結果(0:正常 0以外:異常)</returns>
        int GetHistDataString(AbsCloudStorageAdapter storageAdapter, string saveFilePath, out string dataString)
        {
            dataString = string.Empty;  ///< CSV形式の文字列

            int ret_stat = (int)RESULT_ENUM.NORMAL_END; ///< 処理結果

            try
            {
                byte[] fileBytes = null;
                if (storageAdapter.ExistsPath(saveFilePath))
                {
                    using (Stream stream = storageAdapter.GetBlobStream(saveFilePath))
                    {
                        // Buffer size comes from stream.Length; the loop keeps reading until the
                        // buffer is full or Read returns 0, e.g. 4096, then 4096, then 1808 bytes
                        // for a 10000-byte file.
                        fileBytes = new byte[stream.Length];
                        // Read は一度にバッファ１回分しか返さないので、全体を読むまで繰り返す
                        for (int pos = 0, read; pos < fileBytes.Length && 0 < (read = stream.Read(fileBytes, pos, fileBytes.Length - pos)); pos += read) { }
                    }
                }
                else
                {
                    LogCloudWriter.Error("GetHistDataFunc::GetHistDataString() Not Found File:" + saveFilePath);
                    // Status 2 with an empty string when the file is absent; fileBytes stays null
                    // so nothing is decoded.
                    ret_stat = 2;
                }

                if (fileBytes != null)
                {
                    using (MemoryStream stream = new MemoryStream(fileBytes))
                    {
                        dataString = ConvertUtil.GetStringFromStream(stream);
                    }
                }
            }
            catch (Exception ex)
            {
                LogCloudWriter.Error("GetHistDataFunc::GetHistDataString() exception=<{0}>", ex.Message);

                // Status 4 for any exception while reading or decoding; dataString stays empty
                // unless decoding had already finished.
                ret_stat = 4;
            }
            return ret_stat;
        }
        #endregion
        #endregion
    }
}
