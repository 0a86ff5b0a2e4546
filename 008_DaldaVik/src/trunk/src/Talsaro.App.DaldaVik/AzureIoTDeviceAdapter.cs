/*
 * Connects to Azure IoT Hub as a device over AMQP WebSockets and reads the desired properties of
 * the device twin. InitAdpter keeps a long-lived client and copies all desired properties into the
 * inherited Properties map. ConnectTest uses a throwaway client only to check that the
 * configuration property holds Function and Storage settings. Both methods run their async SDK
 * calls on the thread pool, block until they finish, and return false after logging any exception.
 */
extern alias talsaro;

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Azure.Devices.Client;
using Talsaro.App.Common;
using System.Text.Json;

namespace Talsaro.App.DaldaVik;

public class AzureIoTDeviceAdapter : AbsIoTDeviceAdapter
{
    private DeviceClient? deviceClient = null;

    public override bool InitAdpter(string connectionString)
    {
        bool ret = false;
        // Cleared first, so a failed attempt leaves the adapter marked uninitialised.
        this.IsInit = false;
        Task.Run(async () =>
         {
             try
             {
                 using CancellationTokenSource cancellation = new(CloudDefine.IoTAccessTimeout);

                 // The client is stored before the twin read, so it is kept even when that read
                 // fails or exceeds IoTAccessTimeout.
                 this.deviceClient = this.CreateClient(connectionString);

                 var twin = await deviceClient.GetTwinAsync(cancellation.Token);

                 this.Properties.Clear();
                 foreach (KeyValuePair<string, object> item in twin.Properties.Desired)
                 {
                     this.Properties.Add(item.Key, item.Value);
                 }

                 this.ConnectionString = connectionString;
                 this.IsInit = true;
                 ret = true;
             }
             catch (Exception ex)
             {
                 // Any braces in the message are doubled before it reaches the logger; doubling is
                 // the escape for literal braces in .NET composite format strings.
                 talsaro::Talsaro.Utility.Log.LogWriter.Error(ex.Message.Replace("{", "{{").Replace("}", "}}"));
             }
         }).Wait();

        return ret;
    }

    public override bool ConnectTest(string connectionString)
    {
        bool ret = false;
        Task.Run(async () =>
          {
              try
              {
                  using CancellationTokenSource cancellation = new(CloudDefine.AccessTimeout);

                  using DeviceClient client = this.CreateClient(connectionString);

                  var twin = await client.GetTwinAsync(cancellation.Token);

                  foreach (KeyValuePair<string, object> item in twin.Properties.Desired)
                  {
                      // Only the ConfigKeyName entry matters; ret stays false if that entry is
                      // absent or its JSON lacks Function or Storage.
                      if (ConfigKeyName == item.Key)
                      {
                          TalsaroConfig config = JsonSerializer.Deserialize<TalsaroConfig>(item.Value.ToString()!, AbsIoTDeviceAdapter.JsonOptions)!;

                          if (config.Function is null || config.Storage is null)
                          {
                              break;
                          }

                          ret = true;
                          break;
                      }
                  }

                  await client.CloseAsync();
              }
              catch (Exception ex)
              {
                  talsaro::Talsaro.Utility.Log.LogWriter.Error(ex.Message);
              }
          }).Wait();

        return ret;
    }

    private DeviceClient CreateClient(string connectionString)
    {
        ClientOptions options = new ClientOptions
        {
            SdkAssignsMessageId = Microsoft.Azure.Devices.Shared.SdkAssignsMessageId.Always,
        };

        // Every client this adapter creates uses WebSocket-only AMQP transport and SDK-assigned
        // message IDs.
        return DeviceClient.CreateFromConnectionString(connectionString, TransportType.Amqp_WebSocket_Only, options);
    }

    public override void Dispose()
    {
        this.deviceClient?.Dispose();
        // Cleared after disposal, so a second Dispose call does nothing.
        this.deviceClient = null;
    }

    /// <summary>
    /// Returns null when the desired properties have no ConfigKeyName entry; JSON errors are not
    /// caught here and reach the caller.
    /// </summary>
    public static CloudConfig? ParseDeviceProperties(Microsoft.Azure.Devices.Shared.TwinCollection desiredProperties)
    {
        CloudConfig? config = null;
        foreach (KeyValuePair<string, object> item in desiredProperties)
        {
            if (ConfigKeyName == item.Key)
            {
                config = new CloudConfig(
                    JsonSerializer.Deserialize<TalsaroConfig>(
                        item.Value.ToString()!, AbsIoTDeviceAdapter.JsonOptions)!);
            }
        }

        return config;
    }
}
