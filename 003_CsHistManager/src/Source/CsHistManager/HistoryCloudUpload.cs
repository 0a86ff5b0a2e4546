/*
 * Uploads local history data files, their index files, project files and alarm files to cloud
 * storage through AbsCloudStorageAdapter, and can also delete uploaded history and mark it as
 * deleted. Execute walks the HistoricalSummary list in order. For each entry it registers project,
 * server, driver and group names in level list files, which also sets DstGroupDir. It then opens
 * the group's fixed-row history list file and HistoryId.ini, uploads the data file into a dated
 * folder, and writes the entry's row and next free index into those opened copies. The opened
 * copies and their leases live in fields and are written back when the target path changes, every
 * few entries, and at the end. The project profile is built in memory by InitUploadProjectProfile,
 * extended per project, and written once by CloseUploadProjectProfile. DeleteExecute uses the same
 * list-file handling.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;

using Talsaro.App.Common;
using Talsaro.App.DaldaVik;
using Talsaro.App.PrjManager;
using Win32 = Talsaro.App.Common.Win32;
using Talsaro.Utility.Log;

namespace Talsaro.App.HistManager
{
    public class HistoryCloudUpload
    {
        // Members 
        public HasCanceledDelegate HasCanceled;
        /// <summary>
        /// Raised once per summary with Min 0 and Max equal to the summary count, so a listener can
        /// step a progress bar by incValue.
        /// </summary>
        public event EventHandler<ProgressCaptionEventArg> Progress;

        // const
        public static readonly int DeleteRetryNum = 3;
        /// <summary>
        /// Pause in milliseconds between failed delete attempts.
        /// </summary>
        public static readonly int DeleteRetryInterval = 1000;
        /// <summary>
        /// DeleteExecute writes back the history list file and pauses one second after every 100
        /// entries, counted over the whole list.
        /// </summary>
        public static readonly int DeleteFileNum = 100;
        /// <summary>
        /// Execute writes back the history list file and pauses one second after every 5 entries,
        /// counted by list position.
        /// </summary>
        public static readonly int UploadFileNum = 5;

        // Data member
        private string dstConfMngDir = string.Empty;
        private string dstDataDir = string.Empty;
        /// <summary>
        /// Cloud folder of the current group; the history list path, HistoryId.ini and the dated
        /// data folders are all built from it, so it must be set before those are opened.
        /// </summary>
        public string DstGroupDir { get; private set; } = string.Empty;
        /// <summary>
        /// Cloud folder that received the last alarm upload, set by the list-based
        /// UploadAlarmFiles.
        /// </summary>
        public string DstAlarmDir { get; private set; } = string.Empty;
        private ProjectManager prjManager;
        private GroupConfig groupConfig;
        /// <summary>
        /// Holds HistoricalSummary objects, cast on each use by Execute, DeleteExecute and
        /// OnProgressChanged.
        /// </summary>
        private ArrayList uploadHistSummaries;

        /// <summary>
        /// Profile read from the local CurrentProject.ini; used only as the source of
        /// PROJECT_HISTORY entries and as a template.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> orgProjectProfile;
        /// <summary>
        /// Cloud CurrentProject.ini contents being edited; null after CloseUploadProjectProfile
        /// until InitUploadProjectProfile runs again.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> projectProfile;

        private AbsCloudStorageAdapter storageAdapter;
        /// <summary>
        /// Path of the history list file now held in memory; a different path forces the held one
        /// to be written back first.
        /// </summary>
        private string currentHistoryListPath = "";
        /// <summary>
        /// Lease on the held list file; stays empty when the file did not exist and was created
        /// from the template.
        /// </summary>
        private string historyListFileLeaseId = string.Empty;
        /// <summary>
        /// In-memory copy of the held list file; null means no list file is open.
        /// </summary>
        private Stream currentHistoryListStream;
        /// <summary>
        /// Path of the HistoryId.ini now held in memory.
        /// </summary>
        private string currentHistIdProfilePath = "";
        /// <summary>
        /// Lease on the held HistoryId.ini; empty when the file was created from defaults.
        /// </summary>
        private string histIdProfileLeaseId = string.Empty;
        /// <summary>
        /// Parsed HistoryId.ini, section to key to value; null means none is open.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> currentHistIdProfile;

        /// <summary>
        /// Builds the cloud destination folders by appending CloudDefine paths to talsaroHome. This
        /// form stores a group for isMatchGroup and takes no summary list.
        /// </summary>
        public HistoryCloudUpload(AbsCloudStorageAdapter storageAdpter, string talsaroHome, ProjectManager projectManager, GroupConfig groupConfig=null)
        {
            storageAdapter = storageAdpter;
            this.dstConfMngDir = talsaroHome + CloudDefine.TalsaroConfMngPath;
            this.dstDataDir = talsaroHome + CloudDefine.TalsaroDataPath;
            this.prjManager = projectManager;
            this.groupConfig = groupConfig;
        }

        /// <summary>
        /// Used for Execute and DeleteExecute. It creates its own ProjectManager for LoadProject,
        /// and groupConfig stays null, so isMatchGroup returns false for this form.
        /// </summary>
        public HistoryCloudUpload(AbsCloudStorageAdapter storageAdpter, string talsaroHome, ArrayList uploadHistSummaries)
        {
            storageAdapter = storageAdpter;
            this.dstConfMngDir = talsaroHome + CloudDefine.TalsaroConfMngPath;
            this.dstDataDir = talsaroHome + CloudDefine.TalsaroDataPath;
            this.uploadHistSummaries = uploadHistSummaries;
            this.prjManager = new ProjectManager();
        }

        /// <summary>
        /// True only when this instance was built with a group and server id, driver id and group
        /// id all equal those of gConfig.
        /// </summary>
        public bool isMatchGroup(GroupConfig gConfig)
        {
            if (this.groupConfig == null)
            {
                return false;
            }

            return (
                this.groupConfig.ParentDriverConfig.ParentServerConfig.ServerId == gConfig.ParentDriverConfig.ParentServerConfig.ServerId &&
                this.groupConfig.ParentDriverConfig.DriverId == gConfig.ParentDriverConfig.DriverId &&
                this.groupConfig.GroupID == gConfig.GroupID
            );
        }

        /// <summary>
        /// Returns one result per summary, in list order. Entries start as CANCEL, so those not
        /// reached after a cancel keep that value. A failure outside the per-entry handling sets
        /// only entry 0 to NG.
        /// </summary>
        public HistoryAccessor.RESULT_ENUM[] Execute()
        {
            HistoryAccessor.RESULT_ENUM[] uploadResult = new HistoryAccessor.RESULT_ENUM[uploadHistSummaries.Count];
            for (int i = 0; i < uploadHistSummaries.Count; i++)
            {
                uploadResult[i] = HistoryAccessor.RESULT_ENUM.CANCEL;
            }

            try
            {
                // Must run before the loop, because AddProjectProfile, called through
                // UploadProjectFile, writes into the profiles this sets up.
                InitUploadProjectProfile();

                ProjectConfig projectConfig = null;
                GroupConfig currentGroupConfig = null;
                // The current* values start at -1, so the first summary triggers every level
                // registration, a project load and an alarm upload.
                bool isFirstHist = false;
                int currentProjectId = -1;
                int currentServerId = -1;
                int currentDriverId = -1;
                int currentGroupId = -1;
                int histFileCount = 0;

                // Consecutive summaries of the same server, driver and group reuse the open list
                // file and id profile. An entry for a different group closes and reopens them.
                for (int i = 0; i < uploadHistSummaries.Count; i++)
                {
                    if (HasCanceled != null && HasCanceled())
                    {
                        break;
                    }

                    HistoricalSummary summary = (HistoricalSummary)uploadHistSummaries[i];
                    string msg = string.Format(HistMessageUtil.GetResString("HISTMNG_CLOUD_UPLOAD_HISTDATA_MSG"),
                                               summary.driverId,
                                               summary.groupId,
                                               summary.historicalId,
                                               summary.historicalSubId);
                    OnProgressChanged(1, msg);

                    //　CSイベントヒストリーを登録用リストファイルに書き込む
                    if (!isFirstHist)
                    {
                        // The project-level registration is written only once, from the first
                        // summary, even if later summaries name other projects.
                        MakeUploadLstFile(CloudDefine.EnumTargetLevel.Project, summary);
                        isFirstHist = true;
                    }
                    if (currentServerId != summary.serverId)
                    {
                        MakeUploadLstFile(CloudDefine.EnumTargetLevel.Server, summary);
                    }
                    if (currentServerId != summary.serverId || currentDriverId != summary.driverId)
                    {
                        MakeUploadLstFile(CloudDefine.EnumTargetLevel.Driver, summary);
                    }
                    // The group-level call must come before OpenHisttoryListFile and
                    // UploadHistoricalFile, because it sets DstGroupDir, which those paths depend
                    // on.
                    if (currentServerId != summary.serverId || currentDriverId != summary.driverId || currentGroupId != summary.groupId)
                    {
                        MakeUploadLstFile(CloudDefine.EnumTargetLevel.Group, summary);
                        histFileCount = 0;
                    }

                    // The project is reloaded only when confFileId differs from the last
                    // successfully processed one. If loading fails, currentGroupConfig stays null
                    // and the camera step is skipped.
                    if (currentProjectId != summary.confFileId)
                    {
                        currentGroupConfig = null;
                        if (prjManager.LoadProject(summary.confFileId))
                        {
                            projectConfig = prjManager.GetProjectConfig();
                            ServerConfig serverConfig = projectConfig.GetServerById(summary.serverId);
                            DriverConfig driverConfig = serverConfig.GetDriverById(summary.driverId);
                            currentGroupConfig = driverConfig.GetGroupById(summary.groupId);
                        }
                    }

                    // Any exception marks only this entry NG and skips to the next one. The
                    // current* ids are then not updated, so the next entry repeats the level
                    // registrations, the alarm check and the project upload.
                    try
                    {
                        //　履歴一覧ファイルをキャッシュに取得して、展開
                        OpenHisttoryListFile(summary);

                        //　HitIDをキャッシュに取得
                        OpenHisttoryIdProfile();

                        //　CSイベントヒストリーファイルを履歴保存先にアップロードする
                        UploadHistoricalFile(summary);

                        // カメラ設定情報が未作成なら作成
                        if (currentGroupConfig != null)
                        {
                            currentGroupConfig.CameraSettingExists();
                        }

                        // CSイベントヒストリー一覧ファイル作成
                        WriteHistoryList(summary, currentHistoryListStream);

                        // CSイベントヒストリー一連番号ファイル作成
                        WriteHistoryTotalID(summary, currentHistIdProfile);

                        histFileCount++;
                        // Uses the list position, not histFileCount. For example, at i = 4, 9, 14
                        // the held list file is uploaded and its lease released, then the loop
                        // pauses for one second.
                        if ((i+1) % UploadFileNum==0)
                        {
                            CloseUploadHistoryListFile();
                            Thread.Sleep(1000);
                        }
                        uploadResult[i] = HistoryAccessor.RESULT_ENUM.OK;
                    }
                    catch (Exception ex)
                    {
                        uploadResult[i] = HistoryAccessor.RESULT_ENUM.NG;
                        LogWriter.Error(ex.Message + "\n" + ex.StackTrace);
                        continue;
                    }

                    // アラーム情報を格納 シリーズ、接続先が変わっている場合にのみ
                    if (currentServerId != summary.serverId || currentDriverId != summary.driverId)
                    {
                        bool isUploadAlarm = UploadAlarmFiles(summary);
                        if (!isUploadAlarm && uploadResult[i] == HistoryAccessor.RESULT_ENUM.OK)
                        {
                            uploadResult[i] = HistoryAccessor.RESULT_ENUM.NG_SAVE_ALARM;
                        }
                    }

                    currentServerId = summary.serverId;
                    currentDriverId = summary.driverId;
                    currentGroupId = summary.groupId;

                    // Runs after the entry's history was uploaded successfully. UploadProjectFile
                    // logs its own failures and does not change the entry's result.
                    if (currentProjectId != summary.confFileId)
                    {
                        UploadProjectFile(summary);
                        currentProjectId = summary.confFileId;
                    }
                }

                // すべてのファイルをアップロードしたら、プロジェクト情報をアップロードする。
                try
                {
                    // The nested finally blocks write back the list file and the id profile even
                    // if writing the project profile throws. Any exception still reaches the outer
                    // catch.
                    CloseUploadProjectProfile();
                }
                finally
                {
                    try
                    {
                        // 履歴一覧ファイルを更新が無くても（削除ファイルをアップロードを切り上げてきた場合）アップロード
                        CloseUploadHistoryListFile();
                    }
                    finally
                    {
                        // ID一覧ファイルを更新が無くても（削除ファイルをアップロードを切り上げてきた場合）アップロード
                        CloseUploadHistIdProfile();
                    }
                }

            }
            catch (Exception ex)
            {
                LogWriter.Error(ex.Message + "\n" + ex.StackTrace);
                if (uploadResult.Length > 0)
                {
                    uploadResult[0] = HistoryAccessor.RESULT_ENUM.NG;
                }
            }

            return uploadResult;
        }

        /// <summary>
        /// Returns saveFilePath unchanged when the file exists locally. Otherwise it removes every
        /// Y&lt;4 digits&gt;\M&lt;2 digits&gt;\D&lt;2 digits&gt;\ folder run from the path. The
        /// result is not checked for existence here.
        /// </summary>
        private static string TargetHistoricalFilePath(HistoricalSummary summary)
        {
            string histFilePath = summary.saveFilePath;
            // 履歴管理機能で作成したものの場合、ルートに無い場合は日付付フォルダにあるので移動する。
            if (!File.Exists(histFilePath))
            {
                Regex r = new Regex(@"Y[0-9]{4}\\M[0-9]{2}\\D[0-9]{2}\\");
                if (r.IsMatch(histFilePath))
                {
                    histFilePath = r.Replace(histFilePath, "");
                }
            }

            return histFilePath;
        }

        /// <summary>
        /// Writes one key per level, a six-digit zero-padded id mapped to a display name, into the
        /// list file of the parent level. For example, serverId 42 becomes key 000042 in
        /// SERVER_INFO of the project's server list. Ids of levels below the target are passed as
        /// -1.
        /// </summary>
        public void MakeUploadLstFile(CloudDefine.EnumTargetLevel type, HistoricalSummary primarySummary)
        {
            string projectId = string.Format("{0:000000}", primarySummary.projectId);
            string serverId = string.Format("{0:000000}", primarySummary.serverId);
            string driverId = string.Format("{0:000000}", primarySummary.driverId);

            switch (type)
            {
                case CloudDefine.EnumTargetLevel.Project:

                    string projectFilePath = CloudDefine.GetHistLstFilePath(type, dstDataDir, -1, -1, -1);
                    CloudProfileUtil.UpdateProfileString(storageAdapter, projectFilePath, "PROJECT_INFO", projectId, primarySummary.projectName);
                    break;
                case CloudDefine.EnumTargetLevel.Server:
                    string serverFilePath = CloudDefine.GetHistLstFilePath(type, dstDataDir, primarySummary.projectId, -1, -1);
                    CloudProfileUtil.UpdateProfileString(storageAdapter, serverFilePath, "SERVER_INFO", serverId, primarySummary.serverName);
                    break;
                case CloudDefine.EnumTargetLevel.Driver:
                    string driverFilePath = CloudDefine.GetHistLstFilePath(type, dstDataDir, primarySummary.projectId, primarySummary.serverId, -1);
                    CloudProfileUtil.UpdateProfileString(storageAdapter, driverFilePath, "DRIVER_INFO", driverId, primarySummary.driverName);
                    break;
                case CloudDefine.EnumTargetLevel.Group:
                    string groupId = string.Format("{0:000000}", primarySummary.groupId);
                    string groupFilePath = CloudDefine.GetHistLstFilePath(type, dstDataDir, primarySummary.projectId, primarySummary.serverId, primarySummary.driverId);
                    CloudProfileUtil.UpdateProfileString(storageAdapter, groupFilePath, "GROUP_INFO", groupId, primarySummary.groupName);
                    // Only the group level sets DstGroupDir, so a group-level call must precede
                    // any per-group file work.
                    this.DstGroupDir = CloudDefine.GetHistDataPath(dstDataDir, primarySummary.projectId, primarySummary.serverId, primarySummary.driverId, primarySummary.groupId);
                    break;
            }
        }

        //2013.07.08 データベース設定変更時の登録用
        public void MakeUploadLstFile(CloudDefine.EnumTargetLevel type, GroupConfig groupConfig)
        {
            ServerConfig serverConfig = groupConfig.ParentDriverConfig.ParentServerConfig;
            DriverConfig driverConfig = groupConfig.ParentDriverConfig;
            int projectId = serverConfig.ParentProjectConfig.ProjectId;
            string projectIdStr = string.Format("{0:000000}", projectId);
            string serverIdStr = string.Format("{0:000000}", serverConfig.ServerId);
            string driverIdStr = string.Format("{0:000000}", driverConfig.DriverId);

            switch (type)
            {
                case CloudDefine.EnumTargetLevel.Project:
                    string projectFilePath = CloudDefine.GetHistLstFilePath(type, dstDataDir, -1, -1, -1);
                    CloudProfileUtil.UpdateProfileString(storageAdapter, projectFilePath, "PROJECT_INFO", projectIdStr, serverConfig.ParentProjectConfig.ProjectName);
                    break;
                case CloudDefine.EnumTargetLevel.Server:
                    string serverFilePath = CloudDefine.GetHistLstFilePath(type, dstDataDir, projectId, -1, -1);
                    CloudProfileUtil.UpdateProfileString(storageAdapter, serverFilePath, "SERVER_INFO", serverIdStr, serverConfig.ToString());
                    break;
                case CloudDefine.EnumTargetLevel.Driver:
                    string driverFilePath = CloudDefine.GetHistLstFilePath(type, dstDataDir, projectId, serverConfig.ServerId, -1);
                    CloudProfileUtil.UpdateProfileString(storageAdapter, driverFilePath, "DRIVER_INFO", driverIdStr, driverConfig.ToString());
                    break;
                case CloudDefine.EnumTargetLevel.Group:
                    string groupId = string.Format("{0:000000}", groupConfig.GroupID);
                    string groupFilePath = CloudDefine.GetHistLstFilePath(type, dstDataDir, projectId, serverConfig.ServerId, driverConfig.DriverId);
                    CloudProfileUtil.UpdateProfileString(storageAdapter, groupFilePath, "GROUP_INFO", groupId, groupConfig.GroupName);
                    this.DstGroupDir = CloudDefine.GetHistDataPath(dstDataDir, projectId, serverConfig.ServerId, driverConfig.DriverId, groupConfig.GroupID);
                    break;
            }
        }

        /**
         * 保存日付のディレクトリパスを生成する
         */
        private string MakeDateDirectory(HistoricalSummary summary)
        {
            // 日付からディレクトリを作成
            DateTime saveTime = summary.saveBeginTimeGMT;
            // Uses the GMT begin time with zero padding. For example, year 7, month 3, day 9 gives
            // /Y0007/M03/D09/, which is appended to DstGroupDir.
            string hiztoryDirName = string.Format("/Y{0:0000}/M{1:00}/D{2:00}/", saveTime.Year, saveTime.Month, saveTime.Day);

            // パスを生成
            string uploadPath = this.DstGroupDir + hiztoryDirName;
            return uploadPath;
        }

        /**
         * プロジェクト設定ファイルを登録。
         */
        private void UploadProjectFile(HistoricalSummary summary)
        {
            try
            {
                string confMngFileName = string.Empty;
                string srcConfMngFilePath = string.Empty;

                // ConfMngにアップロード
                UploadProjectFileToConfMng(summary.confFileId, out confMngFileName, out srcConfMngFilePath);

                // Confにアップロード
                UploadProjectFileToConf(summary.confFileId, confMngFileName, srcConfMngFilePath);

                // プロジェクトIniにデータを追加
                AddProjectProfile(summary.confFileId);
            }
            catch (System.Exception)
            {
                string logMsg = string.Format(HistMessageUtil.GetResString("HISTMNG_CLOUD_UPLOAD_PROJECT_FAILED"), summary.confFileId);
                LogWriter.Error(logMsg);
            }
        }

        /// <summary>
        /// Returns the file name after the last backslash of the managed project path, and the
        /// local path that was actually used as the upload source.
        /// </summary>
        public void UploadProjectFileToConfMng(int confFileId, out string confMngFileName, out string srcConfMngFilePath)
        {
            srcConfMngFilePath = prjManager.GetProjectFile(confFileId);

            int index = srcConfMngFilePath.LastIndexOf("\\");
            confMngFileName = srcConfMngFilePath.Substring(index + 1);
            string dstConfMngFile = string.Format("{0}/{1}", dstConfMngDir, confMngFileName);

            // プロジェクトファイルのパスを再生成
            string historyservername = Define.TARGET_SERVER_HOST;

            // The host comparison ignores case, so any spelling of localhost is replaced by this
            // machine's name in the share path.
            if (string.Compare(historyservername, "localhost", true) == 0)
            {
                historyservername = System.Environment.MachineName;
            }
            // The whole value returned by GetProjectFile, not just its file name, is appended
            // after the share's Conf\ConfMng folder.
            srcConfMngFilePath = "\\\\" + historyservername + "\\" + Define.PRODUCT_NAME + "\\Conf\\ConfMng\\" + srcConfMngFilePath;

            if (!File.Exists(srcConfMngFilePath))
            {
                // When the share path does not exist, the file is looked for under the
                // TALSARO_DATA_HOME variable, and doubled backslashes are collapsed.
                srcConfMngFilePath = Path.Combine(System.Environment.GetEnvironmentVariable("TALSARO_DATA_HOME"), "Conf", "ConfMng", confMngFileName);
                srcConfMngFilePath = srcConfMngFilePath.Replace("\\\\", "\\");
            }

            // A ConfMng copy already in the cloud is never overwritten.
            if (!this.storageAdapter.ExistsPath(dstConfMngFile))
            {
                this.storageAdapter.UploadFile(srcConfMngFilePath, dstConfMngFile, "");
            }
        }

        /// <summary>
        /// Drops the last 20 characters of the ConfMng file name and appends .mpj; a 30-character
        /// name keeps its first 10 characters. The target is the parent of the ConfMng folder, cut
        /// at the last '/', and the upload happens every time, even if the file exists.
        /// </summary>
        public void UploadProjectFileToConf(int confFileId, string confMngFileName, string srcConfMngFilePath)
        {
            string confFileName = confMngFileName.Substring(0, confMngFileName.Length - 20) + ".mpj"; // 20文字はタイムスタンプ文字列（_yyyyMMddHHmmss）
            string dstConfDir = this.dstConfMngDir.Substring(0, this.dstConfMngDir.LastIndexOf('/'));
            string dstConfFile = dstConfDir + "/" + confFileName;
            this.storageAdapter.UploadFile(srcConfMngFilePath, dstConfFile, "");
        }

        /**
         *　CSイベントヒストリー一覧ファイルを展開
         */
        public void OpenHisttoryListFile(HistoricalSummary summary)
        {
            // ファイル名生成
            string uploadPath = string.Format("{0}/TalsaroHistory{1:0000}.lst", this.DstGroupDir, summary.histIndex/10000);
            // 別の履歴一覧ファイルならクローズ
            if (!currentHistoryListPath.Equals(uploadPath))
            {
                CloseUploadHistoryListFile();
            }

            if (currentHistoryListStream == null)
            {
                currentHistoryListPath = uploadPath;
                // An existing file is leased and read into memory. If no lease is obtained, the
                // path is cleared and an exception is thrown, which Execute records as NG for that
                // entry.
                if (this.storageAdapter.ExistsPath(currentHistoryListPath))
                {
                    //　削除機能がデータ量を減らしていく事を考慮すると、履歴一覧ファイルのサイズがまちまちになる
                    //　そのため、履歴一覧ファイルは開いてからキャッシュにコピーし、編集後上書きする事にする 
                    historyListFileLeaseId = this.storageAdapter.AcquireLease(currentHistoryListPath, CloudDefine.LEASE_INTERVAL_LONG, 6, false);
                    if (!string.IsNullOrEmpty(historyListFileLeaseId))
                    {
                        ReadHistoryListFile(currentHistoryListPath ,out currentHistoryListStream);
                    }
                    else
                    {
                        currentHistoryListPath =  string.Empty;
                        throw new ApplicationException("Acquire lease failed. path:" + uploadPath);
                    }
                }
                else
                {
                    // A missing file is started from the template without a lease; it is created
                    // in the cloud when it is written back.
                    currentHistoryListStream = MakeDefaultHistoryListFile();
                }
            }
        }

        /// <summary>
        /// Writes back the held list file and clears the cache; does nothing when none is open. If
        /// no row holds live history and a lease is held, the cloud file is deleted instead of
        /// uploaded. A new file with no leases and no live rows is discarded.
        /// </summary>
        private void CloseUploadHistoryListFile()
        {
            if (currentHistoryListStream != null)
            {
                bool isDelete = false;
                try
                {
                    if (IsAllDeleteHistoryListFile(currentHistoryListStream))
                    {
                        if (!string.IsNullOrEmpty(historyListFileLeaseId))
                        {
                            if (this.storageAdapter.DeleteFile(currentHistoryListPath, historyListFileLeaseId))
                            {
                                LogWriter.Log("Delete list File:" + currentHistoryListPath);
                                isDelete = true;
                            }
                            else
                            {
                                LogWriter.Log("Delete list File Failed. Path:" + currentHistoryListPath);
                            }
                        }
                    }
                    else
                    {
                        currentHistoryListStream.Flush();
                        this.storageAdapter.UploadStream(currentHistoryListStream, currentHistoryListPath, historyListFileLeaseId);
                    }
                }
                finally
                {
                    // A deleted file's lease is not released. In every other case the lease,
                    // stream and fields are reset, even if the upload throws.
                    if(!isDelete && !string.IsNullOrEmpty(historyListFileLeaseId))
                    {
                        this.storageAdapter.ReleaseLease(currentHistoryListPath, historyListFileLeaseId);
                    }
                    historyListFileLeaseId = string.Empty;
                    currentHistoryListStream.Dispose();
                    currentHistoryListStream = null;
                }
            }
        }

        /// <summary>
        /// True when every line read starts with '[' or '#'. Template placeholders and rows marked
        /// by WriteDeleteMarkHistoryList begin with '#', so a file with only those counts as empty.
        /// The reader is left undisposed; disposing it would also close the stream, which the
        /// caller still uploads.
        /// </summary>
        private bool IsAllDeleteHistoryListFile(Stream stream)
        {
            bool ret = false;
            if (stream != null)
            {
                stream.Seek(0, SeekOrigin.Begin);
                StreamReader reader = new StreamReader(stream);
                string strLine = "";
                while ((strLine = reader.ReadLine()) != null)
                {
                    // セクションでもコメント行でもなければ、履歴の記述行があるので打ち切る
                    if (strLine[0] != '[' && strLine[0] != '#')
                    {
                        break;
                    }
                }

                // 履歴情報が記述された行が無かった場合はファイル自体削除しても良い
                if(strLine == null)
                {
                    ret=true;
                }
            }
            return ret;
        }

        /// <summary>
        /// Single-entry form of the cached path in Execute. It opens, writes one row, uploads and
        /// releases within one call, and leaves the cache fields untouched. DstGroupDir must
        /// already be set.
        /// </summary>
        public void UploadHistoryList(HistoricalSummary summary)
        {
            // ファイル名生成
            string uploadPath = string.Format("{0}/TalsaroHistory{1:0000}.lst", this.DstGroupDir, summary.histIndex / 10000);
            Stream stream = null;
            string leaseId = string.Empty;
            try
            {
                if (this.storageAdapter.ExistsPath(uploadPath))
                {
                    //　削除機能がデータ量を減らしていく事を考慮すると、履歴一覧ファイルのサイズがまちまちになる
                    //　そのため、履歴一覧ファイルは開いてからキャッシュにコピーし、編集後上書きする事にする 
                    leaseId=this.storageAdapter.AcquireLease(uploadPath, CloudDefine.LEASE_INTERVAL_LONG, 6, false);
                    if (!string.IsNullOrEmpty(leaseId))
                    {
                        ReadHistoryListFile(uploadPath, out stream);
                    }
                }
                else
                {
                    stream = MakeDefaultHistoryListFile();
                }

                // 履歴情報を記録 
                WriteHistoryList(summary, stream);

                // 履歴情報をアップロード 
                this.storageAdapter.UploadStream(stream, uploadPath, leaseId);
    
            }
            finally
            {
                if (!string.IsNullOrEmpty(leaseId))
                {
                    this.storageAdapter.ReleaseLease(uploadPath, leaseId);
                }
                if (stream != null)
                {
                    stream.Dispose();
                }

            }
        }

        /**
         * CSイベントヒストリー一覧ファイルをStreamに読み込む
         */
        private void ReadHistoryListFile(string lstPath, out Stream historyListStream)
        {
            // Reads the whole blob into an array sized from input.Length, looping because Read may
            // return fewer bytes than requested. A MemoryStream over an existing array cannot
            // grow, so later writes must stay within the file's length.
            byte[] histLstFileData = null;
            using (Stream input = this.storageAdapter.GetBlobStream(lstPath))
            {
                histLstFileData = new byte[input.Length];
                int offset = 0;
                int readLen;
                while (offset < histLstFileData.Length && (readLen = input.Read(histLstFileData, offset, histLstFileData.Length - offset)) > 0)
                {
                    offset += readLen;
                }
                historyListStream = new MemoryStream(histLstFileData);
            }
        }

        /**
         * HistoricalSummaryのファイル情報を履歴一覧に書き込む
         */
        public void WriteHistoryList(HistoricalSummary summary, Stream historyListStream)
        {
            // セクションを除いた値の長さ
            string line = string.Format(" {0:0000000000}.{1:000000}={2:000000000000},{3:000000000000},{4},{5},{6:000000}   ",
                            summary.historicalId,
                            summary.historicalSubId,
                            summary.primaryLotNumber,
                            summary.primaryLotType,
                            DateUtil.MakeTimeString(summary.saveBeginTimeGMT),
                            DateUtil.MakeTimeString(summary.saveEndTimeGMT),
                            summary.confFileId);

            // セクションの長さ + 改行分 + 1行
            int index = ("[HISTORY_INFO]".Length + 2) + ((line.Length + 2) * (summary.histIndex % 10000));

            // 対象ヘッドを頭に持ってきて置き換え
            historyListStream.Seek(index, SeekOrigin.Begin);
            // Bytes are counted with Encoding.Default. The row holds only digits, punctuation and
            // spaces, so its byte count equals its character count.
            historyListStream.Write((Encoding.Default).GetBytes(line), 0, (Encoding.Default).GetByteCount(line));
        }

        private void OpenHisttoryIdProfile()
        {
            // One id profile exists per group folder, which ties it to DstGroupDir in the same way
            // as the list file.
            string idFileName = this.DstGroupDir + "/HistoryId.ini";

            // ファイルを跨がないかチェック
            if (!currentHistIdProfilePath.Equals(idFileName))
            {
                CloseUploadHistIdProfile();
            }

            // ファイルが開かれていなければ開く
            if (currentHistIdProfile == null)
            {
                currentHistIdProfilePath = idFileName;
                if (this.storageAdapter.ExistsPath(idFileName))
                {
                    // The id profile is read even when the returned lease id is empty.
                    // WriteHistoryTotalID later indexes HISTORY_TOTAL_ID/ID directly, so a loaded
                    // file must contain that key.
                    histIdProfileLeaseId = this.storageAdapter.AcquireLease(idFileName, CloudDefine.LEASE_INTERVAL_LONG, 3, true);
                    using (Stream idFileDataStrm = this.storageAdapter.GetBlobStream(idFileName))
                    {
                        currentHistIdProfile = CloudProfileUtil.GetAllProfileData(idFileDataStrm);
                    }
                }
                else
                {
                    currentHistIdProfile = MakeDefaultHistIdProfile();
                }
            }
        }

        /// <summary>
        /// Writes the whole in-memory profile back with the held lease, possibly empty for a new
        /// file. It then releases the lease and clears the cache even if the write throws.
        /// </summary>
        private void CloseUploadHistIdProfile()
        {
            if (currentHistIdProfile != null)
            {
                try
                {
                    CloudProfileUtil.UpdateProfileFile(this.storageAdapter, currentHistIdProfilePath, currentHistIdProfile, histIdProfileLeaseId);
                }
                finally
                {
                    if (!string.IsNullOrEmpty(histIdProfileLeaseId))
                    {
                        this.storageAdapter.ReleaseLease(currentHistIdProfilePath, histIdProfileLeaseId);
                    }
                    histIdProfileLeaseId = string.Empty;
                    currentHistIdProfile = null;
                }
            }
        }

        /// <summary>
        /// Standalone version of the id update. A missing section or key in the cloud file is
        /// replaced by the default, and the file is written only when the stored ID rises.
        /// </summary>
        public void UploadHistIdProfile(HistoricalSummary summary)
        {
            string ID_FILE_Name= this.DstGroupDir + "/HistoryId.ini";
            string idLeaseId = string.Empty;
            Dictionary<string, Dictionary<string, string>>  idFileData = null;
            try
            {
                if (this.storageAdapter.ExistsPath(ID_FILE_Name))
                {
                    idLeaseId = this.storageAdapter.AcquireLease(ID_FILE_Name, CloudDefine.LEASE_INTERVAL_LONG, 3, false);
                    using (Stream idFileDataStrm = this.storageAdapter.GetBlobStream(ID_FILE_Name))
                    {
                        idFileData = CloudProfileUtil.GetAllProfileData(idFileDataStrm);
                    }
                    if (!idFileData.ContainsKey("HISTORY_TOTAL_ID") || !idFileData["HISTORY_TOTAL_ID"].ContainsKey("ID"))
                    {
                        idFileData = MakeDefaultHistIdProfile();
                    }
                }
                else
                {
                    idFileData = MakeDefaultHistIdProfile();
                }

                // CSイベントヒストリー一連番号ファイル作成
                if ((int.Parse(idFileData["HISTORY_TOTAL_ID"]["ID"]) <= summary.histIndex))
                {
                    string newId = (summary.histIndex +1).ToString();

                    // HISTORY_TOTAL_ID
                    idFileData["HISTORY_TOTAL_ID"]["ID"] = newId;
 
                    // Profileをアップロード 
                    CloudProfileUtil.UpdateProfileFile(this.storageAdapter, ID_FILE_Name, idFileData, idLeaseId);
                }


            }
            finally
            {
                if (!string.IsNullOrEmpty(idLeaseId))
                {
                    this.storageAdapter.ReleaseLease(ID_FILE_Name, idLeaseId);
                }
            }
        }

        /// <summary>
        /// Same rule as UploadHistIdProfile, applied to the held profile. With the default -1,
        /// histIndex 0 sets ID to 1.
        /// </summary>
        private void WriteHistoryTotalID(HistoricalSummary summary, Dictionary<string, Dictionary<string, string>>  historyIdProfile)
        {
            // 履歴通し番号を更新
            if ((int.Parse(historyIdProfile["HISTORY_TOTAL_ID"]["ID"]) <= summary.histIndex))
            {
                string newId = (summary.histIndex+1).ToString();

                // HISTORY_TOTAL_ID
                historyIdProfile["HISTORY_TOTAL_ID"]["ID"] = newId;
            }
   
        }


        /**
         * CSイベントヒストリー一覧ファイルのデフォルトをつくる。
         */
        private Stream MakeDefaultHistoryListFile()
        {
            Stream stream;
            stream = new MemoryStream();
            StringBuilder str = new StringBuilder();
            // 行は固定長 (改行 CRLF 込み 104 バイト): WriteHistoryList が位置を計算して書き込む
            str.Append("[HISTORY_INFO]").Append("\r\n");
            for (int i = 0; i < 10000; i++)
            {
                // Each placeholder row starts with '#', so an untouched row reads as a comment to
                // IsAllDeleteHistoryListFile.
                str.Append(string.Format("{0}={1},{1},{2},{2},{3}", "#----------.------", "------------", "----/--/-- --:--:--.---", "------   ")).Append("\r\n");
            }

            // The template is Shift-JIS encoded while rows are written with Encoding.Default. The
            // placeholder text is ASCII, so its byte offsets match the character counts.
            Byte[] data = Encoding.GetEncoding("Shift-JIS").GetBytes(str.ToString());
            stream.Write(data, 0, data.Length);
            return stream;
        }

        /**
         * HisttoryIDファイルのデフォルト
         */
        private Dictionary<string, Dictionary<string, string>> MakeDefaultHistIdProfile()
        {
            Dictionary<string, Dictionary<string, string>> newProfile = new Dictionary<string, Dictionary<string, string>>();
            newProfile["HISTORY_TOTAL_ID"] = new Dictionary<string, string>();
            // -1 lets the first WriteHistoryTotalID comparison succeed for any non-negative index.
            newProfile["HISTORY_TOTAL_ID"]["ID"] = "-1";
            return newProfile;
        }

        private void OnProgressChanged(int i, string caption)
        {
            if (Progress != null)
            {
                ProgressCaptionEventArg e = new ProgressCaptionEventArg();
                e.Min = 0;
                e.Max = this.uploadHistSummaries.Count;
                e.incValue = i;
                e.Caption = caption;

                Progress(this, e);
            }
        }

        /// <summary>
        /// Reads the local CurrentProject.ini through GetPrivateProfileString. The current id must
        /// parse as an integer, or the exception ends Execute before any upload. PROJECT_HISTORY
        /// keys 0 through that id are copied, with empty strings for missing keys.
        /// </summary>
        public void InitUploadProjectProfile()
        {
            // アップロード前のプロジェクトファイルから、アップロードに必要なデータをPROJECT_HISTORYを読むためだけに使う。...
            orgProjectProfile = new Dictionary<string, Dictionary<string, string>>();
            string orgProjectFilePath = Path.Combine(System.Environment.GetEnvironmentVariable("TALSARO_DATA_HOME"), "Conf", "ConfMng", "CurrentProject.ini");
            
            // One buffer is reused for every read; each call overwrites its contents.
            StringBuilder returnedString = new StringBuilder(256);

            // Id
            orgProjectProfile["CURRNET_PROJECT"] = new Dictionary<string, string>();
            Win32.GetPrivateProfileString("CURRNET_PROJECT", "id", "", returnedString, 10, orgProjectFilePath);
            int currnetId = int.Parse(returnedString.ToString());

            // 履歴のプロジェクト通し番号
            orgProjectProfile["PROJECT_INFO"] = new Dictionary<string, string>();
            Win32.GetPrivateProfileString("PROJECT_INFO", "sequential_id", "", returnedString, 10, orgProjectFilePath);
            orgProjectProfile["PROJECT_INFO"]["sequential_id"] = returnedString.ToString();

            orgProjectProfile["PROJECT_HISTORY"] = new Dictionary<string, string>();
            for (int i = 0; i <= currnetId; i++)
            {
                Win32.GetPrivateProfileString("PROJECT_HISTORY",  i.ToString(), "", returnedString, 256, orgProjectFilePath);
                orgProjectProfile["PROJECT_HISTORY"][i.ToString()] = returnedString.ToString();
            }

            //　ProjectのProfileは読まず、存在したらロードして編集し、存在しない場合のみ移行元のファイルを基に新規作成する
            if (this.storageAdapter.ExistsPath(dstConfMngDir + "/CurrentProject.ini"))
            {
                using (Stream input = this.storageAdapter.GetBlobStream(dstConfMngDir + "/CurrentProject.ini"))
                {
                    projectProfile = CloudProfileUtil.GetAllProfileData(input);
                }
            }
            else
            {
                // Copies only the outer dictionary, so inner sections such as CURRNET_PROJECT are
                // shared with orgProjectProfile. PROJECT_HISTORY is replaced by an empty one, so
                // it lists only projects uploaded by this run.
                projectProfile = new Dictionary<string, Dictionary<string, string>>(orgProjectProfile);
                projectProfile["PROJECT_HISTORY"] = new Dictionary<string, string>();
            }
        }

        /// <summary>
        /// Puts the local file into the dated folder under the same file name. An existing cloud
        /// file is leased and overwritten with that lease, and the lease is released even if the
        /// upload fails.
        /// </summary>
        public void UploadHistoricalFile(HistoricalSummary summary)
        {
            string histFilePath = TargetHistoricalFilePath(summary);
            string uploadDateDir = MakeDateDirectory(summary);
            string uploadPath = uploadDateDir + Path.GetFileName(histFilePath);

            string histFileLeaseId = string.Empty;
            try    
            {
                if (this.storageAdapter.ExistsPath(uploadPath))
                {
                    histFileLeaseId = this.storageAdapter.AcquireLease(uploadPath, CloudDefine.LEASE_INTERVAL_LONG, 3, false);
                }
                using(FileStream input = new FileStream(histFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    this.storageAdapter.UploadStream(input, uploadPath, histFileLeaseId);
                }
            }
            finally
            {
                if (!string.IsNullOrEmpty(histFileLeaseId))
                {
                    this.storageAdapter.ReleaseLease(uploadPath, histFileLeaseId);
                }
            }

        }

        /// <summary>
        /// Moves CURRNET_PROJECT forward only when confFileId is greater than the id already
        /// recorded or no id is recorded. The PROJECT_HISTORY entry for confFileId is always copied
        /// from the local profile, which must contain it.
        /// </summary>
        public void AddProjectProfile(int confFileId)
        {

            string currentId = confFileId.ToString();
            bool isChange = true;
            if (projectProfile["CURRNET_PROJECT"].ContainsKey("id"))
            {
                int olapCurentId = int.Parse(projectProfile["CURRNET_PROJECT"]["id"]);
                if (olapCurentId >= confFileId)
                {
                    isChange = false;
                }
            }
            if (isChange)
            {
                //履歴情報を読出し
                int index = orgProjectProfile["PROJECT_HISTORY"][currentId].LastIndexOf("-");
                string prjName = orgProjectProfile["PROJECT_HISTORY"][currentId].Substring(0, index) + ".mpj";
                prjName = @"..\" + Path.GetFileName(prjName);
                projectProfile["CURRNET_PROJECT"]["filename"] = prjName;
                projectProfile["CURRNET_PROJECT"]["id"] = currentId;
            }
            projectProfile["PROJECT_HISTORY"][currentId] = orgProjectProfile["PROJECT_HISTORY"][currentId];        
        }

        /// <summary>
        /// Writes the profile without a lease and sets it to null, so InitUploadProjectProfile must
        /// run before AddProjectProfile is used again.
        /// </summary>
        public void CloseUploadProjectProfile()
        {
            string uploadProjectProfilePath = this.dstConfMngDir + "/CurrentProject.ini";
            CloudProfileUtil.UpdateProfileFile(this.storageAdapter, uploadProjectProfilePath, projectProfile,"");
            projectProfile = null;
        }

        /// <summary>
        /// Sets DstGroupDir directly from each summary's ids and registers nothing in the level
        /// list files. A failure is logged for that entry only, and the loop continues; there is no
        /// result array.
        /// </summary>
        public void DeleteExecute()
        {
            try
            {
                for (int i = 0; i < uploadHistSummaries.Count; i++)
                {

                    HistoricalSummary summary = (HistoricalSummary)uploadHistSummaries[i];
                    this.DstGroupDir = CloudDefine.GetHistDataPath(dstDataDir, summary.projectId, summary.serverId, summary.driverId, summary.groupId);

                    try
                    {
                        // 履歴一覧ファイルに削除する履歴の記号追加保存
                        OpenHisttoryListFile(summary);

                        // DeleteHistoricalFile logs and absorbs its own failures, so the row is
                        // marked deleted even when the cloud file remains.
                        DeleteHistoricalFile(summary);

                        // 削除マーク作成
                        WriteDeleteMarkHistoryList(summary, currentHistoryListStream);

                        if ((i + 1) % DeleteFileNum == 0)
                        {
                            // CSイベントヒストリー一覧ファイル作成
                            CloseUploadHistoryListFile();
                            Thread.Sleep(1000);
                        }
                    }
                    catch (Exception ex)
                    {
                        { LogWriter.Error(ex.Message + "\n" + ex.StackTrace); }
                    }
                }

                // The final write-back also deletes the list file if every row is now marked or
                // unused.
                CloseUploadHistoryListFile();

            }
            catch (Exception ex)
            {
                { LogWriter.Error(ex.Message + "\n" + ex.StackTrace); }
            }
       }

       /**　
        * 履歴一覧ファイルの該当行に削除マークを書き込む
        * 
        */
        private void WriteDeleteMarkHistoryList(HistoricalSummary summary, Stream historyListStream)
        {
            // セクションを除いた値の長さ
            string line = string.Format(" {0:0000000000}.{1:000000}={2:000000000000},{3:000000000000},{4},{5},{6:000000}   ",
                            summary.historicalId,
                            summary.historicalSubId,
                            summary.primaryLotNumber,
                            summary.primaryLotType,
                            DateUtil.MakeTimeString(summary.saveBeginTimeGMT),
                            DateUtil.MakeTimeString(summary.saveEndTimeGMT),
                            summary.confFileId);

            // セクションの長さ + 改行分 + 1行
            int index = ("[HISTORY_INFO]".Length + 2) + ((line.Length + 2) * (summary.histIndex % 10000));

            // 対象ヘッドを頭に持ってきて置き換え
            historyListStream.Seek(index, SeekOrigin.Begin);
            historyListStream.Write((Encoding.Default).GetBytes("#"), 0, (Encoding.Default).GetByteCount("#"));
        }

        /// <summary>
        /// Treats saveFilePath as a cloud path. It tries up to DeleteRetryNum times and sleeps
        /// DeleteRetryInterval after each failed try, including the last. Exceptions are logged and
        /// not rethrown.
        /// </summary>
        private void DeleteHistoricalFile(HistoricalSummary summary)
        {
            try
            {
                if (this.storageAdapter.ExistsPath(summary.saveFilePath))
                {
                    bool isDeleteOk = false;
                    for (int i = 0; i < DeleteRetryNum; i++)
                    {
                        isDeleteOk = this.storageAdapter.DeleteFile(summary.saveFilePath, "");
                        if (isDeleteOk)
                        {
                            break;
                        }
                        Thread.Sleep(DeleteRetryInterval);
                    }
                    if (!isDeleteOk)
                    {
                        LogWriter.Error("Delete file failed. path:" + summary.saveFilePath);
                    }
                    else
                    {
                        LogWriter.Log("Delete histfile: " + summary.saveFilePath);
                    }
                }
            }
            catch(System.Exception ex)
            {
                LogWriter.Error(ex.Message);
            }
        }

        /// <summary>
        /// Takes the local folder ending at the first path segment that contains "Driver#", then
        /// looks in its Alarm subfolder. For example, C:\H\Driver#1\G\x.bin gives
        /// C:\H\Driver#1\Alarm. A missing Alarm folder counts as success.
        /// </summary>
        public bool UploadAlarmFiles(HistoricalSummary summary)
        {
            bool isOk = false;
            string summaryPath = TargetHistoricalFilePath(summary);

            int vendorIndex = summaryPath.IndexOf("Driver#");
            int pos = summaryPath.IndexOf(Path.DirectorySeparatorChar, vendorIndex);
            string groupPath = summaryPath.Substring(0, pos);
            string alarmPath = Path.Combine(groupPath, "Alarm");
            if (!Directory.Exists(alarmPath))
            {
                return true;
            }

            try
            {
                string[] files = Directory.GetFiles(alarmPath, "*.bin");
                isOk = UploadAlarmFiles(new List<string>(files), summary.projectId, summary.serverId, summary.driverId);
            }
            catch
            {
                isOk = false;
            }

            return isOk;
        }

        /// <summary>
        /// Uploads into an Alarm folder beside the group-level list file. An empty list returns
        /// true with nothing uploaded.
        /// </summary>
        public bool UploadAlarmFiles(List<string> files, int projectId, int serverId, int driverId)
        {
            string lstPath = CloudDefine.GetHistLstFilePath(CloudDefine.EnumTargetLevel.Group, dstDataDir, projectId, serverId, driverId);
            this.DstAlarmDir = string.Format("{0}/Alarm", this.storageAdapter.GetDirectoryName(lstPath)); 

            string targetPath = string.Empty;
            try
            {
                if (files.Count == 0)
                {
                    return true;
                }
                // Adds TalsaroAlarm.lst and AlarmId.ini from the first file's folder to the
                // caller's list; these two are uploaded after the .bin files.
                files.Add(Path.Combine(Path.GetDirectoryName(files[0]), "TalsaroAlarm.lst"));
                files.Add(Path.Combine(Path.GetDirectoryName(files[0]), "AlarmId.ini"));

                foreach (string file in files)
                {
                    string dirPath = this.DstAlarmDir;
                    string dstFile = dirPath + CloudDefine.SegmentDelimiter + Path.GetFileName(file);
                    targetPath = file;
                    this.storageAdapter.UploadFile(file, dstFile, string.Empty);
                }
            }
            catch
            {
                // Stops at the first failed upload and logs that file's path. Files uploaded
                // before it stay in the cloud.
                LogWriter.Error("Cloud Regist Failed. path :" + targetPath);
                return false;
            }

            return true;
        }
    }
}
