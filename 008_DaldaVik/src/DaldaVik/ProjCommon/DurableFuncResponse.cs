/*
 * Matches the JSON status document of an Azure Durable Functions orchestration instance, with the
 * orchestration's output deserialised as T.
 */
using System.Net.Http;

using System.Text.Json.Serialization;

namespace Talsaro.App.DaldaVik
{
    public class DurableFuncResponse<T> where T:class
    {
        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;
        [JsonPropertyName("instanceId")]
        public string InstanceId { get; set; } = string.Empty;
        [JsonPropertyName("runtimeStatus")]
        public string RuntimeStatus { get; set; } = string.Empty;
        /// <summary>
        /// Nullable, so a missing or null customStatus stays null.
        /// </summary>
        [JsonPropertyName("customStatus")]
        public int? CustomStatus { get; set; }
        [JsonPropertyName("createdTime")]
        public System.DateTime CreatedTime { get; set; } = System.DateTime.Now;
        [JsonPropertyName("lastUpdatedTime")]
        public System.DateTime LastUpdatedTime { get; set; } = System.DateTime.Now;
        /// <summary>
        /// Stays null until the JSON supplies an output; T must be a reference type.
        /// </summary>
        [JsonPropertyName("output")]
        public T?  Output { get; set; } = null;
    }
}
