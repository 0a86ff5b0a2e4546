/*
 * Searches and reads a folder-based history store laid out as Project#, Server#, Driver# and
 * Group# directories. It collects history summaries, decodes alarm records from binary alarm
 * files, builds long-term trend plots, exports batch CSV files and runs value searches; it also
 * backs up and deletes history files and manages view-setting and guide-band files. Most searches
 * follow one path: a public entry stores the condition in searchCond, then either starts the
 * matching Do* worker on a new thread (when an end callback is registered) or runs it inline and
 * returns the result list. Workers descend through SearchProjectFolder, SearchServerFolder and
 * SearchDriverFolder into SearchGroupFolder or the alarm readers, fill shared fields such as
 * summaryList and alarmList, and finish by calling OnSearchEnd and finishSearchCallback. The
 * cancel form and isCancelFlag are shared state polled by the loops, so CreateCancelForm must run
 * before a search and SetIsCancel resets the flag afterwards.
 */
using System;
using Talsaro.Utility.Log;
using System.Collections;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using System.Threading;
using System.IO;
using Talsaro.App.Common;
using System.Xml;
using System.Xml.Serialization;
using Talsaro.App.PrjManager;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Windows.Forms;
using Talsaro.App.HistManager;
using System.Collections.Generic;

namespace Talsaro.App.HistManager {
	/// <summary>
	/// ファイルベースの履歴アクセサクラス
	/// </summary>
	public class HistFileAccessor : HistoryAccessor {
		/// <summary>
		/// Chooses which list file and which INI section GetNameByIdStr reads when it turns a
		/// folder id into a display name for one level of the hierarchy.
		/// </summary>
		protected enum TARGET_LEVEL {
			PROJECT = 0,
			SERVER = 1,
			DRIVER = 2,
			GROUP = 3
		}

		/// <summary>
		/// CreateTempFolder joins these two names under the project's historical path, giving
		/// HistoricalPath\Temp\Csv\&lt;host&gt;\&lt;timestamp&gt; as the work folder for batch CSV
		/// output.
		/// </summary>
		protected const string TEMP_FOLDER = "Temp";
		protected const string CSV_FOLDER = "Csv";
		/// <summary>
		/// Per-run work folder made by CreateTempFolder; the data file and header files of a CSV
		/// export are written here, and DeleteTempFolder removes it when the export is cancelled.
		/// </summary>
		protected string saveTempPath = "";

		// 業務情報フォルダ
		protected string workPath = "";

		/// <summary>
		/// HistoricalSummary results of the folder walk, appended by SearchHistoricalData. Each
		/// worker replaces it with a new list before it starts the walk, and
		/// GetLongTermHistoricalData sets it to null once the plots are built, so
		/// GetHistSummaryList can return null afterwards.
		/// </summary>
		protected ArrayList summaryList;
		/// <summary>
		/// AlarmInfo results of an alarm search. The readers take list lines and records from the
		/// end backwards, and its Count is compared with cond.alarmCount to stop early and to raise
		/// HasBeenOverAlarmCountLimit.
		/// </summary>
		protected ArrayList alarmList;
		/// <summary>
		/// Long-term trend plots built by GetLongTermHistoricalData and returned by
		/// GetLongTermHistDataPlotList and by the synchronous GetLongTermHist path.
		/// </summary>
		protected ArrayList plotList;
		/// <summary>
		/// Paths of finished CSV files, appended by openHeaderStreamWriter each time a header file
		/// is completed; DoCreateBatchCsvHist sets it to null when the export fails.
		/// </summary>
		protected ArrayList csvFilePathList;
		/// <summary>
		/// Temp CSV paths handed to GetBatchCsvHistData; GetBatchCsvHistricalData moves each to
		/// saveCsvFilePath and then deletes the folder of the first entry.
		/// </summary>
		protected ArrayList readCsvFilePathList;
		protected string saveCsvFilePath;
		/// <summary>
		/// Time of the last record written while an output interval is set; a record closer than
		/// intervalTime to it is not written. It is reset to the epoch after every CSV run, so the
		/// first record of the next run always passes the interval test.
		/// </summary>
		protected DateTime intervalBaseDate = new DateTime(1970, 1, 1, 0, 0, 0);

		/// <summary>
		/// Configuration id of the summary being processed. A change in this id makes the CSV and
		/// value-search loops reload the group config; -1 means nothing loaded yet, so
		/// SearchValueData always loads a config for its first summary.
		/// </summary>
		private int confFileId = -1;

		protected string fileName = string.Empty;
		/// <summary>
		/// Name of the data-only file that openDataStreamWriter writes in the temp folder;
		/// openHeaderStreamWriter writes a header file at filePath, appends this file to it and
		/// then deletes it.
		/// </summary>
		protected string connectFileName = "connect.csv";
		protected string filePath = string.Empty;
		/// <summary>
		/// Output interval in whole seconds, from outputInterval given in milliseconds by integer
		/// division; 1500 ms becomes 1 and anything under 1000 ms becomes 0, which turns thinning
		/// off.
		/// </summary>
		protected int intervalTime;

		/// <summary>
		/// Local-time bounds of a bounded CSV export; records before startTime are skipped and the
		/// first record after endTime ends the current summary.
		/// </summary>
		protected DateTime startTime;
		protected DateTime endTime;

		/// <summary>
		/// Midnight of the day whose rows are going into the current file; with byEachDay set, a
		/// record on a later day closes the file and starts a new one.
		/// </summary>
		protected DateTime startDay;
		/// <summary>
		/// Writer for whichever file is open, the data file or a header file. Null means no file is
		/// open; closeStreamWriter sets it back to null even when Close throws an IOException.
		/// </summary>
		protected StreamWriter CSVWriter;
		/// <summary>
		/// CSV formatter, recreated for each data file and each header file with the group config
		/// and the search condition.
		/// </summary>
		protected HistBatchCSVWriter csv;
		/// <summary>
		/// rowsCnt is the row limit per output file from numberOfRows, and rowCnt counts rows in
		/// the current file. rowCnt is incremented before the comparison, so a limit of 0 never
		/// matches and files are then split only by day, config change or the end of the window.
		/// </summary>
		protected int rowsCnt;
		protected int rowCnt;
		/// <summary>
		/// Sequence number passed to the CSV file-name builder and post-incremented for each header
		/// file; CreateBatchCsvFile resets it to 1 at the start of a run.
		/// </summary>
		protected int fileNo = 1;
		protected bool byEachDay;

		/// <summary>
		/// Summary rows passed to the CSV writer for the file header; setSummaryInfo fills only the
		/// first two of the ten slots.
		/// </summary>
		protected CSV_OUTPUT_SUMMARY_INFO[] csvSummaryInfo = new CSV_OUTPUT_SUMMARY_INFO[10];

		/// <summary>
		/// Latest local start time of a block whose header file was already written.
		/// openHeaderStreamWriter returns without writing when a block's first row is not later
		/// than this, and the value is reset after each CSV run.
		/// </summary>
		protected DateTime outputEndDate = DateUtil.ConvertToLocalDateTime(new DateTime(1970, 1, 1, 0, 0, 0));

		/// <summary>
		/// Condition of the current search; the Do* workers read it from this field because thread
		/// entry points take no arguments, so it must be set before a worker starts.
		/// </summary>
		protected SearchCondition searchCond;

		/// <summary>
		/// Progress and cancel dialog shared by every operation of this accessor; CreateCancelForm
		/// replaces it with a new instance for each operation.
		/// </summary>
		private CancelForm cancelForm;

		// キャンセルフォームが有効かを返す
        private bool IsCancelFormEnabled
        {
            // The form needs a host Application; with none, the cancel-form helpers do nothing and
            // cancellation is carried by isCancelFlag alone.
            get
            {
                return this.Application != null;
            }
        }

        // キャンセルするか設定/取得する
		public override bool IsCancel {
			// Each read copies the form's flag into isCancelFlag so a worker loop sees the user's
			// click on the form; without a form the last value stored through SetIsCancel is
			// returned.
			get {
				if (IsCancelFormEnabled && cancelForm != null) {
					isCancelFlag = cancelForm.IsCancel;
				}
				return isCancelFlag;
			}
			// Writes go through SetIsCancel so that the form's flag is changed on the form's own
			// UI thread.
			set{
				this.SetIsCancel(value);
			}
		}

		/// <summary>
		/// Copy of the condition's all-period switch; when true, CreateBatchCSVFileFromHistData
		/// writes records without the start and end time filter.
		/// </summary>
		protected bool isAllPeriod;

		/// <summary>
		/// Set by CSV and value-search steps when an I/O error, failed write or range error occurs;
		/// loops check it to stop, and the workers then report NG and mark the operation as
		/// cancelled.
		/// </summary>
		protected bool isException;

		/// <summary>
		/// Holds the value-search condition decoded by SetValueSearchCondition, the running maximum
		/// or minimum and the list of matching summaries.
		/// </summary>
		protected HistFileAccessorValue valueSearch;

		/// <summary>
		/// Results of the bulk search, one pair per HISTORICAL condition, holding the condition and
		/// the summary list it produced, in condition order.
		/// </summary>
		private List<ValueTuple<SearchCondition,ArrayList>> multiSummaryList;
		/// <summary>
		/// Delegate types used to re-invoke CloseCancelForm and SetIsCancel on the form's thread
		/// when they are called from a worker thread.
		/// </summary>
		private delegate void CloseCancelFormCallback();
		private delegate void SetIsCancelCallback(bool isCancel);

		/// <summary>
		/// Results of the bulk search for ALARM conditions, each paired with its own alarm list;
		/// null until the first bulk search.
		/// </summary>
		private List<ValueTuple<SearchCondition, ArrayList>> multiAlarmList;

        /// <summary>
        /// When true, SearchHistoricalData does not report progress for each summary, because the
        /// caller reports progress per condition and the two counters would overwrite each other on
        /// the form.
        /// </summary>
        private bool isGroupProgress = false;
		/// <summary>
		/// フォルダベースの履歴トレンドアクセッサクラスのコンストラクタ
		/// </summary>
		public HistFileAccessor() : base() {
			// The value-search holder is created once here and reused; SetValueSearchCondition
			// overwrites its fields before every value search.
			valueSearch = new HistFileAccessorValue();
		}

		/// <summary>
		/// Thread body for backup and delete: the form is shown modally on this helper thread while
		/// the caller's thread does the work, and the caller ends the dialog through
		/// CloseCancelForm, which switches to the form's thread with Invoke when needed.
		/// </summary>
		protected void DoCancelFormShowDialog()
		{
			if (this.IsCancelFormEnabled)
			{
				cancelForm.ShowDialog();
			}
		}

		/// <summary>
		/// 履歴サマリーを取得
		/// </summary>
		/// <param name="cond">検索条件</param>
		/// <returns>検索結果リスト</returns>
		public override ArrayList SearchHistSummary(SearchCondition cond) {
			// Stored before anything else because DoSearchHistSummary reads the condition from
			// this field rather than from a parameter.
			this.searchCond = cond;

			//表示が終わっていないCancelFormがあったら処理してはいけない。
			if (this.IsCancelFormActive())
			{
				// A null here looks the same to the caller as the null returned by the
				// asynchronous path; only this log line tells the two apart.
				LogWriter.Log("SearchHistSummary() - IsCancelFormActive => return null");
				return null;
			}

			//ここでCancelFormを生成する
			//CancelFormが生成されていないと何回も開始される恐れがあります
			this.CreateCancelForm();  

			this.isGroupProgress = false;
			// With an end callback the search runs on a new thread that copies the caller's UI
			// culture and culture so resource strings and date parsing match; results arrive
			// through finishSearchCallback and GetHistSummaryList, and the form is shown without
			// blocking after the thread starts.
			if (this.GetHasEndCallbackMethod())
			{
				ThreadStart thr = new ThreadStart(this.DoSearchHistSummary);
				Thread th = new Thread(thr);
				th.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
				th.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
				th.Start();

				this.SetCancelFormWindowPosition();
				this.ShowCancelForm();
			}
			else
			{
				// Without a callback the walk runs on this thread and the filled list is returned
				// directly, with the result only visible through OnSearchEnd.
				this.DoSearchHistSummary();
				return this.summaryList;
			}

			// Asynchronous path: the list is not ready yet, so null is returned and the caller
			// must wait for the callback.
			return null;
		}

		/// <summary>
		/// 履歴サマリーリストを取得する
		/// </summary>
		/// <returns></returns>
		public override ArrayList GetHistSummaryList() {
			return this.summaryList;
		}

		/// <summary>
		/// Result rule: NG when any step set searchResult to NG or the summary limit was passed,
		/// otherwise CANCEL when cancelled, otherwise OK. For example, a cancel after two groups
		/// with no errors gives CANCEL, and the summaries of those two groups stay in summaryList.
		/// </summary>
		private void DoSearchHistSummary()
		{
			// RUN marks the search as in progress; the steps below only ever change it to NG, so
			// any other value left here at the end counts as success.
			this.searchResult = RESULT_ENUM.RUN;
			this.HasBeenOverHistSummaryCountLimit = false;

			this.summaryList = new ArrayList();
			SearchProjectFolder(searchCond.searchTargetPath, searchCond, SEARCH_TYPE.HISTORICAL);

			RESULT_ENUM result = (this.searchResult != RESULT_ENUM.NG)
									? (this.IsCancel ? RESULT_ENUM.CANCEL : RESULT_ENUM.OK) : RESULT_ENUM.NG;
			if(this.HasBeenOverHistSummaryCountLimit)
            {
				result = RESULT_ENUM.NG;
				LogWriter.Warn("HistFileAccessor::DoSearchHistSummary() error reason=SEARCH_HIST_SUMMARY_COUNT_OVER_LIMIT", new object[] { });
            }
			this.OnSearchEnd(result);

			if (this.finishSearchCallback != null)
			{
				LogWriter.Log("HistFileAccessor::DoSearchHistSummary() call finishSearchCallback() {0}", this.IsCancel);
				// The form is closed here only on cancel or NG; on OK it stays open and is passed
				// to the callback receiver as its argument.
				if (this.IsCancel || result == RESULT_ENUM.NG)
				{
					this.CloseCancelForm();
				}
				// Cleared before the callback, so from here IsCancel reads false and cancellation
				// is known only from the result passed to OnSearchEnd.
				SetIsCancel(false);
				this.finishSearchCallback(this.cancelForm);
			}
		}

		/// <summary>
		/// Works only asynchronously: without an end callback, or while an earlier form's timer is
		/// still alive, it returns at once and no search is started.
		/// </summary>
		public override void SearchBulkHistAlarm(List<ValueTuple<SEARCH_TYPE, SearchCondition>> conditions)
        {

			if (IsCancelFormActive() || !this.GetHasEndCallbackMethod())
            {
				LogWriter.Log("SearchBulkHistAlarm() - IsCancelFormActive or no HasEndCallbackMethod");
				return;
            }

			this.CreateCancelForm();
			this.SetCancelFormWindowPosition();
			this.ShowCancelForm();

			this.SetCancelFormMessage(HistMessageUtil.GetResString("HSTMNG_LOAD_STORED_DATA"));
			// The condition list is passed as the thread argument instead of through a field, so
			// each condition keeps its own search type.
			ParameterizedThreadStart threadStart = new ParameterizedThreadStart(this.DoSearchAllHistAlarm);
			Thread th = new Thread(threadStart);
			th.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
			th.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
			th.Start(conditions);
		}

		/// <summary>
		/// Runs HISTORICAL and ALARM conditions in order, each into a fresh result list that is
		/// paired with its condition. It stops at the first cancel, limit hit or NG result; pairs
		/// gathered before the stop stay in the multi lists.
		/// </summary>
		private void DoSearchAllHistAlarm(object argObject)
		{
			List<ValueTuple<SEARCH_TYPE, SearchCondition>> conditions = (List<ValueTuple<SEARCH_TYPE, SearchCondition>>)argObject;

			this.HasBeenOverHistSummaryCountLimit = false;
			this.HasBeenOverAlarmCountLimit = false;
			// Per-summary progress is turned off so that progress on the form advances once per
			// condition.
			this.isGroupProgress = true;

			this.multiSummaryList = new List<ValueTuple<SearchCondition, ArrayList>>();
			this.multiAlarmList = new List<ValueTuple<SearchCondition, ArrayList>>();

			// 進捗用の最大値を取得
			int progressMaxCount = this.GetProgressMaxCount(conditions);
			int count = 0;
			// All ALARM conditions together advance the progress count once, matching
			// GetProgressMaxCount. Example: conditions H, A, A, H give a maximum of 3 and counts
			// 1, 2, 2, 3.
			bool isAddedProgress = false;

			foreach (ValueTuple<SEARCH_TYPE, Talsaro.App.HistManager.SearchCondition> data in conditions)
			{
				if (this.IsCancel || this.HasBeenOverHistSummaryCountLimit)
				{
					break;
				}
				// アラーム取得上限の場合、検索処理を打ち切る
				if (this.HasBeenOverAlarmCountLimit)
				{
					break;
				}

				// Reset for each condition so an earlier success does not hide a failure; the NG
				// check right after the walk reads this value.
				this.searchResult = RESULT_ENUM.RUN;

				//履歴サマリと履歴一覧を検索するときに、2回進捗表示されない様にする

				if (data.Item1 == SEARCH_TYPE.HISTORICAL)
				{
					// A new list per condition, so each pair added below keeps its own list object
					// and later conditions cannot change it.
					this.summaryList = new ArrayList();
					SearchProjectFolder(data.Item2.searchTargetPath, data.Item2, SEARCH_TYPE.HISTORICAL);

					// On NG the loop stops before adding the pair, so the failing condition has no
					// entry in multiSummaryList.
					if(this.SearchResult == RESULT_ENUM.NG)
					{
						break;
					}
					this.multiSummaryList.Add(new ValueTuple<SearchCondition, ArrayList>(data.Item2, this.summaryList));
					count++;
				}
				else if (SEARCH_TYPE.ALARM == data.Item1)
				{
					// The alarm limit in cond.alarmCount applies to this condition's own list, but
					// once it is hit the flag ends the whole loop at the next condition.
					this.alarmList = new ArrayList();
					this.SearchProjectFolder(data.Item2.searchTargetPath, data.Item2, SEARCH_TYPE.ALARM);
					if(this.SearchResult == RESULT_ENUM.NG)
					{
						break;
					}
					this.multiAlarmList.Add(new ValueTuple<SearchCondition, ArrayList>(data.Item2, this.alarmList));
					if (!isAddedProgress)
					{
						count++;
						isAddedProgress = true;
					}
				}

				// The alarm readers also report progress per record, so during an alarm condition
				// the form shows record progress until this call puts back the per-condition
				// count.
				this.OnSearchProgressed(0, progressMaxCount, count);
			}

			RESULT_ENUM resultEnum = SearchResult == RESULT_ENUM.NG ? RESULT_ENUM.NG : (IsCancel ? RESULT_ENUM.CANCEL : RESULT_ENUM.OK);


			// 履歴サマリ取得上限の場合、NGにする
			if (this.HasBeenOverHistSummaryCountLimit)
            {
				resultEnum = RESULT_ENUM.NG;
				LogWriter.Warn("HistFileAccessor::DoSearchAllHistSummaryAndAlarm() error reason=SEARCH_HIST_SUMMARY_COUNT_OVER_LIMIT", new object[] { });
			}
			// アラーム取得上限の場合、NGにする
			else if (this.HasBeenOverAlarmCountLimit)
            {
				resultEnum = RESULT_ENUM.NG;
				LogWriter.Warn("HistFileAccessor::DoSearchAllHistSummaryAndAlarm() error reason=SEARCH_ALARM_COUNT_OVER_LIMIT", new object[] { });
			}

			this.OnSearchEnd(resultEnum);

			LogWriter.Log("HistFileAccessor::DoSearchAllHistSummaryAndAlarm() call finishSearchCallback() {0}", this.IsCancel);
			// Same rule as DoSearchHistSummary: the form is closed here only on cancel or NG, and
			// the flag is cleared before the callback runs.
			if (this.IsCancel || resultEnum == RESULT_ENUM.NG)
			{
				this.CloseCancelForm();
			}
			SetIsCancel(false);
			if (this.finishSearchCallback != null)
			{
				this.finishSearchCallback(this.cancelForm);
			}
		}

        /// <summary>
        /// Counts one step per HISTORICAL condition plus a single step for all ALARM conditions
        /// together; DoSearchAllHistAlarm uses the same rule, so the bar reaches its maximum when
        /// every condition has run.
        /// </summary>
        private int GetProgressMaxCount(List<ValueTuple<SEARCH_TYPE, SearchCondition>> conditions)
        {
			int count = 0;
			bool isAddedProgress = false;

			foreach (ValueTuple<SEARCH_TYPE, Talsaro.App.HistManager.SearchCondition> data in conditions)
			{
				// 履歴サマリと履歴一覧を検索するときに、2回進捗表示されない様にする

				if (data.Item1 == SEARCH_TYPE.HISTORICAL)
				{
					count++;
				}
				else if (SEARCH_TYPE.ALARM == data.Item1)
				{
					//アラームは最大値が決定ができないので1回だけ数える
					if (!isAddedProgress)
					{
						count++;
						isAddedProgress = true;
					}
				}
			}
			return count;
		}


        /// <summary>
        /// Returns the pairs of the last bulk search; null until a bulk search has started.
        /// </summary>
        public override List<ValueTuple<SearchCondition, ArrayList>> GetMultiSummaryList()
        {
			return this.multiSummaryList;
        }

        /// <summary>
        /// Returns the alarm pairs of the last bulk search; null until a bulk search has started.
        /// </summary>
        public override List<ValueTuple<SearchCondition, ArrayList>> GetMultiAlarmList()
        {
			return this.multiAlarmList;
        }

        /// <summary>
        /// Looks up a display name for idStr, the folder suffix text used as the key as is, in the
        /// level's list file inside targetPath under that level's section. A missing file or key
        /// gives an empty name, and the 128-character buffer cuts longer names.
        /// </summary>
        private string GetNameByIdStr(string idStr, TARGET_LEVEL targetLevel, string targetPath) {
			string listFilePath = "";
			string targetSection = "";

			switch(targetLevel) {
				case TARGET_LEVEL.PROJECT:
					listFilePath = Path.Combine(targetPath, "Project.lst");
					targetSection = "PROJECT_INFO";
					break;
				case TARGET_LEVEL.SERVER:
					listFilePath = Path.Combine(targetPath, "Server.lst");
					targetSection = "SERVER_INFO";
					break;
				case TARGET_LEVEL.DRIVER:
					listFilePath = Path.Combine(targetPath, "Driver.lst");
					targetSection = "DRIVER_INFO";
					break;
				case TARGET_LEVEL.GROUP:
					listFilePath = Path.Combine(targetPath, "Group.lst");
					targetSection = "GROUP_INFO";
					break;
			}

			StringBuilder name = new StringBuilder(128);
			// INI-style lookup with an empty default; the returned text is whatever the buffer
			// holds after the call.
			Win32.GetPrivateProfileString(targetSection, idStr, "", name, 128, listFilePath);
			return name.ToString();
		}

		/// <summary>
		/// Start of the folder walk. A missing root returns without touching searchResult, so the
		/// worker reports OK with an empty list. One HistoricalSummary instance is passed down the
		/// walk and receives each level's id and name before that level's children are searched.
		/// </summary>
		protected virtual void SearchProjectFolder(string historicalPath, SearchCondition cond, SEARCH_TYPE searchType) {
			if (!Directory.Exists(historicalPath)) {
				return;
			}

			string[] projectDirs = Directory.GetDirectories(historicalPath + Path.DirectorySeparatorChar, "Project#*");
			HistoricalSummary histSummary = new HistoricalSummary();

			for(int i=0; i<projectDirs.Length; i++) {
                if (this.IsCancel)
                {
                    break;
                }
				// The id is the directory path with the root\Project# prefix removed;
				// root\Project#000012 gives "000012", which parses to 12 and must equal
				// cond.projectId. Folder names whose rest is not an integer are skipped.
				string preName = Path.Combine(historicalPath, "Project#");
				string workId = projectDirs[i].Replace(preName, "");
				string workIdStr = workId;
				string name = GetNameByIdStr(workIdStr, TARGET_LEVEL.PROJECT, historicalPath);
				int idInt = -1;
				if(int.TryParse(workIdStr, out idInt)) {
					if(idInt.Equals(cond.projectId)) {
						histSummary.projectId = idInt;
						histSummary.projectName = name;
						this.SearchServerFolder(projectDirs[i], cond, histSummary, searchType);
					}
				}
			}
		}

		/// <summary>
		/// Same matching as the project level, one level down: a Server# folder is followed only
		/// when its number equals cond.serverId, and its name comes from the project folder's list
		/// file.
		/// </summary>
		private void SearchServerFolder(string projectPath, SearchCondition cond, HistoricalSummary histSummary, SEARCH_TYPE searchType) {
			string[] serverDirs = Directory.GetDirectories(projectPath, "Server#*");

			for(int i=0; i<serverDirs.Length; i++) {
                if (this.IsCancel)
                {
                    break;
                }
				string preName = Path.Combine(projectPath, "Server#");
				string workId = serverDirs[i].Replace(preName, "");
				string workIdStr = workId;
				string name = GetNameByIdStr(workIdStr, TARGET_LEVEL.SERVER, projectPath);
				int idInt = -1;
				if(int.TryParse(workIdStr, out idInt)) {
					if(idInt.Equals(cond.serverId)) {
						histSummary.serverId = idInt;
						histSummary.serverName = name;
						this.SearchDriverFolder(serverDirs[i], cond, histSummary, searchType);
					}
				}
			}
		}

		/// <summary>
		/// At the driver level the search type picks the reader: HISTORICAL goes on into Group#
		/// folders, ALARM reads the driver's alarm files through the overridable stream hooks, and
		/// ALARM_FROM_OLD uses SearchAlarmDataFromOldFile. Other search types read nothing.
		/// </summary>
		private void SearchDriverFolder(string serverPath, SearchCondition cond, HistoricalSummary histSummary, SEARCH_TYPE searchType) {
			string[] driverDirs = Directory.GetDirectories(serverPath, "Driver#*");

			for(int i=0; i<driverDirs.Length; i++) {
                if (this.IsCancel)
                {
                    break;
                }
				string preName = Path.Combine(serverPath, "Driver#");
				string workId = driverDirs[i].Replace(preName, "");
				string workIdStr = workId;
				string name = GetNameByIdStr(workIdStr, TARGET_LEVEL.DRIVER, serverPath);
				int idInt = -1;
				if(int.TryParse(workIdStr, out idInt)) {
					if(idInt.Equals(cond.driverId)) {
						histSummary.driverId = idInt;
						histSummary.driverName = name;
						switch (searchType)
						{
							case SEARCH_TYPE.HISTORICAL:
								this.SearchGroupFolder(driverDirs[i], cond, histSummary);
								break;
							case SEARCH_TYPE.ALARM:
								// Alarms are read for backup searches, or when the loaded project
								// config has this project id and contains both the server and the
								// driver; otherwise a driver folder left on disk after the driver
								// was removed from the config yields no alarms.
								if (cond.isSearchBackupHist || (
									this.projectConfig.ProjectId == histSummary.projectId
									&& this.projectConfig.GetServerById(histSummary.serverId) != null
									&& this.projectConfig.GetServerById(histSummary.serverId).GetDriverById(histSummary.driverId) != null)
                                    )
								{
									this.SearchAlarmData(driverDirs[i], cond);
                                }
								
								break;
							// Same config check as the ALARM case, applied before the older reader
							// is used.
							case SEARCH_TYPE.ALARM_FROM_OLD:
								if (cond.isSearchBackupHist || (
									this.projectConfig.ProjectId == histSummary.projectId
									&& this.projectConfig.GetServerById(histSummary.serverId) != null
									&& this.projectConfig.GetServerById(histSummary.serverId).GetDriverById(histSummary.driverId) != null)
								)
								{
									this.SearchAlarmDataFromOldFile(driverDirs[i], cond);
								}
								break;
							default:
								break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Last level of the HISTORICAL walk: each Group# folder whose number equals cond.groupId
		/// is read by SearchHistoricalData, so normally at most one folder per driver is read.
		/// </summary>
		private void SearchGroupFolder(string driverPath, SearchCondition cond, HistoricalSummary histSummary) {

			if (!Directory.Exists(driverPath))
			{
				return;
			}

			string[] groupDirs = Directory.GetDirectories(driverPath, "Group#*");
			for(int i=0; i<groupDirs.Length; i++) {
                if (this.IsCancel)
                {
                    break;
                }
				string preName = Path.Combine(driverPath, "Group#");
				string workId = groupDirs[i].Replace(preName, "");
				string workIdStr = workId;
				string name = GetNameByIdStr(workIdStr, TARGET_LEVEL.GROUP, driverPath);
				int idInt = -1;
				if(int.TryParse(workIdStr, out idInt)) {
					if(idInt.Equals(cond.groupId)) {
						histSummary.groupId = idInt;
						histSummary.groupName = name;
						this.SearchHistoricalData(groupDirs[i], cond, histSummary);
					}
				}
			}
		}

		/// <summary>
		/// Loads every summary of one group folder through a HistoryListAccessor, stamps each with
		/// the ids and names gathered on the way down and appends it to summaryList. A load error
		/// sets NG; more summaries than the limit sets the limit flag and adds none of them; other
		/// exceptions are only logged and leave searchResult as it was.
		/// </summary>
		protected void SearchHistoricalData(string groupPath, SearchCondition cond, HistoricalSummary histSummary) {

			// A non-zero row count or display term selects the stored-data loading message;
			// otherwise the searching message is shown on the form.
			if (cond.numberOfRows != 0 || cond.displayTermType != 0)
			{
				SetCancelFormMessage(HistMessageUtil.GetResString("HSTMNG_LOAD_STORED_DATA"));
			}
			else
			{
				SetCancelFormMessage(HistMessageUtil.GetResString("HISTMNG_SEARCHING_HISTDATA_MSG"));
			}

			try
			{
				SummarySearchCondition smryScrh = new SummarySearchCondition();
				smryScrh.smryScrh = SummarySearchCondition.SUMMARY_SEARCH_ENUM.ALL;
				
				HistoryListAccessor listAccessor = this.GetHistoryListAccessor();
				// isHitSavingData is passed to the list loader together with the full condition;
				// the ALL mode requests every summary of the group.
				listAccessor.LoadSummary(groupPath, cond.isHitSavingData, cond, smryScrh);
				if (listAccessor.IsLoadError)
				{
					this.searchResult = RESULT_ENUM.NG;
					return;
				}
				ArrayList sumList = listAccessor.GetSummaryList();
				// The test is strictly greater, so a group with exactly the limit is still
				// accepted.
				if(sumList.Count > Define.SEARCH_HIST_SUMMARY_COUNT_LIMIT)
                {
					this.HasBeenOverHistSummaryCountLimit = true;
					LogWriter.Warn("HistFileAccessor::SearchHistoricalData() search stopped. grp={0} reason=SEARCH_HIST_SUMMARY_COUNT_LIMIT", histSummary.groupName);
					return;
				}
				for (int i=0; i < sumList.Count; i++) {
					HistoricalSummary tmpSummary = (HistoricalSummary)sumList[i];

					// Progress per summary is shown only for single searches; bulk callers set
					// isGroupProgress and report their own steps.
					if (!this.isGroupProgress)
					{
						this.OnSearchProgressed(0, sumList.Count, i + 1);
					}

					// The shared histSummary is overwritten for the next folder, so its values are
					// copied onto each loaded summary rather than referenced.
					tmpSummary.projectId = histSummary.projectId;
					tmpSummary.projectName = histSummary.projectName;
					tmpSummary.serverId = histSummary.serverId;
					tmpSummary.serverName = histSummary.serverName;
					tmpSummary.driverId = histSummary.driverId;
					tmpSummary.driverName = histSummary.driverName;
					tmpSummary.groupId = histSummary.groupId;
					tmpSummary.groupName = histSummary.groupName;
					this.summaryList.Add(tmpSummary);
				}
			}
			catch(Exception e)
			{
				// Only the message is logged; the summaries added before the exception stay in
				// summaryList.
				LogWriter.Error("HistFileAccessor::SearchHistoricalData() exception=<{0}>", e.Message);
			}
		}

		// driverPath:Input:Driverフォルダへのパス
		protected void SearchAlarmData(string driverPath, SearchCondition cond) {
			// Reads the driver's alarm list fully, then walks its lines from last to first; each
			// data line names an alarm file and a detect and recover time. Files whose range
			// overlaps the window are opened and their fixed-size records are read backwards,
			// building an AlarmInfo for each detect record that passes the group, time and message
			// filters, until cond.alarmCount is reached. Any exception closes the open file and
			// sets NG.
			StreamReader listFileReader = null;
			BinaryReader alarmReader = null;
			Stream alarmInfoStream = null;

			SetCancelFormMessage(HistMessageUtil.GetResString("HISTMNG_SEARCHING_ALARMDATA_MSG"));

			try {
				string line;
				Stream listStreamTemp = this.CreateTalsaroAlarmListFileStream(driverPath);
				if (listStreamTemp == null)
				{
					return;
				}

				// The list is decoded with the system's default ANSI code page, and the whole file
				// is read before any alarm file is opened.
				listFileReader = new StreamReader(listStreamTemp, System.Text.Encoding.Default);

				ArrayList lineList = new ArrayList();
				while (( line = listFileReader.ReadLine() ) != null) {
					lineList.Add(line);
				}
				listFileReader.Close();

				// Lines are taken from last to first and, inside each file, records from last to
				// first as well, so with a count limit the entries nearest the end of the files
				// are the ones kept.
				for(int i=lineList.Count-1; 0<=i; i--) {
					line = (string)lineList[i];
					if (this.alarmList.Count >= cond.alarmCount)
					{
						this.HasBeenOverAlarmCountLimit = true;
						break;
					}
					if (this.IsCancel)
					{
						if (alarmReader != null)
						{
							alarmReader.Close();
						}
						if (alarmInfoStream != null)
						{
							alarmInfoStream.Close();
						}
						return;
					}
					// Lines starting with #, ; or [ are skipped. An empty line makes line[0]
					// throw, which the catch below turns into NG.
					if(line[0] != '#' && line[0] != ';' && line[0] != '[') {
						// Line layout: six characters of alarm file id, one separator, then
						// comma-separated detect and recover times. For example
						// "000012,<detect>,<recover>" gives id 12 and the two time strings.
						int alarmID = Convert.ToInt32(line.Substring(0,6));
						string detectTemp = line.Substring(7);
						string[] detectDateList = detectTemp.Split(new char[] {','});
						DateTime detectDateTime = DateUtil.ConvertStrToDateTime(detectDateList[0]);
						// An alarm that is still open, shown as dashes, is treated as recovering
						// now, so it overlaps every window that ends after its detect time.
						DateTime recoverDateTime = System.DateTime.Now.ToUniversalTime();
						if (!detectDateList[1].Equals("----/--/-- --:--:--.---")) {
							recoverDateTime = DateUtil.ConvertStrToDateTime(detectDateList[1]);
						}

						// A file is skipped only when it was detected after the window end or
						// recovered before the window start. Example: window 10:00 to 11:00 with
						// detect 10:30 and recover 12:00 overlaps, so the file is read.
						if(cond.isAllPeriod || !(cond.searchEndTimeLocal < detectDateTime.ToLocalTime() || cond.searchBeginTimeLocal > recoverDateTime.ToLocalTime()))
						{
							//alarm bin
							alarmInfoStream = this.CreateAlarmDataFileStream(driverPath, alarmID);
							// A listed id without its binary file is skipped rather than treated
							// as an error.
							if(alarmInfoStream == null)
							{
								continue;
							}
							alarmReader = new BinaryReader(alarmInfoStream);

							//ヘッダ部
							int headerProjectId = alarmReader.ReadInt32();
							int headerServerId = alarmReader.ReadInt32();
							int headerDriverId = alarmReader.ReadInt32();
							int headerGroupId = alarmReader.ReadInt32();
							int headerAlarmCnt = alarmReader.ReadInt32();
							for(int j=0; j<7; j++)
							{
								int dummy = alarmReader.ReadInt32();
							}

							int startIndex = headerAlarmCnt - 1;
							//グループID検索のときだけ二分探索を行う
							if(!cond.isAllPeriod && cond.groupId >= 0)
							{
								//時刻について二分探索
								AlarmBinarySearch alarmBinarySearch = new AlarmBinarySearch(alarmInfoStream, alarmReader, headerAlarmCnt);
								// The index returned here is where the backward scan starts and is
								// used as is; a negative value makes the loop below run zero
								// times.
								startIndex = alarmBinarySearch.BinarySearchFirstMatchIndex(cond);
							}

							//グループ、検索時間がマッチするアラームを検索する
							//グループID指定あり　グループIDがマッチして、さらに検索時間範囲外になったら終了
							//グループID指定なし 全てのアラームを検索
							bool isTimeInRange = false;

							//ファイルの終端から逆順に探索していく
							for(int alarmRecNum=startIndex; 0 <= alarmRecNum; alarmRecNum--)
							{
								// Each record sits at header size plus index times body size, so
								// seeking before every record lets the loop go backwards and also
								// skips the unread tail of records that were filtered out early.
								alarmInfoStream.Seek(HistoryAccessor.ALARM_BIN_HEADER_BYTE+HistoryAccessor.ALARM_BIN_BODY_BYTE*alarmRecNum, System.IO.SeekOrigin.Begin);

								// Progress counts records taken from the end: with 1000 records,
								// index 999 reports 1 and index 0 reports 1000.
								this.OnSearchProgressed(0, headerAlarmCnt, headerAlarmCnt - alarmRecNum);

								if (this.IsCancel)
								{
									alarmReader.Close();
									alarmInfoStream.Close();
									return;
								}

								// Every 500th index sleeps 5 ms so that long scans leave time to
								// other threads, such as the one drawing the form.
								if(alarmRecNum % 500 == 0)
								{
									System.Threading.Thread.Sleep(5);
								}

								//  ー アラーム検出ID
								int alarmDetectId = alarmReader.ReadInt32();

								//  ー アラーム検出対象グループID
								int alarmDetectTarget_groupId = alarmReader.ReadInt32();

								//  ー 履歴ID
								int histID = alarmReader.ReadInt32();

								//  ー 履歴サブID
                                int histSubID = alarmReader.ReadInt32();

								//  ー アラーム設定ID
								int alarmConfigID = alarmReader.ReadInt32();

								//  ー 発生・キャンセル識別
								short alarmGenerate = alarmReader.ReadInt16();
								short primaryKind = alarmReader.ReadInt16();

								//  ー アラーム内容（文字コード）
								int alarmContentLenForUtf8 = alarmReader.ReadInt32();
								// The fixed part of a record is five Int32 ids, two Int16 values
								// and two Int32 values; only records whose generate value is 0 are
								// decoded further.
								int reserved = alarmReader.ReadInt32();

								if (alarmGenerate == 0)
								{
									// A negative groupId in the condition means all groups;
									// otherwise only records for that group are kept.
									if (cond.groupId < 0 || cond.groupId == alarmDetectTarget_groupId)
									{
										// The group name comes from the loaded config and is empty
										// when the group is not found there.
										GroupConfig groupConfig = this.projectConfig.GetGroupConfig(headerServerId, headerDriverId, alarmDetectTarget_groupId);
										string dummyGroupName = groupConfig != null ? groupConfig.GroupName : string.Empty;

										//  ー アラーム検出時刻 (UTC)
										short timeYear = alarmReader.ReadInt16();
										short timeMonth = alarmReader.ReadInt16();
										short timeDayOfWeek = alarmReader.ReadInt16();
										short timeDay = alarmReader.ReadInt16();
										short timeHour = alarmReader.ReadInt16();
										short timeMinute = alarmReader.ReadInt16();
										short timeSecond = alarmReader.ReadInt16();
										short timeMillSecond = alarmReader.ReadInt16();

										// A year of 0 means no valid detect time; the record is
										// logged and skipped, because the DateTime constructor
										// would throw on it.
										if (timeYear == 0) {
											LogWriter.Log("detectTime error : " + timeYear + "/" + timeMonth + "/" + timeDay + " " + timeHour + "/" + timeMinute + "/" + timeSecond + "." + timeMillSecond);
											continue;
										}

										DateTime detectDate = new DateTime(timeYear, timeMonth, timeDay, timeHour, timeMinute, timeSecond, timeMillSecond);
										string detectTimeLocal = DateUtil.MakeLocalTimeString(detectDate);

										//ここで時間を判定して、検索条件外はcontinue
										if(!cond.isAllPeriod)
										{
											// Times in the file are UTC and are converted to local
											// time before being compared with the local-time
											// window.
											if(cond.searchBeginTimeLocal > detectDate.ToLocalTime() || cond.searchEndTimeLocal < detectDate.ToLocalTime())
											{
												//グループ指定ありで既に時間範囲内を通過していたら探索を抜ける
												if(cond.groupId >= 0 && isTimeInRange)
												{
													break;
												}
												else
												{
													continue;
												}
											}
										}

										isTimeInRange = true;

										//  ー アラーム解除時刻 (UTC)
										timeYear = alarmReader.ReadInt16();
										timeMonth = alarmReader.ReadInt16();
										timeDayOfWeek = alarmReader.ReadInt16();
										timeDay = alarmReader.ReadInt16();
										timeHour = alarmReader.ReadInt16();
										timeMinute = alarmReader.ReadInt16();
										timeSecond = alarmReader.ReadInt16();
										timeMillSecond = alarmReader.ReadInt16();

										DateTime recoverDate = DateTime.MinValue;
										string recoverTimeLocal = "----/--/-- --:--:--.---";
										// A year of 0 in the recover time means the alarm is still
										// open: recoverDate stays DateTime.MinValue and the text
										// stays as dashes.
										if(timeYear != 0) {
											recoverDate = new DateTime(timeYear, timeMonth, timeDay, timeHour, timeMinute, timeSecond, timeMillSecond);
											recoverTimeLocal = DateUtil.MakeLocalTimeString(recoverDate);
										}

										//  ー アラーム再チェック時刻 (UTC)
										timeYear = alarmReader.ReadInt16();
										timeMonth = alarmReader.ReadInt16();
										timeDayOfWeek = alarmReader.ReadInt16();
										timeDay = alarmReader.ReadInt16();
										timeHour = alarmReader.ReadInt16();
										timeMinute = alarmReader.ReadInt16();
										timeSecond = alarmReader.ReadInt16();
										timeMillSecond = alarmReader.ReadInt16();

										DateTime checkDate = DateTime.MinValue;
										string checkTimeLocal = "----/--/-- --:--:--.---";
										if(timeYear != 0) {
											checkDate = new DateTime(timeYear, timeMonth, timeDay, timeHour, timeMinute, timeSecond, timeMillSecond);
											checkTimeLocal = DateUtil.MakeLocalTimeString(checkDate);
										}

										//  ー アラームメッセージ（文字コード毎）
										byte[] alarmMsgBytes = alarmReader.ReadBytes(80);	// 40文字(SHIFT-JIS) x 2バイト）
										string alarmMsgSJIS = string.Empty;

										// The content field also serves as an encoding flag: when
										// it equals ALARM_MESSAGE_UTF8_FLG the 80 bytes are
										// decoded as UTF-8, otherwise as Shift-JIS.
										if (Define.ALARM_MESSAGE_UTF8_FLG == alarmContentLenForUtf8) {
											alarmMsgSJIS = Encoding.UTF8.GetString(alarmMsgBytes);
										} else {
											alarmMsgSJIS = Encoding.GetEncoding("shift-jis").GetString(alarmMsgBytes);
										}
										// アラーム使用内容の制御文字を表示用に置換
										Talsaro.App.Common.ControlCharsUtil.ReplaceAsciiControlChars(ref alarmMsgSJIS, true);

										if(alarmGenerate != 1)
										{
											// Case-insensitive substring test: every occurrence of
											// the lowered filter is removed, and an unchanged
											// length means no match. Example: message "Pump Stop"
											// with filter "stop" leaves "pump " of length 5
											// against 9, so the alarm is kept.
											if(!string.IsNullOrEmpty(cond.alarmMessage))
											{
												int max = alarmMsgSJIS.Length;
												int check = alarmMsgSJIS.ToLower().Replace(cond.alarmMessage.ToLower(), "").Length;
												if (max == check) {
													continue;
												}
											}

											AlarmInfo alarm = new AlarmInfo();

											// OperationType gets its enum default; the GMT times
											// keep the raw decoded values and the string fields
											// hold their local-time text.
											alarm.OperationType = default(AlarmInfo.OPERATION_TYPE);
											alarm.AlarmDetectId = alarmDetectId;
											alarm.ProjectId = headerProjectId;
											alarm.ServerId  = headerServerId;
											alarm.DriverId  = headerDriverId;
											alarm.GroupId   = alarmDetectTarget_groupId;
											alarm.GroupName = dummyGroupName;
											alarm.AlarmConfigId = alarmConfigID;
											alarm.HistoricalId = histID;
											alarm.HistoricalSubId = histSubID;
											alarm.Message   = alarmMsgSJIS;
											alarm.DetectTimeGMT = detectDate;
											alarm.RecoverTimeGMT = recoverDate;
											alarm.CheckTimeGMT  = checkDate;
											alarm.DetectTimeLocalStr = detectTimeLocal;
											alarm.RecoverTimeLocalStr = recoverTimeLocal;
											alarm.CheckTimeLocalStr = checkTimeLocal;
											alarm.AlarmKind = (AlarmInfo.ALARM_KIND)primaryKind;

											this.alarmList.Add(alarm);
											// Reaching the limit ends this file's scan; the outer
											// line loop sees the full list on its next pass and
											// stops as well.
											if(this.alarmList.Count >= cond.alarmCount)
											{
												this.HasBeenOverAlarmCountLimit = true;
												break;
											}
										}
									}
								}
							}

							// Progress is set to complete for this file even when the scan stopped
							// early.
							this.OnSearchProgressed(0,headerAlarmCnt, headerAlarmCnt);
							alarmReader.Close();
							alarmInfoStream.Close();
						}
					}
				}
			} catch(Exception e) {
				// Logged, then the open streams are closed and the result set to NG; alarms added
				// before the error stay in alarmList.
				LogWriter.Error("HistFileAccessor::SearchAlarmData() exception=<{0}>", e.Message);
				if(alarmInfoStream != null) {
				    alarmInfoStream.Close();
				}
				if(alarmReader != null) {
				    alarmReader.Close();
				}
				this.searchResult = RESULT_ENUM.NG;
			}
		}


		/// <summary>
		/// Reads the same list and record layout directly from the driver's Alarm folder, without
		/// binary search and without a group filter. Time filtering differs: list lines and records
		/// are kept when detected before the window end and not recovered before its start, and a
		/// repair time span is computed. Exceptions are only logged, so searchResult is not changed
		/// to NG.
		/// </summary>
		private void SearchAlarmDataFromOldFile(string driverPath, SearchCondition cond)
		{
			StreamReader listFileReader = null;
			BinaryReader alarmReader = null;
			FileStream alarmInfoStream = null;

			SetCancelFormMessage(HistMessageUtil.GetResString("HISTMNG_SEARCHING_ALARMDATA_MSG"));
			// alarm lst
			string oldAlarmLstFile = Path.Combine(driverPath, "Alarm", "TalsaroAlarm.lst");
			// A driver without the list file contributes nothing and no error is reported.
			if (!System.IO.File.Exists(oldAlarmLstFile))
			{
				return;
			}

			try
			{
				string line;
				FileStream listStreamTemp = new FileStream(oldAlarmLstFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

				listFileReader = new StreamReader(listStreamTemp, System.Text.Encoding.Default);

				ArrayList lineList = new ArrayList();
				while ((line = listFileReader.ReadLine()) != null)
				{
					lineList.Add(line);
				}
				listFileReader.Close();

				for (int i = lineList.Count - 1; 0 <= i; i--)
				{
					line = (string)lineList[i];
					if (this.alarmList.Count >= cond.alarmCount)
					{
						this.HasBeenOverAlarmCountLimit = true;
						break;
					}
					if (this.IsCancel)
					{
						if (alarmReader != null)
						{
							alarmReader.Close();
						}
						if (alarmInfoStream != null)
						{
							alarmInfoStream.Close();
						}
						return;
					}

					if (line[0] != '#' && line[0] != ';' && line[0] != '[')
					{
						int alarmID = Convert.ToInt32(line.Substring(0, 6));
						string detectTemp = line.Substring(7);
						string[] detectDateList = detectTemp.Split(new char[] { ',' });
						DateTime detectDateTime = DateUtil.ConvertStrToDateTime(detectDateList[0]);
						DateTime recoverDateTime = System.DateTime.Now.ToUniversalTime();
						if (!detectDateList[1].Equals("----/--/-- --:--:--.---"))
						{
							recoverDateTime = DateUtil.ConvertStrToDateTime(detectDateList[1]);
						}

						// Only the window end is checked at list level: a file is read when its
						// detect time is strictly before the end, whatever its recover time.
						if (cond.isAllPeriod || !(cond.searchEndTimeLocal <= detectDateTime.ToLocalTime()))
						{
							string oldData = Path.Combine(driverPath, "Alarm", string.Format("Alarm{0:000000}.bin", alarmID));

							if (File.Exists(oldData))
							{
								//alarm bin
								alarmInfoStream = new FileStream(oldData, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
								alarmReader = new BinaryReader(alarmInfoStream);

								//ヘッダ部
								int headerProjectId = alarmReader.ReadInt32();
								int headerServerId = alarmReader.ReadInt32();
								int headerDriverId = alarmReader.ReadInt32();
								int headerGroupId = alarmReader.ReadInt32();
								int headerAlarmCnt = alarmReader.ReadInt32();
								for (int j = 0; j < 7; j++)
								{
									int dummy = alarmReader.ReadInt32();
								}

								for (int alarmRecNum = headerAlarmCnt - 1; 0 <= alarmRecNum; alarmRecNum--)
								{
									// Same record addressing as SearchAlarmData: header size plus
									// index times body size, read from the last record backwards.
									alarmInfoStream.Seek(HistoryAccessor.ALARM_BIN_HEADER_BYTE + HistoryAccessor.ALARM_BIN_BODY_BYTE * alarmRecNum, SeekOrigin.Begin);
									this.OnSearchProgressed(0, headerAlarmCnt, headerAlarmCnt - alarmRecNum);

									if (this.IsCancel)
									{
										alarmReader.Close();
										alarmInfoStream.Close();
										return;
									}

									if (alarmRecNum % 500 == 0)
									{
										System.Threading.Thread.Sleep(5);
									}

									//  ー アラーム検出ID
									int alarmDetectId = alarmReader.ReadInt32();

									//  ー アラーム検出対象グループID
									int alarmDetectTarget_groupId = alarmReader.ReadInt32();

									//  ー 履歴ID
									int histID = alarmReader.ReadInt32();

									//  ー 履歴サブID
									int histSubID = alarmReader.ReadInt32();

									//  ー アラーム設定ID
									int alarmConfigID = alarmReader.ReadInt32();

									//  ー 発生・キャンセル識別
									short alarmGenerate = alarmReader.ReadInt16();
									short primaryKind = alarmReader.ReadInt16();

									//  ー アラーム内容（文字コード）
									int alarmContentLenForUtf8 = alarmReader.ReadInt32();
									int reserved = alarmReader.ReadInt32();

									if (alarmGenerate == 0)
									{
										//  ー アラーム検出時刻 (UTC)
										short timeYear = alarmReader.ReadInt16();
										short timeMonth = alarmReader.ReadInt16();
										short timeDayOfWeek = alarmReader.ReadInt16();
										short timeDay = alarmReader.ReadInt16();
										short timeHour = alarmReader.ReadInt16();
										short timeMinute = alarmReader.ReadInt16();
										short timeSecond = alarmReader.ReadInt16();
										short timeMillSecond = alarmReader.ReadInt16();

										DateTime detectDate = new DateTime(timeYear, timeMonth, timeDay, timeHour, timeMinute, timeSecond, timeMillSecond);
										string detectTimeLocal = DateUtil.MakeLocalTimeString(detectDate);

										// A record is kept when its detect time is strictly before
										// the window end; the start of the window is checked after
										// the recover time has been read.
										if (cond.isAllPeriod || !(cond.searchEndTimeLocal <= detectDate.ToLocalTime()))
										{
											//  ー アラーム解除時刻 (UTC)
											timeYear = alarmReader.ReadInt16();
											timeMonth = alarmReader.ReadInt16();
											timeDayOfWeek = alarmReader.ReadInt16();
											timeDay = alarmReader.ReadInt16();
											timeHour = alarmReader.ReadInt16();
											timeMinute = alarmReader.ReadInt16();
											timeSecond = alarmReader.ReadInt16();
											timeMillSecond = alarmReader.ReadInt16();

											DateTime recoverDate = DateTime.MinValue;
											// The start check uses the recover time when there is
											// one and the detect time for open alarms, so an open
											// alarm detected before the window start is dropped.
											if (timeYear > 0)
											{
												recoverDate = new DateTime(timeYear, timeMonth, timeDay, timeHour, timeMinute, timeSecond, timeMillSecond);
												if (!cond.isAllPeriod && cond.searchBeginTimeLocal > recoverDate.ToLocalTime())
												{
													continue;
												}
											}
											else
											{
												if (!cond.isAllPeriod && cond.searchBeginTimeLocal > detectDate.ToLocalTime())
												{
													continue;
												}
											}

											string recoverTimeLocal = DateUtil.MakeLocalTimeString(recoverDate);
											// Repair span is recover minus detect: detect 10:00:00
											// and recover 10:02:30.500 give 2 minutes 30.5
											// seconds. Open alarms keep a zero span with the
											// dashed text.
											TimeSpan repairTimeSpan = new TimeSpan(0);      // 復旧時間
											string repairTimeSpanStr = "--:--:--.---";    // 復旧時間文字列
											if (recoverDate > DateTime.MinValue)
											{
												repairTimeSpan = recoverDate - detectDate;
												repairTimeSpanStr = DateUtil.MakeTimeSpanString(repairTimeSpan);
											}

											//  ー アラーム再チェック時刻 (UTC)
											timeYear = alarmReader.ReadInt16();
											timeMonth = alarmReader.ReadInt16();
											timeDayOfWeek = alarmReader.ReadInt16();
											timeDay = alarmReader.ReadInt16();
											timeHour = alarmReader.ReadInt16();
											timeMinute = alarmReader.ReadInt16();
											timeSecond = alarmReader.ReadInt16();
											timeMillSecond = alarmReader.ReadInt16();

											string checkTimeLocal = "----/--/-- --:--:--.---";
											if (timeYear != 0)
											{
												checkTimeLocal = DateUtil.MakeLocalTimeString(new DateTime(timeYear, timeMonth, timeDay, timeHour, timeMinute, timeSecond, timeMillSecond));
											}

											//  ー アラームメッセージ（文字コード毎）
											byte[] alarmMsgBytes = alarmReader.ReadBytes(80);  // 40文字(SHIFT-JIS) x 2バイト）

											string alarmMsgSJIS = string.Empty;

											if (Define.ALARM_MESSAGE_UTF8_FLG == alarmContentLenForUtf8)
											{
												alarmMsgSJIS = Encoding.UTF8.GetString(alarmMsgBytes);
											}
											else
											{
												alarmMsgSJIS = Encoding.GetEncoding("shift-jis").GetString(alarmMsgBytes);
											}

											// アラーム使用内容の制御文字を表示用に置換
											Talsaro.App.Common.ControlCharsUtil.ReplaceAsciiControlChars(ref alarmMsgSJIS, true);

											if (alarmGenerate != 1)
											{
												if (!string.IsNullOrEmpty(cond.alarmMessage))
												{
													int max = alarmMsgSJIS.Length;
													int check = alarmMsgSJIS.ToLower().Replace(cond.alarmMessage.ToLower(), "").Length;
													if (max == check)
													{
														continue;
													}
												}
												AlarmInfo alarm = new AlarmInfo();
												alarm.OperationType = default(AlarmInfo.OPERATION_TYPE);
												alarm.AlarmDetectId = alarmDetectId;
												alarm.ProjectId = headerProjectId;
												alarm.ServerId = headerServerId;
												alarm.DriverId = headerDriverId;
												alarm.GroupId = alarmDetectTarget_groupId;
												alarm.AlarmConfigId = alarmConfigID;
												alarm.HistoricalId = histID;
												alarm.HistoricalSubId = histSubID;
												alarm.Message = alarmMsgSJIS;
												alarm.DetectTimeGMT = detectDate;
												alarm.DetectTimeLocalStr = detectTimeLocal;
												alarm.RecoverTimeGMT = recoverDate;
												alarm.RecoverTimeLocalStr = recoverTimeLocal;
												alarm.CheckTimeLocalStr = checkTimeLocal;
												alarm.AlarmKind = (AlarmInfo.ALARM_KIND)primaryKind;
												alarm.RepairTimeSpan = repairTimeSpan;
												alarm.RepairTimeSpanStr = repairTimeSpanStr;
												this.alarmList.Add(alarm);
												if (this.alarmList.Count >= cond.alarmCount)
												{
													this.HasBeenOverAlarmCountLimit = true;
													break;
												}
											}
										}
									}
								}

								this.OnSearchProgressed(0, headerAlarmCnt, headerAlarmCnt);
								alarmReader.Close();
								alarmInfoStream.Close();
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				// Only logged, leaving searchResult unchanged; DoSearchAlarmFromOld reports OK or
				// CANCEL whatever happened here.
				LogWriter.Error("HistFileAccessor::SearchAlarmData() exception=<{0}>", e.Message);
				if (alarmInfoStream != null)
				{
					alarmInfoStream.Close();
				}
				if (alarmReader != null)
				{
					alarmReader.Close();
				}
			}
		}

		/// <summary>
		/// Hook for the alarm list stream; returning null makes SearchAlarmData end quietly for
		/// this driver. FileShare.ReadWrite lets the file be read while another process holds it
		/// open for writing.
		/// </summary>
		protected virtual Stream CreateTalsaroAlarmListFileStream(string driverPath)
		{
			string mirAlarmLstPath = Path.Combine(driverPath, "Alarm", "TalsaroAlarm.lst");
			if (!File.Exists(mirAlarmLstPath))
			{
				return null;
			}
			return new FileStream(mirAlarmLstPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
		}

		/// <summary>
		/// Path is Driver\Alarm\Alarm plus the id padded to six digits, so id 42 opens
		/// Alarm000042.bin; a missing file gives null and the list line is skipped.
		/// </summary>
		protected virtual Stream CreateAlarmDataFileStream(string driverPath, int manageId)
		{
			string alarmDataPath = Path.Combine(driverPath, "Alarm", string.Format("Alarm{0:000000}.bin", manageId));
			if (!File.Exists(alarmDataPath))
			{
				return null;
			}
			return new FileStream(alarmDataPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
		}

		/// <summary>
		/// 履歴バックアップファイルの大きさを取得する
		/// </summary>
		/// <param name="summary">対象履歴サマリ</param>
		/// <returns>ファイルの大きさ[byte]</returns>
		public override long GetHistDataSize(HistoricalSummary summary) {
			// Returns the byte size of the summary's data file. Opening the stream first makes a
			// missing or inaccessible file throw before the length is read; any exception is
			// logged and thrown again.
			long fileSize = 0;
			try {
				string fileName = summary.saveFilePath;

				if (!File.Exists(fileName))
				{
					// When saveFilePath does not exist, every Y plus four digits, M plus two
					// digits, D plus two digits folder chain is removed, so
					// ...\Group#000001\Yyyyy\Mmm\Ddd\data.bin is tried as
					// ...\Group#000001\data.bin.
					Regex sdatePath = new Regex("Y[0-9]{4}[\\\\/]M[0-9]{2}[\\\\/]D[0-9]{2}[\\\\/]");

					if (sdatePath.IsMatch(fileName))
					{
						fileName = sdatePath.Replace(fileName, "");
					}
				}

				using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				{
					FileInfo fileInfo = new FileInfo(fileName);
					fileSize = fileInfo.Length;
				}
			}
			catch (Exception e) {
				LogWriter.Error("HistFileAccessor::GetHistDataSize() exception=<{0}>", e.Message);
				throw e;
			}

			return fileSize;
		}

		/// <summary>
		/// 履歴バックアップファイルのヘッダ部を読み込む
		/// </summary>
		/// <param name="summary">対象履歴サマリ</param>
		/// <returns>ヘッダ部</returns>
		public override HistoricalDataHeader GetHistDataHeader(HistoricalSummary summary) {
			// Reads the header of the summary's data file, with the same path fallback as
			// GetHistDataSize.
			HistoricalDataHeader headerData = null;
			try {
				string fileName = summary.saveFilePath;

				if (!File.Exists(fileName))
				{
					Regex sdatePath = new Regex("Y[0-9]{4}[\\\\/]M[0-9]{2}[\\\\/]D[0-9]{2}[\\\\/]");

					if (sdatePath.IsMatch(fileName))
					{
						fileName = sdatePath.Replace(fileName, "");
					}
				}
				
				using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				{
					headerData = this.ReadHistDataHeader(fs, summary);
				}
			}
			catch (Exception e) {
				LogWriter.Error("HistFileAccessor::GetHistDataList() exception=<{0}>" , e.Message);
				// A summary flagged isLongDisplayPeriod gets null instead of an exception, so a
				// trend loop can skip one bad file and carry on.
				if (!summary.isLongDisplayPeriod) {
					headerData = null;
					throw;
				}
			}

			return headerData;
		}

		/// <summary>
		/// 履歴バックアップファイルの指定インデックス以降を読み込む
		/// </summary>
		/// <param name="summary">対象履歴データバックアップファイルのサマリ</param>
		/// <param name="startNum">指定インデックス</param>
		/// <returns>履歴ピックアップデータリスト</returns>
		public override ArrayList GetHistDataList(HistoricalSummary summary, int startNum, int sizePerData) {
			// Reads the records from index startNum onwards through ReadHistDataList; failures
			// follow the same rule, rethrown normally and null for summaries flagged
			// isLongDisplayPeriod.
			ArrayList getList = null;
			try {
				string fileName = summary.saveFilePath;

				if (!File.Exists(fileName))
				{
					Regex sdatePath = new Regex("Y[0-9]{4}[\\\\/]M[0-9]{2}[\\\\/]D[0-9]{2}[\\\\/]");

					if (sdatePath.IsMatch(fileName))
					{
						fileName = sdatePath.Replace(fileName, "");
					}
				}
				
				using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				{
					getList = ReadHistDataList(fs, summary, startNum);
				}
			}
			catch (Exception e) {
				LogWriter.Error("HistFileAccessor::GetHistDataList() exception=<{0}>", e.Message);
				if (!summary.isLongDisplayPeriod) {
					getList = null;
					throw;
				}
			}

			return getList;
		}

		/// <summary>
		/// 履歴バックアップファイルを指定日時から逆順に読み込む
		/// </summary>
		/// <param name="summary">対象履歴データバックアップファイルのサマリ</param>
		/// <param name="readDate">指定日時</param>
		/// <returns>履歴ピックアップデータリスト</returns>
		public override ArrayList GetHistDataList(HistoricalSummary summary, DateTime readDate)
		{
			// Reads the records backwards from readDate through ReadHistDataList, with the same
			// path fallback and failure rule as the other readers.
			ArrayList getList = null;
			try {
				string fileName = summary.saveFilePath;

				if (!File.Exists(fileName))
				{
					Regex sdatePath = new Regex("Y[0-9]{4}[\\\\/]M[0-9]{2}[\\\\/]D[0-9]{2}[\\\\/]");

					if (sdatePath.IsMatch(fileName))
					{
						fileName = sdatePath.Replace(fileName, "");
					}
				}
				
				using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				{
					getList = ReadHistDataList(fs, summary, readDate);
				}
			}
			catch (Exception e)	{
				LogWriter.Error("HistFileAccessor::GetHistDataList() exception=<{0}>", e.Message);
				if (!summary.isLongDisplayPeriod) {
					getList = null;
					throw;
				}
			}

			return getList;
		}

		/// <summary>
		/// 履歴バックアップファイルの全データを取得する
		/// </summary>
		/// <param name="summary">対象履歴データバックアップファイルのサマリ</param>
		/// <returns>履歴ピックアップデータリスト</returns>
		public override ArrayList GetHistDataList(HistoricalSummary summary) {
			// Reads every record of the file. GetLongTermHistoricalData sets isLongDisplayPeriod
			// around this call, so a failing file yields null there; the CSV and value-search
			// loops do not set it, so an error propagates to them.
			ArrayList getList = null;
			try {
				string fileName = summary.saveFilePath;

				if (!File.Exists(fileName))
				{
					Regex sdatePath = new Regex("Y[0-9]{4}[\\\\/]M[0-9]{2}[\\\\/]D[0-9]{2}[\\\\/]");

					if (sdatePath.IsMatch(fileName))
					{
						fileName = sdatePath.Replace(fileName, "");
					}
				}
				
				using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				{
					getList = ReadHistDataList(fs, summary);
				}
			}
			catch (Exception e) {
				LogWriter.Error("HistFileAccessor::GetHistDataList() exception=<{0}>", e.Message);
				if (!summary.isLongDisplayPeriod) {
					getList = null;
					throw;
				}
			}

			return getList;
		}

		/// <summary>
		/// Returns a two-item list of lot number and lot type, and the first and last block times
		/// through the out parameters. It reads the 32-byte header, jumps to offset 64 for the
		/// first block's time, reads past the save-condition signals the group config defines so
		/// the reader lands on the lot signals, then seeks to the last block for the end time.
		/// </summary>
		public override ArrayList GetPrimaryLotInfo(string histFile, GroupConfig groupConfig,
				out DateTime saveBeginTime, out DateTime saveEndTime) {
			FileStream fileStream = null;
			BinaryReader reader = null;
			ArrayList lotInfo = new ArrayList();

			try {
				// Opened with FileShare.ReadWrite so a file still being written can be read.
				fileStream = new FileStream(histFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				reader = new BinaryReader(fileStream);

				// ヘッダ部
				int dmyProjectId = reader.ReadInt32();
				int dmyServerId  = reader.ReadInt32();
				int dmyDriverId  = reader.ReadInt32();
				int dmyGroupId   = reader.ReadInt32();

				int dmyCntPerFile     = reader.ReadInt32();
				int dmyHistID         = reader.ReadInt32();
				int dmyMaxbodyPerFile = reader.ReadInt32();
				int fileCount         = reader.ReadInt32();

				// コンディション部
				// start
				fileStream.Seek(64, SeekOrigin.Begin);

				// Each block starts with two Int32 values, a time of eight Int16 values and two
				// reserved Int16 values, 28 bytes in all, which is the 28 in the end-block offset
				// below.
				int dmyYear = reader.ReadInt32();
				int dmyU32  = reader.ReadInt32();
            
				// 日時
				short confStartDateYear  = reader.ReadInt16();
				short confStartDateMonth = reader.ReadInt16();
				short confStartDateDayOfWeek = reader.ReadInt16();
				short confStartDateDay   = reader.ReadInt16();
				short confStartDateHour  = reader.ReadInt16();
				short confStartDateMin   = reader.ReadInt16();
				short confStartDateSec   = reader.ReadInt16();
				short confStartDateMsec  = reader.ReadInt16();
            
				// 予約 diff(us)
				short dmyReserv = reader.ReadInt16(); 
				short dmyReserv2 = reader.ReadInt16(); 

				Define.SAVE_COND_SIGNAL_TYPE sigType;
				int sigCondCnt, sigCnt;
				object sigValue;
				string primaryLotNumber, primaryLotType;

				// Signal values are read in the order the group config lists them: LEVEL
				// conditions for level triggers, EDGE_START then EDGE_END for edge triggers. The
				// values are dropped; reading them only moves the reader to the lot signals that
				// follow.
				if (groupConfig.IsLevelTriggerCond) {
					sigType = Define.SAVE_COND_SIGNAL_TYPE.LEVEL;
					sigCondCnt  = groupConfig.SaveCondition.GetSignalCondCount(sigType);
					for (int i = 0; i < sigCondCnt; i++) {
						List<SignalConfig> signalList = groupConfig.SaveCondition.GetSignalConfig(groupConfig, sigType, i);
						foreach (SignalConfig currentSignalConfig in signalList)
						{
							sigValue = GetByteToSignalValue(currentSignalConfig, ref reader);
							// 該当しなかったので捨てる
						}
					}
				} else if (groupConfig.IsEdgeTriggerCond) {
					sigType = Define.SAVE_COND_SIGNAL_TYPE.EDGE_START;
					sigCondCnt  = groupConfig.SaveCondition.GetSignalCondCount(sigType);
					for (int i = 0; i < sigCondCnt; i++) {
						List<SignalConfig> signalList = groupConfig.SaveCondition.GetSignalConfig(groupConfig, sigType, i);
						foreach (SignalConfig currentSignalConfig in signalList)
						{
							sigValue = GetByteToSignalValue(currentSignalConfig, ref reader);
							// 該当しなかったので捨てる
						}
					}
					sigType = Define.SAVE_COND_SIGNAL_TYPE.EDGE_END;
					sigCondCnt  = groupConfig.SaveCondition.GetSignalCondCount(sigType);
					for (int i = 0; i < sigCondCnt; i++) {
						List<SignalConfig> signalList = groupConfig.SaveCondition.GetSignalConfig(groupConfig, sigType, i);
						foreach (SignalConfig currentSignalConfig in signalList)
						{
							sigValue = GetByteToSignalValue(currentSignalConfig, ref reader);
							// 該当しなかったので捨てる
						}
					}
				}

				// A null value becomes an empty string, and NUL, LF and CR are replaced by spaces
				// so the lot text stays on one line.
				SignalConfig sigConfig = groupConfig.LotNumberSignalConfig;
				sigValue = GetByteToSignalValue(sigConfig, ref reader);
				primaryLotNumber = sigValue != null 
						? sigValue.ToString() : "";
				primaryLotNumber = primaryLotNumber.Replace('\0', ' ');
				primaryLotNumber = primaryLotNumber.Replace('\n', ' ');
				primaryLotNumber = primaryLotNumber.Replace('\r', ' ');

				sigConfig = groupConfig.LotTypeSignalConfig;
				sigValue = GetByteToSignalValue(sigConfig, ref reader);
				primaryLotType = sigValue != null 
						? sigValue.ToString() : "";
				primaryLotType = primaryLotType.Replace('\0', ' ');
				primaryLotType = primaryLotType.Replace('\n', ' ');
				primaryLotType = primaryLotType.Replace('\r', ' ');

				lotInfo.Add(primaryLotNumber);
				lotInfo.Add(primaryLotType);

				// Built directly from the stored fields; a field out of range makes the
				// constructor throw and the catch below supplies both fallback times.
				saveBeginTime = new DateTime(confStartDateYear, confStartDateMonth, confStartDateDay, confStartDateHour, confStartDateMin, confStartDateSec, confStartDateMsec);

				// end
				fileStream.Seek(
						64 + 
						((28 + dmyMaxbodyPerFile/2*4 )*(fileCount-1)), 
						SeekOrigin.Begin);

				// The last block sits at 64 + (28 + maxBody / 2 × 4) × (count − 1); with maxBody
				// 100 and 3 blocks that is 64 + (28 + 200) × 2 = 520.
				dmyYear = reader.ReadInt32();
				dmyU32  = reader.ReadInt32();

				// 日時
				short confEndDateYear  = reader.ReadInt16();
				short confEndDateMonth = reader.ReadInt16();
				short confEndDateDayOfWeek = reader.ReadInt16();
				short confEndDateDay   = reader.ReadInt16();
				short confEndDateHour  = reader.ReadInt16();
				short confEndDateMin   = reader.ReadInt16();
				short confEndDateSec   = reader.ReadInt16();
				short confEndDateMsec  = reader.ReadInt16();

				// 予約 diff(us)
				short dmyReserv3 = reader.ReadInt16(); 
				short dmyReserv4 = reader.ReadInt16(); 

				saveEndTime = new DateTime(confEndDateYear, confEndDateMonth, confEndDateDay, confEndDateHour, confEndDateMin, confEndDateSec, confEndDateMsec);
			} catch (Exception e) {
				LogWriter.Error("HistFileAccessor::GetPrimaryLotInfo() exception=<{0}>", e.Message);
				// On any failure both out values become DateTime.MinValue plus one year, and the
				// lot list is completed by the finally block.
				saveBeginTime = default(DateTime).AddYears(1);
				saveEndTime   = default(DateTime).AddYears(1);
			} finally {
				// Pads the list to two items, so callers can read both entries even after an
				// exception.
				if (lotInfo.Count < 2) {
					for (int i = lotInfo.Count; i < 2; i++) {
						lotInfo.Add("");
					}
				}
				if (reader != null) {
					reader.Close();
				}
				if (fileStream != null) {
					fileStream.Close();
				}
			}

			return lotInfo;
		}

		/// <summary>
		/// 履歴データバックアップ処理
		/// </summary>
		/// <param name="backupDir">バックアップ先フォルダパス</param>
		/// <param name="backupHistSummaries">バックアップ対象の履歴サマリリスト</param>
		/// <param name="needsVideo">動画をバックアップするかどうか</param>
		/// <returns>バックアップ処理結果</returns>
		public override HistoryAccessor.RESULT_ENUM[] BackupHistData (string backupDir, ArrayList backupHistSummaries, bool needsVideo)
		{
			// Runs the backup on the caller's thread while a helper thread shows the cancel form
			// modally. backupHistSummaries must not be empty, because view settings are looked up
			// only for the first summary's project and group.
			this.CreateCancelForm();
			this.SetCancelFormWindowPosition();
			ThreadStart thr = new ThreadStart(this.DoCancelFormShowDialog);
			Thread th = new Thread(thr);
			th.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
			th.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
			th.Start();

			this.SetCancelFormMessage(HistMessageUtil.GetResString("HISTMNG_BACKUP_HISTDATA_MSG"));

			// トレンド設定など
			HistoricalSummary histSummary = (HistoricalSummary)backupHistSummaries[0];
			ArrayList viewSettings = GetViewSettingList(false, histSummary.projectId, false, histSummary.groupId, histSummary.groupName, null, null, null);

			// 履歴バックアップ
			HistoryBackup backup = new HistoryBackup(backupDir, backupHistSummaries, needsVideo, viewSettings);
			// HistoryBackup polls IsCancel through this delegate and reports progress through
			// backup_Progress; both hooks are removed after Execute returns.
			backup.HasCanceled = delegate() { return IsCancel; };
			backup.Progress += backup_Progress;
			HistoryAccessor.RESULT_ENUM[] results = backup.Execute();
			backup.HasCanceled = null;
			backup.Progress -= backup_Progress;

			this.CloseCancelForm();

			return results;
		}

		/// <summary>
		/// Forwards backup progress to OnSearchProgressed, which updates the form and raises the
		/// base progress event.
		/// </summary>
		private void backup_Progress(object sender, ProgressEventArg e)
		{
			OnSearchProgressed(e.Min, e.Max, e.CurrentValue);
		}


		/// <summary>
		/// Searches each condition with DoSearchHistSummary, appends the hits to backupHistList and
		/// adds view settings whenever the first hit's project, group id or group name differs from
		/// the previous one, then backs up the whole list once. A non-OK search stops the
		/// gathering, skips the backup and returns an empty array, with backupHistList keeping what
		/// was found.
		/// </summary>
		public override HistoryAccessor.RESULT_ENUM[] BulkBackupHistData (string backupDir, List<SearchCondition> conditions, bool needsVideo, ArrayList backupHistList)
		{
			this.CreateCancelForm();
			this.SetCancelFormWindowPosition();
			ThreadStart thr = new ThreadStart(this.DoCancelFormShowDialog);
			Thread th = new Thread(thr);
			th.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
			th.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
			th.Start();

			ArrayList viewSettings = new ArrayList();
			int saveProjectId = -1;
			int saveGroupId = -1;
			string saveGroupName = string.Empty;
			
			// Hides per-summary progress; each DoSearchHistSummary call still raises OnSearchEnd
			// and, when a finish callback is set, calls it and resets the cancel flag.
			isGroupProgress = true;
			for(int i=0; i<conditions.Count; i++)
			{
				if (this.IsCancel)
				{
					break;
				}
				this.searchCond = conditions[i];
				this.DoSearchHistSummary();
				// CANCEL also stops the loop, since only OK lets the gathering continue.
				if(this.searchResult != RESULT_ENUM.OK)
				{
					break;
				}
				if(0 < this.summaryList.Count)
				{
					backupHistList.AddRange(this.summaryList);
					HistoricalSummary histData = (HistoricalSummary)this.summaryList[0];
					// Only the first hit of each condition is compared, so a condition whose hits
					// span several groups adds view settings for the first group only.
					if(saveProjectId != histData.projectId || saveGroupId != histData.groupId || saveGroupName != histData.groupName)
					{
						viewSettings.AddRange(this.GetViewSettingList(false, histData.projectId, false, histData.groupId, histData.groupName, null, null, null));
					}
					saveProjectId = histData.projectId;
					saveGroupId = histData.groupId;
					saveGroupName = histData.groupName;
				}
				this.OnSearchProgressed(0, conditions.Count, i + 1);
			}

			// Stays empty when nothing was found or the search did not end OK; searchResult then
			// tells the caller why.
			HistoryAccessor.RESULT_ENUM[] results = new HistoryAccessor.RESULT_ENUM[0];
			if (this.searchResult == RESULT_ENUM.OK && 0 < backupHistList.Count)
			{
				this.SetCancelFormMessage(HistMessageUtil.GetResString("HISTMNG_BACKUP_HISTDATA_MSG"));
				this.OnSearchProgressed(0, backupHistList.Count, 0);

				HistoryBackup backup = new HistoryBackup(backupDir, backupHistList, needsVideo, viewSettings);
				backup.HasCanceled = delegate () { return IsCancel; };
				backup.Progress += backup_Progress;
				results = backup.Execute();
				backup.HasCanceled = null;
				backup.Progress -= backup_Progress;

				if (this.IsCancel)
				{
					this.searchResult = RESULT_ENUM.CANCEL;
				}
			}

			this.CloseCancelForm();

			return results;
		}

		/// <summary>
		/// 履歴削除
		/// </summary>
		/// <param name="deleteHistSummaries">削除対象の履歴サマリリスト</param>
		/// <returns>削除結果</returns>
		public override bool[] DeleteHistData(ArrayList deleteHistSummaries) {
			// Same threading as BackupHistData: the form is shown modally on a helper thread, the
			// deletion runs on this thread and the form is closed at the end.
			this.CreateCancelForm();
			this.SetCancelFormWindowPosition();
			ThreadStart thr = new ThreadStart(this.DoCancelFormShowDialog);
			Thread th = new Thread(thr);
			th.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
			th.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
			th.Start();

			this.SetCancelFormMessage(HistMessageUtil.GetResString("HISTMNG_DELETE_HISTDATA_MSG"));
			bool[] result = this.DoDeleteHistData(deleteHistSummaries);
			this.CloseCancelForm();

			return result;
		}

		/// <summary>
		/// Returns one flag per summary, false unless its file and list entry were handled. The
		/// named group mutex is held across a run of summaries of the same server, driver and group
		/// and switched when that changes, and it is released and taken again every 100 items so
		/// other holders of the mutex can get in.
		/// </summary>
		private bool[] DoDeleteHistData(ArrayList deleteHistSummaries) {
			bool[] result = new bool[deleteHistSummaries.Count];
			for(int i=0; i<deleteHistSummaries.Count; i++) {
				result[i] = false;
			}

			Mutex histMutex = null;
			int preServerId = -1;
			int preDriverId = -1;
			int preGroupId = -1;
			for(int i=0; i<deleteHistSummaries.Count; i++) {
				HistoricalSummary summary = (HistoricalSummary)deleteHistSummaries[i];

				// Summaries grouped by group keep the mutex across their run; an input that
				// alternates between groups switches mutexes on every item.
				if(preServerId != summary.serverId ||
					preDriverId != summary.driverId ||
					preGroupId != summary.groupId) {
					if(histMutex != null) {
						histMutex.ReleaseMutex();
						histMutex.Dispose();
					}
					string mutexName = GetGroupMutexName(summary);
					// The mutex is named from the group folder, so every process using
					// GetGroupMutexName on the same group waits on the same mutex.
					histMutex = new Mutex(false, mutexName);
					histMutex.WaitOne();
					preServerId = summary.serverId;
					preDriverId = summary.driverId;
					preGroupId = summary.groupId;
				}

				// Progress uses the zero-based index before the item is deleted, so the last item
				// reports Count − 1.
				this.OnSearchProgressed(0, deleteHistSummaries.Count, i);

				// A cancel leaves this and every later flag false.
				if (this.IsCancel)
				{
					break;
				}

				FileStream TImpFs = null;

				try {
					string dataPath = summary.saveFilePath;
					// Same date-folder fallback as the readers, applied before the file is
					// deleted.
					if(!File.Exists(dataPath))
					{
					  Regex sdatePath = new Regex("Y[0-9]{4}[\\\\/]M[0-9]{2}[\\\\/]D[0-9]{2}[\\\\/]");
					  if(sdatePath.IsMatch(dataPath))
					  {
					    dataPath = sdatePath.Replace(dataPath, "");
					  }
					}
					File.Delete(dataPath);

					string groupKeyStr = string.Format("Group#{0:000000}", summary.groupId);
					int groupIndex = dataPath.LastIndexOf(groupKeyStr);
					string histListPath = dataPath.Substring(0, groupIndex + groupKeyStr.Length);
					string histListName = string.Format("TalsaroHistory{0:0000}.lst", summary.histIndex / 10000);
					string histList = Path.Combine(histListPath, histListName);
					int lineNum = summary.histIndex % 10000;
					TImpFs = new FileStream(histList, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
					TImpFs.Seek(104 * lineNum + 16, SeekOrigin.Begin);
					char writeChar = '#';
					TImpFs.WriteByte(Convert.ToByte(writeChar));

					// The video link folder is deleted last, so a failure in it leaves the data
					// file deleted and the line marked but this item's flag false.
					DeleteLinkDataDir(summary);

					result[i] = true;
				} catch(Exception) {
					// Any failure leaves this item's flag false and goes on to the next item; the
					// finally still closes the list file.
					continue;
				} finally {
					if (TImpFs != null)
					{
						TImpFs.Close();
					}
				}
				// Mutexを100ファイルごとに明け渡す
				if ((i+1) % 100 == 0)
				{
					histMutex.ReleaseMutex();
					histMutex.WaitOne();
				}
			}
			// Releases the mutex held for the last group; with an empty input no mutex was created
			// and nothing is released.
			histMutex?.ReleaseMutex();

			return result;
		}

		/// <summary>
		/// Same gathering as BulkBackupHistData, with every hit appended to deleteHistList, then
		/// deletes the whole list through DoDeleteHistData. A non-OK search skips the deletion and
		/// returns an empty array.
		/// </summary>
		public override bool[] BulkDeleteHistData(List<SearchCondition> conditions, ArrayList deleteHistList)
        {
			this.CreateCancelForm();
			this.SetCancelFormWindowPosition();
			ThreadStart thr = new ThreadStart(this.DoCancelFormShowDialog);
			Thread th = new Thread(thr);
			th.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
			th.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
			th.Start();

			isGroupProgress = true;
			for(int i=0; i<conditions.Count; i++)
			{
				if (this.IsCancel)
				{
					break;
				}
				this.searchCond = conditions[i];
				this.DoSearchHistSummary();
				if(this.searchResult != RESULT_ENUM.OK)
				{
					break;
				}
				// Every hit of the condition is appended, even when the condition found none.
				deleteHistList.AddRange(this.summaryList);
				this.OnSearchProgressed(0, conditions.Count, i);
			}

			bool[] result = new bool[0];
			if (this.searchResult == RESULT_ENUM.OK && 0 < deleteHistList.Count)
			{
				this.SetCancelFormMessage(HistMessageUtil.GetResString("HISTMNG_DELETE_HISTDATA_MSG"));
				result = this.DoDeleteHistData(deleteHistList);
				if (this.IsCancel)
				{
					this.searchResult = RESULT_ENUM.CANCEL;
				}
			}

			this.CloseCancelForm();

			return result;
		}

		/// <summary>
		/// Builds a mutex name from the folder part of saveFilePath: upper-cased, with backslash,
		/// slash, colon and # removed, then the last 11 characters dropped.
		/// D:\H\Group#000007\Y1111\M22\D33\x.bin gives DHGROUP000007Y1111M22D33 and then
		/// DHGROUP000007.
		/// </summary>
		public static string GetGroupMutexName(HistoricalSummary summary)
		{
			// ex "D:\TalsaroData\History\Project#000001\Server#000001\Driver#000001\Group#000001\Y2009\M04\D09\";
			int index = summary.saveFilePath.LastIndexOf(Path.DirectorySeparatorChar);
			// The path must contain the date folders; without them the 11 characters cut below
			// come from the group part of the name.
			string mutexName = summary.saveFilePath.Substring(0, index).ToUpper();
			mutexName = mutexName.Replace(@"\", "");
			mutexName = mutexName.Replace("/", "");
			mutexName = mutexName.Replace(":", "");
			mutexName = mutexName.Replace("#", "");
			// 日付フォルダ部分を除去
			mutexName = mutexName.Substring(0, mutexName.Length - "Y0000M00D00".Length);

			return mutexName;
		}

		/// <summary>
		/// ビデオの履歴リンク用ファイルのフォルダを削除する。
		/// </summary>
		/// <param name="summary">該当履歴</param>
		private void DeleteLinkDataDir(HistoricalSummary summary)
		{
			// Removes the video link folder with everything in it; a folder that does not exist is
			// left alone.
			string linkDir = VideoFileOperator.GetLinkDirAbsolutePath(summary);
			if (Directory.Exists(linkDir))
			{
				Directory.Delete(linkDir, true);
			}
		}

		/// <summary>
		/// Unlike SearchHistSummary it has no active-form guard, clears alarmList here rather than
		/// in the worker, and shows the form before starting the thread.
		/// </summary>
		public override void SearchAlarm(SearchCondition cond) {
			this.searchCond = cond;

			this.CreateCancelForm();

			this.SetCancelFormWindowPosition();

			// Cleared here and not in DoSearchAlarm, so a direct worker call keeps adding to the
			// previous list.
			this.alarmList = new ArrayList();

			if (this.GetHasEndCallbackMethod())
			{
				this.ShowCancelForm();

				ThreadStart thr = new ThreadStart(this.DoSearchAlarm);
				Thread th = new Thread(thr);
				th.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
				th.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
				th.Start();
			}
			else
			{
				this.DoSearchAlarm();
			}
		}

		/// <summary>
		/// Returns the list of the last alarm search; while the worker runs it is still being
		/// filled.
		/// </summary>
		public override ArrayList GetAlarmList() {
			return this.alarmList;
		}


		/// <summary>
		/// Result is NG when an alarm read failed, otherwise CANCEL or OK; unlike the other
		/// workers, reaching the alarm count limit does not turn the result into NG. The form is
		/// closed here only on cancel.
		/// </summary>
		private void DoSearchAlarm()
		{
			this.HasBeenOverAlarmCountLimit = false;

			this.searchResult = RESULT_ENUM.RUN;

			this.summaryList = new ArrayList();
			SearchProjectFolder(searchCond.searchTargetPath, searchCond, SEARCH_TYPE.ALARM);

			// Reaching the alarm count leaves the result OK; callers can tell from
			// HasBeenOverAlarmCountLimit.
			this.OnSearchEnd(this.searchResult != RESULT_ENUM.NG ? (this.IsCancel ? RESULT_ENUM.CANCEL : RESULT_ENUM.OK) : RESULT_ENUM.NG);

			if (this.finishSearchCallback != null)
			{
				LogWriter.Log("HistFileAccessor::DoSearchAlarm() call finishSearchCallback(). {0}", this.IsCancel);
				if (this.IsCancel)
				{
					this.CloseCancelForm();
				}
				SetIsCancel(false);
				this.finishSearchCallback(this.cancelForm);
			}
		}

		/// <summary>
		/// 指定の検索条件で旧アラームファイルを検索する
		/// </summary>
		/// <param name="cond"></param>
		public override void SearchAlarmFromOld(SearchCondition cond)
		{
			// Same flow as SearchAlarm, but the worker walks with ALARM_FROM_OLD, so drivers are
			// read by SearchAlarmDataFromOldFile.
			this.searchCond = cond;

			this.CreateCancelForm();

			this.SetCancelFormWindowPosition();

			this.alarmList = new ArrayList();

			if (this.GetHasEndCallbackMethod())
			{
				this.ShowCancelForm();

				ThreadStart thr = new ThreadStart(this.DoSearchAlarmFromOld);
				Thread th = new Thread(thr);
				th.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
				th.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
				th.Start();
			}
			else
			{
				this.DoSearchAlarmFromOld();
			}
		}

		/// <summary>
		/// Reports only CANCEL or OK, because the older reader logs its errors without setting NG.
		/// </summary>
		private void DoSearchAlarmFromOld()
		{
			this.HasBeenOverAlarmCountLimit = false;

			this.summaryList = new ArrayList();
			SearchProjectFolder(searchCond.searchTargetPath, searchCond, SEARCH_TYPE.ALARM_FROM_OLD);

			// searchResult is not looked at, so errors inside the reader are visible only in the
			// log.
			this.OnSearchEnd(this.IsCancel ? RESULT_ENUM.CANCEL : RESULT_ENUM.OK);

			if (this.finishSearchCallback != null)
			{
				LogWriter.Log("HistFileAccessor::DoSearchAlarm() call finishSearchCallback() {0}", this.IsCancel);
				if (this.IsCancel)
				{
					this.CloseCancelForm();
				}
				SetIsCancel(false);
				this.finishSearchCallback(this.cancelForm);
			}
		}

		/// <summary>
		/// True when the neighbouring sub-file exists and its list entry is closed. The sub id
		/// moves by one, the group's list file for histIndex ± 1 is read under the group mutex, and
		/// the entry must have five fields with a real end time in the fourth.
		/// </summary>
		public override bool IsExistNextData(HistoricalSummary currentSummary, bool isNext) {
			int nextSubId = currentSummary.historicalSubId + (isNext ? 1 : -1);

			string savePath = currentSummary.saveFilePath;
			int index = savePath.LastIndexOf(".");
			string tempName = savePath.Substring(0, index);
			index = tempName.LastIndexOf(".");
			string dataName = tempName.Substring(0, index);
			// Drops the last two dot parts and appends the new six-digit sub id:
			// ...\data.000003.bin with isNext gives ...\data.000004.bin.
			string checkFileName = string.Format("{0}.{1:000000}.bin", dataName, nextSubId);
			if(!File.Exists(checkFileName)) {
				return false;
			}

			index = savePath.IndexOf(GetHistDataDirPath(currentSummary)) + GetHistDataDirPath(currentSummary).Length;
			string groupPath = savePath.Substring(0, index);
			StringBuilder listLine = new StringBuilder(256);
			int histIndex = isNext ? currentSummary.histIndex + 1 : currentSummary.histIndex - 1;
			string histListPath = GetHistListFilePath(groupPath, histIndex);
			string mutexName = GetGroupMutexName(currentSummary);
			Mutex histMutex = new Mutex(false, mutexName);
			histMutex.WaitOne();
			// Key is the ten-digit history id, a dot and the six-digit sub id: history 42, sub 4
			// gives 0000000042.000004.
			Talsaro.App.Common.Win32.GetPrivateProfileString("HISTORY_INFO", string.Format("{0:0000000000}.{1:000000}", currentSummary.historicalId, nextSubId), "", listLine, 256, histListPath);
			histMutex.ReleaseMutex();
			string listText = listLine.ToString();
			if(listText.Length == 0) {
				return false;
			}
			string[] listParam = listText.Split(new char[] {','});
			// A missing key gives an empty line; a line without exactly five fields or with a
			// dashed end time counts as no usable neighbour.
			if(listParam.Length != 5) {
				return false;
			}
			if(listParam[3].Equals("----/--/-- --:--:--.---")) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Builds the neighbouring summary from the current one and its list entry. An empty entry
		/// or a begin time on another day falls back to GetNextDataSummaryEx, which reloads the
		/// list; an entry without five fields gives null. An open entry gets the current UTC time
		/// as its end.
		/// </summary>
		public override HistoricalSummary GetNextDataSummary(HistoricalSummary currentSummary, bool isNext) {
			string savePath = currentSummary.saveFilePath;
			int index = savePath.LastIndexOf(".");
			string tempName = savePath.Substring(0, index);
			index = tempName.LastIndexOf(".");
			string dataName = tempName.Substring(0, index);
			int nextSubId = currentSummary.historicalSubId + (isNext ? 1 : -1);
			string nextFileName = string.Format("{0}.{1:000000}.bin", dataName, nextSubId);

			// "..../Group#...."より上位フォルダ名の取得に使用
			string groupPath = GetHistDataDirPath(currentSummary);
			int findIndex = currentSummary.saveFilePath.IndexOf(groupPath);
			if (findIndex < 0)
			{
				return null;
			}
			string parentPath = currentSummary.saveFilePath.Substring(0, findIndex + groupPath.Length);

			StringBuilder listLine = new StringBuilder(256);
			int histIndex = isNext ? currentSummary.histIndex + 1 : currentSummary.histIndex - 1;
			string histListPath = GetHistListFilePath(parentPath, histIndex);
			// Read under the group mutex through the overridable GetHistoryListText.
			string listText = GetHistoryListText(histListPath, currentSummary, nextSubId);
			if (listText.Length == 0)
			{
				return this.GetNextDataSummaryEx(currentSummary, isNext);
			}
			string[] listParam = listText.Split(new char[] {','});
			if(listParam.Length != 5) {
				return null;
			}

			HistoricalSummary nextSummary = new HistoricalSummary();
			// Field 2 holds the begin time and field 3 the end time, both parsed with the current
			// culture.
			nextSummary.saveBeginTimeGMT = DateTime.Parse(listParam[2]);
			// An open entry ends now in UTC, so a summary still being saved covers everything up
			// to the present.
			if(listParam[3].Equals("----/--/-- --:--:--.---")) {
				nextSummary.saveEndTimeGMT = System.DateTime.Now.ToUniversalTime();
			} else {
				nextSummary.saveEndTimeGMT = DateTime.Parse(listParam[3]);
			}

			// 月日が異なる場合はサマリリストで検索し直し
			if (nextSummary.saveBeginTimeGMT.Day != currentSummary.saveBeginTimeGMT.Day)
			{
				return this.GetNextDataSummaryEx(currentSummary, isNext);
			}

			// Hierarchy data and lot fields are copied from the current summary; only the times,
			// sub id, path and histIndex differ.
			nextSummary.confFileId = currentSummary.confFileId;
			nextSummary.driverId = currentSummary.driverId;
			nextSummary.driverName = currentSummary.driverName;
			nextSummary.groupConfig = currentSummary.groupConfig;
			nextSummary.groupId = currentSummary.groupId;
			nextSummary.groupName = currentSummary.groupName;
			nextSummary.historicalId = currentSummary.historicalId;
			nextSummary.historicalSubId = currentSummary.historicalSubId + (isNext ? 1 : -1);
			nextSummary.primaryLotNumber = currentSummary.primaryLotNumber;
			nextSummary.primaryLotType = currentSummary.primaryLotType;
			nextSummary.projectId = currentSummary.projectId;
			nextSummary.projectName = currentSummary.projectName;
			nextSummary.serverId = currentSummary.serverId;
			nextSummary.serverName = currentSummary.serverName;
			nextSummary.saveFilePath = nextFileName;
			nextSummary.histIndex = histIndex;

			return nextSummary;
		}

		/// <summary>
		/// 次データ情報の要求
		/// 履歴リストを読み込み直して、隣接するサマリを取得する
		/// </summary>
		/// <param name="currentSummary">現在のサマリ</param>
		/// <param name="isNext">次ならtrue。前ならfalse。</param>
		/// <returns>指定された次データのサマリ</returns>
		public HistoricalSummary GetNextDataSummaryEx(HistoricalSummary currentSummary, bool isNext)
		{
			// Loads the group's list filtered on the current history and sub id and asks the
			// loader for the neighbour; hierarchy fields and groupConfig are then copied from the
			// current summary and histIndex moves by one.
			HistoryListAccessor listAccessor = this.GetHistoryListAccessor();

			// "..../Group#...."より上位フォルダ名の取得に使用
			string groupPath = GetHistDataDirPath(currentSummary);
			int findIndex = currentSummary.saveFilePath.IndexOf(groupPath);
			if (findIndex < 0)
			{
				return null;
			}
			string parentPath = currentSummary.saveFilePath.Substring(0, findIndex + groupPath.Length);

			SummarySearchCondition smryScrh = new SummarySearchCondition();
			smryScrh.smryScrh = SummarySearchCondition.SUMMARY_SEARCH_ENUM.HIST;
			smryScrh.histId = currentSummary.historicalId;
			smryScrh.subId = currentSummary.historicalSubId;
			listAccessor.LoadSummary(parentPath, true, null, smryScrh);

			// Null when there is no neighbour in that direction; the summary is then returned
			// unchanged as null.
			HistoricalSummary nextSummary = listAccessor.GetNeighborSummary(currentSummary, isNext);
			if (nextSummary != null)
			{
				int histIndex = isNext ? currentSummary.histIndex + 1 : currentSummary.histIndex - 1;
				this.CopyGroupConfigToSummary(currentSummary, ref nextSummary);
				nextSummary.histIndex = histIndex;
			}

			return nextSummary;
		}


		/// <summary>
		/// Exposes the current form so callers can use it as the owner of their own dialogs.
		/// </summary>
		public override IWin32Window GetCancelForm() {
			return this.cancelForm;
		}

		/// <summary>
		/// Finds the summary that covers a moment by running the folder walk on this thread with a
		/// zero-length window at that time and taking the last hit. The condition is built from the
		/// group config, so the walk goes straight to that group's folder.
		/// </summary>
		public override HistoricalSummary FindHistoricalSummary(GroupConfig targetGroupConfig, DateTime findDateTimeGMT,
				int currentConfId, bool isNowSaving
		) {
			SearchCondition searchCond = new SearchCondition();
			searchCond.isSearchBackupHist = false;
			searchCond.projectId = targetGroupConfig.GetProjectId();
			searchCond.serverId = targetGroupConfig.GetServerId();
			searchCond.driverId = targetGroupConfig.GetDriverId();
			searchCond.groupId = targetGroupConfig.GroupID;
			searchCond.isAllPeriod = false;
			searchCond.lotNumber = null;
			searchCond.lotType = null;
			searchCond.searchBeginTimeLocal = findDateTimeGMT.ToLocalTime();
			searchCond.searchEndTimeLocal = findDateTimeGMT.ToLocalTime();
			searchCond.searchTargetPath = targetGroupConfig.ParentDriverConfig.ParentServerConfig.ParentProjectConfig.HistoricalPath;
			searchCond.isHitSavingData = isNowSaving;
			searchCond.configId = currentConfId;
			// For a remote host the root becomes \\host plus the last segment of the project's
			// historical path: D:\X\History with host pc1 gives \\pc1\History.
			if (Talsaro.App.PrjManager.ProjectManager.IsRemoteHostTarget)
			{
				int pos = this.projectConfig.HistoricalPath.LastIndexOf('\\');
				if (pos >= 0)
				{
					string dispHistoricalPath = this.projectConfig.HistoricalPath.Substring(pos);
					searchCond.searchTargetPath = string.Format(@"\\{0}{1}", Talsaro.App.PrjManager.ProjectManager.TargetServerHost, dispHistoricalPath);
				}
			}

			summaryList = new ArrayList();

			CreateCancelForm();
			// The form is created, which resets the cancel flag, and then hidden for this
			// synchronous lookup.
			if (this.IsCancelFormEnabled)
			{
				cancelForm.Hide();
			}
			
			SearchProjectFolder(searchCond.searchTargetPath, searchCond, SEARCH_TYPE.HISTORICAL);
			HistoricalSummary ret = null;
			if(summaryList.Count > 0) {
				// The last hit is taken and gets the given group config attached; no hit gives
				// null.
				ret = (HistoricalSummary)summaryList[summaryList.Count-1];
				ret.groupConfig = targetGroupConfig;
			}

			return ret;
		}

		/// <summary>
		/// Same lookup as the four-argument overload with isNowSaving true, so data still being
		/// saved can match.
		/// </summary>
		public override HistoricalSummary FindHistoricalSummary(GroupConfig targetGroupConfig, DateTime findDateTime, string histRootPath)
		{
			return FindHistoricalSummary(targetGroupConfig, findDateTime, histRootPath, true);
		}

		/// <summary>
		/// The DATE mode loads the group's list around findDateTime, and FindSummary picks the
		/// summary that contains it.
		/// </summary>
		public override HistoricalSummary FindHistoricalSummary(GroupConfig targetGroupConfig, DateTime findDateTime, string histRootPath, bool isNowSaving) {
			string grpPath = GetHistDataDirPath(targetGroupConfig, histRootPath);
			HistoryListAccessor listAccessor = this.GetHistoryListAccessor();
			SummarySearchCondition smryScrh = new SummarySearchCondition();
			smryScrh.smryScrh = SummarySearchCondition.SUMMARY_SEARCH_ENUM.DATE;
			smryScrh.findDateTime = findDateTime;
			listAccessor.LoadSummary(grpPath, isNowSaving, null, smryScrh);
			HistoricalSummary retSummary = listAccessor.FindSummary(findDateTime);
			if(retSummary != null) {
				this.CopyGroupConfigToSummary(targetGroupConfig, ref retSummary);
			}

			return retSummary;
		}

		/// <summary>
		/// Overwrites the hierarchy ids and names from the config, so found summaries carry the
		/// config's current names.
		/// </summary>
		private void CopyGroupConfigToSummary(GroupConfig gc, ref HistoricalSummary summary) {
			summary.projectId = gc.GetProjectId();
			summary.serverId = gc.GetServerId();
			summary.driverId = gc.GetDriverId();
			summary.groupId = gc.GroupID;
			summary.projectName = gc.GetProjectName();
			summary.serverName = gc.GetServerName();
			summary.driverName = gc.GetDriverName();
			summary.groupName = gc.GroupName;
			summary.groupConfig = gc;
		}

		/// <summary>
		/// Copies hierarchy ids, names and groupConfig from one summary to another; times, paths
		/// and ids of the history stay as they were.
		/// </summary>
		private void CopyGroupConfigToSummary(HistoricalSummary srcSummary, ref HistoricalSummary dstSummary) {
			dstSummary.projectId = srcSummary.projectId;
			dstSummary.serverId = srcSummary.serverId;
			dstSummary.driverId = srcSummary.driverId;
			dstSummary.groupId = srcSummary.groupId;
			dstSummary.projectName = srcSummary.projectName;
			dstSummary.serverName = srcSummary.serverName;
			dstSummary.driverName = srcSummary.driverName;
			dstSummary.groupName = srcSummary.groupName;
			dstSummary.groupConfig = srcSummary.groupConfig;
		}

		/// <summary>
		/// Looks up one summary by history id and sub id; data still being saved is not included,
		/// as isNowSaving is false.
		/// </summary>
		public override HistoricalSummary FindHistoricalSummary(GroupConfig targetGroupConfig, string histRootPath, int histId, int subId) {
			string grpPath = GetHistDataDirPath(targetGroupConfig, histRootPath);
			HistoryListAccessor listAccessor = this.GetHistoryListAccessor();

			SummarySearchCondition smryScrh = new SummarySearchCondition();
			smryScrh.smryScrh = SummarySearchCondition.SUMMARY_SEARCH_ENUM.HIST;
			smryScrh.histId = histId;
			smryScrh.subId = subId;
			listAccessor.LoadSummary(grpPath, false, null, smryScrh);

			HistoricalSummary retSummary = listAccessor.FindSummary(histId, subId);
			if(retSummary != null) {
				this.CopyGroupConfigToSummary(targetGroupConfig, ref retSummary);
			}

			return retSummary;
		}

		/// <summary>
		/// Uses the loaded project's historical path as root; the three-argument overload does the
		/// work.
		/// </summary>
		public override HistoricalSummary FindHistoricalPrevSummary(GroupConfig targetGroupConfig, DateTime findDateTime) {
			return FindHistoricalPrevSummary(targetGroupConfig, findDateTime, this.projectConfig.HistoricalPath);
		}

		public override HistoricalSummary FindHistoricalPrevSummary(GroupConfig targetGroupConfig, DateTime findDateTime, string rootPath) {
			string grpPath = GetHistDataDirPath(targetGroupConfig, rootPath);
			HistoryListAccessor listAccessor = GetHistoryListAccessor();
			SummarySearchCondition smryScrh = new SummarySearchCondition();
			smryScrh.smryScrh = SummarySearchCondition.SUMMARY_SEARCH_ENUM.DATE;
			smryScrh.findDateTime = findDateTime;
			listAccessor.LoadSummary(grpPath, true, null, smryScrh);
			HistoricalSummary retSummary = listAccessor.FindPrevSummary(findDateTime);
			if(retSummary != null) {
				this.CopyGroupConfigToSummary(targetGroupConfig, ref retSummary);
			}

			return retSummary;
		}

		public override HistoricalSummary FindHistoricalNextSummary(GroupConfig targetGroupConfig, DateTime findDateTime) {
			return FindHistoricalNextSummary(targetGroupConfig, findDateTime, this.projectConfig.HistoricalPath);
		}

		public override HistoricalSummary FindHistoricalNextSummary(GroupConfig targetGroupConfig, DateTime findDateTime, string rootPath) {
			string grpPath = GetHistDataDirPath(targetGroupConfig, rootPath);
			HistoryListAccessor listAccessor = GetHistoryListAccessor();
			SummarySearchCondition smryScrh = new SummarySearchCondition();
			smryScrh.smryScrh = SummarySearchCondition.SUMMARY_SEARCH_ENUM.DATE;
			smryScrh.findDateTime = findDateTime;
			listAccessor.LoadSummary(grpPath, true, null, smryScrh);
			HistoricalSummary retSummary = listAccessor.FindNextSummary(findDateTime);
			if(retSummary != null) {
				this.CopyGroupConfigToSummary(targetGroupConfig, ref retSummary);
			}

			return retSummary;
		}

		/// <summary>
		/// Returns the last summary of the NEW mode list, or null when the loader is missing or the
		/// list is empty.
		/// </summary>
		public override HistoricalSummary FindHistoricalLatestSummary(GroupConfig targetGroupConfig, string histRootPath, bool isNowSaving) {
			HistoryListAccessor listAccessor = FindHistoricalLatestSummaryListAccessor(targetGroupConfig, histRootPath, isNowSaving);
			if (listAccessor == null)
			{
				return null;
			}

			int sumCount = listAccessor.GetSummaryList().Count;
			if(sumCount == 0)
            {
				return null;
            }
			HistoricalSummary retSummary = listAccessor.GetSummaryList()[sumCount - 1] as HistoricalSummary;
			if(retSummary != null) {
				this.CopyGroupConfigToSummary(targetGroupConfig, ref retSummary);
			}

			return retSummary;
		}

		/// <summary>
		/// Builds the loader and the group path directly instead of through GetHistoryListAccessor
		/// and GetHistDataDirPath, so overriding those hooks does not change this method.
		/// </summary>
		public override HistoryListAccessor FindHistoricalLatestSummaryListAccessor(GroupConfig targetGroupConfig, string histRootPath, bool isNowSaving)
		{
			string grpPath = Talsaro.App.Common.Define.GetHistDataDirPath(targetGroupConfig, histRootPath);
			HistoryListAccessor listAccessor = new HistoryListAccessor();
			SummarySearchCondition smryScrh = new SummarySearchCondition();
			smryScrh.smryScrh = SummarySearchCondition.SUMMARY_SEARCH_ENUM.NEW;
			listAccessor.LoadSummary(grpPath, isNowSaving, null, smryScrh);

			return listAccessor;
		}

		/// <summary>
		/// Generates placeholder plots every cycle ms strictly between begin and end, each holding
		/// num INVALID signals, always returned in ascending order. Begin 0, end 1000 ms, cycle 300
		/// gives 300, 600, 900 ascending; descending steps back from the end and gives 700, 400,
		/// 100, returned as 100, 400, 700.
		/// </summary>
		public override ArrayList GetEmptyDataList(DateTime emptyBeginTime,
				DateTime emptyEndTime, int cycle, int num, bool isAsc) {
			DateTime tmpTime = isAsc ? emptyBeginTime : emptyEndTime;
			TimeSpan timeSpan = new TimeSpan(0, 0, 0, 0, cycle);
			ArrayList list = new ArrayList();

			while(true) {
				DateTime nextTime = isAsc ? tmpTime + timeSpan : tmpTime - timeSpan;
				if(isAsc && nextTime >= emptyEndTime) {
					break;
				} else if(!isAsc && nextTime <= emptyBeginTime) {
					break;
				}

				GraphPlotInfo plotInfo = new GraphPlotInfo();
				plotInfo.DateTimeGMT = nextTime;
				for(int i=0; i<num; i++) {
					plotInfo.AddPlcSignal(i, Define.DATA_TYPE.INVALID, 0);
				}

				if(isAsc) {
					list.Add(plotInfo);
				} else {
					list.Insert(0, plotInfo);
				}

				// Caps the list at 10000 plots; a cycle of 0 repeats the same time until this cap
				// is reached.
				if(list.Count == 10000) {
					break;
				}

				tmpTime = nextTime;
			}

			return list;
		}

		/// <summary>
		/// Every progress report updates the form first, then raises the base class event.
		/// </summary>
		public override void OnSearchProgressed(int min, int max, int count)
		{
			this.SetCancelFormStatus(min, max, count);
			base.OnSearchProgressed(min, max, count);
		}

		//----------------------------------
        // Function: CreateCancelForm  
        // 概要：キャンセルフォームを生成する
		// 引数：
        // 戻り値：
        //----------------------------------
		protected void CreateCancelForm() {
			if (this.IsCancelFormEnabled)
			{
				cancelForm = new CancelForm(this.Application);
			}
			this.isCancelFlag = false;
		}

        //----------------------------------
        // Function: SetCancelFormStatus  
        // 概要：キャンセルフォームにステータスをセットする
        // 引数：min:入力:最小値
		// 引数：max:入力:最大値
		// 引数：current:入力:現在値
        // 戻り値：
        //----------------------------------
		private void SetCancelFormStatus(int min, int max, int current) {
			lock(HistoryAccessor.SyncObjectCancelForm) {
				if (this.IsCancelFormEnabled && this.cancelForm != null) {
					cancelForm.SetStatus(min, max, current);
				}
			}
		}

		//----------------------------------
        // Function: SetCancelFormWindowPosition  
        // 概要：キャンセルフォームのウィンドウ位置をセットする。
		// 引数：
        // 戻り値：
        //----------------------------------
        protected void SetCancelFormWindowPosition() {
			// Places the form before it is shown; does nothing without a host Application or a
			// form.
			if (this.IsCancelFormEnabled && this.cancelForm != null) {
				cancelForm.SetWindowPosition();
			}
		}

		//----------------------------------
        // Function: ShowCancelForm  
        // 概要：キャンセルフォームを表示する
		// 引数：
        // 戻り値：
        //----------------------------------
		private void ShowCancelForm() {
			if (this.IsCancelFormEnabled && this.cancelForm != null) {
				cancelForm.Show();
			}
		}

		//----------------------------------
        // Function: SetCancelFormMessage  
        // 概要：キャンセルフォームのメッセージを設定する
		// 引数: message: 入力: メッセージ
        // 戻り値：
        //----------------------------------
		protected void SetCancelFormMessage(string message) {
			if (this.IsCancelFormEnabled && this.cancelForm != null) {
				cancelForm.Message = message;
			}
		}

		//----------------------------------
        // Function: CloseCancelForm  
        // 概要：キャンセルフォームを閉じる
		// 引数：
        // 戻り値：
        //----------------------------------
		public void CloseCancelForm() {
			// From a worker thread the call is re-run on the form's thread through Invoke; there
			// the form is closed and disposed, but the field keeps the disposed instance until
			// CreateCancelForm replaces it.
			if (this.IsCancelFormEnabled && this.cancelForm != null) {
				if (cancelForm.InvokeRequired) {
                    CloseCancelFormCallback close = new CloseCancelFormCallback(this.CloseCancelForm);
					cancelForm.Invoke(close);
				} else {
					cancelForm.Close();
					cancelForm.Dispose();
				}
			}
		}

		//----------------------------------
        // Function: SetIsCancel  
        // 概要：キャンセルフォームのキャンセルかどうかのフラグを設定する
		// 引数: isCancel:入力:キャンセルならtrue
        // 戻り値：
        //----------------------------------
		private void SetIsCancel(bool isCancel)
		{
			// Writes the form's flag on its own thread and keeps isCancelFlag in step. When the
			// call comes from another thread and the form is already disposed, neither flag
			// changes.
			if (this.IsCancelFormEnabled && this.cancelForm != null)
			{
				if (cancelForm.InvokeRequired)
				{
					SetIsCancelCallback set = new SetIsCancelCallback(this.SetIsCancel);
					if (!cancelForm.IsDisposed)
					{
						cancelForm.Invoke(set, isCancel);
					}
				}
				else
				{
					cancelForm.IsCancel = isCancel;
					this.isCancelFlag = isCancel;
				}
			}
			else
            {
				this.isCancelFlag = isCancel;
			}
			
        }

		/// <summary>
		/// A live timer on the form means an earlier operation is still showing it;
		/// SearchHistSummary and SearchBulkHistAlarm refuse to start then.
		/// </summary>
		private bool IsCancelFormActive()
		{
			bool ret = this.IsCancelFormEnabled && this.cancelForm != null && this.cancelForm.TimerIsAlive;
			return ret;
		}

		#region 長期トレンド（旧長期トレンドはローカルデータからのメソッド使わずにサービスのメソッドを使用している）
		/// <summary>
		/// Does not call CreateCancelForm, so it shows and polls whatever form the accessor
		/// currently holds.
		/// </summary>
		public override ArrayList GetLongTermHist(SearchCondition cond) {
			this.searchCond = cond;

			if (this.GetHasEndCallbackMethod())
			{
				ThreadStart thr = new ThreadStart(this.DoGetLongTermHistData);
				Thread th = new Thread(thr);
				th.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
				th.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
				th.Start();

				this.SetCancelFormWindowPosition();

				this.ShowCancelForm();
			}
			else
			{
				this.DoGetLongTermHistData();
				return this.plotList;
			}

			return null;
		}

		public override ArrayList GetLongTermHistDataPlotList() {
			return this.plotList;
		}

		/// <summary>
		/// Only the summary limit makes the result NG; NG set by SearchHistoricalData is not looked
		/// at here. Plots are built only on OK, and SetIsCancel keeps the current flag instead of
		/// clearing it.
		/// </summary>
		private void DoGetLongTermHistData()
		{
			this.HasBeenOverHistSummaryCountLimit = false;
			this.summaryList = new ArrayList();
			SearchProjectFolder(searchCond.searchTargetPath, this.searchCond, SEARCH_TYPE.HISTORICAL);
			// Computed before the plots are built, so a cancel during plot building still reports
			// OK.
			RESULT_ENUM result = this.IsCancel ? RESULT_ENUM.CANCEL : RESULT_ENUM.OK;
			
			//アラーム取得上限は参照しない

			// 履歴サマリ取得上限の場合、NGにする
			if (this.HasBeenOverHistSummaryCountLimit)
			{
				result = RESULT_ENUM.NG;
				LogWriter.Warn("HistFileAccessor::DoGetLongTermHistData() error reason=SEARCH_HIST_SUMMARY_COUNT_OVER_LIMIT", new object[] { });
			}

			if (result == RESULT_ENUM.OK)
			{
				// キャンセルが押されていない場合は、長期トレンドデータを作成する
				this.GetLongTermHistoricalData();
			}

			this.OnSearchEnd(result);


			if (this.finishSearchCallback != null)
			{
				LogWriter.Log("HistFileAccessor::DoGetLongTermHistData() call finishSearchCallback() {0}", this.IsCancel);
				if (this.IsCancel || result == RESULT_ENUM.NG)
				{
					this.CloseCancelForm();
				}
				// Re-sets the flag to its current value, so a cancel stays visible to the callback
				// receiver.
				SetIsCancel(this.IsCancel);
				this.finishSearchCallback(this.cancelForm);
			}
		}

		/// <summary>
		/// 履歴検索結果をもとに長期トレンドデータを作る
		/// </summary>
		private void GetLongTermHistoricalData() {

			// Builds plotList from every summary's data: a default plot frame is made for the
			// window and term type, each summary's records are mapped into it with the group's
			// end-condition pattern, and the rest of the frame is filled at the end. summaryList
			// must hold at least one item; otherwise the index throws and is only logged.
			ArrayList readDataList = null;
			HistoricalSummary summary = null;

			try {
				this.plotList = new ArrayList();
				plotList.Clear();
				summary = (HistoricalSummary)summaryList[0];

				GroupConfig groupConfig = LongTermHistUtil.GetGroupConfig(summary, searchCond.isSearchBackupHist);
				if(groupConfig == null) {
					LogWriter.Log("HistFileAccessor::GetLongTermHistoricalData() GetGroupConfig() error!");
					return;
				}
				GroupConfig currentGroupConfig = groupConfig;

				int plotCnt = 0;
				// plotCnt carries the number of plots already placed, so each mapping call
				// continues where the previous summary ended.
				ArrayList originalPlotInfo = LongTermHistUtil.MakeDefaultPlotInfo(searchCond.searchBeginTimeLocal, searchCond.searchEndTimeLocal,
						groupConfig.SignalCount, searchCond.displayTermType);

				int endCondition = LongTermHistUtil.GetEndCondition(groupConfig, searchCond.displayTermType);

				int orgConfigId = summary.confFileId;

				for(int i=0; i<summaryList.Count; i++) {
					this.OnSearchProgressed(0, summaryList.Count, i + 1);
					if (this.IsCancel)
					{
						break;
					}

					if (i % 500 == 0)
					{
						System.Threading.Thread.Sleep(5);
					}
					summary = (HistoricalSummary)summaryList[i];
					// A changed configuration id reloads the group config so records of later
					// summaries are decoded with the signals they were saved with.
					if (orgConfigId != summary.confFileId) {
						// コンフィグが変化したらグループ設定を取得し直す
						groupConfig = LongTermHistUtil.GetGroupConfig(summary, searchCond.isSearchBackupHist);
						orgConfigId = summary.confFileId;
					}
					summary.groupConfig = groupConfig;
					// Set only around this read, so a failing file returns null and is skipped
					// instead of ending the whole trend.
					summary.isLongDisplayPeriod = true;
					readDataList = GetHistDataList(summary);
					summary.isLongDisplayPeriod = false;

					if(readDataList != null) {
						// 条件終了モードに従い振り分け
						ArrayList plotList = new ArrayList();
						plotList.Clear();
						// An end condition of 2 selects MappingSummary_Pattern1; every other value
						// uses MappingSummary.
						if(endCondition == 2) {
							plotList = LongTermHistUtil.MappingSummary_Pattern1(this.searchCond, groupConfig, plotCnt, originalPlotInfo, readDataList, searchCond.displayTermType, i);
						} else {
							plotList = LongTermHistUtil.MappingSummary(this.searchCond, groupConfig, plotCnt, originalPlotInfo, readDataList, searchCond.displayTermType, i);
						}

						this.plotList.AddRange(plotList);
						plotCnt = this.plotList.Count;

						plotList = null;
					}
					summary = null;
				}

				// Fills the frame past plotCnt using the first summary's group config.
				LongTermHistUtil.FillDefaultPlotList(currentGroupConfig, plotCnt, originalPlotInfo, this.plotList);
				// Released once the plots are made, so GetHistSummaryList returns null after a
				// long-term search.
				this.summaryList = null;
			} catch(Exception e) {
				LogWriter.Error("HistFileAccessor::GetLongTermHistoricalData() exception=<{0}>", e.Message);
			}
		}
		#endregion

		#region 測定値一覧出力メソッド

		/// <summary>
		/// Copies the condition into the fields used by the CSV writer, then runs
		/// DoCreateBatchCsvHist on a new thread or inline; only the inline path returns the file
		/// list. No new cancel form is created here.
		/// </summary>
		public override ArrayList CreateBatchCsvHist(SearchCondition cond)
		{
			this.searchCond = cond;
			// Milliseconds to whole seconds: 60000 gives 60, which switches the interval test to
			// minutes.
			this.intervalTime = searchCond.outputInterval / 1000;
			this.startTime = searchCond.searchBeginTimeLocal;
			this.endTime = searchCond.searchEndTimeLocal;
			this.rowsCnt = searchCond.numberOfRows;
			this.byEachDay = searchCond.byEachDay;
			// Midnight of the window's start day; replaced by the first record's day once writing
			// begins.
			this.startDay = new DateTime(this.startTime.Year, this.startTime.Month, this.startTime.Day);
			this.isAllPeriod = this.searchCond.isAllPeriod;

			if (this.GetHasEndCallbackMethod())
			{
				ThreadStart thr = new ThreadStart(this.DoCreateBatchCsvHist);
				Thread th = new Thread(thr);
				th.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
				th.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
				th.Start();

				this.SetCancelFormWindowPosition();

				this.ShowCancelForm();
			}
			else
			{
				this.DoCreateBatchCsvHist();
				return this.csvFilePathList;
			}

			return null;
		}

		/// <summary>
		/// Returns the files of the last export; null when it failed.
		/// </summary>
		public override ArrayList GetBatchCsvFileList() {
			return this.csvFilePathList;
		}

		/// <summary>
		/// Walks the folders for summaries, then writes the CSV files unless the summary limit was
		/// passed. A failure reports NG, drops the file list and sets IsCancel so the form is
		/// closed.
		/// </summary>
		private void DoCreateBatchCsvHist()
		{
			this.HasBeenOverHistSummaryCountLimit = false;

			this.summaryList = new ArrayList();
			this.SearchProjectFolder(searchCond.searchTargetPath, this.searchCond, SEARCH_TYPE.HISTORICAL);

			this.csvFilePathList = new ArrayList();
			this.isException = false;

			// 履歴サマリ取得上限の場合、NGにする
			if (this.HasBeenOverHistSummaryCountLimit)
			{
				this.isException = true;
				LogWriter.Warn("HistFileAccessor::DoCreateBatchCsvHist() error reason=SEARCH_HIST_SUMMARY_COUNT_OVER_LIMIT", new object[] { });
			}

			if(!this.isException) {
				this.CreateBatchCsvFile();
			}

			if (this.isException)
			{
				OnSearchEnd(RESULT_ENUM.NG);
				this.csvFilePathList = null;
				// Setting IsCancel makes the check below close the form and keeps the flag set for
				// the callback.
				this.IsCancel = true;
			}
			else
			{
				OnSearchEnd(this.IsCancel ? RESULT_ENUM.CANCEL : RESULT_ENUM.OK);
			}

			if (this.finishSearchCallback != null)
			{
				LogWriter.Log("HistFileAccessor::DoCreateBatchCsvHist() call finishSearchCallback() {0}", this.IsCancel);
				if (this.IsCancel || isException)
				{
					this.CloseCancelForm();
				}
				SetIsCancel(this.IsCancel);
				this.finishSearchCallback(this.cancelForm);
			}
		}


		/// <summary>
		/// Writes data rows to the data file and, whenever a block ends (row limit, day change,
		/// config change, window end or the last summary), writes a header file for that block and
		/// appends the data to it. Returns without output when there are no summaries, the temp
		/// folder cannot be made or the first group config is missing.
		/// </summary>
		private void CreateBatchCsvFile()
		{
			HistoricalSummary summary = null;
			ArrayList readDataList = null;
			GraphPlotInfo topPlotInfo = null;
			GraphPlotInfo endPlotInfo = null;

			this.rowCnt = 0;
			this.fileNo = 1;
			bool isWriteHeaderRequire = true;
			if (this.summaryList.Count == 0)
			{
				return;
			}

			// A failed folder creation ends the export here; the caller then reports NG only when
			// it was an IOException, which sets isException.
			if (this.CreateTempFolder() == false)
			{
				LogWriter.Log("HistFileAccessor::CreateBatchCsvFile() CreateTempFolder() error!");
				return;
			}

			this.OnSearchProgressed(0, this.summaryList.Count, 0);

			GroupConfig groupConfig = null;
			summary = (HistoricalSummary)summaryList[0];
			this.confFileId = summary.confFileId;
			groupConfig = LongTermHistUtil.GetGroupConfig(summary, this.searchCond.isSearchBackupHist);
			if (groupConfig == null) {
				LogWriter.Log("HistFileAccessor::CreateBatchCsvFile() GetGroupConfig() error!");
				return;
			}


			for (int i = 0; i < summaryList.Count; i++)
			{
				this.OnSearchProgressed(0, this.summaryList.Count, i + 1);

				// A cancel closes the open file and deletes the whole temp folder, files already
				// finished included.
				if (this.IsCancel)
				{
					if (this.CSVWriter != null)
					{
						this.closeStreamWriter();
					}
					this.DeleteTempFolder(this.saveTempPath);
					break;
				}

				if (i % 500 == 0)
				{
					System.Threading.Thread.Sleep(5);
				}

				summary = (HistoricalSummary)summaryList[i];

				int saveConfigId = summary.confFileId;
				// The current block is closed and its header written with the previous config
				// before the new config is loaded, so the header matches its rows.
				if (this.confFileId != saveConfigId)
				{
					this.confFileId = summary.confFileId;
					closeStreamWriter();
					this.openHeaderStreamWriter(groupConfig, summary, topPlotInfo, endPlotInfo);
					this.rowCnt = 0;
					groupConfig = LongTermHistUtil.GetGroupConfig(summary, this.searchCond.isSearchBackupHist);
				}
				summary.groupConfig = groupConfig;

				readDataList = this.GetHistDataList(summary);

				// A null read ends the loop; the final flush below still writes the header for the
				// rows already written.
				if (readDataList == null)
				{
					break;
				}

				this.CreateBatchCSVFileFromHistData(groupConfig, i, summary, readDataList, ref topPlotInfo, ref endPlotInfo);
				if (this.isException)
				{
					break;
				}
			}
			// Closes the last block and writes its header; skipped after a write failure.
			if (this.CSVWriter != null && !this.isException)
			{
				closeStreamWriter();
				openHeaderStreamWriter(groupConfig, summary, topPlotInfo, endPlotInfo);
			}
			// Resets the shared state so the next export starts with no config, a fresh interval
			// base and no header written.
			this.confFileId = -1;
			this.intervalBaseDate = new DateTime(1970, 1, 1, 0, 0, 0);
			this.outputEndDate = DateUtil.ConvertToLocalDateTime( new DateTime(1970, 1, 1, 0, 0, 0));
		}

		/// <summary>
		/// Filters and writes one summary's records. A record must pass the interval thinning and
		/// the writer's skip test and, unless all-period is set, lie between startTime and endTime
		/// in local time; the first record after endTime closes the block and ends this summary.
		/// topPlotInfo and endPlotInfo follow the first and last rows of the block for its header.
		/// </summary>
		protected virtual void CreateBatchCSVFileFromHistData(GroupConfig groupConfig, int summaryIndex, HistoricalSummary summary, ArrayList histDataList, ref GraphPlotInfo topPlotInfo, ref GraphPlotInfo endPlotInfo)
		{
			bool ret = false;

			for (int i = 0; i < histDataList.Count; i++)
			{
				// The data file is opened lazily; setPlotList is called only when it is opened at
				// the first record of a summary.
				if(this.CSVWriter == null)
				{
					this.openDataStreamWriter(groupConfig, summary);
					if (i == 0)
					{
						this.csv.setPlotList(histDataList);
					}
				}
				GraphPlotInfo graphInfo = (GraphPlotInfo)histDataList[i];
				DateTime lt = ConvertCSVLocalTime(graphInfo.DateTimeGMT);

				// The first record of the first summary sets the starting day, so day splitting
				// follows the data rather than the window.
				if(summaryIndex == 0 && i == 0) {
					DateTime result = new DateTime(lt.Year, lt.Month, lt.Day);
					startDay = result;
				}

				if (this.isAllPeriod)
				{
					if (intervalTime != 0)
					{
						DateTime currentDateTime = graphInfo.DateTimeGMT;
						TimeSpan span = currentDateTime.Subtract(this.intervalBaseDate);
						// Under 60 s the gap is checked in seconds, otherwise in whole minutes:
						// intervalTime 90 gives 90 / 60 = 1, so records at least one minute apart
						// are written.
						if (this.intervalTime < 60)
						{
							if (span.TotalSeconds < intervalTime)
							{
								// 出力計算間隔より経過が短ければ出力しない
								continue;
							}
							this.intervalBaseDate = currentDateTime;
						}
						else
						{
							if (span.TotalMinutes < intervalTime / 60)
							{
								// 出力計算間隔より経過が短ければ出力しない
								continue;
							}
							this.intervalBaseDate = currentDateTime;
						}
					}

					if (this.csv.IsSkipPlot(graphInfo))
					{
						continue;
					}

					// A new day starts a new file only when the current file already has rows;
					// otherwise the day is just moved forward.
					if (this.byEachDay)
					{
						DateTime thisDay = new DateTime(lt.Year, lt.Month, lt.Day);
						if (thisDay > this.startDay)
						{
							if (this.rowCnt != 0)
							{
								this.closeStreamWriter();
								this.openHeaderStreamWriter(groupConfig, summary, topPlotInfo, endPlotInfo);
								this.openDataStreamWriter(groupConfig, summary);
							}
							this.startDay = thisDay;
							this.rowCnt = 0;
						}
					}

					// A failed write marks the export as failed, closes the file and stops at
					// once.
					ret = this.csv.WriteRecord(this.CSVWriter, graphInfo, groupConfig.SignalCount);
                    if (!ret)
                    {
						this.isException = true;
						this.closeStreamWriter();
						return;
					}

					if (this.rowCnt == 0)
					{
						topPlotInfo = graphInfo;
					}
					this.rowCnt++;
					endPlotInfo = graphInfo;
					// When the row limit is reached the block is closed and its header written;
					// the next record reopens a data file lazily.
					if (this.rowCnt == this.rowsCnt)
					{
						this.closeStreamWriter();
						this.openHeaderStreamWriter(groupConfig, summary, topPlotInfo, endPlotInfo);
						this.rowCnt = 0;
					}
				}
				else
				{
					// Records before startTime are skipped without any action.
					if (lt >= this.startTime)
					{
						if (lt <= this.endTime)
						{
							if (intervalTime != 0)
							{
								DateTime currentDateTime = graphInfo.DateTimeGMT;
								TimeSpan span = currentDateTime.Subtract(this.intervalBaseDate);
								if (this.intervalTime < 60)
								{
									if (span.TotalSeconds < intervalTime)
									{
										// 出力計算間隔より経過が短ければ出力しない
										continue;
									}
									this.intervalBaseDate = currentDateTime;
								}
								else
								{
									if (span.TotalMinutes < intervalTime / 60)
									{
										// 出力計算間隔より経過が短ければ出力しない
										continue;
									}
									this.intervalBaseDate = currentDateTime;
								}
							}

							if (this.csv.IsSkipPlot(graphInfo))
							{
								continue;
							}

							if (this.byEachDay)
							{
								DateTime thisDay = new DateTime(lt.Year, lt.Month, lt.Day);
								if (thisDay > this.startDay)
								{
									if (this.rowCnt != 0)
									{
										this.closeStreamWriter();
										this.openHeaderStreamWriter(groupConfig, summary, topPlotInfo, endPlotInfo);
										this.openDataStreamWriter(groupConfig, summary);
									}
									this.startDay = thisDay;
									this.rowCnt = 0;
								}
							}

							ret = this.csv.WriteRecord(this.CSVWriter, graphInfo, groupConfig.SignalCount);
							if(!ret) {
								this.isException = true;
								this.closeStreamWriter();
								return;
							}

							if (this.rowCnt == 0)
							{
								topPlotInfo = graphInfo;
							}
							this.rowCnt++;
							endPlotInfo = graphInfo;
							if (this.rowCnt == this.rowsCnt)
							{
								this.closeStreamWriter();
								this.openHeaderStreamWriter(groupConfig, summary, topPlotInfo, endPlotInfo);
								this.rowCnt = 0;
							}
						}
						else
						{
							// The first record after endTime finishes the block; the remaining
							// records of this summary are not read.
							this.closeStreamWriter();
							this.openHeaderStreamWriter(groupConfig, summary, topPlotInfo, endPlotInfo);
							return;
						}
					}
				}
				if (this.isException)
				{
					break;
				}
			}
		}


		/// <summary>
		/// Hook for turning a GMT record time into the local time used for the window and day
		/// tests.
		/// </summary>
		protected virtual DateTime ConvertCSVLocalTime(DateTime dateTime)
		{
			return DateUtil.ConvertToLocalDateTime(dateTime);
		}

		//----------------------------------
		// Function: GetBatchCsvHistData  
		// 概要：測定値一覧出力ファイルを取得する
		// 引数：
		// 戻り値：
		//----------------------------------
		public override void GetBatchCsvHistData(ArrayList csvFilePathList, string outPath)
		{
			// Moves the files produced by CreateBatchCsvHist into outPath, using the same
			// threading choice as the other operations.
			this.readCsvFilePathList = csvFilePathList;
			this.saveCsvFilePath = outPath;

			if (this.GetHasEndCallbackMethod())
			{
				ThreadStart thr = new ThreadStart(this.DoGetBatchCsvHistData);
				Thread th = new Thread(thr);
				th.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
				th.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
				th.Start();

				this.SetCancelFormWindowPosition();

				this.ShowCancelForm();
			}
			else
			{
				this.DoGetBatchCsvHistData();
			}
		}

		/// <summary>
		/// A failed move reports NG and sets IsCancel, which closes the form below.
		/// </summary>
		private void DoGetBatchCsvHistData()
		{
			this.isException = false;

			this.GetBatchCsvHistricalData();

			if (this.isException)
			{
				OnSearchEnd(RESULT_ENUM.NG);
				this.IsCancel = true;
			}
			else
			{
				OnSearchEnd(this.IsCancel ? RESULT_ENUM.CANCEL : RESULT_ENUM.OK);
			}

			if (this.finishSearchCallback != null)
			{
				LogWriter.Log("HistFileAccessor::DoGetBatchCsvHistData() call finishSearchCallback() {0}", this.IsCancel);
				if (this.IsCancel)
				{
					this.CloseCancelForm();
				}
				// Keeps the current flag rather than clearing it, so the callback receiver can
				// still see a cancel.
				SetIsCancel(this.IsCancel);
				this.finishSearchCallback(this.cancelForm);
			}
		}

		/// <summary>
		/// Copies each file to outPath, overwriting, then deletes the source; missing sources are
		/// skipped. The folder of the first file is deleted afterwards even after an error in the
		/// loop; an empty list makes that step throw, which the outer handler only logs.
		/// </summary>
		private void GetBatchCsvHistricalData()
		{
			try
			{
				try
				{
					this.OnSearchProgressed(0, this.readCsvFilePathList.Count, 0);

					// キャンセルボタン表示を行うために待つ
					System.Threading.Thread.Sleep(50);

					for (int i = 0; i < this.readCsvFilePathList.Count; i++)
					{
						this.OnSearchProgressed(0, this.readCsvFilePathList.Count, i + 1);

						if (this.IsCancel)
						{   // 検索中に停止ボタンが押下された場合
							// A cancel deletes saveTempPath, the work folder of the last export,
							// and stops moving files.
							this.DeleteTempFolder(this.saveTempPath);
							break;
						}

						if (i % 500 == 0)
						{
							System.Threading.Thread.Sleep(5);
						}

						string readPath = this.readCsvFilePathList[i].ToString();
						string readFileName = Path.GetFileName(readPath);
						string savePath = Path.Combine(this.saveCsvFilePath, readFileName);
						if (File.Exists(readPath))
						{
							File.Copy(readPath, savePath, true);
							File.Delete(readPath);
						}
					}
				}
				catch (Exception e)
				{
					LogWriter.Error("HistFileAccessor::GetBatchCsvHistricalData() exception=<{0}>", e.Message);
					this.isException = true;
				}

				// Deletes the folder of the first file with all its contents, files not yet moved
				// included.
				string deleteTempPath = Path.GetDirectoryName(this.readCsvFilePathList[0].ToString());
				Directory.Delete(deleteTempPath, true);
			}
			catch (Exception e)
			{
				LogWriter.Error("HistFileAccessor::GetBatchCsvHistricalData() exception=<{0}>", e.Message);
			}
		}

		/// <summary>
		/// Refuses to delete workPath itself; errors while deleting are logged and ignored.
		/// </summary>
		private void DeleteTempFolder(string deleteTempPath)
		{
			if (string.Equals(deleteTempPath, this.workPath)) 
				return;

			try
			{
				if (Directory.Exists(deleteTempPath))
					Directory.Delete(deleteTempPath, true);
			}
			catch (Exception e)
			{
				LogWriter.Error("HistFileAccessor::DeleteTempFolder({0}) exception=<{1}>", deleteTempPath, e.Message);
			}
		}

		/// <summary>
		/// Deletes folders under basePath whose names parse as yyyyMMddHHmmssfff and are more than
		/// one month older than now; names that do not parse are left alone.
		/// </summary>
		private void DeleteOldTempFolder(string basePath)
		{
			DateTime nowDate = DateTime.Now;
			if (Directory.Exists(basePath))
			{
				DateTime setDate;
				DateTime compareDate = nowDate.AddMonths(-1);

				// 一か月以上経過している、日付が設定されているディレクトリを削除する
				foreach (string path in Directory.GetDirectories(basePath, "?????????????????"))
				{
					string dirName = Path.GetFileName(path);
					// Exact parse with no provider, so a name must match the 17-digit pattern
					// exactly to be considered.
					bool convFlag = DateTime.TryParseExact(dirName, "yyyyMMddHHmmssfff", null, DateTimeStyles.None, out setDate);
					if (convFlag && compareDate.CompareTo(setDate) > 0)
					{
						DeleteTempFolder(path);
					}
				}
			}
		}

		/// <summary>
		/// Creates HistoricalPath\Temp\Csv\&lt;Address or localhost&gt;\&lt;timestamp&gt; after
		/// clearing old folders there. An IOException also sets isException; other exceptions only
		/// make it return false.
		/// </summary>
		private bool CreateTempFolder()
		{
			bool isSuccess = true;
			try
			{
				DateTime nowDate = DateTime.Now;

				string tempCSVPath = Path.Combine(this.projectConfig.HistoricalPath, TEMP_FOLDER, CSV_FOLDER) + Path.DirectorySeparatorChar;
				// Separate folders per Address keep exports for different hosts apart.
				if (Address != null)
				{
					tempCSVPath += Address;
				}
				else
				{
					tempCSVPath += @"localhost";
				}

				// 前回作成されて残ってしまったテンポラリフォルダを削除する
				DeleteOldTempFolder(tempCSVPath);

				string dirName = string.Format("{0:yyyyMMddHHmmssfff}", nowDate);

				this.saveTempPath = Path.Combine(tempCSVPath, dirName);
				if (!Directory.Exists(this.saveTempPath))
				{
					Directory.CreateDirectory(this.saveTempPath);
				}
			}
			catch (IOException e)
			{
				LogWriter.Error("HistFileAccessor::CreateTempFolder() exception=<{0}>", e.Message);
				this.isException = true;
				isSuccess = false;
			}
			catch (Exception e)
			{
				LogWriter.Error("HistFileAccessor::CreateTempFolder() exception=<{0}>", e.Message);
				isSuccess = false;
			}

			return isSuccess;
		}

		/// <summary>
		/// 主ロット番号、種別をサマリ情報の配列に設定する
		/// </summary>
		/// <param name="topPlotInfo">先頭プロット情報</param>
		protected void setSummaryInfo(GraphPlotInfo topPlotInfo)
		{
			// Slot 0 gets "-" as file name and the lot texts of the block's first row; slot 1 is
			// cleared.
			this.csvSummaryInfo[0].binFileName = "-";
			this.csvSummaryInfo[0].primaryLotNumber = GraphPlotInfo.GetDispLotNoString(topPlotInfo, false);
			this.csvSummaryInfo[0].primaryLotType = GraphPlotInfo.GetDispLotTypeString(topPlotInfo, false);
			this.csvSummaryInfo[1].binFileName = String.Empty;
			this.csvSummaryInfo[1].primaryLotNumber = String.Empty;
			this.csvSummaryInfo[1].primaryLotType = String.Empty;
		}

		/// <summary>
		/// Hook for closing the current writer; the field is set to null in every case so the next
		/// open starts clean.
		/// </summary>
		protected virtual void closeStreamWriter()
		{
			if (this.CSVWriter != null)
			{
				try
				{
					this.CSVWriter.Close();
				}
				catch (IOException e)
				{
					LogWriter.Error("HistFileAccessor::closeStreamWriter() exception=<{0}>", e.Message, e.StackTrace);
				}
				finally
				{
					this.CSVWriter = null;
				}
			}
		}

		/// <summary>
		/// Creates a new formatter and opens the data file, replacing any earlier one; an
		/// IOException marks the export as failed.
		/// </summary>
		protected virtual void openDataStreamWriter(GroupConfig gc, HistoricalSummary summary)
		{
			try
			{
				this.csv = new HistBatchCSVWriter(gc, this.searchCond);

				string path = this.saveTempPath;
				path += Path.DirectorySeparatorChar;
				path += this.connectFileName;
				// Opened with append false, so each block's data file starts empty.
				this.CSVWriter = new StreamWriter(path, false, this.csvEncoding);
			}
			catch (IOException e)
			{
				LogWriter.Error("HistFileAccessor::openDataStreamWriter() exception=<{0}>", e.Message, e.StackTrace);
				this.isException = true;
			}
		}

		/// <summary>
		/// Writes the header file of the finished block and appends the data file to it. Nothing
		/// happens without a first row or when the block's first row is not later than the last
		/// header already written; the new file's path is added to csvFilePathList.
		/// </summary>
		protected virtual void openHeaderStreamWriter(GroupConfig gc, HistoricalSummary summary, GraphPlotInfo topPlotInfo, GraphPlotInfo endPlotInfo)
		{
			if (topPlotInfo == null)
			{
				return;
			}
			DateTime topDateTime = DateUtil.ConvertToLocalDateTime(topPlotInfo.DateTimeGMT);
			// Local start time of the block; only a block starting later than outputEndDate gets a
			// header.
			if(topDateTime > this.outputEndDate)
			{ 
				this.outputEndDate = topDateTime;
			}
			else
			{
				return;
			}
			try
			{
				this.csv = new HistBatchCSVWriter(gc, this.searchCond);
				setSummaryInfo(topPlotInfo);
				this.csv.setSummaryInfo(this.csvSummaryInfo);
				// fileNo++ gives each header file its own sequence number in the name.
				this.fileName = BatchCSVUtil.getBatchCSVFileName(gc.GroupName, "HistoricalTrend-", this.fileNo++ , DateUtil.ConvertToLocalDateTime(topPlotInfo.DateTimeGMT));
				this.filePath = this.saveTempPath;
				this.filePath += Path.DirectorySeparatorChar;
				this.filePath += this.fileName;

				this.CSVWriter = new StreamWriter(this.filePath, false, this.csvEncoding);
				this.csv.WriteBlock(this.CSVWriter, DateUtil.MakeLocalTimeString(topPlotInfo.DateTimeGMT), DateUtil.MakeLocalTimeString(endPlotInfo.DateTimeGMT), this.intervalTime);
				this.csv.WriteDefine(this.CSVWriter);

				this.closeStreamWriter();

				string connectFile = this.saveTempPath;
				connectFile += Path.DirectorySeparatorChar;
				connectFile += this.connectFileName;
				connectCSVFile(this.filePath, connectFile);
				this.csvFilePathList.Add(this.filePath);
			}
			catch (IOException e)
			{
				LogWriter.Error("HistFileAccessor::openHeaderStreamWriter() exception=<{0}>", e.Message, e.StackTrace);
				this.isException = true;
			}
		}

		/// <summary>
		/// Appends file 2 to file 1 byte by byte, skipping as many leading bytes of file 2 as the
		/// CSV encoding's preamble has, then deletes file 2.
		/// </summary>
		private void connectCSVFile(string file_name1, string file_name2)
		{
			FileStream to = new FileStream(file_name1, FileMode.Append, FileAccess.Write);
			FileStream from = new FileStream(file_name2, FileMode.Open, FileAccess.Read);

			try
			{
				// With UTF-8 the three preamble bytes of the data file are skipped; with an
				// encoding without a preamble nothing is skipped.
				from.Seek(this.csvEncoding.GetPreamble().Length, SeekOrigin.Begin);
				int b;
				while ((b = from.ReadByte()) != -1)
				{
					to.WriteByte((byte)b);
				}

				from.Close();
				to.Close();

				File.Delete(file_name2);
			}
			catch (IOException e)
			{
				LogWriter.Error("HistFileAccessor::connectCSVFile() exception=<{0}>", e.Message, e.StackTrace);
				this.isException = true;
			}
		}
		#endregion

		#region 履歴値検索

		/// <summary>
		/// Prepares the value-search condition, then runs DoSearchValueSummary on a new thread or
		/// inline. An unsupported data type or a cast failure in SetValueSearchCondition is logged
		/// and null is returned without starting a search.
		/// </summary>
		public override ArrayList SearchHistValueSummary(SearchCondition cond) {
			try
			{
				this.searchCond = cond;
				this.intervalTime = searchCond.outputInterval / 1000;
				this.startTime = searchCond.searchBeginTimeLocal;
				this.endTime = searchCond.searchEndTimeLocal;
				this.rowsCnt = searchCond.numberOfRows;
				this.byEachDay = searchCond.byEachDay;
				this.startDay = new DateTime(this.startTime.Year, this.startTime.Month, this.startTime.Day);
				this.isAllPeriod = this.searchCond.isAllPeriod;

				this.SetValueSearchCondition();

				if (this.GetHasEndCallbackMethod())
				{
					ThreadStart thr = new ThreadStart(this.DoSearchValueSummary);
					Thread th = new Thread(thr);
					th.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
					th.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
					th.Start();

					this.SetCancelFormWindowPosition();

					this.ShowCancelForm();
				}
				else
				{
					this.DoSearchValueSummary();
					return this.valueSearch.valueSummaryList;
				}
			}
			catch (ArgumentOutOfRangeException e)
			{
				LogWriter.Error("HistFileAccessor::SearchHistValueSummary() catch ArgumentOutOfRangeException={0}", e.Message);
			}
			catch (Exception e)
			{
				LogWriter.Error("HistFileAccessor::SearchHistValueSummary() catch Exception={0}, StackTrace=<{1}>", e.Message, e.StackTrace);
			}

			return null;
		}

		/// <summary>
		/// Decodes the first entry of valueSearchList into the value-search holder. MAX seeds the
		/// running maximum with −1.797E308 and MIN the minimum with +1.797E308, so the first file
		/// found always replaces them.
		/// </summary>
		protected void SetValueSearchCondition()
		{
			this.valueSearch.changePointSearch = searchCond.changePointSearch;

			VALUE_SEARCH_CONDITION valueCond = searchCond.valueSearchList[0];
			this.valueSearch.SignalID = valueCond.SignalID;
			this.valueSearch.DevAddress = valueCond.DevAddress;
			this.valueSearch.DataType = valueCond.DataType;

			this.valueSearch.TermID = valueCond.TermID;
			if (this.valueSearch.TermID == ValueSearchInfo.CONDITION_OPERATOR.MAX)
			{
				// Parsed from a string into a double near the type's limits.
				this.valueSearch.maxmumVal = Convert.ToDouble("-1.797E308");
			}
			else if (this.valueSearch.TermID == ValueSearchInfo.CONDITION_OPERATOR.MIN)
			{
				this.valueSearch.minimumVal = Convert.ToDouble("1.797E308");
			}


			this.valueSearch.ConditionValue = valueCond.ConditionValue;

			switch (this.valueSearch.DataType)
			{
				case Define.DATA_TYPE.BIT:
					this.valueSearch.boolConditionValue = (bool)this.valueSearch.ConditionValue;
					break;
				case Define.DATA_TYPE.WORD:
				case Define.DATA_TYPE.LONG:
				case Define.DATA_TYPE.UWORD:
				case Define.DATA_TYPE.ULONG:
				case Define.DATA_TYPE.BYTE:
				case Define.DATA_TYPE.UBYTE:
				case Define.DATA_TYPE.BCD16:
				case Define.DATA_TYPE.BCD32:
					// The cast unboxes, so for these types ConditionValue must hold a boxed long;
					// a boxed int throws an InvalidCastException.
					this.valueSearch.longConditionValue = (long)this.valueSearch.ConditionValue;
					this.valueSearch.doubleConditionValue = Convert.ToDouble(this.valueSearch.ConditionValue);
					break;
				case Define.DATA_TYPE.FLOAT:
				case Define.DATA_TYPE.DOUBLE:
					this.valueSearch.doubleConditionValue = (double)this.valueSearch.ConditionValue;
					break;
				case Define.DATA_TYPE.STRING:
					this.valueSearch.stringConditionValue = (string)this.valueSearch.ConditionValue;
					break;
				default:
					throw new ArgumentOutOfRangeException("outOfRangeValue[" + this.valueSearch.DataType.ToString() + "]");
			}
		}


		/// <summary>
		/// 履歴測定値検索の算出処理
		/// </summary>
		protected void DoSearchValueSummary()
		{
			// Walks the folders for summaries, then searches their data unless the summary limit
			// was passed or nothing was found. A failure reports NG, drops the result list and
			// sets IsCancel so the form is closed.
			this.HasBeenOverHistSummaryCountLimit = false;

			try
			{
				this.summaryList = new ArrayList();
				this.SearchProjectFolder(this.searchCond.searchTargetPath, this.searchCond, SEARCH_TYPE.HISTORICAL);
				this.isException = false;

				// 履歴サマリ取得上限の場合、NGにする
				if (this.HasBeenOverHistSummaryCountLimit)
				{
					this.isException = true;
					LogWriter.Warn("HistFileAccessor::DoSearchValueSummary() error reason=SEARCH_HIST_SUMMARY_COUNT_OVER_LIMIT", new object[] { });
				}

				// With no summaries the result list is not created, so GetHistValueSummaryList
				// keeps the previous value.
				if (!this.isException && this.summaryList.Count > 0)
				{
					valueSearch.valueSummaryList = new ArrayList();
					this.SearchValueData();
				}

				if (this.isException)
				{
					this.OnSearchEnd(RESULT_ENUM.NG);
					this.valueSearch.valueSummaryList = null;
					this.IsCancel = true;
				}
				else
				{
					OnSearchEnd(this.IsCancel ? RESULT_ENUM.CANCEL : RESULT_ENUM.OK);
				}

				if (this.finishSearchCallback != null)
				{
					LogWriter.Log("HistFileAccessor::DoSearchValueSummary() call finishSearchCallback() {0}", this.IsCancel);
					if (this.IsCancel || isException)
					{
						this.CloseCancelForm();
					}
					SetIsCancel(this.IsCancel);
					this.finishSearchCallback(this.cancelForm);
				}
			}
			catch (Exception e)
			{
				LogWriter.Error("HistFileAccessor::DoSearchValueSummary() catch Exception={0}, StackTrace=<{1}>", e.Message, e.StackTrace);
			}
		}

		/// <summary>
		/// Reads each summary's data and adds a HistoricalValueSummary for every file where
		/// GetMatcheCodiotionPlot finds a matching plot. A change of configuration id reloads the
		/// group config and the signal index; files whose config lacks the signal are skipped.
		/// Exceptions set isException.
		/// </summary>
		protected virtual void SearchValueData()
		{
			try
			{
				HistoricalSummary summary = null;
				HistoricalValueSummary valueSummary = null;
				ArrayList readDataList = null;

				// Start values passed by reference to GetMatcheCodiotionPlot and overwritten by
				// each file's result.
				double maximum = Convert.ToDouble("1.797E308");
				double minimum = Convert.ToDouble("-1.797E308");
				this.OnSearchProgressed(0, this.summaryList.Count, 0);

				GroupConfig groupConfig = null;
				confFileId = -1;

				for (int i = 0; i < this.summaryList.Count; i++)
				{
					this.OnSearchProgressed(0, this.summaryList.Count, i + 1);

					if (this.IsCancel)
					{
						break;
					}

					if (i % 500 == 0)
					{
						System.Threading.Thread.Sleep(5);
					}

					summary = (HistoricalSummary)summaryList[i];
					int saveConfigId = summary.confFileId;
					// The first summary always triggers a load, because confFileId was set to -1
					// above.
					if (confFileId != saveConfigId)
					{
						confFileId = summary.confFileId;
						rowCnt = 0;
						groupConfig = LongTermHistUtil.GetGroupConfig(summary, this.searchCond.isSearchBackupHist);
						valueSearch.SignalIndex = valueSearch.GetSignalIndex(groupConfig);
					}

					// 検索指定の信号が履歴設定に無い場合は継続
					if (valueSearch.SignalIndex == -1)
					{
						// Signal not in this config: skipped until a later config change finds it
						// again.
						continue;
					}
					summary.groupConfig = groupConfig;

					readDataList = this.GetHistDataList(summary);

					if (readDataList != null)
					{
						// The returned plot's time becomes plotTimeGMT of the result, so each file
						// contributes at most one hit.
						GraphPlotInfo graphInfo = GetMatcheCodiotionPlot(readDataList, ref maximum, ref minimum);
						if (graphInfo != null)
						{
							valueSummary = new HistoricalValueSummary();
							valueSummary.projectId = summary.projectId;
							valueSummary.projectName = summary.projectName;
							valueSummary.serverId = summary.serverId;
							valueSummary.serverName = summary.serverName;
							valueSummary.driverId = summary.driverId;
							valueSummary.driverName = summary.driverName;
							valueSummary.groupId = summary.groupId;
							valueSummary.groupName = summary.groupName;
							valueSummary.histIndex = summary.histIndex;
							valueSummary.historicalId = summary.historicalId;
							valueSummary.historicalSubId = summary.historicalSubId;
							if (summary.primaryLotNumber != null)
							{
								valueSummary.primaryLotNumber = summary.primaryLotNumber;
							}
							if (summary.primaryLotType != null)
							{
								valueSummary.primaryLotType = summary.primaryLotType;
							}

							valueSummary.saveBeginTimeGMT = summary.saveBeginTimeGMT;
							valueSummary.saveEndTimeGMT = summary.saveEndTimeGMT;
							valueSummary.confFileId = summary.confFileId;
							valueSummary.dataNum = summary.dataNum;
							if (summary.saveFilePath != null)
							{
								valueSummary.saveFilePath = summary.saveFilePath;
							}
							valueSummary.plotTimeGMT = graphInfo.DateTimeGMT;

							valueSearch.valueSummaryList.Add(valueSummary);
							valueSummary = null;
						}
						if (this.isException)
						{
							break;
						}
					}
				}
			}
			catch (ArgumentOutOfRangeException e)
			{
				LogWriter.Error("HistFileAccessor::SearchValueData() catch ArgumentOutOfRangeException={0}", e.Message);
				this.isException = true;
			}
			catch (Exception e)
			{
				LogWriter.Error("HistFileAccessor::SearchValueData() catch Exception={0}, StackTrace=<{1}>", e.Message, e.StackTrace);
				this.isException = true;
			}
		}

		/// <summary>
		/// For MAX, a file whose maximum beats the running one clears earlier hits and becomes the
		/// only one, an equal maximum is added as another hit, and a smaller one gives null. File
		/// maxima 5, 7, 7, 3 leave the two files with 7; MIN mirrors this.
		/// </summary>
		protected GraphPlotInfo GetMatcheCodiotionPlot(ArrayList histDataList, ref double MinVal, ref double MaxVal)
		{
			GraphPlotInfo graphInfo = null;
			switch (this.valueSearch.TermID)
			{
				case ValueSearchInfo.CONDITION_OPERATOR.MAX:
					//検索範囲で最大(1回目は何も入っていないので必ず最大となる)
					graphInfo = this.valueSearch.SearchGraphPlotInfoMaxMin(this.valueSearch.TermID, histDataList, out MaxVal);
					if (graphInfo != null)
					{
						if (MaxVal > this.valueSearch.maxmumVal)
						{
							this.valueSearch.maxmumVal = MaxVal;
							// Clears the hits already stored, so the list only ever holds files
							// with the current best value.
							this.valueSearch.valueSummaryList.Clear();
						}
						else if (MaxVal != this.valueSearch.maxmumVal)
						{
							graphInfo = null;
						}
					}
					break;
				case ValueSearchInfo.CONDITION_OPERATOR.MIN:
					//検索範囲で最小(1回目は何も入っていないので必ず最小となる)
					graphInfo = this.valueSearch.SearchGraphPlotInfoMaxMin(this.valueSearch.TermID, histDataList, out MinVal);
					if (graphInfo != null)
					{
						if (MinVal < this.valueSearch.minimumVal)
						{
							this.valueSearch.minimumVal = MinVal;
							this.valueSearch.valueSummaryList.Clear();
						}
						else if (MinVal != this.valueSearch.minimumVal)
						{
							graphInfo = null;
						}
					}
					break;
				// Rising, falling, comparison and contains tests are delegated to the value-search
				// holder; comparison and contains also honour changePointSearch.
				case ValueSearchInfo.CONDITION_OPERATOR.RISING:
				case ValueSearchInfo.CONDITION_OPERATOR.FALLING:
					//立ち上がり/立ち下がり
					graphInfo = this.valueSearch.SearchGraphPlotInfoRisingFalling(this.valueSearch.TermID, histDataList);
					break;
				case ValueSearchInfo.CONDITION_OPERATOR.EQ:
				case ValueSearchInfo.CONDITION_OPERATOR.NE:
				case ValueSearchInfo.CONDITION_OPERATOR.GT:
				case ValueSearchInfo.CONDITION_OPERATOR.LT:
				case ValueSearchInfo.CONDITION_OPERATOR.GE:
				case ValueSearchInfo.CONDITION_OPERATOR.LE:
					//関係演算子
					graphInfo = this.valueSearch.SearchGraphPlotInfoRelationalOperator(this.valueSearch.TermID, histDataList, this.valueSearch.changePointSearch);
					break;
				case ValueSearchInfo.CONDITION_OPERATOR.CONTAINS:
					//部分一致
					graphInfo = this.valueSearch.SearchGraphPlotInfoContains(histDataList, this.valueSearch.changePointSearch);
					break;
				default:
					throw new ArgumentOutOfRangeException("outOfRangeValue[TermID:" + this.valueSearch.TermID.ToString() + "]");
			}

			return graphInfo;
		}

		/// <summary>
		/// Returns the value-search hits, or null after a failed search.
		/// </summary>
		public override ArrayList GetHistValueSummaryList() {
			return this.valueSearch.valueSummaryList;
		}
		#endregion

		#region 履歴閲覧設定関連

		/// <summary>
		/// True when any subfolder of the view-setting root holds a file or, for a negative
		/// projectId, when the root itself does. The root comes from ViewSettingDefine unless a
		/// backup root is set; errors such as a missing root give false.
		/// </summary>
		public override bool CheckViewSetting(int projectId, string projectNo, string jobId, string destination) {
			try {
				string rootPath = string.Empty;
				if (this.backupRootPath == string.Empty)
				{
					rootPath = ViewSettingDefine.GetRootFolderPath(projectId, projectNo, jobId, destination);
				}
				else
				{
					rootPath = this.GetViewSettingPath();
				}
				string[] pathList = Directory.GetDirectories(rootPath);
				foreach(string path in pathList) {
					string[] fileList = Directory.GetFiles(path);
					if(fileList.Length != 0) {
						return true;
					}
				}

				// Negative project ids keep their files directly in the root, so the root itself
				// is checked as well.
				if(projectId < 0 && Directory.GetFiles(rootPath).Length != 0) {
					return true;
				}
			} catch(Exception e) {
				LogWriter.Error("HistFileAccessor::CheckViewSetting() catch Exception={0}, StackTrace=<{1}>", e.Message, e.StackTrace);
			}
			return false;
		}

		public override bool CheckViewSettingFile(string filePath) {
			bool result = false;
			try {
				result = File.Exists(filePath);
			} catch(Exception e) {
				LogWriter.Error("HistFileAccessor::CheckViewSettingFile() catch Exception={0}, StackTrace=<{1}>", e.Message, e.StackTrace);
			}
			return result;
		}

		/// <summary>
		/// Gathers view-setting folders (all projects, the given project or the backup project
		/// folder), reads each XML file and returns a ViewSettingList for every file that matches
		/// the project and group filter. Unreadable files are skipped.
		/// </summary>
		public override ArrayList GetViewSettingList(bool projectAll, int projectId, bool groupAll, int groupId, string groupName, string projectNo, string jobId, string destination) {
			ArrayList retFileList = new ArrayList();
			ArrayList pathList = new ArrayList();
			if(projectAll) {
				string rootPath = string.Empty;
				if (this.backupRootPath == string.Empty)
				{
					rootPath = ViewSettingDefine.GetRootFolderPath(projectId, projectNo, jobId, destination);
				}
				else
				{
					rootPath = this.GetViewSettingPath();
				}
				string[] arrayPath = Directory.GetDirectories(rootPath);
				foreach(string path in arrayPath) {
					pathList.Add(path);
				}

				if(projectId < 0) {
					pathList.Add(rootPath);
				}
			} else if (this.backupRootPath == string.Empty)
			{
				pathList.Add(ViewSettingDefine.GetProjectFolderPath(projectId, projectNo, jobId, destination));
			}
			else
			{
				string targetPath = Path.Combine(this.GetViewSettingPath(), string.Format("Project#{0:000000}", projectId));
				pathList.Add(targetPath);
			}

			for (int i = 0; i < pathList.Count; i++)
			{
				ArrayList fileList = new ArrayList();
				// For a negative projectId only the files directly in each folder are read;
				// otherwise ViewSettingDefine.GetAllFiles gathers them.
				if (projectId < 0)
				{
					fileList.AddRange(Directory.GetFiles((string)pathList[i]));
				}
				else
				{
					ViewSettingDefine.GetAllFiles((string)pathList[i], ref fileList);
				}

				for (int j = 0; j < fileList.Count; j++)
				{
					XmlDocument xmlDocument = new XmlDocument();
					try
					{
						xmlDocument.Load((string)fileList[j]);
					}
					catch
					{
						// A file that does not load as XML is skipped silently.
						continue;
					}

					ViewSettingReaderBase viewSettingReader = new ViewSettingReaderBase(xmlDocument);
					EngineeringInfo engInfo = new EngineeringInfo();
					bool result = viewSettingReader.ReadEngineeringInfo(engInfo);
					if (result)
					{
						bool use = false;
						if (!projectAll)
						{
							if (!groupAll)
							{
								// A file with a negative project or group id matches by trimmed
								// group name; otherwise both ids must match.
								if (engInfo.ProjectID < 0 || engInfo.GroupID < 0)
								{
									string newName = groupName.Trim();
									//トレンドフォルダに指定グループ名があれば取得
									if (newName.Equals(engInfo.GroupName))
									{
										use = true;
									}
								}
								else
								{
									if (projectId.Equals(engInfo.ProjectID) &&
										groupId.Equals(engInfo.GroupID))
									{
										use = true;
									}
								}
							}
							else
							{
								use = true;
							}
						}
						else
						{
							use = true;
						}

						if (use)
						{
							ViewSettingList retList = new ViewSettingList();
							retList.projectName = engInfo.ProjectName;
							retList.groupName = engInfo.GroupName;
							retList.filePath = (string)fileList[j];
							// The file's last write time in UTC is reported with each entry.
							retList.fileTimeGMT = System.IO.File.GetLastWriteTimeUtc(retList.filePath);
							retFileList.Add(retList);
						}
					}
				}
			}
			return retFileList;
		}

		/// <summary>
		/// The ref document is replaced before loading, so on failure the caller gets a new empty
		/// document and false.
		/// </summary>
		public override bool ReadViewSetting(string filePath, ref XmlDocument xmlDocument) {

			bool result = false;
			try {
				xmlDocument = new XmlDocument();
				xmlDocument.Load(filePath);
				result = true;
			} catch(Exception e) {
				LogWriter.Error("HistFileAccessor::ReadViewSetting() catch Exception={0}, StackTrace=<{1}>", e.Message, e.StackTrace);
			}
			return result;
		}

		/// <summary>
		/// A bare file name is resolved into the project's folder under the view-setting root
		/// before the check.
		/// </summary>
		public override bool CanSaveViewSetting(int projectId, string filePath) {

			bool result = false;
			string fileDir = string.Empty;
			string fileName = string.Empty;

			try {
				fileDir = Path.GetDirectoryName(filePath);
				// An empty directory part or a lone backslash counts as no folder given.
				if (fileDir == string.Empty || fileDir == @"\") {
					fileDir = ViewSettingDefine.GetRootFolderPath(projectId, null, null, null);
					string projFolderName = string.Format("Project#{0:000000}", projectId);
					fileDir = Path.Combine(fileDir, projFolderName);
				}
				fileName = Path.GetFileName(filePath);

				result = ViewSettingDefine.CanSaveViewSetting(fileDir, fileName);
			} catch(Exception e) {
				fileDir = string.Empty;
				fileName = string.Empty;
				LogWriter.Error("HistFileAccessor::CanSaveViewSetting() catch Exception={0}, StackTrace=<{1}>", e.Message, e.StackTrace);
			}

			return result;
		}

		/// <summary>
		/// Returns false only when File.Delete throws; a missing file does not make it throw.
		/// </summary>
		public override bool DeleteViewSetting(string filePath) {
			bool result = false;
			try {
				File.Delete(filePath);
				result = true;
			} catch(Exception e) {
				LogWriter.Error("HistFileAccessor::DeleteViewSetting() catch Exception={0}, StackTrace=<{1}>", e.Message, e.StackTrace);
			}

			return result;
		}

		/// <summary>
		/// Counts the view-setting files under filePath that belong to a group, matched by id when
		/// groupId is positive and by name otherwise.
		/// </summary>
		public override int CountViewSettingGroup(string filePath, int groupId, string groupName) {
			int result = 0;

			ArrayList fileList = new ArrayList();
			ViewSettingDefine.GetAllFiles(filePath, ref fileList);

			for(int j=0; j<fileList.Count; j++) {
				XmlDocument xmlDocument = new XmlDocument();
				try {
					xmlDocument.Load((string)fileList[j]);
				} catch {
					continue;
				}

				ViewSettingReaderBase viewSettingReader = new ViewSettingReaderBase(xmlDocument);
				EngineeringInfo engInfo = new EngineeringInfo();
				bool ret = viewSettingReader.ReadEngineeringInfo(engInfo);
				if(ret) {
					// A groupId of 0 counts by name, like negative ids.
					if(groupId > 0) {
						if(groupId.Equals(engInfo.GroupID)) {
							result++;
						}
					} else {
						if(groupName.Equals(engInfo.GroupName)) {
							result++;
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Writes the document with FileMode.Create, overwriting any existing file; a bare name is
		/// resolved into the project's folder first. On failure it tries to delete filePath and
		/// ignores any error from that.
		/// </summary>
		public override bool SaveViewSetting(int projectId, string filePath, XmlDocument xmlDocument) {
			bool result = false;

			try {
				string filePathString = string.Empty;
				string fileDir = string.Empty;
				string fileName = string.Empty;

				fileName = Path.GetFileName(filePath);
				fileDir = Path.GetDirectoryName(filePath);

				if (fileDir == string.Empty || fileDir == @"\") {
					fileDir = ViewSettingDefine.GetRootFolderPath(projectId, null, null, null);
					string projFolderName = string.Format("Project#{0:000000}", projectId);
					fileDir = Path.Combine(fileDir, projFolderName);
				}
				filePathString = Path.Combine(fileDir, fileName);
				// The folder must already exist; it is not created here.
				using(FileStream fs = new FileStream(filePathString, FileMode.Create, FileAccess.Write)) {
					xmlDocument.Save(fs);
				}
				result = true;
			} catch(Exception e) {
				// Deletes filePath as given, not the resolved path written above.
				try {
					File.Delete(filePath);
				} catch {
				}

				LogWriter.Error("HistFileAccessor::SaveViewSetting() catch Exception={0}, StackTrace=<{1}>", e.Message, e.StackTrace);
			}
			return result;
		}

		/// <summary>
		/// File.Move fails when the target already exists, which is reported as false.
		/// </summary>
		public override bool RenameViewSetting(string oldFilePath, string newFilePath) {

			bool result = false;
			try {
				File.Move(oldFilePath, newFilePath);
				result = true;

			} catch(Exception e) {
				LogWriter.Error("HistFileAccessor::RenameViewSetting() catch Exception={0}, StackTrace=<{1}>", e.Message, e.StackTrace);
			}
			return result;
		}
		#endregion

		#region 製品情報取得
		/// <summary>
		/// Returns the product mode and install mode as integers; false only when reading them
		/// throws.
		/// </summary>
		public override bool GetProductInfo(out int productId, out int editionId)
		{
			productId = 0;
			editionId = 0;

			bool result = false;
			try
			{
				productId = (int)Talsaro.App.Common.Define.ProductMode;		// ミランダ：０ キャット：１
				editionId = (int)Talsaro.App.Common.Define.TalsaroInstallMode;	// 社内版０ 製品版３  
				result = true;

			}
			catch (Exception e)
			{
				LogWriter.Error("HistFileAccessor::GetProductInfo() catch Exception={0}, StackTrace=<{1}>", e.Message, e.StackTrace);
			}

			return result;
		}
		#endregion

		#region ガイド帯設定関連

		//----------------------------------
		// Function: GetGuardBandList  
		// 概要：ガイド帯定義ファイルリストを取得する
		// 引数：allProject ：入力 ：全プロジェクトかどうか
		// 引数：projectId  ：入力 ：プロジェクトＩＤ
		// 引数：allGroup   ：入力 ：全グループかどうか
		// 引数：groupId    ：入力 ：グループＩＤ
		// 引数：isBit      ：入力 ：ビット型のみ取得するかどうか
		// 引数：isAll      ：入力 ：データ型に関わらず取得するかどうか
		// 引数：destination：入力 ：送り先
		// 戻り値：ガイド帯定義ファイルリスト（ArrayList<GuardBandList>）
		//----------------------------------
		public override ArrayList GetGuardBandList(bool allProject, int projectId, bool allGroup, int groupId, bool isBit, bool isAll, string destination)
		{
			// Reads every guide-band file under the project folders as BaseGraphInfo and returns a
			// GuardBandList for each file that passes the data-type and group filters. Files that
			// fail to load are skipped.
			ArrayList retFileList = new ArrayList();
			ArrayList pathList = new ArrayList();

			if (allProject)
			{
				// 全プロジェクトのトレンド設定
				string rootPath = GuardBandDefine.GetRootFolderPath(destination);
				string[] arrayPath = Directory.GetDirectories(rootPath);
				foreach (string path in arrayPath)
				{
					pathList.Add(path);
				}
			}
			else
			{
				// 表示中プロジェクトのトレンド設定
				pathList.Add(GuardBandDefine.GetProjectFolderPath(projectId, destination));
			}

			for (int i = 0; i < pathList.Count; i++)
			{
				// プロジェクトフォルダ配下のすべてのファイルリストを取得
				ArrayList fileList = new ArrayList();
				GuardBandDefine.GetAllFiles((string)pathList[i], ref fileList);
				foreach (string filePath in fileList)
				{
					BaseGraphInfo baseData = null;	// ベースデータ
					string xmlStr = string.Empty;	// xmlデータ

					try
					{
						// ベースデータ読み込み
						XmlSerializer xmls = new XmlSerializer(typeof(BaseGraphInfo));
						// Each file is deserialized as a BaseGraphInfo; any error drops only that
						// file.
						using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
						{
							using (StreamReader sr = new StreamReader(fs))
							{
								baseData = xmls.Deserialize(sr) as BaseGraphInfo;
							}
						}

						// ベースデータが無ければ処理はスキップ
						if (baseData == null)
						{
							continue;
						}

						// データ型で絞り込む
						if (!isAll)
						{
							if (isBit)
							{
								if (baseData.DataType != (int)Define.DATA_TYPE.BIT)
								{
									continue;
								}
							}
							else
							{
								if (baseData.DataType == (int)Define.DATA_TYPE.BIT)
								{
									continue;
								}
							}
						}

						// 全グループかどうか
						if (!allProject && !allGroup)
						{
							// 指定グループと違う場合は処理を抜ける
							if (!groupId.Equals(baseData.GroupId))
							{
								// The group filter applies only when neither all-project nor
								// all-group is requested.
								continue;
							}
						}

						GuardBandList retList = new GuardBandList();
						retList.GraphName = Path.GetFileNameWithoutExtension(filePath);
						retList.ProjectName = baseData.ProjectName;
						retList.GroupName = baseData.GroupName;
						retList.DriverComment = baseData.DriverComment;
						retList.Cycle = baseData.Cycle.ToString();
						retList.Comment = baseData.Comment;
						retList.FilePath = filePath;
						// Shows the creation time, or dashes if the file has gone in the meantime.
						string dispFileDate = "----/--/-- --:--:--";
						if (File.Exists(filePath))
						{
							dispFileDate = File.GetCreationTime(filePath).ToString("yyyy/MM/dd HH:mm:ss");
						}
						retList.SaveDate = dispFileDate;
						retList.GraphInfo = baseData;
						retFileList.Add(retList);
					}
					catch
					{
						// Any error in one file, including deserialization, skips that file only.
						continue;
					}
				}// End of foreach
			}
			return retFileList;
		}//GetGuardBandList

		//----------------------------------
		// Function: CheckGuardBandFile  
		// 概要：ガイド帯定義ファイルが存在するかチェックする
		// 引数：filePath ：入力 ：ファイルパス
		// 戻り値：存在したらtrue、他はfalse
		//----------------------------------
		public override bool CheckGuardBandFile(string filePath)
		{
			// File.Exists returns false rather than throwing for bad paths, so the catch rarely
			// runs.
			bool result = false;
			try
			{
				result = System.IO.File.Exists(filePath);
			}
			catch (Exception ex)
			{
				LogWriter.Error("HistFileAccessor::CheckGuardBandFile() catch Exception={0}, StackTrace=<{1}>", ex.Message, ex.StackTrace);
			}

			return result;
		}//CheckGuardBandFile

		//----------------------------------
		// Function: ReadGuardBand  
		// 概要：ガイド帯定義ファイルを取得する
		// 引数：filePath  :入力 ：ファイルパス
		// 引数：xmlData   :出力 ：読み込んだxml文字列データ
		// 戻り値：読み込み成功ならtrue、他はfalse
		//----------------------------------
		public override bool ReadGuardBand(string filePath, ref string xmlData)
		{
			// xmlData is left unchanged when reading fails.
			bool result = false;

			try
			{
				// ファイルを開いてベースデータに変換
				BaseGraphInfo data = BaseGraphInfo.ReadBandFile(filePath);
				xmlData = data.ToXMLString(true);
				result = true;

			}
			catch (Exception ex)
			{
				LogWriter.Error("HistFileAccessor::ReadGuardBand() catch Exception={0}, StackTrace=<{1}>", ex.Message, ex.StackTrace);
			}

			return result;
		}//ReadGardBandFile

		//----------------------------------
		// Function: SaveGuardBand  
		// 概要：ガイド帯設定ファイルを保存する
		// 引数：projectId ：入力 ：プロジェクトＩＤ
		// 引数：filePath  ：入力 ：ファイルパス
		// 引数：xmlData   ：入力 ：保存するxml文字列データ
		// 戻り値：保存成功ならtrue、他はfalse
		//----------------------------------
		public override bool SaveGuardBand(int projectId, string filePath, string xmlData)
		{
			// Writes the XML text with FileMode.Create, overwriting an existing file; a bare name
			// goes into the project's guide-band folder, which is created if needed. On failure it
			// tries to delete filePath and ignores errors from that.
			bool result = false;

			try
			{
				// ファイルパスからファイル名フォルダパスを取得
				string fileName = Path.GetFileName(filePath);
				string fileDir = Path.GetDirectoryName(filePath);
				// 指定プロジェクトフォルダ直下に保存する
				if (string.IsNullOrEmpty(fileDir) || "\\" == fileDir)
				{
					fileDir = GuardBandDefine.GetProjectFolderPath(projectId, null);
				}

				// Creates the folder chain when missing, so the first save of a project works.
				if (!Directory.Exists(fileDir))
				{
					// ファイルディレクトリがなければ作る
					Directory.CreateDirectory(fileDir);
				}
				string filePathString = Path.Combine(fileDir, fileName);

				// ファイルを保存
				using (FileStream fs = new FileStream(filePathString, FileMode.Create, FileAccess.Write))
				{
					using (StreamWriter sw = new StreamWriter(fs))
					{
						sw.Write(xmlData);
					}
				}

				result = true;

			}
			catch (Exception ex)
			{
				// Cleanup after a failed save; deletes filePath as given, not the resolved path.
				try
				{
					File.Delete(filePath);
				}
				catch
				{ }

				LogWriter.Error("HistFileAccessor::SaveGuardBand() catch Exception={0}, StackTrace=<{1}>", ex.Message, ex.StackTrace);
			}

			return result;
		}//SaveGuardBand

		//----------------------------------
		// Function: DeleteGuardBand  
		// 概要：ガイド帯設定ファイルを削除する
		// 引数：filePath ：入力 ：ファイルパス
		// 戻り値：削除成功ならtrue、他はfalse
		//----------------------------------
		public override bool DeleteGuardBand(string filePath)
		{
			// A missing file does not make File.Delete throw, so deleting it again returns true.
			bool result = false;

			try
			{
				File.Delete(filePath);
				result = true;
			}
			catch (Exception ex)
			{
				LogWriter.Error("HistFileAccessor::DeleteGuardBand() catch Exception={0}, StackTrace=<{1}>", ex.Message, ex.StackTrace);
			}

			return result;
		}//DeleteGuardBand
		#endregion

		#region アラーム履歴検索
		/// <summary>
		/// Runs the ALARM walk on this thread into a fresh alarmList. True means no exception
		/// escaped, not that alarms were found; read errors set searchResult to NG instead.
		/// </summary>
		public bool GetAllAlarmData(SearchCondition cond) {
			bool result = false;

			try {
				this.alarmList = new ArrayList();
				this.SearchProjectFolder(cond.searchTargetPath, cond, SEARCH_TYPE.ALARM);
				result = true;
			} catch(Exception e) {
				LogWriter.Error("HistFileAccessor::GetAllAlarmData() catch Exception={0}, StackTrace=<{1}>", e.Message, e.StackTrace);
			}

			return result;
		}
		#endregion

		#region "protectedメソッド"

		/// <summary>
		/// 閲覧設定のオフライン用のフォルダパスを取得する
		/// </summary>
		/// <returns>閲覧設定フォルダパス</returns>
		private string GetViewSettingPath() {

			// When backupRootPath ends with the data folder name checked here, the sibling install
			// folder under the same parent is used if it exists, otherwise the backup root itself;
			// Conf, the viewer folder and ViewSetting are then appended.
			string rootPath = string.Empty;
			if (this.backupRootPath.EndsWith(Path.DirectorySeparatorChar + "TalsaroData"))
			{
				rootPath = this.backupRootPath.Substring(0, this.backupRootPath.IndexOf(Path.DirectorySeparatorChar + "TalsaroData"));
				rootPath = Path.Combine(rootPath, "Talsaro");
				if (!Directory.Exists(rootPath))
				{
					rootPath = this.backupRootPath;
				}
			}
			else
			{
				rootPath = this.backupRootPath;
			}


			return Path.Combine(rootPath, "Conf", "TalsaroViewer", "ViewSetting");
		}

		/// <summary>
		/// 履歴リストアクセサを取得
		/// </summary>
		/// <returns></returns>
		protected virtual HistoryListAccessor GetHistoryListAccessor()
		{
			// Hook for the list loader; every search except
			// FindHistoricalLatestSummaryListAccessor gets its loader here.
			return new HistoryListAccessor();
		}

		/// <summary>
		/// Group data folder path built from the summary's four ids.
		/// </summary>
		protected virtual string GetHistDataDirPath(HistoricalSummary summary)
		{
			return Talsaro.App.Common.Define.GetHistDataDirPath(summary.projectId, summary.serverId, summary.driverId, summary.groupId);
		}

		/// <summary>
		/// Group data folder path built from a group config under a given root.
		/// </summary>
		protected virtual string GetHistDataDirPath(GroupConfig groupConfig, string histRootPath)
		{
			return Talsaro.App.Common.Define.GetHistDataDirPath(groupConfig, histRootPath);
		}

		/// <summary>
		/// histIndex / 10000 picks the list file: 12345 gives the file numbered 0001 and 9999 the
		/// one numbered 0000.
		/// </summary>
		protected virtual string GetHistListFilePath(string groupPath, int histIndex)
		{
			return Path.Combine(groupPath, string.Format("TalsaroHistory{0:0000}.lst", histIndex / 10000));
		}

		/// <summary>
		/// Reads one HISTORY_INFO entry under the group mutex; a missing file or key gives an empty
		/// string, as in IsExistNextData.
		/// </summary>
		protected virtual string GetHistoryListText(string listFile, HistoricalSummary summary, int subId)
		{
			StringBuilder listLine = new StringBuilder(256);
			string mutexName = GetGroupMutexName(summary);
			Mutex histMutex = new Mutex(false, mutexName);
			histMutex.WaitOne();
			Win32.GetPrivateProfileString("HISTORY_INFO", string.Format("{0:0000000000}.{1:000000}", summary.historicalId, subId), "", listLine, 256, listFile);
			histMutex.ReleaseMutex();
			return listLine.ToString();
		}
		#endregion

	}
}
