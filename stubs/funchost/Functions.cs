// Stand-in for the Azure Functions host: finds the [Function] methods of the function app and invokes
// them with their bindings (trigger value, FunctionContext, DurableTaskClient, ILogger, input), as the
// worker's generated executor does. Instances are made per invocation through DI, like the worker.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Azure.Core.Serialization;
using Microsoft.Azure.Functions.Worker;
using Microsoft.DurableTask.Client;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace FuncHost
{
    internal sealed class Functions
    {
        // The worker's default: System.Text.Json with PropertyNameCaseInsensitive (ConfigureFunctionsWorkerDefaults).
        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };

        private readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
        public readonly IServiceProvider Services;
        public readonly ILoggerFactory LoggerFactory;
        public readonly HostDurableTaskClient Client;

        public Functions(Assembly app)
        {
            Type[] types;
            try { types = app.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            foreach (Type type in types)
            {
                foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    var attr = m.GetCustomAttribute<FunctionAttribute>();
                    if (attr != null) methods[attr.Name] = m;
                }
            }
            var services = new ServiceCollection();
            services.AddLogging(b => b.AddSimpleConsole(o => o.SingleLine = true));
            services.AddOptions<WorkerOptions>().Configure(o => o.Serializer = new JsonObjectSerializer(Json));
            Services = services.BuildServiceProvider();
            LoggerFactory = Services.GetRequiredService<ILoggerFactory>();
            Client = new HostDurableTaskClient(this);
        }

        public IEnumerable<string> Names => methods.Keys;

        public static ParameterInfo TriggerParameter(MethodInfo m, Type triggerAttribute) =>
            m.GetParameters().FirstOrDefault(p => p.IsDefined(triggerAttribute, false));

        /// <summary>The function of that name whose trigger is of that kind, or null.</summary>
        public MethodInfo Find(string name, Type triggerAttribute) =>
            methods.TryGetValue(name, out MethodInfo m) && TriggerParameter(m, triggerAttribute) != null ? m : null;

        /// <summary>
        /// Invokes a function: the trigger parameter gets trigger(context), or else inputJson converted to its
        /// type; other parameters get the context, the durable client, a logger, or inputJson (an orchestrator's input).
        /// </summary>
        public async Task<object> Invoke(string name, MethodInfo m, Type triggerAttribute, Func<FunctionContext, object> trigger, string inputJson)
        {
            var context = new HostFunctionContext(name, Services);
            object[] args = m.GetParameters().Select(p =>
                p.IsDefined(triggerAttribute, false) ? (trigger != null ? trigger(context) : FromJson(inputJson, p.ParameterType))
                : typeof(FunctionContext).IsAssignableFrom(p.ParameterType) ? context
                : p.ParameterType == typeof(DurableTaskClient) ? Client
                : p.ParameterType == typeof(ILogger) ? LoggerFactory.CreateLogger("Function." + name)
                : p.ParameterType == typeof(CancellationToken) ? CancellationToken.None
                : FromJson(inputJson, p.ParameterType)).ToArray();
            object target = m.IsStatic ? null : ActivatorUtilities.CreateInstance(Services, m.DeclaringType);
            object result = null;
            try
            {
                result = m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            if (result is Task task)
            {
                await task;
                return m.ReturnType.IsGenericType ? m.ReturnType.GetProperty("Result").GetValue(task) : null;
            }
            return result;
        }

        public static string ToJson(object value) => value == null ? null : JsonSerializer.Serialize(value, value.GetType(), Json);

        public static object FromJson(string json, Type type) =>
            json != null ? JsonSerializer.Deserialize(json, type, Json) : type.IsValueType ? Activator.CreateInstance(type) : null;
    }
}
