/*
 * Stores four domain entity types in Azure Table Storage through one TableServiceClient. Each
 * public operation maps the runtime entity type to its table name and Azure wrapper class. It then
 * calls the SDK with a fresh CloudDefine.TableAccessTimeout cancellation token. InitAdapter must
 * succeed first, because every later operation except CreateTableIfNotExists dereferences
 * serviceClient without a null check. Table-level calls log and return false on failure. Entity
 * calls log and rethrow, turning RequestFailedException into an ApplicationException that carries
 * the service error code.
 */
extern alias talsaro;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Azure;
using Azure.Data.Tables;
using Azure.Data.Tables.Models;
using static System.FormattableString;

namespace Talsaro.App.DaldaVik;

public class AzureTableAdapter : AbsCloudTableAdapter
{
    /// <summary>
    /// Set only by a successful InitAdapter and null until then.
    /// </summary>
    private TableServiceClient? serviceClient;

    public override bool InitAdapter(string connectionString)
    {
        bool ret = false;
        try
        {
            var service = new TableServiceClient(connectionString);

            using var cancellation = new CancellationTokenSource(CloudDefine.TableAccessTimeout);
            // A service round trip that proves the connection string and network work before the
            // client is kept; on failure serviceClient keeps its previous value.
            _ = service.GetProperties(cancellation.Token);
            this.serviceClient = service;
            ret = true;
        }
        catch (RequestFailedException rex)
        {
            talsaro::Talsaro.Utility.Log.LogWriter.Error(Invariant($"InitAdapter:{rex.ErrorCode}"));
        }
        catch (Exception ex)
        {
            talsaro::Talsaro.Utility.Log.LogWriter.Error(Invariant($"InitAdapter:{ex.Message}"));
        }

        return ret;
    }

    public override bool CreateTableIfNotExists(string tableName)
    {
        bool ret = false;
        try
        {
            // Returns false without contacting the service when InitAdapter has not succeeded.
            if (this.serviceClient is null)
            {
                return ret;
            }

            using var cancellation = new CancellationTokenSource(CloudDefine.TableAccessTimeout);
            // The SDK call succeeds whether or not the table already existed, so true means the
            // table is present afterwards.
            _ = this.serviceClient.CreateTableIfNotExists(tableName, cancellation.Token);
            ret = true;
        }
        catch (RequestFailedException rex)
        {
            talsaro::Talsaro.Utility.Log.LogWriter.Error("CreateTableIfNotExists:" + rex.ErrorCode);
        }
        catch (Exception ex)
        {
            talsaro::Talsaro.Utility.Log.LogWriter.Error("CreateTableIfNotExists:" + ex.Message);
        }

        return ret;
    }

    public override bool ExistsTable(string tableName)
    {
        var ret = false;
        try
        {
            using var cancellation = new CancellationTokenSource(CloudDefine.TableAccessTimeout);
            // CreateQueryFilter formats the interpolated table name as a quoted OData literal, and
            // one result is enough to report true. If serviceClient is still null, the exception
            // is caught and false returned.
            foreach (var item in this.serviceClient!.Query(TableServiceClient.CreateQueryFilter($"TableName eq {tableName}"), cancellationToken: cancellation.Token))
            {
                ret = true;
                break;
            }
        }
        catch (RequestFailedException rex)
        {
            talsaro::Talsaro.Utility.Log.LogWriter.Error("ExistsTable:" + rex.ErrorCode);
        }
        catch (Exception ex)
        {
            talsaro::Talsaro.Utility.Log.LogWriter.Error("ExistsTable:" + ex.Message);
        }

        return ret;
    }

    public override string AddEntity<T>(T entity)
    {
        try
        {
            var tableName = string.Empty;
            // Dispatch is on the runtime type, and the returned string is the new ETag from the
            // response, or empty when the response has none.
            switch (entity)
            {
                case DspWindowMonitor ent:
                    tableName = CloudDefine.WINDOW_MONITOR_TABLE;
                    var azureEnt1 = new AzureDspWindowMonitor(ent);
                    return this.AddEntityProc(tableName, azureEnt1);

                case RealtimeTrendData ent:
                    tableName = CloudDefine.REALTIME_TREND_DATA_TABLE;
                    var azureEnt2 = new AzureRealtimeTrendData(ent);
                    return this.AddEntityProc(tableName, azureEnt2);

                case AlarmEventData ent:
                    tableName = CloudDefine.ALARM_EVENT_DATA_TABLE;
                    var azureEnt3 = new AzureAlarmEventData(ent);
                    return this.AddEntityProc(tableName, azureEnt3);

                case SendEventToCore ent:
                    tableName = CloudDefine.SEND_EVENT_TO_CORE_TABLE;
                    var azureEnt4 = new AzureSendEventToCore(ent);
                    return this.AddEntityProc(tableName, azureEnt4);

                default:
                    // Unsupported types throw here, and the general catch below then logs and
                    // rethrows them.
                    throw new ApplicationException("unKnown entity");
            }
        }
        catch (RequestFailedException rex)
        {
            talsaro::Talsaro.Utility.Log.LogWriter.Error("AddEntity:" + rex.ErrorCode);
            throw new ApplicationException($"AddEntity:{rex.ErrorCode}");
        }
        catch (Exception ex)
        {
            talsaro::Talsaro.Utility.Log.LogWriter.Error("AddEntity:" + ex.Message);
            throw ex;
        }
    }

    /// <summary>
    /// Shared by all four AddEntity branches; a table client is obtained for each call.
    /// </summary>
    private string AddEntityProc<T>(string tableName, T entity)
        where T : ITableEntity
    {
        var eTag = string.Empty;
        var client = this.serviceClient!.GetTableClient(tableName);
        using var cancellation = new CancellationTokenSource(CloudDefine.TableAccessTimeout);
        // This is an insert, so it fails with a service error when an entity with the same
        // PartitionKey and RowKey already exists.
        Response response = client.AddEntity(entity, cancellation.Token);
        if (!response.IsError)
        {
            if (response.Headers.ETag.HasValue)
            {
                eTag = response.Headers.ETag.Value.ToString();
            }
        }

        return eTag;
    }

    public override string UpdateEntity<T>(T entity)
    {
        try
        {
            var tableName = string.Empty;
            switch (entity)
            {
                case DspWindowMonitor ent:
                    tableName = CloudDefine.WINDOW_MONITOR_TABLE;
                    var azureEnt1 = new AzureDspWindowMonitor(ent);
                    return this.UpdateEntityProc(tableName, azureEnt1);

                case RealtimeTrendData ent:
                    tableName = CloudDefine.REALTIME_TREND_DATA_TABLE;
                    var azureEnt2 = new AzureRealtimeTrendData(ent);
                    return this.UpdateEntityProc(tableName, azureEnt2);

                case AlarmEventData ent:
                    tableName = CloudDefine.ALARM_EVENT_DATA_TABLE;
                    var azureEnt3 = new AzureAlarmEventData(ent);
                    return this.UpdateEntityProc(tableName, azureEnt3);

                case SendEventToCore ent:
                    tableName = CloudDefine.SEND_EVENT_TO_CORE_TABLE;
                    var azureEnt4 = new AzureSendEventToCore(ent);
                    return this.UpdateEntityProc(tableName, azureEnt4);

                default:
                    throw new ApplicationException("unKnown entity");
            }
        }
        catch (RequestFailedException rex)
        {
            talsaro::Talsaro.Utility.Log.LogWriter.Error("AddEntity:" + rex.ErrorCode);
            throw new ApplicationException($"AddEntity:{rex.ErrorCode}");
        }
        catch (Exception ex)
        {
            talsaro::Talsaro.Utility.Log.LogWriter.Error("AddEntity:" + ex.Message);
            throw ex;
        }
    }

    private string UpdateEntityProc<T>(string tableName, T entity)
        where T : ITableEntity
    {
        var eTag = string.Empty;
        var client = this.serviceClient!.GetTableClient(tableName);
        using var cancellation = new CancellationTokenSource(CloudDefine.TableAccessTimeout);
        // Replace mode overwrites every stored property, dropping any not on the wrapper. The ETag
        // of the wrapper is the concurrency condition: unless it is the wildcard ETag, the service
        // rejects the update if the stored entity has changed since that ETag.
        Response response = client.UpdateEntity(entity, entity.ETag, TableUpdateMode.Replace, cancellation.Token);
        if (!response.IsError)
        {
            if (response.Headers.ETag.HasValue)
            {
                eTag = response.Headers.ETag.Value.ToString();
            }
        }

        return eTag;
    }

    /// <summary>
    /// Returns true when the delete response is not an error; unsupported types and service
    /// failures throw as in AddEntity.
    /// </summary>
    public override bool DeleteEntity<T>(T entity)
    {
        try
        {
            var tableName = string.Empty;
            switch (entity)
            {
                case DspWindowMonitor ent:
                    tableName = CloudDefine.WINDOW_MONITOR_TABLE;
                    var azureEnt1 = new AzureDspWindowMonitor(ent);
                    return DeleteEntityProc(tableName, azureEnt1);

                case RealtimeTrendData ent:
                    tableName = CloudDefine.REALTIME_TREND_DATA_TABLE;
                    var azureEnt2 = new AzureRealtimeTrendData(ent);
                    return DeleteEntityProc(tableName, azureEnt2);

                case AlarmEventData ent:
                    tableName = CloudDefine.ALARM_EVENT_DATA_TABLE;
                    var azureEnt3 = new AzureAlarmEventData(ent);
                    return DeleteEntityProc(tableName, azureEnt3);

                case SendEventToCore ent:
                    tableName = CloudDefine.SEND_EVENT_TO_CORE_TABLE;
                    var azureEnt4 = new AzureSendEventToCore(ent);
                    return DeleteEntityProc(tableName, azureEnt4);

                default:
                    throw new ApplicationException("unKnown entity");
            }
        }
        catch (RequestFailedException rex)
        {
            talsaro::Talsaro.Utility.Log.LogWriter.Error("AddEntity:" + rex.ErrorCode);
            throw new ApplicationException($"AddEntity:{rex.ErrorCode}");
        }
        catch (Exception ex)
        {
            talsaro::Talsaro.Utility.Log.LogWriter.Error("AddEntity:" + ex.Message);
            throw ex;
        }
    }

    private bool DeleteEntityProc(string tableName, ITableEntity entity)
    {
        bool ret = false;
        var client = this.serviceClient!.GetTableClient(tableName);
        using var cancellation = new CancellationTokenSource(CloudDefine.TableAccessTimeout);
        // Deletes by PartitionKey and RowKey, conditioned on the wrapper's ETag in the same way as
        // the update.
        Response response = client.DeleteEntity(entity.PartitionKey, entity.RowKey, entity.ETag, cancellation.Token);
        if (!response.IsError)
        {
            ret = true;
        }

        return ret;
    }

    public override List<T> QueryData<T>(string filter, int? takeCnt = null)
    {
        List<T> ret = new();

        try
        {
            var tableName = string.Empty;
            // Types are compared exactly, so subclasses of the four types, and any other T, match
            // no branch and yield an empty list without an exception.
            if (typeof(T) == typeof(DspWindowMonitor))
            {
                tableName = CloudDefine.WINDOW_MONITOR_TABLE;
                ret = this.QueryData<T, AzureDspWindowMonitor>(tableName, filter, takeCnt);
            }
            else if (typeof(T) == typeof(RealtimeTrendData))
            {
                tableName = CloudDefine.REALTIME_TREND_DATA_TABLE;
                ret = this.QueryData<T, AzureRealtimeTrendData>(tableName, filter, takeCnt);
            }
            else if (typeof(T) == typeof(AlarmEventData))
            {
                tableName = CloudDefine.ALARM_EVENT_DATA_TABLE;
                ret = this.QueryData<T, AzureAlarmEventData>(tableName, filter, takeCnt);
            }
            else if (typeof(T) == typeof(SendEventToCore))
            {
                tableName = CloudDefine.SEND_EVENT_TO_CORE_TABLE;
                ret = this.QueryData<T, AzureSendEventToCore>(tableName, filter, takeCnt);
            }
        }
        catch (RequestFailedException rex)
        {
            talsaro::Talsaro.Utility.Log.LogWriter.Error("QueryData:" + rex.ErrorCode);
            throw new ApplicationException($"QueryData:{rex.ErrorCode}");
        }
        catch (Exception ex)
        {
            talsaro::Talsaro.Utility.Log.LogWriter.Error("QueryData:" + ex.Message);
            throw ex;
        }

        return ret;
    }

    /// <summary>
    /// T2 is the Azure wrapper read from the table, and T1 is the domain type each wrapper converts
    /// back to; the cast fails if the two do not correspond.
    /// </summary>
    private List<T1> QueryData<T1, T2>(string tableName, string filter, int? takeCnt)
        where T2 : AzureEntityBase
    {
        List<T1> ret = new();

        var client = this.serviceClient!.GetTableClient(tableName);

        using var cancellation = new CancellationTokenSource(CloudDefine.TableAccessTimeout);
        IEnumerable<T2>? entities = null;
        // Take limits the lazily paged query, so enumeration stops after takeCnt entities instead
        // of reading every page; for example, takeCnt 5 returns at most 5 even when the filter
        // matches thousands.
        if (takeCnt != null)
        {
            entities = client.Query<T2>(filter, cancellationToken: cancellation.Token).Take(takeCnt.Value);
        }
        else
        {
            entities = client.Query<T2>(filter, cancellationToken: cancellation.Token);
        }

        // The query, and so every service call, runs here, still under the timeout token created
        // above.
        foreach (T2 entity in entities)
        {
            ret.Add((T1)entity.ConvertToEntity());
        }

        return ret;
    }

    public override void ManipulateBatchData<T>(EnumBatchType type, List<T> entities)
    {
        try
        {
            var transType = GetTransType(type);
            var offset = 0;
            // Splits entities into consecutive runs that share a PartitionKey and hold at most 100
            // items, the limits of one Table Storage transaction, and submits each run as its own
            // transaction. Example: 250 entities in one partition go as 100, 100 and 50.
            // Partitions A, A, B, A go as [A, A], [B], [A], so sorting by partition key first
            // gives fewer transactions. Runs already submitted stay committed if a later one
            // fails.
            while (offset < entities.Count)
            {
                var tableName = string.Empty;
                var numOfRow = (100 < (entities.Count - offset)) ? 100 : (entities.Count - offset);
                List<T> subList = new();
                // The item at offset always joins subList, so each pass makes progress; an empty
                // list never enters the loop.
                var partitionKey = entities[offset].PartitionKey;
                for (int a = offset; a < (offset + numOfRow); a++)
                {
                    if (partitionKey != entities[a].PartitionKey)
                    {
                        break;
                    }

                    subList.Add(entities[a]);
                }

                List<TableTransactionAction> transEntities = new();
                foreach (T entity in subList)
                {
                    switch (entity)
                    {
                        case DspWindowMonitor ent:
                            tableName = CloudDefine.WINDOW_MONITOR_TABLE;
                            var azureEnt1 = new AzureDspWindowMonitor(ent);
                            transEntities.Add(new TableTransactionAction(transType, azureEnt1));
                            break;

                        case RealtimeTrendData ent:
                            tableName = CloudDefine.REALTIME_TREND_DATA_TABLE;
                            var azureEnt2 = new AzureRealtimeTrendData(ent);
                            transEntities.Add(new TableTransactionAction(transType, azureEnt2));
                            break;

                        case AlarmEventData ent:
                            tableName = CloudDefine.ALARM_EVENT_DATA_TABLE;
                            var azureEnt3 = new AzureAlarmEventData(ent);
                            transEntities.Add(new TableTransactionAction(transType, azureEnt3));
                            break;

                        case SendEventToCore ent:
                            tableName = CloudDefine.SEND_EVENT_TO_CORE_TABLE;
                            var azureEnt4 = new AzureSendEventToCore(ent);
                            transEntities.Add(new TableTransactionAction(transType, azureEnt4));
                            break;

                        default:
                            throw new ApplicationException("unKnown entity");
                    }
                }

                var client = this.serviceClient!.GetTableClient(tableName);
                using var cancellation = new CancellationTokenSource(CloudDefine.TableAccessTimeout);
                _ = client.SubmitTransaction(transEntities, cancellation.Token);
                // transEntities holds one action per subList entry, so offset moves past exactly
                // the run just sent.
                offset += transEntities.Count;
            }
        }
        catch (RequestFailedException rex)
        {
            talsaro::Talsaro.Utility.Log.LogWriter.Error("ManipulateBatchData:" + rex.ErrorCode);
            throw new ApplicationException($"ManipulateBatchData:{rex.ErrorCode}");
        }
        catch (Exception ex)
        {
            talsaro::Talsaro.Utility.Log.LogWriter.Error("ManipulateBatchData:" + ex.Message);
            throw ex;
        }
    }

    private TableTransactionActionType GetTransType(EnumBatchType type)
    {
        // Only Delete maps to a delete action; every other value becomes Add.
        var ret = TableTransactionActionType.Add;
        if (type == EnumBatchType.Delete)
        {
            ret = TableTransactionActionType.Delete;
        }

        return ret;
    }

    /// <summary>
    /// Releases nothing, and serviceClient stays set after this call.
    /// </summary>
    public override void Dispose()
    {
    }
}
