/*
 * Answers UDP discovery requests with a reply describing this host. Initialize stores the server
 * type, receive port, host name and address. Start runs DoWork on a new thread; DoWork binds one
 * UdpClient per unicast address of every non-loopback, non-tunnel interface and starts an
 * asynchronous receive on each. Each datagram with a header valid for the configured server type
 * gets a reply: a response header followed by the serialized TalsaroExistRespons, with status and
 * comment taken from the optional callbacks. Stop raises doStop and joins the worker, which then
 * closes the sockets and resets the state.
 */
using Talsaro.App.Common;
using Talsaro.App.DataManagerUtility;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

namespace Talsaro.App.UDPConnectionUtility
{
    /// <summary>
    /// Passed to TalsaroUdpHeader both to check incoming headers and to build reply headers, so
    /// listener and sender must agree on this value.
    /// </summary>
    public enum ServerType : int
    {
        None = 0,
        DataManager = 1, 
        Talsaro = 2,
    }
    /// <summary>
    /// サーバーの起動状態
    /// </summary>
    public enum StatusType : int
    {
        Stop = 0,
        Run = 1,
    }

    /// <summary>
    /// リクエストかレスポンスか
    /// </summary>
    public enum UDPRequestReplyType : uint
    {
        /// <summary>
        /// Reply headers built by this listener always carry Respons.
        /// </summary>
        Request = 0,
        Respons = 1,
    }

    public class UdpRequestListener
    {
        // Logger
        private static LogWriter logWriter = new LogWriter();

        // スレッドシグナル
        private static AutoResetEvent endWorkEvent = new AutoResetEvent(true);
        /// <summary>
        /// Both events are static, so every listener instance shares them; they start signaled and
        /// are used as a simple lock, WaitOne to enter and Set to leave.
        /// </summary>
        private static AutoResetEvent statusEvent = new AutoResetEvent(true);
        public delegate string GetCommentCallback();
        public delegate StatusType GetExistRequestCallback();
        /// <summary>
        /// Called from the receive callback's thread-pool thread once per reply; when null the
        /// reply reports StatusType.Run.
        /// </summary>
        public GetExistRequestCallback GetExistRequestCallbackEvent = null;
        /// <summary>
        /// Called once per reply like the status callback; when null the comment is an empty
        /// string.
        /// </summary>
        public GetCommentCallback GetCommentCallbackEvent = null;

        // 受信port番号
        private int recvPortNumber = 0;

        // このオブジェクトの初期化
        private bool initialized = false;
        /// <summary>
        /// Set by Stop, polled by DoWork once a second, and cleared by DoWork only after cleanup;
        /// Start refuses to run while it is true.
        /// </summary>
        private bool doStop = false;
        private ServerType serverType = ServerType.None;
        private Thread workerThread = null;
        /// <summary>
        /// One instance is shared by every bound socket; each receive overwrites its IPAddress and
        /// the callbacks overwrite Status and Comment before serializing.
        /// </summary>
        private TalsaroExistRespons responsValue = null;
        /// <summary>
        /// Written only by DoWork under statusEvent; Start reads it to reject a second start.
        /// </summary>
        private ListenerStatusType status = ListenerStatusType.Stop;

        /// <summary>
        /// ネットワーク情報の設定
        /// </summary>
        /// <param name="hostName"></param>
        /// <param name="address"></param>
        /// <param name="recvPort"></param>
        /// <returns></returns>
        public int Initialize(ServerType server, string hostName, IPAddress address, int recvPort)
        {
            // Returns 0 on success and 21 if already initialized, in which case the earlier
            // settings are kept.
            int ret = 0;
            if (!this.initialized)
            {
                this.serverType = server;
                this.recvPortNumber = recvPort;
                this.responsValue = new TalsaroExistRespons();
                this.responsValue.HostName = hostName;
                this.responsValue.IPAddress = address.ToString();

                logWriter.Info("{0} initialized", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()));
                this.initialized = true;
            }
            else
            {
                ret = 21;
                logWriter.Error("{0} already initialized error ret={1}", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), ret);
            }
            return ret;
        }

        /// <summary>
        /// Resolves this machine's host name and IPv4 address through HostUtil, logs them, then
        /// delegates, so this log line appears even when the delegate call rejects a second
        /// initialization.
        /// </summary>
        public int Initialize(ServerType server, int recvPort)
        {
            string host = HostUtil.GetHostName();
            IPAddress ipAddr = HostUtil.GetIPv4Address(host);
            logWriter.Info("{0} initialized. host={1}, ip={2}", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), host, ipAddr.ToString());
            return Initialize(server, host, ipAddr, recvPort);
        }

        /// <summary>
        /// サーバーの開始
        /// </summary>
        public bool Start()
        {
            // Start fails without initialization, while a previous stop is still finishing, or
            // while the worker reports Run.
            logWriter.Info("{0} DoStart", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()));

            // サーバーの初期化のチェック
            if (!this.initialized)
            {
                return false;
            }

            // doStopがtrueだとまだ終了処理中
            if (this.doStop)
            {
                return false;
            }

            // ListenStatusは動作中
            if (status == ListenerStatusType.Run)
            {
                return false;
            }

            // listen処理のスレッドを開始
            this.workerThread = new Thread(DoWork);
            // Copies the caller's cultures so formatting and messages on the worker thread match
            // the calling thread.
            this.workerThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
            this.workerThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
            // Returning true only means the thread started; sockets are bound later on that
            // thread, and bind failures are just logged.
            this.workerThread.Start();

            logWriter.Info("{0} Start", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()));
            return true;
        }

        /// <summary>
        /// サーバーの停止
        /// </summary>
        public void Stop()
        {
            // doStop is only raised when a live worker exists; the Join in finally then waits for
            // DoWork to notice it (up to about one second of polling) and close its sockets.
            logWriter.Info("{0} DoStop", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()));
            try
            {
                // 初期化されているか
                if (this.workerThread != null && this.workerThread.IsAlive)
                {
                    // 他で停止処理中じゃないか見る
                    endWorkEvent.WaitOne();
                    this.doStop = true;
                    endWorkEvent.Set();
                }
            }
            catch (Exception e)
            {
                logWriter.Fatal("{0} UdpRequestListener send internal error ret=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), e.Message);
            }
            finally
            {
                if (workerThread != null && workerThread.IsAlive)
                    workerThread.Join();
            }
            logWriter.Info("{0} Stoped", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()));
        }

        /// <summary>
        /// ネットワークインターフェースの取得
        /// </summary>
        /// <returns></returns>
        private Dictionary<IPAddress, IPAddress> GetLanAdapter()
        {
            // Maps each unicast address to its IPv4 mask; DoWork uses only the keys.
            Dictionary<IPAddress, IPAddress> adapters = new Dictionary<IPAddress, IPAddress>();
            foreach (NetworkInterface xni in NetworkInterface.GetAllNetworkInterfaces())
            {
                // ループバックとトンネルのインターフェースを除外
                if (xni.NetworkInterfaceType == NetworkInterfaceType.Loopback || xni.NetworkInterfaceType == NetworkInterfaceType.Tunnel)
                    continue;

                //標準nic
                foreach (UnicastIPAddressInformation ip in xni.GetIPProperties().UnicastAddresses)
                {
                    // Dictionary.Add throws ArgumentException if the same address is reported
                    // twice, which ends the enumeration.
                    adapters.Add(ip.Address, ip.IPv4Mask);
                }
            }
            return adapters;
        }

        /// <summary>
        /// ソケットでのリクエスト受信
        /// </summary>
        private void DoWork()
        {
            // サーバーの起動情報を設定
            statusEvent.WaitOne();
            // Status is set here rather than in Start, so it reads Run only once the thread is
            // running.
            this.status = ListenerStatusType.Run;
            statusEvent.Set();

            // Kept so every bound client can be closed when the loop ends.
            List<UdpClient> clients = new List<UdpClient>();
            // 有効なIFに対して処理
            foreach (KeyValuePair<IPAddress, IPAddress> adapter in GetLanAdapter())
            {
                try
                {
                    // 受信側（自ホスト）
                    IPEndPoint localEndPoint = new IPEndPoint(adapter.Key, recvPortNumber);

                    // 受信するポート番号を指定 受信用オブジェクト
                    UdpClient cli = new UdpClient(localEndPoint);
                    // Added before BeginReceive so the client is still closed at shutdown even if
                    // starting the receive fails.
                    clients.Add(cli);
                    // コールバック登録
                    AsyncCallback callback = new AsyncCallback(AsyncReceiveCallBackAction);
                    // The state object carries the client and its local endpoint into
                    // AsyncReceiveCallBackAction.
                    AsyncReceiveCallBackStat callbackstatus = new AsyncReceiveCallBackStat();
                    callbackstatus.IpEndPoint = localEndPoint;
                    callbackstatus.Client = cli;
                    try
                    {
                        logWriter.Info("{0}  udp receive wait...", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()));
                        // Returns at once; the callback runs on a thread-pool thread when a
                        // datagram arrives.
                        cli.BeginReceive(callback, callbackstatus);
                    }
                    catch (SocketException se)
                    {
                        logWriter.Error("{0}  udp receive: error ret=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), se.ErrorCode);
                    }
                    catch (Exception e)
                    {
                        logWriter.Fatal("{0}  udp receive: internal error ret=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), e.Message);
                    }
                }
                catch (Exception e)
                {
                    // A failed bind on one address, such as a port already in use there, is logged
                    // and the loop goes on to the next address.
                    logWriter.Fatal("{0}  udp send internal error ret=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), e.Message);
                }
            }

            // 終了待ち
            while (!doStop)
            {
                // The worker does nothing else while the sockets serve requests; this poll sets
                // how quickly Stop takes effect.
                Thread.Sleep(1000);
            }
            // udpのクリア
            try
            {
                // Closing the clients ends pending receives; the callback's EndReceive then fails
                // into its catch blocks, and the SocketException branch does not restart a receive
                // because doStop is still true.
                foreach (UdpClient cli in clients)
                {
                    if (cli != null)
                        cli.Close();
                }
            }
            catch (Exception e)
            {
                logWriter.Fatal("{0}  udp close internal error ret=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), e.Message);
            }

            // サーバーの起動情報を設定
            statusEvent.WaitOne();
            this.status = ListenerStatusType.Stop;
            statusEvent.Set();

            endWorkEvent.WaitOne();
            // doStop is cleared last, after the sockets are closed and status is Stop, so a
            // failing callback in between still sees the stop request and Start cannot restart
            // early.
            doStop = false;
            endWorkEvent.Set();
        }

        /// <summary>
        /// 取得処理
        /// </summary>
        /// <param name="result"></param>
        private void AsyncReceiveCallBackAction(IAsyncResult result)
        {
            try
            {
                // 受信処理
                AsyncReceiveCallBackStat stat = result.AsyncState as AsyncReceiveCallBackStat;
                // The ArgumentException thrown below is caught by the outermost catch of this
                // method and logged as Fatal, and no new receive is started for that socket.
                if (stat == null)
                {
                    logWriter.Fatal("{0} udp receive:null or illegal argument", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()));
                    throw new ArgumentException("result");
                }
                UdpClient cli = stat.Client;
                // endPoint starts as the local bound endpoint, so the response advertises the
                // address of the interface that received the request; EndReceive then replaces it
                // with the sender's endpoint, which becomes the reply destination.
                IPEndPoint endPoint = stat.IpEndPoint;

                // 受信したendpointでレスポンスを更新
                responsValue.IPAddress = endPoint.Address.ToString();

                // 受信
                byte[] byteArray = cli.EndReceive(result, ref endPoint);

                // レスポンス確認
                if (byteArray == null || byteArray.Length == 0)
                {
                    logWriter.Info("{0} udp receive:receive message empty address=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), endPoint.Address);
                    // Empty datagrams get no reply; the same state is reused to wait for the next
                    // one.
                    stat.Client.BeginReceive(new AsyncCallback(AsyncReceiveCallBackAction), stat);
                    return;
                }

                TalsaroUdpHeader header = TalsaroUdpHeader.Parse(byteArray);

                // Headers that fail to parse or are not valid for this server type are ignored
                // without a reply.
                if (header == null || !header.GetIsValid(serverType))
                {
                    logWriter.Info("{0} udp receive:illegal client address=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), endPoint.Address.ToString());
                    stat.Client.BeginReceive(new AsyncCallback(AsyncReceiveCallBackAction), stat);
                    return;
                }

                // 送信処理
                byte[] sendByteArray = null;
                int sendByteCount = 0;
                // Send failures are caught here so that the receive restart after this block still
                // runs.
                try
                {
                    // 送信バイト配列作る
                    if (!CreateResponsByteArray(ref sendByteArray, ref sendByteCount))
                    {
                        logWriter.Error("{0}  udp receive: create respons failed.", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()));
                    }
                    else
                    {
                        // The reply leaves through the same client that received the request,
                        // towards the sender's address and port.
                        int totalByteSendCount = cli.Send(sendByteArray, sendByteCount, endPoint);
                        if (totalByteSendCount != sendByteCount)
                        {
                            logWriter.Error("{0}  udp receive failed(byteLength={1}, sendCount={2})", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), sendByteCount, totalByteSendCount);
                        }
                        else
                        {
                            logWriter.Info("{0}  udp response send (address={1})", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), endPoint.Address.ToString());
                        }
                    }
                }
                catch (ObjectDisposedException ode)
                {
                    logWriter.Error("{0}  udpclient diposed ret=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), ode.Message);
                }
                catch (InvalidOperationException ioe)
                {
                    logWriter.Error("{0} invalid operation ret=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), ioe.Message);
                }
                catch (SocketException se)
                {
                    logWriter.Error("{0}  udp send error ret=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), se.ErrorCode);
                }
                catch (Exception e)
                {
                    logWriter.Error("{0}  udp send internal error ret=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), e.Message);
                }
                // 次の受け取りの準備
                var newStat = new AsyncReceiveCallBackStat();
                // A fresh state object with the same client and local endpoint arms the next
                // receive; if BeginReceive throws here, the outer catches handle it.
                newStat.IpEndPoint = stat.IpEndPoint;
                newStat.Client = stat.Client;
                stat.Client.BeginReceive(new AsyncCallback(AsyncReceiveCallBackAction), newStat);
            }
            catch (ObjectDisposedException ode)
            {
                // This is the usual route after Stop closes the clients; nothing restarts a
                // receive here.
                logWriter.Error("{0}  udpclient disposed ret=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), ode.Message);
            }
            catch (InvalidOperationException ioe)
            {
                logWriter.Error("{0} invalid operation ret=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), ioe.Message);
            }
            catch (SocketException se)
            {
                logWriter.Error("{0}  udp receive error ret=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), se.ErrorCode);
                // 次の受け取りの準備
                AsyncReceiveCallBackStat retryStat = result.AsyncState as AsyncReceiveCallBackStat;
                // Only a socket error restarts the receive, reusing the original state, and only
                // while no stop has been requested.
                if (retryStat != null && retryStat.Client != null && !doStop)
                {
                    try
                    {
                        retryStat.Client.BeginReceive(new AsyncCallback(AsyncReceiveCallBackAction), retryStat);
                    }
                    catch (Exception re)
                    {
                        logWriter.Error("{0}  udp receive error ret=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), re.Message);
                    }
                }
            }
            catch (Exception e)
            {
                // Also receives the ArgumentException thrown for a missing state object; no
                // receive is restarted here.
                logWriter.Fatal("{0}  udp receive internal error ret=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), e.Message);
            }
        }

        /// <summary>
        /// Builds the reply as a serialized header followed directly by the serialized response,
        /// returning the buffer and its length through the ref parameters.
        /// </summary>
        private bool CreateResponsByteArray(ref byte[] sendByteArray, ref int sendByteCount)
        {
            // レスポンス用データ作成
            byte[] serializeResponsData = null;
            try
            {
                // The user callbacks run here, on the receive callback's thread, once for each
                // valid request.
                responsValue.Status = OnGetExistResuest();
                responsValue.Comment = OnGetComment();
                serializeResponsData = TalsaroExistRespons.ToByteArray(responsValue);
            }
            catch (Exception e)
            {
                logWriter.Fatal("{0}  internal error ret=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), e.Message);
                // Rethrown errors reach the caller's inner catch, are logged a second time, and no
                // reply is sent.
                throw;
            }

            // udpヘッダーのシリアライズ
            byte[] serializeUdpHeader = null;
            try
            {
                // SectionLength is the payload length; if the payload serializes to 40 bytes,
                // SectionLength is 40 and sendByteCount becomes the header length plus 40.
                serializeUdpHeader = TalsaroUdpHeader.ToByteArray(new TalsaroUdpHeader(serverType, UDPRequestReplyType.Respons)
                {
                    SectionLength = (uint)serializeResponsData.Length,
                });
            }
            catch (Exception e)
            {
                logWriter.Fatal("{0}  internal error ret=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), e.Message);
                throw;
            }

            // 送信バイト数作る
            sendByteCount = serializeUdpHeader.Length + serializeResponsData.Length;

            // 送信バイト配列作る
            sendByteArray = new byte[sendByteCount];
            try
            {
                // The header goes at offset 0 and the payload right after it; with a 16-byte
                // header the payload would start at offset 16.
                serializeUdpHeader.CopyTo(sendByteArray, 0);
                serializeResponsData.CopyTo(sendByteArray, serializeUdpHeader.Length);
            }
            catch (Exception e)
            {
                logWriter.Fatal("{0}  internal error ret=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), e.Message);
                throw;
            }
            // check value
            if (sendByteCount == 0 || sendByteArray == null)
            {
                // The false return makes the caller log a failure and skip the send.
                sendByteArray = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// 起動レベルの取得
        /// </summary>
        /// <returns></returns>
        private StatusType OnGetExistResuest()
        {
            // Defaults to Run, so without a registered callback every reply reports the server as
            // running.
            StatusType sRes = StatusType.Run;
            if (GetExistRequestCallbackEvent != null)
            {
                sRes = GetExistRequestCallbackEvent();
            }
            return sRes;
        }

        /// <summary>
        /// コメントの取得
        /// </summary>
        /// <returns></returns>
        private string OnGetComment()
        {
            // Defaults to an empty comment when no callback is registered.
            string comentRes = string.Empty;
            if (GetCommentCallbackEvent != null)
            {
                comentRes = GetCommentCallbackEvent();
            }
            return comentRes;
        }
    }

    //----------------------

    /// <summary>
    /// サーバーの起動状態
    /// </summary>
    internal enum ListenerStatusType : int
    {
        /// <summary>
        /// Internal run state of the worker thread, separate from the StatusType reported in
        /// replies.
        /// </summary>
        Stop = 0,
        Run = 1,
    }
}
