namespace Talsaro.App.Common
{
    /// <summary>
    /// データベースアラーム設定情報のテーブル単位保持クラス
    /// </summary>
    public class AlarmDatabaseTableConfig
    {
        /// <summary>
        /// AlarmTable定義情報
        /// </summary>
        public struct ALARM_INFO
        {
            /// <summary>
            /// 有効フラグ
            /// </summary>
            public bool effect;

            /// <summary>
            /// フィールド名
            /// </summary>
            public string fieldName;
        }

        /// <summary>
        /// データベースアラーム設定情報
        /// </summary>
        private AlarmDatabaseConfig parentDatabaseConfig;

        /// <summary>
        /// テーブルID
        /// </summary>
        private int id;

        /// <summary>
        /// 有効フラグ(trueで有効、falseで無効)
        /// </summary>
        private bool isEffective;

        /// <summary>
        /// 更新日数
        /// </summary>
        private int keepDays;

        /// <summary>
        /// テーブル名
        /// </summary>
        private string tableName = string.Empty;

        /// <summary>
        /// アラーム管理テーブル作成SQL
        /// </summary>
        private string createSql = string.Empty;

        /// <summary>
        /// AlarmTable定義・アラームID(逸脱検出アラーム用アラームID)
        /// </summary>
        private ALARM_INFO detectId;

        /// <summary>
        /// AlarmTable定義・アラームID(収集システムアラーム用アラームID)
        /// </summary>
        private ALARM_INFO collectId;

        /// <summary>
        /// AlarmTable定義・アラームID(Group Alarm用アラームID)
        /// </summary>
        private ALARM_INFO groupId;

        /// <summary>
        /// AlarmTable定義・収集システムアラーム名称(フォーマット(単純連結))
        /// </summary>
        private ALARM_INFO collectName;

        /// <summary>
        /// AlarmTable定義・GroupAlarm名称
        /// </summary>
        private ALARM_INFO groupName;

        /// <summary>
        /// AlarmTable定義・アラームレベル
        /// </summary>
        private ALARM_INFO level;

        /// <summary>
        /// AlarmTable定義・検知日時
        /// </summary>
        private ALARM_INFO detectTime;

        /// <summary>
        /// AlarmTable定義・回復時日時
        /// </summary>
        private ALARM_INFO recoverTime;

        /// <summary>
        /// AlarmTable定義・確認日時
        /// </summary>
        private ALARM_INFO confirmTime;

        /// <summary>
        /// AlarmTable定義・アラームメッセージ
        /// </summary>
        private ALARM_INFO message;

        /// <summary>
        /// データベースアラーム設定情報を取得・設定します
        /// </summary>
        public AlarmDatabaseConfig ParentDatabaseConfig
        {
            // Stored as given with no null check. It stays null until a caller assigns the owning
            // database configuration.
            get { return parentDatabaseConfig; }
            set { parentDatabaseConfig = value; }
        }

        /// <summary>
        /// テーブルIDを取得・設定します
        /// </summary>
        public int Id
        {
            // The ID is not checked for uniqueness here.
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// 有効フラグを取得・設定します(trueで有効、falseで無効)
        /// </summary>
        public bool IsEffective
        {
            get { return isEffective; }
            set { isEffective = value; }
        }

        /// <summary>
        /// 更新日数を取得・設定します
        /// </summary>
        public int KeepDays
        {
            // Any int is stored as given, including zero or a negative count. This class enforces
            // no range.
            get { return keepDays; }
            set { keepDays = value; }
        }

        /// <summary>
        /// テーブル名を取得・設定します
        /// </summary>
        public string TableName
        {
            // The setter accepts null over the string.Empty default, so readers cannot count on a
            // non-null table name.
            get { return tableName; }
            set { tableName = value; }
        }

        /// <summary>
        /// AlarmTable定義・アラームID(逸脱検出アラーム用アラームID)を取得・設定します
        /// </summary>
        public ALARM_INFO DetectId
        {
            // ALARM_INFO is a struct, so this and every other ALARM_INFO getter returns a copy.
            // Writing DetectId.effect directly does not compile; change a local copy and assign
            // the whole struct back.
            get { return detectId; }
            set { detectId = value; }
        }

        /// <summary>
        /// AlarmTable定義・アラームID(収集システムアラーム用アラームID)を取得・設定します
        /// </summary>
        public ALARM_INFO CollectId
        {
            get { return collectId; }
            set { collectId = value; }
        }

        /// <summary>
        /// AlarmTable定義・アラームID(Group Alarm用アラームID)を取得・設定します
        /// </summary>
        public ALARM_INFO GroupId
        {
            get { return groupId; }
            set { groupId = value; }
        }

        /// <summary>
        /// AlarmTable定義・収集システムアラーム名称(フォーマット(単純連結))を取得・設定します
        /// </summary>
        public ALARM_INFO CollectName
        {
            get { return collectName; }
            set { collectName = value; }
        }

        /// <summary>
        /// AlarmTable定義・GroupAlarm名称を取得・設定します
        /// </summary>
        public ALARM_INFO GroupName
        {
            get { return groupName; }
            set { groupName = value; }
        }

        /// <summary>
        /// AlarmTable定義・アラームレベルを取得・設定します
        /// </summary>
        public ALARM_INFO Level
        {
            get { return level; }
            set { level = value; }
        }

        /// <summary>
        /// AlarmTable定義・検知日時を取得・設定します
        /// </summary>
        public ALARM_INFO DetectTime
        {
            get { return detectTime; }
            set { detectTime = value; }
        }

        /// <summary>
        /// AlarmTable定義・回復時日時を取得・設定します
        /// </summary>
        public ALARM_INFO RecoverTime
        {
            get { return recoverTime; }
            set { recoverTime = value; }
        }

        /// <summary>
        /// AlarmTable定義・確認日時を取得・設定します
        /// </summary>
        public ALARM_INFO ConfirmTime
        {
            get { return confirmTime; }
            set { confirmTime = value; }
        }

        /// <summary>
        /// AlarmTable定義・アラームメッセージを取得・設定します
        /// </summary>
        public ALARM_INFO Message
        {
            // An ALARM_INFO that was never assigned holds its default: effect is false and
            // fieldName is null, not string.Empty.
            get { return message; }
            set { message = value; }
        }

        /// <summary>
        /// アラーム管理テーブル作成SQLを取得・設定します
        /// </summary>
        public string CreateSql
        {
            // As with TableName, null can be stored over the string.Empty default.
            get { return createSql; }
            set { createSql = value; }
        }
    }
}
