// Stand-in for the unserved Microsoft.Azure.Devices.Client package (Azure IoT Hub device side): the
// members the project's code calls. GetTwinAsync reads the twin file of the connection string's DeviceId
// in the twin folder (TALSARO_IOTHUB_DIR, see TwinFolder.cs); like the hub, an unknown or disabled device
// is refused with UnauthorizedException. The SharedAccessKey is required but not verified.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Azure.Devices.Client.Exceptions;
using Microsoft.Azure.Devices.Shared;

namespace Microsoft.Azure.Devices.Client
{
    public enum TransportType
    {
        Amqp_WebSocket_Only = 2,
    }

    public class ClientOptions
    {
        public SdkAssignsMessageId SdkAssignsMessageId { get; set; } = SdkAssignsMessageId.Never;
    }

    public class DeviceClient : IDisposable
    {
        private readonly string deviceId;
        private bool disposed;

        private DeviceClient(string deviceId)
        {
            this.deviceId = deviceId;
        }

        public static DeviceClient CreateFromConnectionString(string connectionString, TransportType transportType, ClientOptions options)
        {
            string id = TwinFolder.ParseConnectionString(connectionString, "HostName", "DeviceId")["DeviceId"];
            if (id == "." || id == ".." || id.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || id.IndexOf('\\') >= 0)
            {
                throw new ArgumentException($"Invalid DeviceId: {id}", nameof(connectionString));
            }
            return new DeviceClient(id);
        }

        public Task<Twin> GetTwinAsync(CancellationToken cancellationToken)
        {
            if (disposed)
            {
                throw new ObjectDisposedException(nameof(DeviceClient));
            }
            return Task.Run(() =>
            {
                cancellationToken.ThrowIfCancellationRequested();
                Twin twin = TwinFolder.Read(deviceId);
                if (twin == null || twin.Status == DeviceStatus.Disabled)
                {
                    throw new UnauthorizedException($"Device {deviceId} is not registered or is disabled.");
                }
                return twin;
            }, cancellationToken);
        }

        public Task CloseAsync()
        {
            return Task.FromResult(0);
        }

        public void Dispose()
        {
            disposed = true;
        }
    }
}

namespace Microsoft.Azure.Devices.Client.Exceptions
{
    public class UnauthorizedException : Exception
    {
        public UnauthorizedException(string message) : base(message)
        {
        }
    }
}
