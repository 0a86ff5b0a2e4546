/*
 * Process entry point for the isolated Functions worker. It reads the log container name, storage
 * connection string and log folder from environment variables, then initializes the cloud log
 * writer before host.Run. That order lets every function log from its first invocation. Run blocks
 * until the host stops, and the finally block then terminates the writer, even when Run throws.
 */
using Microsoft.Azure.Functions.Worker;
using Microsoft.Extensions.Hosting;
using Talsaro.App.DaldaVik;
using System;
using System.Collections;
using System.Collections.Generic;


namespace Talsaro.App.CalleRel
{
    class Program
    {
        static void Main(string[] args)
        {
            FunctionsDebugger.Enable();

            var host = new HostBuilder()
                .ConfigureFunctionsWorkerDefaults()
                .Build();
            try
            {
                IDictionary envset = Environment.GetEnvironmentVariables();
                 string containerName = (string)envset[AzureDefine.ContainerNameKey];
                string connectString = (string)envset[AzureDefine.ConnectStringKey];
                string logFolder = (string)envset[AzureDefine.LogFolderKey];
                Utility.Log.LogCloudWriter.Initialize(connectString, containerName, logFolder, AzureDefine.LogFileName);
                host.Run();
            }
            finally { 
                Utility.Log.LogCloudWriter.Terminate();
            }
        }
    }
}
