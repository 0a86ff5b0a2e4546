/*
 * Holds alarm database settings on top of the shared connection fields in DatabaseConfigBase. It
 * keeps an ordered list of alarm table configs that callers fill with AddDatabaseTableConfig and
 * read back by position.
 */
using System.Collections.Generic;

namespace Talsaro.App.Common
{
	/// <summary>
	/// アラームデータベース設定クラスです。
	/// </summary>
	public class AlarmDatabaseConfig : DatabaseConfigBase
	{

		/// <summary>
		/// データベーステーブル数を設定します。
		/// </summary>
		public int AlarmDatabaseTableCount {
			get {
				// The count comes from the list itself, so it goes up with each
				// AddDatabaseTableConfig call or each direct add to alarmDatabaseTables.
				return alarmDatabaseTables.Count;
			}
			set {
				alarmDatabaseTableCount = value;
			}
		}

		/// <summary>
		/// アラームデータベーステーブル設定クラスを追加します。
		/// </summary>
		/// <param name="table">アラームデータベーステーブル設定クラス</param>
		public void AddDatabaseTableConfig(AlarmDatabaseTableConfig table)
		{
			alarmDatabaseTables.Add(table);
		}

		/// <summary>
		/// インデックスでアラームデータベーステーブル設定クラスを取得します。
		/// </summary>
		/// <param name="index">インデックス</param>
		/// <returns>データベースインデックスに対応するデータベーステーブル設定クラスを返します。</returns>
		public AlarmDatabaseTableConfig GetDatabaseTableConfigByIndex(int index)
		{
			AlarmDatabaseTableConfig ltc = new AlarmDatabaseTableConfig();
			// An index at or past the end yields a fresh empty config instead of an exception, for
			// example index 2 on a list of two. A negative index passes this check, and the list
			// indexer then throws ArgumentOutOfRangeException.
			if (index < alarmDatabaseTables.Count) {
				ltc = alarmDatabaseTables [ index ];
			}
			return ltc;
		}

		public List<AlarmDatabaseTableConfig> alarmDatabaseTables = new List<AlarmDatabaseTableConfig>();

		private int alarmDatabaseTableCount = -1;
	}
}
