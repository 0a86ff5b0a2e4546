/*
 * Copies a list of history records, with their videos, alarm files, project files and view setting
 * files, into a backup folder tree. Execute must run first and drives everything: it creates the
 * root folders, then handles each record in list order. For each record it copies the history
 * file, handles the video, updates the group's history list, and copies alarm and project files
 * when the project file ID or the server, driver or group changes. The open history list stream,
 * the video recorder, the project file cache and the current destination folders live in fields
 * that are shared across records. They are released or closed only after the loop ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Talsaro.App.Common;
using Talsaro.App.DGVideoClient;
using Talsaro.App.PrjManager;
using Talsaro.Utility.Log;
using Talsaro.App.Parser;

namespace Talsaro.App.HistManager
{
    /// <summary>
    /// One instance serves one Execute call; the per-run caches and open stream in its fields are
    /// not reset for a second call.
    /// </summary>
    public class HistoryBackup
    {
        /// <summary>
        /// 作業のキャンセル状態を取得する
        /// </summary>
        public HasCanceledDelegate HasCanceled;

        private string dstRootDir;        // バックアップ先フォルダのルートパス
        private string dstConfMngDir;         // バックアップ先 ConfMng フォルダパス
        /// <summary>
        /// Reassigned whenever the server, driver or group changes between records; later steps for
        /// the same record read it, so the group folder must be built before the date folder,
        /// history list or old-file cleanup runs.
        /// </summary>
        private string dstGroupDir;           // Group フォルダのパス
        private string dstViewSettingDir = string.Empty;         // ViewSetting フォルダのパス
        private string alarmDir = string.Empty;    // alarm フォルダのパス

        /// <summary>
        /// Each element is cast to HistoricalSummary; the result array has one slot per element, in
        /// the same order.
        /// </summary>
        private ArrayList backupHistSummaries   = null; // バックアップ履歴情報リスト
        private ProjectManager prjManager       = null; // プロジェクトマネージャ
        /// <summary>
        /// Keyed by project file ID, holding the file name and the backup path of the copy under
        /// ConfMng, so each project file is copied from its source at most once per run.
        /// </summary>
        private Dictionary<int, (string confMngFileName, string confFilePath)> dictCopyMpjFile = new Dictionary<int, (string, string)>();


        /// <summary>
        /// When true, the caller asked for video with each record; combined with the group's own
        /// video-save flag it decides between recording, copying or neither.
        /// </summary>
        private bool needsVideo = false;

        /// <summary>
        /// Created lazily by PrepareVideoRecorder and reused for every record until
        /// DestroyVideoRecorder disposes it.
        /// </summary>
        private DGVideoRecorder recorder    = null;
        private ArrayList viewSettingList = null;
        /// <summary>
        /// Stays open across records that write to the same list file, and is closed when the
        /// target file changes or when Execute ends.
        /// </summary>
        private FileStream backupCurrentHistoryListStream; // HistoryListファイルストリーム
        private string backupCurrentHistoryListFile = "";   // HistoryListファイルのパス
        /// <summary>
        /// -1 means the stored count has not been read from HistoryId.ini yet for the current list
        /// file.
        /// </summary>
        private int backupTotalHistoryId = -1;              // 保存されている履歴ID数

        /// <summary>
        /// DontCare leaves the backed-up project file untouched, InPC rewrites the group as saving
        /// video, and InNeca rewrites it as not saving video.
        /// </summary>
        private enum MpjAlteration
        {
            DontCare,
            InPC,
            InNeca,
        }

        /// <summary>
        /// Raised once per record before it is processed, with Min 0, Max the record count and
        /// CurrentValue the zero-based index, so the last value reported is count minus one.
        /// </summary>
        public event EventHandler<ProgressEventArg> Progress;

        public HistoryBackup(
            string dstRootDir,
            ArrayList backupHistSummaries,
            bool needsVideo,
            ArrayList backupViewSettingList)
        {
            this.dstRootDir = dstRootDir;
            this.backupHistSummaries = backupHistSummaries;
            this.needsVideo = needsVideo;
            this.viewSettingList = backupViewSettingList;
        }

        /// <summary>
        /// 指定した作業を実行する
        /// </summary>
        public HistoryAccessor.RESULT_ENUM[] Execute()
        {
            // Every slot starts as CANCEL, so records never reached after a cancel or an early
            // return keep that status.
            HistoryAccessor.RESULT_ENUM[] ret = new HistoryAccessor.RESULT_ENUM[backupHistSummaries.Count];
            for (int j = 0; j < backupHistSummaries.Count; j++)
            {
                ret[j] = HistoryAccessor.RESULT_ENUM.CANCEL;
            }
            try
            {
                // 出力先ルートディレクトリ構造を構築
                MakeDestinationDirectory();
            }
            catch (Exception e)
            {
                LogWriter.Error(e.Message + "\n" + e.StackTrace);
                // An empty input list makes MakeDestinationDirectory throw on index 0; the result
                // array then has length 0 and is returned as is, so this guard keeps the NG
                // assignment from overflowing.
                if (ret.Length > 0)
                {
                    ret[0] = HistoryAccessor.RESULT_ENUM.NG;
                }
                return ret;
            }

            // The -1 starting values force the first record to build its folders, load its project
            // and copy its alarm and project files, because real IDs never compare equal to them.
            int confFileCode = -1;      //< 設定ファイル:設定ファイルコード の保持用（READ ONLY）
            int serverCode = -1;        //< 設定ファイル:サーバーコード     の保持用（READ ONLY）
            int driverCode = -1;        //< 設定ファイル:ドライバーコード   の保持用（READ ONLY）
            int groupCode = -1;         //< 設定ファイル:グループコード     の保持用（READ ONLY）
            prjManager = new ProjectManager();
            ProjectConfig projConf = null;
            GroupConfig grpConf = null;
            MpjAlteration mpjAlteration = MpjAlteration.DontCare;
            for (int i = 0; i < backupHistSummaries.Count; i++)
            {
                // Progress is reported before the cancel check, so a cancelled record still
                // produces one progress event.
                OnProgressChanged(i);

                // バックアップ作業のキャンセル判定
                if (HasCanceled != null && HasCanceled())
                {
                    // Breaking still falls through to the cleanup after the loop, so the recorder
                    // is disposed and the list file closed.
                    break;
                }

                HistoricalSummary srcSummary = (HistoricalSummary)backupHistSummaries[i];
                string srcHistoricalFilePath = string.Empty;
                string backupDateDir = string.Empty;
                string dstHistoricalFilePath = string.Empty;

                try
                {
                    // 出力先ルートディレクトリ構造を構築
                    if (serverCode != srcSummary.serverId || driverCode != srcSummary.driverId || groupCode != srcSummary.groupId)
                    {
                        // The project, server, driver and group names are recorded in the .lst
                        // files only when one of those three IDs changes, so records must be
                        // grouped by group to avoid rebuilding the folder tree.
                        dstGroupDir = MakeBackupDirectoryFromProjectToGroup(Path.Combine(dstRootDir, "TalsaroData"), srcSummary);

                        // alarmフォルダの作成
                        alarmDir = Path.Combine(Path.GetDirectoryName(dstGroupDir), "Alarm");
                        // The Alarm folder sits beside the Group folder inside the Driver folder,
                        // for example Driver#000003\Alarm next to Driver#000003\Group#000001.
                        Directory.CreateDirectory(alarmDir);
                    }

                    // 保存ファイルパスが存在しない場合は補正を試みる
                    srcHistoricalFilePath = TargetHistoricalFilePath(srcSummary);

                    // バックアップ出力先ルートディレクトリ構造を構築
                    backupDateDir = MakeDateDirectory(srcSummary);
                    // The backed-up file keeps its original name but lands in a date folder under
                    // the group, even when the source had no date folder.
                    dstHistoricalFilePath = Path.Combine(backupDateDir, Path.GetFileName(srcHistoricalFilePath));

                    // 出力先で有効となるパスに、コピー元パスを加工。
                    // DGViewer用コンフィグファイルと、そのリンクmpjを保存対象にするために、
                    // コンフィグファイルコードが変化したタイミングで、
                    // プロジェクトコンフィグを読み込む
                    if (confFileCode != srcSummary.confFileId ||
                        serverCode != srcSummary.serverId ||
                        driverCode != srcSummary.driverId ||
                        groupCode != srcSummary.groupId)
                    {
                        // Clearing grpConf first means a failed LoadProject leaves it null, which
                        // skips all video handling for this record; projConf keeps its previous
                        // value.
                        grpConf = null;
                        mpjAlteration = MpjAlteration.DontCare;
                        // The project is reloaded only when the project file ID or the location
                        // changes, because consecutive records in the same group normally share
                        // one configuration.
                        if (prjManager.LoadProject(srcSummary.confFileId))
                        {
                            projConf = prjManager.GetProjectConfig();
                            ServerConfig srvCfg = projConf.GetServerById(srcSummary.serverId);
                            DriverConfig drvCfg = srvCfg.GetDriverById(srcSummary.driverId);
                            grpConf = drvCfg.GetGroupById(srcSummary.groupId);
                        }
                    }
                }
                catch (Exception e)
                {
                    LogWriter.Error(e.Message + "\n" + e.StackTrace);
                    ret[i] = HistoryAccessor.RESULT_ENUM.NG;
                    // A failure while building folders or loading the project stops the whole run;
                    // later records stay CANCEL.
                    return ret;
                }

                //-------------------------------------
                // 歴史ファイル，映像ファイルをバックアップディレクトリに保存します
                try
                {
                    // Overwrites an existing copy so that running the backup again into the same
                    // destination replaces earlier files.
                    System.IO.File.Copy(srcHistoricalFilePath, dstHistoricalFilePath, true);
                    if (grpConf != null && grpConf.CameraSettingExists())
                    {
                        // Four cases: video wanted but not stored by the group is recorded here;
                        // wanted and stored is copied from the existing movie folder; stored but
                        // not wanted marks the project copy as not saving video; neither does
                        // nothing.
                        if (needsVideo && !grpConf.IsVideoSave)
                        {
                            PrepareVideoRecorder();
                            bool ret_vid = SaveVideoFromNeca(projConf, grpConf, srcSummary, backupDateDir);
                            if (!ret_vid)
                            {
                                ret[i] = HistoryAccessor.RESULT_ENUM.NG_SAVE_VIDEO;
                            }
                            // Set even when recording failed, so the backed-up project file will
                            // claim the group saves video in the backup.
                            mpjAlteration = MpjAlteration.InPC;
                            // Pauses one second after every recording before the next record is
                            // handled.
                            System.Threading.Thread.Sleep(1000);
                        }
                        else if (needsVideo || grpConf.IsVideoSave)
                        {
                            // Both flags true means the movie files already exist next to the
                            // history data and only need copying.
                            if (needsVideo && grpConf.IsVideoSave)
                            {
                                bool ret_vid = CopyVideoFile(srcSummary, dstHistoricalFilePath);
                                if (!ret_vid)
                                {
                                    ret[i] = HistoryAccessor.RESULT_ENUM.NG_SAVE_VIDEO;
                                }
                            }
                            else if (!needsVideo && grpConf.IsVideoSave)
                            {
                                // The group stores video but the backup carries none, so the
                                // project copy is rewritten to say video is not saved.
                                mpjAlteration = MpjAlteration.InNeca;
                            }
                        }
                    }
                    // Runs only after the history file copy succeeded, so the list never points at
                    // a file missing from the backup.
                    UpdateHistoryList(dstGroupDir, srcSummary);
                    // A video failure stays reported instead of being overwritten with OK; the
                    // history file itself was still saved.
                    if (ret[i] != HistoryAccessor.RESULT_ENUM.NG_SAVE_VIDEO)
                    {
                        ret[i] = HistoryAccessor.RESULT_ENUM.OK;
                    }
                }
                catch (Exception e)
                {
                    ret[i] = HistoryAccessor.RESULT_ENUM.NG;
                    LogWriter.Error(e.Message + "\n" + e.StackTrace);
                    // Continuing skips the code updates at the end of the loop, so the next record
                    // rebuilds its folders, reloads its project and copies alarm and project files
                    // again even if it has the same IDs.
                    continue;
                }
                //-----------------------------------------

                // 旧ディレクトリ構造で保存された履歴ファイルは、
                // 新ディレクトリ構造となって退避されるので消す。
                DeleteOldFileInOldDirectoryStructure(srcHistoricalFilePath);

                //-------------------------------------
                // アラームファイルの取得
                if (serverCode != srcSummary.serverId || driverCode != srcSummary.driverId)
                {
                    // Alarm files belong to the driver, so they are copied only when the server or
                    // driver changes; an alarm failure does not replace an NG_SAVE_VIDEO status,
                    // since only OK is downgraded.
                    bool ret_alarm = CopyAlarmFile(srcSummary);
                    if (!ret_alarm && ret[i] == HistoryAccessor.RESULT_ENUM.OK)
                    {
                        ret[i] = HistoryAccessor.RESULT_ENUM.NG_SAVE_ALARM;
                    }
                }

                //-------------------------------------
                // プロジェクト設定ファイルの取得
                if (confFileCode != srcSummary.confFileId ||
                    serverCode != srcSummary.serverId ||
                    driverCode != srcSummary.driverId ||
                    groupCode != srcSummary.groupId)
                {
                    // Receives the alteration chosen for the current record, which is the first
                    // record after the change.
                    CopyProjectFile(mpjAlteration, srcSummary);
                }

                //-----------------------------------------
                // 今回の値で代入しておいて、毎ループチェックする
                serverCode = srcSummary.serverId;
                // These assignments must stay last: every change check above compares against the
                // previous record's IDs.
                driverCode = srcSummary.driverId;
                groupCode = srcSummary.groupId;
                confFileCode = srcSummary.confFileId;
            }

            // Disposing the recorder also deletes the temporary settings folder it used.
            DestroyVideoRecorder();
            // Passing null closes the history list stream kept open by the loop.
            UpdateHistoryList(dstGroupDir, null);       // Close

            // View設定ファイルの退避
            CopyViewSetingFile(dstViewSettingDir, (HistoricalSummary)backupHistSummaries[0]);

            return ret;
        }

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        private void OnProgressChanged(int i)
        {
            if (this.Progress != null)
            {
                ProgressEventArg e = new ProgressEventArg();
                e.Min = 0;
                e.Max = backupHistSummaries.Count;
                e.CurrentValue = i;
                this.Progress(this, e);
            }
        }

        /// <summary>
        /// 出力先ディレクトリ構造を構築する
        /// </summary>
        private void MakeDestinationDirectory()
        {
            // Path.Combine with several parts builds Talsaro\Conf\ConfMng; creating it also
            // creates Talsaro\Conf, which CopyProjectFileToConf later copies into.
            dstConfMngDir = Path.Combine(dstRootDir, "Talsaro", "Conf", "ConfMng");
            Directory.CreateDirectory(dstConfMngDir);

            // Only the first record's project ID names the ViewSetting folder; an empty list
            // throws here.
            HistoricalSummary summary = (HistoricalSummary)backupHistSummaries[0];

            // TalsaroData ディレクトリを作成
            Directory.CreateDirectory(Path.Combine(dstRootDir, "TalsaroData"));

            // ViewSetting 生成
            dstViewSettingDir = Path.Combine(dstRootDir, "Talsaro", "Conf", "TalsaroViewer", "ViewSetting", $"Project#{summary.projectId:000000}");
            // The ViewSetting folder is named with a six-digit project number, for example project
            // 12 gives Project#000012.
            Directory.CreateDirectory(dstViewSettingDir);
        }

        /// <summary>
        /// 出力先のGroupフォルダまで、ディレクトリ構造を構築する
        /// </summary>
        /// <returns></returns>
        private static string MakeBackupDirectoryFromProjectToGroup(string backupDir, HistoricalSummary primarySummary)
        {
            // IDs are padded to six digits, so server 7 becomes folder Server#000007 and key
            // 000007 in Server.lst.
            string pj = $"{primarySummary.projectId:000000}";
            string sv = $"{primarySummary.serverId:000000}";
            string dv = $"{primarySummary.driverId:000000}";
            string gr = $"{primarySummary.groupId:000000}";
            string us = $"{primarySummary.historicalId:0000000000}.{primarySummary.historicalSubId:000000}";


            // TalsaroData直下からProject#xxx
            string projectLstPath = Path.Combine(backupDir, "Project.lst");
            // Each level's .lst file is an INI file mapping the padded ID to its display name,
            // written before the matching folder is created.
            Win32.WritePrivateProfileString("PROJECT_INFO", $"{pj}", primarySummary.projectName, projectLstPath);
            string prjBkDir = Path.Combine(backupDir, $"Project#{pj}");
            Directory.CreateDirectory(prjBkDir);


            string serverLstPath = Path.Combine(prjBkDir, "Server.lst");
            Win32.WritePrivateProfileString("SERVER_INFO", $"{sv}", primarySummary.serverName, serverLstPath);
            string serverBkDir = Path.Combine(prjBkDir, $"Server#{sv}");
            Directory.CreateDirectory(serverBkDir);


            string driverLstPath = Path.Combine(serverBkDir, "Driver.lst");
            Win32.WritePrivateProfileString("DRIVER_INFO", $"{dv}", primarySummary.driverName, driverLstPath);
            string driverBkDir = Path.Combine(serverBkDir, $"Driver#{dv}");
            Directory.CreateDirectory(driverBkDir);


            string groupLstPath = Path.Combine(driverBkDir, "Group.lst");
            Win32.WritePrivateProfileString("GROUP_INFO", $"{gr}", primarySummary.groupName, groupLstPath);
            string groupBkDir = Path.Combine(driverBkDir, $"Group#{gr}");
            Directory.CreateDirectory(groupBkDir);

            // Returns the deepest path, TalsaroData\Project#…\Server#…\Driver#…\Group#….
            return groupBkDir;
        }

        /// <summary>
        /// 履歴ファイルのパスを取得する（存在しない場合は年月日フォルダを除いたパス）
        /// </summary>
        /// <param name="summary"></param>
        /// <returns></returns>
        private static string TargetHistoricalFilePath(HistoricalSummary summary)
        {
            // Static: depends only on the summary and the file system.
            string filePath = summary.saveFilePath;
            if (!File.Exists(filePath))
            {
                // 年月日を取り除く
                Regex ymdRegex = new Regex(@"Y[0-9]{4}[\\/]M[0-9]{2}[\\/]D[0-9]{2}[\\/]");
                // If the file is missing, one Y, four digits, M, two digits, D, two digits
                // sequence of folders is removed, each followed by a slash or backslash; the
                // result is returned even if that path does not exist either, and then File.Copy
                // in Execute fails with NG.
                if (ymdRegex.IsMatch(filePath))
                {
                    filePath = ymdRegex.Replace(filePath, "");
                }
            }
            return filePath;
        }

        /// <summary>
        /// 出力先のGroupフォルダの下に、年月日のディレクトリを構築する
        /// </summary>
        /// <returns></returns>
        private string MakeDateDirectory(HistoricalSummary summary)
        {
            string backupDateDir;

            // The date folders come from the GMT start time, so a record near midnight can land on
            // a different day folder than its local time suggests.
            DateTime gmtBeginTime = summary.saveBeginTimeGMT;
            string addedDir = Path.Combine($"Y{gmtBeginTime.Year:0000}", $"M{gmtBeginTime.Month:00}", $"D{gmtBeginTime.Day:00}");
            backupDateDir = Path.Combine(dstGroupDir, addedDir);
            Directory.CreateDirectory(backupDateDir);

            return backupDateDir;
        }

        private void PrepareVideoRecorder()
        {
            // Only the first call creates a recorder; later calls reuse it.
            if (recorder == null)
            {
                recorder = new DGVideoRecorder();
                if (this.HasCanceled != null)
                {
                    // Forwards the same cancel check so a long recording can stop when the backup
                    // is cancelled.
                    recorder.HasCanceled = new DGVideoRecorder.HasCanceledDelegate(this.HasCanceled);
                }
            }
        }

        private void DestroyVideoRecorder()
        {
            if (recorder != null)
            {
                recorder.HasCanceled = null;
                recorder.Dispose();
                recorder = null;

                // アプリケーション終了時に、バックアップ中かのチェックでtempディレクトリがあると、
                // ゴミとして誤読されて無駄な待ち時間になるのを防ぐために消しておく。
                string backupTempDir = Define.GetBackupTempDir();
                // Deleted only when a recorder was created, because only SaveVideoFromNeca writes
                // into this folder.
                if (Directory.Exists(backupTempDir))
                {
                    Directory.Delete(backupTempDir, true);
                }
            }
        }

        /// <summary>
        /// 検出情報に付随する映像を保存する
        /// </summary>
        /// <returns></returns>
        private bool SaveVideoFromNeca(ProjectConfig projConf, GroupConfig grpConf, HistoricalSummary summary, string dstDateDir)
        {
            //-------------------------------------
            // カメラIDの取得
            var cameraIds = new List<string>();
            // Cameras without a project camera setting are skipped, so the recorder receives only
            // the hex IDs that could be resolved.
            foreach (var camId in grpConf.GetCameraIdList())
            {
                Camera prjCam;
                if (grpConf.TryGetProjectCameraSetting(camId, out prjCam))
                {
                    cameraIds.Add(prjCam.GetCameraHexId());
                }
            }
            // The project's settings are written as files into the temporary backup folder and
            // passed to the recorder as its settings folder.
            string dgSettingDirPath = Define.GetBackupTempDir();
            projConf.SaveDiguardSettingsAsFile(dgSettingDirPath);

            // 映像保存パラメータを設定
            DGVideoSavingParameter videoSavingParameter = new DGVideoSavingParameter();
            {
                videoSavingParameter.CameraIds = cameraIds;
                videoSavingParameter.IniFileDir = dgSettingDirPath;
                // The video goes into the same movie subfolder under the date folder that
                // CopyVideoFile uses, so both paths lead to one layout.
                videoSavingParameter.DestinationDir = Path.Combine(dstDateDir, VideoFileOperator.GetMovieLinkPath(summary));
                videoSavingParameter.TopTime = summary.saveBeginTimeGMT;
                videoSavingParameter.EndTime = summary.saveEndTimeGMT;
                videoSavingParameter.SamplingCycle = grpConf.SamplingCycle;
            }

            // Requires PrepareVideoRecorder to have run; the result becomes NG_SAVE_VIDEO in
            // Execute when false.
            bool ret = recorder.Save(videoSavingParameter);

            return ret;
        }

        /// <summary>
        /// 旧ディレクトリ構造に残った履歴ファイルを削除する
        /// </summary>
        /// <param name="srcHistoricalFilePath"></param>
        private void DeleteOldFileInOldDirectoryStructure(string srcHistoricalFilePath)
        {
            try
            {
                // Looks for a file with the same name directly in the group folder, outside any
                // date folder; errors here are ignored so the record's status is unaffected.
                string oldStructurePath = Path.Combine(dstGroupDir, Path.GetFileName(srcHistoricalFilePath));
                if (File.Exists(oldStructurePath))
                {
                    File.Delete(oldStructurePath);
                }
            }
            catch
            {
                /*do nothing*/
            }
        }

        /// <summary>
        /// プロジェクトファイル設定をファイルに保存する
        /// </summary>
        /// <param name="mpjAlteration"></param>
        /// <param name="summary"></param>
        private void CopyProjectFile(MpjAlteration mpjAlteration, HistoricalSummary summary)
        {
            try
            {
                string confMngFileName;
                string dstConfMngFilePath;
                // A project file seen earlier in this run is not copied again, but AlterMpj still
                // runs on the existing copy with the current record's alteration.
                if (dictCopyMpjFile.ContainsKey(summary.confFileId))
                {
                    // 同じバックアップ内で既に退避したプロジェクト設定ファイルは、
                    // 再度コピーしない
                    var found = dictCopyMpjFile[summary.confFileId];
                    confMngFileName = found.confMngFileName;
                    dstConfMngFilePath = found.confFilePath;
                }
                else
                {
                    // The cache entry is written only after a successful copy, so a failed copy is
                    // retried the next time that ID appears.
                    CopyProjectFileToConfMng(summary, out confMngFileName, out dstConfMngFilePath);
                    dictCopyMpjFile[summary.confFileId] = (confMngFileName, dstConfMngFilePath);
                }

                AlterMpj(dstConfMngFilePath, summary, mpjAlteration);

                // Because the current ID is already a key, the check below passes only when it is
                // the largest ID seen so far; for IDs 3, 5, 3, the Conf copy is made for 3, then
                // 5, and not for the second 3.
                int max_no = -1;
                foreach (int no in dictCopyMpjFile.Keys)
                {
                    if (max_no < no) max_no = no;
                }
                if (summary.confFileId >= max_no)
                {
                    CopyProjectFileToConf(summary, confMngFileName, dstConfMngFilePath);
                }

            }
            catch (Exception ex)
            {
                // Project file failures are logged only and do not change the record's result
                // status.
                LogWriter.Error(ex.Message + "\n" + ex.StackTrace);
            }
        }

        private void CopyProjectFileToConfMng(HistoricalSummary summary, out string confMngFileName, out string dstConfMngFilePath)
        {
            //-------------------------------------
            // プロジェクト設定ファイルを取得
            string mpjSrcPath = prjManager.GetProjectFile(summary.confFileId);
            // Keeps the text after the last backslash as the file name; with no backslash,
            // LastIndexOf gives -1 and the whole string is used.
            int pos = mpjSrcPath.LastIndexOf(@"\");
            confMngFileName = mpjSrcPath.Substring(pos + 1); // ファイル名だけを保存する

            dstConfMngFilePath = Path.Combine(dstConfMngDir, confMngFileName);
            // =======================================================================
            // BEGIN: 共有フォルダ上のプロジェクト設定ファイルが見つからない時に、
            //        ローカルのデータフォルダにあるプロジェクト設定ファイルを取得する
            string sharedHostname = Define.TARGET_SERVER_HOST;
            // The comparison ignores case, so any spelling of localhost is replaced by this
            // machine's name to form the share path.
            if (string.Compare(sharedHostname, "localhost", true) == 0)
            {
                sharedHostname = Environment.MachineName;
            }
            // The share path is built by prefixing the string returned by GetProjectFile with the
            // host's ConfMng share.
            mpjSrcPath = $@"\\{sharedHostname}\{Define.PRODUCT_NAME}\Conf\ConfMng\" + mpjSrcPath;
            if (!File.Exists(mpjSrcPath))
            {
                // Falls back to the local data folder named by the TALSARO_DATA_HOME environment
                // variable, using only the file name.
                mpjSrcPath = Path.Combine(Environment.GetEnvironmentVariable("TALSARO_DATA_HOME"), "Conf", "ConfMng", confMngFileName);
                // Collapses doubled backslashes that appear when the environment value ends with a
                // separator.
                mpjSrcPath = mpjSrcPath.Replace(@"\\", @"\");
            }
            // END  : 共有フォルダ上のプロジェクト設定ファイルが見つからない時に、
            //        ローカルのデータフォルダにあるプロジェクト設定ファイルを取得する
            // =======================================================================

            File.Copy(mpjSrcPath, dstConfMngFilePath, true);

            // プロジェクト設定ファイルの一覧を更新
            string confMngTalsaroProjectLst = Path.Combine(dstConfMngDir, "TalsaroProject.lst");
            // TalsaroProject.lst maps each project file ID to its file name inside the backed-up
            // ConfMng folder.
            Win32.WritePrivateProfileString("PROJECTFILE_INFO", summary.confFileId.ToString(), confMngFileName, confMngTalsaroProjectLst);
        }

        private void CopyProjectFileToConf(HistoricalSummary summary, string confMngFileName, string dstConfMngFilePath)
        {
            string confMngCurrentProjectIni = Path.Combine(dstConfMngDir, "CurrentProject.ini");
            // CurrentProject.ini records the ID with a path relative to Conf, pointing back into
            // ConfMng.
            Win32.WritePrivateProfileString("PROJECT_HISTORY", summary.confFileId.ToString(), "..\\ConfMng\\" + confMngFileName, confMngCurrentProjectIni);

            // Talsaro/Conf/TalsaroProject.mpj
            string mpjFileName = confMngFileName.Substring(0, confMngFileName.Length - 20) + ".mpj";
            string confPath = Path.Combine(dstRootDir, "Talsaro", "Conf");
            // The target name is the ConfMng name with its last 20 characters replaced by .mpj; a
            // shorter name makes Substring throw, which CopyProjectFile logs.
            File.Copy(dstConfMngFilePath, Path.Combine(confPath, mpjFileName), true);
        }

        private bool CopyVideoFile(HistoricalSummary srcSummary, string dstHistDataFile)
        {
            // Returns true when the movie folder is missing or empty; it returns false only when
            // listing or copying throws.
            bool ret = false;
            try
            {
                string movieSrcDir = VideoFileOperator.GetMovieDirAbsolutePath(srcSummary);
                if (Directory.Exists(movieSrcDir))
                {
                    string[] movFiles = Directory.GetFiles(movieSrcDir);
                    if (movFiles.Length > 0)
                    {
                        // The movie folder is placed under the history file's destination date
                        // folder, mirroring the layout used by SaveVideoFromNeca.
                        string backupMovieDir = Path.Combine(Path.GetDirectoryName(dstHistDataFile), VideoFileOperator.GetMovieLinkPath(srcSummary));
                        Directory.CreateDirectory(backupMovieDir);
                        foreach (string path in movFiles)
                        {
                            // Copies only the top-level files of the movie folder, overwriting
                            // existing ones.
                            File.Copy(path, Path.Combine(backupMovieDir, Path.GetFileName(path)), true);
                        }
                    }
                }
                ret = true;
            }
            catch (Exception e)
            {
                LogWriter.Error(e.Message + "\n" + e.StackTrace);
            }
            return ret;
        }

        private void AlterMpj(string filePath, HistoricalSummary summary, MpjAlteration alterationContent)
        {
            // DontCare leaves the copied file byte for byte as it was.
            if (alterationContent == MpjAlteration.DontCare)
            {
                return;
            }
            // The file is parsed and rewritten in place, so the ConfMng copy changes and the
            // source project file does not.
            TalsaroXmlReader reader = new TalsaroXmlReader(filePath);
            if (!reader.Read())
            {
                throw new Exception("Falied reading Talsaro XML file.");
            }
            ProjectConfig projConf = reader.ProjectConfigObj;
            ServerConfig srvConf = projConf.GetServerById(summary.serverId);
            DriverConfig drvConf = srvConf.GetDriverById(summary.driverId);
            GroupConfig grpConf = drvConf.GetGroupById(summary.groupId);
            // Only this group's video-save flag changes: true for InPC, false for InNeca.
            grpConf.IsVideoSave = (alterationContent == MpjAlteration.InPC);
            TalsaroXmlWriter writer = new TalsaroXmlWriter(filePath);
            if (!writer.Write(projConf))
            {
                throw new Exception("Falied writing Talsaro XML file.");
            }
        }

        private bool UpdateHistoryList(string groupDir, HistoricalSummary summary)
        {
            // A null summary is the close request used at the end of Execute.
            if (summary == null)
            {
                if (backupCurrentHistoryListStream != null)
                {
                    backupCurrentHistoryListStream.Close();
                    backupCurrentHistoryListStream = null;
                }
                return true;
            }
            // Each list file holds 10000 slots; for example histIndex 12345 uses
            // TalsaroHistory0001.lst and slot 2345.
            string historyListFile = Path.Combine(groupDir, $"TalsaroHistory{summary.histIndex / 10000:0000}.lst");
            // When the target file changes, the stream is closed and the cached total is reset so
            // that both are reopened and reread for the new file.
            if (!backupCurrentHistoryListFile.Equals(historyListFile) && backupCurrentHistoryListStream != null)
            {
                backupCurrentHistoryListStream.Close();
                backupCurrentHistoryListStream = null;
                backupTotalHistoryId = -1;
            }

            // 歴史リスト保存ファイル取得
            if (!File.Exists(historyListFile))
            {
                // A new file is filled with placeholder lines first, so every slot already exists
                // at its fixed offset before any seek.
                MakeDefaultHistoryListFile(historyListFile);
            }
            if (backupCurrentHistoryListStream == null)
            {
                // FileShare.Read lets other readers open the list while the backup keeps the
                // stream open.
                backupCurrentHistoryListStream = new FileStream(historyListFile, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
                backupCurrentHistoryListFile = historyListFile;
            }

            // 履歴情報作成
            string historyInfoString = string.Format(" {0:0000000000}.{1:000000}={2:000000000000},{3:000000000000},{4},{5},{6:000000}   ",
                summary.historicalId, summary.historicalSubId, summary.primaryLotNumber, summary.primaryLotType, DateUtil.MakeTimeString(summary.saveBeginTimeGMT), DateUtil.MakeTimeString(summary.saveEndTimeGMT), summary.confFileId);

            // 履歴情報登録
            int pos = "[HISTORY_INFO]".Length + 2 + (historyInfoString.Length + 2) * (summary.histIndex % 10000);
            try
            {
                // Slots are fixed width: 16 bytes for the header line and its CRLF, then (record
                // length + 2) per slot. With a 102-character record, matching the placeholder
                // line, slot 2345 starts at 16 + 104 × 2345 = 243896, and the record's leading
                // space overwrites the placeholder's leading '#'.
                backupCurrentHistoryListStream.Seek(pos, SeekOrigin.Begin);
                backupCurrentHistoryListStream.Write(Encoding.Default.GetBytes(historyInfoString), 0, Encoding.Default.GetByteCount(historyInfoString));

                // 保存されている履歴ID数を更新
                if (backupTotalHistoryId == -1)
                {
                    // Read once per list file; -1 is returned when HistoryId.ini or its key is
                    // missing.
                    backupTotalHistoryId = (int)Win32.GetPrivateProfileInt("HISTORY_TOTAL_ID", "ID", -1, Path.Combine(groupDir, "HistoryId.ini"));
                }
                // The stored total only grows: with a stored 5 and histIndex 7 it becomes 8, while
                // a later histIndex 3 leaves it unchanged.
                if (backupTotalHistoryId <= summary.histIndex)
                {
                    var num = summary.histIndex + 1;
                    Win32.WritePrivateProfileString("HISTORY_TOTAL_ID", "ID", num.ToString(), Path.Combine(groupDir, "HistoryId.ini"));
                    backupTotalHistoryId = num;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return true;
        }

        /// <summary>
        /// 歴史リストファイルを作成します
        /// </summary>
        /// <param name="historyListFile"></param>
        private void MakeDefaultHistoryListFile(string historyListFile)
        {
            // Written in shift_jis with CRLF line endings, which the offset arithmetic in
            // UpdateHistoryList depends on.
            using (StreamWriter sw = new StreamWriter(historyListFile, false, Encoding.GetEncoding("shift_jis")))
            {
                sw.NewLine = "\r\n";
                sw.WriteLine("[HISTORY_INFO]");
                for (int i = 0; i < 10000; i++)
                {
                    // Each placeholder is 102 characters: a '#'-prefixed dashed ID, two 12-dash
                    // numbers, two dashed timestamps and six dashes padded with three spaces.
                    sw.WriteLine("{0}={1},{1},{2},{2},{3}", "#----------.------", "------------", "----/--/-- --:--:--.---", "------   ");
                }
            }
        }

        /// <summary>
        /// ビュー設定ファイルを退避する
        /// </summary>
        /// <returns></returns>
        private bool CopyViewSetingFile(string dstDir, HistoricalSummary summary)
        {
            // With no list supplied there is nothing to copy, and the result is true.
            bool ret = true;
            if (viewSettingList != null)
            {
                for (int i = 0; i < viewSettingList.Count; i++)
                {
                    var viewSettings = (ViewSettingList)viewSettingList[i];
                    string srcFileName = viewSettings.filePath;
                    string dstFileName = Path.GetFileName(srcFileName);
                    string dstFilePath = Path.Combine(dstDir, dstFileName);
                    try
                    {
                        File.Copy(srcFileName, dstFilePath, true);
                    }
                    catch (Exception e)
                    {
                        LogWriter.Error(e.Message);
                        ret = false;
                        // Stops at the first failed copy, so the remaining files are not
                        // attempted.
                        break;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// アラームファイルを退避する
        /// </summary>
        /// <param name="summary"></param>
        private bool CopyAlarmFile(HistoricalSummary summary)
        {
            var historicalFilePath = TargetHistoricalFilePath(summary);

            // Expects a Driver# folder followed by a separator in the path; otherwise the index
            // lookups throw before the try block below.
            int start = historicalFilePath.IndexOf("Driver#");
            int end = historicalFilePath.IndexOf(Path.DirectorySeparatorChar, start);
            var driverDir = historicalFilePath.Substring(0, end);
            var alarmSrcDir = Path.Combine(driverDir, "Alarm");
            // A driver without an Alarm folder counts as success.
            if (!Directory.Exists(alarmSrcDir))
            {
                // アラームファイルなし
                return true;
            }

            try
            {
                string[] files = Directory.GetFiles(alarmSrcDir);
                foreach (string path in files)
                {
                    // Files go into the Alarm folder created in Execute for the current driver,
                    // overwriting same-named files.
                    File.Copy(path, Path.Combine(this.alarmDir, Path.GetFileName(path)), true);
                }
            }
            catch (Exception e)
            {
                LogWriter.Error(e.Message);
                return false;
            }

            return true;
        }
    }
}
