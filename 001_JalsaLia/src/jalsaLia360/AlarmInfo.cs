using System;

namespace Talsaro.App.Common
{
	/// <summary>
	/// アラーム情報を保持するクラス
	/// </summary>
	public class AlarmInfo
	{
		/// <summary>
		/// 操作の種別
		/// </summary>
		public enum OPERATION_TYPE
		{
			ADD = 0,
			RECOVER = 1,
			CHECK = 2,
			DELETE = 3,
			NONE = -1,
		}

		/// <summary>
		/// アラームの種別の値をしめす (realtimeAlarm.existAlarmLevel と同じ値にする; Queryserver::get_alarm_level)
		/// </summary>
		public enum ALARM_KIND
		{
			LIGHT = 0,
			HEAVY = 1,
			EVENT = 2,
			STARTBAND = 3,
			/// <summary>
			/// Each guardband kind is its base kind plus 4: LIGHT 0 → 4, HEAVY 1 → 5, EVENT 2 → 6.
			/// </summary>
			LIGHT_GUARDBAND = 4,
			HEAVY_GUARDBAND = 5,
			EVENT_GUARDBAND = 6,
		}


		/// <summary>
		/// アラームの監視方法をしめす (監視方法としては使用されていない値あり; Queryserver::AlarmNotifier::execute())
		/// </summary>
		public enum ALARM_WATCH_TYPE
		{
			CONSTANT = 0,
			TIMEOUT = 1,
			GRAPH = 2,
			/// <summary>
			/// NORMAL and CONSTANT are both 0. A switch cannot have case labels for both, and
			/// ToString cannot tell them apart.
			/// </summary>
			NORMAL = CONSTANT,
		}

		/// <summary>
		/// No member is 0, so default(GUARDBAND_DATA_KIND) is an unnamed value.
		/// </summary>
		public enum GUARDBAND_DATA_KIND
		{
			GUARDBAND_DATA = 1,
			ALARM_DATA = 2,
		}

		public enum IMPORT_ERR_CODE
		{
			/// <summary>
			/// Being 0, this is also the default value of the enum.
			/// </summary>
			NORMAL_END = 0,
			COMP_VAL_ERR = 1,
			INVALID_COND_ERR = 2,
		}


		/// <summary>
		/// 操作
		/// 0: 新規アラーム検知 1: 復旧 2: 確認 3:削除
		/// </summary>
		private OPERATION_TYPE operationType;

		/// <summary>
		/// プロジェクトID (未設定時は -1)
		/// </summary>
		private int projectId = -1;

		/// <summary>
		/// サーバーID (未設定時は -1)
		/// </summary>
		private int serverId = -1;

		/// <summary>
		/// ドライバID (未設定時は -1)
		/// </summary>
		private int driverId = -1;

		/// <summary>
		/// グループID (未設定時は -1)
		/// </summary>
		private int groupId = -1;

		/// <summary>
		/// underRepair.id
		/// </summary>
		private int alarmDetectId;

		/// <summary>
		/// realtimeAlarm.id
		/// </summary>
		private int alarmConfigId;

		/// <summary>
		/// 各サービスから通知メールの{$A} に出力されるアラームメッセージ
		/// </summary>
		private string message;

		/// <summary>
		/// 検知日時(GMT)
		/// </summary>
		private System.DateTime detectTimeGMT;

		/// <summary>
		/// 検知日時(Local)
		/// </summary>
		private string detectTimeLocalStr;

		/// <summary>
		/// 復旧日時(GMT)
		/// </summary>
		private System.DateTime recoverTimeGMT;

		/// <summary>
		/// 復旧日時(Local)
		/// </summary>
		private string recoverTimeLocalStr;

		/// <summary>
		/// 確認日時(GMT)
		/// </summary>
		private System.DateTime checkTimeGMT;

		/// <summary>
		/// 確認日時(Local)
		/// </summary>
		private string checkTimeLocalStr;

		/// <summary>
		/// 故障時間
		/// </summary>
		private System.TimeSpan repairTimeSpan;

		/// <summary>
		/// 故障時間(sec)
		/// </summary>
		private string repairTimeSpanStr;

		/// <summary>
		/// アラームの種別
		/// </summary>
		private ALARM_KIND alarmKind;

		/// <summary>
		/// historical id
		/// </summary>
		private int historicalId;

		/// <summary>
		/// historical subid
		/// </summary>
		private int historicalSubId;

		/// <summary>
		/// フリーファイル保存先
		/// </summary>
		private string filePath = string.Empty;

		/// <summary>
		/// フリーファイル名
		/// </summary>
		private string fileName = string.Empty;

		/// <summary>
		/// グループ名
		/// </summary>
		private string groupName = string.Empty;

		/// <summary>
		/// 操作.取得
		/// </summary>
		public OPERATION_TYPE OperationType
		{
			// operationType has no initializer, so an unset instance reports ADD (0), not NONE.
			set { operationType = value; }
			get { return this.operationType; }
		}

		/// <summary>
		/// プロジェクトID.取得
		/// </summary>
		public int ProjectId
		{
			// -1 marks unset; the setter accepts any value.
			set { projectId = value; }
			get { return this.projectId; }
		}


		/// <summary>
		/// サーバーID.取得
		/// </summary>
		public int ServerId
		{
			set { serverId = value; }
			get { return this.serverId; }
		}

		/// <summary>
		/// ドライバID.取得
		/// </summary>
		public int DriverId
		{
			set { driverId = value; }
			get { return this.driverId; }
		}

		/// <summary>
		/// グループID.取得
		/// </summary>
		public int GroupId
		{
			set { groupId = value; }
			get { return this.groupId; }
		}

		/// <summary>
		/// アラーム発生明細ID.取得
		/// </summary>
		public int AlarmDetectId
		{
			// Unlike the project, server, driver and group IDs, this has no -1 sentinel and starts
			// at 0.
			set { alarmDetectId = value; }
			get { return this.alarmDetectId; }
		}

		/// <summary>
		/// アラーム設定ID.取得
		/// </summary>
		public int AlarmConfigId
		{
			set { alarmConfigId = value; }
			get { return this.alarmConfigId; }
		}

		/// <summary>
		/// 各サービスから通知メールの{$A} に出力されるアラームメッセージ.取得
		/// </summary>
		public string Message
		{
			set { message = value; }
			get { return this.message; }
		}

		/// <summary>
		/// 検知日時(GMT).取得
		/// </summary>
		public System.DateTime DetectTimeGMT
		{
			// Unset is DateTime.MinValue. The GMT value and the Local string are set separately;
			// nothing here keeps them in step.
			set { detectTimeGMT = value; }
			get { return this.detectTimeGMT; }
		}

		/// <summary>
		/// 検知日時(Local).取得
		/// </summary>
		public string DetectTimeLocalStr
		{
			set { detectTimeLocalStr = value; }
			get { return this.detectTimeLocalStr; }
		}

		/// <summary>
		/// 復旧日時(GMT).取得
		/// </summary>
		public System.DateTime RecoverTimeGMT
		{
			set { recoverTimeGMT = value; }
			get { return this.recoverTimeGMT; }
		}

		/// <summary>
		/// 復旧日時(Local).取得
		/// </summary>
		public string RecoverTimeLocalStr
		{
			set { recoverTimeLocalStr = value; }
			get { return this.recoverTimeLocalStr; }
		}

		/// <summary>
		/// 確認日時(GMT).取得
		/// </summary>
		public System.DateTime CheckTimeGMT
		{
			set { checkTimeGMT = value; }
			get { return this.checkTimeGMT; }
		}

		/// <summary>
		/// 確認日時(Local).取得
		/// </summary>
		public string CheckTimeLocalStr
		{
			set { checkTimeLocalStr = value; }
			get { return this.checkTimeLocalStr; }
		}

		/// <summary>
		/// 故障時間.取得
		/// </summary>
		public System.TimeSpan RepairTimeSpan
		{
			// RepairTimeSpanStr is not derived from this value; both must be set.
			set { repairTimeSpan = value; }
			get { return this.repairTimeSpan; }
		}

		/// <summary>
		/// 故障時間(sec).取得
		/// </summary>
		public string RepairTimeSpanStr
		{
			set { repairTimeSpanStr = value; }
			get { return this.repairTimeSpanStr; }
		}


		/// <summary>
		/// アラームの種別.取得
		/// </summary>
		public ALARM_KIND AlarmKind
		{
			// An unset kind reads as LIGHT (0).
			set { alarmKind = value; }
			get { return this.alarmKind; }
		}

		/// <summary>
		/// historical id.取得
		/// </summary>
		public int HistoricalId
		{
			set { historicalId = value; }
			get { return this.historicalId; }
		}

		/// <summary>
		/// historical subid.取得
		/// </summary>
		public int HistoricalSubId
		{
			set { historicalSubId = value; }
			get { return this.historicalSubId; }
		}

		/// <summary>
		/// フリーファイル保存先.取得
		/// </summary>
		public string FilePath
		{
			// The file and group strings start as Empty, while message and the Local strings start
			// as null.
			set { filePath = value; }
			get { return this.filePath; }
		}

		/// <summary>
		/// フリーファイル名.取得
		/// </summary>
		public string FileName
		{
			set { fileName = value; }
			get { return this.fileName; }
		}
		/// <summary>
		/// グループ名.取得
		/// </summary>
		public string GroupName
		{
			set { groupName = value; }
			get { return this.groupName; }
		}
		/// <summary>
		/// Leaves every field at its initializer or type default.
		/// </summary>
		public AlarmInfo()
		{
		}
	}
}
