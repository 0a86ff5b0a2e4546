/*
 * Defines the storage operations that each cloud adapter must supply: initialisation against a
 * connection string and container, directory and blob management, stream access, listing, and blob
 * leases. ContainerName and IsInit have protected setters, so only a subclass can change them.
 * Only the two path helpers have a body here. Both split on CloudDefine.SegmentDelimiter and never
 * touch storage, so they work before any adapter is initialised. Dispose is abstract, so each
 * adapter decides how its client resources are released.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Talsaro.App.DaldaVik
{
    public abstract class AbsCloudStorageAdapter : IDisposable
    {
        public abstract bool InitAdpter(string connectionString, string containerName);

        public string ContainerName { get; protected set; }

        public bool IsInit { get; protected set; }

        /// <summary>
        /// Returns everything before the last '/'. For example, "a/b/c.txt" gives "a/b" and
        /// "/c.txt" gives "". A path with no '/' comes back whole rather than empty, and null or
        /// empty input gives an empty string.
        /// </summary>
        public string GetDirectoryName(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return string.Empty;
            }
            var tempIndex = filePath.LastIndexOf(CloudDefine.SegmentDelimiter);
            if (-1 != tempIndex)
            {
                return filePath.Substring(0, tempIndex);
            }
            return filePath;
        }

        /// <summary>
        /// Returns everything after the last '/'. For example, "a/b/c.txt" gives "c.txt", while
        /// "a/b/" gives "". A path with no '/' is returned as it is.
        /// </summary>
        public string GetFileName(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return string.Empty;
            }
            var tempIndex = filePath.LastIndexOf(CloudDefine.SegmentDelimiter);
            if (-1 != tempIndex)
            {
                return filePath.Substring(tempIndex+1);
            }
            return filePath;
        }

        public abstract bool CreateDirectory(string dirPath);

        public abstract bool RenameDirectory(string dirPath, string dirPathNew);

        public abstract bool DeleteDirectory(string dirPath);

        public abstract void UploadFile(string srcFilePath, string distBlobName, string leaseId = "");

        public abstract void UploadStream(Stream stream, string distBlobName, string leaseId = "");

        public abstract bool DeleteFile(string blobName, string leaseId = "");

        public abstract bool ExistsPath(string path);

        public abstract Stream GetBlobStream(string blobName);

        public abstract string[] GetDirectories(string dirPath, string pattern = "");

        public abstract string[] GetBlobs(string dirPath, string pattern = "");

        public abstract List<BlobInfo> GetBlobInfoList(string dirPath, bool recursive);

        public abstract string AcquireLease(string path, TimeSpan? duration, int retryCount = 1, bool isAutoRenew = false);

        public abstract void ReleaseLease(string path, string leaseId);

        public abstract void BreakLease(string path);

        public abstract void Dispose();
    }
}
