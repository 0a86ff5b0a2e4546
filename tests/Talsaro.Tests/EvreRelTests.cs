/*
 * Drives TalsaroCommand against a one-connection TCP peer on loopback to pin how requests are
 * framed and how replies are parsed. It covers header validation, status-dependent body reads,
 * encoding choice and cancellation. Exchange starts the peer, points the client's port setting at
 * it, runs the call, and returns the recorded request bytes once the peer has answered. The port
 * lives in shared settings, so the class sits in the Hist collection, whose tests xUnit runs one
 * at a time.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Talsaro.App.Common;
using Talsaro.App.EvreRel;
using Xunit;

namespace Talsaro.Tests
{
    /// <summary>
    /// TalsaroCommand's request framing and reply parsing against a peer in the test that records the
    /// request and answers with the given bytes.
    /// </summary>
    [Collection("Hist")]
    public class EvreRelTests
    {
        /// <summary>
        /// Reply header with every required field valid; {0} takes the status code.
        /// </summary>
        const string Header = "Magic: TALSARO\r\nId: 7\r\nType: Reply\r\nReqId: 0\r\nStatus: {0}\r\n";

        /// <summary>Runs <paramref name="call"/> against a one-connection peer; returns the request bytes.</summary>
        static byte[] Exchange(Action<TalsaroCommand> call, Action<Stream> answer, TalsaroCommand command = null)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Port 0 lets the system pick a free port, and the client then reads that port from
            // the settings.
            SetPort(((IPEndPoint)listener.LocalEndpoint).Port);
            MemoryStream request = new MemoryStream();
            Thread peer = new Thread(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    // The client sends its request and then waits for the reply, so the read loop
                    // ends only when this timeout throws. The IOException is swallowed, and the
                    // answer is written afterwards.
                    client.ReceiveTimeout = 300;
                    byte[] buf = new byte[4096];
                    try
                    {
                        int n;
                        while ((n = stream.Read(buf, 0, buf.Length)) > 0) request.Write(buf, 0, n);
                    }
                    catch (IOException)
                    {
                    }
                    answer(stream);
                }
            });
            peer.Start();
            try
            {
                call(command ?? new TalsaroCommand { HostName = "127.0.0.1" });
            }
            finally
            {
                // Joining even when the call throws means the peer has finished writing into
                // request before ToArray reads it.
                peer.Join();
                listener.Stop();
            }
            return request.ToArray();
        }

        /// <summary>Request text with its line ends as "\n" (AppendLine writes the platform's new line).</summary>
        static string Lines(byte[] request, Encoding encoding)
        {
            return encoding.GetString(request).Replace("\r\n", "\n");
        }

        static Action<Stream> Send(string text, Encoding encoding = null)
        {
            return s => { byte[] b = (encoding ?? Encoding.ASCII).GetBytes(text); s.Write(b, 0, b.Length); };
        }

        /// <summary>Points EvreRel's Settings.PortNumber (the client's TCP and UDP port) at a test port.</summary>
        internal static void SetPort(int port)
        {
            Talsaro.App.EvreRel.Properties.Settings.Default["PortNumber"] = port;
        }

        [Theory]
        [InlineData("Magic", "Magic: TALSARO\r\n", "")]
        [InlineData("Magic", "Magic: TALSARO\r\n", "Magic: DAS\r\n")]
        [InlineData("Id", "Id: 7\r\n", "")]
        [InlineData("Type", "Type: Reply\r\n", "")]
        [InlineData("Type", "Type: Reply\r\n", "Type: Request\r\n")]
        [InlineData("ReqId", "ReqId: 0\r\n", "")]
        [InlineData("Status", "Status: 0\r\n", "")]
        public void ReplyWithoutAValidHeaderFieldIsASyntaxError(string field, string line, string replacement)
        {
            // For the row whose replacement is Magic: DAS, the valid Magic line is swapped for a
            // wrong value, and the parser must name Magic in its error.
            string reply = string.Format(Header, 0).Replace(line, replacement) + "Version: 5.2.1\r\nProduct: 5\r\n";
            ResponseSyntaxErrorException error = null;
            Exchange(c => error = Assert.Throws<ResponseSyntaxErrorException>(() => c.GetServerVersion(new GetServerVersionRequest())), Send(reply));
            Assert.Equal(field, error.FieldName);
            Assert.Contains(field, error.Message);
        }

        [Fact]
        public void BodyIsReadOnlyForStatusZeroAndMustHoldItsFields()
        {
            GetServerVersionResponse notFound = null;
            // Status 34 is nonzero, so only the header is read and Version stays null.
            Exchange(c => notFound = (GetServerVersionResponse)c.GetServerVersion(new GetServerVersionRequest()), Send(string.Format(Header, 34)));
            Assert.Equal(34, notFound.Status);
            Assert.Null(notFound.Version);

            ResponseSyntaxErrorException error = null;
            // With status 0 the body must hold both fields, so sending Version alone makes Product
            // the missing field.
            Exchange(c => error = Assert.Throws<ResponseSyntaxErrorException>(() => c.GetServerVersion(new GetServerVersionRequest())),
                Send(string.Format(Header, 0) + "Version: 5.2.1\r\n"));
            Assert.Equal("Product", error.FieldName);
        }

        [Fact]
        public void RequestIsFramedAsKeyValueLines()
        {
            byte[] request = Exchange(c => c.GetBatchCsvHistData(new GetBatchCsvHistDataRequest { CsvFilePath = "a/b.csv" }),
                Send(string.Format(Header, 0) + "Bytes: 0\r\n"));
            // The request carries Id 0 and Type Request, then Command, then the request's own
            // properties as key: value lines.
            Assert.Equal("Magic: TALSARO\nId: 0\nType: Request\nCommand: GetBatchCsvHistData\nCsvFilePath: a/b.csv\n", Lines(request, Encoding.ASCII));

            request = Exchange(c => c.HistSearchProgress(new HistSearchProgressRequest()), Send(string.Format(Header, 34)));
            // HistSearchProgress adds the caller's process id even though the test never sets one.
            Assert.EndsWith("Command: HistSearchProgress\nProcessId: " + System.Diagnostics.Process.GetCurrentProcess().Id + "\n",
                Lines(request, Encoding.ASCII));
        }

        [Theory]
        [InlineData(0, "shift_jis")]
        [InlineData(1, "utf-8")]
        public void IsUnicodeChoosesTheEncodingBothWays(int isUnicode, string encodingName)
        {
            Encoding encoding = Encoding.GetEncoding(encodingName);
            // The record fields carry the suffix 1 for the first record. IsHeavyAlarm1 of 1 must
            // map to HEAVY, and the .250 fraction must map to 250 ms.
            string alarm = string.Format(Header, 0) + "RecordNum: 1\r\nOperationType1: ADD\r\nProjectId1: 1\r\nServerId1: 2\r\nDriverId1: 3\r\n"
                + "GroupId1: 4\r\nAlarmDetectId1: 5\r\nAlarmConfigId1: 6\r\nMessage1: 温度上限\r\nDetectTimeGMT1: 2024/05/01 10:00:00.250\r\n"
                + "DetectTimeLocalStr1: x\r\nRecoverTimeLocalStr1: \r\nCheckTimeLocalStr1: \r\nIsHeavyAlarm1: 1\r\nHistoricalId1: 8\r\nHistoricalSubId1: 0\r\n";
            AlarmSearchResponse response = null;
            byte[] request = Exchange(
                c => response = (AlarmSearchResponse)c.AlarmSearch(new AlarmSearchRequest { AlarmMessage = "温度", IsUnicode = isUnicode }),
                Send(alarm, encoding), new TalsaroCommand { HostName = "127.0.0.1", IsUnicode = isUnicode });
            Assert.Contains("AlarmMessage: 温度\n", Lines(request, encoding));
            AlarmInfoData data = Assert.Single(response.AlarmSearchResultList);
            Assert.Equal("温度上限", data.Message);
            Assert.Equal(AlarmInfo.ALARM_KIND.HEAVY, data.AlarmKind);
            Assert.Equal(250, data.DetectTimeGMT.Millisecond);
        }

        [Fact]
        public void CancelCommandStopsTheRunningCommand()
        {
            TalsaroCommand command = new TalsaroCommand { HostName = "127.0.0.1" };
            // A non-null starting value lets the final Assert.Null show that HistSearch returned
            // null rather than never assigning.
            ResponseBase response = new ResponseBase();
            Exchange(c => response = c.HistSearch(new HistSearchRequest()), s =>
            {
                Send(string.Format(Header, 0))(s);
                // The pause lets the client read the header and start waiting for the body before
                // CancelCommand runs from the peer thread.
                Thread.Sleep(300);
                command.CancelCommand();
                Send("RecordNum: 0\r\n")(s);
            }, command);
            Assert.Null(response);
        }

        [Fact]
        public void DatagramShorterThanAHeaderIsNoHeader()
        {
            // Four bytes are too few to hold a header, so Parse yields null.
            Assert.Null(Talsaro.App.UDPConnectionUtility.TalsaroUdpHeader.Parse(new byte[] { 1, 0, 0, 0 }));
        }

        [Fact]
        public void CanConnectIsNgWithoutAServer()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // The port is released before use, so nothing listens on it and CanConnect must report
            // NG.
            listener.Stop();
            SetPort(port);
            Assert.Equal(ConnectResultEnum.NG, ((INetworkCommand)new TalsaroCommand { HostName = "127.0.0.1" }).CanConnect());
        }
    }
}
