/*
 * Base for IoT device adapters. Subclasses set ConnectionString and IsInit in InitAdpter, check a
 * connection string in ConnectTest and free their resources in Dispose. The shared GetCloudConfig
 * turns JSON kept in Properties into a CloudConfig.
 */
using Talsaro.App.Common;
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Talsaro.App.DaldaVik
{
    public abstract class AbsIoTDeviceAdapter : IDisposable
    {
        /// <summary>
        /// Shared by GetCloudConfig so JSON property names match regardless of case.
        /// </summary>
        protected static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions()
        {
            PropertyNameCaseInsensitive = true
        };

        protected static readonly string ConfigKeyName = "talsaro";

        public string ConnectionString { get; protected set; }

        public Dictionary<string, object> Properties { get; protected set; } = new Dictionary<string, object>();

        public bool IsInit { get; protected set; }

        /// <summary>
        /// Returns null when Properties has no entry under ConfigKeyName. Otherwise the entry's
        /// ToString text is parsed as a TalsaroConfig and wrapped in a new CloudConfig.
        /// </summary>
        public virtual CloudConfig GetCloudConfig()
        {
            CloudConfig? adapterCloudConfig = null;
            if (Properties.ContainsKey(ConfigKeyName))
            {
                adapterCloudConfig =
                    new CloudConfig(JsonSerializer.Deserialize<TalsaroConfig>(Properties[ConfigKeyName].ToString(), JsonOptions));
            }
            return adapterCloudConfig;
        }

        public abstract bool InitAdpter(string connectionString);

        public abstract bool ConnectTest(string connectionString);

        public abstract void Dispose();
    }
}
