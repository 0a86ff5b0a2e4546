// Stand-in for the Azure Functions host: the Durable Task part. The DurableTaskClient given to
// [DurableClient] parameters runs an orchestration in this process: the [OrchestrationTrigger] function
// with a TaskOrchestrationContext whose CallActivityAsync invokes the [ActivityTrigger] function of that
// name, input and output passed as JSON. Instances are kept in memory and answered on the status and
// terminate URLs that CreateCheckStatusResponse gives (see Program.cs).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Azure.Functions.Worker;
using Microsoft.DurableTask;
using Microsoft.DurableTask.Client;
using Microsoft.Extensions.Logging;

namespace FuncHost
{
    internal sealed class Instance
    {
        public string Name, Id, Input, Output, CustomStatus;
        public OrchestrationRuntimeStatus Status = OrchestrationRuntimeStatus.Pending;
        public DateTime Created = DateTime.UtcNow, Updated = DateTime.UtcNow;
        public readonly TaskCompletionSource<bool> Done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        public bool IsRunning => Status == OrchestrationRuntimeStatus.Pending || Status == OrchestrationRuntimeStatus.Running;

        /// <summary>Ends the instance unless it has already ended (a terminated one keeps its state).</summary>
        public bool Finish(OrchestrationRuntimeStatus status, string output)
        {
            lock (this)
            {
                if (!IsRunning) return false;
                Status = status;
                Output = output;
                Updated = DateTime.UtcNow;
            }
            Done.TrySetResult(true);
            return true;
        }
    }

    internal sealed class HostDurableTaskClient : DurableTaskClient
    {
        private readonly Functions functions;
        private readonly ConcurrentDictionary<string, Instance> instances = new ConcurrentDictionary<string, Instance>();

        public HostDurableTaskClient(Functions functions) : base("funchost")
        {
            this.functions = functions;
        }

        public Instance Get(string instanceId) => instances.TryGetValue(instanceId, out Instance i) ? i : null;

        public override Task<string> ScheduleNewOrchestrationInstanceAsync(TaskName orchestratorName, object input = null, StartOrchestrationOptions options = null, CancellationToken cancellation = default)
        {
            var instance = new Instance { Name = orchestratorName.Name, Id = options?.InstanceId ?? Guid.NewGuid().ToString("N"), Input = Functions.ToJson(input) };
            instances[instance.Id] = instance;
            Task.Run(() => Run(instance));
            return Task.FromResult(instance.Id);
        }

        private async Task Run(Instance instance)
        {
            try
            {
                MethodInfo m = functions.Find(instance.Name, typeof(OrchestrationTriggerAttribute))
                    ?? throw new InvalidOperationException($"The function '{instance.Name}' doesn't exist or is not an orchestrator function.");
                lock (instance) { if (instance.IsRunning) instance.Status = OrchestrationRuntimeStatus.Running; }
                object output = await functions.Invoke(instance.Name, m, typeof(OrchestrationTriggerAttribute), c => new HostOrchestrationContext(functions, instance), instance.Input);
                instance.Finish(OrchestrationRuntimeStatus.Completed, Functions.ToJson(output));
            }
            catch (Exception e)
            {
                if (instance.Finish(OrchestrationRuntimeStatus.Failed, Functions.ToJson($"Orchestrator function '{instance.Name}' failed: {e.Message}")))
                {
                    functions.LoggerFactory.CreateLogger("Host.Durable").LogError(e, "Orchestration {0} ({1}) failed", instance.Name, instance.Id);
                }
            }
        }

        public bool Terminate(Instance instance, string reason) =>
            instance.Finish(OrchestrationRuntimeStatus.Terminated, Functions.ToJson(reason ?? ""));

        /// <summary>The Durable HTTP API's status answer: 202 while running, else 200, with the instance's JSON.</summary>
        public static (int code, string json) Status(Instance i)
        {
            object Raw(string json) => json == null ? null : (object)JsonDocument.Parse(json).RootElement;
            var body = new Dictionary<string, object>
            {
                ["name"] = i.Name, ["instanceId"] = i.Id, ["runtimeStatus"] = i.Status.ToString(),
                ["input"] = Raw(i.Input), ["customStatus"] = Raw(i.CustomStatus), ["output"] = Raw(i.Output),
                ["createdTime"] = i.Created.ToString("s") + "Z", ["lastUpdatedTime"] = i.Updated.ToString("s") + "Z",
            };
            return (i.IsRunning ? 202 : 200, JsonSerializer.Serialize(body));
        }

        /// <summary>
        /// The cancellation token is ignored here, so the wait ends only when the instance ends,
        /// while the real client stops waiting when the token is cancelled.
        /// </summary>
        public override async Task<OrchestrationMetadata> WaitForInstanceCompletionAsync(string instanceId, bool getInputsAndOutputs = false, CancellationToken cancellation = default)
        {
            Instance i = Get(instanceId) ?? throw new ArgumentException("No such instance: " + instanceId);
            await i.Done.Task;
            return Metadata(i, getInputsAndOutputs);
        }

        public override Task<OrchestrationMetadata> GetInstancesAsync(string instanceId, bool getInputsAndOutputs = false, CancellationToken cancellation = default)
        {
            Instance i = Get(instanceId);
            return Task.FromResult(i == null ? null : Metadata(i, getInputsAndOutputs));
        }

        private static OrchestrationMetadata Metadata(Instance i, bool io) => new OrchestrationMetadata(i.Name, i.Id)
        {
            RuntimeStatus = i.Status, CreatedAt = i.Created, LastUpdatedAt = i.Updated,
            SerializedInput = io ? i.Input : null, SerializedOutput = io ? i.Output : null, SerializedCustomStatus = io ? i.CustomStatus : null,
        };

        /// <summary>
        /// Raising events, waiting for start, suspending, resuming and listing instances throw
        /// NotSupportedException in this stub, while the real DurableTaskClient carries them out.
        /// </summary>
        public override Task RaiseEventAsync(string instanceId, string eventName, object eventPayload = null, CancellationToken cancellation = default) => throw new NotSupportedException();
        public override Task<OrchestrationMetadata> WaitForInstanceStartAsync(string instanceId, bool getInputsAndOutputs = false, CancellationToken cancellation = default) => throw new NotSupportedException();
        public override Task SuspendInstanceAsync(string instanceId, string reason = null, CancellationToken cancellation = default) => throw new NotSupportedException();
        public override Task ResumeInstanceAsync(string instanceId, string reason = null, CancellationToken cancellation = default) => throw new NotSupportedException();
        public override AsyncPageable<OrchestrationMetadata> GetAllInstancesAsync(OrchestrationQuery filter = null) => throw new NotSupportedException();
        public override ValueTask DisposeAsync() => default;
    }

    internal sealed class HostOrchestrationContext : TaskOrchestrationContext
    {
        private readonly Functions functions;
        private readonly Instance instance;

        public HostOrchestrationContext(Functions functions, Instance instance)
        {
            this.functions = functions;
            this.instance = instance;
        }

        public override TaskName Name => new TaskName(instance.Name);
        public override string InstanceId => instance.Id;
        public override ParentOrchestrationInstance Parent => null;
        /// <summary>
        /// Wall-clock time on every read, while the real context gives a replay-safe time taken
        /// from the orchestration history; IsReplaying is likewise always false, as the
        /// orchestrator code here runs once and is never replayed.
        /// </summary>
        public override DateTime CurrentUtcDateTime => DateTime.UtcNow;
        public override bool IsReplaying => false;
        protected override ILoggerFactory LoggerFactory => functions.LoggerFactory;

        public override T GetInput<T>() => (T)Functions.FromJson(instance.Input, typeof(T));

        /// <summary>
        /// The TaskOptions argument, which in the real context can carry a retry policy, is ignored
        /// here, and the activity runs in this process on a thread-pool task.
        /// </summary>
        public override async Task<TResult> CallActivityAsync<TResult>(TaskName name, object input = null, TaskOptions options = null)
        {
            if (!instance.IsRunning) throw new OperationCanceledException($"Orchestration {instance.Id} was {instance.Status}.");
            MethodInfo m = functions.Find(name.Name, typeof(ActivityTriggerAttribute))
                ?? throw new InvalidOperationException($"The function '{name.Name}' doesn't exist or is not an activity function.");
            string json = Functions.ToJson(input);
            object result = await Task.Run(() => functions.Invoke(name.Name, m, typeof(ActivityTriggerAttribute), null, json));
            return (TResult)Functions.FromJson(Functions.ToJson(result), typeof(TResult));
        }

        public override void SetCustomStatus(object customStatus)
        {
            instance.CustomStatus = Functions.ToJson(customStatus);
            instance.Updated = DateTime.UtcNow;
        }

        /// <summary>
        /// An in-process Task.Delay, not a durable timer kept in the orchestration history as in
        /// the real context.
        /// </summary>
        public override Task CreateTimer(DateTime fireAt, CancellationToken cancellationToken)
        {
            TimeSpan wait = fireAt.ToUniversalTime() - DateTime.UtcNow;
            return Task.Delay(wait > TimeSpan.Zero ? wait : TimeSpan.Zero, cancellationToken);
        }

        /// <summary>
        /// A random GUID on each call, while the real context makes a deterministic one so that a
        /// replay gets the same value.
        /// </summary>
        public override Guid NewGuid() => Guid.NewGuid();

        /// <summary>
        /// External events, sub-orchestrations and continue-as-new throw NotSupportedException in
        /// this stub, unlike the real context.
        /// </summary>
        public override Task<T> WaitForExternalEvent<T>(string eventName, CancellationToken cancellationToken = default) => throw new NotSupportedException();
        public override void SendEvent(string instanceId, string eventName, object payload) => throw new NotSupportedException();
        public override Task<TResult> CallSubOrchestratorAsync<TResult>(TaskName orchestratorName, object input = null, TaskOptions options = null) => throw new NotSupportedException();
        public override void ContinueAsNew(object newInput = null, bool preserveUnprocessedEvents = true) => throw new NotSupportedException();
    }
}
