/*
 * Runs FtpHelper against a real FTP server, pyftpdlib launched as a Python process over a
 * temporary folder. The test covers login checks, directory and file listings, last-modified
 * times, downloads and uploads. FtpServer picks a free port, starts the server with write access,
 * and blocks until it accepts connections. Each FtpHelper result is then checked against the files
 * on disk.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Talsaro.App.Common;
using Xunit;
using static Talsaro.App.Common.FtpHelper;

namespace Talsaro.Tests
{
    public class FtpHelperTests
    {
        [Fact]
        public void ListsReadsTimesDownloadsAndUploads()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string local = Path.Combine(root, "local");
            Directory.CreateDirectory(Path.Combine(root, "srv", "data", "sub"));
            Directory.CreateDirectory(local);
            string csv = Path.Combine(root, "srv", "data", "a.csv");
            File.WriteAllText(csv, "1,2,3\n");
            // A fixed UTC write time gives GetLastModified a known value to return.
            File.SetLastWriteTimeUtc(csv, new DateTime(2024, 5, 1, 10, 20, 30, DateTimeKind.Utc));
            File.WriteAllText(Path.Combine(root, "srv", "top.txt"), "top");

            using (var server = new FtpServer(Path.Combine(root, "srv")))
            {
                var ftp = new FtpHelper("127.0.0.1:" + server.Port + "/", "talsaro", "secret");
                Assert.True(ftp.ConnectVerification());
                Assert.False(new FtpHelper("127.0.0.1:" + server.Port + "/", "talsaro", "wrong").ConnectVerification());

                // GetListDirectory splits the listing into directory names and file names.
                // GetListFile gives all names together in no fixed order, which is why they are
                // sorted before comparing.
                Assert.Equal(FtpStatus.OK, ftp.GetListDirectory("data"));
                Assert.Equal(new[] { "sub" }, ftp.GetDirNameList());
                Assert.Equal(new[] { "a.csv" }, ftp.GetFileNameList());
                Assert.Equal(FtpStatus.OK, ftp.GetListFile("data"));
                Assert.Equal(new[] { "a.csv", "sub" }, ftp.GetNameListforWindows().OrderBy(n => n));

                Assert.Equal(FtpStatus.OK, ftp.GetLastModified(out DateTime? time, "data", "a.csv"));
                Assert.Equal(new DateTime(2024, 5, 1, 10, 20, 30), time.Value.ToUniversalTime());

                // An empty remote folder addresses the served root.
                Assert.Equal(FtpStatus.OK, ftp.DownloadFile("", "top.txt", local, "top.txt"));
                Assert.Equal("top", File.ReadAllText(Path.Combine(local, "top.txt")));
                Assert.Equal(FtpStatus.OK, ftp.DownloadFile("data", "a.csv", local, "b.csv"));
                Assert.Equal(FtpStatus.OK, ftp.UploadFile(local, "b.csv", "data/sub", "c.csv"));
                Assert.Equal("1,2,3\n", File.ReadAllText(Path.Combine(root, "srv", "data", "sub", "c.csv")));
                Assert.Equal(FtpStatus.ERROR, ftp.DownloadFile("data", "none.csv", local, "x.csv"));
            }
        }

        /// <summary>Debian's python3-pyftpdlib serving a folder on 127.0.0.1 (user talsaro, password secret).</summary>
        private sealed class FtpServer : IDisposable
        {
            private readonly Process process;
            public int Port { get; }

            public FtpServer(string dir)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                // Binding port 0 finds a free port, which is released at once so the server can
                // bind it.
                Port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                process = Process.Start(new ProcessStartInfo("/usr/bin/python3",
                    $"-m pyftpdlib -i 127.0.0.1 -p {Port} -d \"{dir}\" -w -u talsaro -P secret") { UseShellExecute = false, RedirectStandardError = true });
                // Standard error is redirected and drained with an empty handler, so its pipe
                // never fills and stalls the server.
                process.ErrorDataReceived += (s, e) => { };
                process.BeginErrorReadLine();
                // Tries to connect every 100 ms. The filter stops catching after 100 tries or once
                // the process has exited, and the SocketException then escapes the constructor.
                for (int i = 0; ; i++)
                {
                    try { using (new TcpClient("127.0.0.1", Port)) return; }
                    catch (SocketException) when (i < 100 && !process.HasExited) { Thread.Sleep(100); }
                }
            }

            public void Dispose()
            {
                // Kills a server that is still running, then waits for it to exit before
                // returning.
                if (!process.HasExited) process.Kill();
                process.WaitForExit();
            }
        }
    }
}
