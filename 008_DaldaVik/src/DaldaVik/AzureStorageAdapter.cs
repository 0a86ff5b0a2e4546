/*
 * Adapts an Azure Data Lake file system to the AbsCloudStorageAdapter operations: creating,
 * renaming and deleting directories, existence checks, file upload, download and delete, listings,
 * and leases. InitAdpter has to succeed first, because every other operation goes through the
 * shared fileSystemClient it sets. Each public call runs its async SDK work inside Task.Run and
 * blocks on Wait, with a CancellationTokenSource limiting the request time. Rename and delete
 * first take a short lease through AcquireLeaseAsync. Leases taken with auto-renew go into a
 * dictionary that a timer walks every few seconds, renewing those close to expiry; ReleaseLease
 * and BreakLease remove entries from it, and Dispose stops the timer.
 */
using Azure;
using Azure.Storage.Files.DataLake;
using Talsaro.Utility.Log;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Talsaro.App.DaldaVik
{
    public class AzureStorageAdapter : AbsCloudStorageAdapter
    {
        #region 変数
        /// <summary>
        /// DURATIONのマージン(秒)
        /// </summary>
        public static readonly int AutoLeaseMargin = 10;
        /// <summary>
        /// 自動更新のタイマー間隔(ms)
        /// </summary>
        public static readonly int AutoLeaseInterval = 4000;

        /// <summary>
        /// Created by the first lease registered for auto-renew, and stopped and disposed in
        /// Dispose.
        /// </summary>
        private System.Threading.Timer autoLeaseTimer;

        /// <summary>
        /// Null until InitAdpter confirms the container exists, and null again after a failed init
        /// or Dispose; the other operations dereference it without checking.
        /// </summary>
        private DataLakeFileSystemClient fileSystemClient;
        #endregion 変数

        /// <summary>
        /// Returns true only when the named container exists. In that case it also sets IsInit and
        /// ContainerName; otherwise the client is dropped.
        /// </summary>
        public override bool InitAdpter(string connectionString, string containerName)
        {
            bool ret = false;

            // Blocking on Wait turns the async SDK call into a synchronous result; the catch
            // inside the lambda keeps Wait from throwing.
            Task.Run(async () =>
            {
                try
                {
                    using (var cancellation = new CancellationTokenSource(CloudDefine.AccessTimeout))
                    {
                        this.fileSystemClient = new DataLakeFileSystemClient(connectionString, containerName);
                        ret = await this.fileSystemClient.ExistsAsync(cancellation.Token);
                    }

                    if (ret)
                    {
                        IsInit = true;
                        ContainerName = containerName;
                    }
                    else
                    {
                        // A missing container leaves the adapter uninitialized, just as an
                        // exception does.
                        this.fileSystemClient = null;
                    }
                }
                catch (System.Exception ex)
                {
                    LogWriter.Error(ex.Message);
                    this.fileSystemClient = null;
                }
            }).Wait();

            return ret;
        }
        /// <summary>
        /// Returns false, and logs the exception, for any failure, including when the path already
        /// exists.
        /// </summary>
        public override bool CreateDirectory(string dirPath)
        {
            bool ret = false;

            Task.Run(async () =>
            {
                try
                {
                    using (var cancellation = new CancellationTokenSource(CloudDefine.AccessTimeout))
                    {
                        var directryClient = fileSystemClient.GetDirectoryClient(dirPath);
                        // IfNoneMatch = ETag.All makes the service reject the create if anything
                        // already exists at dirPath, so an existing directory is never
                        // overwritten.
                        await directryClient.CreateAsync(
                            new Azure.Storage.Files.DataLake.Models.DataLakePathCreateOptions() { Conditions = new Azure.Storage.Files.DataLake.Models.DataLakeRequestConditions { IfNoneMatch = Azure.ETag.All } },
                            cancellation.Token);
                    }

                    ret = true;
                }
                catch (System.Exception ex)
                {
                    LogWriter.Error(ex.Message);
                }
            }).Wait();

            return ret;
        }
        /// <summary>
        /// Takes a short lease on the source, renames under that lease and releases the lease
        /// afterwards. Returns false if the lease or the rename fails.
        /// </summary>
        public override bool RenameDirectory(string dirPath, string dirPathNew)
        {
            bool ret = false;

            Task.Run(async () =>
            {
                // Follows where the leased path lives; after a successful rename the lease must be
                // released at the new name.
                string targetPath = dirPath;
                string leaseId = string.Empty;

                try
                {
                    using (var cancellation = new CancellationTokenSource(CloudDefine.AccessTimeout))
                    {
                        leaseId = await AcquireLeaseAsync(dirPath, CloudDefine.LEASE_INTERVAL_SHORT, cancellation.Token);
                        if (!string.IsNullOrEmpty(leaseId))
                        {
                            var directryClient = fileSystemClient.GetDirectoryClient(dirPath);
                            // The source condition requires the held lease, and IfNoneMatch on the
                            // destination makes the rename fail if dirPathNew already exists.
                            await directryClient.RenameAsync(
                                dirPathNew,
                                sourceConditions: new Azure.Storage.Files.DataLake.Models.DataLakeRequestConditions() { LeaseId = leaseId },
                                destinationConditions: new Azure.Storage.Files.DataLake.Models.DataLakeRequestConditions() { IfNoneMatch = Azure.ETag.All },
                                cancellationToken: cancellation.Token);

                            targetPath = dirPathNew;
                            ret = true;
                        }
                        else
                        {
                            LogWriter.Error("AcquireLease Failed. path:" + dirPath);
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    LogWriter.Error(ex.Message);
                }
                finally
                {
                    // Runs after success and after failure alike, so a lease taken here is always
                    // handed back, at the old path or the renamed one.
                    if (!string.IsNullOrEmpty(leaseId))
                    {
                        ReleaseLease(targetPath, leaseId);
                    }
                }
            }).Wait();

            return ret;
        }
        /// <summary>
        /// Leases the directory briefly and deletes it under that lease. Returns false when the
        /// lease cannot be taken or the delete throws.
        /// </summary>
        public override bool DeleteDirectory(string dirPath)
        {
            bool ret = false;

            Task.Run(async () =>
            {
                string leaseId = string.Empty;

                try
                {
                    using (var cancellation = new CancellationTokenSource(CloudDefine.AccessTimeout))
                    {
                        leaseId = await AcquireLeaseAsync(dirPath, CloudDefine.LEASE_INTERVAL_SHORT, cancellation.Token);
                        if (!string.IsNullOrEmpty(leaseId))
                        {
                            var directryClient = fileSystemClient.GetDirectoryClient(dirPath);
                            // This delete call receives no cancellation token, so the
                            // AccessTimeout source does not limit it.
                            await directryClient.DeleteAsync(new Azure.Storage.Files.DataLake.Models.DataLakeRequestConditions { LeaseId = leaseId });
                            ret = true;
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    LogWriter.Error(ex.Message);
                }
            }).Wait();

            return ret;
        }
        /// <summary>
        /// Unlike most methods here, this one logs and rethrows. Because the work runs inside
        /// Task.Run, the caller sees the exception wrapped in an AggregateException from Wait.
        /// </summary>
        public override bool ExistsPath(string path)
        {
            bool ret = false;

            Task.Run(async () =>
            {
                try
                {
                    using (var cancellation = new CancellationTokenSource(CloudDefine.AccessTimeout))
                    {
                        var client = new DataLakePathClient(fileSystemClient, path);
                        ret = await client.ExistsAsync(cancellation.Token);
                    }
                }
                catch (System.Exception ex)
                {
                    LogWriter.Error(ex.Message);
                    throw ex;
                }
            }).Wait();

            return ret;
        }
        /// <summary>
        /// Opens a read stream on the file, starting at offset 0, and hands it to the caller, who
        /// disposes it. Failures are logged with the file name and rethrown, arriving wrapped in an
        /// AggregateException.
        /// </summary>
        public override Stream GetBlobStream(string blobName)
        {
            Stream ret = null;

            Task.Run(async () =>
            {
                try
                {
                    using (var cancellation = new CancellationTokenSource(CloudDefine.AccessTimeout))
                    {
                        var fileClient = fileSystemClient.GetFileClient(blobName);
                        ret = await fileClient.OpenReadAsync(0, cancellationToken: cancellation.Token);
                    }
                }
                catch (System.Exception ex)
                {
                    LogWriter.Error("File:" + blobName + " " + ex.Message);
                    throw ex;
                }
            }).Wait();

            return ret;
        }
        /// <summary>
        /// With no leaseId it overwrites any existing file unconditionally. With a leaseId, the
        /// upload carries that lease as a request condition. Errors are rethrown to the caller.
        /// </summary>
        public override void UploadFile(string srcFilePath, string distBlobName, string leaseId = "")
        {
            Task.Run(async () =>
            {
                try
                {
                    using (var cancellation = new CancellationTokenSource(CloudDefine.AccessTimeout))
                    {
                        var fileClient = fileSystemClient.GetFileClient(distBlobName);

                        if (string.IsNullOrEmpty(leaseId))
                        {
                            await fileClient.UploadAsync(srcFilePath, overwrite: true, cancellation.Token);
                        }
                        else
                        {
                            var options = new Azure.Storage.Files.DataLake.Models.DataLakeFileUploadOptions()
                            {
                                Conditions = new Azure.Storage.Files.DataLake.Models.DataLakeRequestConditions() { LeaseId = leaseId }
                            };
                            await fileClient.UploadAsync(srcFilePath, options, cancellation.Token);
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    LogWriter.Error(ex.Message);
                    throw ex;
                }
            }).Wait();
        }
        public override void UploadStream(Stream stream, string distBlobName, string leaseId = "")
        {
            Task.Run(async () =>
            {
                try
                {
                    // Rewinds so the whole stream is sent even after the caller has written to it;
                    // this requires a seekable stream.
                    stream.Position = 0;

                    using (var cancellation = new CancellationTokenSource(CloudDefine.AccessTimeout))
                    {
                        var fileClient = fileSystemClient.GetFileClient(distBlobName);

                        if (string.IsNullOrEmpty(leaseId))
                        {
                            await fileClient.UploadAsync(stream, overwrite: true, cancellation.Token);
                        }
                        else
                        {
                            var options = new Azure.Storage.Files.DataLake.Models.DataLakeFileUploadOptions()
                            {
                                Conditions = new Azure.Storage.Files.DataLake.Models.DataLakeRequestConditions() { LeaseId = leaseId }
                            };
                            await fileClient.UploadAsync(stream, options, cancellation.Token);
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    LogWriter.Error(ex.Message);
                    throw ex;
                }
            }).Wait();
        }
        /// <summary>
        /// Deletes under the caller's lease when one is given. Otherwise it takes its own short
        /// lease first. Returns false on any failure.
        /// </summary>
        public override bool DeleteFile(string blobName, string leaseId = "")
        {
            bool ret = false;

            Task.Run(async () =>
            {
                try
                {
                    using (var cancellation = new CancellationTokenSource(CloudDefine.AccessTimeout))
                    {
                        // The captured parameter is reassigned here, so the acquired lease ID is
                        // used for the delete below.
                        if (string.IsNullOrEmpty(leaseId))
                        {
                            leaseId = await AcquireLeaseAsync(blobName, CloudDefine.LEASE_INTERVAL_SHORT, cancellation.Token);
                        }

                        if (!string.IsNullOrEmpty(leaseId))
                        {
                            var fileClient = fileSystemClient.GetFileClient(blobName);
                            await fileClient.DeleteAsync(new Azure.Storage.Files.DataLake.Models.DataLakeRequestConditions { LeaseId = leaseId });
                            ret = true;
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    LogWriter.Error(ex.Message);
                }
            }).Wait();

            return ret;
        }
        /// <summary>
        /// Lists only the immediate children flagged as directories, optionally filtered by a
        /// regex.
        /// </summary>
        public override string[] GetDirectories(string dirPath, string pattern = "")
        {
            var ret = new List<string>();

            Task.Run(async () =>
            {
                try
                {
                    Func<Azure.Storage.Files.DataLake.Models.PathItem, bool> isTargetFunc = (item) =>
                    {
                        return item.IsDirectory.HasValue && item.IsDirectory.Value;
                    };

                    ret = await GetSearchPaths(dirPath, isTargetFunc, pattern);
                }
                catch (System.Exception ex)
                {
                    LogWriter.Error(ex.Message);
                    throw ex;
                }
            }).Wait();

            return ret.ToArray();
        }
        public override string[] GetBlobs(string dirPath, string pattern = "")
        {
            var ret = new List<string>();

            Task.Run(async () =>
            {
                try
                {
                    Func<Azure.Storage.Files.DataLake.Models.PathItem, bool> isTargetFunc = (item) =>
                    {
                        // Treats an entry as a file when the service omits the directory flag or
                        // sets it to false.
                        return !item.IsDirectory.HasValue || (item.IsDirectory.HasValue && !item.IsDirectory.Value);
                    };

                    ret = await GetSearchPaths(dirPath, isTargetFunc, pattern);
                }
                catch (System.Exception ex)
                {
                    LogWriter.Error(ex.Message);
                    throw ex;
                }
            }).Wait();

            return ret.ToArray();
        }
        /// <summary>
        /// Shared listing helper for GetDirectories and GetBlobs: a single-level listing of
        /// dirPath, kept where isTargetFunc and the optional regex both accept the entry's Name.
        /// One timeout covers the whole paged enumeration.
        /// </summary>
        private async Task<List<string>> GetSearchPaths(string dirPath, Func<Azure.Storage.Files.DataLake.Models.PathItem, bool> isTargetFunc, string pattern = "")
        {
            var ret = new List<string>();

            Regex regex = null;
            if (!string.IsNullOrEmpty(pattern))
            {
                // Regex.Match succeeds on a match anywhere in the name. For example, "csv" matches
                // both "d/a.csv" and "d/csvold/x", while "\\.csv$" matches only the first.
                regex = new Regex(pattern);
            }

            using (var cancellation = new CancellationTokenSource(CloudDefine.AccessTimeout))
            {
                var dircTreeItems = this.fileSystemClient
                    .GetPathsAsync(dirPath, recursive: false, cancellationToken: cancellation.Token);

                await foreach (var item in dircTreeItems)
                {
                    if (isTargetFunc(item))
                    {
                        if (regex == null)
                        {
                            ret.Add(item.Name);
                        }
                        else
                        {
                            if (regex.Match(item.Name).Success)
                            {
                                ret.Add(item.Name);
                            }
                        }
                    }
                }
            }

            return ret;
        }
        /// <summary>
        /// Collects name, size and last-modified time for the files under dirPath, descending into
        /// subdirectories when recursive is true.
        /// </summary>
        public override List<BlobInfo> GetBlobInfoList(string dirPath, bool recursive)
        {
            var ret = new List<BlobInfo>();

            Task.Run(async () =>
            {
                try
                {
                    using (var cancellation = new CancellationTokenSource(CloudDefine.AccessTimeout))
                    {
                        var pathItems = this.fileSystemClient
                            .GetPathsAsync(dirPath, recursive: recursive, cancellationToken: cancellation.Token);

                        await foreach (var item in pathItems)
                        {
                            // Entries with no directory flag are skipped here, whereas GetBlobs
                            // counts them as files.
                            if (item.IsDirectory.HasValue)
                            {
                                if (!item.IsDirectory.Value)
                                {
                                    // A missing content length is recorded as 0.
                                    var blobInfo = new BlobInfo(item.Name, item.ContentLength.HasValue ? (uint)item.ContentLength.Value : 0);
                                    // Takes the DateTime part of the DateTimeOffset, so the offset
                                    // is discarded.
                                    blobInfo.LastUpdateDate = item.LastModified.DateTime;
                                    ret.Add(blobInfo);
                                }
                            }
                        }
                    }

                    // The lambda's return value is discarded; the caller receives the captured
                    // list filled above.
                    return ret;
                }
                catch (System.Exception ex)
                {
                    LogWriter.Error(ex.Message);
                    throw ex;
                }
            }).Wait();

            return ret;
        }
        /// <summary>
        /// Makes up to retryCount attempts, each with its own short timeout, and returns the first
        /// non-empty lease ID, or an empty string. For example, retryCount 3 gives at most three
        /// attempts with a retryInterval pause after each failed one; a retryCount of 0 or less
        /// makes no attempt and logs a failure.
        /// </summary>
        public override string AcquireLease(string path, TimeSpan? duration, int retryCount = 1, bool isAutoRenew = false)
        {
            string ret = string.Empty;

            Task.Run(async () =>
            {
                for (int i = 0; i < retryCount; i++)
                {
                    using (var cancellation = new CancellationTokenSource(CloudDefine.AccessTimeoutShort))
                    {
                        ret = await AcquireLeaseAsync(path, duration, cancellation.Token, isAutoRenew);
                        if (!string.IsNullOrEmpty(ret))
                        {
                            break;
                        }

                        Thread.Sleep(CloudDefine.retryInterval);
                    }
                }

                if (string.IsNullOrEmpty(ret))
                {
                    LogWriter.Error("AcquireLease Failed. path:" + path);
                }
                else
                {
                    LogWriter.Log("AcquireLease Success. path:" + path + " leaseId:" + ret);
                }
            }).Wait();

            return ret;
        }

        /// <summary>
        /// Acquires a lease on path and returns its ID, or an empty string on any error, so callers
        /// test for emptiness rather than catching exceptions.
        /// </summary>
        private async Task<string> AcquireLeaseAsync(string path, TimeSpan? duration, CancellationToken token, bool isAutoRenew = false)
        {
            try
            {
                var client = new DataLakePathClient(fileSystemClient, path);
                // Passing a null lease ID lets the SDK generate a new lease ID for this
                // acquisition.
                var leaseClient = new DataLakeLeaseClient(client, leaseId: null);

                if (duration.HasValue)
                {
                    await leaseClient.AcquireAsync(duration.Value, cancellationToken: token);
                }
                else
                {
                    await leaseClient.AcquireAsync(DataLakeLeaseClient.InfiniteLeaseDuration, cancellationToken: token);
                    // An infinite lease never expires, so it is never registered for renewal; this
                    // also keeps the duration.Value read below from running with no value.
                    isAutoRenew = false;// 無制限の場合は無視する
                }

                // Registration happens under lockObject because the timer callback and
                // ReleaseLease or BreakLease touch the same dictionary from other threads.
                if (isAutoRenew)
                {
                    lock (lockObject)
                    {
                        // 自動更新用に保存
                        this.dictAutoLeeaseData.Add(leaseClient.LeaseId, new AutoLeaseData(leaseClient, (int)duration.Value.TotalSeconds));

                        // 動作していなかったら動作を開始する
                        if (this.autoLeaseTimer == null)
                        {
                            // 開始は自動レース用の間隔と同じにする
                            this.autoLeaseTimer = new System.Threading.Timer(
                                AutoLeaseCallbak, this.dictAutoLeeaseData, AutoLeaseInterval, AutoLeaseInterval);
                        }
                    }
                }

                return leaseClient.LeaseId;
            }
            catch (Azure.RequestFailedException ex)
            {
                LogWriter.Error(ex.ErrorCode);
                return string.Empty;
            }
            catch (System.Exception ex)
            {
                LogWriter.Error(ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Auto-renewed leases keyed by lease ID; every access goes through lockObject.
        /// </summary>
        private Dictionary<string, AutoLeaseData> dictAutoLeeaseData = new Dictionary<string, AutoLeaseData>();
        /// <summary>
        /// Guards dictAutoLeeaseData and the lazy creation of autoLeaseTimer.
        /// </summary>
        private readonly object lockObject = new object();
        /// <summary>
        /// Starts signaled. Each timer callback takes it and sets it again when done, so only one
        /// callback runs at a time; Dispose waits on it so it never stops the timer in the middle
        /// of a renewal pass.
        /// </summary>
        private AutoResetEvent autoResetEvent = new AutoResetEvent(true);
        /// <summary>
        /// Per-lease renewal state: the lease client, its duration in seconds and a countdown that
        /// the timer decrements.
        /// </summary>
        private class AutoLeaseData
        {
            public DataLakeLeaseClient Client { get; private set; }
            public int SpanSeconds { get; private set; }
            private int secondsLeft = 0;
            /// <summary>
            /// 残り時間(秒)
            /// </summary>
            public int SecondsLeft
            {
                get => this.secondsLeft;
                // Clamps at zero, so repeated decrements never make the countdown negative.
                set => this.secondsLeft = (0 >= value) ? 0 : value;
            }
            public AutoLeaseData(DataLakeLeaseClient client, int spanSeconds)
            {
                Client = client;
                SpanSeconds = spanSeconds;
                SecondsLeft = spanSeconds;
            }
            /// <summary>
            /// リースを更新し
            /// </summary>
            public void RenewLease()
            {
                // On failure SecondsLeft is left as it was, so the lease stays at or below the
                // margin and the next tick tries again.
                try
                {
                    var source = new CancellationTokenSource(CloudDefine.AccessTimeoutShort);
                    Client.Renew(cancellationToken: source.Token);
                    SecondsLeft = SpanSeconds;
                    LogWriter.Log("RenewLease Success. leaseId:" + Client.LeaseId);
                }
                catch (System.Exception ex)
                {
                    LogWriter.Error(ex.Message);
                }
            }
        }
        /// <summary>
        /// Runs every AutoLeaseInterval milliseconds. For a 15-second lease the countdown goes 15,
        /// 11, 7; at 7 it is at or below the margin of 10, so the lease is renewed on the second
        /// tick and the countdown resets to 15. A 60-second lease is renewed on the 13th tick, when
        /// it reaches 8.
        /// </summary>
        private void AutoLeaseCallbak(object stateInfo)
        {
            autoResetEvent.WaitOne();

            List<KeyValuePair<string, AutoLeaseData>> list = new List<KeyValuePair<string, AutoLeaseData>>();

            // 先に一覧にしておく
            lock (lockObject)
            {
                // Only the countdown and the selection happen under the lock; the network renewals
                // run afterwards so that lease registration and release are not blocked.
                foreach (var pair in this.dictAutoLeeaseData)
                {
                    // 残り時間を減らす
                    pair.Value.SecondsLeft -= AutoLeaseInterval / 1000;
                    if (pair.Value.SecondsLeft <= AutoLeaseMargin)
                    {
                        list.Add(pair);
                    }
                }
            }

            // 期限の来たクライアントを自動更新
            foreach (var pair in list)
            {
                bool isContained = false;

                // Checks again, because ReleaseLease or BreakLease may have removed the entry
                // since the snapshot; a removed lease must not be renewed.
                lock (lockObject)
                {
                    // 使用可能かどうかは中で
                    isContained = this.dictAutoLeeaseData.ContainsKey(pair.Key);
                }

                if (isContained)
                {
                    pair.Value.RenewLease();
                }
            }

            // Lets the next tick or Dispose proceed. A renewal that throws does not skip this
            // line, because RenewLease catches its own exceptions.
            autoResetEvent.Set();

        }
        /// <summary>
        /// Removes the lease from auto-renewal before releasing it on the service, so the timer
        /// cannot renew a lease being released. Errors are logged and not rethrown.
        /// </summary>
        public override void ReleaseLease(string path, string leaseId)
        {
            try
            {
                lock (lockObject)
                {
                    // リースを切ったらリストから削除する
                    if (this.dictAutoLeeaseData.ContainsKey(leaseId))
                    {
                        this.dictAutoLeeaseData.Remove(leaseId);
                    }
                }

                var client = new DataLakePathClient(fileSystemClient, path);
                var leaseClient = new DataLakeLeaseClient(client, leaseId);
                leaseClient.Release();

                LogWriter.Log("ReleaseLease Success. path:" + path + " leaseId:" + leaseId);
            }
            catch (System.Exception ex)
            {
                LogWriter.Error(ex.Message);
            }
        }
        /// <summary>
        /// Breaks whatever lease is on path without needing its ID.
        /// </summary>
        public override void BreakLease(string path)
        {
            var client = new DataLakePathClient(fileSystemClient, path);
            var leaseClient = new DataLakeLeaseClient(client, leaseId: null);
            // No try/catch here, so an SDK failure propagates to the caller and the auto-renew
            // entries below stay in place.
            leaseClient.Break();

            lock (lockObject)
            {
                // 切ったリースは自動更新をやめる
                foreach (var pair in new List<KeyValuePair<string, AutoLeaseData>>(this.dictAutoLeeaseData))
                {
                    // Matches entries by the path's URI, so every auto-renewed lease on this path
                    // stops being renewed.
                    if (pair.Value.Client.Uri == client.Uri)
                    {
                        this.dictAutoLeeaseData.Remove(pair.Key);
                    }
                }
            }
        }
        /// <summary>
        /// Stops auto-renewal and detaches the client; leases that are still held are not released
        /// here.
        /// </summary>
        public override void Dispose()
        {
            this.fileSystemClient = null;

            if (this.autoLeaseTimer != null)
            {
                this.autoResetEvent.WaitOne();
                // Due time and period of -1 stop any further callbacks before the timer is
                // disposed.
                this.autoLeaseTimer.Change(-1, -1);
                this.autoLeaseTimer.Dispose();
                this.autoLeaseTimer = null;
            }
        }
    }
}
