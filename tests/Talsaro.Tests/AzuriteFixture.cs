using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using Azure.Storage.Blobs;
using Xunit;

namespace Talsaro.Tests
{
    // Starts Azurite (node_modules/azurite at the repository root: `npm ci` there) on free 127.0.0.1 ports with a
    // temp --location, the Data Lake stand-in (stubs/datalake) in front of its blob port, and points the IoT Hub
    // stand-in at a temp twin folder (TALSARO_IOTHUB_DIR). One set of servers for the process, kept while any
    // fixture (the "Azurite" collection's, or a class fixture of a test in another collection) is alive.
    public sealed class AzuriteFixture : IDisposable
    {
        /// <summary>
        /// Account key paired with AccountName devstoreaccount1 in the connection string built
        /// below.
        /// </summary>
        public const string Key = "Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==";
        private static readonly object gate = new object();
        private static readonly List<Process> processes = new List<Process>();
        /// <summary>
        /// Reference count of live fixtures. The first constructor starts the servers and the last
        /// Dispose stops them.
        /// </summary>
        private static int users;
        private static int containers;
        private static string temp;

        public string ConnectionString { get; private set; }
        public string IotHubDir { get; private set; }

        public AzuriteFixture()
        {
            lock (gate)
            {
                if (users++ == 0)
                {
                    StartAll();
                }
                // Read under the gate, so a second fixture waits until the first has finished
                // StartAll.
                ConnectionString = shared.ConnectionString;
                IotHubDir = shared.IotHubDir;
            }
        }

        private static (string ConnectionString, string IotHubDir) shared;

        private static void StartAll()
        {
            string root = RepoRoot();
            temp = Path.Combine(Path.GetTempPath(), "talsaro-azurite-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(temp, "azurite"));
            string iotHubDir = Directory.CreateDirectory(Path.Combine(temp, "iothub")).FullName;
            // Set before the hosts start, so the node processes inherit this and the next
            // variable.
            Environment.SetEnvironmentVariable("TALSARO_IOTHUB_DIR", iotHubDir);
            // Azure.Core's HttpWebRequest transport writes a request body unbuffered; under Mono, when Azurite answers
            // (an insert's 204) before that write returns, the write fails (IOException, "Operation aborted"), Azure.Core
            // sends the request again and the insert ends in 409 EntityAlreadyExists. Its HttpClient transport (Mono's
            // SocketsHttpHandler) does not. Set before the first Azure client of this process and of the hosts it starts.
            Environment.SetEnvironmentVariable("AZURE_CORE_DISABLE_HTTPWEBREQUESTTRANSPORT", "true");

            // Port 0 lets Azurite pick free ports. The pattern's first group names the service and
            // the second holds its port, and both Blob and Table must report before this returns.
            Dictionary<string, string> az = Start(root, Path.Combine(root, "node_modules", "azurite", "dist", "src", "azurite.js"),
                $"--location \"{Path.Combine(temp, "azurite")}\" --blobPort 0 --queuePort 0 --tablePort 0 --disableTelemetry --skipApiVersionCheck",
                @"Azurite (Blob|Table) service is successfully listening at http://127\.0\.0\.1:(\d+)", 2);
            Dictionary<string, string> dl = Start(root, Path.Combine(root, "stubs", "datalake", "server.js"),
                $"--port 0 --blob http://127.0.0.1:{az["Blob"]}", @"(datalake) stand-in ready on http://127\.0\.0\.1:(\d+)", 1);
            shared = ("DefaultEndpointsProtocol=http;AccountName=devstoreaccount1;AccountKey=" + Key
                + $";BlobEndpoint=http://127.0.0.1:{dl["datalake"]}/devstoreaccount1;TableEndpoint=http://127.0.0.1:{az["Table"]}/devstoreaccount1;", iotHubDir);
        }

        // A new empty container.
        public string NewContainer()
        {
            // The counter keeps names unique across parallel tests, and the leading letter and
            // lowercase hex suit container naming, e.g. "c3-1a2b3c4d".
            string name = "c" + Interlocked.Increment(ref containers) + "-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            new BlobContainerClient(ConnectionString, name).Create();
            return name;
        }

        // A storage adapter on the container, made the way the code makes it.
        public Talsaro.App.DaldaVik.AbsCloudStorageAdapter Open(string container)
        {
            var adapter = Talsaro.App.DaldaVik.CloudStorageAdpterFactory.CreateInstance(Talsaro.App.DaldaVik.CloudDefine.EnumAdpterType.Azure);
            Assert.True(adapter.InitAdpter(ConnectionString, container));
            return adapter;
        }

        public static string ReadText(Talsaro.App.DaldaVik.AbsCloudStorageAdapter adapter, string path, System.Text.Encoding encoding = null)
        {
            using (var reader = new StreamReader(adapter.GetBlobStream(path), encoding ?? System.Text.Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        // Registers a device in the IoT Hub stand-in, its desired property "talsaro" holding the given JSON.
        public string AddDevice(string deviceId, string talsaroJson)
        {
            // The file is named after the device id, with the JSON inserted verbatim under
            // desired.talsaro.
            File.WriteAllText(Path.Combine(IotHubDir, deviceId + ".json"),
                "{\"deviceId\":\"" + deviceId + "\",\"properties\":{\"desired\":{\"talsaro\":" + talsaroJson + "}}}");
            return $"HostName=hub.local;DeviceId={deviceId};SharedAccessKey=a2V5";
        }

        private static Dictionary<string, string> Start(string root, string script, string args, string readyPattern, int count)
        {
            var found = new Dictionary<string, string>();
            var output = new System.Text.StringBuilder();
            var psi = new ProcessStartInfo("node", $"\"{script}\" {args}")
            {
                WorkingDirectory = root, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true,
            };
            Process p = Process.Start(psi);
            // Listed before the wait, so Dispose kills it whether or not it became ready.
            processes.Add(p);
            DataReceivedEventHandler read = (s, e) =>
            {
                if (e.Data == null) return;
                lock (found)
                {
                    output.AppendLine(e.Data);
                    Match m = Regex.Match(e.Data, readyPattern);
                    if (m.Success) found[m.Groups[1].Value] = m.Groups[2].Value;
                    // Wakes the waiter below on every line, so it can recheck the count.
                    Monitor.PulseAll(found);
                }
            };
            p.OutputDataReceived += read;
            p.ErrorDataReceived += read;
            p.BeginOutputReadLine();
            p.BeginErrorReadLine();
            lock (found)
            {
                DateTime end = DateTime.Now.AddSeconds(60);
                // Gives up after 60 seconds or when the process exits. The 500 ms wait rechecks
                // both even when no output arrives.
                while (found.Count < count && !p.HasExited && DateTime.Now < end)
                {
                    Monitor.Wait(found, 500);
                }
                if (found.Count < count)
                {
                    // The collected stdout and stderr go into the message to show why the start
                    // failed.
                    throw new InvalidOperationException($"{Path.GetFileName(script)} did not start: {output}");
                }
            }
            return found;
        }

        private static string RepoRoot([CallerFilePath] string source = "")
        {
            // The caller path is fixed at compile time, so the working directory is tried next
            // when the source tree is not at that path.
            foreach (string start in new[] { Path.GetDirectoryName(source), Environment.CurrentDirectory })
            {
                for (string dir = start; !string.IsNullOrEmpty(dir); dir = Path.GetDirectoryName(dir))
                {
                    if (File.Exists(Path.Combine(dir, "stubs", "datalake", "server.js"))) return dir;
                }
            }
            throw new DirectoryNotFoundException("repository root (stubs/datalake/server.js) not found");
        }

        public void Dispose()
        {
            lock (gate)
            {
                if (--users > 0)
                {
                    return;
                }
                foreach (Process p in processes)
                {
                    // Errors are ignored, since a process may exit between the check and Kill.
                    try { if (!p.HasExited) p.Kill(); p.WaitForExit(5000); } catch (Exception) { }
                }
                processes.Clear();
                try { Directory.Delete(temp, true); } catch (Exception) { }
            }
        }
    }

    /// <summary>
    /// Tests in the "Azurite" collection share one fixture instance.
    /// </summary>
    [CollectionDefinition("Azurite")]
    public class AzuriteCollection : ICollectionFixture<AzuriteFixture>
    {
    }
}
