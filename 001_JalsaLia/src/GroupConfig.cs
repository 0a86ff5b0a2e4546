/*
 * Holds one collection group: its sampling, saving, CSV, timeout, OPC and camera settings, an
 * ordered list of SignalConfig in signals, and a capped display list of SHOW_SIGNAL entries.
 * signalTotalSize is a running total in 16-bit words. AddGroupSignal, RemoveSignalConfigByIndex,
 * ClearSignals and the two lot signal setters adjust it, using the sizes in GetSignalWordSize: 2
 * for FLOAT, LONG, ULONG and BCD32, 4 for DOUBLE, (StringLength+1)/2 for STRING, and 1 otherwise.
 * Lot signal ids are resolved through the parent driver's SignalList, so ParentDriverConfig must
 * be set before those ids are assigned. Clone shares the signal list with the source, while
 * CloneFull copies each signal and repoints the display entries at the copies.
 */
using System.Collections;
using System.Collections.Generic;

namespace Talsaro.App.Common
{
	/// <summary>
	/// グループ設定クラスです。
	/// </summary>
	public class GroupConfig
	{

		/// <summary>
		/// Pairs a display index with a signal reference. Removing and cloning match entries by
		/// object reference, not by the stored index.
		/// </summary>
		public struct SHOW_SIGNAL
		{
			public int index;

			public SignalConfig signal;
		}

		public GroupConfig()
		{
		}

		/// <summary>
		/// インデックスを取得または設定します。
		/// </summary>
		/// <returns>インデックスを返します。</returns>
		public int Index {
			get {
				return index;
			}
			set {
				index = value;
			}
		}

		/// <summary>
		/// グループIDを取得または設定します。
		/// </summary>
		/// <returns>グループIDを返します。</returns>
		public int GroupID {
			get {
				return groupId;
			}
			set {
				groupId = value;
			}
		}

		/// <summary>
		/// グループの有効を取得または設定します。
		/// </summary>
		/// <returns>グループの有効を返します。</returns>
		public bool IsEffectiveGroup {
			get {
				return isEffective;
			}
			set {
				isEffective = value;
			}
		}

		/// <summary>
		/// グループ名を取得または設定します。
		/// </summary>
		/// <returns>グループ名を返します。</returns>
		public string GroupName {
			get {
				return groupName;
			}
			set {
				groupName = value;
			}
		}

		/// <summary>
		/// サンプリング周期を取得または設定します。
		/// </summary>
		/// <returns>サンプリング周期を返します。</returns>
		public int SamplingCycle {
			get {
				return samplingCycle;
			}
			set {
				samplingCycle = value;
			}
		}

		/// <summary>
		/// グラフ更新周期周期を取得または設定します。
		/// </summary>
		/// <returns>グラフ更新周期周期を返します。</returns>
		public int GraphRefreshCycle {
			get {
				return graphRefreshCycle;
			}
			set {
				graphRefreshCycle = value;
			}
		}

		/// <summary>
		/// 保存前時間を取得または設定します。
		/// </summary>
		/// <returns>保存前時間を返します。</returns>
		public int PreSaveTime {
			get {
				return preSaveTime;
			}
			set {
				preSaveTime = value;
			}
		}

		/// <summary>
		/// 保存後時間を取得または設定します。
		/// </summary>
		/// <returns>保存後時間を返します。</returns>
		public int PostSaveTime {
			get {
				return postSaveTime;
			}
			set {
				postSaveTime = value;
			}
		}

		/// <summary>
		/// 常時保存を取得または設定します。
		/// </summary>
		/// <returns>常時保存を返します。</returns>
		public bool IsSaveAlways {
			get {
				return isSaveAlways;
			}
			set {
				isSaveAlways = value;
			}
		}

		/// <summary>
		/// 保存したデータを削除するを取得または設定します。
		/// </summary>
		/// <returns>保存したデータを削除するを返します。</returns>
		public bool IsAutoDelete {
			get {
				return isAutoDelete;
			}
			set {
				isAutoDelete = value;
			}
		}

		/// <summary>
		/// 自動CSV出力の有効無効を取得または設定します。
		/// </summary>
		/// <returns>自動CSV出力の有効無効を返します。</returns>
		public bool IsAutoCsvOutput {
			get {
				return isAutoCsvOutput;
			}
			set {
				isAutoCsvOutput = value;
			}
		}

		/// <summary>
		/// 自動CSV出力日数を取得または設定します。
		/// </summary>
		public int AutoCsvOut {
			get {
				return autoCsvOut;
			}
			set {
				autoCsvOut = value;
			}
		}

		/// <summary>
		/// 自動CSV保存日数を取得または設定します。
		/// </summary>
		public int AutoCsvSave {
			get {
				return autoCsvSave;
			}
			set {
				autoCsvSave = value;
			}
		}

		/// <summary>
		/// 自動CSVファイル名を日付でフォルダを設定するを取得または設定します。
		/// </summary>
		public bool IsAutoCsvFolderByEachDay {
			get {
				return isAutoCsvFolderByEachDay;
			}
			set {
				isAutoCsvFolderByEachDay = value;
			}
		}

		/// <summary>
		/// 自動CSVファイル名を日付で改める有無を取得または設定します。
		/// </summary>
		public bool IsAutoCsvFileByEachDay {
			get {
				return isAutoCsvFileByEachDay;
			}
			set {
				isAutoCsvFileByEachDay = value;
			}
		}

		/// <summary>
		/// 自動CSVファイル名を行数で改める有無を取得または設定します。
		/// </summary>
		public bool IsAutoCsvFileByEachRow {
			get {
				return isAutoCsvFileByEachRow;
			}
			set {
				isAutoCsvFileByEachRow = value;
			}
		}

		/// <summary>
		/// 自動CSVファイル名を行数で改める行数を取得または設定します。
		/// </summary>
		public int FileRows {
			get {
				return fileRows;
			}
			set {
				fileRows = value;
			}
		}

		/// <summary>
		/// 保存条件を取得または設定します。
		/// </summary>
		public ISaveCondition SaveCondition {
			get {
				return saveCondition;
			}
			set {
				saveCondition = value;
			}
		}

		/// <summary>
		/// レベルトリガ方式であるかを取得します。
		/// </summary>
		/// <returns>レベルトリガ方式であるか?を返します。</returns>
		public bool IsLevelTriggerCond {
			get {
				return (saveCondition is LevelTriggerCond);
			}
		}

		/// <summary>
		/// エッジトリガ方式であるかを取得します。
		/// </summary>
		/// <returns>エッジトリガ方式であるか?を返します。</returns>
		public bool IsEdgeTriggerCond {
			get {
				return (saveCondition is EdgeTriggerCond);
			}
		}

		/// <summary>
		/// 収集出力が途切れた場合の収集タイムアウト検知有無を取得または設定します。
		/// </summary>
		public bool IsTimeOutDetection {
			get {
				return isTimeOutDetection;
			}
			set {
				isTimeOutDetection = value;
			}
		}

		/// <summary>
		/// ロット終了後または収集出力が途切れた場合の収集タイムアウト検出時間を取得または設定します。
		/// </summary>
		public int EndDetailTimeOut {
			get {
				return endDetailTimeOut;
			}
			set {
				endDetailTimeOut = value;
			}
		}

		/// <summary>
		/// ロット終了後または収集出力が途切れた場合のアラーム収集タイムアウト検知有無を取得またはに設定します。
		/// </summary>
		public bool IsAlarmTimeOutDetection {
			get {
				return isAlarmTimeOutDetection;
			}
			set {
				isAlarmTimeOutDetection = value;
			}
		}

		/// <summary>
		/// ロット終了後または収集出力が途切れた場合の収集タイムアウト分も含めて蓄積するかを取得または設定します。
		/// </summary>
		public bool IsTimeOutDetectedAccumulation {
			get {
				return isTimeOutDetectedAccumulation;
			}
			set {
				isTimeOutDetectedAccumulation = value;
			}
		}

		/// <summary>
		/// 常時トリガ蓄積ありを取得または設定します。
		/// </summary>
		public bool IsStartupTrigger {
			get {
				return isStartupTrigger;
			}
			set {
				isStartupTrigger = value;
			}
		}

		/// <summary>
		/// ロット番号信号IDを取得または設定します。
		/// </summary>
		/// <returns>ロット番号信号IDを返します。</returns>
		public int LotNumberSignalId {
			get {
				return lotNumberSignalId;
			}
			set {
				lotNumberSignalId = value;
				// The id is resolved through the driver's signal list and assigned through the
				// LotNumberSignalConfig property, so the word total is adjusted. If there is no
				// parent driver or no signal with that id, the config becomes null and the old lot
				// signal's words are taken back out of the total.
				LotNumberSignalConfig = GetSignalConfigById(value);
			}
		}

		/// <summary>
		/// ロット番号信号設定を取得または設定します。
		/// </summary>
		/// <returns>ロット番号信号設定を返します。</returns>
		public SignalConfig LotNumberSignalConfig {
			get {
				return lotNumberSignalConfig;
			}
			set {
				// With null, the old config's words are subtracted. Otherwise the old config's
				// words are subtracted (0 when it was null) and the new one's are added. For
				// example, replacing a 5-character STRING (3 words) with a DOUBLE changes the
				// total by -3 then +4, a net +1; assigning the same config again nets zero.
				if(value == null){
					if (lotNumberSignalConfig != null) {
						if (lotNumberSignalConfig.DataType == Define.DATA_TYPE.FLOAT || lotNumberSignalConfig.DataType == Define.DATA_TYPE.LONG ||
							lotNumberSignalConfig.DataType == Define.DATA_TYPE.ULONG || lotNumberSignalConfig.DataType == Define.DATA_TYPE.BCD32) {
							signalTotalSize -= 2;
						} else if (lotNumberSignalConfig.DataType == Define.DATA_TYPE.STRING) {
							signalTotalSize -= ((lotNumberSignalConfig.StringLength + 1) / 2);
						} else if (lotNumberSignalConfig.DataType == Define.DATA_TYPE.DOUBLE) {
							signalTotalSize -= 4;
						} else {
							signalTotalSize--;
						}
					}
				} else {
					signalTotalSize -= GetSignalWordSize(lotNumberSignalConfig);
					if (value.DataType == Define.DATA_TYPE.FLOAT || value.DataType == Define.DATA_TYPE.LONG ||
						value.DataType == Define.DATA_TYPE.ULONG || value.DataType == Define.DATA_TYPE.BCD32) {
						signalTotalSize += 2;
					} else if (value.DataType == Define.DATA_TYPE.STRING) {
						signalTotalSize += ((value.StringLength + 1) / 2);
					} else if (value.DataType == Define.DATA_TYPE.DOUBLE) {
						signalTotalSize += 4;
					} else {
						signalTotalSize++;
					}
				}

				lotNumberSignalConfig = value;
			}
		}

		/// <summary>
		/// ロット種信号IDを取得または設定します。
		/// </summary>
		/// <returns>ロット種信号IDを返します。</returns>
		public int LotTypeSignalId {
			get {
				return lotTypeSignalId;
			}
			set {
				lotTypeSignalId = value;
				// Same resolution as LotNumberSignalId: a missing driver or an unknown id leaves a
				// null config and removes the old lot type signal's words from the total.
				LotTypeSignalConfig = GetSignalConfigById(value);
			}
		}

		/// <summary>
		/// ロット種信号設定を取得または設定します。
		/// </summary>
		/// <returns>ロット種信号設定</returns>
		public SignalConfig LotTypeSignalConfig {
			get {
				return lotTypeSignalConfig;
			}
			set {
				// Same word accounting as LotNumberSignalConfig, applied to the lot type signal.
				if(value == null){
					if (lotTypeSignalConfig != null) {
						if (lotTypeSignalConfig.DataType == Define.DATA_TYPE.FLOAT || lotTypeSignalConfig.DataType == Define.DATA_TYPE.LONG ||
							lotTypeSignalConfig.DataType == Define.DATA_TYPE.ULONG || lotTypeSignalConfig.DataType == Define.DATA_TYPE.BCD32) {
							signalTotalSize -= 2;
						} else if (lotTypeSignalConfig.DataType == Define.DATA_TYPE.STRING) {
							signalTotalSize -= ((lotTypeSignalConfig.StringLength + 1) / 2);
						} else if (lotTypeSignalConfig.DataType == Define.DATA_TYPE.DOUBLE) {
							signalTotalSize -= 4;
						} else {
							signalTotalSize--;
						}
					}
				} else {
					signalTotalSize -= GetSignalWordSize(lotTypeSignalConfig);
					if (value.DataType == Define.DATA_TYPE.FLOAT || value.DataType == Define.DATA_TYPE.LONG ||
						value.DataType == Define.DATA_TYPE.ULONG || value.DataType == Define.DATA_TYPE.BCD32) {
						signalTotalSize += 2;
					} else if (value.DataType == Define.DATA_TYPE.STRING) {
						signalTotalSize += ((value.StringLength + 1) / 2);
					} else if (value.DataType == Define.DATA_TYPE.DOUBLE) {
						signalTotalSize += 4;
					} else {
						signalTotalSize++;
					}
				}

				lotTypeSignalConfig = value;
			}
		}

		/// <summary>
		/// データ自動蓄積有無を取得または設定します。
		/// </summary>
		public bool IsAutoAccumulate {
			get {
				return isAutoAccumulate;
			}
			set {
				isAutoAccumulate = value;
			}
		}

		/// <summary>
		/// 信号数を取得します。
		/// </summary>
		/// <returns>信号数を返します。</returns>
		public int SignalCount {
			get {
				// Counts only the signals list. Lot signals add to signalTotalSize but are not
				// counted here.
				return signals.Count;
			}
		}

		/// <summary>
		/// 表示信号数を取得します。
		/// </summary>
		public int ShowSignalCount {
			get {
				return showSignals.Count;
			}
		}

		/// <summary>
		/// 親ドライバ設定を取得または設定します。
		/// </summary>
		/// <returns>親ドライバ設定を返します。</returns>
		public DriverConfig ParentDriverConfig {
			get {
				return parentDriver;
			}
			set {
				parentDriver = value;
			}
		}

		/// <summary>
		/// 信号設定のリストを取得します。
		/// </summary>
		/// <returns>信号設定のリストを返します。</returns>
		public ArrayList Signals {
			get {
				return signals;
			}
		}

		/// <summary>
		/// 表示信号のリストを取得または設定します。
		/// </summary>
		/// <returns>表示信号のリストを返します。</returns>
		public ArrayList ShowSignals {
			get {
				return showSignals;
			}
			set {
				showSignals = value;
			}
		}

		/// <summary>
		/// 信号収集サイズを取得または設定します。
		/// </summary>
		/// <returns>信号収集サイズを返します。</returns>
		public int SignalTotalSize {
			get {
				return signalTotalSize;
			}
			// Overwrites the running total directly, bypassing the per-signal accounting. Clone
			// and CloneFull rely on this to copy the source's total last.
			set {
				signalTotalSize = value;
			}
		}

		/// <summary>
		/// 映像付き出力を取得または設定します。
		/// </summary>
		public bool IsVideoSave {
			get {
				return _isVideoSave;
			}
			set {
				_isVideoSave = value;
			}
		}

		#region コラボDIGUARD用
		/// <summary>
		/// カメラ登録数を取得します。
		/// </summary>
		public int CameraCount
		{
			get
			{
				return _cameraIdList.Count;
			}
		}
		#endregion

		/// <summary>
		/// 信号を追加します。
		/// </summary>
		/// <returns>追加できたか?を返します。</returns>
		/// <param name="sc">信号設定クラス</param>
		/// <param name="id">表示IDを含めた信号IDを指定</param>
		public bool AddGroupSignal(ref SignalConfig sc, int id)
		{

			// At the GROUP_SIGNAL_MAX cap nothing changes and false is returned.
			if (signals.Count >= Define.GROUP_SIGNAL_MAX) {
				return false;
			} else {
				signals.Add(sc);

				// The same word sizes as GetSignalWordSize, added inline. For example, a FLOAT
				// adds 2 and a 7-character STRING adds (7+1)/2 = 4.
				if (sc.DataType == Define.DATA_TYPE.FLOAT || sc.DataType == Define.DATA_TYPE.LONG ||
					sc.DataType == Define.DATA_TYPE.ULONG || sc.DataType == Define.DATA_TYPE.BCD32) {
					signalTotalSize += 2;
				} else if (sc.DataType == Define.DATA_TYPE.STRING) {
					signalTotalSize += ((sc.StringLength + 1) / 2);
				} else if (sc.DataType == Define.DATA_TYPE.DOUBLE) {
					signalTotalSize += 4;
				} else {
					signalTotalSize++;
				}

				// The display entry is added only while under GRAPH_SHOW_SIGNAL_MAX. The signal
				// itself is still added and true returned when the display list is full. The
				// stored index is the caller's id, not the position in signals.
				if (ShowSignalCount < Define.GRAPH_SHOW_SIGNAL_MAX) {
					SHOW_SIGNAL show_sig;
					show_sig.index = id;
					show_sig.signal = sc;
					showSignals.Add(show_sig);
				}
			}
			return true;
		}

		/// <summary>
		/// GraphShowItemクラスのリストをクリアします。
		/// </summary>
		public void ClearShowSignals()
		{
			// Leaves signals and signalTotalSize untouched.
			showSignals.Clear();
		}

		/// <summary>
		/// 信号設定数をクリアし、信号も消去します。
		/// </summary>
		public void ClearSignals()
		{
			// The total is set to zero rather than reduced, so words added by the lot signal
			// setters are dropped as well. showSignals is left as is; call ClearShowSignals
			// separately to empty it.
			Signals.Clear();
			SignalTotalSize = 0;
		}

		/// <summary>
		/// 先頭から信号設定を削除します。削除した場合収集サイズが増減します。
		/// 表示中の場合は表示も削除します。
		/// </summary>
		/// <param name="index">対象となる信号設定インデックス</param>
		public void RemoveSignalConfigByIndex(int index)
		{
			// An index at or past the end gives null, so nothing is removed from signals and the
			// loop below finds no match.
			SignalConfig sc = GetSignalConfigByIndex(index);
			if (sc != null) {
				SignalTotalSize -= GetSignalWordSize(sc);
				signals.RemoveAt(index);
			}

			// Only the first display entry that refers to the same object is removed. The stored
			// index values in the remaining entries stay as they were.
			for (int i = 0; i < showSignals.Count; i++) {
				SHOW_SIGNAL ss = (SHOW_SIGNAL)showSignals[ i ];
				if (sc != null && object.ReferenceEquals(ss.signal, sc)) {
					showSignals.RemoveAt(i);
					break;
				}
			}
		}

		/// <summary>
		/// 表示用に信号設定を追加します。
		/// </summary>
		/// <param name="index">対象となる表示インデックス</param>
		public bool AddShowSignalByIndex(int index)
		{
			// There is no duplicate check, so calling this twice for one position shows the same
			// signal twice. The stored index is the position in signals.
			SignalConfig sc = GetSignalConfigByIndex(index);

			if (sc != null) {
				if (ShowSignalCount < Define.GRAPH_SHOW_SIGNAL_MAX) {
					SHOW_SIGNAL ss;
					ss.index = index;
					ss.signal = sc;
					showSignals.Add(ss);
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// 収集データのインデックスから収集信号設定を返します。
		/// </summary>
		/// <param name="index">対象となる信号設定インデックス</param>
		/// <returns>
		/// 先頭から指定信号数の合計が信号サイズに満たない場合は設定は除外するので、
		/// ロット設定など除外したい場合に使用。
		/// 一致しない場合はnullを返します。
		/// </returns>
		public SignalConfig GetSignalConfigByIndex(int index)
		{
			// Only the upper bound is checked; a negative index throws in the ArrayList indexer.
			if (index >= signals.Count) {
				return null;
			}

			return (SignalConfig)signals[ index ];
		}

		/// <summary>
		/// 収集信号設定のIDから収集信号設定を返します。
		/// </summary>
		/// <param name="id">信号ID</param>
		/// <returns>
		/// 対象となる信号IDを返します。
		/// 一致しない場合はnullを返します。
		/// </returns>
		public SignalConfig GetSignalConfigById(int id)
		{
			// Searches the parent driver's whole SignalList, not this group's signals, and returns
			// the first entry whose SignalID matches.
			if (parentDriver == null) {
				return null;
			}

			for (int i = 0; i < parentDriver.SignalList.Count; i++) {

				SignalConfig sc_tmp = (SignalConfig)parentDriver.SignalList[ i ];
				if (sc_tmp.SignalID == id) {
					return sc_tmp;
				}
			}

			return null;
		}

		/// <summary>
		/// 表示データのインデックスから表示データを返します。
		/// </summary>
		/// <param name="index">表示データインデックス</param>
		/// <returns>表示クラス</returns>
		public SHOW_SIGNAL GetShowSignal(int index)
		{
			// A miss returns the sentinel entry with index -1 and signal null.
			SHOW_SIGNAL ss;
			ss.index = -1;
			ss.signal = null;
			if (index >= showSignals.Count) {
				return ss;
			}
			return (SHOW_SIGNAL)showSignals[ index ];
		}

		/// <summary>
		/// カメラ登録状態の取得
		/// </summary>
		/// <returns>カメラ登録 true:OK</returns>
		public virtual bool CameraSettingExists() {
			// 通常DIGUARDの見分け
			if (!Define.IsCollaboDiguard()) {
				// Outside the collabo mode reported by Define.IsCollaboDiguard this is always
				// false, even with cameras in the list.
				return false;
			}

			// コラボDIGUARD
			return 0 < _cameraIdList.Count;
		}

		/// <summary>
		/// カメラIDを設定する。
		/// </summary>
		/// <param name="id">カメラID</param>
		/// <returns>結果(true:成功, false:失敗)</returns>
		public bool AddCameraId(int id) {
			// At the GROUP_USE_CAMERA_MAX cap the id is not added. Duplicate ids are not checked.
			if (Define.GROUP_USE_CAMERA_MAX <= _cameraIdList.Count) {
				return false;
			}

			_cameraIdList.Add(id);
			return true;
		}

		/// <summary>
		/// カメラIDリストを取得する。
		/// </summary>
		/// <returns>カメラIDリスト</returns>
		public List<int> GetCameraIdList() {
			// A new list is returned, so changes made by the caller do not reach _cameraIdList.
			List<int> list = new List<int>();
			for (int i = 0; i < _cameraIdList.Count; i++) {
				list.Add(_cameraIdList[i]);
			}

			return list;
		}

		/// <summary>
		/// カメラ情報を取得する。
		/// </summary>
		/// <param name="cameraId">カメラID</param>
		/// <param name="cam">カメラ情報が格納される構造体</param>
		/// <returns>true:カメラIDが該当あり, false:カメラIDが該当なし</returns>
		public bool TryGetProjectCameraSetting(int cameraId, out Camera cam) {
			// Needs parentDriver, its server and its project to be non-null. On a miss, cam holds
			// whatever the last TryGetCamera call wrote to its out parameter, or this fresh Camera
			// when the project has no cameras.
			cam = new Camera();

			ProjectConfig pConfig = parentDriver.ParentServerConfig.ParentProjectConfig;
			for (int i = 0; i < pConfig.CameraCount; i++) {
				if (pConfig.TryGetCamera(i, out cam) && cameraId == cam.Id) {
					return true;
				}
			}

			return false;
		}

		public override string ToString()
		{
			string lstr = string.Empty;
			// A null or blank group name gives an empty string. Otherwise the result is the name
			// with the driver text in parentheses, for example "Line1(DriverA)". This needs
			// parentDriver to be non-null whenever a name is set.
			if (groupName != null && groupName.Trim() != string.Empty) {
				string parentDriverStr = parentDriver.ToString ();
				if (parentDriverStr != null && parentDriverStr.Trim () != string.Empty) {
					lstr = string.Format ("{0}({1})", groupName, parentDriverStr);
				} else {
					lstr = groupName;
				}
			}
			return lstr;
		}

		/// <summary>
		/// ファイル名として使用できる文字列を返します。
		/// </summary>
		/// <returns>規定書式の文字列</returns>
		/// <remarks>グループID -> SID_DID_GID</remarks>
		public string ToStringForFile()
		{
			ServerConfig sc = parentDriver.ParentServerConfig;
			// Server 1, driver 2 and group 3 give "S1_D2_G3". This needs parentDriver and its
			// server to be non-null.
			return string.Format("S{0}_D{1}_G{2}", sc.ServerId, parentDriver.DriverId, groupId);
		}

		public int GetSignalIndexByLabel(string label)
		{
			for (int i = 0; i < SignalCount; i++) {
				// An exact, case-sensitive match against each signal's ToString text; the first
				// hit wins and -1 means none. A null label throws once there is at least one
				// signal.
				if (label.Equals(((SignalConfig)signals[ i ]).ToString())) {
					return i;
				}
			}
			return -1;
		}


		/// <summary>
		/// 信号設定クラスが保有する信号のワード(1=16bit)サイズを返します。
		/// </summary>
		/// <param name="sc">信号設定クラス</param>
		/// <returns>信号設定クラスが保有する信号のワード(1=16bit)サイズを返します。</returns>
		public static int GetSignalWordSize(SignalConfig sc)
		{
			if (sc == null) {
				return 0;
			}
			int signalWordSize = 0;
			if (sc.DataType == Define.DATA_TYPE.FLOAT || sc.DataType == Define.DATA_TYPE.LONG ||
				sc.DataType == Define.DATA_TYPE.ULONG || sc.DataType == Define.DATA_TYPE.BCD32) {
				signalWordSize = 2;
			} else if (sc.DataType == Define.DATA_TYPE.STRING) {
				// Integer division rounds up to whole 16-bit words, two characters per word: a
				// 5-character string takes (5+1)/2 = 3 words, and a 4-character string takes
				// (4+1)/2 = 2.
				signalWordSize = ((sc.StringLength + 1) / 2);
			} else if (sc.DataType == Define.DATA_TYPE.DOUBLE) {
				signalWordSize = 4;
			} else {
				signalWordSize = 1;
			}
			return signalWordSize;
		}

		/// <summary>
		/// 自身を複製して返します。
		/// </summary>
		/// <returns>複製した自身</returns>
		public GroupConfig Clone()
		{
			GroupConfig clone = new GroupConfig();

			clone.ParentDriverConfig = ParentDriverConfig;
			// Both groups now share one ArrayList, so adding or removing signals in either changes
			// the other. Their signalTotalSize values are still separate and can drift apart.
			clone.signals = signals;	// 元々グループが無限に作られているので考慮する限りシグナルはクローンしない

			// A shallow copy: the SHOW_SIGNAL structs are copied, but they point at the same
			// SignalConfig objects that the shared list holds.
			clone.ShowSignals = (ArrayList)ShowSignals.Clone();
			clone.IsAutoDelete = IsAutoDelete;
			clone.GraphRefreshCycle = GraphRefreshCycle;
			clone.GroupID = GroupID;
			clone.GroupName = GroupName;
			clone.Index = Index;
			clone.IsEffectiveGroup = IsEffectiveGroup;
			clone.IsSaveAlways = IsSaveAlways;
			// The property setters adjust the clone's total, and LotNumberSignalId re-resolves the
			// config through the driver, replacing the one just copied. The SignalTotalSize
			// assignment further down overwrites all of these adjustments, so it must stay after
			// the lot signal lines.
			clone.LotNumberSignalConfig = LotNumberSignalConfig;
			clone.LotNumberSignalId = LotNumberSignalId;
			clone.LotTypeSignalConfig = LotTypeSignalConfig;
			clone.LotTypeSignalId = LotTypeSignalId;
			clone.PostSaveTime = PostSaveTime;
			clone.PreSaveTime = PreSaveTime;
			clone.SamplingCycle = SamplingCycle;
			clone.SignalTotalSize = SignalTotalSize;
			// The save condition is cloned, so editing the clone's condition leaves the source's
			// condition alone.
			clone.SaveCondition = (null == SaveCondition) ? null : SaveCondition.Clone();
			clone.IsAutoAccumulate = IsAutoAccumulate;
			clone.OpcActive = OpcActive;
			clone.OpcUpdateRate = OpcUpdateRate;
			clone.OpcTimeBias = OpcTimeBias;
			clone.OpcDeadBand = OpcDeadBand;
			clone.IsTimeOutDetection = IsTimeOutDetection;
			clone.EndDetailTimeOut = EndDetailTimeOut;
			clone.IsAlarmTimeOutDetection = IsAlarmTimeOutDetection;
			clone.IsTimeOutDetectedAccumulation = IsTimeOutDetectedAccumulation;
			clone.IsStartupTrigger = IsStartupTrigger;
			clone.IsVideoSave = IsVideoSave;

			#region コラボDIGUARD用
			// A separate camera id list, so AddCameraId on the clone does not change the source.
			clone._cameraIdList = new List<int>(_cameraIdList);
			#endregion

			clone.IsAutoCsvOutput = IsAutoCsvOutput;
			clone.AutoCsvOut = AutoCsvOut;
			clone.AutoCsvSave = AutoCsvSave;
			clone.IsAutoCsvFolderByEachDay = IsAutoCsvFolderByEachDay;
			clone.IsAutoCsvFileByEachDay = IsAutoCsvFileByEachDay;
			clone.IsAutoCsvFileByEachRow = IsAutoCsvFileByEachRow;
			clone.FileRows = FileRows;

			return clone;
		}

		/// <summary>
		/// 自身を複製して返します。配下のデータクラスも全て複製します。
		/// </summary>
		/// <returns>複製した自身</returns>
		public GroupConfig CloneFull()
		{
			GroupConfig clone = new GroupConfig();

			clone.ParentDriverConfig = ParentDriverConfig;

			ArrayList cSignals = new ArrayList(Define.GROUP_SIGNAL_MAX);//サイカルクローン用リスト
			ArrayList cshowSignals = new ArrayList(Define.GRAPH_SHOW_SIGNAL_MAX);//トレンド表示用サイカルクローン用リスト
			// Each signal is cloned, and any display entry that refers to the original is rebuilt
			// to point at the clone. Only the first matching display entry per signal is kept.
			// Display order follows the order of signals, not the source's display order.
			foreach (SignalConfig sc in Signals) {
				//サイカルのクローン作成
				SignalConfig cSignalConfig = sc.Clone();
				//クローン用サイカルリストに追加
				cSignals.Add(cSignalConfig);
				//トレンド表示サイカルの中から対象サイカルが表示されていたら、クローンしたサイカルを
				//クローン用に作るトレンド表示サイカルリストに追加します
				for (int i = 0; i < showSignals.Count; i++) {
					SHOW_SIGNAL ss = (SHOW_SIGNAL)ShowSignals[ i ];
					if (object.ReferenceEquals(sc, ss.signal)) {
						SHOW_SIGNAL showSignal;
						showSignal.index = ss.index;
						showSignal.signal = cSignalConfig; //クローン用のサイカル
						cshowSignals.Add(showSignal);
						break;	//対象サイカルに対応するトレンド表示サイカルが見つかったらループを打ち切る
					}
				}
			}
			clone.signals = cSignals;  //クローンしたサイカルリストを設定
			clone.ShowSignals = cshowSignals; //クローンしたトレンド表示サイカルリストを設定

			clone.IsAutoDelete = IsAutoDelete;
			clone.GraphRefreshCycle = GraphRefreshCycle;
			clone.GroupID = GroupID;
			clone.GroupName = GroupName;
			clone.Index = Index;
			clone.IsEffectiveGroup = IsEffectiveGroup;
			clone.IsSaveAlways = IsSaveAlways;
			// The lot configs are cloned separately from cSignals, so they are not the same
			// objects as the copies in the list. The ids are written to the fields directly to
			// avoid a driver lookup replacing these clones.
			clone.LotNumberSignalConfig = (null == LotNumberSignalConfig) ? null : LotNumberSignalConfig.Clone();
			clone.lotNumberSignalId = LotNumberSignalId;
			clone.LotTypeSignalConfig = (null == LotTypeSignalConfig) ? null : LotTypeSignalConfig.Clone();
			clone.lotTypeSignalId = LotTypeSignalId;
			clone.PostSaveTime = PostSaveTime;
			clone.PreSaveTime = PreSaveTime;
			clone.SamplingCycle = SamplingCycle;
			// Replaces the total that the lot config setters just adjusted, so the clone ends with
			// the same total as the source.
			clone.SignalTotalSize = SignalTotalSize;
			clone.SaveCondition = (null == SaveCondition) ? null : SaveCondition.Clone();
			clone.IsAutoAccumulate = IsAutoAccumulate;
			clone.OpcActive = OpcActive;
			clone.OpcUpdateRate = OpcUpdateRate;
			clone.OpcTimeBias = OpcTimeBias;
			clone.OpcDeadBand = OpcDeadBand;
			clone.IsTimeOutDetection = IsTimeOutDetection;
			clone.EndDetailTimeOut = EndDetailTimeOut;
			clone.IsAlarmTimeOutDetection = IsAlarmTimeOutDetection;
			clone.IsTimeOutDetectedAccumulation = IsTimeOutDetectedAccumulation;
			clone.IsStartupTrigger = IsStartupTrigger;
			clone.IsVideoSave = IsVideoSave;
			clone._cameraIdList = new List<int>(_cameraIdList);

			clone.IsAutoCsvOutput = IsAutoCsvOutput;
			clone.AutoCsvOut = AutoCsvOut;
			clone.AutoCsvSave = AutoCsvSave;
			clone.IsAutoCsvFolderByEachDay = IsAutoCsvFolderByEachDay;
			clone.IsAutoCsvFileByEachDay = IsAutoCsvFileByEachDay;
			clone.IsAutoCsvFileByEachRow = IsAutoCsvFileByEachRow;
			clone.FileRows = FileRows;

			return clone;
		}

		public int GetProjectId()
		{
			// These helpers walk the parent chain without null checks, so the driver, server and
			// project must all be set.
			return ParentDriverConfig.ParentServerConfig.ParentProjectConfig.ProjectId;
		}

		public int GetServerId()
		{
			return ParentDriverConfig.ParentServerConfig.ServerId;
		}

		public int GetDriverId()
		{
			return ParentDriverConfig.DriverId;
		}

		public string GetProjectName()
		{
			return ParentDriverConfig.ParentServerConfig.ParentProjectConfig.ProjectName;
		}

		public string GetServerName()
		{
			return ParentDriverConfig.ParentServerConfig.ToString();
		}

		public string GetDriverName()
		{
			return ParentDriverConfig.ToString();
		}

		public bool OpcActive {
			get {
				return opcActive;
			}
			set {
				opcActive = value;
			}
		}

		public int OpcUpdateRate {
			get {
				return opcUpdateRate;
			}
			set {
				opcUpdateRate = value;
			}
		}

		public int OpcTimeBias {
			get {
				return opcTimeBias;
			}
			set {
				opcTimeBias = value;
			}
		}

		public float OpcDeadBand {
			get {
				return opcDeadBand;
			}
			set {
				opcDeadBand = value;
			}
		}

		private int index;
		private int groupId;
		private bool isEffective;
		private string groupName;
		private int samplingCycle;
		private int graphRefreshCycle;
		private int preSaveTime;
		private int postSaveTime;
		private bool isSaveAlways;
		/// <summary>
		/// New groups default to auto delete on, a CSV value of 2, per-day CSV folders on and auto
		/// accumulate on. The lot ids and EndDetailTimeOut stay at -1 until set.
		/// </summary>
		private bool isAutoDelete = true;
		private bool isAutoCsvOutput;
		private int autoCsvOut = 2;
		private int autoCsvSave = Define.AUTO_CSV_DEFAULT_SAVE_DATE;
		private bool isAutoCsvFolderByEachDay = true;
		private bool isAutoCsvFileByEachDay;
		private bool isAutoCsvFileByEachRow;
		private int fileRows = Define.AUTO_CSV_DEFAULT_FILE_ROWS;
		private ISaveCondition saveCondition;
		private bool isTimeOutDetection;
		private int endDetailTimeOut = -1;
		private bool isAlarmTimeOutDetection;
		private bool isTimeOutDetectedAccumulation;
		private bool isStartupTrigger;
		private int lotNumberSignalId = -1;
		private int lotTypeSignalId = -1;
		private SignalConfig lotNumberSignalConfig;
		private SignalConfig lotTypeSignalConfig;
		private bool isAutoAccumulate = true;
		private DriverConfig parentDriver;
		/// <summary>
		/// The capacities are only initial sizes; the caps are enforced in AddGroupSignal and
		/// AddShowSignalByIndex.
		/// </summary>
		private ArrayList signals = new ArrayList(Define.GROUP_SIGNAL_MAX);
		private ArrayList showSignals = new ArrayList(Define.GRAPH_SHOW_SIGNAL_MAX);
		/// <summary>
		/// In words, the sum over signals plus any lot signal configs, as long as it is changed
		/// only through the accounting methods.
		/// </summary>
		private int signalTotalSize;
		private bool _isVideoSave;

		#region コラボDIGUARD用
		private List<int> _cameraIdList = new List<int>();
		#endregion

		private bool opcActive;
		private int opcUpdateRate;
		private int opcTimeBias;
		private float opcDeadBand;
	}
}
