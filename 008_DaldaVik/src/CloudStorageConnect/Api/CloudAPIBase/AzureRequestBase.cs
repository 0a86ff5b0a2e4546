/*
 * Base for cloud API requests. It holds the storage connection string, container name and home
 * path that are serialised with each call.
 */
using System;

namespace Talsaro.App.DaldaVik
{
    public class AzureRequestBase
    {
        public string AzureStrageConnectString { get; set; } = string.Empty;

        public string AzureStrageContainerName { get; set; } = string.Empty;

        public string AzureTalsaroHome { get; set; } = string.Empty;

        /// <summary>
        /// Shows at most the first 60 characters of the connection string followed by "...". A
        /// shorter string is printed whole.
        /// </summary>
        public override string ToString()
        {
            return $"AzureStrageConnectString:{AzureStrageConnectString.Substring(0, Math.Min(60, AzureStrageConnectString.Length))}...," +
                $"\nAzureStrageContainerName:{AzureStrageContainerName}," +
                $"\nAzureTalsaroHome:{AzureTalsaroHome}";
        }
    }
}
