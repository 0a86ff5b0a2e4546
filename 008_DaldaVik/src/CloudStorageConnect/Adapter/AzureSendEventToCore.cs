/*
 * Table-storage form of SendEventToCore, which carries a request event string for a project and
 * server. The copying constructor and ConvertToEntity map the same fields in both directions. The
 * ETag is converted between string and Azure.ETag.
 */
namespace Talsaro.App.DaldaVik
{
    internal class AzureSendEventToCore : AzureEntityBase
    {
        public int ProjectId { get; set; }

        public int ServerId { get; set; }

        public string RequestEvent { get; set; }

        public AzureSendEventToCore()
        {
        }

        public AzureSendEventToCore(SendEventToCore src)
        {
            PartitionKey = src.PartitionKey;
            RowKey = src.RowKey;
            Timestamp = src.Timestamp;
            ProjectId = src.ProjectId;
            ServerId = src.ServerId;
            RequestEvent = src.RequestEvent;
            ETag = new Azure.ETag(src.ETag);
        }

        override public object ConvertToEntity()
        {
            return new SendEventToCore()
            {
                PartitionKey = PartitionKey,
                RowKey = RowKey,
                Timestamp = Timestamp,
                ProjectId = ProjectId,
                ServerId = ServerId,
                RequestEvent = RequestEvent,
                ETag = ETag.ToString(),
            };
        }
    }
}
