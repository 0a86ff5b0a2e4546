/*
 * Carries line-based text messages over one TCP connection, either opened here to a data access
 * service or handed in as an already connected TcpClient. An instance must first be set up once
 * with InitializeClient or InitializeServer. ConnectDataAccessService or SetTcpClient then
 * supplies the connection, and Close, Dispose or PurgeTcpClient drop it. SendRequest and SendReply
 * add header lines carrying an id from a counter kept in an INI file, then send through AsyncSend.
 * RecvData returns one received line per call and records its raw bytes for later lookup by
 * ReadRecvSjisString, while every blocking wait also watches an abort event that another thread
 * can set.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;

namespace Talsaro.App.DataManagerUtility
{
    //-----------------------------------------------------------------------
    // TCP/IP 要求/応答クラス
    //-----------------------------------------------------------------------
    public class TcpRequestReply : IDisposable
    {
        /// <summary>
        /// Connection target; only InitializeClient sets real values, and ConnectDataAccessService
        /// connects to them.
        /// </summary>
        string _ipAddress = null;
        int _portNumber = 0;

        /// <summary>
        /// Abort event watched by every wait. It sits at index 0 in each WaitAny array, so when
        /// both handles are signaled WaitAny reports the abort, because it returns the lowest
        /// signaled index.
        /// </summary>
        ManualResetEvent _endSignal = null;

        TcpClient _client = null;
        NetworkStream _stream = null;
        /// <summary>
        /// True from a successful connect or SetTcpClient until the next Close or PurgeTcpClient.
        /// Sends and receives refuse to run while it is false, and Close then does nothing.
        /// </summary>
        bool _connected = false;

        /// <summary>
        /// INI file that GetCommunicationId reads and rewrites as the persistent message counter.
        /// </summary>
        string _idInfoIniPath = null;

        /// <summary>
        /// Bytes received after the last LF of the previous RecvData call. They are consumed before
        /// the stream is read again, and the field is null when nothing is left over.
        /// </summary>
        byte[] _recvBuf = null;

        LogWriter _logWrite = null;

        /// <summary>
        /// Set once by either Initialize method and never cleared, so an instance can be
        /// initialized only one time.
        /// </summary>
        bool _initialized = false;

        /// <summary>
        /// Timeouts in milliseconds passed to WaitHandle.WaitAny; the default 30000 waits up to 30
        /// seconds.
        /// </summary>
        int _connectTimeout = 30000;
        int _sendTimeout = 30000;
        int _recvTimeout = 30000;

        /// <summary>
        /// Raw bytes of every non-empty line received, without CR or LF, searched by
        /// ReadRecvSjisString. Initialize, connect, SetTcpClient, Close and PurgeTcpClient clear
        /// it.
        /// </summary>
        List<byte[]> _recvBufList = new List<byte[]>();

        //-----------------------------------------------------------------------
        // リモートDB接続用の初期化
        //  ipAddress: 接続先IPアドレス
        //  portNumber: 接続先ポート番号
        //  idInfoIniPath: パケットIDの保存先
        //  endSignal: abort通知
        //  connectTimeout: connectタイムアウト
        //  sendTimeout: sendタイムアウト
        //  recvTimeout: recvタイムアウト
        //  logWrite: ロガー
        //  return: エラーコード
        //-----------------------------------------------------------------------
        public int InitializeClient(string ipAddress, int portNumber, string idInfoIniPath, ref ManualResetEvent endSignal,
                int connectTimeout, int sendTimeout, int recvTimeout, ref LogWriter logWrite)
        {
            int ret = 0;

            // A second call on the same instance fails with 21 and keeps the earlier settings.
            if (_initialized == true)
            {
                ret = 21;
                if (logWrite != null)
                {
                    logWrite.Error(string.Format("{0} error(already initialized) ret={1}",
                            LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), ret));
                }
                return ret;
            }

            _ipAddress = ipAddress;
            _portNumber = portNumber;
            _idInfoIniPath = idInfoIniPath;
            _endSignal = endSignal;
            _connectTimeout = connectTimeout;
            _sendTimeout = sendTimeout;
            _recvTimeout = recvTimeout;
            _logWrite = logWrite;

            _recvBuf = null;
            _recvBufList.Clear();

            // Without a caller-supplied event, a private unsignaled one is created, so waits then
            // end only on completion or timeout. The caller's variable is not replaced.
            if (endSignal == null)
            {
                _endSignal = new ManualResetEvent(false);
            }

            _initialized = true;

            return ret;
        }

        //-----------------------------------------------------------------------
        // 他データプロセスからの接続用の初期化
        //  idInfoIniPath: パケットID通番の保存先
        //  endSignal: abort通知
        //  sendTimeout: sendタイムアウト
        //  recvTimeout: recvタイムアウト
        //  logWrite: ロガー
        //  return: エラーコード
        //-----------------------------------------------------------------------
        public int InitializeServer(string idInfoIniPath, ref ManualResetEvent endSignal,
                int sendTimeout, int recvTimeout, LogWriter logWrite)
        {
            int ret = 0;

            if (_initialized == true)
            {
                ret = 21;
                if (logWrite != null)
                {
                    logWrite.Error(string.Format("{0} error(already initialized) ret={1}",
                            LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), ret));
                }
                return ret;
            }

            // Address, port and connect timeout are blanked, so in this mode the connection has to
            // come from SetTcpClient.
            _ipAddress = "";
            _portNumber = 0;
            _idInfoIniPath = idInfoIniPath;
            _endSignal = endSignal;
            _connectTimeout = 0;
            _sendTimeout = sendTimeout;
            _recvTimeout = recvTimeout;
            _logWrite = logWrite;

            _recvBuf = null;
            _recvBufList.Clear();

            if (endSignal == null)
            {
                _endSignal = new ManualResetEvent(false);
            }

            _initialized = true;

            return ret;
        }

        //-----------------------------------------------------------------------
        // データアクセスサービスに接続する
        //  return: エラーコード
        //-----------------------------------------------------------------------
        public int ConnectDataAccessService()
        {
            IAsyncResult result = null;
            int status = 0, ret = 0;

            if (ret == 0)
            {
                // Any previous connection is closed and leftover receive data is dropped, so every
                // reconnect starts with empty receive state.
                Close();
                //-----------------------------------------------
                _recvBuf = null;
                _recvBufList.Clear();

                try
                {
                    _client = new TcpClient();

                    // The connect is started asynchronously so that the wait below can watch both
                    // the timeout and the abort event.
                    result = _client.BeginConnect(_ipAddress, _portNumber, null, null);
                }
                catch (Exception ex)
                {
                    ret = 15;

                    if (_logWrite != null)
                    {
                        _logWrite.Error(string.Format("{0} connect error IpAddress={1} PortNumber={2}({3}) ret={4}",
                                LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), _ipAddress, _portNumber, ex.Message, ret));
                    }
                }
            }

            if (ret == 0)
            {
                try
                {
                    // If the connect has already finished, the wait is skipped and EndConnect
                    // reports the outcome.
                    if (result.IsCompleted == false)
                    {
                        // WaitAny returns 0 when the abort event is set, 1 when the connect
                        // finished, or WaitTimeout after _connectTimeout milliseconds. With the
                        // default 30000, a host that never answers fails with 24 after about 30
                        // seconds.
                        status = WaitHandle.WaitAny(new WaitHandle[] { _endSignal, result.AsyncWaitHandle }, _connectTimeout, false);
                        switch (status)
                        {
                            case WaitHandle.WaitTimeout:   // タイムアウト
                                // On timeout the pending connect is abandoned by closing the
                                // client.
                                _client.Close();

                                ret = 24;

                                if (_logWrite != null)
                                {
                                    _logWrite.Error(string.Format("{0} connect timeout IpAddress={1} PortNumber={2} ret={3}",
                                            LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), _ipAddress, _portNumber, ret));
                                }
                                break;
                            case 1:   // 正常
                                break;
                            case 0:   // 終了要求
                                // An abort returns 20 and is logged as a warning rather than an
                                // error.
                                ret = 20;
                                if (_logWrite != null)
                                {
                                    _logWrite.Warn(string.Format("{0} detect end_signal ret={1}",
                                            LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), ret));
                                }
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ret = 15;

                    if (_logWrite != null)
                    {
                        _logWrite.Error(string.Format("{0} connect error IpAddress={1} PortNumber={2}({3}) ret={4}",
                                LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), _ipAddress, _portNumber, ex.Message, ret));
                    }
                }
            }

            if (ret == 0)
            {
                try
                {
                    // EndConnect throws if the connect itself failed, for example when the
                    // connection is refused, and that becomes 15. Only after it succeeds is the
                    // stream fetched and _connected set.
                    _client.EndConnect(result);
                    _stream = _client.GetStream();
                    _connected = true;

                    if (_logWrite != null)
                    {
                        _logWrite.Debug(string.Format("{0} connect ok IpAddress={1} PortNumber={2}",
                                LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), _ipAddress, _portNumber));
                    }
                }
                catch (Exception ex)
                {
                    ret = 15;

                    if (_logWrite != null)
                    {
                        _logWrite.Error(string.Format("{0} connect error IpAddress={1} PortNumber={2}({3}) ret={4}",
                                LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), _ipAddress, _portNumber, ex.Message, ret));
                    }
                }
            }
            return ret;
        }

        //-----------------------------------------------------------------------
        // Urlに関連付けされているTcpClientを登録する
        //  client: 接続済みTcpClientオブジェクト
        //-----------------------------------------------------------------------
        public void SetTcpClient(ref TcpClient client)
        {
            //	前のTcpClientがまだ接続中であれば切断する
            Close();
            //-----------------------------------------------
            _client = client;
            // Takes over a client that is already connected. Its stream is used for all later
            // sends and receives, and a later Close closes both the stream and the client.
            _stream = client.GetStream();
            _recvBuf = null;
            _recvBufList.Clear();

            _connected = true;
        }

        //-----------------------------------------------------------------------
        // Close
        //-----------------------------------------------------------------------
        public void Dispose()
        {
            // Disposal only closes the connection; the abort event and the logger are left as they
            // are.
            Close();
            GC.SuppressFinalize(this);
        }

        //-----------------------------------------------------------------------
        // TCP接続のクローズ
        //-----------------------------------------------------------------------
        public void Close()
        {
            // Guarded by _connected, so calling Close again, or before any connection exists, does
            // nothing.
            if (_connected == true)
            {
                _stream.Close();
                _client.Close();
                _recvBuf = null;
                _recvBufList.Clear();

                _client = null;
                _stream = null;
                _connected = false;
            }
        }

        //-----------------------------------------------------------------------
        // TCP接続の破棄
        //-----------------------------------------------------------------------
        public void PurgeTcpClient(TcpClient client)
        {
            // Acts only when the given client is the current one. It drops the references without
            // closing the stream or the client, so whoever holds that client must close it.
            if (_connected == true && _client.Equals(client))
            {
                _client = null;
                _stream = null;
                _recvBuf = null;
                _recvBufList.Clear();

                _connected = false;
            }
        }

        //-----------------------------------------------------------------------
        // 要求の送信
        //  reqNum: [out 要求ID
        //  sendStr: 要求内容の文字列
        //  return: エラーコード
        //-----------------------------------------------------------------------
        public int SendRequest(ref uint reqNum, string sendStr)
        {
            string sendstr = "";
            byte[] sendByte = null;
            int ret = 0;

            // Requires both an Initialize call and a live connection; otherwise it returns 21
            // before any id is consumed.
            if (_initialized == false || _connected == false)
            {
                ret = 21;
                if (_logWrite != null)
                {
                    _logWrite.Error(string.Format("{0} not initialized error ret={1}",
                            LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), ret));
                }
                return ret;
            }

            // A fresh counter id is taken for every request and returned through reqNum. SendReply
            // echoes that value in its ReqId line.
            reqNum = GetCommunicationId();

            // The message is a series of header lines, each ended by CR LF, followed by sendStr
            // unchanged. For id 7 and body "X: 1\r\n", it is the magic line, then Id: 7, then
            // Type: Request, then X: 1. sendStr must carry its own line endings, since nothing is
            // added after it.
            sendstr = "Magic: TALSARO\r\n";
            sendstr = sendstr + "Id: " + reqNum.ToString() + "\r\n";
            sendstr = sendstr + "Type: Request\r\n";
            if (sendStr != null && sendStr.Length > 0)
            {
                sendstr = sendstr + sendStr;
            }

            // Requests are always encoded as UTF-8.
            ret = FileController.StringToUTF8Byte(sendstr, ref sendByte, _logWrite);
            if (ret == 0)
            {
                ret = AsyncSend(sendByte);
            }

            return ret;
        }

        //-----------------------------------------------------------------------
        // 応答の送信
        //  repNum: [out 応答ID
        //  reqNum: [in 要求ID
        //  statusNum: [in ステータス
        //  sendStr: 応答内容の文字列
        //  return: エラーコード
        //-----------------------------------------------------------------------
        public int SendReply(ref uint repNum, uint reqNum, int statusNum, string sendStr)
        {
            // This overload passes encoding 0, which selects Shift_JIS below.
            return SendReply(ref repNum, reqNum, statusNum, sendStr, 0);
        }
        public int SendReply(ref uint repNum, uint reqNum, int statusNum, string sendStr, int encoding)
        {
            string sendstr = "";
            byte[] sendByte = null;
            int ret = 0;

            if (_initialized == false || _connected == false)
            {
                ret = 21;
                if (_logWrite != null)
                {
                    _logWrite.Error(string.Format("{0} not initialized error ret={1}",
                            LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), ret));
                }
                return ret;
            }

            repNum = GetCommunicationId();

            sendstr = "Magic: TALSARO\r\n";
            sendstr = sendstr + "Id: " + repNum.ToString() + "\r\n";
            sendstr = sendstr + "Type: Reply\r\n";
            // ReqId echoes the request being answered, and Status carries statusNum as decimal
            // text, for example Status: -1.
            sendstr = sendstr + "ReqId: " + reqNum.ToString() + "\r\n";
            sendstr = sendstr + "Status: " + statusNum.ToString() + "\r\n";
            // sendStr must not be null here. An empty string sends the header lines only.
            if (sendStr.Length > 0)
            {
                sendstr = sendstr + sendStr;
            }

            // encoding 0 selects Shift_JIS and any other value selects UTF-8. The counter id has
            // already been consumed even if encoding then fails.
            if (encoding == 0)
            {
                ret = FileController.StringToShiftJisByte(sendstr, ref sendByte, _logWrite);
            }
            else
            {
                ret = FileController.StringToUTF8Byte(sendstr, ref sendByte, _logWrite);
            }
            if (ret == 0)
            {
                ret = AsyncSend(sendByte);
            }

            return ret;
        }

        //-----------------------------------------------------------------------
        // TCP接続を通してデータを送信する
        //  sendData: データバッファ
        //  return: エラーコード
        //-----------------------------------------------------------------------
        private int AsyncSend(byte[] sendData)
        {
            IAsyncResult result = null;
            int status = 0, ret = 0;

            if (ret == 0)
            {
                try
                {
                    // BeginWrite starts sending the whole buffer. A failure to start, such as on a
                    // closed stream, returns 17.
                    result = _stream.BeginWrite(sendData, 0, sendData.Length, null, null);
                }
                catch (Exception ex)
                {
                    ret = 17;

                    if (_logWrite != null)
                    {
                        _logWrite.Error(string.Format("{0} send error({1}) ret={2}",
                                LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), ex.Message, ret));
                    }
                }
            }

            if (ret == 0)
            {
                try
                {
                    // Waits for the write, the abort event or _sendTimeout. No IsCompleted check
                    // is needed first, because the wait handle of a completed write is already
                    // signaled.
                    status = WaitHandle.WaitAny(new WaitHandle[] { _endSignal, result.AsyncWaitHandle }, _sendTimeout, false);
                    switch (status)
                    {
                        case 0:   // 終了要求
                            ret = 20;
                            if (_logWrite != null)
                            {
                                _logWrite.Warn(string.Format("{0} detect end_signal ret={1}",
                                        LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), ret));
                            }
                            break;
                        // On timeout or abort, EndWrite is not called and 24 or 20 is returned.
                        case WaitHandle.WaitTimeout:   // タイムアウト
                            ret = 24;
                            if (_logWrite != null)
                            {
                                _logWrite.Error(string.Format("{0} send timeout ret={1}",
                                        LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), ret));
                            }
                            break;
                        case 1:   // 正常
                            break;
                    }
                }
                catch (Exception ex)
                {
                    ret = 17;

                    if (_logWrite != null)
                    {
                        _logWrite.Error(string.Format("{0} send error({1}) ret={2}",
                                LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), ex.Message, ret));
                    }
                }
            }

            if (ret == 0)
            {
                try
                {
                    // EndWrite raises errors from the write itself, which are returned as 17.
                    _stream.EndWrite(result);

                    if (_logWrite != null)
                    {
                        // The sent bytes are decoded as Shift_JIS for logging only when the
                        // logger's minimum level is 0 or lower, so that work is skipped unless
                        // debug output is wanted.
                        if (_logWrite.GetMinLogLevel() <= 0)
                        {
                            _logWrite.Debug(string.Format("{0}=>{1}",
                                    LogWriter.GetMethodName(MethodBase.GetCurrentMethod()),
                                    Encoding.GetEncoding("Shift_JIS").GetString(sendData, 0, sendData.Length)));
                        }
                    }
                }
                catch (Exception ex)
                {
                    ret = 17;

                    if (_logWrite != null)
                    {
                        _logWrite.Error(string.Format("{0} send error({1}) ret={2}",
                                LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), ex.Message, ret));
                    }
                }
            }

            return ret;
        }

        //-----------------------------------------------------------------------
        // 要求/応答のデータを受信する
        //  cmdStrList: [out データリスト cmdStrList[][0]=データ種別 cmdStrList[][1]=データ文字列
        //  return: エラーコード
        //-----------------------------------------------------------------------
        public int RecvData(ref string[] cmdStrList)
        {
            byte[] recvByte = null;
            // recvBuf is reused for every stream read in this call. data collects the current line
            // without CR or LF and doubles whenever it fills, for example from 4096 to 8192 bytes.
            byte[] recvBuf = new byte[4096];
            byte[] data = new byte[4096];
            byte ch = 0;
            string recvStr = "";
            int i = 0, len = 0, recvlen = 0, pos = 0, ret = 0;

            // cmdStrList stays null on every error and for an empty line.
            cmdStrList = null;

            if (_initialized == false || _connected == false)
            {
                ret = 21;
                if (_logWrite != null)
                {
                    _logWrite.Error(string.Format("{0} not initialized error ret={1}",
                            LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), ret));
                }
            }

            // Keeps reading until one LF has been seen. ch starts at 0, so the loop runs at least
            // once when the initialization check passed.
            while (ret == 0 && ch != '\n')
            {
                // Leftover bytes from the previous call are used before the stream is read, so
                // several lines that arrived in one read are returned one per call.
                if (_recvBuf == null)
                {
                    ret = AsyncRecv(ref recvBuf, ref recvlen);
                    if (ret == 0)
                    {
                        recvByte = recvBuf;
                    }
                }
                else
                {
                    recvByte = _recvBuf;
                    recvlen = _recvBuf.Length;
                    _recvBuf = null;
                }

                //-------------------------------------------
                if (ret == 0)
                {
                    ch = 0;
                    // Scans up to the first LF in this chunk. CR and LF bytes are dropped, and
                    // every other byte is appended to data.
                    for (pos = 0; pos < recvlen && ch != '\n'; pos++)
                    {
                        ch = recvByte[pos];
                        switch (ch)
                        {
                            case (byte)'\n':
                                break;
                            case (byte)'\r':
                                break;
                            default:
                                data[len] = ch;
                                len++;
                                // Growing as soon as len reaches capacity keeps room for the next
                                // byte.
                                if (len == data.Length)
                                {
                                    try
                                    {
                                        Array.Resize(ref data, data.Length * 2);
                                    }
                                    catch (Exception ex)
                                    {
                                        ret = 23;

                                        if (_logWrite != null)
                                        {
                                            _logWrite.Error(string.Format("{0} realloc error({1}) ret={2}",
                                                    LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), ex.Message, ret));
                                        }
                                    }
                                }
                                break;
                        }

                        if (ch == '\n')
                        {
                            // Bytes after the LF are kept in _recvBuf for the next call. For a
                            // 20-byte chunk with the LF at position 6, the 13 bytes at positions 7
                            // to 19 are kept.
                            if (pos != recvlen - 1)
                            {
                                try
                                {
                                    _recvBuf = new byte[recvlen - pos - 1];
                                    Array.Copy(recvByte, pos + 1, _recvBuf, 0, recvlen - pos - 1);
                                }
                                catch (Exception ex)
                                {
                                    ret = 23;

                                    if (_logWrite != null)
                                    {
                                        _logWrite.Error(string.Format("{0} alloc error({1}) ret={2}",
                                                LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), ex.Message, ret));
                                    }
                                }
                            }

                            // A line holding only CR LF leaves len at 0, so recvStr stays empty
                            // and nothing is recorded.
                            if (len > 0)
                            {
                                // The line is decoded as UTF-8 for the return value, and its raw
                                // bytes are also stored for ReadRecvSjisString.
                                ret = FileController.UTF8ByteToString(ref data, len, ref recvStr, _logWrite);

                                //	受信した行データを蓄積
                                byte[] wStr = new byte[len];
                                Array.Copy(data, 0, wStr, 0, len);
                                _recvBufList.Add(wStr);
                            }
                        }
                    }
                }
            }

            if (ret == 0)
            {
                // The line is split at its first colon only. Id: 5 gives Id and " 5", since the
                // space after the colon is kept, and A:b:c gives A and b:c. A line without a colon
                // is returned whole as a one-element array.
                if (recvStr.Length > 0)
                {
                    i = recvStr.IndexOf(':');
                    if (i != -1)
                    {
                        cmdStrList = new string[2];
                        cmdStrList[0] = recvStr.Substring(0, i);
                        cmdStrList[1] = recvStr.Substring(i);
                        cmdStrList[1] = cmdStrList[1].Remove(0, 1);
                    }
                    else
                    {
                        cmdStrList = new string[1];
                        cmdStrList[0] = recvStr;
                    }
                }
                else
                {
                    // An empty line returns 0 with a null cmdStrList.
                    cmdStrList = null;
                }
            }

            return ret;
        }

        //-----------------------------------------------------------------------
        // TCP接続を通してデータを受信する
        //  recvByte: 受信したデータのバッファ
        //  recvLen: 受信したデータのバッファサイズ
        //  return: エラーコード
        //-----------------------------------------------------------------------
        public int AsyncRecv(ref byte[] recvByte, ref int recvLen)
        {
            IAsyncResult result = null;
            int status = 0, ret = 0;

            if (ret == 0)
            {
                try
                {
                    // Reads at most recvByte.Length bytes into the caller's buffer; recvLen
                    // receives the number that actually arrived.
                    result = _stream.BeginRead(recvByte, 0, recvByte.Length, null, null);
                }
                catch (Exception ex)
                {
                    ret = 16;

                    if (_logWrite != null)
                    {
                        _logWrite.Error(string.Format("{0} recv error({1}) ret={2}",
                                LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), ex.Message, ret));
                    }
                }
            }

            if (ret == 0)
            {
                try
                {
                    // Waits only if the read has not already completed. As in
                    // ConnectDataAccessService, 0 means abort (20), 1 means data is ready, and
                    // WaitTimeout after _recvTimeout gives 24.
                    if (result.IsCompleted == false)
                    {
                        status = WaitHandle.WaitAny(new WaitHandle[] { _endSignal, result.AsyncWaitHandle }, _recvTimeout, false);
                        switch (status)
                        {
                            case WaitHandle.WaitTimeout:   // タイムアウト
                                ret = 24;
                                if (_logWrite != null)
                                {
                                    _logWrite.Error(string.Format("{0} recv timeout ret={1}",
                                            LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), ret));
                                }
                                break;
                            case 1:   // 正常
                                break;
                            case 0:   // 終了要求
                                ret = 20;
                                if (_logWrite != null)
                                {
                                    _logWrite.Warn(string.Format("{0} detect end_signal ret={1}",
                                            LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), ret));
                                }
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ret = 16;

                    if (_logWrite != null)
                    {
                        _logWrite.Error(string.Format("{0} recv error({1}) ret={2}",
                                LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), ex.Message, ret));
                    }
                }
            }

            if (ret == 0)
            {
                try
                {
                    // EndRead returning 0 means the peer closed its side, which is reported as 16
                    // like any other receive error.
                    recvLen = _stream.EndRead(result);
                    if (recvLen == 0)
                    {
                        ret = 16;
                        if (_logWrite != null)
                        {
                            _logWrite.Error(string.Format("{0} detect connect difused ret={1}",
                                    LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), ret));
                        }
                    }
                    else
                    {
                        if (_logWrite != null)
                        {
                            // Debug logging decodes only the recvLen bytes actually read, not the
                            // whole buffer.
                            if (_logWrite.GetMinLogLevel() <= 0)
                            {
                                _logWrite.Debug(string.Format("{0}=>{1}",
                                        LogWriter.GetMethodName(MethodBase.GetCurrentMethod()),
                                        Encoding.GetEncoding("Shift_JIS").GetString(recvByte, 0, recvLen)));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ret = 16;

                    if (_logWrite != null)
                    {
                        _logWrite.Error(string.Format("{0} recv error({1}) ret={2}",
                                LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), ex.Message, ret));
                    }
                }
            }

            return ret;
        }

        //-----------------------------------------------------------------------
        // IDファイル全体ロック用
        //-----------------------------------------------------------------------
        private static object SyncObject_Inifile = new object();

        /// <summary>
        /// Returns the next message id from the INI file and writes it back, so ids keep rising
        /// across runs and across instances sharing the file. A stored 41 returns and stores 42. A
        /// missing value returns and stores 0, and so does a value that uint.Parse rejects. The
        /// static lock serializes this read-modify-write for every instance in the current process.
        /// </summary>
        private uint GetCommunicationId()
        {
            // 256 characters, matching the size passed to GetPrivateProfileString, which limits
            // how much of the stored value is read.
            StringBuilder stringBuilder = new StringBuilder(256);
            uint id = 0;

            lock (SyncObject_Inifile)
            {
                if (Win32Api.GetPrivateProfileString("ID_INFO", "id", "", stringBuilder, 256,
                        _idInfoIniPath) > 0)
                {
                    try
                    {
                        id = uint.Parse(stringBuilder.ToString());
                        id++;
                    }
                    catch
                    {
                        id = 0;
                    }
                }
                // The new value is written even when parsing failed, which resets the counter to
                // 0.
                Win32Api.WritePrivateProfileString("ID_INFO", "id", id.ToString(), _idInfoIniPath);
            }

            return id;
        }

        //-----------------------------------------------------------------------
        // 蓄積データ取得
        //  key: キー文字列
        //  sjisString: キーに該当する値
        //-----------------------------------------------------------------------
        public void ReadRecvSjisString(string key, ref string sjisString)
        {
            // The result stays empty when no stored line has the key.
            sjisString = string.Empty;

            var sjisEncoding = Common.AsciiCharsUtil.GetSjisEncoding();

            // Lines are searched oldest first, and the first line whose text before its first
            // colon equals key exactly, case included, wins. For a stored line Status: 0, the key
            // Status returns " 0", with no trimming. Each stored line is decoded as Shift_JIS
            // before comparison.
            foreach (var byteArray in _recvBufList)
            {
                // SHIFT-JIS文字列にする
                string s = sjisEncoding.GetString(byteArray);

                if (s.Length > 0)
                {
                    int pos = s.IndexOf(':');
                    if (pos != -1)
                    {
                        if (key == s.Substring(0, pos))
                        {
                            sjisString = s.Substring(pos + 1);
                            break;
                        }
                    }
                }
            }
            return;
        }
    }
}
