/*
 * Worker startup hook that applies the Durable Task extension's configuration to the Functions
 * application builder, writing any failure to standard error instead of stopping startup.
 */
using Microsoft.Azure.Functions.Worker.Core;
using Microsoft.Azure.Functions.Worker.Extensions.DurableTask;
using Microsoft.Azure.Functions.Worker;
using System;

namespace Microsoft.Azure.Functions.Worker
{
    internal class WorkerExtensionStartupCodeExecutor : WorkerExtensionStartup
    {
        public override void Configure(IFunctionsWorkerApplicationBuilder applicationBuilder)
        {
            try
            {
                new DurableTaskExtensionStartup().Configure(applicationBuilder);

            }
            catch(Exception ex)
            {
                // Writes the full exception text, so a configuration failure stays visible.
                Console.Error.WriteLine("Error calling Configure on Microsoft.Azure.Functions.Worker.Extensions.DurableTask.DurableTaskExtensionStartup instance." + ex.ToString());
            }



        }
    }
}
