// Stand-in for the Azure Functions host, which cannot be had on this machine (Program.Main of the app
// connects to the real host over gRPC). It does the host's part for an isolated-worker app and no more:
//   POST /api/{FunctionName}                                   an [HttpTrigger] function (HttpRequestData in, HttpResponseData out)
//   GET  /runtime/webhooks/durabletask/instances/{id}          durable status (202 while running, 200 when ended)
//   POST /runtime/webhooks/durabletask/instances/{id}/terminate
//   POST /admin/functions/{FunctionName}                       runs a [TimerTrigger] function now (202)
// and timer functions fire on their schedule. Usage: mono funchost.exe <app .exe> [port]
// (port also from FUNCHOST_PORT; default 7071, on 127.0.0.1). Function keys (code=) are not checked,
// as in a local host. LogCloudWriter is initialised from the environment as Program.Main does.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Microsoft.Azure.Functions.Worker;
using Microsoft.Azure.Functions.Worker.Http;

namespace FuncHost
{
    internal static class Program
    {
        private static string appDir;

        private static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: funchost <function app assembly> [port]");
                return 2;
            }
            string appPath = Path.GetFullPath(args[0]);
            appDir = Path.GetDirectoryName(appPath);
            // Every worker and app assembly comes from the app's folder, as in the real worker process.
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
            {
                string file = Path.Combine(appDir, new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(file) ? Assembly.LoadFrom(file) : null;
            };
            int port = int.Parse(args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("FUNCHOST_PORT") ?? "7071");
            return Run(appPath, port);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int Run(string appPath, int port)
        {
            // As Program.Main: LogCloudWriter.Initialize(TalsaroLogConnectString, TalsaroLogContainerName, TalsaroLogFolder, "CalleRel.log").
            Type log = Type.GetType("Talsaro.Utility.Log.LogCloudWriter, Talsaro.Utility", true);
            try
            {
                log.GetMethod("Initialize", new[] { typeof(string), typeof(string), typeof(string), typeof(string) }).Invoke(null, new object[]
                {
                    Environment.GetEnvironmentVariable("TalsaroLogConnectString"), Environment.GetEnvironmentVariable("TalsaroLogContainerName"),
                    Environment.GetEnvironmentVariable("TalsaroLogFolder"), "CalleRel.log",
                });
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine("funchost: LogCloudWriter.Initialize failed (TalsaroLogConnectString, TalsaroLogContainerName, TalsaroLogFolder): " + e.InnerException.Message);
                return 1;
            }
            Console.CancelKeyPress += (s, e) => log.GetMethod("Terminate").Invoke(null, null);
            var functions = new Functions(Assembly.LoadFrom(appPath));
            var timers = new Timers(functions);
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Console.WriteLine($"funchost: {string.Join(", ", functions.Names)} on http://127.0.0.1:{port}/");
            timers.Start();
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                Task.Run(() => Serve(functions, timers, context));
            }
        }

        private static async Task Serve(Functions functions, Timers timers, HttpListenerContext lc)
        {
            const string instances = "/runtime/webhooks/durabletask/instances/";
            HttpListenerRequest request = lc.Request;
            string path = request.Url.AbsolutePath.TrimEnd('/');
            string[] seg = path.Split('/');
            if (request.HttpMethod == "POST" && request.Headers["Content-Length"] == null && request.Headers["Transfer-Encoding"] == null)
            {
                return; // Mono's HttpListener has already answered 411 (Length Required).
            }
            try
            {
                // Only /api/{FunctionName} is matched, so a Route set on the HttpTrigger attribute
                // is not used, while the real host serves the function on that route.
                if (seg.Length == 3 && seg[1] == "api")
                {
                    await ServeHttpFunction(functions, seg[2], lc);
                }
                else if (path.StartsWith(instances) && seg.Length == 6 && request.HttpMethod == "GET")
                {
                    Instance i = functions.Client.Get(Uri.UnescapeDataString(seg[5]));
                    if (i == null) { Reply(lc, 404, null, null); return; }
                    (int code, string json) = HostDurableTaskClient.Status(i);
                    if (code == 202)
                    {
                        lc.Response.RedirectLocation = request.Url.ToString();
                        lc.Response.AddHeader("Retry-After", "5");
                    }
                    Reply(lc, code, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json));
                }
                else if (path.StartsWith(instances) && seg.Length == 7 && seg[6] == "terminate" && request.HttpMethod == "POST")
                {
                    Instance i = functions.Client.Get(Uri.UnescapeDataString(seg[5]));
                    string reason = HttpUtility.ParseQueryString(request.Url.Query)["reason"];
                    Reply(lc, i == null ? 404 : functions.Client.Terminate(i, reason) ? 202 : 410, null, null);
                }
                else if (seg.Length == 4 && seg[1] == "admin" && seg[2] == "functions" && request.HttpMethod == "POST")
                {
                    Reply(lc, timers.Fire(seg[3]) ? 202 : 404, null, null);
                }
                else
                {
                    Reply(lc, 404, null, null);
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine($"funchost: {request.HttpMethod} {request.Url}: {e}");
                Reply(lc, 500, null, null);
            }
        }

        private static async Task ServeHttpFunction(Functions functions, string name, HttpListenerContext lc)
        {
            MethodInfo m = functions.Find(name, typeof(HttpTriggerAttribute));
            string[] verbs = m == null ? null : Functions.TriggerParameter(m, typeof(HttpTriggerAttribute)).GetCustomAttribute<HttpTriggerAttribute>().Methods;
            if (m == null || (verbs != null && !verbs.Contains(lc.Request.HttpMethod, StringComparer.OrdinalIgnoreCase)))
            {
                Reply(lc, 404, null, null);
                return;
            }
            object result = await functions.Invoke(name, m, typeof(HttpTriggerAttribute), c => new HostHttpRequestData(c, lc.Request), null);
            if (!(result is HttpResponseData response))
            {
                Reply(lc, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(Functions.ToJson(result) ?? ""));
                return;
            }
            string contentType = null;
            foreach (var header in response.Headers)
            {
                if (header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = string.Join(", ", header.Value);
                else if (header.Key.Equals("Location", StringComparison.OrdinalIgnoreCase)) lc.Response.RedirectLocation = header.Value.First();
                else if (!header.Key.Equals("Content-Length", StringComparison.OrdinalIgnoreCase)) lc.Response.AddHeader(header.Key, string.Join(", ", header.Value));
            }
            var body = new MemoryStream();
            response.Body.Position = 0;
            response.Body.CopyTo(body);
            Reply(lc, (int)response.StatusCode, contentType, body.ToArray());
        }

        private static void Reply(HttpListenerContext lc, int status, string contentType, byte[] body)
        {
            lc.Response.StatusCode = status;
            if (contentType != null) lc.Response.ContentType = contentType;
            body = body ?? new byte[0];
            lc.Response.ContentLength64 = body.Length;
            lc.Response.OutputStream.Write(body, 0, body.Length);
            lc.Response.Close();
        }
    }
}
