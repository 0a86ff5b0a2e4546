/*
 * Provides the base historical-data accessor used through static GetInstance overloads, which
 * choose and cache one of four shared instances: the factory-made main accessor, a file-based
 * backup accessor, a HistAzureAccessor cloud accessor, and a file-based local accessor. Most
 * public members are virtual, and their base bodies only return null, false, true, zero or NG
 * placeholders. The concrete logic decodes the binary history file: a 64-byte header of sixteen
 * Int32 values, followed by dataNum plots. Each plot is a 28-byte sequence and timestamp header
 * plus a sizePerData*2-byte body, decoded signal by signal from the group configuration. Search
 * progress and completion are reported by first updating progressStatus and searchResult and then
 * calling the optional public callback delegates.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using System.Xml;
using System.Collections.Generic;

using Talsaro.Utility.Log;
using Talsaro.App.Common;

using static Talsaro.App.Common.Define;

namespace Talsaro.App.HistManager
{
	/// <summary>
	/// Base class for Historical Data Access 
	/// </summary>
	public class HistoryAccessor
	{
		#region [Callback Method Define]
		//Result Flag
		public enum RESULT_ENUM
		{
			/// <summary>
			/// OK through NG_SAVE_ALARM take the values 0 to 4 in declaration order. RUN (-1) and
			/// STOP (-2) are negative, so they differ from every finished result. The remaining
			/// names are aliases: NORMAL, RESULT_OK, NORMAL_END, SUCCESS and Success all equal 0,
			/// and RESULT_ERROR_FROM_HISTORY_ACCESSOR equals NG (1).
			/// </summary>
			OK = 0, NG,		     CANCEL, NG_SAVE_VIDEO, NG_SAVE_ALARM,
			RUN = -1, STOP = -2,
			NORMAL = OK,
			// CalleRel(009)の名前。アラーム件数超過はクライアントが読むステータス番号(Error.SEARCH_ALARM_COUNT_OVER_LIMIT)
			RESULT_OK = OK, NORMAL_END = OK, SUCCESS = OK, Success = OK,
			RESULT_ERROR_FROM_HISTORY_ACCESSOR = NG, RESULT_ALARM_COUNT_IS_OVER_LIMIT = 32
		};
		/// <summary>アラームファイルのヘッダサイズ(byte)</summary>
		public const int ALARM_BIN_HEADER_BYTE = AlarmBinarySearch.ALARM_HEADER_SIZE;
		/// <summary>アラームファイルの1レコードのサイズ(byte)</summary>
		public const int ALARM_BIN_BODY_BYTE = AlarmBinarySearch.ALARM_BODY_SIZE;
        /// <summary>
        /// All callback fields start as null. OnSearchProgressed and OnSearchEnd invoke their
        /// callbacks only when one is assigned, and GetHasEndCallbackMethod reports whether either
        /// finishSearchCallback or histSearchEndCallback is set.
        /// </summary>
        public delegate void OnExcetionCallback(Exception ex);
		public delegate void SearchHistSummaryReadCallback(Form cancelForm);
		public SearchHistSummaryReadCallback finishSearchCallback;
		public delegate void SearchHistSummaryCallback(SearchProgresseEventArgs e);
		public SearchHistSummaryCallback histSearchProgressedCallback;
		public SearchHistSummaryCallback histSearchEndCallback;
        public OnExcetionCallback onExceptionCallback;

		//Search
		protected static object SyncObjectSearchResult = new object();
		/// <summary>
		/// Both lock objects are static, so any lock taken on them is shared by every accessor
		/// instance in the process, not held per instance.
		/// </summary>
		protected static object SyncObjectCancelForm = new object();

		//Proccessed Form for Cancel
		private Form application = null;	//For Windows Forms
		public Form Application{
			get{ return application; }
			set{ application = value; }
		}

		/// <summary>
		/// Returns the progressStatus field. OnSearchProgressed writes the min, max and count into
		/// it, and OnSearchEnd reads them back when it builds the end event.
		/// </summary>
		public SearchProgressStatus ProgressStatus{
			get{ return progressStatus; }
		}

		/// <summary>
		/// Created once per instance and never replaced in this class, so progress values persist
		/// from one search to the next until OnSearchProgressed overwrites them.
		/// </summary>
		protected SearchProgressStatus progressStatus = new SearchProgressStatus();
		public ProjectConfig projectConfig = null;

		/// <summary>
		/// Passed unchanged, together with processId, into every SearchProgresseEventArgs. A
		/// listener can therefore tell which address and process the progress or end event came
		/// from.
		/// </summary>
		protected string addressStr = null;
		public string Address{
			get{ return addressStr; }
			set{ addressStr = value; }
		}

		protected int processId = -1;
		public int ProcessId{
			get{ return processId; }
			set{ processId = value; }
		}

		/// <summary>
		/// Starts at RUN and is changed in this class only by OnSearchEnd. RUN therefore means no
		/// end has been reported yet on this instance.
		/// </summary>
		protected RESULT_ENUM searchResult = RESULT_ENUM.RUN;
		public RESULT_ENUM SearchResult{
			get{ return searchResult; }
		}

		/// <summary>
		/// Declared volatile so that a value written by one thread (for example a search worker) is
		/// seen by another thread reading the property without a lock.
		/// </summary>
		private volatile bool hasBeenOverHistSummaryCountLimit = false;
		public bool HasBeenOverHistSummaryCountLimit
		{
			get { return hasBeenOverHistSummaryCountLimit; }
			set { hasBeenOverHistSummaryCountLimit = value; }
		}
		/// <summary>
		/// Same volatile pattern as the summary-limit flag. This flag is set and read through its
		/// property, and nothing in this class resets it between searches.
		/// </summary>
		private volatile bool hasBeenOverAlarmCountLimit = false;
		public bool HasBeenOverAlarmCountLimit
		{
			get { return hasBeenOverAlarmCountLimit; }
			set { hasBeenOverAlarmCountLimit = value; }
		}

		/// <summary>
		/// Terminalで実行した場合のホスト名：リモートPCのホスト名になる
		/// </summary>
		protected string hostName = null;

		/// <summary>
		/// Terminalの場合、リモートPCがDAServiceを開始する時に必要になる。
		/// </summary>
		protected string backupRootPath = string.Empty;

		public virtual string HostName
		{
			get
			{
				return hostName;
			}
			set
			{
				hostName = value;
			}
		}
		/// <summary>
		/// The GetInstance overload that takes a VIEW_SETTING_REF writes this field directly on the
		/// cached instances. It clears it to empty for local and create-info access, and sets it to
		/// the caller's path for remote access.
		/// </summary>
		public virtual string BackupRootPath
		{
			get
			{
				return backupRootPath;
			}
			set
			{
				backupRootPath = value;
			}
		}

        /// <summary>
        /// For the cloud instance, GetInstance reassigns this from Define.CloudConfig on every call
        /// with isCloud true, so later changes to the global config reach the cached instance.
        /// </summary>
        public CloudConfig CloudConfig { get; set; }

        /// <summary>
        /// 値の変換処理を行わないかどうか
        /// </summary>
        protected bool EngValueConvertNone { get; set; }

        /// <summary>
        /// Defaults to UTF-8. The two-argument CreateBatchCsvHist overwrites it and nothing
        /// restores it, so later calls to the one-argument overload keep the last encoding passed.
        /// </summary>
        protected System.Text.Encoding csvEncoding = System.Text.Encoding.UTF8;

		#endregion
		//------------------------------------------------
		// Singleton Method (Accessor Instance)
		//------------------------------------------------
		#region [Singleton Method Define]
		public static HistoryAccessor accessorInstance = null;
		/// <summary>
		/// Each static cache is filled independently: accessorInstance by AccessorFactory,
		/// backupAccessorInstance and accessorInstanceLocal with HistFileAccessor, and
		/// cloudAccessorInstance with HistAzureAccessor. Once set, a cache is reused until
		/// SetNewInstance replaces accessorInstance.
		/// </summary>
		public static HistoryAccessor backupAccessorInstance = null;
		public static HistoryAccessor cloudAccessorInstance = null;
		private static HistoryAccessor accessorInstanceLocal = null;

		/// <summary>
		/// Protected, so the base type cannot be constructed from outside. Instances come from
		/// AccessorFactory or from the subclasses created inside GetInstance.
		/// </summary>
		protected HistoryAccessor(){}
		/// <summary>
		/// Creates the main accessor through AccessorFactory on first use and caches it. Later
		/// calls return the cached object and ignore pc, so the project config from the first call
		/// stays in place.
		/// </summary>
		public static HistoryAccessor GetInstance(ProjectConfig pc)
		{
			if (accessorInstance == null)
			{
				// Inside the data-access service process, a fresh instance is built and returned
				// on each call without being stored. Each caller there gets its own projectConfig
				// instead of sharing the static one.
				if (System.Diagnostics.Process.GetCurrentProcess().ProcessName.Equals(DATA_ACCESS_SERVICE))
				{
					//Global Instance は存在しない
                    HistoryAccessor instance = AccessorFactory.CreateInstance();
                    instance.projectConfig = pc;
					return instance;
				}
				else
				{
                    HistoryAccessor instance = AccessorFactory.CreateInstance();
                    instance.projectConfig = pc;

                    accessorInstance = instance;
				}
			}
			return accessorInstance;
		}
        /// <summary>
        /// Chooses the cache from the flags in a fixed order: isCloud wins first, then isBackup on
        /// RD, remote-terminal or common-editor systems. Everything else falls through to the
        /// shared main accessor.
        /// </summary>
        public static HistoryAccessor GetInstance(ProjectConfig pc, bool isBackup, bool isCloud = false)
        {
            if (isCloud)
            {
                // The cloud instance is built once. The else branch below reassigns projectConfig
                // and CloudConfig on each later call, so the newest pc always takes effect, unlike
                // the main and backup caches.
                if (cloudAccessorInstance == null)
                {
                    HistAzureAccessor instance = new HistAzureAccessor();
                    instance.CloudConfig = Define.CloudConfig;
                    instance.projectConfig = pc;
                    cloudAccessorInstance = instance;
                }
                else
                {
                    cloudAccessorInstance.projectConfig = pc;
                    cloudAccessorInstance.CloudConfig = Define.CloudConfig;
                }
                return cloudAccessorInstance;
            }
            // ローカルの場合は共通加工ツール等も含める
            if (isBackup && (Define.SYSTEM_TYPE_RD || Define.SYSTEM_TERMINAL_TYPE == Define.TerminalType.REMOTE_TERMINAL || Define.SYSTEM_TERMINAL_TYPE == Define.TerminalType.COMMON_EDITOR))
            {
                // The backup accessor is always a HistFileAccessor, whatever AccessorFactory would
                // produce, so backup data on these system types is read from files.
                if (backupAccessorInstance == null)
                {
                    HistoryAccessor instance = new HistFileAccessor();
                    instance.projectConfig = pc;
                    backupAccessorInstance = instance;
                }
                // インスタンスが存在する場合、プロジェクトの再設定を行う
                if (backupAccessorInstance.projectConfig == null)
                {
                    // An existing backup instance gets the new pc only when it has none yet. A
                    // non-null projectConfig is kept, and later calls cannot change it.
                    backupAccessorInstance.projectConfig = pc;
                }

                return backupAccessorInstance;
            }
            // Reached for non-cloud calls, and for backup calls on system types not listed above.
            // The factory receives isBackup only when it first creates the instance; after that
            // the cached accessor is returned as is.
            if (accessorInstance == null)
            {
                HistoryAccessor instance = AccessorFactory.CreateInstance(isBackup);
                instance.projectConfig = pc;

                accessorInstance = instance;
            }

			return accessorInstance;
		}

		/// <summary>
		/// Returns an accessor for view-setting work and sets its backupRootPath as a side effect.
		/// LOCAL and CEREATE_HISTORICAL_INFO clear the path, and any other value is treated as
		/// remote and takes the caller's backupRootPath.
		/// </summary>
		public static HistoryAccessor GetInstance(VIEW_SETTING_REF viewSettingRef, string backupRootPath, bool isCloud = false)
		{
			if (viewSettingRef == VIEW_SETTING_REF.LOCAL)
			{
                // On RD or remote-terminal systems, or when isCloud is set, local view settings go
                // through a separate HistFileAccessor, so the shared main accessor's state is left
                // alone.
                if ((SYSTEM_TYPE_RD || SYSTEM_TERMINAL_TYPE == TerminalType.REMOTE_TERMINAL) || isCloud)
                {
                    if (accessorInstanceLocal == null)
                    {
                        accessorInstanceLocal = new HistFileAccessor();
                    }
                    accessorInstanceLocal.backupRootPath = string.Empty;
                    return accessorInstanceLocal;
                }

                // This branch dereferences accessorInstance, so one of the earlier GetInstance
                // overloads or SetNewInstance must already have filled it.
                accessorInstance.backupRootPath = string.Empty;
				return accessorInstance;
			}
			else if (viewSettingRef == VIEW_SETTING_REF.CEREATE_HISTORICAL_INFO)
			{
				accessorInstance.backupRootPath = string.Empty;
				return accessorInstance;
			}
			else
			{
				//Remote
				if (SYSTEM_TERMINAL_TYPE == TerminalType.REMOTE_TERMINAL || SYSTEM_TERMINAL_TYPE == TerminalType.COMMON_EDITOR)
				{
					// Writes the path onto the shared backup instance, which another overload must
					// already have created. Any other code holding that instance sees the new root
					// path as well.
					backupAccessorInstance.backupRootPath = backupRootPath;
					return backupAccessorInstance;
				}
				else
				{
					accessorInstance.backupRootPath = backupRootPath;
					return accessorInstance;
				}
			}
		}

        /// <summary>
        /// Replaces the cached main accessor with a new factory instance bound to pc. The early
        /// return leaves the cache untouched on server-setting terminals that are not RD.
        /// </summary>
        public static void SetNewInstance(ProjectConfig pc, bool isBackup)
        {
            // Terminalが存在しない、かつRD実行でない場合は終了
            if (Define.SYSTEM_TERMINAL_TYPE == TerminalType.SERVER_SETTING && !Define.SYSTEM_TYPE_RD)
            {
                return;
            }

            HistoryAccessor instance = AccessorFactory.CreateInstance(isBackup);
            instance.projectConfig = pc;

            accessorInstance = instance;
        }
        #endregion

        #region [Historical Data Access Method Define]
        /// <summary>
        /// The base returns null, meaning no window is supplied to own a cancel dialog.
        /// </summary>
        public virtual System.Windows.Forms.IWin32Window GetCancelForm()
        {
            return null;
        }

        /// <summary>
        /// 履歴ファイルサマリを検索する
        /// </summary>
        /// <param name="cond">検索条件</param>
        /// <returns>検索条件に該当する履歴サマリデータ</returns>
        public virtual ArrayList SearchHistSummary(SearchCondition cond)
        {
            return null;
        }

        /// <summary>
        /// 警報履歴ファイルを検索する
        /// </summary>
        /// <param name="cond">検索条件</param>
        public virtual void SearchAlarm(SearchCondition cond)
		{
		}

        /// <summary>
        /// 過去の警報履歴を取得する
        /// </summary>
        /// <param name="cond"></param>
        public virtual void SearchAlarmFromOld(SearchCondition cond)
        {
        }

		/// <summary>
		/// DataAccessサービスかManagerのスレッドがSearch結果を取得するときに呼び出す
		/// </summary>
		/// <returns>サマリのコレクション</returns>
		public virtual ArrayList GetHistSummaryList()
		{
			return null;
		}

		/// <summary>
		/// 履歴ファイルサイズを取得する
		/// </summary>
		/// <returns></returns>
		public virtual long GetHistDataSize(HistoricalSummary summary)
		{
			// The base reports zero bytes for any summary.
			return 0;
		}

        /// <summary>
        /// read historical data header
        /// </summary>
        /// <param name="reader">reader</param>
        /// <returns>historical data header</returns>
        protected HistoricalDataHeader ReadHistDataHeader(BinaryReader reader)
        {
            HistoricalDataHeader retHdrInfo = null;

            // historical data ヘッダ読み出し
            {

                // Reads nine Int32 fields in file order and then seven reserved Int32 values, 64
                // bytes in total. The reader ends at the first plot. A file shorter than this
                // makes BinaryReader throw, and the exception goes to the caller.
                retHdrInfo = new HistoricalDataHeader();
                retHdrInfo.historicalId = reader.ReadInt32();
                retHdrInfo.historicalSubId = reader.ReadInt32();
                retHdrInfo.projectId = reader.ReadInt32();
                retHdrInfo.serverId = reader.ReadInt32();
                retHdrInfo.driverId = reader.ReadInt32();
                retHdrInfo.groupId = reader.ReadInt32();
                retHdrInfo.sizePerData = reader.ReadInt32();
                retHdrInfo.dataNum = reader.ReadInt32();
                retHdrInfo.fileVersion = reader.ReadInt32();

                for (int i = 0; i < 7; i++)
                {
                    retHdrInfo.reserve[i] = reader.ReadInt32();
                }
            }

            return retHdrInfo;
        }

        /// <summary>
        /// 履歴ファイルのヘッダを取り出す
        /// </summary>
        /// <param name="stream">Stream</param>
        /// <param name="summary">履歴サマリ</param>
        /// <returns>ヘッダ情報</returns>
        protected HistoricalDataHeader ReadHistDataHeader(Stream stream, HistoricalSummary summary)
        {
            HistoricalDataHeader retHdrInfo = null;
            BinaryReader reader = null;

            try
            {
                // Closing this BinaryReader in finally also closes the passed stream, so the
                // caller cannot read from it afterward. Any read failure is logged and null is
                // returned.
                reader = new BinaryReader(stream);
                retHdrInfo = ReadHistDataHeader(reader);
            }
            catch (Exception e)
            {
                // Format arguments map as {0} message, {1} stack trace, {2} the summary's file
                // path and {3} a newline, so each part goes on its own line.
                LogWriter.Error("HistoryAccessor::ReadHistDataHeader() Exception:{3}{0}{3}StackTrace:{3}{1}{3}File:{2}", e.Message, e.StackTrace, summary.saveFilePath, Environment.NewLine);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }

            return retHdrInfo;
        }

        /// <summary>
        /// read historical data plot header
        /// </summary>
        /// <param name="summary">histrical summary</param>
        /// <param name="reader">reader</param>
        /// <param name="plotInfo">historical data plot information</param>
        protected void ReadHistDataPlotHeader(HistoricalSummary summary, BinaryReader reader, GraphPlotInfo plotInfo)
        {
            // Reads 28 bytes: a UInt32 sequence number, an Int32 error code, nine Int16 values
            // (year, month, a skipped value, day, hour, minute, second, millisecond, another
            // skipped value) and a UInt16 link value. The skipped values are read only to keep the
            // position right.
            uint packNo = reader.ReadUInt32();
            int errorCode = reader.ReadInt32();
            short year = reader.ReadInt16();
            short month = reader.ReadInt16();
            short dummy1 = reader.ReadInt16();
            short day = reader.ReadInt16();
            short hour = reader.ReadInt16();
            short minute = reader.ReadInt16();
            short second = reader.ReadInt16();
            short millisecond = reader.ReadInt16();
            short dummy2 = reader.ReadInt16();
            ushort linkDataValue = reader.ReadUInt16();

            plotInfo.LinkDataValue = linkDataValue;
            // The DateTime constructor throws ArgumentOutOfRangeException for impossible fields,
            // such as month 0 or millisecond 1000. The ReadHistDataList callers catch it and log
            // it.
            plotInfo.DateTimeGMT = new DateTime(year, month, day, hour, minute, second, millisecond);
            plotInfo.SeqNo = packNo;
            plotInfo.ErrorCode = errorCode;
            // The server, driver and group ids come from the summary, not from the file, so every
            // plot read for one summary carries the same ids.
            plotInfo.ServerId = summary.serverId;
            plotInfo.DriverId = summary.driverId;
            plotInfo.GroupId = summary.groupId;
        }

        /// <summary>
        /// read historical data plot signal data
        /// </summary>
        /// <param name="summary">histrical summary</param>
        /// <param name="reader">reader</param>
        /// <param name="plotInfo">historical data plot information</param>
        protected void ReadHistDataPlotData(HistoricalSummary summary, BinaryReader reader, GraphPlotInfo plotInfo)
        {
            DATA_TYPE dataType;
            object recvValue = null;
            EngValueConvert engValueConvert = null;

            // For level-trigger or edge-trigger groups, the body begins with the trigger-condition
            // signals. They are read only to advance the reader, and their values are overwritten
            // and never stored.
            GroupConfig groupConfig = summary.groupConfig;

            if (groupConfig.IsLevelTriggerCond)
            {
                SAVE_COND_SIGNAL_TYPE signalType = SAVE_COND_SIGNAL_TYPE.LEVEL;

                for (int i = 0; i < groupConfig.SaveCondition.GetSignalCondCount(signalType); i++)
                {
                    List<SignalConfig> signalConfigList = groupConfig.SaveCondition.GetSignalConfig(groupConfig, signalType, i);

                    foreach (SignalConfig signalConfig in signalConfigList)
                    {
                        // SaveConditionByPlcSignal 用のデータ格納はしない
                        recvValue = GetByteToSignalValue(signalConfig, ref reader);
                    }
                }
            }
            else if(groupConfig.IsEdgeTriggerCond)
            {
                // 山谷条件常時記録
                SAVE_COND_SIGNAL_TYPE signalType = SAVE_COND_SIGNAL_TYPE.EDGE_START;
                for (int i = 0; i < groupConfig.SaveCondition.GetSignalCondCount(signalType); i++)
                {
                    List<SignalConfig> signalConfigList = groupConfig.SaveCondition.GetSignalConfig(groupConfig, signalType, i);

                    foreach (SignalConfig signalConfig in signalConfigList)
                    {
                        recvValue = GetByteToSignalValue(signalConfig, ref reader);
                    }
                }

                // The edge-end signals follow the edge-start signals in the file. Reading them in
                // this order keeps the reader aligned with the lot and signal values that come
                // next.
                signalType = SAVE_COND_SIGNAL_TYPE.EDGE_END;
                for (int i = 0; i < groupConfig.SaveCondition.GetSignalCondCount(signalType); i++)
                {
                    List<SignalConfig> signalConfigList = groupConfig.SaveCondition.GetSignalConfig(groupConfig, signalType, i);

                    foreach (SignalConfig signalConfig in signalConfigList)
                    {
                        recvValue = GetByteToSignalValue(signalConfig, ref reader);
                    }
                }
            }

            // create ctrl num
            recvValue = GetByteToSignalValue(summary.groupConfig.LotNumberSignalConfig, ref reader);
            // GetByteToSignalValue returns null without consuming bytes when the lot config is
            // null or has an unhandled type, so the lot-number slot is then left unset on the
            // plot.
            if (recvValue != null)
            {
                // A non-zero error code forces DATA_TYPE.LONG for the stored value, whatever the
                // configured type. The bytes were still read using the configured type.
                dataType = plotInfo.ErrorCode != 0 ? DATA_TYPE.LONG : summary.groupConfig.LotNumberSignalConfig.DataType;
                plotInfo.SetProductSignal(GraphPlotInfo.PRODUCT_INDEX.LOT_NO, dataType, recvValue, summary.groupConfig.LotNumberSignalConfig.EngValueConvert);
            }

            // create ctrl type
            recvValue = GetByteToSignalValue(summary.groupConfig.LotTypeSignalConfig, ref reader);
            if (recvValue != null)
            {
                dataType = plotInfo.ErrorCode != 0 ? DATA_TYPE.LONG : summary.groupConfig.LotTypeSignalConfig.DataType;
                plotInfo.SetProductSignal(GraphPlotInfo.PRODUCT_INDEX.LOT_TYPE, dataType, recvValue, summary.groupConfig.LotTypeSignalConfig.EngValueConvert);
            }

            // Signals are read in index order from 0 to SignalCount-1, and each value is stored at
            // the same index on the plot. The order must match the layout the file was written
            // with.
            for (int index = 0; index < summary.groupConfig.SignalCount; index++)
            {
                SignalConfig signalConfig = summary.groupConfig.GetSignalConfigByIndex(index);
                // Plots with an error code are stored as LONG with no conversion. Otherwise
                // EngValueConvertNone decides between raw values and an engineering-value
                // converter built from the signal's scale and PLC and engineering ranges.
                if (plotInfo.ErrorCode != 0)
                {
                    dataType = DATA_TYPE.LONG;
                    engValueConvert = EngValueConvertHolder.ENG_VALUE_TYPE_NONE;
                }
                else
                {
                    // Dataの変換状態を確認する

                    // 表示部分では内部的に加工しない
                    if (EngValueConvertNone)
                    {
                        dataType = signalConfig.DataType;
                        engValueConvert = EngValueConvertHolder.ENG_VALUE_TYPE_NONE;
                    }
                    else
                    {
                        dataType = signalConfig.DataType;
                        engValueConvert = EngValueConvertHolder.GetInstance(signalConfig.ConvertFlag,
                            signalConfig.Scale, signalConfig.PlcValueMax, signalConfig.PlcValueMin, signalConfig.EngValueMax, signalConfig.EngValueMin);
                    }
                }

                recvValue = GetByteToSignalValue(signalConfig, ref reader);
                plotInfo.AddPlcSignal(index, dataType, recvValue, engValueConvert);
            }

            // Rounds the total signal size up to an even number, so 7 gives 8 and 8 stays 8. When
            // the rounded value differs, a 16-bit padding value is read and discarded before the
            // next plot.
            int sizeLength = (groupConfig.SignalTotalSize + 1) / 2 * 2;
            if (sizeLength != groupConfig.SignalTotalSize)
            {
                short alignment = reader.ReadInt16();
            }
        }

        /// <summary>
        /// read historical data plot
        /// </summary>
        /// <param name="summary">histrical summary</param>
        /// <param name="reader">reader</param>
        /// <returns>historical data plot information</returns>
        protected GraphPlotInfo ReadHistDataPlot(HistoricalSummary summary, BinaryReader reader)
        {
            GraphPlotInfo retPlotInfo = null;

            if (summary.groupConfig != null)
            {
                // With a group config, the plot is sized for that group's signal count; otherwise
                // the default constructor is used.
                retPlotInfo = new GraphPlotInfo(summary.groupConfig.SignalCount);
            }
            else
            {
                retPlotInfo = new GraphPlotInfo();
            }

            // The header must be read before the data. The data step checks plotInfo.ErrorCode,
            // which only the header step sets.
            ReadHistDataPlotHeader(summary, reader, retPlotInfo);
            ReadHistDataPlotData(summary, reader, retPlotInfo);

            return retPlotInfo;
        }

        /// <summary>
        /// check missing plot
        /// </summary>
        /// <param name="prevPlot">previous plot data</param>
        /// <param name="nowPlot">now plot data</param>
        /// <returns>missing check result</returns>
        protected bool CheckMissingPlot(GraphPlotInfo prevPlot, GraphPlotInfo nowPlot)
        {
            // Reports a gap only when DISPLAY_OVERFLOW_SEPARATOR is on and a previous plot exists.
            // For example, a previous SeqNo of 10 followed by 12 returns true, while 10 followed
            // by 11 returns false. The first plot of a list never triggers a gap.
            if (DISPLAY_OVERFLOW_SEPARATOR && prevPlot != null && (nowPlot.SeqNo != prevPlot.SeqNo + 1))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// get separator plot
        /// </summary>
        /// <param name="signalCount">signal count</param>
        /// <returns>separator plot</returns>
        protected GraphPlotInfo GetSeparatorPlot(int signalCount)
        {
            GraphPlotInfo retPlot = new GraphPlotInfo();
            // Builds a filler plot that the ReadHistDataList overloads insert before a plot whose
            // sequence number does not follow the previous one. Both lot entries get null values
            // and each signal index gets 0, all tagged with the same cast DATA_TYPE value.
            DATA_TYPE dataType = (DATA_TYPE)(-2);

            retPlot.SetProductSignal(GraphPlotInfo.PRODUCT_INDEX.LOT_NO, dataType, null, null);
            retPlot.SetProductSignal(GraphPlotInfo.PRODUCT_INDEX.LOT_TYPE, dataType, null, null);

            for (int i = 0; i < signalCount; i++)
            {
                retPlot.AddPlcSignal(i, dataType, 0);
            }

            return retPlot;
        }

        /// <summary>
        /// 履歴ファイルの最初のデータを取得する
        /// </summary>
        /// <param name="summary">履歴サマリ</param>
        /// <returns>ヘッダ情報</returns>
        public virtual HistoricalDataHeader GetHistDataHeader(HistoricalSummary summary)
        {
            return null;
        }

        /// <summary>
        /// 履歴ファイルを読み込む（startNum以降のデータ）
        /// </summary>
        /// <param name="summary">履歴サマリ</param>
        /// <param name="startNum">読み出し開始位置</param>
        /// <param name="sizePerData">１データあたりのサイズ(未使用) </param>
        public virtual ArrayList GetHistDataList(HistoricalSummary summary, int startNum, int sizePerData)
        {
            return null;
        }

        /// <summary>
        /// 履歴ファイルを読み込む（startNum以降のデータ）
        /// </summary>
        /// <param name="stream">Stream</param>
        /// <param name="summary">履歴サマリ</param>
        /// <param name="startNum">読み出し開始位置</param>
        protected ArrayList ReadHistDataList(Stream stream, HistoricalSummary summary, int startNum)
        {
            ArrayList retHistDataList = new ArrayList();
            BinaryReader reader = null;

            try
            {
                reader = new BinaryReader(stream);

                HistoricalDataHeader historicalDataHeader = ReadHistDataHeader(reader);

                // Skips startNum whole plots by byte count: each plot is the 28-byte header plus
                // sizePerData*2 body bytes. For example, sizePerData 10 and startNum 3 skip
                // (28+20)*3 = 144 bytes.
                reader.ReadBytes((28 + historicalDataHeader.sizePerData * 2) * startNum);

                // 次のPlot位置を求める
                GraphPlotInfo prevPlot = null;
                // Reads the remaining dataNum-startNum plots. When startNum is at or beyond
                // dataNum, the loop does not run and an empty list is returned.
                for (int i = 0; i < historicalDataHeader.dataNum - startNum; i++)
                {
                    GraphPlotInfo nowPlot = ReadHistDataPlot(summary, reader);

                    // A separator is added before the current plot, so the list keeps its order:
                    // earlier plot, separator, later plot.
                    if (CheckMissingPlot(prevPlot, nowPlot))
                    {
                        retHistDataList.Add(GetSeparatorPlot(summary.groupConfig.SignalCount));
                    }

                    retHistDataList.Add(nowPlot);
                    prevPlot = nowPlot;
                }
            }
            catch (Exception e)
            {
                // Plots are added as they are read, so after an exception the caller still gets
                // every plot decoded before the failure rather than null.
                LogWriter.Error("HistoryAccessor::ReadHistDataList() Exception:{3}{0}{3}StackTrace:{3}{1}{3}File:{2}", e.Message, e.StackTrace, summary.saveFilePath, Environment.NewLine);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }

            return retHistDataList;
        }

		/// <summary>
		/// 履歴ファイルを読み込む（指定した時刻以降のデータ）
		/// </summary>
		/// <param name="summary">履歴サマリ</param>
		/// <param name="readDate">読み出し開始位置</param>
		public virtual ArrayList GetHistDataList(HistoricalSummary summary, DateTime readDate)
		{
			return null;
		}

        /// <summary>
        /// 履歴ファイルを読み込む（指定した時刻以降のデータ）
        /// </summary>
        /// <param name="stream">Stream</param>
        /// <param name="summary">履歴サマリ</param>
        /// <param name="readDate">読み出し開始時刻</param>
        protected ArrayList ReadHistDataList(Stream stream, HistoricalSummary summary, DateTime readDate)
        {
            ArrayList retHistDataList = new ArrayList();
            BinaryReader reader = null;

            try
            {
                reader = new BinaryReader(stream);

                HistoricalDataHeader historicalDataHeader = ReadHistDataHeader(reader);

                // 次のPlot位置を求める
                GraphPlotInfo prevPlot = null;
                for (int dataCount = 0; dataCount < historicalDataHeader.dataNum; dataCount++)
                {
                    // ヘッダ部分のみ読み込み、時間が一致しているものから読み込む
                    GraphPlotInfo nowPlot = new GraphPlotInfo();
                    // Only the 28-byte plot header is decoded first, so plots before readDate can
                    // be skipped without decoding their signals.
                    ReadHistDataPlotHeader(summary, reader, nowPlot);

                    // Each plot is compared with readDate on its own, and the scan does not stop
                    // at the first match. A later plot with an earlier timestamp is therefore
                    // skipped too.
                    if (nowPlot.DateTimeGMT < readDate)
                    {
                        // Skips the body using the header's sizePerData in 16-bit units, the same
                        // body size the startNum overload uses for its byte skip.
                        reader.ReadBytes(historicalDataHeader.sizePerData * 2);
                        continue;
                    }
                    else
                    {
                        // データの読み込み
                        ReadHistDataPlotData(summary, reader, nowPlot);

                        // The gap check only compares plots that were kept. Plots skipped before
                        // readDate never become prevPlot, so the first kept plot never gets a
                        // separator.
                        if (CheckMissingPlot(prevPlot, nowPlot))
                        {
                            retHistDataList.Add(GetSeparatorPlot(summary.groupConfig.SignalCount));
                        }

                        retHistDataList.Add(nowPlot);
                        prevPlot = nowPlot;
                    }

                }
            }
            catch (Exception e)
            {
                LogWriter.Error("HistoryAccessor::ReadHistDataList() Exception:{3}{0}{3}StackTrace:{3}{1}{3}File:{2}", e.Message, e.StackTrace, summary.saveFilePath, Environment.NewLine);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }

            return retHistDataList;
        }

        /// <summary>
        /// 履歴ファイルを読み込む
        /// </summary>
        /// <param name="summary">履歴サマリ</param>
        public virtual ArrayList GetHistDataList(HistoricalSummary summary)
		{
			return null;
		}

        /// <summary>
        /// 履歴ファイルを読み込む
        /// </summary>
        /// <param name="stream">Stream</param>
        /// <param name="summary">履歴サマリ</param>
        protected ArrayList ReadHistDataList(Stream stream, HistoricalSummary summary)
        {
            ArrayList retHistDataList = new ArrayList();
            BinaryReader reader = null;

            try
            {
                reader = new BinaryReader(stream);

                HistoricalDataHeader historicalDataHeader = ReadHistDataHeader(reader);

                // 次のPlot位置を求める
                GraphPlotInfo prevPlot = null;
                // Reads all dataNum plots with the same separator handling as the other overloads.
                // Failures are logged and whatever was read so far is returned.
                for (int i = 0; i < historicalDataHeader.dataNum; i++)
                {
                    GraphPlotInfo nowPlot = ReadHistDataPlot(summary, reader);

                    if (CheckMissingPlot(prevPlot, nowPlot))
                    {
                        retHistDataList.Add(GetSeparatorPlot(summary.groupConfig.SignalCount));
                    }

                    retHistDataList.Add(nowPlot);
                    prevPlot = nowPlot;
                }
            }
            catch (Exception e)
            {
                LogWriter.Error("HistoryAccessor::ReadHistDataList() Exception:{3}{0}{3}StackTrace:{3}{1}{3}File:{2}", e.Message, e.StackTrace, summary.saveFilePath, Environment.NewLine);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }

            return retHistDataList;
        }

		/// <summary>
		/// signal data read
		/// </summary>
		/// <param name="signalConfig">signal config</param>
		/// <param name="reader">binary reader</param>
		/// <returns>signal data</returns>
		protected object GetByteToSignalValue(SignalConfig signalConfig, ref BinaryReader reader)
		{
			object data = null;

			// A null config consumes no bytes and gives null. The lot-number and lot-type reads
			// depend on this when a group has no such signal.
			if (signalConfig == null)
			{
				return null;
			}

            int tmpInt32;
            short tmpInt16;
            float tmpFloat;
            ushort tmpUInt16;
            uint tmpUInt32;
            double tmpDouble;
            
            string tmpString = "";

            switch (signalConfig.DataType)
            {
                case DATA_TYPE.WORD:
                case DATA_TYPE.BIT:
                    // WORD and BIT each take a 16-bit slot and are returned as a signed short.
                    tmpInt16 = reader.ReadInt16();
                    data = tmpInt16;
                    break;

                case DATA_TYPE.BCD16:
                    tmpUInt16 = reader.ReadUInt16();
                    // BCD16 reads an unsigned 16-bit value and casts BcdUtil's result to short.
                    // BCD32 below does the same with 32 bits and int.
                    data = (short)BcdUtil.ConvertDecimalToBcd(tmpUInt16);
                    break;

                case DATA_TYPE.BYTE:
                    // BYTE takes a 16-bit slot, keeps the low byte and sign-extends it. For
                    // example, 0x01C8 keeps 200, which becomes -56, and 255 becomes -1. Values 0
                    // to 127 pass through unchanged.
                    tmpUInt16 = reader.ReadUInt16();
                    tmpUInt16 %= 256;
                    if (tmpUInt16 > 127)
                    {
                        tmpInt16 = (short)(tmpUInt16 - 256);
                    }
                    else
                    {
                        tmpInt16 = (short)tmpUInt16;
                    }
                    data = tmpInt16;
                    break;

                case DATA_TYPE.UBYTE:
                    // UBYTE also takes 16 bits but keeps only the low byte as an unsigned value.
                    // For example, 0x01C8 gives 200.
                    tmpUInt16 = reader.ReadUInt16();
                    tmpUInt16 %= 256;
                    data = tmpUInt16;
                    break;

                case DATA_TYPE.UWORD:
                    tmpUInt16 = reader.ReadUInt16();
                    data = tmpUInt16;
                    break;

                case DATA_TYPE.LONG:
                    tmpInt32 = reader.ReadInt32();
                    data = tmpInt32;
                    break;

                case DATA_TYPE.BCD32:
                    tmpInt32 = reader.ReadInt32();
                    data = (int)BcdUtil.ConvertDecimalToBcd(tmpInt32);
                    break;

                case DATA_TYPE.ULONG:
                    tmpUInt32 = reader.ReadUInt32();
                    data = tmpUInt32;
                    break;

                case DATA_TYPE.FLOAT:
                    tmpFloat = reader.ReadSingle();
                    data = (Single)tmpFloat;
                    break;

                case DATA_TYPE.DOUBLE:
                    tmpDouble = reader.ReadDouble();
                    data = (Double)tmpDouble;
                    break;

                case DATA_TYPE.STRING:
                    // Reads StringLength raw bytes and turns them into a string through
                    // AsciiCharsUtil using the shift_jis encoding name. The convertCount it fills
                    // is not used afterward.
                    byte[] charValues = reader.ReadBytes(signalConfig.StringLength);

                    int convertCount = 0;
                    tmpString = AsciiCharsUtil.ReplaceAsciiChars(charValues, "shift_jis", ref convertCount, charValues.Length, true);
                    data = tmpString;

                    // For example, StringLength 5 consumes 6 bytes, while StringLength 6 consumes
                    // exactly 6.
                    if (signalConfig.StringLength % 2 > 0)
                    {
                        // 終端文字数が偶数になるようダミーデータを読込む
                        reader.ReadBytes(1);
                    }

                    break;

                // An unhandled data type returns null and consumes no bytes, so the reader does
                // not move for that signal.
                default:
                    return null;

            }

            return data;
        }

		/// <summary>
		/// プライマリファイルの情報を取得する。型式情報の部分のみ読み取る
		/// </summary>
		public virtual ArrayList GetPrimaryLotInfo(string histFile, GroupConfig groupConfig, out DateTime saveBeginTime, out DateTime saveEndTime)
		{
			// The base sets both out times to one year after DateTime.MinValue and returns null
			// for the lot list.
			saveBeginTime = new DateTime().AddYears(1);
			saveEndTime = new DateTime().AddYears(1);
			return null;
		}
		#endregion

		#region [Ocurrence Alarm Data Access Method Define]
		public virtual ArrayList GetAlarmList()
		{
			return null;
		}
		#endregion

		#region [Backup/Delete Method Define]
		public virtual RESULT_ENUM[] BackupHistData(string backupDir, ArrayList backupHistSummaries, bool needsVideo)
		{
			// The result array has one entry per requested summary, each set to NG, so callers can
			// still index results by position. A null list throws.
			RESULT_ENUM[] results = new RESULT_ENUM[backupHistSummaries.Count];
			for(int i=0; i<backupHistSummaries.Count; i++)
			{
				results[i] = RESULT_ENUM.NG;
			}
			return results;
		}
		public virtual bool[] DeleteHistData(ArrayList deleteHistSummaries)
		{
			// One false per requested summary, matching the shape the callers index by position.
			bool[] results = new bool[deleteHistSummaries.Count];
			for(int i=0; i<deleteHistSummaries.Count; i++)
			{
				results[i] = false;
			}
			return results;
		}

		public virtual string GetProjectFileById(string backupDir, int confId)
		{
			// Looks up the project list file under backupDir\Conf\ConfMng and builds the returned
			// path in that same folder.
			string progileListPath = Path.Combine(backupDir, "Conf", "ConfMng", "TalsaroProject.lst");

			StringBuilder sb = new StringBuilder(256);
			// Reads the key named by confId (for example "3") in the PROJECTFILE_INFO section into
			// a 256-character buffer. A missing key gives "", so the returned path is the ConfMng
			// folder itself.
			Win32.GetPrivateProfileString("PROJECTFILE_INFO", confId.ToString(), "", sb, 256, progileListPath);
			string progilePath = sb.ToString();
			string projectFile = Path.Combine(backupDir, "Conf", "ConfMng", progilePath);
			return projectFile;
		}
		#endregion

		#region [Historical Summary Data Access Method Define]
        /// <summary>
        /// Can get previous or next data
        /// </summary>
        /// <param name="currnetSummary"></param>
        /// <param name="isNext"></param>
        /// <returns>If true, exist</returns>
		public virtual bool IsExistNextData(HistoricalSummary currnetSummary, bool isNext)
		{
			return false;
		}
        /// <summary>
        /// Get previous or next data
        /// </summary>
        /// <param name="currentSummary"></param>
        /// <param name="isNext"></param>
        /// <returns></returns>
        public virtual HistoricalSummary GetNextDataSummary(HistoricalSummary currentSummary, bool isNext)
        {
            return null;
        }

		/// <summary>
		/// 指定時刻前までの最新の履歴サマリを取得
		/// </summary>
		/// <param name="targetGroupConfig">グループ設定ファイル</param>
		/// <param name="findDateTime">指定サマリ時刻</param>
		public virtual HistoricalSummary FindHistoricalSummary(GroupConfig targetGroupConfig, DateTime findDateTime, int currentConfId, bool isNowSaving)
		{
			return null;
		}

		/// <summary>
		/// 指定時刻前までの最新の履歴サマリを取得
		/// </summary>
		/// <param name="targetGroupConfig">グループ設定ファイル</param>
		/// <param name="findDateTime">指定サマリ時刻</param>
		/// <param name="histRootPath">履歴格納Dirパス</param>
        public virtual HistoricalSummary FindHistoricalSummary(GroupConfig targetGroupConfig, DateTime findDateTime, string histRootPath)
		{
			return null;
		}

        public virtual HistoricalSummary FindHistoricalSummary(GroupConfig targetGroupConfig, DateTime findDateTime, string histRootPath, bool isNowSaving)
        {
            return null;
        }

		/// <summary>
		/// 指定時刻より前方にある、最新の履歴サマリを取得する。
		/// </summary>
		/// <param name="targetGroupConfig">グループ設定ファイル</param>
		/// <param name="findDateTime">指定サマリ時刻</param>
		public virtual HistoricalSummary FindHistoricalPrevSummary(GroupConfig targetGroupConfig, DateTime findDateTime)
		{
			return null;
		}

		/// <summary>
		/// 指定時刻より前方にある、最新の履歴サマリを取得する。
		/// </summary>
		/// <param name="targetGroupConfig">グループ設定ファイル</param>
		/// <param name="findDateTime">指定サマリ時刻</param>
		public virtual HistoricalSummary FindHistoricalPrevSummary(GroupConfig targetGroupConfig, DateTime findDateTime, string hstRootPath)
		{
			return null;
		}

        /// <summary>
        /// get summary from group file and filename
        /// </summary>
        /// <param name="targetGroupConfig">group config</param>
        /// <param name="histRootPath">historical info. backup directory</param>
        /// <param name="histId">historical id</param>
        /// <param name="subId">historical sub id</param>
        /// <returns>historical summary</returns>
        public virtual HistoricalSummary FindHistoricalSummary(GroupConfig targetGroupConfig, string histRootPath, int histId, int subId)
        {
            return null;
        }
        /// <summary>
        /// get historical summary only after timestamp
        /// </summary>
        /// <param name="targetGroupConfig">group config</param>
        /// <param name="findDateTime">start timestamp</param>
        /// <returns></returns>
        public virtual HistoricalSummary FindHistoricalNextSummary(GroupConfig targetGroupConfig, DateTime findDateTime)
        {
            return null;
        }

        /// <summary>
        /// get historical summary only after timestamp
        /// </summary>
        /// <param name="targetGroupConfig">group config</param>
        /// <param name="findDateTime">start timestamp</param>
        /// <param name="hstRootPath">hist root</param>
        /// <returns></returns>
        public virtual HistoricalSummary FindHistoricalNextSummary(GroupConfig targetGroupConfig, DateTime findDateTime, string hstRootPath)
        {
            return null;
        }

		/// <summary>
		/// 最新の履歴サマリを取得する。
		/// </summary>
		/// <param name="targetGroupConfig">グループ設定ファイル</param>
		/// <param name="histRootPath">履歴格納Dirパス</param>
		public virtual HistoricalSummary FindHistoricalLatestSummary(GroupConfig targetGroupConfig, string histRootPath, bool isNowSaving)
		{
			return null;
		}

        public virtual HistoryListAccessor FindHistoricalLatestSummaryListAccessor(GroupConfig targetGroupConfig, string histRootPath, bool isNowSaving)
        {
            return null;
        }

		/// <summary>
		/// 空データファイルのサマリ情報を取得する。
		/// </summary>
		/// <param name="emptyBeginTime">空データファイル開始時刻</param>
		/// <param name="emptyEndTime">空データファイル終了時刻</param>
		/// <param name="cycle">信号サイクル</param>
		/// <param name="num">サンプル数</param>
		public virtual ArrayList GetEmptyDataList(DateTime emptyBeginTime, DateTime emptyEndTime, int cycle, int num, bool isAsc)
		{
			return null;
		}
		#endregion

		#region [Event Processing Method Define]
		/// <summary>
		/// call histSearchProgressedCallback
		/// </summary>
		public virtual void OnSearchProgressed(int min, int max, int count)
		{
			// The counts are stored before the callback runs, so OnSearchEnd can later report the
			// last progress values without receiving them again.
			progressStatus.MinCount = min;
			progressStatus.MaxCount = max;
			progressStatus.ProgressCount = count;

			if(histSearchProgressedCallback != null)
			{
				// A new event is built for each call and carries addressStr and processId, so a
				// listener can tell which source reported the progress.
				SearchProgresseEventArgs ev = new SearchProgresseEventArgs(addressStr, processId, min, max, count);
				histSearchProgressedCallback(ev);
			}
		}

		/// <summary>
		/// call histSearchEndCallback
		/// </summary>
		public virtual void OnSearchEnd(RESULT_ENUM result)
		{
			// searchResult is set even when no end callback is assigned, so the SearchResult
			// property reflects the outcome either way.
			searchResult = result;

			if(histSearchEndCallback != null)
			{
				// The end event repeats the last stored progress counts. Its cancel flag is true
				// only for RESULT_ENUM.CANCEL, not for NG or other failures.
				SearchProgresseEventArgs ev = new SearchProgresseEventArgs(addressStr, processId, progressStatus.MinCount, progressStatus.MaxCount, progressStatus.ProgressCount, (result == RESULT_ENUM.CANCEL));
				histSearchEndCallback(ev);
			}
		}

		protected bool GetHasEndCallbackMethod()
		{
			// Either end callback counts. finishSearchCallback is only tested here and is never
			// invoked in this class.
			if (finishSearchCallback != null || histSearchEndCallback != null)
			{
				return true;
			}

			return false;
		}
		#endregion

		#region [Cancel]
		/// <summary>
		/// A plain field behind a virtual property. The base class only stores the value, and
		/// nothing here reads it during a read or search.
		/// </summary>
		protected bool isCancelFlag = false;
		public virtual bool IsCancel
		{
			get{ return isCancelFlag; }
			set{ isCancelFlag = value; }
		}
		#endregion

		#region [L/D Chart 機能]
		public virtual bool GetChartSupportFlg()
		{
			return false;
		}

		/// <summary>
		/// Get L/D Collection
		/// </summary>
		/// <param name="cond"></param>
		/// <returns></returns>
		public virtual ArrayList GetLongTermHist(SearchCondition cond)
		{
			return null;
		}

		/// <summary>
		/// 読み込んだ、L/D のグラフデータを取得する
		/// </summary>
		/// <returns></returns>
		public virtual ArrayList GetLongTermHistDataPlotList()
		{
			return null;
		}

		/// <summary>
		/// create batch csv data at DAService or remote DAService
		/// </summary>
		/// <returns>created csv file path</returns>
		public virtual ArrayList CreateBatchCsvHist(SearchCondition cond)
		{
			return null;
		}

		/// <summary>
		/// create batch csv data at DAService or remote DAService
		/// </summary>
		/// <returns>created csv file path</returns>
		public virtual ArrayList CreateBatchCsvHist(SearchCondition cond, Encoding encoding)
		{
			// Stores the encoding before delegating to the one-argument overload, which the base
			// leaves returning null. The encoding stays set for later calls.
			this.csvEncoding = encoding;
			return CreateBatchCsvHist(cond);
		}

		/// <summary>
		/// get batch csv file list which is created by DAService or remote DAService
		/// </summary>
		/// <returns>batch csv file path list</returns>
		public virtual ArrayList GetBatchCsvFileList()
		{
			return null;
		}

		/// <summary>
		/// get batch csv history data
		/// </summary>
		public virtual void GetBatchCsvHistData(ArrayList csvFilePathList, string outPath)
		{
		}

		/// <summary>
		/// read batch csv history data
		/// </summary>
		protected string ReadBatchCsvHistData(Stream stream)
		{
			string csvHistData = null;
			StreamReader reader = null;

			try
			{
				// StreamReader decodes using its default settings rather than csvEncoding. Closing
				// it in finally also closes the passed stream.
				reader = new StreamReader(stream);
				csvHistData = reader.ReadToEnd();
			}
			catch(Exception e)
			{
				// On failure the error is logged and null is returned, so callers must handle a
				// null CSV text.
				LogWriter.Error("HistoryAccessor::ReadBatchCsvHistData() catch Exception={0}, StackTrace=<{1}>", e.Message, e.StackTrace);
			}
			finally
			{
				if(reader != null)
				{
					reader.Close();
				}
			}

			return csvHistData;
		}
		#endregion

		#region [Value Summary 機能]
		public virtual ArrayList SearchHistValueSummary(SearchCondition cond)
		{
			return null;
		}

		public virtual ArrayList GetHistValueSummaryList()
		{
			return null;
		}
		#endregion

		#region [View Setting 機能]
        /// <summary>
        /// サーバー上に、指定プロジェクトで ProjectNo,JobID,Destination のビュー設定の存在チェック
        /// </summary>
        public virtual bool CheckViewSetting(int projectId, string projectNo, string jobId, string destination)
        {
            return false;
        }

        /// <summary>
        /// ビュー設定ファイルの存在確認
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public virtual bool CheckViewSettingFile(string filePath)
        {
            // Like the other view-setting and guard-band file methods below, the base reports
            // success (true) or nothing found (false, zero or null) without touching any file.
            return true;
        }

        /// <summary>
        /// 指定のプロジェクトにビュー設定一覧を取得する
        /// </summary>
        /// <param name="allProject">すべてのプロジェクト</param>
        /// <param name="projectId">プロジェクトID</param>
        /// <param name="allGroup">すべてのグループ</param>
        /// <param name="groupId">グループID</param>
        /// <param name="groupName">グループ名</param>
        /// <param name="projectNo">プロジェクト番号</param>
        /// <param name="jobId">保持単位記号</param>
        /// <param name="destination">仕向地記号</param>
        /// <returns></returns>
        public virtual ArrayList GetViewSettingList(bool allProject, int projectId, bool allGroup, int groupId, string groupName, string projectNo, string jobId, string destination)
        {
            return null;
        }

        /// <summary>
        /// ビュー設定ファイルを保存できるか確認（上書き可能など）
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="filePath"></param>
        /// <returns>保存できる場合、true</returns>
        public virtual bool CanSaveViewSetting(int projectId, string filePath)
        {
            return true;
        }

        /// <summary>
        /// ビュー設定削除
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns>削除出来た場合、true</returns>
        public virtual bool DeleteViewSetting(string filePath)
        {
            return true;
        }

        /// <summary>
        /// Columnに一致するデータを検索
        /// </summary>
        public virtual int CountViewSettingGroup(string dirName, int groupId, string groupName)
        {
            return 0;
        }

        /// <summary>
        /// ビュー設定を読込む
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns>読み込みに成功した場合、true</returns>
        public virtual bool ReadViewSetting(string filePath, ref XmlDocument xmlDocument)
        {
            return true;
        }

        /// <summary>
        /// ビュー設定を保存する
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="filePath"></param>
        /// <param name="xmlDocument"></param>
        /// <returns>保存成功した場合、true</returns>
        public virtual bool SaveViewSetting(int projectId, string filePath, System.Xml.XmlDocument xmlDocument)
        {
            return true;
        }

        /// <summary>
        /// ビュー設定のファイル名を変更する
        /// </summary>
        /// <param name="oldFilePath"></param>
        /// <param name="newFilePath"></param>
        /// <returns></returns>
        public virtual bool RenameViewSetting(string oldFilePath, string newFilePath)
        {
            return true;
        }

		/// <summary>
		/// The base leaves version unchanged, sets productId to 0 and returns false to signal that
		/// no server information was obtained.
		/// </summary>
		public virtual bool GetServerVersion(ref string version, out int productId)
		{
			productId = 0;
			return false;
		}

        public virtual bool GetProductInfo(out int productId, out int editionId)
        {
            productId = 0;
            editionId = 0;
            return false;
        }

		#endregion

        #region [Guard Band 機能]
        //
        // 指定プロジェクトのガードバンド設定一覧を取得する
        //
        public virtual ArrayList GetGuardBandList(bool allProject, int projectId, bool allGroup, int groupId, bool isBit, bool isAll, string destination)
        {
            return null;
        }

        //
        // ガードバンドファイルの存在確認
        //
        public virtual bool CheckGuardBandFile(string filePath)
        {
            return true;
        }

        //
        // ガードバンド設定を読込む
        //
        public virtual bool ReadGuardBand(string filePath, ref string xmlData)
        {
            return true;
        }

        //
        // ガードバンド設定を保存する
        //
        public virtual bool SaveGuardBand(int projectId, string filePath, string xmlData)
        {
            return true;
        }

        // ガードバンド削除
        public virtual bool DeleteGuardBand(string filePath)
        {
            return true;
        }
        #endregion

        #region [一括操作]
        public virtual void SearchBulkHistAlarm(List<(SEARCH_TYPE searchType, SearchCondition condition)> conditions)
        {
        }
        public virtual List<(SearchCondition condition, ArrayList summaryList)> GetMultiSummaryList()
        {
            return null;
        }
        public virtual List<(SearchCondition condition, ArrayList summaryList)> GetMultiAlarmList()
        {
            return null;
        }
        public virtual RESULT_ENUM[] BulkBackupHistData(string backupFolder, List<SearchCondition> conditions, bool needsVideo, ArrayList backupHistList)
        {
            // The base bulk backup and bulk delete return empty arrays rather than one entry per
            // condition, unlike BackupHistData and DeleteHistData above.
            RESULT_ENUM[] results = new RESULT_ENUM[0];
            return results;
        }
        public virtual bool[] BulkDeleteHistData(List<SearchCondition> conditions, ArrayList deleteHistList)
        {
            bool[] results = new bool[0];
            return results;
        }
        #endregion

        /// <summary>
        /// Tags each condition passed to SearchBulkHistAlarm as a historical-summary, alarm or
        /// older-alarm search. The values start at 0 in declaration order.
        /// </summary>
        public enum SEARCH_TYPE
        {
            HISTORICAL, ALARM, ALARM_FROM_OLD
        }
    }
}
