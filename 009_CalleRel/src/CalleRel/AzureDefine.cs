/*
 * Holds setting key names and the log file name, and builds an initialized Azure storage adapter
 * from a request's connection string and container name.
 */
using Talsaro.App.DaldaVik;
using Talsaro.Utility.Log;

namespace Talsaro.App.CalleRel
{
    public class AzureDefine
    {
        public static readonly string ContainerNameKey = "TalsaroLogContainerName";
        public static readonly string ConnectStringKey = "TalsaroLogConnectString";
        public static readonly string LogFolderKey = "TalsaroLogFolder";
        public static readonly string IoTHubConnectString = "TalsaroIoTHubConnectString";
        public static readonly string LogFileName = "CalleRel.log";

        public static AbsCloudStorageAdapter GetInitStorageAdapter(AzureRequestBase request)
        {
            AbsCloudStorageAdapter adapter = null;

            string connectString = request.AzureStrageConnectString;
            string containerName = request.AzureStrageContainerName;

            // ストレージアクセスインスタンス生成
            AbsCloudStorageAdapter storageAdapter = CloudStorageAdpterFactory.CreateInstance
                (CloudDefine.EnumAdpterType.Azure);

            // If InitAdpter fails, the error is logged and null is returned, so callers get a null
            // adapter rather than an exception.
            if (storageAdapter.InitAdpter(connectString, containerName))
            {
                adapter = storageAdapter;
            }
            else
            {
                LogCloudWriter.Error("AzureDefine:GetInitStorageAdapter() Faild.");
            }

            return adapter;
        }
    }
}
