/*
 * Runs a client and a server TcpRequestReply against each other over a loopback socket inside one
 * thread. The client connects, the test accepts the socket itself and hands it to the server, and
 * the two instances share one ManualResetEvent. Requests and replies then go across, and the
 * receiving side reads them back one "Name: value" line at a time. At the end the event is set and
 * the objects are closed, to check the error codes that sends return once aborted or unconnected.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Talsaro.App.DataManagerUtility;
using Xunit;

namespace Talsaro.Tests
{
    public class TcpRequestReplyTests
    {
        /// <summary>
        /// RecvData fills the array through the ref argument and returns 0 on success, which is
        /// asserted here. A timeout or failure makes the test fail at this point, not later on a
        /// null line.
        /// </summary>
        static string[] Recv(TcpRequestReply channel)
        {
            string[] line = null;
            Assert.Equal(0, channel.RecvData(ref line));
            return line;
        }

        [Fact]
        public void RequestAndReplyOverLoopback()
        {
            // Both ini files go in the directory that the shared temp-file helper uses.
            string dir = Path.GetDirectoryName(TalsaroXmlTests.TempFile("x"));
            string clientIni = Path.Combine(dir, "client.ini"), serverIni = Path.Combine(dir, "server.ini");
            // Port 0 lets the system pick a free port, which is read back from the bound endpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;

            ManualResetEvent end = new ManualResetEvent(false);
            LogWriter log = null;
            var client = new TcpRequestReply();
            Assert.Equal(0, client.InitializeClient("127.0.0.1", port, clientIni, ref end, 5000, 5000, 5000, ref log));
            Assert.Equal(0, client.ConnectDataAccessService());
            // The client has already connected, so the accept completes without a second thread.
            TcpClient accepted = listener.AcceptTcpClient();
            var server = new TcpRequestReply();
            Assert.Equal(0, server.InitializeServer(serverIni, ref end, 5000, 5000, null));
            server.SetTcpClient(ref accepted);

            // The 99 sentinels show that SendRequest and SendReply overwrite the ids passed by
            // ref.
            uint reqId = 99, nextId = 99, repId = 99;
            Assert.Equal(0, client.SendRequest(ref reqId, "Command: GetVersion\r\nPath: データ\r\n"));
            // An empty body still uses up an id. The counter saved to the client ini is then at 1.
            Assert.Equal(0, client.SendRequest(ref nextId, ""));
            Assert.Equal(new[] { 0u, 1u }, new[] { reqId, nextId });
            Assert.Contains("id=1", File.ReadAllText(clientIni));

            // Each line is split at the colon with the leading space kept in the value. Magic, Id
            // and Type come before the body lines.
            Assert.Equal(new[] { "Magic", " TALSARO" }, Recv(server));
            Assert.Equal(new[] { "Id", " 0" }, Recv(server));
            Assert.Equal(new[] { "Type", " Request" }, Recv(server));
            Assert.Equal(new[] { "Command", " GetVersion" }, Recv(server));
            Assert.Equal(new[] { "Path", " データ" }, Recv(server));

            // the reply goes out in Shift_JIS: the line is kept and can be read back as Shift_JIS
            Assert.Equal(0, server.SendReply(ref repId, reqId, 3, "Result: 完了\r\n"));
            string[] expected = { "Magic", "Id", "Type", "ReqId", "Status", "Result" };
            string[] values = new string[6];
            for (int i = 0; i < 6; i++)
            {
                string[] line = Recv(client);
                Assert.Equal(expected[i], line[0]);
                values[i] = line[1];
            }
            // ReqId echoes the request id 0, and Status carries the 3 given to SendReply.
            Assert.Equal(new[] { " Reply", " 0", " 3" }, new[] { values[2], values[3], values[4] });
            string result = null;
            client.ReadRecvSjisString("Result", ref result);
            Assert.Equal(" 完了", result);

            // a send that is aborted, or made without a connection, is reported
            end.Set();
            // The event is set before Close, so the abort code 20 shows instead of the
            // no-connection code 21.
            Assert.Equal(20, client.SendRequest(ref reqId, "Command: X\r\n"));
            client.Close();
            server.Dispose();
            listener.Stop();
            Assert.Equal(21, client.SendRequest(ref reqId, "Command: X\r\n"));
            // A new instance that was never given a socket reports 21 too.
            Assert.Equal(21, new TcpRequestReply().SendReply(ref repId, 1, 0, "x"));
        }
    }
}
