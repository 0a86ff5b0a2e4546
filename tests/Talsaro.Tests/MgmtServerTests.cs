using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32;
using Talsaro.App.Common;
using Talsaro.App.EvreRel;
using Talsaro.App.HistManager;
using Xunit;

namespace Talsaro.Tests
{
    /// <summary>The management-server stand-in (stubs/mgmtserver) as a process on a free port of 127.0.0.1.</summary>
    public class MgmtServer : IDisposable
    {
        public readonly string DataDir = Path.Combine(Path.GetTempPath(), "mgmtserver-" + Guid.NewGuid().ToString("N"));
        public readonly int Port;
        readonly Process process;

        public MgmtServer() : this(null, false)
        {
        }

        /// <param name="netns">network namespace to run it in (ip netns exec), or null</param>
        internal MgmtServer(string netns, bool discovery)
        {
            Directory.CreateDirectory(DataDir);
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mgmtserver.exe");
            string args = string.Format("\"{0}\" --port 0 --data \"{1}\"{2}", exe, DataDir, discovery ? " --discovery" : string.Empty);
            ProcessStartInfo info = (netns == null) ? new ProcessStartInfo("mono", args) : new ProcessStartInfo("ip", "netns exec " + netns + " mono " + args);
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            process = Process.Start(info);
            string line = process.StandardOutput.ReadLine();
            Assert.StartsWith("listening 127.0.0.1:", line);
            Port = int.Parse(line.Substring(line.LastIndexOf(':') + 1));
        }

        /// <summary>Points the client (EvreRel Settings.PortNumber) at this server.</summary>
        public TalsaroCommand Command()
        {
            EvreRelTests.SetPort(Port);
            return new TalsaroCommand { HostName = "127.0.0.1" };
        }

        public void Dispose()
        {
            process.StandardInput.Close();
            if (!process.WaitForExit(5000)) process.Kill();
            Directory.Delete(DataDir, true);
        }
    }

    [CollectionDefinition("EvreRel")]
    public class EvreRelCollection : ICollectionFixture<MgmtServer>
    {
    }

    [Collection("EvreRel")]
    public class MgmtServerTests
    {
        readonly MgmtServer server;

        public MgmtServerTests(MgmtServer server)
        {
            this.server = server;
        }

        [Fact]
        public void ServerCheckAndInformation()
        {
            TalsaroCommand command = server.Command();
            Assert.Equal(ConnectResultEnum.OK, ((INetworkCommand)command).CanConnect());

            // the server's version and product as its installer writes them (HKLM\SOFTWARE\PRIRORIO\Talsaro)
            RegistryAccessor registry = RegistryAccessor.GetInstance();
            registry.SetStringValue(new RegInfoProduct(RegInfoProduct.RegName.VERSION), "5.2.1");
            registry.SetDwordValue(new RegInfoProduct(RegInfoProduct.RegName.Product), 5);
            try
            {
                GetServerVersionResponse version = (GetServerVersionResponse)command.GetServerVersion(new GetServerVersionRequest());
                Assert.Equal("5.2.1", version.Version);
                Assert.Equal(5, version.Product);
            }
            finally
            {
                using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey("SOFTWARE\\PRIRORIO\\Talsaro", true))
                {
                    key.DeleteValue("VERSION", false);
                    key.DeleteValue("Product", false);
                }
            }

            int productId, editionId;
            Assert.True(new HistFileAccessor().GetProductInfo(out productId, out editionId));
            GetProductInfoResponse product = (GetProductInfoResponse)command.GetProductInfo(new GetProductInfoRequest());
            Assert.Equal(0, product.Status);
            Assert.Equal(productId, product.ProductID);
            Assert.Equal(editionId, product.EditionID);
        }

        [DllImport("libc", SetLastError = true)] static extern int setns(int fd, int nstype);
        [DllImport("libc", SetLastError = true, EntryPoint = "open")] static extern int open(string path, int flags);

        static void Ip(string args)
        {
            using (Process p = Process.Start(new ProcessStartInfo("ip", args) { UseShellExecute = false }))
            {
                p.WaitForExit();
                Assert.Equal(0, p.ExitCode);
            }
        }

        /// <summary>
        /// Discovery runs only inside two network namespaces made here, joined by a veth pair on a /31
        /// link: the client's subnet-directed "broadcast" there is the peer's address, which Linux
        /// delivers to the listener's unicast-bound socket (a real broadcast it would not).
        /// </summary>
        [Fact]
        public void SearchHostFindsTheServerOnTheLink()
        {
            string tag = (Process.GetCurrentProcess().Id % 10000).ToString(), nsA = "tsA" + tag, nsB = "tsB" + tag;
            Ip("netns add " + nsA);
            Ip("netns add " + nsB);
            try
            {
                Ip(string.Format("link add vA{0} netns {1} type veth peer name vB{0} netns {2}", tag, nsA, nsB));
                Ip(string.Format("-n {0} addr add 10.213.0.0/31 dev vA{1}", nsA, tag));
                Ip(string.Format("-n {0} addr add 10.213.0.1/31 dev vB{1}", nsB, tag));
                Ip(string.Format("-n {0} link set vA{1} up", nsA, tag));
                Ip(string.Format("-n {0} link set vB{1} up", nsB, tag));
                Ip("-n " + nsA + " link set lo up");
                Ip("-n " + nsB + " link set lo up");
                using (MgmtServer inB = new MgmtServer(nsB, true))
                {
                    EvreRelTests.SetPort(inB.Port);
                    DataTable table = new DataTable();
                    Exception error = null;
                    Thread client = new Thread(() =>
                    {
                        try
                        {
                            Assert.Equal(0, setns(open("/var/run/netns/" + nsA, 0), 0x40000000));
                            ((INetworkCommand)new TalsaroCommand()).SearchHost(table);
                        }
                        catch (Exception e)
                        {
                            error = e;
                        }
                    });
                    client.Start();
                    client.Join();
                    if (error != null) throw error;
                    DataRow row = Assert.Single(table.Select());
                    Assert.Equal("10.213.0.1", row["ipaddress"]);
                    Assert.Equal(System.Net.Dns.GetHostName(), row["hostname"]);
                    Assert.Equal(1, row["runstatus"]);
                }
            }
            finally
            {
                Ip("netns del " + nsA);
                Ip("netns del " + nsB);
            }
        }
    }
}
