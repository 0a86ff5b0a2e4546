/*
 * Checks the Azure device adapter against the shared Azurite fixture, which registers devices in a
 * local hub with a JSON of desired properties. One test reads the cloud config through the
 * adapter. It then finds the same twin through a registry query and checks that it parses to the
 * same container. The other test covers an unknown device, a device whose config is incomplete,
 * and a device whose desired properties hold no config at all. Each test reuses one adapter for
 * several InitAdpter calls.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Azure.Devices;
using Microsoft.Azure.Devices.Shared;
using Talsaro.App.Common;
using Talsaro.App.DaldaVik;
using Xunit;

namespace Talsaro.Tests
{
    [Collection("Azurite")]
    public class IoTDeviceAdapterTests
    {
        private const string Config = "{\"Function\":{\"Url\":\"http://127.0.0.1:7071\",\"ApplicationKey\":\"key1\"},\"Storage\":{\"ContainerName\":\"cont\",\"ConnectString\":\"UseDevelopmentStorage=true\"}}";
        private readonly AzuriteFixture az;

        public IoTDeviceAdapterTests(AzuriteFixture az)
        {
            this.az = az;
        }

        [Fact]
        public async Task CloudConfigFromTheDeviceTwin()
        {
            string conn = az.AddDevice("iot-dev1", Config);
            using (AbsIoTDeviceAdapter device = IoTDeviceAdpterFactory.CreateInstance(CloudDefine.EnumAdpterType.Azure))
            {
                Assert.True(device.InitAdpter(conn));
                CloudConfig config = device.GetCloudConfig();
                Assert.Equal(("http://127.0.0.1:7071/api", "key1", "cont", "UseDevelopmentStorage=true"),
                    (config.FunctionBaseUrl, config.ApplicationKey, config.StorageContainerName, config.StorageConnectString));
                Assert.True(device.ConnectTest(conn));
            }

            // The twin is picked by a desired value that contains the key, not by device id.
            // Single therefore fails if any other fixture device also carries that value.
            IQuery query = RegistryManager.CreateFromConnectionString("HostName=hub.local;SharedAccessKeyName=owner;SharedAccessKey=a2V5")
                .CreateQuery("SELECT * FROM devices", 100);
            Twin twin = (await query.GetNextAsTwinAsync()).Single(t => t.Properties.Desired.Cast<KeyValuePair<string, object>>().Any(p => p.Value.ToString().Contains("key1")));
            Assert.Equal("cont", AzureIoTDeviceAdapter.ParseDeviceProperties(twin.Properties.Desired).StorageContainerName);
        }

        [Fact]
        public void UnknownDeviceOrIncompleteConfigFails()
        {
            using (AbsIoTDeviceAdapter device = IoTDeviceAdpterFactory.CreateInstance(CloudDefine.EnumAdpterType.Azure))
            {
                Assert.False(device.InitAdpter("HostName=hub.local;DeviceId=iot-nobody;SharedAccessKey=a2V5"));
                // ConnectTest fails when the Function section has only a URL, with no key and no
                // storage section. InitAdpter for the same device still succeeds on the next line.
                Assert.False(device.ConnectTest(az.AddDevice("iot-dev2", "{\"Function\":{\"Url\":\"http://h\"}}")));
                Assert.True(device.InitAdpter("HostName=hub.local;DeviceId=iot-dev2;SharedAccessKey=a2V5"));
                // The device JSON is written straight into the hub folder, with desired properties
                // that hold none of the config sections. Init succeeds, but GetCloudConfig yields
                // null.
                File.WriteAllText(Path.Combine(az.IotHubDir, "iot-dev3.json"), "{\"deviceId\":\"iot-dev3\",\"properties\":{\"desired\":{\"other\":1}}}");
                Assert.True(device.InitAdpter("HostName=hub.local;DeviceId=iot-dev3;SharedAccessKey=a2V5"));
                Assert.Null(device.GetCloudConfig());
            }
        }
    }
}
