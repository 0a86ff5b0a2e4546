/*
 * Returns one batch CSV file, named by the request's CsvFilePath, to the caller over HTTP POST and
 * then removes it from storage. Run parses the request, opens the storage adapter and lets
 * GetCsvFileString read the blob into a string, then writes status and text as JSON.
 * GetCsvFileString reads the whole blob, drops a leading UTF-8 byte order mark, decodes the bytes,
 * deletes the file and, if its folder is left empty, the folder too. Because of the delete, each
 * file can be fetched once; a second request for the same path gets status 2.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Azure.Functions.Worker;
using Talsaro.App.Common;
using Talsaro.App.DaldaVik;
using Talsaro.Utility.Log;
using Microsoft.Azure.Functions.Worker.Http;


namespace Talsaro.App.CalleRel
{
    public class GetBatchCsvHistDataFunc
    {
        public GetBatchCsvHistDataFunc()
        {
        }

        #region ### GetBatchCsvHistDataファンクション ###
        /// <summary>
        /// 一括CSVファイル取得
        /// </summary>
        /// <param name="req">リクエストデータ</param>
        /// <returns>リスポンスデータ</returns>
        [Function("GetBatchCsvHistData")]
        public async Task<HttpResponseData> Run(
            [HttpTrigger(AuthorizationLevel.Function, "post")] HttpRequestData req)
        {
            LogCloudWriter.Log("GetBatchCsvHistData HTTP request.");

            HttpResponseData response = req.CreateResponse();

            GetBatchCsvHistDataResponse ret = new GetBatchCsvHistDataResponse();

            try
            {
                GetBatchCsvHistDataRequest request = ConvertUtil.GetRequestDataFromHttp<GetBatchCsvHistDataRequest>(req);
                LogCloudWriter.Log("\nGetBatchCsvHistDataRequest:" + (request ?? (object)"null").ToString());

                // A body that cannot be parsed yields status 14 with an otherwise empty response,
                // without touching storage.
                if (request == null)
                {
                    ret.Status = 14;
                    await response.WriteAsJsonAsync(ret);
                    return response;
                }

                AbsCloudStorageAdapter storageAdapter = AzureDefine.GetInitStorageAdapter(request);

                string dataString;

                // The helper returns 0 on success, 2 when the path is missing and 4 when reading,
                // decoding or deleting throws; dataString is assigned on every path and can hold
                // text even with status 4 if only the delete failed.
                ret.Status = GetCsvFileString(storageAdapter, request.CsvFilePath, out dataString);
                ret.CsvDataString = dataString;

            }
            catch (Exception ex)
            {
                LogCloudWriter.Error("GetBatchCsvHistDataRequest::Run() exception=<{0}>", ex.Message);
                // Status 1 covers exceptions from parsing or adapter setup, which lie outside the
                // helper's own catch.
                ret.Status = 1;
            }
            LogCloudWriter.Log("\nGetBatchCsvHistDataResponse:" + (ret ?? (object)"null").ToString());

            // Respons HTTP
            await response.WriteAsJsonAsync(ret);
            return response;
        }

        #region ### 一括CSVファイル取得 ###
        /// <summary>
        /// 一括CSVファイル取得
        /// </summary>
        /// <param name="storageAdapter">StorageAdapter参照</param>
        /// <param name="csvFilePath">一括CSVファイルパス</param>
        /// <param name="dataString">履歴データ文字列(CSV形式)</param>
        /// <returns>処理結果(0:正常 0以外:異常)</returns>
        int GetCsvFileString(AbsCloudStorageAdapter storageAdapter, string csvFilePath, out string dataString)
        {
            dataString = string.Empty;  ///< CSV形式の文字列

            int ret_stat = (int)RESULT_ENUM.NORMAL_END; ///< 処理結果

            try
            {
                byte[] fileBytes = null;
                if (storageAdapter.ExistsPath(csvFilePath))
                {
                    using (Stream stream = storageAdapter.GetBlobStream(csvFilePath))
                    {
                        // The buffer is sized from stream.Length, so the blob stream has to report
                        // its length.
                        fileBytes = new byte[stream.Length];
                        // Read は一度にバッファ１回分しか返さないので、全体を読むまで繰り返す
                        for (int pos = 0, read; pos < fileBytes.Length && 0 < (read = stream.Read(fileBytes, pos, fileBytes.Length - pos)); pos += read) { }
                    }

                    // UTF-8 BOM付き(EF BB BF)の場合は、文字列時に先頭にBOMが文字に入ってしまうため。
                    // (Azureの場合に、保存データがBOM付きに。補足UTF-8以外では入らないので、決打ち対応で)
                    if (3 < fileBytes.Length)
                    {
                        // The mark is stripped only when more than three bytes exist, so a file of
                        // just the three mark bytes keeps them; a 100-byte file starting EF BB BF
                        // becomes 97 bytes.
                        if (fileBytes[0] == 0xef && fileBytes[1] == 0xbb && fileBytes[2] == 0xbf)
                        {
                            byte[] newFileBytes = new byte[fileBytes.Length - 3];
                            System.Array.Copy(fileBytes, 3, newFileBytes, 0, newFileBytes.Length);
                            fileBytes = newFileBytes;
                        }
                    }
                }
                else
                {
                    LogCloudWriter.Error("GetHistDataFunc::GetHistDataString() Not Found File:" + csvFilePath);
                    ret_stat = 2;
                }

                // fileBytes stays null only when the path was missing, so decoding and deletion
                // run only for a found file.
                if (fileBytes != null)
                {
                    using (MemoryStream stream = new MemoryStream(fileBytes))
                    {
                        dataString = ConvertUtil.GetStringFromStream(stream);
                    }

                    // CSVファイルの削除
                    //          キャンセル対応/スレッド実行対応が必要になるが、
                    //          ･キャンセル：エラーにならないだけで、CSVファイル残存するだろう。
                    //          ･スレッド実行：Azure Functionの上限時間(?)を気にする必要ある
                    storageAdapter.DeleteFile(csvFilePath, string.Empty);

                    // 一括CSVファイル用フォルダ内が空の場合はフォルダを削除する
                    // ※取得対象がリモートにある時は、現状フォルダ削除してるので、フォルダは残らない
                    // 　ローカル格納時の対応(ローカルで配置共用しないので)
                    string csvDirPath = storageAdapter.GetDirectoryName(csvFilePath);
                    // The folder is listed after the delete, so an empty listing means the file
                    // just read was its last one.
                    string[] csvFileList = storageAdapter.GetBlobs(csvDirPath, string.Empty);
                    if (csvFileList.Length == 0)
                    {
                        storageAdapter.DeleteDirectory(csvDirPath);
                    }
                }
            }
            catch (Exception ex)
            {
                LogCloudWriter.Error("GetHistDataFunc::GetHistDataString() exception=<{0}>", ex.Message);

                // Any exception in reading, decoding or deleting gives status 4; dataString keeps
                // whatever was decoded before the failure.
                ret_stat = 4;
            }
            return ret_stat;
        }
        #endregion
        #endregion
    }
}
