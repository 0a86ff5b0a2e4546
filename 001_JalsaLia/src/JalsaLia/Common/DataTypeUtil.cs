/*
 * Classifies the application's data-type codes and checks numeric input against them, with all
 * methods static and no shared state. IsNumericDataType first filters through IsAvailableDataType
 * and then excludes bit, string and binary types. GetRangeValue supplies per-type bounds of the
 * kind IsRangeCheck compares against, and IsRangeCheck decodes BCD values before comparing. The
 * float and double overloads of IsAvailableValue run three checks in turn (NaN, positive infinity,
 * negative infinity), and any hit rejects the value. Text input is handled by IsNumberCheck,
 * IsIntegerNumberCheck, TryParseNumberPercent or a regular-expression match, and
 * ConvertStringToDataType maps a type name back to the enum.
 */
using System;
using System.Text.RegularExpressions;

namespace Talsaro.App.Common
{
	/// <summary>
	///◆共通処理(データ型音判定）。
	/// </summary>
	public class DataTypeUtil
	{
		//-----------------------------------------
		// 範囲チェック結果。
		public enum RangeCheckResult
		{
			INVALID = -1,       // 不正値。
			IN_RANGE = 0,       // 範囲内。
			UNDER_MIN = 1,      // 範囲下限値以下。
			OVER_MAX = 2,       // 範囲上限値以上。
			SCALE_OVER = 3,     // 範囲上限スケール値以上。
		}

		/// <summary>
		/// ◆指定したデータ型が数値かどうかを判定する。
		/// </summary>
		/// <param name="dataType">指定するデータ型。</param>
		/// <returns>true:数値。/ false:数値でない。</returns>
		public static bool IsNumericDataType(Define.DATA_TYPE dataType)
		{
			// Unavailable codes such as NA or ALARM are rejected here, so they never reach the
			// default branch below that would count them as numeric.
			if (!DataTypeUtil.IsAvailableDataType(dataType))
			{
				return false;
			}

			switch (dataType)
			{
				case Define.DATA_TYPE.BIT:
				case Define.DATA_TYPE.STRING:
				case Define.DATA_TYPE.BINARY:
					return false;

				default:
					// Every remaining type other than BIT, STRING and BINARY counts as numeric,
					// including BCD16 and BCD32.
					return true;
			}
		}

		/// <summary>
		/// ◆指定したデータ型が考慮するタグデータか判定する。
		/// </summary>
		/// <param name="dataType">指定するデータ型。</param>
		/// <returns>true:データ型が考慮するタグデータ。/ false:データ型が考慮しないタグデータ。</returns>
		public static bool IsAvailableDataType(Define.DATA_TYPE dataType)
		{
			bool val = true;
			// Seven codes are excluded here, and any code not listed counts as available.
			if ((dataType == Define.DATA_TYPE.NA) ||
				(dataType == Define.DATA_TYPE.USER) ||
				(dataType == Define.DATA_TYPE.OTHER) ||
				(dataType == Define.DATA_TYPE.ENUM) ||
				(dataType == Define.DATA_TYPE.DIGITALEVENT) ||
				(dataType == Define.DATA_TYPE.ALARM) ||
				(dataType == Define.DATA_TYPE.INTERLOCK))
			{
				val = false;
			}
			return val;
		}

		/// <summary>
		/// ◆有効な値であるか判定する。
		/// </summary>
		/// <param name="value">判定する値。</param>
		/// <returns>true:有効な値。/ false:無効な値。</returns>
		public static bool IsAvailableValue(float value)
		{
			// The float is boxed and tagged FLOAT so the checks below unbox it as float. Pairing a
			// value with a different tag would make the unboxing cast throw InvalidCastException.
			return IsAvailableValue(Define.DATA_TYPE.FLOAT, value);
		}

		/// <summary>
		/// ◆有効な値であるか判定する。
		/// </summary>
		/// <param name="value">判定する値。</param>
		/// <returns>true:有効な値。/ false:無効な値。</returns>
		public static bool IsAvailableValue(double value)
		{
			return IsAvailableValue(Define.DATA_TYPE.DOUBLE, value);
		}

		/// <summary>
		/// ◆有効な値であるか判定する。
		/// </summary>
		/// <param name="type">データ型。</param>
		/// <param name="value">判定する値。</param>
		/// <returns>true:有効な値。/ false:無効な値。</returns>
		private static bool IsAvailableValue(Define.DATA_TYPE type, object value)
		{
			// The checks run in the order NaN, positive infinity, negative infinity, and any
			// single hit makes the value unusable.
			if (CheckInvalidValue(type, value))
			{
				return false;
			}
			if (CheckMaxInfinityValue(type, value))
			{
				return false;
			}
			if (CheckMinInfinityValue(type, value))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// ◆無効な値であるかチェックする。
		/// </summary>
		/// <param name="value">判定する値。</param>
		/// <returns>true:無効な値/false:有効な値。</returns>
		public static bool CheckInvalidValue(Define.DATA_TYPE type, object value)
		{
			// For types other than FLOAT and DOUBLE the value is not inspected and false is
			// returned, so only floating-point types can be judged invalid. For those two types
			// the boxed value must be exactly float or double, or the cast throws.
			bool val = false;
			switch (type)
			{
				case Define.DATA_TYPE.FLOAT:
					float fValue = (float)value;
					return float.IsNaN(fValue);

				case Define.DATA_TYPE.DOUBLE:
					double dValue = (double)value;
					return double.IsNaN(dValue);
			}

			return val;
		}

		/// <summary>
		/// ◆上限値になっているかチェックする。
		/// </summary>
		/// <param name="value">判定する値。</param>
		/// <returns>true:上限値/false:上限値でない。</returns>
		public static bool CheckMaxInfinityValue(Define.DATA_TYPE type, object value)
		{
			// Same dispatch as CheckInvalidValue, but the test is for positive infinity; finite
			// values such as float.MaxValue return false.
			bool val = false;
			switch (type)
			{
				case Define.DATA_TYPE.FLOAT:
					float fValue = (float)value;
					return float.IsPositiveInfinity(fValue);

				case Define.DATA_TYPE.DOUBLE:
					double dValue = (double)value;
					return double.IsPositiveInfinity(dValue);
			}
			return val;
		}

		/// <summary>
		/// ◆下限値になっているかチェックする。
		/// </summary>
		/// <param name="value">判定する値。</param>
		/// <returns>true:下限値/false:下限値でない。</returns>
		public static bool CheckMinInfinityValue(Define.DATA_TYPE type, object value)
		{
			// Same dispatch again, testing for negative infinity; other types always yield false.
			bool val = false;
			switch (type)
			{
				case Define.DATA_TYPE.FLOAT:
					float fValue = (float)value;
					return float.IsNegativeInfinity(fValue);

				case Define.DATA_TYPE.DOUBLE:
					double dValue = (double)value;
					return double.IsNegativeInfinity(dValue);
			}
			return val;
		}

		/// <summary>
		/// 指数表記→​各型の上限下限値取得関数。
		/// </summary>
		/// <param name="dataType">型関連</param>
		/// <param name="value">指数表記文字列</param>
		/// <returns></returns>
		public static object ExpToLimitValue(System.Type dataType, string value)
		{
			// The sign is taken from a leading '-'. For float and double, leading whitespace is
			// trimmed first, so " -1E5" counts as negative for double but as positive for Int32.
			bool isMinus = value.StartsWith("-");

			if (dataType.Equals(typeof(float)) || dataType.Equals(typeof(double)))
			{
				isMinus = value.TrimStart().StartsWith("-");
			}

			object limitValue = null;

			// For the unsigned types a negative sign gives MinValue, which is 0. A type not listed
			// below leaves the result null.
			if (dataType.Equals(typeof(Int16)))
			{
				limitValue = isMinus ? (Int16)Int16.MinValue : (Int16)Int16.MaxValue;
			}
			else if (dataType.Equals(typeof(UInt16)))
			{
				limitValue = isMinus ? (UInt16)UInt16.MinValue : (UInt16)UInt16.MaxValue;
			}
			else if (dataType.Equals(typeof(Int32)))
			{
				limitValue = isMinus ? (Int32)Int32.MinValue : (Int32)Int32.MaxValue;
			}
			else if (dataType.Equals(typeof(UInt32)))
			{
				limitValue = isMinus ? (UInt32)UInt32.MinValue : (UInt32)UInt32.MaxValue;
			}
			else if (dataType.Equals(typeof(float)))
			{
				// float.MinValue is the most negative finite float, not the smallest positive one;
				// the double branch works the same way.
				limitValue = isMinus ? (float)float.MinValue : (float)float.MaxValue;
			}
			else if (dataType.Equals(typeof(double)))
			{
				limitValue = isMinus ? (double)double.MinValue : (double)double.MaxValue;
			}

			return limitValue;
		}

		/// <summary>
		/// ◆データの型・項目IDから選択可能範囲を取得する。
		/// </summary>
		/// <param name="dataType">取得対象のパラメータの型。</param>
		/// <param name="dMin">out 選択可能最小値。</param>
		/// <param name="dMax">out 選択可能最大値。</param>
		/// <returns>取得できた場合はtrue;取得できなかった場合はfalse。</returns>
		public static bool GetRangeValue(Define.DATA_TYPE dataType, out double dMin, out double dMax)
		{
			// Both bounds start at 0 and stay 0 when the type is not supported.
			bool retVal = true;
			dMin = 0;
			dMax = 0;

			try
			{
				switch (dataType)
				{
					case Define.DATA_TYPE.BIT:
						dMin = 0;
						dMax = 1;
						break;

					case Define.DATA_TYPE.BYTE:
						// The sum is computed in int, so -(127 + 1) gives -128 without overflow;
						// WORD does the same and gives -32768.
						dMin = -(SByte.MaxValue + 1);
						dMax = SByte.MaxValue;
						break;

					case Define.DATA_TYPE.UBYTE:
						dMin = Byte.MinValue;
						dMax = Byte.MaxValue;
						break;

					case Define.DATA_TYPE.WORD:
						dMin = -(Int16.MaxValue + 1);
						dMax = Int16.MaxValue;
						break;

					case Define.DATA_TYPE.UWORD:
						dMin = UInt16.MinValue;
						dMax = UInt16.MaxValue;
						break;

					case Define.DATA_TYPE.LONG:
						dMin = Int32.MinValue;
						dMax = Int32.MaxValue;
						break;

					case Define.DATA_TYPE.ULONG:
						dMin = UInt32.MinValue;
						dMax = UInt32.MaxValue;
						break;

					case Define.DATA_TYPE.BCD16:
						dMin = 0;
						// The bound is the raw BCD bit pattern with all four nibbles set to 9,
						// numerically 39321, not the decimal 9999.
						dMax = 0x9999;
						break;

					case Define.DATA_TYPE.BCD32:
						dMin = 0;
						dMax = 0x99999999;
						break;

					case Define.DATA_TYPE.FLOAT:
						// These bounds lie slightly inside float's true limit of about
						// 3.4028235E38, so float.MaxValue itself falls outside this range.
						dMin = Convert.ToDouble("-3.402823E38");
						dMax = Convert.ToDouble("3.402823E38");
						break;

					case Define.DATA_TYPE.DOUBLE:
						dMin = Convert.ToDouble("-1.797E308");
						dMax = Convert.ToDouble("1.797E308");
						break;

					default:
						// STRING, BINARY and the unavailable types throw here. The catch below
						// turns that into a false return with both bounds at 0.
						throw new ArgumentOutOfRangeException(string.Format("outOfRangeValue[{0}]", ""), dataType.ToString());
				}
			}
			catch (ArgumentOutOfRangeException ex)
			{
				retVal = false;
			}
			catch (Exception ex)
			{
				retVal = false;
			}

			return retVal;
		}

		/// <summary>
		/// ◆数値入力チェック。
		/// </summary>
		/// <param name="checkText">チェックするデータ。</param>
		/// <returns>true:OK入力文字列数値/ false:入力文字列が数値でない。</returns>
		public static bool IsNumberCheck(string checkText, out object retObj)
		{
			retObj = null;

			try 
			{
				double unusedValue = 0;
				// Parsing uses the current culture with float and thousands styles, so input such
				// as "1,000" or " 1e3 " is accepted; on success a boxed double is returned.
				if (!double.TryParse(checkText, out unusedValue))
				{
					return false;
				}

				retObj = unusedValue;
			}
			catch (Exception ex)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Accepts only text that parses as a 64-bit signed integer. "1.5" and values beyond the
		/// long range return false.
		/// </summary>
		public static bool IsIntegerNumberCheck(string checkText)
		{
			try
			{
				long unusedValue = 0;
				if (!long.TryParse(checkText, out unusedValue))
				{
					return false;
				}			
			}
			catch (Exception ex)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// 数値（%含む）チェックと値返却。
		/// </summary>
		/// <param name="checkText">チェックデータ</param>
		/// <param name="min">下限値</param>
		/// <param name="max">上限値</param>
		/// <param name="num">（必ず%を取り除いた）数値文字列</param>
		/// <returns></returns>
		public static RangeCheckResult TryParseNumberPercent(string checkText, double min, double max, out double num)
		{
			num = 0;

			// An empty string, or a range whose max is not greater than min, is reported as
			// INVALID before any parsing.
			if (0 >= checkText.Length)
			{
				return RangeCheckResult.INVALID;
			}
			if (max <= min)
			{
				return RangeCheckResult.INVALID;
			}
			// '%'を数値と見なすために除外する。末尾の'%'を除外する。
			if (0 == checkText.IndexOf('%') - (checkText.Length - 1))
			{
				// The '%' is removed only when its first occurrence is the last character. "50%"
				// becomes "50", but "5%%" keeps both signs because IndexOf returns 1 while Length
				// - 1 is 2, and that text then fails to parse.
				checkText = checkText.Substring(0, checkText.Length - 1);
			}

			// 1割れの場合は、単なる切り捨てではなく小数点を考慮する
			double uTemp;
			if (!double.TryParse(checkText, out uTemp))
			{
				return RangeCheckResult.INVALID;
			}
			// Values of 1 or more drop their fraction. Smaller values, including every negative
			// one, keep one decimal truncated toward zero: 12.9 gives 12, 0.57 gives 0.5, and
			// -3.78 gives -3.7.
			if (uTemp >= 1.0)
			{
				num = Math.Truncate(uTemp);
			}
			else
			{
				num = Math.Truncate(uTemp * 10) / 10.0;
			}

			// The range is checked after truncation and both bounds are inclusive. With max 100,
			// the input "100.9" becomes 100 and counts as IN_RANGE.
			if (num > max)
			{
				return RangeCheckResult.OVER_MAX;
			}
			else if (num < min)
			{
				return RangeCheckResult.UNDER_MIN;
			}

			return RangeCheckResult.IN_RANGE;
		}

		/// <summary>
		/// ◆数値範囲チェック。
		/// </summary>
		/// <param name="dataType">データの型。</param>
		/// <param name="oObj">ユーザ入力データ(double型で渡す)。</param>
		/// <param name="dMin">エディット有効範囲下限値(double型で渡す)。</param>
		/// <param name="dMax">エディット有効範囲上限値(double型で渡す)。</param>
		/// <returns>true:OK入力データ範囲内/ false:入力データ有効範囲外。</returns>
		public static bool IsRangeCheck(Define.DATA_TYPE dataType, object oObj, double dMin, double dMax)
		{
			try
			{
				// oObj must be a boxed double. Any other boxed type throws InvalidCastException,
				// which is caught below and returns false.
				double dObj = (double)oObj;
				if (dataType == Define.DATA_TYPE.BCD16 || dataType == Define.DATA_TYPE.BCD32)
				{
					// BCDの場合には、BCD値を10進数に変換してから比較する。
					long tmpLong = BcdUtil.ConvertBcdToDecimal((long)dObj);
					// Both bounds are truncated to long before the comparison, so a dMax of 99.9
					// acts as 99; the comparison is inclusive at both ends.
					if (tmpLong < (long)dMin || tmpLong > (long)dMax)
					{
						return false;
					}
				}
				else if ((dObj < dMin || dObj > dMax))
				{
					return false;
				}
			}
			catch (Exception ex)
			{
				return false;
			}
			return true;
		}

		public static bool IsStringTypeCharacterCheck(string checkText, string pattern)
		{
			try
			{
				// IsMatch succeeds if the pattern matches anywhere unless the pattern is anchored.
				// A null argument or a malformed pattern throws, and the catch turns that into
				// false.
				if (!Regex.IsMatch(checkText, pattern))
				{
					return false;
				}
			}
			catch (Exception ex)
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// 文字列をDataType列挙体に変換する。
		/// </summary>
		/// <param name="str">入力文字列。</param>
		/// <returns>変換結果の列挙体。なければNAを返す。</returns>
		public static Define.DATA_TYPE ConvertStringToDataType(string str)
		{
			Define.DATA_TYPE retVal = Define.DATA_TYPE.NA;
			if (str == null)
			{
				return retVal;
			}

			// Matching is exact and case-sensitive, so "bit" or " BIT" fall through and return NA.
			// Names of types not listed here, such as USER or ENUM, also return NA.
			switch (str)
			{
				case "BIT":
					retVal = Define.DATA_TYPE.BIT;
					break;

				case "BYTE":
					retVal = Define.DATA_TYPE.BYTE;
					break;

				case "UBYTE":
					retVal = Define.DATA_TYPE.UBYTE;
					break;

				case "WORD":
					retVal = Define.DATA_TYPE.WORD;
					break;

				case "UWORD":
					retVal = Define.DATA_TYPE.UWORD;
					break;

				case "LONG":
					retVal = Define.DATA_TYPE.LONG;
					break;

				case "ULONG":
					retVal = Define.DATA_TYPE.ULONG;
					break;

				case "FLOAT":
					retVal = Define.DATA_TYPE.FLOAT;
					break;

				case "DOUBLE":
					retVal = Define.DATA_TYPE.DOUBLE;
					break;

				case "STRING":
					retVal = Define.DATA_TYPE.STRING;
					break;

				case "BCD16":
					retVal = Define.DATA_TYPE.BCD16;
					break;

				case "BCD32":
					retVal = Define.DATA_TYPE.BCD32;
					break;

				case "BINARY":
					retVal = Define.DATA_TYPE.BINARY;
					break;

			}

			return retVal;
		}
	}
}
