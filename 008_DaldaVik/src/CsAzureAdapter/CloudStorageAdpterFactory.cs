/*
 * Maps an adapter type to a new storage or table adapter on each call; Azure is the only mapped
 * type, and any other value throws NotSupportedException.
 */
using System;

namespace Talsaro.App.DaldaVik
{
    public class CloudStorageAdpterFactory
    {
        public static AbsCloudStorageAdapter CreateInstance(CloudDefine.EnumAdpterType type)
        {
            return type switch
            {
                CloudDefine.EnumAdpterType.Azure => new AzureStorageAdapter(),
                _ => throw new NotSupportedException(),
            };
        }

        public static AbsCloudTableAdapter CreateTableInstance(CloudDefine.EnumAdpterType type)
        {
            return type switch
            {
                CloudDefine.EnumAdpterType.Azure => new AzureTableAdapter(),
                _ => throw new NotSupportedException(),
            };
        }
    }
}
