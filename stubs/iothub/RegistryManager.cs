// Stand-in for the unserved Microsoft.Azure.Devices package (Azure IoT Hub service side): the members the
// project's code calls. The registry is the twin folder (TALSARO_IOTHUB_DIR, see TwinFolder.cs); the one
// query the code sends, "SELECT * FROM devices", pages through every twin file in device-id order.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.Azure.Devices.Shared;

namespace Microsoft.Azure.Devices
{
    public interface IQuery
    {
        bool HasMoreResults { get; }

        Task<IEnumerable<Twin>> GetNextAsTwinAsync();
    }

    public class RegistryManager
    {
        private RegistryManager()
        {
        }

        public static RegistryManager CreateFromConnectionString(string connectionString)
        {
            TwinFolder.ParseConnectionString(connectionString, "HostName", "SharedAccessKeyName");
            return new RegistryManager();
        }

        public IQuery CreateQuery(string sqlQueryString, int? pageSize)
        {
            if (sqlQueryString == null || !Regex.IsMatch(sqlQueryString, @"^\s*SELECT\s+\*\s+FROM\s+devices\s*$", RegexOptions.IgnoreCase))
            {
                throw new ArgumentException($"IoT Hub stand-in answers only \"SELECT * FROM devices\", not: {sqlQueryString}", nameof(sqlQueryString));
            }
            if (pageSize <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(pageSize));
            }
            return new TwinQuery(pageSize ?? 100);
        }

        private class TwinQuery : IQuery
        {
            private readonly int pageSize;
            private List<string> deviceIds;
            private int next;

            public TwinQuery(int pageSize)
            {
                this.pageSize = pageSize;
            }

            public bool HasMoreResults => deviceIds == null || next < deviceIds.Count;

            public Task<IEnumerable<Twin>> GetNextAsTwinAsync()
            {
                return Task.Run<IEnumerable<Twin>>(() =>
                {
                    if (deviceIds == null)
                    {
                        deviceIds = TwinFolder.DeviceIds();
                    }

                    List<Twin> page = new List<Twin>();
                    while (next < deviceIds.Count && page.Count < pageSize)
                    {
                        // A device removed since the query began is left out, as the hub would.
                        Twin twin = TwinFolder.Read(deviceIds[next++]);
                        if (twin != null)
                        {
                            page.Add(twin);
                        }
                    }
                    return page;
                });
            }
        }
    }
}
