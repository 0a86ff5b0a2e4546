// Stand-in for the Talsaro management server ("DAService"), which is not in the repository: the TCP
// peer of 010 TalsaroCommand and the responder of 011's discovery datagram.
//   mono mgmtserver.exe --port P --data DIR [--discovery]
// Listens on 127.0.0.1:P (P = 0: a free port) and prints "listening 127.0.0.1:<port>"; DIR is the data
// folder (TALSARO_DATA_HOME: histories under DIR/Data). One request per connection, read line by line
// with 006's TcpRequestReply; the reply is written with TcpRequestReply.SendReply and the connection
// closed. Each command TalsaroCommand sends is answered by doing the work through 003's HistFileAccessor
// (Commands.cs). --discovery also answers the UDP discovery datagram on port P with 011's
// UdpRequestListener (on every non-loopback interface: run it only inside a test network namespace).
// The process ends when its standard input closes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Talsaro.App.DataManagerUtility;
using Talsaro.App.UDPConnectionUtility;

namespace MgmtServer
{
    public static class Program
    {
        static ManualResetEvent endSignal = new ManualResetEvent(false);
        static string idInfoIniPath;

        public static int Main(string[] args)
        {
            int port = -1;
            string dataDir = null;
            bool discovery = false;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length) port = int.Parse(args[++i]);
                else if (args[i] == "--data" && i + 1 < args.Length) dataDir = Path.GetFullPath(args[++i]);
                else if (args[i] == "--discovery") discovery = true;
            }
            if (port < 0 || dataDir == null)
            {
                Console.Error.WriteLine("usage: mgmtserver --port P --data DIR [--discovery]");
                return 2;
            }
            Directory.CreateDirectory(dataDir);
            Environment.SetEnvironmentVariable("TALSARO_DATA_HOME", dataDir);
            // パケットID通番の保存先（TcpRequestReply.SendReply が INI で数える）
            idInfoIniPath = Path.Combine(dataDir, "mgmtserver_id.ini");

            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;

            UdpRequestListener udp = null;
            if (discovery)
            {
                udp = new UdpRequestListener();
                udp.Initialize(ServerType.Talsaro, port);
                udp.Start();
            }
            Console.WriteLine("listening 127.0.0.1:{0}", port);
            Console.Out.Flush();

            Thread acceptThread = new Thread(() =>
            {
                while (true)
                {
                    TcpClient client;
                    try
                    {
                        client = listener.AcceptTcpClient();
                    }
                    catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
                    {
                        return;   // listener.Stop() when standard input closes, during or before the accept
                    }
                    Thread t = new Thread(() => Serve(client));
                    t.IsBackground = true;
                    t.Start();
                }
            });
            acceptThread.IsBackground = true;
            acceptThread.Start();

            while (Console.In.ReadLine() != null)
            {
            }
            endSignal.Set();
            if (udp != null)
            {
                udp.Stop();
            }
            listener.Stop();
            return 0;
        }

        /// <summary>
        /// One connection: read the request lines, answer, close.
        /// </summary>
        static void Serve(TcpClient client)
        {
            using (TcpRequestReply channel = new TcpRequestReply())
            {
                channel.InitializeServer(idInfoIniPath, ref endSignal, 30000, 30000, null);
                channel.SetTcpClient(ref client);
                try
                {
                    Dictionary<string, string> request = ReadRequest(channel);
                    if (request == null)
                    {
                        return;
                    }
                    string address = ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString();
                    Reply reply = Commands.Handle(request, address);
                    uint reqId = 0;
                    string id;
                    if (request.TryGetValue("Id", out id))
                    {
                        uint.TryParse(id, out reqId);
                    }
                    uint repId = 0;
                    channel.SendReply(ref repId, reqId, reply.Status, reply.Body.ToString(), reply.IsUnicode ? 1 : 0);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("mgmtserver: {0}", ex);
                }
            }
        }

        /// <summary>
        /// Reads "Key: value" lines until the last line the command's request class writes (the client
        /// sends no terminator and does not half-close). Values of a request sent in Shift_JIS (no
        /// "IsUnicode: 1") are read again from the raw lines as Shift_JIS. Null when the peer went away.
        /// </summary>
        static Dictionary<string, string> ReadRequest(TcpRequestReply channel)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            string[] line = null;
            while (!IsComplete(dict))
            {
                if (channel.RecvData(ref line) != 0)
                {
                    return null;
                }
                if (line == null)
                {
                    continue;
                }
                if (line.Length == 2)
                {
                    dict[line[0]] = line[1].Trim();
                }
                else
                {
                    dict["Data"] = line[0].Trim();
                }
            }
            string unicode;
            if (!dict.TryGetValue("IsUnicode", out unicode) || unicode != "1")
            {
                foreach (string key in new List<string>(dict.Keys))
                {
                    string sjis = null;
                    channel.ReadRecvSjisString(key, ref sjis);
                    dict[key] = sjis.Trim();
                }
            }
            return dict;
        }

        /// <summary>
        /// Whether the request is complete: its command's last line has arrived.
        /// </summary>
        static bool IsComplete(Dictionary<string, string> dict)
        {
            string command;
            if (!dict.TryGetValue("Command", out command))
            {
                return false;
            }
            string last;
            if (command == "GetLongTermHistData" || command == "CreateBatchCsvHistData" || command == "HistValueSearch")
            {
                last = Commands.LastListKey(command, dict);
            }
            else if (!Commands.LastKeys.TryGetValue(command, out last))
            {
                // 対応しない命令: 見出しだけで答える
                return true;
            }
            return last != null && dict.ContainsKey(last);
        }
    }
}
