using Azure;
using Azure.Data.Tables;
using System;

namespace Talsaro.App.DaldaVik
{
    /// <summary>
    /// テーブルに登録するロウの基本要素
    /// </summary>
    internal class AzureEntityBase : ITableEntity
    {
        /// <summary>
        /// ロウグループ識別キー
        /// </summary>
        public string PartitionKey { get; set; }

        /// <summary>
        /// ロウ識別キー
        /// </summary>
        public string RowKey { get; set; }

        /// <summary>
        /// テーブル上の更新日時
        /// </summary>
        public DateTimeOffset? Timestamp { get; set; }

        /// <summary>
        /// テーブル登録時の更新識別子
        /// </summary>
        public ETag ETag { get; set; }

        /// <summary>
        /// Talsaro.App.DaldaVikで使用するアプリケーションデータクラスへの変換
        /// </summary>
        /// <returns></returns>
        virtual public object ConvertToEntity() { return null; }
    }
}
