/*
 * Builds output files from stored history data in two modes: CreateBatchPBbinHist writes one
 * output file per summary, and OutputIbin merges several summaries into one output file. Both
 * entry points copy the search condition into inherited state, show a cancel dialog on its own
 * thread, and load the project config named by the first summary. They then run the work on the
 * calling thread. A first pass reads only the data headers so the progress range can be sized
 * before any record is written. Failures are passed on through isException and errorMsg, and each
 * run ends with OnSearchEnd reporting NG, CANCEL or NORMAL.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using CsHistManager;
using Talsaro.App.Common;
using Talsaro.App.PrjManager;
using Talsaro.Utility.Log;

namespace Talsaro.App.HistManager
{
    /// <summary>
    /// 設定画面条件により履歴データファイルの検索を行う。
    /// </summary>
    public class HistFilePBbinAccessor : HistFileAccessor
    {
        /// <summary>
        /// エラーが発生した場合はその内容を返す
        /// 空の場合、正常終了
        /// </summary>
        public string errorMsg { get; private set; } = string.Empty;

        /// <summary>
        /// 進捗バー計算用、1レコードあたりにかかる件数
        /// </summary>
        public const int ProgressNumPerRecord = 1000;

        #region Add 2019/10/16

        /// <summary>
        /// 一括Pb:対象ファイル数
        /// </summary>
        private int maxPBBinFileCount;

        /// <summary>
        /// PBbofファイル生成
        /// </summary>
        /// <param name="cond">検索条件</param>
        /// <param name="pbbinFileList">PBbin対象リスト。サマリーと生成するpbbinファイルの組</param>
        public void CreateBatchPBbinHist(SearchCondition cond, List<(HistoricalSummary, HistPBbinFile)> pbbinFileList)
        {
            searchCond = cond;
            intervalTime = searchCond.outputInterval / ProgressNumPerRecord;
            startTime = searchCond.searchBeginTimeLocal;
            endTime = searchCond.searchEndTimeLocal;
            rowsCnt = searchCond.numberOfRows;
            byEachDay = searchCond.byEachDay;
            // Keeps only the date part of the search start. For the PBbin path it is overwritten
            // later with the date of the first record that is read.
            startDay = new DateTime(startTime.Year, startTime.Month, startTime.Day);
            isAllPeriod = searchCond.isAllPeriod;
            EngValueConvertNone = true;

            // The form is created and positioned on this thread and then shown modally by
            // DoCancelFormShowDialog on a new thread. The processing below therefore runs on the
            // calling thread while the dialog is up. The new thread copies the caller's cultures
            // so the resource strings it shows use the same language.
            CreateCancelForm();
            SetCancelFormWindowPosition();

            Thread t1 = new Thread(new ThreadStart(DoCancelFormShowDialog));
            t1.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
            t1.CurrentCulture = Thread.CurrentThread.CurrentCulture;
            t1.Start();

            // Must be set before the first progress message, because SetCancelFormProgressMsg
            // formats it as the total file count.
            maxPBBinFileCount = pbbinFileList.Count;
            SetCancelFormProgressMsg(false, 0, 0);

            ProjectManager prjMng = new ProjectManager();
            // Only the first entry decides which project config is loaded here. Entries with a
            // different confFileId get their own group config later, in CreateBatchPBbinFile.
            var summary = pbbinFileList[0].Item1;
            if (!searchCond.isSearchBackupHist)
            {
                prjMng.LoadProject(summary.confFileId);
            }
            else
            {
                // For backup history, the project file is looked up by confFileId under the
                // summary's backup path instead of being loaded by id directly.
                var accesser = HistoryAccessor.GetInstance(null, searchCond.isSearchBackupHist);
                var backupPath = summary.GetBackupTalsaroPath();
                var projFile = accesser.GetProjectFileById(backupPath, summary.confFileId);
                prjMng.LoadProject(projFile);
            }

            // Stored in the inherited field so that DoCreateBatchPBbinHist can look up the server
            // and driver after the files have been written.
            projectConfig = prjMng.GetProjectConfig();

            DoCreateBatchPBbinHist(pbbinFileList);
        }

        /// <summary>
        /// PBbofファイル生成
        /// </summary>
        /// <param name="pbbinFileList">PBbin対象リスト。サマリーと生成するpbbinファイルの組</param>
        private void DoCreateBatchPBbinHist(List<(HistoricalSummary, HistPBbinFile)> pbbinFileList)
        {
            // The flags are reset on every run so that an error from an earlier run on the same
            // instance does not end this one.
            searchResult = HistoryAccessor.RESULT_ENUM.RUN;
            isException = false;

            CreateBatchPBbinFile(pbbinFileList);

            // On error the method returns before building a new setting, so HistoricalPBbin keeps
            // its earlier value. A cancelled run still falls through and publishes a setting.
            if (isException == true)
            {
                OnSearchEnd(HistoryAccessor.RESULT_ENUM.NG);      //終了通知
                IsCancel = true;
                CloseCancelForm();
                return;
            }

            OnSearchEnd(IsCancel ? HistoryAccessor.RESULT_ENUM.CANCEL : HistoryAccessor.RESULT_ENUM.NORMAL);      //終了通知

            #region PB出力に必要なデータを設定する

            var summary = pbbinFileList[0].Item1;

            // The server and driver names that go into the setting come from the first summary's
            // ids only.
            var sc = projectConfig.GetServerById(summary.serverId);
            var dc = sc.GetDriverById(summary.driverId);

            var rootFolder = summary.saveFilePath;
            var pbbinSetting = new HistoricalPBbinSetting();

            // Cuts the save path back to the output root. For example,
            // C:\Out\TalsaroData\Hist\a.dat becomes C:\Out. IndexOf finds the first match, so the
            // cut is made at the outermost TalsaroData folder.
            var idx = rootFolder.IndexOf(Path.DirectorySeparatorChar + "TalsaroData" + Path.DirectorySeparatorChar);

            if (0 <= idx) {
                // インストール済みのTALSAROフォルダが選ばれた
                rootFolder = rootFolder.Substring(0, idx);
            }
            else {
                // 出力用に新規作成したフォルダが選ばれた
                idx = rootFolder.IndexOf(Path.DirectorySeparatorChar + "Project#"); // 新規作成した出力フォルダはこれで終わっているはず
                // In the other layout the cut is made before the first Project# folder. For
                // example, D:\Export\Project#1\x\a.dat becomes D:\Export.
                rootFolder = rootFolder.Substring(0, idx);
            }
            pbbinSetting.RootFolder = rootFolder;

            pbbinSetting.ProjectName = projectConfig.ProjectName;
            // Server and driver display names are taken from their Comment values.
            pbbinSetting.ServerName = sc.Comment;
            pbbinSetting.DriverName = dc.Comment;
            pbbinSetting.GroupName = summary.groupName;
            pbbinSetting.SummaryPBbinList = pbbinFileList;       // 検索結果
            // Published before the dialog closes, so the result is already in place by the time
            // the dialog goes away.
            HistoricalPBbin = pbbinSetting;

            #endregion

            CloseCancelForm();
        }

        #endregion

        #region Add 2019/10/16

        /// <summary>
        /// 一括Pb:処理実行
        /// </summary>
        /// <param name="pbbinFileList">PBbin対象リスト。サマリーと生成するpbbinファイルの組</param>
        private void CreateBatchPBbinFile(List<(HistoricalSummary, HistPBbinFile)> pbbinFileList)
        {
            // rowCnt and fileNo are inherited counters and are reset at the start of each batch.
            HistoricalSummary summary = null;
            ArrayList histDataList = null;
            GraphPlotInfo topPlotInfo = null;
            GraphPlotInfo endPlotInfo = null;

            rowCnt = 0;
            fileNo = 1;

            HistPBbinFile pbbinFile = null;

            int maxFileProgress = 0;
            int fileProgress = 0;

            // 初期化と必要なHeaderを作っている
            for (int i = 0; i < pbbinFileList.Count; i++)
            {
                // The first pass only opens each file and reads its header to size the progress
                // bar. If any file cannot be opened, the whole batch stops before anything is
                // written.
                summary = pbbinFileList[i].Item1;
                BinaryReader hisBinaryReader = OpenHistoricalSummay(summary);
                if (hisBinaryReader == null)
                {
                    string message = string.Format("{0}({1})", summary.historicalId, summary.historicalSubId);
                    errorMsg = string.Format(HistMessageUtil.GetResString("HSTMNG_INVALID_FORMAT_STORED_DATA"), message);      //形式異常なので出力しない
                    isException = true;
                    return;
                }

                var historicalDataHeader = ReadHistDataHeader(hisBinaryReader);
                // Ceiling division into progress units of ProgressNumPerRecord records. For
                // example, dataNum 2500 gives 2 + 1 = 3 units, and dataNum 2000 gives 2.
                fileProgress = historicalDataHeader.dataNum / ProgressNumPerRecord;
                fileProgress += (historicalDataHeader.dataNum % ProgressNumPerRecord) != 0 ? 1 : 0;
                
                if (maxFileProgress < fileProgress) 
                {
                    maxFileProgress = fileProgress;
                }
                // Readers from this pass are closed here; the second pass opens the data again
                // through GetHistDataList.
                hisBinaryReader.Close();
            }

            // Each file gets a slot as wide as the largest file. For example, a largest file of 3
            // units and 4 files give childMax 12.
            int childMax = maxFileProgress * pbbinFileList.Count;
            int now = 0;
            OnSearchProgressed(0, childMax, now);   // 表示の為に先に進捗表示を更新する
            summary = pbbinFileList[0].Item1;
            int confFileId = summary.confFileId;
            // The group config is loaded for the first summary and reloaded in the loop only when
            // confFileId changes.
            GroupConfig gc = LongTermHistUtil.GetGroupConfig(summary, searchCond.isSearchBackupHist);
            if (gc == null)
            {
                LogWriter.Log("HistFilePBAccessor::CreateBatchPBbinFile() GetGroupConfig() error!");
                string message = string.Format("{0}({1})", summary.historicalId, summary.historicalSubId);
                errorMsg = string.Format(HistMessageUtil.GetResString("HSTMNG_LOAD_ERR_HIST_PRJ_MSG"), message);      //プロジェクトがロードできないので、履歴ファイルを表示しない。

                isException = true;
                return;
            }

            // 対象のファイルごとの出力
            for (int i = 0; i < pbbinFileList.Count; i++)
            {
                // Start of this file's slot. Continuing the example, 12 / 4 * 2 = 6 for the third
                // file.
                now = childMax / pbbinFileList.Count * i;
                OnSearchProgressed(0, childMax, now);   // 表示の為に先に進捗表示を更新する
                // From the second file on, the dialog first shows the file just finished at 100
                // percent. Here i is that file's 1-based number.
                if (i != 0)
                {
                    //表示を更新する。
                    SetCancelFormProgressMsg(false, i, 100); //99%で入ってくる
                }
                // Cancel is checked only between files, so a file that has started is always
                // finished.
                if (IsCancel == true)
                {
                    break;
                }

                // Yields briefly every 500 files so other threads, such as the dialog's, get time
                // to run.
                if (i % 500 == 0) // 適当
                {
                    Thread.Sleep(5);    //たまに待機し他のスレッドが動く機会を作る。
                }

                summary = pbbinFileList[i].Item1;
                pbbinFile = pbbinFileList[i].Item2;

                // 対象のプロジェクトを読み込む
                int newConfFileId = summary.confFileId;
                // A new confFileId resets rowCnt, so the next written record becomes the new
                // topPlotInfo. Files that share a confFileId keep counting, so topPlotInfo keeps
                // the first record of the first of them.
                if (confFileId != newConfFileId)
                {
                    confFileId = summary.confFileId;
                    rowCnt = 0;
                    gc = LongTermHistUtil.GetGroupConfig(summary, searchCond.isSearchBackupHist);
                    if (gc == null)
                    {
                        string message = string.Format("{0}({1})", summary.historicalId, summary.historicalSubId);
                        errorMsg = string.Format(HistMessageUtil.GetResString("HSTMNG_LOAD_ERR_HIST_PRJ_MSG"), message);      //プロジェクトがロードできないので、履歴ファイルを表示しない。
                        isException = true;
                        return;
                    }
                }

                // 読み込んだグループからペアリング用の情報を作成しておく
                summary.groupConfig = gc;
                // The signal list depends on the group config, so it is built after the summary
                // receives gc.
                pbbinFile.CreatePbSignals(gc);

                histDataList = GetHistDataList(summary);
                // A null list ends the batch without setting isException, so the run is reported
                // as NORMAL or CANCEL.
                if (histDataList == null)
                {
                    break;
                }

                // topPlotInfo and endPlotInfo are passed by ref, so they carry over from one file
                // to the next.
                CreateBatchPBbinFileFromHistData(gc, i, summary, histDataList, ref topPlotInfo, ref endPlotInfo, pbbinFile, childMax, now);
                if (isException == true)
                {
                    break;
                }
            } 
        }

        /// <summary>
        /// 検索条件から取得した履歴ファイルを読み込む。
        /// </summary>
        /// <param name="gc">グループ設定</param>
        /// <param name="i">対象ファイルの番号</param>
        /// <param name="summary">履歴サマリー</param>
        /// <param name="histDataList">読み込んだ履歴データ</param>
        /// <param name="topPlotInfo">先頭のデータ</param>
        /// <param name="endPlotInfo">最後のデータ</param>
        /// <param name="pbbinFile">生成するpbbinファイル</param>
        /// <param name="max">処理の最大値</param>
        /// <param name="now">現在の進捗</param>
        protected void CreateBatchPBbinFileFromHistData(GroupConfig gc, int i, HistoricalSummary summary, ArrayList histDataList, ref GraphPlotInfo topPlotInfo, ref GraphPlotInfo endPlotInfo, HistPBbinFile pbbinFile, int max, int now)
        {
            bool retBool = false;
            int nowByRow = 0;

            try
            {
                // The output folder is created again and the skip list is built before any record
                // is written, because WriteRecord relies on both.
                pbbinFile.ReCreateIdFolder();       // 一回分のPBbin作成を先に行う。
                pbbinFile.SetSkipSignalIdList();    // 処理開始前に対象外を作っておく。

                int maxRow = histDataList.Count;
                for (int j = 0; j < histDataList.Count; j++)            //読み込んだ分を回す
                {
                    // 時間を更新する
                    if (j % ProgressNumPerRecord == 0)
                    {
                        // Progress moves one unit for every ProgressNumPerRecord records. For
                        // example, j = 2000 reports now + 2.
                        nowByRow = j / ProgressNumPerRecord;
                        OnSearchProgressed(0, max, now + nowByRow);
                    }

                    //ダイアログの進捗を更新
                    SetCancelFormProgressMsg(false, i + 1, j * 100 / maxRow);
                    // The dialog percent set just above is j * 100 / maxRow. For example, j = 250
                    // of 1000 gives 25.
                    GraphPlotInfo el = (GraphPlotInfo)histDataList[j];

                    var dt = ConvertCSVLocalTime(el.DateTimeGMT);
                    // Only the very first record of the batch resets startDay, to that record's
                    // local date.
                    if (i == 0 && j == 0)
                    {
                        var startDt = new DateTime(dt.Year, dt.Month, dt.Day);
                        startDay = startDt;
                    }

                    // Records before startTime are skipped. The first record after endTime ends
                    // this file, and any records after it are not examined.
                    if (isAllPeriod == false)  //全期間でない時は
                    {
                        if (dt < startTime)            //検索対象日時より小さい場合
                        {
                            continue;
                        }
                        else if (startTime <= dt && dt <= endTime)//検索対象日時内場合
                        {
                        }
                        else                            //検索対象日時より大きい場合
                        {
                            break;
                        }
                    }

                    // A failed write stops this file and, through isException, the whole batch.
                    retBool = pbbinFile.WriteRecord(el);
                    if (retBool == false)
                    {
                        isException = true;
                        errorMsg = HistMessageUtil.GetResString("HSTMNG_CREATION_FAILED_PBBIN");
                        break;
                    }

                    // topPlotInfo is taken only while rowCnt is 0; endPlotInfo always follows the
                    // latest written record.
                    if (rowCnt == 0)
                    {
                        topPlotInfo = el;
                    }
                    rowCnt++;
                    endPlotInfo = el;
                }

                // CreateEnd also runs after an early break from the loop. It does not run when an
                // exception was thrown.
                pbbinFile.CreateEnd(topPlotInfo, endPlotInfo);
            }
            catch (Exception ex)
            {
                LogWriter.Error(ex.Message);
                errorMsg = HistMessageUtil.GetResString("HSTMNG_CREATION_FAILED_PBBIN");
                isException = true;
            }
            finally
            {
                // The write stream is closed on every path, including after an exception.
                pbbinFile.CloseWriteStream();
            }
        }

        #endregion

        #region 一括Pbbin or Ibin作成

        /// <summary>
        /// PBbofファイル生成
        /// </summary>
        /// <param name="cond">検索条件</param>
        /// <param name="ibinFileList">Ibin対象リスト。サマリーのリストと生成するファイルの組</param>
        public void OutputIbin(SearchCondition cond, List<(ArrayList, HistPBbinFile)> ibinFileList)
        {
            searchCond = cond;
            intervalTime = searchCond.outputInterval / ProgressNumPerRecord;
            startTime = searchCond.searchBeginTimeLocal;
            endTime = searchCond.searchEndTimeLocal;
            rowsCnt = searchCond.numberOfRows;
            byEachDay = searchCond.byEachDay;
            startDay = new DateTime(startTime.Year, startTime.Month, startTime.Day);
            isAllPeriod = searchCond.isAllPeriod;
            EngValueConvertNone = true;

            CreateCancelForm();
            SetCancelFormWindowPosition();

            Thread t1 = new Thread(new ThreadStart(DoCancelFormShowDialog));
            t1.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
            t1.CurrentCulture = Thread.CurrentThread.CurrentCulture;
            t1.Start();

            maxPBBinFileCount = ibinFileList.Count;
            // The true flag selects the Ibin dialog title.
            SetCancelFormProgressMsg(true, 0, 0);

            ProjectManager prjMng = new ProjectManager();
            // The project comes from the first summary of the first group of summaries.
            var summary = (HistoricalSummary)ibinFileList[0].Item1[0];
            if (!searchCond.isSearchBackupHist)
            {
                prjMng.LoadProject(summary.confFileId);
            }
            else
            {
                var accesser = HistoryAccessor.GetInstance(null, searchCond.isSearchBackupHist);
                var backupPath = summary.GetBackupTalsaroPath();
                var projFile = accesser.GetProjectFileById(backupPath, summary.confFileId);
                prjMng.LoadProject(projFile);
            }
            
            projectConfig = prjMng.GetProjectConfig();

            DoCreateBatchIbinHist(ibinFileList);
        }

        /// <summary>
        /// PBbofファイル生成
        /// </summary>
        /// <param name="ibinFileList">Ibin対象リスト。サマリーのリストと生成するファイルの組</param>
        private void DoCreateBatchIbinHist(List<(ArrayList, HistPBbinFile)> ibinFileList)
        {
            searchResult = HistoryAccessor.RESULT_ENUM.RUN;
            isException = false;

            int maxFileProgress = 0;
            int fileProgress = 0;
            for (int i = 0; i < ibinFileList.Count; i++)
            {
                // Only the first summary of each list is used to size the progress bar, because
                // that summary drives the merge loop in CreateBatchIbinFile.
                BinaryReader hisBinaryReader = OpenHistoricalSummay((HistoricalSummary)ibinFileList[i].Item1[0]);
                if (hisBinaryReader == null)
                {
                    HistoricalSummary item = (HistoricalSummary)ibinFileList[i].Item1[0];
                    string message = string.Format("{0}({1})", item.historicalId, item.historicalSubId);
                    errorMsg = string.Format(HistMessageUtil.GetResString("HSTMNG_INVALID_FORMAT_STORED_DATA"), message);      //形式異常なので出力しない
                    isException = true;
                    // Unlike the PBbin path, an open failure here only breaks the loop. No file is
                    // processed, and the run is reported as NG below.
                    break;
                }

                var historicalDataHeader = ReadHistDataHeader(hisBinaryReader);


                fileProgress = historicalDataHeader.dataNum / ProgressNumPerRecord;
                fileProgress += (historicalDataHeader.dataNum % ProgressNumPerRecord) != 0 ? 1 : 0;

                if (maxFileProgress < fileProgress)
                {
                    maxFileProgress = fileProgress;
                }
                hisBinaryReader.Close();
            }

            int childMax = 0;
            int now = 0;
            if (!isException)
            {
                childMax = maxFileProgress * ibinFileList.Count;
                now = 0;
                OnSearchProgressed(0, childMax, now);   // 表示の為に先に進捗表示を更新する

                for (int i = 0; i < ibinFileList.Count; i++)
                {
                    // Same slot scheme as the PBbin path. fileNum is passed 1-based for the
                    // dialog.
                    now = (childMax / ibinFileList.Count) * i;
                    OnSearchProgressed(0, childMax, now);   // 表示の為に先に進捗表示を更新する

                    if (IsCancel == true)
                    {
                        break;
                    }

                    CreateBatchIbinFile(ibinFileList[i].Item1, ibinFileList[i].Item2, childMax, now, (i + 1));
                    if (isException)
                    {
                        break;
                    }
                }
            }

            // This path never sets HistoricalPBbin.
            if (isException == true)
            {
                OnSearchEnd(HistoryAccessor.RESULT_ENUM.NG);      //終了通知
                IsCancel = true;
            }
            else
            {
                OnSearchEnd(IsCancel ? HistoryAccessor.RESULT_ENUM.CANCEL : HistoryAccessor.RESULT_ENUM.NORMAL);      //終了通知
            }

            CloseCancelForm();
        }

        /// <summary>
        /// PBbofファイル生成
        /// </summary>
        /// <param name="summaries">生成するpbbinに利用するサマリーファイル</param>
        /// <param name="pbbinFile">生成するpbbinファイル</param>
        /// <param name="max">処理の最大値</param>
        /// <param name="now">現在の進捗</param>
        /// <param name="fileNum">生成するpbbinに利用するファイルの場所</param>
        private void CreateBatchIbinFile(ArrayList summaries, HistPBbinFile pbbinFile, int max, int now, int fileNum)
        {
            HistoricalSummary summary = null;
            GraphPlotInfo topPlotInfo = null;
            GraphPlotInfo endPlotInfo = null;

            rowCnt = 0;
            fileNo = 1;

            int nowByRow = 0;

            bool retBool = false;

            GroupConfig gc = null;

            // Any existing output file is deleted first, so the file is written from scratch.
            if (File.Exists(pbbinFile.PBbinFilePath) == true)
            {
                File.Delete(pbbinFile.PBbinFilePath);
            }
            string pbbinFileName = Path.GetFileName(pbbinFile.PBbinFilePath);

            #region バイナリリーダーを開く
            // Each entry holds an open reader, its record count from the header, and its summary.
            // groupIds collects the distinct group IDs, which decide how many records a complete
            // row needs.
            List<(BinaryReader, int, HistoricalSummary)> binaryReaders = new List<(BinaryReader, int, HistoricalSummary)>();
            List<int> groupIds = new List<int>();

            for (int i = 0; i < summaries.Count; i++)
            {
                summary = (HistoricalSummary)summaries[i];
                BinaryReader hisBinaryReader = OpenHistoricalSummay(summary);
                if (hisBinaryReader == null)
                {
                    string message = string.Format("{0}({1})", summary.historicalId, summary.historicalSubId);
                    errorMsg = string.Format(HistMessageUtil.GetResString("HSTMNG_INVALID_FORMAT_STORED_DATA"), message);      //形式異常なので出力しない
                    isException = true;
                    return;
                }

                var historicalDataHeader = ReadHistDataHeader(hisBinaryReader);

                binaryReaders.Add((hisBinaryReader,historicalDataHeader.dataNum, summary));
                // summary.groupConfig must already be set by the caller, because nothing in this
                // method assigns it.
                if (groupIds.Contains(summary.groupConfig.GroupID) == false)
                {
                    groupIds.Add(summary.groupConfig.GroupID);
                }
            }
            #endregion

            try
            {
                int j = 0;

                // Per reader, the first list counts records already consumed, and the second holds
                // a read-ahead record whose time was later than the base record it was compared
                // with. That record is kept for comparison in later rows.
                List<int> binaryReadersItem2Counter = new List<int>();
                List<GraphPlotInfo> beforeVerifyPlotInfos = new List<GraphPlotInfo>();
                List<GraphPlotInfo> plotInfos = new List<GraphPlotInfo>();

                for (int i = 0; i < binaryReaders.Count; i++)
                {
                    binaryReadersItem2Counter.Add(0);
                    beforeVerifyPlotInfos.Add(null);
                }

                // The first summary drives the merge: there is one iteration per record in it, and
                // maxRow is its record count.
                int maxRow = binaryReaders[0].Item2;
                for (int i = 0; i < binaryReaders[0].Item2; i++)              //ファイルを回す
                {
                    // 時間を更新する
                    if (i % ProgressNumPerRecord == 0)
                    {
                        nowByRow = i / ProgressNumPerRecord;
                        OnSearchProgressed(0, max, now + nowByRow);
                    }
                    //ダイアログの進捗を更新
                    SetCancelFormProgressMsg(true, fileNum, (i * 100 / maxRow));

                    plotInfos.Clear();

                    // One base record is read per iteration; every other reader is matched against
                    // its DateTimeGMT.
                    GraphPlotInfo basePlotInfo = ReadHistDataPlot(binaryReaders[0].Item3, binaryReaders[0].Item1);
                    GraphPlotInfo verifyPlotInfo = null;
                    plotInfos.Add(basePlotInfo);
                    binaryReadersItem2Counter[0]++;
                    var dtOfBasePlotInfo = ConvertCSVLocalTime(basePlotInfo.DateTimeGMT);

                    bool isAdd = false;

                    for (j = 1; j < binaryReaders.Count; j++)
                    {
                        isAdd = false;

                        // A held record is handled in one of four ways. If its group is already in
                        // the row, it is kept. If its time equals the base time, it joins the row
                        // and is cleared. If it is later than the base, the loop over the
                        // remaining readers stops for this row. If it is earlier, it is dropped.
                        if (beforeVerifyPlotInfos[j] != null)
                        {
                            verifyPlotInfo = beforeVerifyPlotInfos[j];
                            if (plotInfos.Find(x => x.GroupId == verifyPlotInfo.GroupId) != null)
                            {
                                // 過去データが同じグループを持つ
                                isAdd = true;
                            }
                            else if (verifyPlotInfo.DateTimeGMT == basePlotInfo.DateTimeGMT)
                            {
                                // 出力対象
                                plotInfos.Add(verifyPlotInfo);

                                isAdd = true;
                                beforeVerifyPlotInfos[j] = null;
                            }
                            else if (basePlotInfo.DateTimeGMT < verifyPlotInfo.DateTimeGMT)
                            {
                                // 他のヒストリのほうが過去
                                break;
                            }
                            else
                            {
                                // 出力済み
                                beforeVerifyPlotInfos[j] = null;
                            }
                        }

                        if (isAdd == false)
                        {
                            // Reads forward from where this reader stopped. Records older than the
                            // base are consumed and dropped. An equal time joins the row, and a
                            // later time is held for the next rows. The scan stops as soon as the
                            // row already holds this summary's group.
                            for (int k = binaryReadersItem2Counter[j]; k < binaryReaders[j].Item2; k++)
                            {
                                if (plotInfos.Find(x => x.GroupId == binaryReaders[j].Item3.groupId) != null)
                                {
                                    // 過去データが同じグループを持つ
                                    isAdd = true;
                                    break;
                                }

                                verifyPlotInfo = ReadHistDataPlot(binaryReaders[j].Item3, binaryReaders[j].Item1);
                                binaryReadersItem2Counter[j]++;
                                if (verifyPlotInfo.DateTimeGMT == basePlotInfo.DateTimeGMT)
                                {
                                    // 出力対象
                                    plotInfos.Add(verifyPlotInfo);

                                    isAdd = true;
                                    break;
                                }
                                else if (basePlotInfo.DateTimeGMT < verifyPlotInfo.DateTimeGMT)
                                {
                                    // 他のヒストリのほうが過去 ⇒ 次回使うために持っておく
                                    beforeVerifyPlotInfos[j] = verifyPlotInfo;

                                    isAdd = false;
                                    break;
                                }
                            }
                        }

                        if (isAdd == false)
                        {
                            // When this reader gave no record, later readers are still tried only
                            // if one of them shares its group. For example, with groups A, B, B, a
                            // miss on the first B reader moves on to the second; a miss on the
                            // second stops the row.
                            var lastIndex = binaryReaders.FindLastIndex(x => x.Item3.groupId == binaryReaders[j].Item3.groupId);
                            if (lastIndex < 0 || lastIndex <= j)
                            {
                                break;
                            }
                        }
                    }

                    // A row is written only when it holds exactly one record per distinct group.
                    // For example, 3 groups need 3 records; otherwise the base record is skipped.
                    if (groupIds.Count == plotInfos.Count)
                    {
                        //１行出力
                        retBool = pbbinFile.WriteRecordForMulti(plotInfos);
                        // rowCnt is incremented before the write result is checked.
                        rowCnt++;

                        if (retBool == false)
                        {
                            LogWriter.Error("HistoryFilePBAccessor::CreateBatchIbinFile() retBool == false. {0}", pbbinFileName);
                            isException = true;
                            errorMsg = HistMessageUtil.GetResString("HSTMNG_CREATION_FAILED_PBBIN");
                            break;
                        }
                    }
                }

                // An output with no rows is only logged and is not reported as an error.
                if (rowCnt == 0)
                {
                    LogWriter.Error("HistoryFilePBAccessor::CreateBatchIbinFile() output rowCnt = 0. {0}", pbbinFileName);
                }
            }
            catch (Exception ex)
            {
                // summary here is the last one opened, not necessarily the reader that threw.
                LogWriter.Error("HistoryFilePBAccessor::CreateBatchIbinFile() Exception:{3}{0}{3}StackTrace:{3}{1}{3}File:{2}", ex.Message, ex.StackTrace, summary.saveFilePath, Environment.NewLine);
                errorMsg = HistMessageUtil.GetResString("HSTMNG_CREATION_FAILED_PBBIN");
                isException = true;

                return;
            }
            finally
            {
                // The finally block also runs after the return in the catch block. It closes every
                // opened reader and the write stream, then calls CreateEnd with topPlotInfo and
                // endPlotInfo, which this method never assigns.
                if(binaryReaders != null)
                {
                    for (int i = 0; i < binaryReaders.Count; i++)
                    {
                        binaryReaders[i].Item1.Close();
                    }
                }

                pbbinFile.CloseWriteStream();
                pbbinFile.CreateEnd(topPlotInfo, endPlotInfo);
            }
        }
        #endregion

        /// <summary>
        /// ヒストリーファイルと集計ファイルからヒストリー（dataファイル）を開く。
        /// </summary>
        /// <param name="summary">ヒストリーサマリー</param>
        /// <returns>開いたファイルのバイナリーリーダー。開けなかった場合はnullを返す。</returns>
        public BinaryReader OpenHistoricalSummay(HistoricalSummary summary)
        {
            try
            {
                string target = summary.saveFilePath;

                // The file is opened read-only with FileShare.ReadWrite, so it can be read while
                // another handle has it open for writing. The caller owns the returned reader and
                // must close it.
                FileStream fs = new FileStream(target, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                BinaryReader stream = new BinaryReader(fs);

                return stream;
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistFileAccessor::GetHistDataList() exception=<{0}>", ex.Message);
                // Any failure, such as a missing file or a denied access, is logged and turned
                // into null; callers treat null as a format error for that summary.
                return null;
            }
        }

        /// <summary>
        /// 進捗を更新する
        /// </summary>
        /// <param name="isIbin">Ibin出力かどうか</param>
        /// <param name="now">処理中のファイル番号</param>
        /// <param name="per">表示したい値</param>
        private void SetCancelFormProgressMsg(bool isIbin,int now, int per)
        {
            // The progress text combines the total file count, the current file number and the
            // percent. The title depends on isIbin.
            string nowMsg = string.Format(HistMessageUtil.GetResString("HSTMNG_LOAD_STORED_DATA_PB_PROGRESS"), maxPBBinFileCount, now, per);
            string title = (isIbin) ? HistMessageUtil.GetResString("HSTMNG_LOAD_STORED_DATA_PBIBIN") : HistMessageUtil.GetResString("HSTMNG_LOAD_STORED_DATA_PB");

            SetCancelFormMessage(title + "  " + nowMsg);
        }

        /// <summary>
        /// Starts as an empty setting and is replaced only when a PBbin batch finishes without an
        /// error.
        /// </summary>
        public HistoricalPBbinSetting HistoricalPBbin { get; private set; } = new HistoricalPBbinSetting();
    }
}
