/*
 * Holds the partition key, row key, timestamp and ETag that Azure Table Storage keeps on each
 * entity; the strings start empty and Timestamp starts null.
 */
using System;

namespace Talsaro.App.DaldaVik
{
    public class EntityBase
    {
        public string PartitionKey { get; set; } = string.Empty;

        public string RowKey { get; set; } =string.Empty;

        public DateTimeOffset? Timestamp { get; set; }

        public string ETag { get; set; } =string.Empty;
    }
}
