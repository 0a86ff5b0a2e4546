// Stand-in for the unserved Microsoft.Azure.Devices.Shared package (Azure IoT Hub): the twin types the
// project's code reads. A twin is read from its file by TwinFolder (see there).
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace Microsoft.Azure.Devices
{
    public enum DeviceStatus
    {
        Enabled = 0,
        Disabled = 1,
    }
}

namespace Microsoft.Azure.Devices.Shared
{
    public enum SdkAssignsMessageId
    {
        Never = 0,
        Always = 2,
    }

    public class Twin
    {
        internal Twin(DeviceStatus? status, TwinCollection desired)
        {
            Status = status;
            Properties = new TwinProperties(desired);
        }

        public DeviceStatus? Status { get; }

        public TwinProperties Properties { get; }
    }

    public class TwinProperties
    {
        internal TwinProperties(TwinCollection desired)
        {
            Desired = desired;
        }

        public TwinCollection Desired { get; }
    }

    // Enumerates KeyValuePair<string, object> of the JSON object's properties, leaving out the hub's own
    // "$version" and "$metadata". A value's ToString() is its JSON text (a string value: the string itself).
    public class TwinCollection : IEnumerable
    {
        private readonly JsonElement? json;

        internal TwinCollection(JsonElement? json)
        {
            this.json = json;
        }

        public IEnumerator GetEnumerator()
        {
            if (json == null)
            {
                yield break;
            }
            foreach (JsonProperty prop in json.Value.EnumerateObject())
            {
                if (prop.Name.StartsWith("$"))
                {
                    continue;
                }
                yield return new KeyValuePair<string, object>(prop.Name, prop.Value);
            }
        }
    }
}
