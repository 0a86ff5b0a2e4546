// Stand-in for the Azure Functions host: [TimerTrigger] functions fire on their NCRONTAB schedule
// ("sec min hour day month day-of-week", or the 5-field form; "%Name%" reads the setting Name) and on
// POST /admin/functions/{name}. As in the host, a run is skipped while the previous one is still going,
// and the setting AzureWebJobs.{name}.Disabled=true stops the schedule (the admin call still runs it).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.Azure.Functions.Worker;
using Microsoft.Extensions.Logging;

namespace FuncHost
{
    internal sealed class Timers
    {
        private readonly Functions functions;
        private readonly ConcurrentDictionary<string, DateTime> running = new ConcurrentDictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<string, DateTime> last = new ConcurrentDictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);

        public Timers(Functions functions)
        {
            this.functions = functions;
        }

        public void Start()
        {
            foreach (string name in functions.Names.Where(n => functions.Find(n, typeof(TimerTriggerAttribute)) != null).ToList())
            {
                Cron cron = CronOf(name);
                Task.Run(async () =>
                {
                    if (Attribute(name).RunOnStartup) Fire(name, cron);
                    while (true)
                    {
                        // Times come from DateTime.Now, the local clock, whereas the Functions
                        // host reads schedules in UTC unless a time-zone setting is given.
                        DateTime next = cron.Next(DateTime.Now);
                        TimeSpan wait = next - DateTime.Now;
                        await Task.Delay(wait > TimeSpan.Zero ? wait : TimeSpan.Zero);
                        if (!"true".Equals(Environment.GetEnvironmentVariable($"AzureWebJobs.{name}.Disabled"), StringComparison.OrdinalIgnoreCase))
                        {
                            Fire(name, cron);
                        }
                    }
                });
            }
        }

        private TimerTriggerAttribute Attribute(string name) =>
            Functions.TriggerParameter(functions.Find(name, typeof(TimerTriggerAttribute)), typeof(TimerTriggerAttribute)).GetCustomAttribute<TimerTriggerAttribute>();

        private Cron CronOf(string name)
        {
            string schedule = Attribute(name).Schedule;
            return new Cron(schedule.StartsWith("%") ? Environment.GetEnvironmentVariable(schedule.Trim('%')) : schedule);
        }

        /// <summary>Starts a run of the timer function in the background; false when there is no such timer function.</summary>
        public bool Fire(string name, Cron cron = null)
        {
            MethodInfo m = functions.Find(name, typeof(TimerTriggerAttribute));
            if (m == null) return false;
            DateTime now = DateTime.Now;
            if (!running.TryAdd(name, now)) return true;
            cron = cron ?? CronOf(name);
            // IsPastDue is always false in this stub, unlike the host, which sets it true when a
            // run starts late. The Last time is kept only in memory, so it is lost on restart.
            var info = new TimerInfo
            {
                IsPastDue = false,
                ScheduleStatus = new ScheduleStatus { Last = last.TryGetValue(name, out DateTime l) ? l : default, Next = cron.Next(now), LastUpdated = now },
            };
            last[name] = now;
            Task.Run(async () =>
            {
                try
                {
                    await functions.Invoke(name, m, typeof(TimerTriggerAttribute), c => info, null);
                }
                catch (Exception e)
                {
                    functions.LoggerFactory.CreateLogger("Host.Timer").LogError(e, "Timer function {0} failed", name);
                }
                finally
                {
                    running.TryRemove(name, out DateTime _);
                }
            });
            return true;
        }
    }

    /// <summary>An NCRONTAB schedule: fields of numbers, ranges a-b, lists a,b, steps */n.</summary>
    internal sealed class Cron
    {
        private static readonly int[] Low = { 0, 0, 0, 1, 1, 0 }, High = { 59, 59, 23, 31, 12, 6 };
        private readonly bool[][] fields;

        public Cron(string expression)
        {
            string[] parts = (expression ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 5) parts = new[] { "0" }.Concat(parts).ToArray();
            if (parts.Length != 6) throw new FormatException("Not a CRON expression: " + expression);
            fields = parts.Select(Field).ToArray();
        }

        private static bool[] Field(string text, int i)
        {
            var set = new bool[High[i] + 1];
            foreach (string item in text.Split(','))
            {
                string[] stepped = item.Split('/');
                int step = stepped.Length > 1 ? int.Parse(stepped[1]) : 1;
                string[] range = stepped[0].Split('-');
                // Only numbers are parsed here. Day and month names such as "Mon" or "Jan", which
                // the host's NCRONTAB accepts, make int.Parse throw.
                int from = range[0] == "*" ? Low[i] : int.Parse(range[0]);
                int to = range[0] == "*" || (range.Length == 1 && stepped.Length > 1) ? High[i] : int.Parse(range[range.Length - 1]);
                for (int v = from; v <= to; v += step) set[v] = true;
            }
            return set;
        }

        /// <summary>The first time after the given one that the schedule names.</summary>
        public DateTime Next(DateTime after)
        {
            DateTime t = new DateTime(after.Year, after.Month, after.Day, after.Hour, after.Minute, after.Second, after.Kind).AddSeconds(1);
            for (int n = 0; n < 1000000; n++)
            {
                if (!fields[4][t.Month]) t = new DateTime(t.Year, t.Month, 1, 0, 0, 0, t.Kind).AddMonths(1);
                else if (!fields[3][t.Day] || !fields[5][(int)t.DayOfWeek]) t = t.Date.AddDays(1);
                else if (!fields[2][t.Hour]) t = t.Date.AddHours(t.Hour + 1);
                else if (!fields[1][t.Minute]) t = t.Date.AddHours(t.Hour).AddMinutes(t.Minute + 1);
                else if (!fields[0][t.Second]) t = t.AddSeconds(1);
                else return t;
            }
            throw new FormatException("The schedule never fires.");
        }
    }
}
