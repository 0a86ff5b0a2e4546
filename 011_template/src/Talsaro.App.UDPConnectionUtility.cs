/*
 * Finds hosts on the local networks by sending a request datagram to the subnet broadcast address
 * of each LAN adapter address, collecting replies for a fixed wait, and merging them into a
 * DataTable. A datagram starts with a header: a server-type name as UTF-16 text, then a 32-bit
 * status and a 32-bit section length. A reply then adds a body of a 32-bit status, three 32-bit
 * lengths and three UTF-16 byte blocks for address, host name and comment. UdpRequestClient needs
 * Initialize before Start. Start sends the request, runs a worker thread that keeps issuing
 * asynchronous receives, sleeps for the timeout, then stops. The worker and the receive callback
 * share the isGetRespons and doStop flags and the reply list that SearchHost reads once Start
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Talsaro.App.DataManagerUtility;

namespace Talsaro.App.UDPConnectionUtility
{
    /// <summary>
    /// Passed as the state object of BeginReceive so the callback can call EndReceive on the same
    /// client with an endpoint to fill in.
    /// </summary>
    public class AsyncReceiveCallBackStat
    {
        public UdpClient Client;
        public IPEndPoint IpEndPoint;

        public AsyncReceiveCallBackStat()
        {
        }

        public AsyncReceiveCallBackStat(UdpClient client, IPEndPoint ipEndPoint)
        {
            Client = client;
            IpEndPoint = ipEndPoint;
        }
    }

    public class TalsaroUdpHeader
    {
        /// <summary>
        /// In-memory header. headerByteArray holds the server-type name as UTF-16 bytes; status and
        /// sectionLength become the two 4-byte fields written after it.
        /// </summary>
        internal struct TalsaroHeader
        {
            public byte[] headerByteArray;
            public uint status;
            public uint sectionLength;
        }

        TalsaroHeader qnHeader;
        /// <summary>
        /// The server type that the parameterless GetIsValid checks the stored name bytes against;
        /// Parse sets it from the decoded text.
        /// </summary>
        ServerType serverType;

        /// <summary>
        /// When the stored name does not match serverType, the setter ignores the value and the
        /// getter reports Request.
        /// </summary>
        public UDPRequestReplyType Status
        {
            set
            {
                if (GetIsValid())
                {
                    qnHeader.status = (uint)value;
                }
            }
            get
            {
                if (!GetIsValid())
                {
                    return UDPRequestReplyType.Request;
                }
                // Enum.Parse on the decimal text of the stored number maps it back to the enum; a
                // number with no named member still parses to an unnamed value.
                return (UDPRequestReplyType) Enum.Parse(typeof (UDPRequestReplyType), qnHeader.status.ToString());
            }
        }

        public uint SectionLength
        {
            set
            {
                if (GetIsValid())
                {
                    qnHeader.sectionLength = value;
                }
            }
            get
            {
                if (!GetIsValid())
                {
                    return 0;
                }
                return qnHeader.sectionLength;
            }
        }

        /// <summary>
        /// The 8 covers the status and sectionLength fields. For example, a 5-character server name
        /// gives 10 UTF-16 bytes, so Length is 18, the same as the array ToByteArray returns.
        /// </summary>
        public int Length
        {
            get
            {
                return 8 + qnHeader.headerByteArray.Length;
            }
        }

        public TalsaroUdpHeader() : this(ServerType.None, UDPRequestReplyType.Request)
        {
        }

        public TalsaroUdpHeader(ServerType server, UDPRequestReplyType requestType)
        {
            serverType = server;
            qnHeader = new TalsaroHeader();
            // The "G" format gives the member name as text, which is stored as UTF-16 (two bytes
            // per character).
            qnHeader.headerByteArray = Encoding.Unicode.GetBytes(Enum.Format(typeof(ServerType), serverType, "G"));
            qnHeader.status = (uint)requestType;
            qnHeader.sectionLength = 0;
        }

        /// <summary>
        /// Decodes the stored bytes and compares them, case-sensitively, with the enum member's
        /// name. Returns false before any decoding when no name bytes are set.
        /// </summary>
        public bool GetIsValid(ServerType server)
        {
            if (qnHeader.headerByteArray == null)
            {
                return false;
            }
            string serverString = Encoding.Unicode.GetString(qnHeader.headerByteArray);
            return string.Compare(Enum.GetName(typeof(ServerType), server), serverString) == 0;
        }

        public bool GetIsValid()
        {
            return GetIsValid(serverType);
        }

        /// <summary>
        /// Everything except the last 8 bytes is taken as the name, so the input must be exactly
        /// one header with nothing after it. The receive callback copies exactly headerSize bytes
        /// for this reason. Inputs shorter than 8 bytes return null; null or empty input throws.
        /// With 18 bytes, bytes 0–9 are the name, status is read at 10 and sectionLength at 14.
        /// </summary>
        public static TalsaroUdpHeader Parse(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0)
            {
                throw new ArgumentNullException("bytes");
            }
            TalsaroUdpHeader retHeader = new TalsaroUdpHeader();

            int headerByteLength = bytes.Length - 8;
            if (headerByteLength < 0)
            {
                return null;
            }

            int index = 0;
            retHeader.qnHeader.headerByteArray = new byte[headerByteLength];
            Array.Copy(bytes, retHeader.qnHeader.headerByteArray, headerByteLength);
            string header = Encoding.Unicode.GetString(retHeader.qnHeader.headerByteArray);

            // ignoreCase is false, so the text must match a member name exactly, and Enum.Parse
            // throws if it does not.
            object serverObj = Enum.Parse(typeof(ServerType), header, false);
            if (!(serverObj is ServerType))
            {
                return null;
            }
            retHeader.serverType = (ServerType)serverObj;
            index += headerByteLength;
            retHeader.qnHeader.status = BitConverter.ToUInt32(bytes, index);
            index += sizeof(uint);
            retHeader.qnHeader.sectionLength = BitConverter.ToUInt32(bytes, index);
            return retHeader;
        }

        /// <summary>
        /// Writes the name bytes, then status, then sectionLength, each number in BitConverter's
        /// machine byte order. This is the layout Parse reads back.
        /// </summary>
        public static byte[] ToByteArray(TalsaroUdpHeader header)
        {
            byte[] serversArray = new byte[header.qnHeader.headerByteArray.Length + sizeof(uint) + sizeof(uint)];
            header.qnHeader.headerByteArray.CopyTo(serversArray, 0);
            int index = header.qnHeader.headerByteArray.Length;

            byte[] statusBytes = BitConverter.GetBytes(header.qnHeader.status);
            statusBytes.CopyTo(serversArray, index);
            index += statusBytes.Length;

            BitConverter.GetBytes(header.qnHeader.sectionLength).CopyTo(serversArray, index);

            return serversArray;
        }
    }

    public class TalsaroExistRespons
    {
        /// <summary>
        /// Each length field must equal the length of its byte array. Otherwise the getters return
        /// null and ToByteArray throws.
        /// </summary>
        internal struct ExistRespons
        {
            public int status;
            public uint addressLength;
            public uint hostNameLength;
            public byte[] idAddress;
            public byte[] hostName;
            public uint commentLength;
            public byte[] comment;
        }

        internal const String IPADDRESS_MATCH_PATTERN = @"(\d{1,3})\.(\d{1,3})\.(\d{1,3})\.(\d{1,3})";
        ExistRespons existsRespons;

        public StatusType Status
        {
            // Maps the stored int back through its decimal text, as the header Status getter does.
            get { return (StatusType) Enum.Parse(typeof (StatusType), existsRespons.status.ToString()); }
            set { existsRespons.status = (int) value; }
        }

        public String IPAddress
        {
            get { return GetIPAddress(); }
            set { SetIPAddress(value); }
        }

        public String HostName
        {
            get { return GetHostName(); }
            set { SetHostName(value); }
        }

        public String Comment
        {
            get { return GetComment(); }
            set { SetComment(value); }
        }

        public TalsaroExistRespons()
        {
            existsRespons = new ExistRespons();
            existsRespons.status = 0;
            existsRespons.addressLength = 0;
            existsRespons.hostNameLength = 0;
            existsRespons.idAddress = null;
            existsRespons.hostName = null;
        }

        void SetIPAddress(String addressString)
        {
            bool isSetted = (addressString != null && addressString.Length > 0);

            isSetted = isSetted && (Regex.IsMatch(addressString, IPADDRESS_MATCH_PATTERN));

            if (isSetted)
            {
                existsRespons.idAddress = Encoding.Unicode.GetBytes(addressString);
                existsRespons.addressLength = Convert.ToUInt32(existsRespons.idAddress.Length);
            }
            else
            {
                existsRespons.idAddress = null;
                existsRespons.addressLength = 0;
            }
        }

        /// <summary>
        /// A zero length gives an empty string. A length that disagrees with the array, or text
        /// that fails the pattern, gives null. The receive callback rejects both results through
        /// IsNullOrEmpty.
        /// </summary>
        String GetIPAddress()
        {
            if (existsRespons.addressLength <= 0)
            {
                return String.Empty;
            }
            if (existsRespons.idAddress == null)
            {
                return null;
            }
            if (existsRespons.idAddress.Length != existsRespons.addressLength)
            {
                return null;
            }
            String retString = Encoding.Unicode.GetString(existsRespons.idAddress);
            if (!Regex.IsMatch(retString, IPADDRESS_MATCH_PATTERN))
            {
                return null;
            }
            return retString;
        }

        /// <summary>
        /// A null or empty name leaves any earlier name bytes in place, and the length is then
        /// recomputed from whatever bytes remain.
        /// </summary>
        void SetHostName(String hostName)
        {
            bool isSetted = (hostName != null && hostName.Length > 0);
            if (isSetted)
            {
                existsRespons.hostName = Encoding.Unicode.GetBytes(hostName);
            }
            existsRespons.hostNameLength = (existsRespons.hostName == null ? 0 : Convert.ToUInt32(existsRespons.hostName.Length));
        }

        String GetHostName()
        {
            if (existsRespons.hostNameLength <= 0)
            {
                return String.Empty;
            }
            if (existsRespons.hostName == null)
            {
                return null;
            }
            if (existsRespons.hostName.Length != existsRespons.hostNameLength)
            {
                return null;
            }
            return Encoding.Unicode.GetString(existsRespons.hostName);
        }

        /// <summary>
        /// An empty string stores a zero-length array with commentLength 0, so GetComment returns
        /// an empty string. Null also ends with length 0.
        /// </summary>
        void SetComment(String comment)
        {
            if (comment != null)
            {
                existsRespons.comment = Encoding.Unicode.GetBytes(comment);
                existsRespons.commentLength = Convert.ToUInt32(existsRespons.comment.Length);
            }
            else
            {
                existsRespons.comment = null;
                existsRespons.commentLength = 0;
            }
        }

        String GetComment()
        {
            if (existsRespons.commentLength <= 0)
            {
                return String.Empty;
            }
            if (existsRespons.comment == null)
            {
                return null;
            }
            if (existsRespons.comment.Length != existsRespons.commentLength)
            {
                return null;
            }
            return Encoding.Unicode.GetString(existsRespons.comment);
        }

        /// <summary>
        /// The 16 fixed bytes after startIndex must exist and the status must be a defined
        /// StatusType. The three declared lengths must end exactly at the end of the array, so
        /// trailing bytes make the result null. For example, startIndex 18 with address 16, host 8
        /// and comment 0 requires exactly 58 bytes.
        /// </summary>
        public static TalsaroExistRespons Parse(byte[] bytes, int startIndex)
        {
            if (bytes == null || bytes.Length == 0)
            {
                throw new ArgumentNullException("bytes");
            }
            TalsaroExistRespons retRespons = new TalsaroExistRespons();
            if (bytes.Length - startIndex < 16)
            {
                return null;
            }

            int index = startIndex;
            retRespons.existsRespons.status = BitConverter.ToInt32(bytes, index);
            index += sizeof (int);

            if (!Enum.IsDefined(typeof (StatusType), retRespons.existsRespons.status))
            {
                return null;
            }
            retRespons.existsRespons.addressLength = BitConverter.ToUInt32(bytes, index);
            index += sizeof (uint);
            retRespons.existsRespons.hostNameLength = BitConverter.ToUInt32(bytes, index);
            index += sizeof (uint);
            retRespons.existsRespons.commentLength = BitConverter.ToUInt32(bytes, index);
            index += sizeof (uint);
            // An int plus a uint is computed as a long in C#, so very large length fields cannot
            // wrap this sum.
            if ((index + retRespons.existsRespons.addressLength + retRespons.existsRespons.hostNameLength + retRespons.existsRespons.commentLength) != bytes.Length)
            {
                return null;
            }
            if (retRespons.existsRespons.addressLength > 0)
            {
                retRespons.existsRespons.idAddress = new byte[retRespons.existsRespons.addressLength];
                Array.Copy(bytes, index, retRespons.existsRespons.idAddress, 0, retRespons.existsRespons.addressLength);
                // Only the address is checked against the pattern here; host name and comment
                // bytes are copied unchecked.
                String addressString = Encoding.Unicode.GetString(retRespons.existsRespons.idAddress, 0, (int) retRespons.existsRespons.addressLength);
                if (!Regex.IsMatch(addressString, IPADDRESS_MATCH_PATTERN))
                {
                    return null;
                }
            }
            // The index advances past each block even when its length is 0, which keeps the later
            // offsets correct.
            index += (int) retRespons.existsRespons.addressLength;
            if (retRespons.existsRespons.hostNameLength > 0)
            {
                retRespons.existsRespons.hostName = new byte[retRespons.existsRespons.hostNameLength];
                Array.Copy(bytes, index, retRespons.existsRespons.hostName, 0, retRespons.existsRespons.hostNameLength);
            }
            index += (int) retRespons.existsRespons.hostNameLength;
            if (retRespons.existsRespons.commentLength > 0)
            {
                retRespons.existsRespons.comment = new byte[retRespons.existsRespons.commentLength];
                Array.Copy(bytes, index, retRespons.existsRespons.comment, 0, retRespons.existsRespons.commentLength);
            }

            return retRespons;
        }

        public static TalsaroExistRespons Parse(byte[] bytes)
        {
            return Parse(bytes, 0);
        }

        /// <summary>
        /// Writes the 16-byte fixed part, then the address, host name and comment blocks, in the
        /// layout Parse reads. Throws ApplicationException when a length field disagrees with its
        /// array.
        /// </summary>
        public static Byte[] ToByteArray(TalsaroExistRespons respons)
        {
            if (respons == null)
                throw new ArgumentNullException("respons");
            int index = 0;
            byte[] returnArray = new byte[16 + respons.existsRespons.addressLength + respons.existsRespons.hostNameLength + respons.existsRespons.commentLength];
            byte[] statusBytes = BitConverter.GetBytes(respons.existsRespons.status);
            statusBytes.CopyTo(returnArray, index);
            index += statusBytes.Length;
            byte[] ipLenBytes = BitConverter.GetBytes(respons.existsRespons.addressLength);
            ipLenBytes.CopyTo(returnArray, index);
            index += ipLenBytes.Length;
            byte[] hostNameLenBytes = BitConverter.GetBytes(respons.existsRespons.hostNameLength);
            hostNameLenBytes.CopyTo(returnArray, index);
            index += hostNameLenBytes.Length;
            byte[] commentLenBytes = BitConverter.GetBytes(respons.existsRespons.commentLength);
            commentLenBytes.CopyTo(returnArray, index);
            index += commentLenBytes.Length;

            if (respons.existsRespons.addressLength != (respons.existsRespons.idAddress == null ? 0 : respons.existsRespons.idAddress.Length))
            {
                throw new ApplicationException("illegal address bytes length.");
            }
            if (respons.existsRespons.idAddress != null)
                respons.existsRespons.idAddress.CopyTo(returnArray, index);
            index += (int) respons.existsRespons.addressLength;
            if (respons.existsRespons.hostNameLength != (respons.existsRespons.hostName == null ? 0 : respons.existsRespons.hostName.Length))
            {
                throw new ApplicationException("illegal host bytes length.");
            }
            if (respons.existsRespons.hostName != null)
                respons.existsRespons.hostName.CopyTo(returnArray, index);
            index += (int) respons.existsRespons.hostNameLength;
            if (respons.existsRespons.commentLength != (respons.existsRespons.comment == null ? 0 : respons.existsRespons.comment.Length))
            {
                throw new ApplicationException("illegal host bytes length.");
            }
            if (respons.existsRespons.comment != null)
                respons.existsRespons.comment.CopyTo(returnArray, index);

            return returnArray;
        }
    }

    public class UdpRequestClient
    {
        private static LogWriter logWriter = new LogWriter();
        /// <summary>
        /// Static, so it is shared by every instance. It starts signaled, and WaitOne/Set around
        /// each write of doStop lets only one thread change the flag at a time.
        /// </summary>
        private static AutoResetEvent endWorkEvent = new AutoResetEvent(true);

        private int sendPortNumber;
        /// <summary>
        /// Milliseconds. Start sleeps for this long, so it is the total time spent collecting
        /// replies.
        /// </summary>
        private int totalWaitTimeout = 30000;
        bool initialized;
        bool doStop;
        ServerType serverType;
        /// <summary>
        /// Set by SendExitRequest from the outgoing header. The callback cuts this many bytes off
        /// each reply as its header, which fits only replies whose server name has the same length.
        /// </summary>
        int headerSize;
        UdpClient udpClient;
        /// <summary>
        /// Cleared by the worker before each BeginReceive and set by the callback when a datagram
        /// has been handled, which lets the worker start the next receive.
        /// </summary>
        bool isGetRespons = false;

        List<TalsaroExistRespons> responsList;
        Thread workerThread;
        /// <summary>
        /// Takes effect only once. A second call changes nothing and returns 21. A non-positive
        /// waitTimeout keeps the 30000 ms default.
        /// </summary>
        public int Initialize(ServerType server, int sendPort, int waitTimeout)
        {
            int retValue = 0;
            if (!initialized)
            {
                serverType = server;
                if (waitTimeout > 0)
                {
                    totalWaitTimeout = waitTimeout;
                }
                sendPortNumber = sendPort;
                responsList = new List<TalsaroExistRespons>();
                logWriter.Info(string.Format("{0} initialized", LogWriter.GetMethodName(MethodBase.GetCurrentMethod())));
                initialized = true;
            }
            else
            {
                retValue = 21;
                logWriter.Error(string.Format("{0} already initialized error ret={1}", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), retValue));
            }
            return retValue;
        }

        /// <summary>
        /// Blocks the caller. Returns false when not initialized, while a previous stop has not yet
        /// reset doStop, or when sending fails. Otherwise it returns true only after the full wait
        /// and Stop.
        /// </summary>
        public bool Start()
        {
            if (!initialized)
            {
                return false;
            }
            if (doStop)
            {
                return false;
            }
            // Port 0 lets the system pick a free local port; replies sent back to the sender's
            // endpoint arrive on this same socket.
            udpClient = new UdpClient(0);
            udpClient.EnableBroadcast = true;
            if (!SendExitRequest())
            {
                Stop();
                return false;
            }
            workerThread = new Thread(DoWork);
            // The worker gets the caller's cultures, so logging and formatting on that thread
            // match the caller's.
            workerThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
            workerThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
            workerThread.Start();
            Thread.Sleep(totalWaitTimeout);
            Stop();
            return true;
        }

        /// <summary>
        /// Sets doStop under the shared event; the worker sees it within about 100 ms of polling
        /// and closes the socket itself. Join waits for that to finish, and the second Close that
        /// follows has its errors logged only.
        /// </summary>
        public void Stop()
        {
            try
            {
                if (workerThread != null && workerThread.IsAlive)
                {
                    endWorkEvent.WaitOne();
                    doStop = true;
                    endWorkEvent.Set();
                }
            }
            catch (Exception err)
            {
                logWriter.Fatal(string.Format("{0} UdpRequestClient send internal error ret=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), err.Message));
                
            }
            finally
            {
                if (workerThread != null && workerThread.IsAlive)
                {
                    workerThread.Join();
                }
            }
            if (udpClient != null)
            {
                try
                {
                    udpClient.Close();
                }
                catch (Exception err)
                {
                    logWriter.Fatal(string.Format("{0}  udp close internal error ret=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), err.Message));
                }
            }
        }

        /// <summary>
        /// Sends the same request header, with section length 0, to the broadcast address of every
        /// address GetLanAdapter returns. A failure on one address is logged and the rest are still
        /// tried, so the method returns false only when the adapter map is null.
        /// </summary>
        bool SendExitRequest()
        {
            TalsaroUdpHeader sendHeader = new TalsaroUdpHeader(serverType, UDPRequestReplyType.Request);
            headerSize = sendHeader.Length;
            byte[] sendByte = TalsaroUdpHeader.ToByteArray(sendHeader);

            Dictionary<IPAddress, IPAddress> adapDic = GetLanAdapter();
            if (adapDic == null)
            {
                return false;
            }
            foreach (KeyValuePair<IPAddress, IPAddress> pair in adapDic)
            {
                try
                {
                    // An address whose text is not four dotted parts makes
                    // GetLocalBroadCastAddress throw. The catch below logs it and moves on to the
                    // next address.
                    IPEndPoint sendEndPoint = new IPEndPoint(GetLocalBroadCastAddress(pair.Key, pair.Value), sendPortNumber);
                    int sendLen = udpClient.Send(sendByte, sendByte.Length, sendEndPoint);
                    if (sendLen != sendByte.Length)
                    {
                        logWriter.Error("{0} udp send failed(byteLength={1}, sendCount={2})", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), sendByte.Length, sendLen);
                    }
                }
                catch (Exception err)
                {
                    logWriter.Fatal(string.Format("{0} udp send internal error ret=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), err.Message));
                }
            }
            return true;

        }

        /// <summary>
        /// Each pass starts one asynchronous receive and then polls every 100 ms until the callback
        /// reports it is done or a stop is requested. So at most one receive is started per pass.
        /// </summary>
        void DoWork()
        {

            try
            {
                while (!doStop)
                {
                    try
                    {
                        IPEndPoint ipEndPoint = new IPEndPoint(IPAddress.Any, 0);
                        AsyncReceiveCallBackStat stat = new AsyncReceiveCallBackStat();
                        AsyncCallback callback = AsyncReceiveCallBackAction;
                        stat.Client = udpClient;
                        stat.IpEndPoint = ipEndPoint;
                        // Cleared before BeginReceive so that a flag left set by the previous
                        // callback cannot end this pass's wait early.
                        isGetRespons = false;
                        udpClient.BeginReceive(callback, stat);
                        while (!isGetRespons)
                        {
                            if (doStop)
                            {
                                break;
                            }
                            Thread.Sleep(100);
                        }
                    }
                    catch (SocketException err)
                    {
                        logWriter.Error(string.Format("{0}  udp receive: error ret=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), err.ErrorCode));
                    }
                    catch (Exception err)
                    {
                        logWriter.Fatal("{0}  udp receive: internal error ret=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), err.Message);
                    }
                }
            }
            catch (SocketException err)
            {
                logWriter.Fatal(string.Format("{0}  udp request: error ret=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), err.ErrorCode));
            }
            catch (Exception err)
            {
                logWriter.Fatal(string.Format("{0}  udp request internal error ret=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), err.Message));
            }
            finally
            {
                try
                {
                    udpClient.Close();
                }
                catch (Exception err)
                {
                    logWriter.Fatal(string.Format("{0}  udp close internal error ret=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), err.Message));
                }
            }
            // Resets doStop under the shared event after the socket is closed, which lets a later
            // Start on this instance pass its doStop check.
            endWorkEvent.WaitOne();
            doStop = false;
            endWorkEvent.Set();
        }

        /// <summary>
        /// Every rejected datagram still sets isGetRespons, so the worker goes on to the next
        /// receive. A datagram is rejected when it is empty, when its header does not match the
        /// server type, when its status is not a reply, when its section length is zero, or when
        /// its body lacks a valid host name or address. Accepted replies are added to responsList.
        /// </summary>
        void AsyncReceiveCallBackAction(IAsyncResult result)
        {
            try
            {
                AsyncReceiveCallBackStat stat = result.AsyncState as AsyncReceiveCallBackStat;
                if (stat == null)
                {
                    logWriter.Fatal(string.Format("{0} udp receive:null or illegal argument", LogWriter.GetMethodName(MethodBase.GetCurrentMethod())));
                    throw new ArgumentException("result");
                }
                UdpClient client = stat.Client;
                IPEndPoint fromEndPoint = stat.IpEndPoint;
                byte[] receiveBytes = client.EndReceive(result, ref fromEndPoint);
                if (receiveBytes == null || receiveBytes.Length == 0)
                {
                    logWriter.Info(string.Format("{0} udp receive:receive message empty address=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), fromEndPoint.Address));
                    isGetRespons = true;
                    return;
                }
                TalsaroUdpHeader retHeader = null;
                if (headerSize > 0)
                {
                    byte[] headerBytes = new byte[headerSize];
                    // A datagram shorter than headerSize makes Array.Copy throw ArgumentException.
                    // The general catch below logs it and the flag is still set afterwards.
                    Array.Copy(receiveBytes, headerBytes, headerSize);
                    retHeader = TalsaroUdpHeader.Parse(headerBytes);
                }
                if (retHeader == null || !retHeader.GetIsValid(serverType))
                {
                    logWriter.Info(string.Format("{0} udp receive:illegal client address=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), fromEndPoint.Address));
                    isGetRespons = true;
                    return;
                }
                if (retHeader.Status != UDPRequestReplyType.Respons)
                {
                    logWriter.Info(string.Format("{0} udp receive:empty data address=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), fromEndPoint.Address));
                    isGetRespons = true;
                    return;
                }
                // Only zero is rejected here; the section length is not compared with the real
                // body size, which TalsaroExistRespons.Parse checks on its own.
                if (retHeader.SectionLength == 0)
                {
                    logWriter.Info(string.Format("{0} udp receive:empty data address=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), fromEndPoint.Address));
                    isGetRespons = true;
                    return;
                }
                // The body starts right after the header; retHeader.Length equals headerSize
                // because the header was parsed from exactly that many bytes.
                TalsaroExistRespons existsRespons = TalsaroExistRespons.Parse(receiveBytes, retHeader.Length);
                if (existsRespons == null || String.IsNullOrEmpty(existsRespons.HostName) || String.IsNullOrEmpty(existsRespons.IPAddress))
                {
                    logWriter.Warn(string.Format("{0} udp receive:illegal data address=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), fromEndPoint.Address));
                    isGetRespons = true;
                    return;
                }
                if (responsList == null)
                {
                    responsList = new List<TalsaroExistRespons>();
                }
                responsList.Add(existsRespons);
            }
            catch (ObjectDisposedException err)
            {
                logWriter.Error(string.Format("{0}  udpclient disposed ret=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), err.Message));
            }
            catch (InvalidOperationException err)
            {
                logWriter.Error(string.Format("{0} invalid operation ret=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), err.Message));
            }
            catch (SocketException err)
            {
                logWriter.Error(string.Format("{0}  udp receive error ret=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), err.ErrorCode));
            }
            catch (Exception err)
            {
                logWriter.Fatal(string.Format("{0}  udp receive internal error ret=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), err.Message));
            }
            // Reached after an accepted reply or any caught exception; the early returns above set
            // the flag themselves.
            isGetRespons = true;
        }

        /// <summary>
        /// Uses a fresh client, so Initialize always succeeds here. Returns null when Start fails
        /// and returns the table unchanged when nothing replied. Otherwise it adds any missing
        /// columns, then adds rows. Exceptions are logged and rethrown.
        /// </summary>
        public static DataTable SearchHost(DataTable table, ServerType server, int port, int totalWaitTimeOut)
        {
            UdpRequestClient client = new UdpRequestClient();
            try
            {
                client.Initialize(server, port, totalWaitTimeOut);

                if (!client.Start())
                {
                    logWriter.Error(string.Format("{0} start feild", LogWriter.GetMethodName(MethodBase.GetCurrentMethod())));
                    return null;
                }
                if (client.responsList == null || client.responsList.Count <= 0)
                {
                    logWriter.Info(string.Format("{0} host not exists", LogWriter.GetMethodName(MethodBase.GetCurrentMethod())));
                    return table;
                }
                if (!table.Columns.Contains("ipaddress"))
                {
                    table.Columns.Add("ipaddress", typeof(String));
                }
                if (!table.Columns.Contains("hostname"))
                {
                    table.Columns.Add("hostname", typeof(String));
                }
                if (!table.Columns.Contains("runstatus"))
                {
                    table.Columns.Add("runstatus", typeof(int));
                }
                if (!table.Columns.Contains("comment"))
                {
                    table.Columns.Add("comment", typeof(String));
                }
                foreach (TalsaroExistRespons rows in client.responsList)
                {
                    DataRow row = table.NewRow();
                    row["ipaddress"] = rows.IPAddress;
                    row["hostname"] = rows.HostName;
                    row["runstatus"] = (int)rows.Status;
                    row["comment"] = rows.Comment;
                    // Rows are matched on address and host name against every row already in the
                    // table, including rows added earlier in this loop. Repeated replies from one
                    // host therefore add a single row, and the unused new row is dropped.
                    bool existsSameRow = false;
                    if (0 < table.Rows.Count)
                    {
                        foreach (DataRow subRow in table.Rows)
                        {
                            if (subRow["ipaddress"].ToString() == rows.IPAddress && subRow["hostname"].ToString() == rows.HostName)
                            {
                                existsSameRow = true;
                                break;
                            }
                        }
                    }
                    if (!existsSameRow)
                    {
                        table.Rows.Add(row);
                    }
                }
                return table;
            }
            catch (Exception err)
            {
                logWriter.Fatal("{0}  internal error ret=<{1}>", LogWriter.GetMethodName(MethodBase.GetCurrentMethod()), err.Message);
                throw;
            }
        }

        /// <summary>
        /// Maps each unicast address to its IPv4 mask for every interface that is not loopback or
        /// tunnel, whatever its operational state. Dictionary.Add throws if the same address
        /// appears twice.
        /// </summary>
        Dictionary<IPAddress, IPAddress> GetLanAdapter()
        {
            Dictionary<IPAddress, IPAddress> retDic = new Dictionary<IPAddress, IPAddress>();
            NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface netInterface in interfaces)
            {
                if (netInterface.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                {
                    continue;
                }
                if (netInterface.NetworkInterfaceType == NetworkInterfaceType.Tunnel)
                {
                    continue;
                }
                foreach (var ip in netInterface.GetIPProperties().UnicastAddresses)
                {
                    retDic.Add(ip.Address, ip.IPv4Mask);
                }
            }
            return retDic;
        }

        IPAddress GetLocalBroadCastAddress(IPAddress _ip, IPAddress _mask)
        {
            string[] hexIP = _ip.ToString().Split(new char[] {'.'});
            string[] hexMask = _mask.ToString().Split(new char[] {'.'});
            string binaryIP = string.Empty;
            string binaryMask = string.Empty;

            foreach (var ip in hexIP)
            {
                binaryIP += Convert.ToString(int.Parse(ip), 2).PadLeft(8, '0');
            }
            foreach (var mash in hexMask)
            {
                binaryMask += Convert.ToString(int.Parse(mash), 2).PadLeft(8, '0');
            }

            char[] charRetBytes = new char[binaryIP.Length];
            char[] maskCap = binaryMask.ToCharArray();
            char[] ipCap = binaryIP.ToCharArray();
            // Both strings are 32 characters only when the address and the mask each have four
            // octets.
            for (int i = 0; i < 32; i++)
            {
                if (maskCap[i] == '1')
                {
                    charRetBytes[i] = ipCap[i];
                }
                else
                {
                    charRetBytes[i] = '1';
                }
            }
            String binarySrcAddress = new string(charRetBytes);
            String[] broadCastAddressString = new string[4];
            // j is updated after i, so it takes the values 0, 8, 16 and 24, the start of each
            // octet.
            for (int i = 0, j = 0; i < 4; i++, j = i * 8)
            {
                broadCastAddressString[i] = Convert.ToInt32(binarySrcAddress.Substring(j, 8), 2).ToString();
            }
            // The string array binds as the params object array, so its four elements fill {0} to
            // {3}.
            return IPAddress.Parse(string.Format("{0}.{1}.{2}.{3}", broadCastAddressString));
        }
    }
}
