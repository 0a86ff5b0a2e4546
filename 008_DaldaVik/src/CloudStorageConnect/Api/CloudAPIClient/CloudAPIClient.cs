/*
 * Calls HTTP-triggered cloud functions with JSON bodies and blocks the caller until an answer
 * arrives, by running the async work in Task.Run and then calling Wait. CallCloudFunc makes one
 * POST and deserialises the body. CallCloudDurableFunc posts, then polls the status endpoint
 * returned in the Location header once a second, reports progress through OnChangeProgerss, and
 * returns the output once the run completes. While polling, it stores a terminate URL in an
 * instance field that CancelCloudDurableFunc, called from another thread, uses to stop the run.
 * Every failure is logged and turned into a null result rather than thrown, so callers must treat
 * null as failure.
 */
using Talsaro.Utility.Log;
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Talsaro.App.DaldaVik
{
    public class CloudAPIClient
    {
        public static readonly int COMMUNICATION_CONNECT_ERR = 16;

        /// <summary>
        /// One HttpClient with gzip and deflate decompression, where the handler supports it, is
        /// shared by every instance for the life of the process.
        /// </summary>
        private static readonly HttpClient client = null;

        private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };

        /// <summary>
        /// Volatile because the background polling task writes these fields while other threads,
        /// such as a cancel request, read them.
        /// </summary>
        private volatile int DurableFuncProgress;

        private volatile string terminateDurableFuncUrl = string.Empty;

        public Action<int> OnChangeProgerss;

        static CloudAPIClient()
        {
            HttpClientHandler httpHandler = new HttpClientHandler();
            if (httpHandler.SupportsAutomaticDecompression)
            {
                httpHandler.AutomaticDecompression =
                    DecompressionMethods.GZip | DecompressionMethods.Deflate;
            }

            client = new HttpClient(httpHandler);
        }

        public CloudAPIClient()
        {
        }


        /// <summary>
        /// エントリポイント型Durable Functionsを実行する。
        /// </summary>
        /// <typeparam name="T">戻り値の型</typeparam>
        /// <param name="url">呼び出し先の ClientFunction エンドポイント</param>
        /// <param name="postData">データ</param>
        /// <returns>成否戻り値の型</returns>
        public T CallCloudDurableFunc<T>(string url, object postData) where T : class
        {
            T result = default(T);

            // Each run starts by clearing the terminate URL and reporting progress 0, so a
            // listener sees a fresh start even if an earlier call left state behind.
            Task.Run(async () =>
            {
                terminateDurableFuncUrl = string.Empty;
                DurableFuncProgress = 0;
                OnChangeProgerss?.Invoke(DurableFuncProgress);

                try
                {
                    var content = new StringContent(JsonSerializer.Serialize(postData), Encoding.UTF8, "application/json");
                    var responce = await client.PostAsync(url, content);

                    // Only 202 Accepted starts polling. Any other status, including 200, leaves
                    // the result null.
                    if (HttpStatusCode.Accepted == responce.StatusCode) //202
                    {
                        // Builds the terminate endpoint from the status URL by inserting
                        // "/terminate" between the path and the query. For example,
                        // ".../instances/abc?code=x" becomes ".../instances/abc/terminate?code=x".
                        terminateDurableFuncUrl = responce.Headers.Location.GetLeftPart(UriPartial.Path) + "/terminate" + responce.Headers.Location.Query;
                        // Loops until Completed, Terminated or an unsuccessful HTTP status is
                        // seen. Each pass waits one second and then sends a GET to the Location
                        // header of the previous response. Any other runtime status keeps the loop
                        // going, so a run that never reaches one of these states keeps the caller
                        // waiting.
                        for (; ; )
                        {
                            await Task.Delay(1000);

                            responce = await client.GetAsync(responce.Headers.Location);
                            var responceStatus = JsonSerializer.Deserialize<DurableFuncResponse<T>>(await responce.Content.ReadAsStringAsync(), jsonOptions);

                            if ("Completed" == responceStatus.RuntimeStatus)
                            {
                                result = responceStatus.Output;
                                break;
                            }
                            else if ("Running" == responceStatus.RuntimeStatus)
                            {
                                // Progress is reported only when the function has set a numeric
                                // custom status. Otherwise the last reported value stands.
                                if (responceStatus.CustomStatus.HasValue)
                                {
                                    DurableFuncProgress = responceStatus.CustomStatus.Value;
                                    OnChangeProgerss?.Invoke(DurableFuncProgress);
                                }
                            }
                            else if ("Terminated" == responceStatus.RuntimeStatus)
                            {
                                //ユーザーからのキャンセル操作以外、ここに来ることはありえない。
                                break;
                            }

                            // Checked after the body has been parsed. A failing status whose body
                            // does not parse throws instead, and the catch below leaves the result
                            // null.
                            if (false == responce.IsSuccessStatusCode)
                            {
                                break;
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    LogWriter.Error("CloudAPIClient::CallCloudDurableFunc() Exception:{3}{0}{3}StackTrace:{3}{1}{3}url:{2}",
                        ex.Message, ex.StackTrace, url, Environment.NewLine);
                }
            }).Wait();

            return result;
        }


        /// <summary>
        /// エントリポイント型Durable Functionsをキャンセルする。実行タイミングにより効かないこともある。
        /// </summary>
        public void CancelCloudDurableFunc()
        {
            Task.Run(async () =>
            {
                try
                {
                    // Does nothing unless a durable call has stored a terminate URL. The URL is
                    // cleared after posting, so a second cancel sends nothing.
                    if (false == string.IsNullOrWhiteSpace(terminateDurableFuncUrl))
                    {
                        await client.PostAsync(terminateDurableFuncUrl, new StringContent(""));
                        terminateDurableFuncUrl = string.Empty;
                    }
                }
                catch (Exception ex)
                {
                    LogWriter.Error("CloudAPIClient::CancelCloudDurableFunc() Exception:{2}{0}{2}StackTrace:{2}{1}",
                        ex.Message, ex.StackTrace, Environment.NewLine);
                }
                return;
            }).Wait();
        }


        /// <summary>
        /// Cloud上のFunctionを呼出す処理を行う。
        /// </summary>
        /// <typeparam name="T">戻り値の型</typeparam>
        /// <param name="url">呼び出し先の URL</param>
        /// <param name="postData">データ</param>
        /// <returns>成否戻り値の型</returns>
        public T CallCloudFunc<T>(string url, object postData) where T : class
        {
            T result = default(T);

            Task.Run(async () =>
            {
                try
                {
                    var content = new StringContent(JsonSerializer.Serialize(postData), Encoding.UTF8, "application/json");

                    var responce = await client.PostAsync(url, content);

                    if (responce.IsSuccessStatusCode)
                    {
                        // Uses the default serializer options, so unlike the durable path,
                        // property names must match case exactly. A non-success status leaves the
                        // result null.
                        result = JsonSerializer.Deserialize<T>(await responce.Content.ReadAsStringAsync());
                    }
                }
                catch (Exception ex)
                {
                    LogWriter.Error("CloudAPIClient::CallCloudDurableFunc() Exception:{3}{0}{3}StackTrace:{3}{1}{3}url:{2}",
                        ex.Message, ex.StackTrace, url, Environment.NewLine);
                }
            }).Wait();

            return result;
        }



        /// <summary>
        /// 通信可能な対象URLかどうかを確認する
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool CanConnect(string url)
        {
            bool ret = false;
            // Any HTTP response, even an error status, counts as reachable. Only an exception,
            // such as a connection failure, gives false.
            Task.Run(async () =>
            {
                try
                {
                    await client.GetAsync(url);
                    ret = true;
                }
                catch
                {
                }
            }).Wait();
            return ret;
        }
    }
}
