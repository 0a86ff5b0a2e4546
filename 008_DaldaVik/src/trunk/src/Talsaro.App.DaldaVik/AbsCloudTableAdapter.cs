/*
 * Declares the contract that cloud table back ends such as AzureTableAdapter implement: initialise
 * with a connection string, ensure or check tables, then add, update, delete, query and
 * batch-process EntityBase entities.
 */
using System;
using System.Collections.Generic;
using static System.FormattableString;

namespace Talsaro.App.DaldaVik;

public abstract class AbsCloudTableAdapter : IDisposable
{
    /// <summary>
    /// Selects the one operation applied to every entity in a single ManipulateBatchData call.
    /// </summary>
    public enum EnumBatchType
    {
        Add,
        Delete,
    }

    public abstract bool InitAdapter(string connectionString);

    public abstract bool CreateTableIfNotExists(string tableName);

    public abstract bool ExistsTable(string tableName);

    public abstract string AddEntity<T>(T entity) where T : EntityBase;

    public abstract string UpdateEntity<T>(T entity) where T : EntityBase;

    public abstract bool DeleteEntity<T>(T entity) where T : EntityBase;

    public abstract List<T> QueryData<T>(string filter, int? takeCnt = null) where T : EntityBase;

    public abstract void ManipulateBatchData<T>(EnumBatchType type, List<T> entities) where T : EntityBase;

    public abstract void Dispose();
}
