/*
 * Formats DateTime values as display and file-name strings, parses them back, and converts between
 * local time, GMT and seconds since 1970. Two sentinels mean "no date": the default DateTime (year
 * 1) and the value one year after it. Formatters print dash placeholders for them and the
 * conversions pass them through unchanged, while the parsers return the later sentinel on empty or
 * bad input. CorrectedTimeCloseToCycleTime rounds milliseconds to a cycle and then uses
 * MakeGmtTimeString and CheckDateStringFormat to decide whether to carry into larger fields.
 */
using System;

namespace Talsaro.App.Common
{
	/// <summary>
	///◆時刻取得クラス。
	/// </summary>
	public class DateUtil
	{
		public const string DateTimeEmptyString = "----/--/-- --:--:--.---";
		public const string DateTimeEmptyStringForFilename = "--------_------.---";
		/// <summary>
		/// This is a composite format string, meant to be passed to String.Format rather than
		/// DateTime.ToString.
		/// </summary>
		public const string DATETIME_FORMAT_FOR_SAVEFILE = "{0:yyyy.MM.dd HHmmss}";
		private DateUtil() { }

		private enum REVISE_TIME
		{
			MSEC,
			SEC,
			MIN,
			HOUR,
			DATE,
			MONTH,
			MAX
		}

		/// <summary>
		/// ◆時刻文字列作成処理。
		/// </summary>
		/// <param name="dt">時刻データ。</param>
		/// <returns>日付文字列「yyyy/mm/dd hh:mi:ss.xxx」。</returns>
		public static string MakeTimeString(DateTime dt)
		{
			// new DateTime() is 0001/01/01 00:00:00, and max is exactly one year later rather than
			// DateTime.MaxValue. Both print the dash placeholder.
			DateTime std = new DateTime();
			DateTime max = std.AddYears(1);

			if (std == dt || max == dt)
			{
				return DateTimeEmptyString;
			}

			// In custom formats, '/' and ':' are replaced by the current culture's date and time
			// separators, so the output text depends on that culture.
			string timeString =
				string.Format("{0:yyyy/MM/dd}", dt) +
				string.Format(" {0:HH:mm:ss}", dt) +
				string.Format(".{0:000}", dt.Millisecond);
			return timeString;
		}

		/// <summary>
		/// ◆時刻文字列作成処理(ローカルタイム)。
		/// </summary>
		/// <param name="dt">時刻データ。</param>
		/// <returns>日付文字列「yyyy/mm/dd hh:mi:ss.xxx」。</returns>
		public static string MakeLocalTimeString(DateTime dt)
		{
			DateTime std = new DateTime();
			DateTime max = std.AddYears(1);

			if (std == dt || max == dt)
			{
				return DateTimeEmptyString;
			}

			// ToLocalTime treats a value of Unspecified kind as UTC and returns a Local-kind value
			// unchanged.
			DateTime ltTime = dt.ToLocalTime();
			string timeString =
				string.Format("{0:yyyy/MM/dd}", ltTime) +
				string.Format(" {0:HH:mm:ss}", ltTime) +
				string.Format(".{0:000}", ltTime.Millisecond);
			return timeString;
		}

		/// <summary>
		/// ◆時刻文字列作成処理
		/// ローカルタイム。変換あり。
		/// 帳票ジェネレータで日付を入力に指定された値がGMTのため
		/// ローカルタイムの文字列に変換する必要がある。
		/// </summary>
		/// <param name="dt">時刻データ</param>
		/// <returns>日付文字列「yyyy/mm/dd hh:mi:ss.ff」</returns>
		public static string MakeLocalTimeInCommonFormat(DateTime dt)
		{
			// There is no sentinel check here, so a default DateTime is converted and printed as a
			// real time.
			return dt.ToLocalTime().ToString("yyyy/MM/dd HH:mm:ss.fff");
		}

		/// <summary>
		/// ◆時刻文字列作成処理。
		/// </summary>
		/// <param name="dt">時刻データ。</param>
		/// <returns>日付文字列「hh:mi:ss.xxx」。</returns>
		public static string MakeTimeSpanString(TimeSpan ts)
		{
			// MinValue minus MinValue is TimeSpan.Zero, so a zero span prints the placeholder.
			if (ts == TimeSpan.MinValue - TimeSpan.MinValue)
			{
				return "--:--:--.---";
			}
			// Hours come from TotalHours truncated, so a span of 26 h 5 m prints "26:05:00.000"
			// instead of wrapping at 24.
			string timeString = string.Format("{0:00}:{1:00}:{2:00}.{3:000}", (long)ts.TotalHours, ts.Minutes, ts.Seconds, ts.Milliseconds);
			return timeString;
		}

		/// <summary>
		/// ◆時刻文字列作成処理(グリニッジ標準時)。
		/// </summary>
		/// <returns>日付文字列「yyyy/mm/dd hh:mi:ss.xxx」。</returns>
		public static String MakeGmtTimeString(DateTime dt)
		{
			DateTime std = new DateTime();
			DateTime max = std.AddYears(1);

			if (std == dt || max == dt)
			{
				return DateTimeEmptyString;
			}

			// ToUniversalTime treats a value of Unspecified kind as local time and returns a
			// Utc-kind value unchanged.
			DateTime gmtTime = ConvertToGmtDateTime(dt);
			string gmtTimeString =
				String.Format("{0:yyyy/MM/dd}", gmtTime) +
				String.Format(" {0:HH:mm:ss}", gmtTime) +
				String.Format(".{0:000}", gmtTime.Millisecond);
			return gmtTimeString;
		}

		/// <summary>
		/// ◆ファイル名用時刻文字列作成処理。
		/// </summary>
		/// <param name="dt">時刻データ。</param>
		/// <returns>日付文字列「yyyymmdd_hhmiss.xxx」。</returns>
		public static string MakeTimeStringForFilename(DateTime dt)
		{
			DateTime std = new DateTime();
			DateTime max = std.AddYears(1);

			if (std == dt || max == dt)
			{
				return DateTimeEmptyStringForFilename;
			}

			string timeString =
				String.Format("{0:yyyyMMdd_}", dt) +
				String.Format("{0:HHmmss}", dt) +
				String.Format(".{0:000}", dt.Millisecond);
			return timeString;
		}

		/// <summary>
		/// ◆ファイル名用時刻文字列作成処理。
		/// </summary>
		/// <returns>現在時刻の日付文字列「yyyy.mm.dd hhmiss」。</returns>
		public static string MakeTimeStringForSaveFilename()
		{
			// This uses the local current time, not GMT.
			DateTime dt = DateTime.Now;
			return String.Format(DATETIME_FORMAT_FOR_SAVEFILE, dt);
		}

		/// <summary>
		/// ◆日付型変換処理。
		/// </summary>
		/// <param name="strDate">日付文字列「yyyy/mm/dd hh:mi:ss.xxx」。</param>
		/// <returns>日付データ。</returns>
		public static DateTime ConvertStrToDateTime(string strDate)
		{
			DateTime rtnDateTime;

			// Null or empty input yields the later sentinel, 0002/01/01.
			if (strDate == null || strDate.Equals(""))
			{
				return new DateTime().AddYears(1);
			}

			// The text is split on '/', ' ', ':' and '.'. Extra parts beyond seven are ignored,
			// and a millisecond part of "5" means 5 ms, not 500.
			string[] tmpArr = strDate.Split("/ : . ".ToCharArray());

			try
			{
				rtnDateTime = new DateTime(Convert.ToInt32(tmpArr[0]),		// 年
					Convert.ToInt32(tmpArr[1]),							// 月
					Convert.ToInt32(tmpArr[2]),							// 日
					Convert.ToInt32(tmpArr[3]),							// 時
					Convert.ToInt32(tmpArr[4]),							// 分
					Convert.ToInt32(tmpArr[5]),							// 秒
					Convert.ToInt32(tmpArr[6]));						// ミリ秒
			}
			catch (Exception ex)
			{
				// Fewer than seven parts, non-numeric parts or out-of-range fields all end here
				// with the later sentinel. A successful result has Unspecified kind.
				rtnDateTime = new DateTime().AddYears(1);	// 取得できなかった場合には日付最低値
			}

			return rtnDateTime;
		}

		/// <summary>
		/// ◆日付型変換処理(ローカルタイム)。
		/// </summary>
		/// <param name="strDate">日付文字列「yyyy/mm/dd hh:mi:ss.xxx」。</param>
		/// <returns>ローカルタイムの日付データ。</returns>
		public static DateTime ConvertStrToLocalDateTime(string strDate)
		{
			DateTime retDate;
			DateTime localTime;

			if (strDate == null || strDate.Equals(""))
			{
				return new DateTime().AddYears(1);
			}
			retDate = ConvertStrToDateTime(strDate);
			// The parse-failure sentinel is returned before ToLocalTime so it is not shifted by
			// the time-zone offset.
			if (retDate == new DateTime().AddYears(1))
			{
				return retDate;
			}
			localTime = retDate.ToLocalTime();
			return localTime;
		}

		/// <summary>
		/// ◆日付型変換処理(グリニッジ標準時)。
		/// </summary>
		/// <param name="strDate">日付文字列「yyyy/mm/dd hh:mi:ss.xxx」。</param>
		/// <returns>グリニッジ標準時の日付データ。</returns>
		public static DateTime ConvertStrToGmtDateTime(string strDate)
		{
			DateTime retDate;
			DateTime gmtTime;

			if (strDate == null || strDate.Equals(""))
			{
				return new DateTime().AddYears(1);
			}
			retDate = ConvertStrToDateTime(strDate);
			// The parse-failure sentinel is returned here without conversion, matching
			// ConvertStrToLocalDateTime.
			if (retDate == new DateTime().AddYears(1))
			{
				return retDate;
			}

			gmtTime = retDate.ToUniversalTime();
			return gmtTime;
		}

		/// <summary>
		/// グリニッジ標準時をローカル時刻に変換します。
		/// </summary>
		/// <param name="gmtTime">グリニッジ標準時。</param>
		/// <returns>ローカル時刻。</returns>
		///<exception cref="ArgumentOutOfRangeException">
		///           convertedValueがDateTime.MinValueより小さいかDateTime.MaxValueより大きい。</exception>
		public static DateTime ConvertToLocalDateTime(DateTime gmtTime)
		{
			DateTime std = new DateTime();
			DateTime max = std.AddYears(1);

			// Both sentinels pass through unshifted, so callers can still recognise them after
			// conversion.
			if (std == gmtTime || max == gmtTime)
			{
				return gmtTime;
			}

			DateTime localTime = gmtTime.ToLocalTime();
			return localTime;
		}

		/// <summary>
		/// ローカル時刻をグリニッジ標準時に変換します。
		/// </summary>
		/// <param name="gmtTime">ローカル時刻。</param>
		/// <returns>グリニッジ標準時。</returns>
		public static DateTime ConvertToGmtDateTime(DateTime localTime)
		{
			DateTime std = new DateTime();
			DateTime max = std.AddYears(1);

			if (std == localTime || max == localTime)
			{
				return localTime;
			}

			DateTime gmtTime = localTime.ToUniversalTime();
			return gmtTime;
		}

		/// <summary>
		/// 指定された日付データかどうかチェックする。
		/// </summary>
		/// <param name="dateStr">yyyy/MM/dd HH:mm:ss.fff形式の日付データ。</param>
		/// <returns>指定された日付データならばTrue。</returns>
		public static bool CheckDateStringFormat(string dateStr)
		{
			// A null dateStr throws here, outside the try block.
			string[] tmpArr = dateStr.Split("/ : . ".ToCharArray());
			// Unlike ConvertStrToDateTime, exactly seven parts are required. A doubled separator
			// creates an empty part, which makes Convert.ToInt32 throw and the method return
			// false.
			if (tmpArr.GetLength(0) != 7) return false;

			try
			{
				DateTime dateTime = new DateTime(Convert.ToInt32(tmpArr[0]),	// 年
								Convert.ToInt32(tmpArr[1]),					// 月
								Convert.ToInt32(tmpArr[2]),					// 日
								Convert.ToInt32(tmpArr[3]),					// 時
								Convert.ToInt32(tmpArr[4]),					// 分
								Convert.ToInt32(tmpArr[5]),					// 秒
								Convert.ToInt32(tmpArr[6]));				// ミリ秒
			}
			catch
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// 日時型変換時刻。
		/// </summary>
		/// <param name="timeGMT">時刻</param>
		/// <returns>日時を変換した時刻。</returns>
		public static uint ConvertDateTimeToTime_T(DateTime timeGMT)
		{
			DateTime basicDate = new DateTime(1970, 1, 1);
			// Seconds are floored before Math.Abs is applied, so a time 10 s before 1970 gives 10,
			// the same result as 10 s after. A result larger than uint.MaxValue makes
			// Convert.ToUInt32 throw OverflowException.
			double time = Math.Floor((timeGMT - basicDate).TotalSeconds);
			uint timeT = Convert.ToUInt32(Math.Abs(time));
			return timeT;
		}

		/// <summary>
		/// Time_tを日時型に変換する。
		/// </summary>
		/// <param name="time_t">1970-01-01 0:0:0からの通算秒数</param>
		/// <returns>日時</returns>
		public static DateTime ConvertTime_TToDateTime(uint time_t)
		{
			DateTime basicDate = new DateTime(1970, 1, 1);
			// The result has Unspecified kind and covers up to uint.MaxValue seconds, roughly 136
			// years after 1970.
			basicDate = basicDate.AddSeconds(time_t);
			return basicDate;
		}

		/// <summary>
		/// ◆自動歯抜けに修正を行った日付を計算して返します。
		//		 ・補正方法
		//		 タイムスタンプの補正考慮時に1024ms等のミリセカンドが
		//		 使われていない場合があり、幅をもたせるより
		//		 1秒前後は1秒、秒とそれ以外は秒、分はそれ以外は分、
		//		 時はそれ以外は時、日はそれ以外は日のように自動的に補正が行われる。
		//		 このため1024ms等が使われていない場合は1000msに補正される
		///		 改修時以前に入力したタイムスタンプを再補正させる為に行う。
		/// </summary>
		/// <param name="correctedDate">補正前の日付。</param>
		/// <param name="cycle">1サイクル(ms)。</param>
		/// <returns>補正後の日付。</returns>
		public static DateTime CorrectedTimeCloseToCycleTime(DateTime correctedDate, int cycle)
		{
			//修正日時の各セグメント値（初回は入力された日付値）
			int correctedYear = correctedDate.Year;
			int correctedMonth = correctedDate.Month;
			int correctedDay = correctedDate.Day;
			int correctedHour = correctedDate.Hour;
			int correctedMinute = correctedDate.Minute;
			int correctedSecond = correctedDate.Second;
			int correctedMsec = correctedDate.Millisecond;

			//修正日時作成
			DateTime alterDate = new DateTime(correctedYear, correctedMonth, correctedDay);
			TimeSpan alterSpan = new TimeSpan(0, correctedHour, correctedMinute, correctedSecond, correctedMsec);

			//各サイクルと誤差を考慮して修正を行います。
			int remainingMs = correctedMsec % cycle;
			// halfCycle uses integer division. With cycle 5 it is 2, so a remainder of 2 already
			// rounds up.
			int halfCycle = cycle / 2;
			if (remainingMs < halfCycle)
			{//1の位で切捨て
				correctedMsec -= remainingMs;
			}
			else
			{//1の位で切り上げ
				correctedMsec = (correctedMsec - remainingMs) + cycle;
			}

			//秒以降の設定が不正な場合
			const int TIME_MAX = 6;
			// Each pass rebuilds the date from the current fields, formats it as GMT and stops
			// once CheckDateStringFormat accepts the text. Otherwise the switch resets the current
			// field and increments the next larger one, stepping through milliseconds, seconds,
			// minutes, hours, days and months. After six passes the last built date is returned
			// whether or not it was accepted.
			for (int index = 0; index < TIME_MAX; index++)
			{
				//修正日付の作成
				alterDate = new DateTime(correctedYear, correctedMonth, correctedDay);
				alterSpan = new TimeSpan(0, correctedHour, correctedMinute, correctedSecond, correctedMsec);
				alterDate = alterDate + alterSpan;
				string alterTimeTag = DateUtil.MakeGmtTimeString(alterDate);
				if (DateUtil.CheckDateStringFormat(alterTimeTag))
				{
					break;  //ループ終了
				}
				//補正日付の再計算
				switch (index)
				{
					//ミリ秒系がだめ
					case (int)REVISE_TIME.MSEC:
						correctedMsec = 0;	//ミリ秒系0
						correctedSecond++;	//秒インクリ計算
						continue;
					//秒以降の設定がだめ
					case (int)REVISE_TIME.SEC:
						correctedSecond = 0;
						correctedMinute++;
						continue;
					//分以降の設定がだめ
					case (int)REVISE_TIME.MIN:
						correctedMinute = 0;
						correctedHour++;
						continue;
					//時以降の設定がだめ
					case (int)REVISE_TIME.HOUR:
						correctedHour = 0;
						correctedDay++;
						continue;
					//日以降の設定がだめ
					case (int)REVISE_TIME.DATE:
						correctedDay = 1;
						correctedMonth++;
						continue;
					//月以降の設定がだめ
					case (int)REVISE_TIME.MONTH:
						//セグメントが一巡したら年単位もだめなので月を1に初期化して
						//年インクリメント計算
						correctedMonth = 1;
						correctedYear++;
						continue;
				}//ここまで
			}//ここまで。

			return alterDate;
		}
	}//ここまで。
}
