/*
 * Durable Functions code that trims stored history data under each home folder named in the
 * orchestration input. The orchestrator fans out one AutoDelete activity per home and waits for
 * all of them. Each activity reads the home's registration info and, by its auto-delete mode,
 * either deletes history older than a day count or deletes the oldest history until the total size
 * fits a limit. Both paths load the project config and walk its server, driver and group
 * hierarchy. They delete matching history summaries through DeleteOldHistData, capped at
 * MaxDeleteFileNum per call, then recompute the size and write it with the run time back into the
 * registration file under a blob lease. In size mode the cutoff time comes from merging the group
 * list files oldest first and collecting matching data files until their size covers the excess.
 */
using Talsaro.App.DaldaVik;
using Talsaro.Utility.Log;
using Talsaro.App.PrjManager;
using Talsaro.App.Common;
using Talsaro.App.CalleRel;
using Microsoft.Azure.Functions.Worker;
using Microsoft.DurableTask;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Talsaro.App.HistManager;
using System.Text.RegularExpressions;
namespace CalleRel
{
    public static class AutoDeleteFunc
    {
        // Storage単位
        public static readonly int StorageUnitSize = 1048576;

        // Functionの１回の実行で削除するファイル数の制限
        public static readonly int MaxDeleteFileNum = 2500;

        /// <summary>
        /// Orchestrator entry point; it only schedules activities and awaits them, and does no
        /// storage work itself.
        /// </summary>
        [Function(nameof(AutoDeleteFunc))]
        public static async Task RunOrchestrator(
            [OrchestrationTrigger] TaskOrchestrationContext context,
            List<AutoDeleteRequest> input)
        {
            LogCloudWriter.Log("AutoDeleteFunc RunOrchestrator. ID = '" + context.InstanceId + "'");

            //ミランダプロジェクトフォルダごとに瞬時に子Functionを起動
            List<Task> parallelTasks = new();
            for (int i = 0; i < input.Count; i++)
            {
                foreach (string talsaroHome in input[i].TalsaroHomes)
                {
                    // Each input entry lists several home paths that share one storage connection
                    // and container, so a separate request is built for each home and the homes
                    // are processed in parallel.
                    var req = new AutoDeleteRequest()
                    {
                        AzureTalsaroHome = talsaroHome,
                        AzureStrageConnectString = input[i].AzureStrageConnectString,
                        AzureStrageContainerName = input[i].AzureStrageContainerName
                    };
                    parallelTasks.Add(context.CallActivityAsync("AutoDelete", req));
                }
            }
            // Completes when every activity finishes; errors inside AutoDelete are logged there
            // rather than thrown, so one failing home does not show up as a failure here.
            await Task.WhenAll(parallelTasks);
        }

        [Function("AutoDelete")]
        public static void AutoDelete([ActivityTrigger] AzureRequestBase request, FunctionContext executionContext)
        {
            AbsCloudStorageAdapter? adapter = null;
            try
            {
                // The adapter is built from the request's connection settings and is disposed in
                // the finally block, whichever branch returns.
                adapter = AzureDefine.GetInitStorageAdapter(request);
                if (adapter.ExistsPath(request.AzureTalsaroHome))
                {
                    var registInfo = TalsaroRegistInfo.ReadTalsaroRegistInfo(adapter, request.AzureTalsaroHome);
                    // Without registration info the mode is unknown, so the home is skipped
                    // silently.
                    if (registInfo is null)
                    {
                        return;
                    }

                    // Mode values other than KeepDays and StorageSize fall through, and nothing is
                    // deleted or updated.
                    if (registInfo.AutoDeleteMode == (int)TalsaroRegistInfo.EnumAutoDeleteMode.KeepDays)
                    {
                        AutoDeleteKeepDays(adapter, request, registInfo);
                    }
                    else if ((int)TalsaroRegistInfo.EnumAutoDeleteMode.StorageSize == registInfo.AutoDeleteMode)
                    {
                        AutoDeleteStorageSize(adapter, request, registInfo);
                    }
                }
                else
                {
                    LogCloudWriter.Warn("Not exists TalsaroHome:" + request.AzureTalsaroHome);
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged and the exception is swallowed, so the activity still
                // completes normally.
                LogCloudWriter.Error(ex.Message);
            }
            finally
            {
                if (adapter is not null) adapter.Dispose();
            }
        }

        private static void AutoDeleteStorageSize(AbsCloudStorageAdapter adapter, AzureRequestBase request, TalsaroRegistInfo registInfo)
        {
            LogCloudWriter.Log("AutoDeleteStorageSize() Start.:" + request.ToString());

            DateTime now = DateTime.Now;
            // Fractional seconds are dropped, so the time stored as LastAutoDeleteDateTime and
            // used for the one-hour cap is a whole second.
            now = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);

            ProjectCloudManager pjMng = new ProjectCloudManager(adapter, request.AzureTalsaroHome);
            // A load failure aborts this home; AutoDelete catches and logs the exception.
            if (!pjMng.LoadProject(pjMng.GetCurrentProjectFile()))
            {
                throw new ApplicationException("Read Project File Failed.");
            }
            ProjectConfig? pjConf = pjMng.GetProjectConfig();

            // 履歴データのサイズ確認
            var histDataSize = GetHistDataSize(adapter, pjConf.ProjectId, request.AzureTalsaroHome);
            LogCloudWriter.Log($"Historical Data Size: {histDataSize.size.ToString("0.0")} MB");

            // 設定値より履歴データサイズが超える場合、古いデータを削除
            // Functionの１回の実行で削除できるファイル数に限りがあるため、
            // 削除数に達しそうな場合は処理を打ち切る。また複数回のFunction実行に備え削除中のファイルの中で現在時刻より１時間過去までとする。
            float limitSize = registInfo.AutoDeleteStorageSize * 1024;
            // limitSize is the setting times 1024, on the MB scale of histDataSize.size. Example:
            // a setting of 2 gives 2048; a measured 2100.5 exceeds it, so 52.5 is passed as the
            // size to free. A failed size read returns -1, which never exceeds a non-negative
            // limit.
            if (limitSize < histDataSize.size)
            {
                DateTime deleteDateTime = GetDeleteFilesDateTime(adapter, pjConf, request.AzureTalsaroHome,
                                                                        histDataSize.files, (histDataSize.size - limitSize));
                // Example: with now at 11:00:00 and a computed cutoff of 10:30, the cutoff becomes
                // 10:00:00; a MinValue cutoff stays unchanged.
                if (now.AddHours(-1) < deleteDateTime) deleteDateTime = now.AddHours(-1);

                // Deletion is driven by the cutoff time, not by the selected file list, so every
                // group's summaries ending before it are targeted, bounded by MaxDeleteFileNum.
                DeleteOldHistData(adapter, pjConf, request.AzureTalsaroHome, deleteDateTime);

                // 再度確認してTalsaroRegistInfoを更新
                histDataSize = GetHistDataSize(adapter, pjConf.ProjectId, request.AzureTalsaroHome);
            }
            else
            {
                LogCloudWriter.Log("Storage size does not exceed limit.");
            }
            // The cast truncates the MB figure, so 2047.9 becomes 2047; a failed size read stays
            // -1, which leaves TotalFileSize unchanged.
            UpdateTalsaroRegistInfo(adapter, request.AzureTalsaroHome, now, (int)histDataSize.size);
            LogCloudWriter.Log("AutoDeleteStorageSize() End.:" + request.AzureTalsaroHome);
        }

        /// <summary>
        /// Returns the end time of the last history picked while selecting oldest-first until the
        /// picked files reach deleteSize, or DateTime.MinValue when nothing is picked.
        /// </summary>
        private static DateTime GetDeleteFilesDateTime(AbsCloudStorageAdapter adapter, ProjectConfig pjConf,
                                                    string talsaroHome, List<BlobInfo> files, float deleteSize)
        {
            DateTime time = DateTime.MinValue;
            List<BlobInfo> deleteFiles = new();
            // Candidate data files grouped by their Project/Server/Driver/Group path segment.
            // Selected files are removed from these lists, which shrinks the remaining count
            // checked by the loop.
            Dictionary<string, List<BlobInfo>> dictGroupFiles = GetDictGroupFiles(files);

            // 全データの中で一番古いデータの特定します。　削除対象サイズになるまで
            Dictionary<string, List<(string path, Stream stream)>> dictListFiles = InitHistListFiles(adapter, talsaroHome, pjConf);
            try
            {
                // One read position per list-file group, in dictionary order, advanced by
                // FindOldHistId as entries are consumed.
                int[] indexes = new int[dictListFiles.Count];
                // Stops once the selected files cover deleteSize or no grouped candidates remain;
                // the selected size is summed again over all picks on each pass.
                while ((deleteSize > CalcFilesSize(deleteFiles)) && 0 < dictGroupFiles.Sum(i => i.Value.Count))
                {
                    FindData data = FindOldHistId(adapter, indexes, dictListFiles);
                    // どのリストにも残りの履歴が無ければ、これ以上削除候補は増えない
                    if (data.hId == -1) break;
                    // Overwritten on every pick, so the result is the end time of the last history
                    // selected.
                    time = data.EndDateTime;
                    // groupごとに同じものを抽出
                    MoveHisIdFiles(data, dictGroupFiles, deleteFiles);
                    // 一度に削除するファイル数を制限する。
                    if (AutoDeleteFunc.MaxDeleteFileNum < deleteFiles.Count)
                    {
                        break;
                    }
                }
            }
            finally
            {
                if (null != dictListFiles)
                {
                    foreach (var files1 in dictListFiles.Values)
                    {
                        foreach (var file in files1)
                        {
                            if (file.stream != null) file.stream.Dispose();
                        }
                    }
                }
            }
            return time;
        }

        /// <summary>
        /// Maps each group directory path, relative to the data root, to that directory's .lst
        /// files, each with an open stream. Groups whose directory is missing from storage get no
        /// entry.
        /// </summary>
        private static Dictionary<string, List<(string path, Stream stream)>> InitHistListFiles(AbsCloudStorageAdapter adapter, string talsaroHome, ProjectConfig pjConf)
        {
            Dictionary<string, List<(string path, Stream stream)>> listFiles = new();
            int projectId = pjConf.ProjectId;
            for (int i = 0; i < pjConf.ServerCount; i++)
            {
                ServerConfig sc = pjConf.GetServerByIndex(i);
                int serverId = sc.ServerId;
                for (int x = 0; x < sc.DriverCount; x++)
                {
                    DriverConfig dc = sc.GetDriverByIndex(x);
                    int driverId = dc.DriverId;
                    for (int j = 0; j < dc.GroupList.Count; j++)
                    {
                        GroupConfig gc = dc.GetGroupByIndex(j);
                        int groupId = gc.GroupID;
                        string path = CloudDefine.GetHistDataDirPath(gc, talsaroHome + CloudDefine.TalsaroDataPath);
                        if (adapter.ExistsPath(path))
                        {
                            List<BlobInfo> files = adapter.GetBlobInfoList(path, false);
                            foreach (BlobInfo file in files)
                            {
                                if (file.Path.EndsWith(".lst"))
                                {
                                    Stream? stream = adapter.GetBlobStream(file.Path);
                                    // The key is the group directory with the home-plus-data-root
                                    // prefix and one following separator character cut off.
                                    string key = path.Substring((talsaroHome + CloudDefine.TalsaroDataPath).Length + 1);
                                    if (listFiles.ContainsKey(key))
                                    {
                                        listFiles[key].Add((file.Path, stream));
                                    }
                                    else
                                    {
                                        listFiles[key] = new() { (adapter.GetFileName(file.Path), stream) };
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return listFiles;
        }
        /// <summary>
        /// Files whose path lacks the six-digit Project/Server/Driver/Group pattern are left out,
        /// so they can never be chosen here. Example key:
        /// Project#000001/Server#000002/Driver#000003/Group#000004.
        /// </summary>
        private static Dictionary<string, List<BlobInfo>> GetDictGroupFiles(List<BlobInfo> files)
        {
            Dictionary<string, List<BlobInfo>> dictGroupFiles = new();
            string pattern = @"Project#(?<pID>\d{6})/Server#(?<sId>\d{6})/Driver#(?<dId>\d{6})/Group#(?<gId>\d{6})";
            for (int i = 0; i < files.Count; i++)
            {
                Match match = Regex.Match(files[i].Path, pattern);
                if (match.Success)
                {
                    if (dictGroupFiles.ContainsKey(match.Value))
                    {
                        dictGroupFiles[match.Value].Add(files[i]);
                    }
                    else
                    {
                        List<BlobInfo> l = new() { files[i] };
                        dictGroupFiles[match.Value] = l;
                    }
                }
            }
            return dictGroupFiles;
        }
        private static float CalcFilesSize(List<BlobInfo> files)
        {
            // Float sum in MB; for example, files of 1048576 and 524288 bytes give 1.5.
            float sizeMB = 0.0f;
            foreach (BlobInfo file in files)
            {
                sizeMB += (float)file.Size / StorageUnitSize;
            }
            return sizeMB;
        }

        /// <summary>
        /// Picks the entry with the earliest date across all list groups and advances that group's
        /// index. Because the search starts from DateTime.Now, only entries dated before now can
        /// win; if none do, hId stays -1 and the caller stops.
        /// </summary>
        private static FindData FindOldHistId(AbsCloudStorageAdapter adapter, int[] indexes,
                                                 Dictionary<string, List<(string path, Stream stream)>> dictListFiles)
        {
            FindData data = new()
            {
                group = string.Empty,
                hId = -1,
                sId = 0,
                EndDateTime = DateTime.Now
            };
            HistoryListCloudAccessor hlListAcc = new HistoryListCloudAccessor(adapter);
            int dicGroupIndex = 0;
            for (int i = 0; i < dictListFiles.Count; i++)
            {
                var sources = dictListFiles.ElementAt(i);
                (int hId, int sId, DateTime date) curHistId = hlListAcc.GetOldHistData(sources.Value, ref indexes[i]);
                if (data.EndDateTime > curHistId.date)
                {
                    data.group = sources.Key;
                    data.hId = curHistId.hId;
                    data.sId = curHistId.sId;
                    data.EndDateTime = curHistId.date;
                    dicGroupIndex = i;
                }
            }
            indexes[dicGroupIndex]++;

            return data;
        }

        /// <summary>
        /// Moves at most one file, the first in the group whose path ends with the history and sub
        /// ID, from the candidate list to deleteFiles.
        /// </summary>
        private static void MoveHisIdFiles(FindData findData, Dictionary<string, List<BlobInfo>> dictGroupFiles, List<BlobInfo> deleteFiles)
        {
            // 履歴ID(クラウドファイル上では１０桁文字になっている）
            string hIdStr = $@"HistoryId{findData.hId.ToString("0000000000")}.{findData.sId.ToString("000000")}.bin$";
            // If no grouped candidates exist under the list group's key, nothing moves, but
            // GetDeleteFilesDateTime still advances to the next history.
            if (dictGroupFiles.ContainsKey(findData.group))
            {
                List<BlobInfo> sources = dictGroupFiles[findData.group];
                int j = 0;
                for (; j < sources.Count; j++)
                {
                    if (Regex.IsMatch(sources[j].Path, hIdStr))
                    {
                        break;
                    }
                }
                if (j < sources.Count)
                {
                    deleteFiles.Add(sources[j]);
                    sources.RemoveAt(j);   // ファイルを候補リストから削除
                }
            }
        }

        /// <summary>
        /// Lists every blob under the project folder recursively and totals the data files in MB.
        /// On any exception the size stays -1, so the size-mode limit check is not met and
        /// UpdateTalsaroRegistInfo keeps the stored size.
        /// </summary>
        private static (float size, List<BlobInfo> files) GetHistDataSize(AbsCloudStorageAdapter adapter, int pId, string talsaroHome)
        {
            (float size, List<BlobInfo> files) rt = (-1, new List<BlobInfo>());
            try
            {
                float totalFileSizeMB = 0;
                // For pId 7, the path is the home, then the data path, then the delimiter, then
                // Project#000007.
                string histPath = talsaroHome + CloudDefine.TalsaroDataPath + CloudDefine.SegmentDelimiter + "Project#" + pId.ToString("000000");
                List<BlobInfo> blobs = adapter.GetBlobInfoList(histPath, true);
                foreach (BlobInfo blob in blobs)
                {
                    // ロックファイルやコンフィグファイルは集計に含めない。
                    if (blob.Path.EndsWith(".lst") || blob.Path.EndsWith(".ini")) continue;

                    rt.files.Add(blob);
                    totalFileSizeMB += ((float)blob.Size / StorageUnitSize);
                }
                rt.size = totalFileSizeMB;
            }
            catch (Exception ex)
            {
                LogCloudWriter.Error(ex.Message);
            }
            return rt;
        }

        /// <summary>
        /// 指定した日数以前のデータをクラウドから削除する。
        /// </summary>
        private static void AutoDeleteKeepDays(AbsCloudStorageAdapter adapter, AzureRequestBase request, TalsaroRegistInfo registInfo)
        {
            LogCloudWriter.Log("AutoDeleteKeepDays() Start.:" + request.ToString());

            ProjectCloudManager pjMng = new ProjectCloudManager(adapter, request.AzureTalsaroHome);
            if (!pjMng.LoadProject(pjMng.GetCurrentProjectFile()))
            {
                throw new ApplicationException("Read Project File Failed.");
            }
            ProjectConfig? pjConf = pjMng.GetProjectConfig();

            // The cutoff is now minus keepDays, to the whole second; a keepDays of 0 cuts at the
            // current time.
            DateTime now = DateTime.Now;
            now = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);

            int keepDays = registInfo.AutoDeleteKeepDays;
            DeleteOldHistData(adapter, pjConf, request.AzureTalsaroHome, now.AddDays(-keepDays));

            // 削除後の履歴データのサイズを計算する。
            var ret = GetHistDataSize(adapter, pjConf.ProjectId, request.AzureTalsaroHome);
            // Records the post-delete size and this run's time even when nothing was deleted.
            UpdateTalsaroRegistInfo(adapter, request.AzureTalsaroHome, now, (int)ret.size);
            LogCloudWriter.Log("AutoDeleteKeepDays() End.:" + request.AzureTalsaroHome);
        }

        /// <summary>
        /// Walks every configured group in order, searching for summaries that end before
        /// deleteDateTime and deleting them, until this call has deleted MaxDeleteFileNum files.
        /// </summary>
        private static void DeleteOldHistData(AbsCloudStorageAdapter adapter, ProjectConfig pjConf, string talsaroHome, DateTime deleteDateTime)
        {
            LogCloudWriter.Log("Delete historical data before " + deleteDateTime.ToString("yyyy/MM/dd HH:mm:ss"));

            int totalDeleteCount = 0;
            HistFileCloudAccessor histFileAccess = new HistFileCloudAccessor(adapter, talsaroHome);
            string histPath = histFileAccess.TalsaroHome + CloudDefine.TalsaroDataPath;
            DateTime searchEndDate = deleteDateTime;

            int projectId = pjConf.ProjectId;
            for (int i = 0; i < pjConf.ServerCount; i++)
            {
                ServerConfig sc = pjConf.GetServerByIndex(i);
                int serverId = sc.ServerId;
                for (int x = 0; x < sc.DriverCount; x++)
                {
                    DriverConfig dc = sc.GetDriverByIndex(x);
                    int driverId = dc.DriverId;
                    for (int j = 0; j < dc.GroupList.Count; j++)
                    {
                        GroupConfig gc = dc.GetGroupByIndex(j);
                        int groupId = gc.GroupID;

                        // クラウドにパスが無ければ処理しない。
                        if (!ExistGroupPath(adapter, histPath, gc)) continue;

                        SearchCondition searchCondition = CreateSearchCondition(histPath, deleteDateTime, projectId, serverId, driverId, groupId);

                        //--- 指定したパス、検索条件でヒットした履歴IDサマリが返却される
                        ArrayList heSummaries = histFileAccess.SearchHistSummary(searchCondition);
                        // Also proceeds when the search hit its summary count limit, deleting the
                        // partial result; any other result is logged and that group is skipped.
                        if (HistoryAccessor.RESULT_ENUM.SUCCESS == histFileAccess.SearchResult || histFileAccess.HasBeenOverHistSummaryCountLimit)
                        {
                            //-------  EndTimeによる結果の絞込み ---------------------
                            // HistoryManagerがサマリーを読む単位はファイルであり
                            // サーバ単位のサマリーに同居している他サーバの情報が結果に含まれることがある。
                            // ファイル内容をもとに結果から不要な情報を除外する。
                            if (MaxDeleteFileNum < totalDeleteCount + heSummaries.Count)
                            {
                                // Example: with 2400 already deleted and 300 found, 2700 exceeds
                                // 2500, so index is 100 and the last 200 summaries are dropped.
                                int index = MaxDeleteFileNum - totalDeleteCount;
                                heSummaries.RemoveRange(index, heSummaries.Count - index);
                            }
                            // Filtering runs after truncation, so a group may use fewer than the
                            // freed slots.
                            ArrayList removeAllSources = ExcludeOverEndTime(heSummaries, searchEndDate);

                            //-------  ファイル削除の実行  ---------------------
                            var upload = new HistoryCloudUpload(adapter, talsaroHome, removeAllSources);
                            upload.DeleteExecute();
                            // The count added is the number of summaries handed to the delete, not
                            // a count of confirmed deletions.
                            totalDeleteCount += removeAllSources.Count;
                        }
                        else
                        {
                            LogCloudWriter.Error($"Automatic deletion data search error. \npath:{histPath} projectId:{projectId} serverId:{serverId} driverid:{driverId} groupId:{groupId}");
                        }

                        // Checked after each group, so the walk ends as soon as the running total
                        // reaches the limit.
                        if (AutoDeleteFunc.MaxDeleteFileNum <= totalDeleteCount)
                        {
                            LogCloudWriter.Warn("The maximum number of files to be deleted has been reached.");
                            return;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Rewrites the registration file under a lease. It reads the file, sets
        /// LastAutoDeleteDateTime and, unless size is -1, TotalFileSize, then uploads with the
        /// lease ID. If no lease is obtained or the XML cannot be read or written, the file is left
        /// as it was.
        /// </summary>
        private static void UpdateTalsaroRegistInfo(AbsCloudStorageAdapter adapter, string talsaroHome, DateTime deleteDateTime, int size = -1)
        {
            string lockFilePath = talsaroHome + TalsaroRegistInfo.FILE_NAME;
            string leaseId = string.Empty;
            try
            {
                TalsaroRegistInfo registInfo = new();
                leaseId = adapter.AcquireLease(lockFilePath, CloudDefine.LEASE_INTERVAL_LONG, 3, false);
                // An empty lease ID means the lease was not acquired, so no update is made.
                if (!string.IsNullOrEmpty(leaseId))
                {
                    using (var sourceStream = adapter.GetBlobStream(lockFilePath))
                    {
                        // Returning here still runs the finally block, so the lease is released.
                        if (!registInfo.ReadXml(sourceStream)) return;
                        if (size != -1)
                        {
                            registInfo.TotalFileSize = size;
                        }
                        registInfo.LastAutoDeleteDateTime = deleteDateTime;
                    }
                    using (var newStream = new MemoryStream())
                    {
                        if (registInfo.WriteXml(newStream))
                        {
                            //--- ロックファイル更新
                            adapter.UploadStream(newStream, lockFilePath, leaseId);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogCloudWriter.Error(ex.Message);
            }
            finally
            {
                // The lease is released only if it was acquired; errors above are logged and not
                // rethrown.
                if (!string.IsNullOrEmpty(leaseId)) adapter.ReleaseLease(lockFilePath, leaseId);
            }
        }
        private static bool ExistGroupPath(AbsCloudStorageAdapter adapter, string histPath, GroupConfig gc)
        {
            bool ret = false;
            try
            {
                // Any exception from the existence check counts as a missing path, so that group
                // is skipped.
                ret = adapter.ExistsPath(CloudDefine.GetHistDataDirPath(gc, histPath));
            }
            catch
            {
                ;
            }
            return ret;
        }

        //-----------------------------------
        // EndTimeによる結果の絞込み
        //
        // HistoryManagerがサマリーを読む単位はファイルであり
        // サーバ単位のサマリーに同居している他サーバの情報が結果に含まれることがある。
        // ファイル内容をもとに結果から不要な情報を除外する。
        private static ArrayList ExcludeOverEndTime(ArrayList summaries, DateTime searchEndDate)
        {
            ArrayList retSummaries = new ArrayList();
            // Keeps summaries in list order and stops at the first one ending after searchEndDate;
            // everything after it is dropped even if it ends earlier.
            foreach (HistoricalSummary hs in summaries)
            {
                if (searchEndDate < hs.saveEndTimeGMT)
                {
                    break;
                }
                retSummaries.Add(hs);
            }
            return retSummaries;
        }

        private static SearchCondition CreateSearchCondition(string histPath, DateTime endDateTime, int projectId, int serverId, int driverId, int groupId)
        {
            SearchCondition searchCondition = new SearchCondition();
            searchCondition.isSearchBackupHist = false;
            searchCondition.searchTargetPath = histPath;
            // A begin time of MinValue leaves the search open at the start, so everything in this
            // group up to endDateTime matches; backup history is excluded.
            searchCondition.searchBeginTimeLocal = DateTime.MinValue;
            searchCondition.searchEndTimeLocal = endDateTime;
            searchCondition.projectId = projectId;
            (searchCondition).serverId = serverId;
            (searchCondition).driverId = driverId;
            (searchCondition).groupId = groupId;
            return searchCondition;
        }

        /// <summary>
        /// Result of FindOldHistId: the list-group key, the history and sub IDs, and the end time
        /// of the chosen entry; an hId of -1 means nothing was found.
        /// </summary>
        private class FindData
        {
            public string group { get; set; }
            public int hId { get; set; }
            public int sId { get; set; }
            public DateTime EndDateTime { get; set; }
        }
    }
}
