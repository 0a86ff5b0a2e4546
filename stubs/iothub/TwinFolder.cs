// Stand-in for the unserved Microsoft.Azure.Devices / .Client / .Shared packages (Azure IoT Hub).
// The "hub" is a folder, named by the environment variable TALSARO_IOTHUB_DIR, holding one file per
// device, <deviceId>.json, in the hub's twin JSON form:
//   { "deviceId": "dev1", "status": "enabled",
//     "properties": { "desired": { "talsaro": { "Function": {...}, "Storage": {...} } } } }
// "status" may be left out (a registered device is enabled); an operator sets the desired property
// "talsaro" by writing the file. Every process on this machine that has the variable sees the same twins.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Microsoft.Azure.Devices.Shared;

namespace Microsoft.Azure.Devices
{
    internal static class TwinFolder
    {
        public const string Setting = "TALSARO_IOTHUB_DIR";

        public static string Dir
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable(Setting);
                if (string.IsNullOrEmpty(dir))
                {
                    throw new InvalidOperationException($"IoT Hub stand-in: the environment variable {Setting} (twin folder) is not set.");
                }
                if (!Directory.Exists(dir))
                {
                    throw new DirectoryNotFoundException($"IoT Hub stand-in: twin folder {dir} ({Setting}) does not exist.");
                }
                return dir;
            }
        }

        public static string PathOf(string deviceId)
        {
            return Path.Combine(Dir, deviceId + ".json");
        }

        // All device ids of the hub, in ordinal order.
        public static List<string> DeviceIds()
        {
            List<string> ids = new List<string>();
            foreach (string file in Directory.GetFiles(Dir, "*.json"))
            {
                ids.Add(Path.GetFileNameWithoutExtension(file));
            }
            ids.Sort(StringComparer.Ordinal);
            return ids;
        }

        // The twin of one device, or null when no such device is registered.
        public static Twin Read(string deviceId)
        {
            string path = PathOf(deviceId);
            if (!File.Exists(path))
            {
                return null;
            }

            string json;
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            using (StreamReader reader = new StreamReader(fs))
            {
                json = reader.ReadToEnd();
            }

            JsonElement root;
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                root = doc.RootElement.Clone();
            }

            DeviceStatus? status = DeviceStatus.Enabled;
            if (root.TryGetProperty("status", out JsonElement st))
            {
                if (string.Equals(st.GetString(), "enabled", StringComparison.OrdinalIgnoreCase)) status = DeviceStatus.Enabled;
                else if (string.Equals(st.GetString(), "disabled", StringComparison.OrdinalIgnoreCase)) status = DeviceStatus.Disabled;
                else throw new FormatException($"IoT Hub stand-in: {path}: status must be \"enabled\" or \"disabled\".");
            }

            JsonElement desired = default;
            bool hasDesired = root.TryGetProperty("properties", out JsonElement props)
                              && props.ValueKind == JsonValueKind.Object
                              && props.TryGetProperty("desired", out desired)
                              && desired.ValueKind == JsonValueKind.Object;

            return new Twin(status, new TwinCollection(hasDesired ? desired : (JsonElement?)null));
        }

        // Key=value pairs of a connection string ("HostName=...;DeviceId=...;SharedAccessKey=...").
        public static Dictionary<string, string> ParseConnectionString(string connectionString, params string[] required)
        {
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                throw new ArgumentNullException(nameof(connectionString));
            }

            Dictionary<string, string> ret = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string part in connectionString.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = part.IndexOf('=');
                if (eq <= 0)
                {
                    throw new FormatException($"Malformed connection string part: {part}");
                }
                ret[part.Substring(0, eq).Trim()] = part.Substring(eq + 1).Trim();
            }

            foreach (string key in required)
            {
                if (!ret.TryGetValue(key, out string value) || string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException($"The connection string has no {key}.", nameof(connectionString));
                }
            }
            if (!ret.ContainsKey("SharedAccessKey") && !ret.ContainsKey("SharedAccessSignature"))
            {
                throw new ArgumentException("The connection string has no SharedAccessKey or SharedAccessSignature.", nameof(connectionString));
            }
            return ret;
        }
    }
}
