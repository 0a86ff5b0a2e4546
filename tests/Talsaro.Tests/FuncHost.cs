/*
 * Starts and stops the external processes the cloud tests need, and builds their configuration.
 * FuncHost runs the functions host under mono on a free loopback port and wires its log storage
 * and IoT Hub folder through environment variables. It then waits for the host's startup line.
 * TwinJson and Config describe that host and a storage container to the code under test.
 * SilentStorage is a blob endpoint that accepts connections but never replies.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Talsaro.App.Common;
using Xunit;

namespace Talsaro.Tests
{
    /// <summary>
    /// 009 CalleRel in the Functions-host stand-in (stubs/funchost), started as a process on a free 127.0.0.1 port on the
    /// "Azurite" collection's storage; its log goes to that storage and its IoT Hub stand-in reads its own twin folder.
    /// Timers fire only when a test calls /admin/functions/{name}. One host per test class (IClassFixture).
    /// </summary>
    public sealed class FuncHost : IDisposable
    {
        Process process;
        /// <summary>
        /// Collects the host's stdout and stderr, and also serves as the lock and monitor that
        /// Start waits on.
        /// </summary>
        readonly StringBuilder output = new StringBuilder();
        public string Url { get; private set; }
        public string HubDir { get; private set; }
        public AzuriteFixture Az { get; private set; }

        public FuncHost Start(AzuriteFixture az)
        {
            // A host that is already started is returned unchanged, so Start can be called more
            // than once.
            if (process != null) return this;
            Az = az;
            // funchost.paths (written by the tests' build): the app, then the host.
            string[] exe = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "funchost.paths"));
            HubDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "funchost-hub-" + Guid.NewGuid().ToString("N"))).FullName;
            int port = FreePort();
            // mono gets the host executable, which is the second path, then the app, which is the
            // first, then the port.
            var psi = new ProcessStartInfo("mono", $"\"{exe[1]}\" \"{exe[0]}\" {port}")
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true,
            };
            psi.EnvironmentVariables["TalsaroLogConnectString"] = az.ConnectionString;
            psi.EnvironmentVariables["TalsaroLogContainerName"] = "callerel-log";
            psi.EnvironmentVariables["TalsaroLogFolder"] = "log";
            psi.EnvironmentVariables["TalsaroIoTHubConnectString"] = "HostName=hub.local;SharedAccessKeyName=owner;SharedAccessKey=a2V5";
            psi.EnvironmentVariables["TALSARO_IOTHUB_DIR"] = HubDir;
            psi.EnvironmentVariables["AzureWebJobs.TimerAutoDeleteStart.Disabled"] = "true";
            psi.EnvironmentVariables["AzureWebJobs.TimerTableDeleteStart.Disabled"] = "true";
            process = Process.Start(psi);
            // Each line is appended under the lock, and PulseAll wakes Start to recheck for the
            // startup line.
            DataReceivedEventHandler read = (s, e) => { lock (output) { output.AppendLine(e.Data); System.Threading.Monitor.PulseAll(output); } };
            process.OutputDataReceived += read;
            process.ErrorDataReceived += read;
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            Url = $"http://127.0.0.1:{port}";
            lock (output)
            {
                DateTime end = DateTime.Now.AddSeconds(60);
                // Monitor.Wait releases the lock while waiting, so the output handlers can append.
                // The loop ends on the startup line, on process exit, or after 60 seconds, and
                // rechecks at least every 500 ms.
                while (!output.ToString().Contains(" on " + Url + "/") && !process.HasExited && DateTime.Now < end)
                {
                    System.Threading.Monitor.Wait(output, 500);
                }
                Assert.True(output.ToString().Contains(" on " + Url + "/"), "funchost did not start: " + output);
            }
            return this;
        }

        /// <summary>The cloud configuration a device twin gives: the functions at this host, storage of the Azurite collection.</summary>
        public string TwinJson(string container, string connectionString = null)
        {
            // The connection string defaults to the Azurite one, so a test can pass another store
            // such as SilentStorage's.
            return "{\"Function\":{\"Url\":\"" + Url + "\",\"ApplicationKey\":\"key\"},\"Storage\":{\"ContainerName\":\"" + container
                + "\",\"ConnectString\":\"" + (connectionString ?? Az.ConnectionString) + "\"}}";
        }

        public CloudConfig Config(string container, string talsaroHome, string connectionString = null)
        {
            var config = System.Text.Json.JsonSerializer.Deserialize<TalsaroConfig>(TwinJson(container, connectionString));
            return new CloudConfig(config) { TalsaroHome = talsaroHome, DeviceId = "dev" };
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>The repository root (it holds node_modules/azurite).</summary>
        public static string RepoRoot([CallerFilePath] string source = "")
        {
            // Walks up from this source file's directory, as recorded by CallerFilePath, until a
            // folder holds node_modules/azurite. GetDirectoryName yields null at the root, which
            // ends the loop.
            for (string dir = Path.GetDirectoryName(source); !string.IsNullOrEmpty(dir); dir = Path.GetDirectoryName(dir))
            {
                if (Directory.Exists(Path.Combine(dir, "node_modules", "azurite"))) return dir;
            }
            throw new DirectoryNotFoundException("repository root (node_modules/azurite) not found");
        }

        public string Output
        {
            get { lock (output) { return output.ToString(); } }
        }

        public void Dispose()
        {
            // Kills the host if it still runs and waits up to five seconds. Failures here and in
            // deleting the hub folder are ignored, so disposal never throws.
            try { if (process != null && !process.HasExited) process.Kill(); process?.WaitForExit(5000); } catch (Exception) { }
            try { if (HubDir != null) Directory.Delete(HubDir, true); } catch (Exception) { }
        }
    }

    /// <summary>A storage endpoint that accepts connections and never answers: a function using it stays running.</summary>
    public sealed class SilentStorage : IDisposable
    {
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        readonly List<Socket> held = new List<Socket>();

        public string ConnectionString { get; }

        public SilentStorage()
        {
            listener.Start();
            // Accepts connections endlessly and keeps each socket so it stays open and unanswered.
            // Stop makes AcceptSocket throw, and the catch ends the loop.
            Task.Run(() => { try { while (true) lock (held) held.Add(listener.AcceptSocket()); } catch (Exception) { } });
            // The account key is AzuriteFixture's and the blob endpoint is this listener's port,
            // so storage clients connect here.
            ConnectionString = "DefaultEndpointsProtocol=http;AccountName=devstoreaccount1;AccountKey=" + AzuriteFixture.Key
                + ";BlobEndpoint=http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/devstoreaccount1;";
        }

        public void Dispose()
        {
            listener.Stop();
            // The held sockets are closed after the listener stops, under the same lock the accept
            // loop uses.
            lock (held) held.ForEach(s => s.Close());
        }
    }
}
