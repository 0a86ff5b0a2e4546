/*
 * Describes a database connection through DatabaseConfigBase, which holds the host, name, user,
 * password, product and auth fields. DatabaseConfig adds an ordered list of DatabaseTableConfig
 * entries, found by position or by table Id. Each DatabaseTableConfig adds column mappings:
 * COLLECT_INFO structs for the fixed fields, and an ordered list of SIGNAL_INFO structs found by
 * position. The parent links are plain references that callers assign; nothing in this file sets
 * them.
 */
using System.Collections.Generic;

using COLLECT_INFO = Talsaro.App.Common.DatabaseTableConfig.COLLECT_INFO;
using SIGNAL_INFO = Talsaro.App.Common.DatabaseTableConfig.SIGNAL_INFO;

namespace Talsaro.App.Common
{
	/// <summary>
	/// データベース設定クラスです。
	/// </summary>
	public class DatabaseConfig : DatabaseConfigBase
	{
		/// <summary>
		/// データベースインデックスを取得または設定します。
		/// </summary>
		public int Index {
			get {
				return index;
			}
			set {
				index = value;
			}
		}

		/// <summary>
		/// データベーステーブル数を設定します。
		/// </summary>
		public int DatabaseTableCount {
			get {
				// The value is taken from the list, so it always matches the number of tables
				// actually added.
				return databaseTables.Count;
			}
			set {
				databaseTableCount = value;
			}
		}

		/// <summary>
		/// データベーステーブル設定クラスを追加します。
		/// </summary>
		/// <param name="table">データベーステーブル設定クラス</param>
		public void AddDatabaseTableConfig(DatabaseTableConfig table)
		{
			databaseTables.Add(table);
		}

		/// <summary>
		/// インデックスでデータベーステーブル設定クラスを取得します。
		/// </summary>
		/// <param name="index">インデックス</param>
		/// <returns>データベースインデックスに対応するデータベーステーブル設定クラスを返します。</returns>
		public DatabaseTableConfig GetDatabaseTableConfigByIndex(int index)
		{
			DatabaseTableConfig ltc = new DatabaseTableConfig();
			// Out-of-range positions give a new, empty DatabaseTableConfig rather than null, so
			// callers cannot tell a miss from a blank table. A negative index passes this check
			// and throws in the list indexer.
			if (index < databaseTables.Count) {
				ltc = databaseTables [ index ];
			}
			return ltc;
		}

		/// <summary>
		/// IDでデータベーステーブル設定クラスを取得します。
		/// </summary>
		/// <param name="id">テーブルID</param>
		/// <returns>テーブルIDに対応するデータベーステーブル設定クラスを返します。</returns>
		public DatabaseTableConfig GetDatabaseTableConfigById(int id)
		{
			// Linear scan in list order: with duplicate Ids the first table wins. Unlike
			// GetDatabaseTableConfigByIndex, a miss here returns null, so callers must check for
			// it.
			for(int i = 0;i < databaseTables.Count;i++){
				if(id == databaseTables[i].Id){
					return databaseTables[i];
				}
			}
			return null;
		}

		public List<DatabaseTableConfig> databaseTables = new List<DatabaseTableConfig>();

		private int index;
		private int databaseTableCount = -1;
	}

	/// <summary>
	/// Connection fields shared by DatabaseConfig and AlarmDatabaseConfig. The string fields start
	/// as string.Empty, so they read as non-null until a caller assigns something else.
	/// </summary>
	public class DatabaseConfigBase
	{
		/// <summary>
		/// 親ドライバ設定クラスを取得します。
		/// </summary>
		public DriverConfig ParentDriverConfig {
			get {
				return parentDriver;
			}
			set {
				parentDriver = value;
			}
		}

		/// <summary>
		/// 製品IDを取得または設定します。
		/// </summary>
		public int Product {
			get {
				return product;
			}
			set {
				product = value;
			}
		}

		/// <summary>
		/// ホストを取得または設定します。
		/// </summary>
		public string Host {
			get {
				return host;
			}
			set {
				host = value;
			}
		}

		/// <summary>
		/// データベース名を取得または設定します。
		/// </summary>
		public string Name {
			get {
				return name;
			}
			set {
				name = value;
			}
		}

		/// <summary>
		/// ユーザを取得または設定します。
		/// </summary>
		public string User {
			get {
				return user;
			}
			set {
				user = value;
			}
		}

		/// <summary>
		/// パスワードを取得または設定します。
		/// </summary>
		public string Password {
			get {
				return password;
			}
			set {
				password = value;
			}
		}

		/// <summary>
		/// 認証データベースを取得または設定します。
		/// </summary>
		public int Auth {
			get {
				return auth;
			}
			set {
				auth = value;
			}
		}

		private DriverConfig parentDriver;
		private int product;
		private string host = string.Empty;
		private string name = string.Empty;
		private string user = string.Empty;
		private string password = string.Empty;
		private int auth;
	}

	/// <summary>
	/// データベーステーブル設定クラスです。
	/// </summary>

	public class DatabaseTableConfig
	{
		/// <summary>
		/// 親データベースデータベース設定を取得または設定します。
		/// </summary>
		public DatabaseConfig ParentDatabaseConfig {
			get {
				return parentDatabaseConfig;
			}
			set {
				parentDatabaseConfig = value;
			}
		}

		/// <summary>
		/// テーブルIDを取得または設定します。
		/// </summary>
		public int Id {
			get {
				return id;
			}
			set {
				id = value;
			}
		}

		/// <summary>
		/// 有効無効を取得または設定します。
		/// </summary>
		public bool IsEffective {
			get {
				return isEffective;
			}
			set {
				isEffective = value;
			}
		}

		/// <summary>
		/// テーブル説明を取得または設定します。
		/// </summary>
		public string Name {
			get {
				return name;
			}
			set {
				name = value;
			}
		}

		/// <summary>
		/// 保存先テーブルを取得または設定します。
		/// </summary>
		public int SaveMethod {
			get {
				return saveMethod;
			}
			set {
				saveMethod = value;
			}
		}

		/// <summary>
		/// データ保持期間を取得または設定します。
		/// </summary>
		public int KeepDays {
			get {
				return keepDays;
			}
			set {
				keepDays = value;
			}
		}

		/// <summary>
		/// 間引き間隔を取得または設定します。
		/// </summary>
		public int ThinningInterval {
			get {
				return thinningInterval;
			}
			set {
				thinningInterval = value;
			}
		}

		/// <summary>
		/// グループIDを取得または設定します。
		/// </summary>
		public int GroupId {
			get {
				return groupId;
			}
			set {
				groupId = value;
			}
		}

		/// <summary>
		/// テーブル名を取得または設定します。
		/// </summary>
		public string TableName {
			get {
				return tableName;
			}
			set {
				tableName = value;
			}
		}

		/// <summary>
		/// 収集時間情報を取得または設定します。
		/// </summary>
		public COLLECT_INFO CollectTime {
			get {
				return collectTime;
			}
			set {
				collectTime = value;
			}
		}

		/// <summary>
		/// シーケンス番号情報を取得または設定します。
		/// </summary>
		public COLLECT_INFO SequenceNo {
			get {
				return sequenceNo;
			}
			set {
				sequenceNo = value;
			}
		}

		/// <summary>
		/// エラー情報を取得または設定します。
		/// </summary>
		public COLLECT_INFO ErrorCode {
			get {
				return errorCode;
			}
			set {
				errorCode = value;
			}
		}

		/// <summary>
		/// ロット番号情報を取得または設定します。
		/// </summary>
		public COLLECT_INFO LotNo {
			get {
				return lotNo;
			}
			set {
				lotNo = value;
			}
		}

		/// <summary>
		/// ロット種情報を取得または設定します。
		/// </summary>
		public COLLECT_INFO LotType {
			get {
				return lotType;
			}
			set {
				lotType = value;
			}
		}

		/// <summary>
		/// 信号情報数を取得または設定します。
		/// </summary>
		public int SignalInfoCount {
			get {
				// Counted from signalInfos, so entries added directly to the public list are
				// included too.
				return signalInfos.Count;
			}
			set {
				signalInfoCount = value;
			}
		}

		/// <summary>
		/// 信号情報を追加します。
		/// </summary>
		/// <param name="signalInfo">信号情報</param>
		public void AddSignalInfo(SIGNAL_INFO signalInfo)
		{
			signalInfos.Add(signalInfo);
		}

		/// <summary>
		/// 指定インデックスの信号情報を取得します。
		/// </summary>
		/// <returns>指定インデックスの信号情報を返します。</returns>
		/// <param name="index">インデックス</param>
		public SIGNAL_INFO GetSignalInfoByIndex(int index)
		{
			// SIGNAL_INFO is a struct, so the caller gets a copy, and changing its fields does not
			// change the stored entry. To update an entry, write it back into signalInfos by
			// index.
			SIGNAL_INFO si;
			si = new SIGNAL_INFO();
			// On a miss the default struct is returned: signalId 0, effect false, fieldName null.
			// For example, index 3 on a list of two entries gives that default, and a signalId of
			// 0 cannot be told apart from a real 0. A negative index throws in the list indexer.
			if(index < signalInfos.Count){
				si = signalInfos[index];
			}
			return si;
		}

		/// <summary>
		/// 作成SQL文を取得するまたは設定します。
		/// </summary>
		/// <returns>作成SQL文を返します。</returns>
		public string CreateSql {
			get {
				return createSql;
			}
			set {
				createSql = value;
			}
		}

		/// <summary>
		/// Because this is a struct read through properties such as CollectTime, code like
		/// CollectTime.effect = true does not compile. Read the value, change the copy, then assign
		/// it back through the property. Until then every field is false or null.
		/// </summary>
		public struct COLLECT_INFO
		{
			/// <summary>
			/// 有効 / 無効
			/// </summary>
			public bool effect;
			/// <summary>
			/// データベース側のフィールド名
			/// </summary>
			public string fieldName;
		}

		/// <summary>
		/// A value type like COLLECT_INFO, so entries in signalInfos are copied in and out rather
		/// than shared.
		/// </summary>
		public struct SIGNAL_INFO
		{
			/// <summary>
			/// 信号ID
			/// </summary>
			public int signalId;
			/// <summary>
			/// 有効 / 無効
			/// </summary>
			public bool effect;
			/// <summary>
			/// データベース側のフィールド名
			/// </summary>
			public string fieldName;
		}

		private DatabaseConfig parentDatabaseConfig;
		private int id;
		private bool isEffective;
		private string name = string.Empty;
		/// <summary>
		/// A new table starts with the Define.DB_SAVE_METHOD_CONST save method unless the caller
		/// changes it.
		/// </summary>
		private int saveMethod = Define.DB_SAVE_METHOD_CONST;
		private int keepDays;
		private int thinningInterval;
		private int groupId;
		private string tableName = string.Empty;
		private COLLECT_INFO collectTime;
		private COLLECT_INFO sequenceNo;
		private COLLECT_INFO errorCode;
		private COLLECT_INFO lotNo;
		private COLLECT_INFO lotType;
		/// <summary>
		/// Public, so callers can add or remove mappings directly; SignalInfoCount and
		/// GetSignalInfoByIndex read this same list.
		/// </summary>
		public List<SIGNAL_INFO> signalInfos = new List<SIGNAL_INFO>();
		private int signalInfoCount = -1;
		private string createSql = string.Empty;
	}
}
