/*
 * Maps an adapter type to a new device adapter. Azure yields AzureIoTDeviceAdapter, and any other
 * value throws NotSupportedException.
 */
using System;

namespace Talsaro.App.DaldaVik
{
    public class IoTDeviceAdpterFactory
    {
        public static AbsIoTDeviceAdapter CreateInstance(CloudDefine.EnumAdpterType type)
        {
            return type switch
            {
                CloudDefine.EnumAdpterType.Azure => new AzureIoTDeviceAdapter(),
                _ => throw new NotSupportedException(),
            };
        }
    }
}
