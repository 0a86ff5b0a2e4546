/*
 * Converts recorded graph plot samples into report strings and numbers, and converts raw PLC
 * readings into engineering values. Each plot helper first checks the plot's head type and treats
 * INVALID or OVERFLOW_SEPARATOR as no data. Otherwise it switches on the signal's own data type,
 * and for unlisted types it formats the value with PlotValueToString and parses that text with
 * SignalStringConverter. EngValueConvert holds one conversion setting: none, a range scale Y = aX,
 * or a linear mapping from a PLC range onto an engineering range. EngValueConvertHolder caches
 * those settings under a compressed text key so that equal settings share one instance.
 */
using System;
using System.Collections.Generic;

namespace Talsaro.App.Common {
	/// <summary>
	/// Static helpers for trend reports: signal header text, per-signal plot conversion to string,
	/// int, float and double, and a time clamp. Every plot converter reads the head type before
	/// touching any signal value, so a plot without data yields an empty string or zero.
	/// </summary>
	public class OutputFormat {
		/// <summary>
		/// トレンドのレポート出力：信号のヘッダーの文字列
		/// </summary>
		public static string TREND_SIGNAL_DATA_HEADER_STRING = "{0}: {1}[{2}]";
		/// <summary>
		/// Fills TREND_SIGNAL_DATA_HEADER_STRING with name, device address and unit; for example
		/// name "Temp", address "X1" and unit "mm" give "Temp: X1[mm]". This overload uses the
		/// config's own SignalName, while the two-argument form accepts a different display name.
		/// </summary>
		public static string MakeSignalName( SignalConfig sc ) {
			return MakeSignalName( sc, sc.SignalName );
		}
		public static string MakeSignalName( SignalConfig sc, string name ) {
			return string.Format( TREND_SIGNAL_DATA_HEADER_STRING, name, sc.DeviceAddress, sc.Unit );
		}

		/// <summary>
		/// プロット情報を文字列に変換する。
		/// </summary>
		/// <param name="plot">プロット</param>
		/// <param name="productIdx">製品データであれば製品番号・ロット種別（※ロットチェンジ検出機能付き）</param>
		/// <returns></returns>
		public static string PlotValueToString( GraphPlotInfo plot, GraphPlotInfo.PRODUCT_INDEX productIdx ) {
			string val;
			Define.DATA_TYPE dtype = plot.GetTypeHead();

			// A head type of INVALID or OVERFLOW_SEPARATOR marks a plot with no usable value, so
			// the cell is left empty instead of being formatted.
			if( dtype == Define.DATA_TYPE.INVALID || dtype == Define.DATA_TYPE.OVERFLOW_SEPARATOR ) {
				val = string.Empty;
			}
			else {
				if( productIdx == GraphPlotInfo.PRODUCT_INDEX.IDX_LOT_NO ) {
					//ロット番号は、_DispLotNo
					val = GraphPlotInfo.GetDispLotNoString( plot, true );
				}
				else {
					//製品Noまたはロット跨ぎ時のロット種別はLotNo
					val = GraphPlotInfo.GetDispLotTypeString( plot, true );
				}
			}

			return val;
		}
		/// <summary>
		/// プロット情報を文字列に変換する。
		/// </summary>
		/// <param name="plot"></param>
		/// <param name="signalIndex"></param>
		/// <returns></returns>
		public static string PlotValueToString( GraphPlotInfo plot, int signalIndex ) {
			string val;
			Define.DATA_TYPE dtype = plot.GetTypeHead();

			if( dtype == Define.DATA_TYPE.INVALID || dtype == Define.DATA_TYPE.OVERFLOW_SEPARATOR ) {
				val = string.Empty;
			}
			else {
				// Formats the signal at signalIndex in decimal form. The numeric converters below
				// reuse this text for any type their switch does not list, so this output decides
				// what SignalStringConverter has to parse.
				val = GraphPlotInfo.ToDispSignalValueString( plot.GetValue( signalIndex ), plot.GetType( signalIndex ), Define.DISP_FORM_OF_SIGNAL_VALUE.DEC, true );
			}

			return val;
		}

		/// <summary>
		/// Reads one signal as an int, choosing the cast from the signal's own data type rather
		/// than the head type. A plot without data returns 0, so callers cannot tell a missing plot
		/// from a real zero.
		/// </summary>
		public static int PlotValueToInteger( GraphPlotInfo plot, int signalIndex ) {
			int i = 0;
			Define.DATA_TYPE dtype = plot.GetTypeHead();

			if( dtype == Define.DATA_TYPE.INVALID || dtype == Define.DATA_TYPE.OVERFLOW_SEPARATOR ) {
				return i;
			}

			Define.DATA_TYPE vtype = plot.GetType( signalIndex );
			switch( vtype ) {
				case Define.DATA_TYPE.BIT:
				case Define.DATA_TYPE.WORD:
				case Define.DATA_TYPE.BYTE:
					// BIT, WORD and BYTE are all read as 16-bit signed and widened, so a WORD of
					// -1 stays -1.
					i = (Int16)plot.GetValue( signalIndex );
					break;

				case Define.DATA_TYPE.UBYTE:
				case Define.DATA_TYPE.UWORD:
					// Unsigned types are read as 16-bit unsigned, so a UWORD of 65535 stays 65535
					// instead of becoming -1.
					i = (UInt16)plot.GetValue( signalIndex );
					break;

				case Define.DATA_TYPE.LONG:
					i = (Int32)plot.GetValue( signalIndex );
					break;

				case Define.DATA_TYPE.ULONG:
					// ULONG is read as UInt32 and then cast to Int32. In an unchecked context,
					// values above Int32.MaxValue wrap; for example 4294967295 becomes -1.
					i = (Int32)(UInt32)plot.GetValue( signalIndex );
					break;

				case Define.DATA_TYPE.FLOAT:
					// Casting to Int32 truncates toward zero, so 2.7 gives 2 and -2.7 gives -2.
					i = (Int32)(float)plot.GetValue( signalIndex );
					break;

				case Define.DATA_TYPE.DOUBLE:
					i = (Int32)(double)plot.GetValue( signalIndex );
					break;

				case Define.DATA_TYPE.BCD16:
				case Define.DATA_TYPE.BCD32:
					// BCD types pass through the value's decimal text. The text is parsed as a
					// long, and long.Parse throws if it is not an integer. The result goes to
					// BcdUtil.ConvertDecimalToBcd, and its return value is cast to Int32.
					i = (Int32)BcdUtil.ConvertDecimalToBcd( long.Parse( plot.GetValue( signalIndex ).ToString() ) );
					break;

				default:
					//文字列からパース
					string s = PlotValueToString( plot, signalIndex );
					i = SignalStringConverter.ToInt( s );
					break;
			}

			return i;
		}

		/// <summary>
		/// Same dispatch as PlotValueToInteger, but producing a float. ULONG keeps its unsigned
		/// magnitude here because UInt32 converts straight to float, though integers above 2^24
		/// cannot all be held exactly.
		/// </summary>
		public static float PlotValueToFloat( GraphPlotInfo plot, int signalIndex ) {
			float f = 0;
			Define.DATA_TYPE dtype = plot.GetTypeHead();

			if( dtype == Define.DATA_TYPE.INVALID || dtype == Define.DATA_TYPE.OVERFLOW_SEPARATOR ) {
				return f;
			}

			Define.DATA_TYPE vtype = plot.GetType( signalIndex );
			switch( vtype ) {
				case Define.DATA_TYPE.BIT:
				case Define.DATA_TYPE.WORD:
				case Define.DATA_TYPE.BYTE:
					f = (Int16)plot.GetValue( signalIndex );
					break;

				case Define.DATA_TYPE.UBYTE:
				case Define.DATA_TYPE.UWORD:
					f = (UInt16)plot.GetValue( signalIndex );
					break;

				case Define.DATA_TYPE.LONG:
					f = (Int32)plot.GetValue( signalIndex );
					break;

				case Define.DATA_TYPE.ULONG:
					f = (UInt32)plot.GetValue( signalIndex );
					break;

				case Define.DATA_TYPE.FLOAT:
					f = (float)plot.GetValue( signalIndex );
					break;

				case Define.DATA_TYPE.DOUBLE:
					// Narrowing a double to float rounds to the nearest float, and doubles beyond
					// float range become infinity.
					f = (float)(double)plot.GetValue( signalIndex );
					break;

				case Define.DATA_TYPE.BCD16:
				case Define.DATA_TYPE.BCD32:
					// The BCD result is cast to Int32 before widening to float, matching the
					// integer path.
					f = (Int32)BcdUtil.ConvertDecimalToBcd( long.Parse( plot.GetValue( signalIndex ).ToString() ) );
					break;

				default:
					//文字列からパース
					string s = PlotValueToString( plot, signalIndex );
					// ToFloat recognises "Inf", "-Inf" and "NaN", and returns 0 for the
					// missing-plot marker or any text that fails to parse.
					f = SignalStringConverter.ToFloat( s );
					break;
			}

			return f;
		}

		/// <summary>
		/// Double variant of the same dispatch. It keeps a DOUBLE signal at full precision, and
		/// FLOAT values widen without loss.
		/// </summary>
		public static double PlotValueToDouble( GraphPlotInfo plot, int signalIndex ) {
			double d = 0;
			Define.DATA_TYPE dtype = plot.GetTypeHead();

			if( dtype == Define.DATA_TYPE.INVALID || dtype == Define.DATA_TYPE.OVERFLOW_SEPARATOR ) {
				return d;
			}

			Define.DATA_TYPE vtype = plot.GetType( signalIndex );
			switch( vtype ) {
				case Define.DATA_TYPE.BIT:
				case Define.DATA_TYPE.WORD:
				case Define.DATA_TYPE.BYTE:
					d = (Int16)plot.GetValue( signalIndex );
					break;

				case Define.DATA_TYPE.UBYTE:
				case Define.DATA_TYPE.UWORD:
					d = (UInt16)plot.GetValue( signalIndex );
					break;

				case Define.DATA_TYPE.LONG:
					d = (Int32)plot.GetValue( signalIndex );
					break;

				case Define.DATA_TYPE.ULONG:
					d = (UInt32)plot.GetValue( signalIndex );
					break;

				case Define.DATA_TYPE.FLOAT:
					d = (float)plot.GetValue( signalIndex );
					break;

				case Define.DATA_TYPE.DOUBLE:
					d = (double)plot.GetValue( signalIndex );
					break;

				case Define.DATA_TYPE.BCD16:
				case Define.DATA_TYPE.BCD32:
					d = (Int32)BcdUtil.ConvertDecimalToBcd( long.Parse( plot.GetValue( signalIndex ).ToString() ) );
					break;

				default:
					//文字列からパース
					string s = PlotValueToString( plot, signalIndex );
					d = SignalStringConverter.ToDouble( s );
					break;
			}

			return d;
		}

		/// <summary>
		/// Clamps a time to the lower bound held in oldestTime. Earlier values are replaced by that
		/// bound, and equal or later values pass through unchanged.
		/// </summary>
		public static DateTime ValidateGMTTime( DateTime gmtTime ) {
			if( gmtTime < oldestTime ) {
				return oldestTime;
			}
			else {
				return gmtTime;
			}
		}

		/// <summary>
		/// Built without a DateTimeKind, so its Kind is Unspecified; the comparison in
		/// ValidateGMTTime uses ticks only.
		/// </summary>
		private static DateTime oldestTime = new DateTime( 2000, 1, 1, 0, 0, 0, 0 );
	}

	/// <summary>
	/// signal戻り値を変換
	/// </summary>
	internal class SignalStringConverter {
		/// <summary>
		/// Parses the display strings produced by the plot formatters back into numbers. Markers
		/// are matched by exact, case-sensitive equality before any parsing, so each marker must
		/// equal the formatter's output character for character.
		/// </summary>
		private const string LOST_PLOT_STRING = "欠測";

		/// <summary>
		/// 戻り値をToDouble
		/// </summary>
		/// <param name="signalStr"></param>
		/// <returns></returns>
		public static double ToDouble( string signalStr ) {
			double val = 0;
			// The checks run in order: the infinity and NaN markers, then the missing-plot marker,
			// then a current-culture TryParse. Both the missing-plot marker and a parse failure
			// give 0.
			if( signalStr == "Inf" ) {
				val = Double.PositiveInfinity;
			}
			else if( signalStr == "-Inf" ) {
				val = Double.NegativeInfinity;
			}
			else if( signalStr == "NaN" ) {
				val = Double.NaN;
			}
			else if( signalStr == LOST_PLOT_STRING ) {
				//0のまま
			}
			else {
				// TryParse writes 0 to val on failure, so the explicit reset only restates that
				// result.
				if( !Double.TryParse( signalStr, out val ) ) {
					val = 0;
				}
			}
			return val;
		}

		/// <summary>
		/// 戻り値をToFloat
		/// </summary>
		/// <param name="signalStr"></param>
		/// <returns></returns>
		public static float ToFloat( string signalStr ) {
			float val = 0;
			if( signalStr == "Inf" ) {
				val = float.PositiveInfinity;
			}
			else if( signalStr == "-Inf" ) {
				val = float.NegativeInfinity;
			}
			else if( signalStr == "NaN" ) {
				val = float.NaN;
			}
			else if( signalStr == LOST_PLOT_STRING ) {
				//0のまま
			}
			else {
				if( !float.TryParse( signalStr, out val ) ) {
					val = 0;
				}
			}
			return val;
		}

		/// <summary>
		/// 戻り値をToint
		/// </summary>
		/// <param name="signalStr"></param>
		/// <returns></returns>
		public static int ToInt( string signalStr ) {
			int val = 0;
			// Unlike the floating versions, ToInt has no infinity or NaN case. The "---" marker
			// maps to Int32.MinValue, a sentinel distinct from the 0 returned for the missing-plot
			// marker and for parse failures.
			if( signalStr == "---" ) {
				val = Int32.MinValue;
			}
			else if( signalStr == LOST_PLOT_STRING ) {
				//0のまま
			}
			else {
				if( !Int32.TryParse( signalStr, out val ) ) {
					val = 0;
				}
			}
			return val;
		}
	}

	/// <summary>
	/// Holds one conversion setting for raw collected values and applies it in ConvertValue; the
	/// static members manage the fixed scale table, input checks and the data type a converted
	/// signal reports. Instances cannot change after construction: every property setter is private
	/// and only the constructors write the fields.
	/// </summary>
	public class EngValueConvert {
		/// <summary>
		/// 変換フラグ
		/// </summary>
		public enum ConvetFlagType : int {
			/// <summary>
			/// NONE and NON_CONVERT share the value 0. The string constructor maps the integers 0,
			/// 1 and 2 onto NONE, RANGE_CONVERT and ENG_VALUE_CONVERT.
			/// </summary>
			NONE = 0, //変換なし。
			RANGE_CONVERT, //レンジ変換する。
			ENG_VALUE_CONVERT, //エンジ単位変換する。
			NON_CONVERT = NONE,
		};

		/// <summary>
		/// 変換フラグ
		/// </summary>
		public enum AddInfoFlag : int {
			FLG_NONE = 0,//変換なし
			FLG_RANGE_CONVERT = 1, //レンジ変換
			FLG_ENG_VALUE_CONVERT = 2 //エンジ値変換
		};

		/// <summary>
		/// 変換フラグ
		/// </summary>
		private EngValueConvert.ConvetFlagType convertFlag;
		/// <summary>
		/// レンジ（倍率）：Y = aX
		/// </summary>
		private double scale = 0.1;
		/// <summary>
		/// PLCの最大値：Y = ax + b
		/// </summary>
		private double plcValueMax = 0;
		/// <summary>
		/// PLCの最小値：Y = ax + b
		/// </summary>
		private double plcValueMin = 0;
		/// <summary>
		/// エンジ値の最大値：Y = ax + b
		/// </summary>
		private double engValueMax = 0;
		/// <summary>
		/// エンジ値の最小値：Y = ax + b
		/// </summary>
		private double engValueMin = 0;

		/// <summary>
		/// 変換フラグ
		/// </summary>
		public EngValueConvert.ConvetFlagType ConvertFlag {
			get { return convertFlag; }
			private set { convertFlag = value; }
		}
		public double Scale {
			get {
				return scale;
			}
			private set {
				scale = value;
			}
		}

		public double PlcValueMax {
			get {
				return plcValueMax;
			}
			private set {
				plcValueMax = value;
			}
		}

		public double PlcValueMin {
			get {
				return plcValueMin;
			}
			private set {
				plcValueMin = value;
			}
		}

		public double EngValueMax {
			get {
				return engValueMax;
			}
			private set {
				engValueMax = value;
			}
		}

		public double EngValueMin {
			get {
				return engValueMin;
			}
			private set {
				engValueMin = value;
			}
		}

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="convertFlag">変換フラグ</param>
		/// <param name="scale">レンジ（倍率）：Y = aX</param>
		/// <param name="plcValueMax">PLCの最大値：Y = ax + b</param>
		/// <param name="plcValueMin">PLCの最小値：Y = ax + b</param>
		/// <param name="engValueMax">エンジ値の最大値：Y = ax + b</param>
		/// <param name="engValueMin">エンジ値の最小値：Y = ax + b</param>
		public EngValueConvert( EngValueConvert.ConvetFlagType convertFlag, double scale, double plcValueMax, double plcValueMin, double engValueMax, double engValueMin ) {
			// Values are stored without checks. ConvertEngValue divides by plcValueMax -
			// plcValueMin, so equal PLC bounds produce an infinite or NaN result.
			this.convertFlag = convertFlag;
			this.scale = scale;
			this.plcValueMax = plcValueMax;
			this.plcValueMin = plcValueMin;
			this.engValueMax = engValueMax;
			this.engValueMin = engValueMin;
		}
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="sDataConvetFlag">変換フラグ</param>
		/// <param name="sScale">レンジ（倍率）：Y = aX</param>
		/// <param name="sPlcValueMax">PLCの最大値：Y = ax + b</param>
		/// <param name="sPlcValueMin">PLCの最小値：Y = ax + b</param>
		/// <param name="sEegValueMax">エンジ値の最大値：Y = ax + b</param>
		/// <param name="sEegValueMin">エンジ値の最小値：Y = ax + b</param>
		public EngValueConvert(
			string sDataConvetFlag,
			string sScale,
			string sPlcValueMax,
			string sPlcValueMin,
			string sEegValueMax,
			string sEegValueMin ) {
			bool ret = false;

			int iConvertFlag = 0;
			double dScale = 0;
			double dPlcValueMax = 0;
			double dPlcValueMin = 0;
			double dEngValueMax = 0;
			double dEngValueMin = 0;

			// Each TryParse leaves its target at 0 when the text is null or not a number, so a
			// blank scale becomes 0 rather than the field default of 0.1. Parsing follows the
			// current culture.
			double.TryParse( sScale, out dScale );
			double.TryParse( sPlcValueMin, out dPlcValueMin );
			double.TryParse( sPlcValueMax, out dPlcValueMax );
			double.TryParse( sEegValueMin, out dEngValueMin );
			double.TryParse( sEegValueMax, out dEngValueMax );
			// The flag must be the integer text 0, 1 or 2; anything else, including an enum name
			// such as "RANGE_CONVERT", yields NONE.
			ret = int.TryParse( sDataConvetFlag, out iConvertFlag );
			if( !ret ) {
				convertFlag = EngValueConvert.ConvetFlagType.NONE;
			}
			else if( iConvertFlag == 0 ) {
				convertFlag = EngValueConvert.ConvetFlagType.NONE;
			}
			else if( iConvertFlag == 1 ) {
				convertFlag = EngValueConvert.ConvetFlagType.RANGE_CONVERT;
			}
			else if( iConvertFlag == 2 ) {
				convertFlag = EngValueConvert.ConvetFlagType.ENG_VALUE_CONVERT;
			}
			else {
				convertFlag = EngValueConvert.ConvetFlagType.NONE;
			}
			scale = dScale;
			plcValueMax = dPlcValueMax;
			plcValueMin = dPlcValueMin;
			engValueMax = dEngValueMax;
			engValueMin = dEngValueMin;
		}
		/// <summary>
		/// エンジ値変換
		/// </summary>
		/// <param name="dvalue">データ値</param>
		/// <returns>convertValue</returns>
		public double ConvertValue( double dvalue ) {
			double convertValue = 0;
			// Infinities are returned before the flag is checked, so they are never clamped to
			// MaxValue or MinValue. NaN is not intercepted and flows into the formulas. Example:
			// with RANGE_CONVERT and scale 0.1, an input of 1234 gives 123.4.
			if( Double.IsPositiveInfinity( dvalue ) ) {
				return Double.PositiveInfinity;
			}
			if( Double.IsNegativeInfinity( dvalue ) ) {
				return Double.NegativeInfinity;
			}
			if( convertFlag == EngValueConvert.ConvetFlagType.RANGE_CONVERT ) {
				//Y = aX
				convertValue = ConvertRangeValue( dvalue, scale );
			}
			else if( convertFlag == EngValueConvert.ConvetFlagType.ENG_VALUE_CONVERT ) {
				//Y = ax + b
				convertValue = ConvertEngValue( dvalue, plcValueMax, plcValueMin, engValueMax, engValueMin );
			}
			else {
				convertValue = dvalue;
			}
			return convertValue;
		}

		/// <summary>
		/// SCALE_DEFAULT_INDEX 7 points at the "0.1" row of rowData, the same value the scale field
		/// defaults to. The column constants select value text and label, and MEMBER_NUM is the
		/// number of '@'-separated fields that GetInstance(string) requires.
		/// </summary>
		public const int SCALE_DEFAULT_INDEX = 7;
		public const int ROWDATA_CLMNO_VALUE = 0;
		public const int ROWDATA_CLMNO_TEXT = 1;
		public const int MEMBER_NUM = 6;

		/// <summary>
		/// Scale table pairing each scale's numeric text with its display label. Lookups parse the
		/// value column on every call and compare with exact double equality, so 0.1 matches a row
		/// but 0.10000001 does not.
		/// </summary>
		private static string[,] rowData = new string[ , ] {
				{ "10000000",  "x 10000000" }, 
				{ "1000000",   "x 1000000"  },
				{ "100000",    "x 100000"   },
				{ "10000",     "x 10000"    },
				{ "1000",      "x 1000"     },
				{ "100",       "x 100"      },
				{ "10",        "x 10"       },
				{ "0.1",       "x 1/10"   },	
				{ "0.01",      "x 1/100"  },	
				{ "0.001",     "x 1/1000"  },	
				{ "0.0001",    "x 1/10000" },	
				{ "0.00001",   "x 1/100000" },	
				{ "0.000001",  "x 1/1000000" },	
				{ "0.0000001", "x 1/10000000" }	
			};

		/// <summary>
		/// スケール値からスケールテキストを取得する
		/// </summary>
		/// <param name="scaleValue"></param>
		/// <returns></returns>
		public static string getScaleText( double scaleValue ) {
			// Linear search over rowData; returns an empty string when no row matches.
			string strScaleText = "";
			for( int iCnt = 0; iCnt < rowData.GetLength( 0 ); iCnt++ ) {
				if( scaleValue == Double.Parse( rowData[ iCnt, 0 ] ) ) {
					strScaleText = rowData[ iCnt, 1 ];
					break;
				}
			}
			return strScaleText;
		}

		/// <summary>
		/// スケールテキストからスケール値を取得する
		/// </summary>
		/// <param name="scaleText"></param>
		/// <returns></returns>
		public static double getScaleValue( string scaleText ) {
			// Reverse lookup by exact, case-sensitive label. For example, "x 1/10" gives 0.1,
			// while an unknown label such as "x 1" gives 0.
			double Value = 0;
			for( int iCnt = 0; iCnt < rowData.GetLength( 0 ); iCnt++ ) {
				if( scaleText == rowData[ iCnt, 1 ] ) {
					Value = Double.Parse( rowData[ iCnt, 0 ] );
					break;
				}
			}
			return Value;
		}

		/// <summary>
		/// スケール値・テキストを格納したData-Sourceを作成する。
		/// </summary>
		/// <returns> data-source </returns>
		public static System.Data.DataTable CreateScaleDataSource() {
			// Builds a data source with a VALUE column (Double) and a TEXT column (String), with
			// one row per rowData entry in table order, for binding to a scale selector.
			System.Data.DataTable dt = new System.Data.DataTable();
			dt.Columns.Add( "VALUE", typeof( Double ) );
			dt.Columns.Add( "TEXT", typeof( String ) );

			for( int iCnt = 0; iCnt < rowData.GetLength( 0 ); iCnt++ ) {
				System.Data.DataRow row = dt.NewRow();
				row[ "VALUE" ] = rowData[ iCnt, 0 ];
				row[ "TEXT" ] = rowData[ iCnt, 1 ];
				dt.Rows.Add( row );
		    
			}
			return dt;
		}

		/// <summary>
		/// FLG_RANGE_CONVERTのスケール変換をする
		/// </summary>
		/// <param name="collectData">収集データ</param>
		/// <param name="scale">スケール値</param>
		/// <returns>変換結果</returns>
		public static double ConvertRangeValue( double collectData, double scale ) {
			double dMoveValue = 0;
			// Overflow clamp: the product reaches these tests only when it overflows to infinity
			// or hits the extreme exactly, so 1e308 × 10 returns double.MaxValue instead of
			// infinity. NaN fails both tests and is returned as is.
			if( collectData * scale >= double.MaxValue ) {
				dMoveValue = double.MaxValue;
			}
			else if( collectData * scale <= double.MinValue ) {
				dMoveValue = double.MinValue;
			}
			else {
				dMoveValue = collectData * scale;
			}
			return dMoveValue;
		}

		/// <summary>
		/// FLG_ENG_VALUE_CONVERTの値変換をする
		/// </summary>
		/// <param name="collectData">収集データ</param>
		/// <param name="plcValueMax">PLC最大値</param>
		/// <param name="plcValueMin">PLC最小値</param>
		/// <param name="engValueMax">エンジ最大値</param>
		/// <param name="engValueMin">エンジ最小値</param>
		/// <returns>変換結果</returns>
		public static double ConvertEngValue( double collectData, double plcValueMax, double plcValueMin, double engValueMax, double engValueMin ) {
			double dMoveValue = 0;
			double angleValue = 0;

			// angleValue is the input's fractional position within the PLC range, which is then
			// mapped onto the engineering range. Example: PLC 0..4000 to engineering 0..100 with
			// an input of 1000 gives 0.25 and then 25. Inputs outside the PLC range are
			// extrapolated, so 8000 gives 200.
			angleValue = (collectData - plcValueMin) / (plcValueMax - plcValueMin);
			// Same overflow clamp as ConvertRangeValue: an infinite result becomes double.MaxValue
			// or double.MinValue, while NaN falls through to the final branch and is returned.
			if( (engValueMax - engValueMin) * angleValue + engValueMin >= double.MaxValue ) {
				dMoveValue = double.MaxValue;
			}
			else if( (engValueMax - engValueMin) * angleValue + engValueMin <= double.MinValue ) {
				dMoveValue = double.MinValue;
			}
			else {
				dMoveValue = (engValueMax - engValueMin) * angleValue + engValueMin;
			}
			return dMoveValue;
		}

		/// <summary>
		/// スケール値変換用のテーブルに存在するかチェックする
		/// </summary>
		/// <param name="scaleValue">スケール値</param>
		/// <returns>チェック結果</returns>
		public static ErrorType CheckInputScaleValue( string scaleValue ) {
			// Double.Parse throws FormatException for non-numeric text and ArgumentNullException
			// for null, so text should first pass CheckDoubleValue.
			return CheckInputScaleValue( Double.Parse( scaleValue ) );
		}
		/// <summary>
		/// スケール値変換用のテーブルに存在するかチェックする
		/// </summary>
		/// <param name="scaleValue">スケール値</param>
		/// <returns>チェック結果</returns>
		public static ErrorType CheckInputScaleValue( double scaleValue ) {
			// Returns OK only when the value exactly equals one of the scales in rowData, and
			// ERROR_SCALE otherwise.
			ErrorType resultValue = ErrorType.ERROR_SCALE;

			for( int iCnt = 0; iCnt < rowData.GetLength( 0 ); iCnt++ ) {
				if( scaleValue == Double.Parse( rowData[ iCnt, 0 ] ) ) {
					resultValue = ErrorType.OK;
					break;
				}
			}
			return resultValue;
		}

		/// <summary>
		/// 実数値かどうかチェックする
		/// </summary>
		/// <param name="checkValue">チェック値</param>
		/// <param name="returnValue">変換値</param>
		/// <returns>チェック結果</returns>
		public static bool CheckDoubleValue( string checkValue, ref double returnValue ) {
			bool bResult = false;
			// NumberStyles.Any with a null provider accepts current-culture currency symbols,
			// thousands separators, parentheses and exponents. On failure TryParse overwrites
			// returnValue with 0, even though it is passed by ref.
			if( double.TryParse( checkValue, System.Globalization.NumberStyles.Any, null, out returnValue ) ) {
				bResult = true;
			}
			return bResult;
		}

		/// <summary>
		/// エンジ値変換後のデータ型を表す文字列を返却します
		/// </summary>
		/// <param name="sc">SignalConfig</param>
		/// <returns>データ型を表す文字列</returns>
		public static string GetDataTypeString( SignalConfig sc ) {
			Define.DATA_TYPE eType = GetDataType( sc );
			return System.Enum.GetName( typeof( Define.DATA_TYPE ), eType );
		}

		/// <summary>
		/// エンジ値変換後のデータ型を取得します
		/// </summary>
		/// <param name="sc">SignalConfig</param>
		/// <returns>返却後のデータ型</returns>
		public static Define.DATA_TYPE GetDataType( SignalConfig sc ) {
			Define.DATA_TYPE eType = sc.DataType;
			// Any active conversion reports DOUBLE because ConvertValue returns a double; a null
			// converter or flag NONE keeps the configured raw type.
			if( sc.EngValueConvert != null && sc.EngValueConvert.ConvertFlag != EngValueConvert.ConvetFlagType.NONE ) {
				eType = Define.DATA_TYPE.DOUBLE;
			}
			return eType;
		}

		public enum ErrorType : int {
			NONE = -1, //未実施
			OK = 0, //正常
			ERROR_SCALE = 1, //スケールエラー
			ERROR_PLC_VALUE = 2, //PLC値上下値が同じエラー
			ERROR_ENG_VALUE = 3, //エンジ値上下値が同じエラー
			WARN_CHEGE_PLC_VALUE = 4, //PLC値前後変更ワーニング
			WARN_CHEGE_ENG_VALUE = 5, //エンジ値前後変更ワーニング
		};
	}


	/// <summary>
	/// EngValueConvertをシンアルトン化する
	/// </summary>
	public static class EngValueConvertHolder {
		/// <summary>
		/// EngValueConvert.ENG_VALUE_TYPE_NONEとして使えるインスタンス
		/// </summary>
		public static EngValueConvert ENG_VALUE_TYPE_NONE = new EngValueConvert( EngValueConvert.ConvetFlagType.NONE, 0.1f, 0, 0, 0, 0 );

		/// <summary>
		/// Maps a compressed key to its converter. The first request for a setting creates and
		/// stores an instance, and later requests return that same object until Clear is called.
		/// </summary>
		private static Dictionary<string, EngValueConvert> dic = new Dictionary<string, EngValueConvert>();

		//                                             "@"  Flag            Scale     PCLMaxV   PCLMinV    EngMaxV   EngMinV 
		private static string KEY_FORMAT = "{1}{0}{2}{0}{3}{0}{4}{0}{5}{0}{6}";

		/// <summary>
		/// Holderで保持しているEngValueConvertのキャッシュを全て削除する
		/// </summary>
		public static void Clear() {
			// Instances already handed out stay usable after Clear. ENG_VALUE_TYPE_NONE is
			// unaffected because it is never stored in the dictionary.
			dic.Clear();
		}

		/// <summary>
		/// 変換依存情報をもとにEngValueConvertのインスタンスを取得する
		/// </summary>
		/// <param name="flag"></param>
		/// <param name="scale"></param>
		/// <param name="plcValueMax"></param>
		/// <param name="plcValueMin"></param>
		/// <param name="engValueMax"></param>
		/// <param name="engValueMin"></param>
		/// <returns></returns>
		public static EngValueConvert GetInstance( EngValueConvert.ConvetFlagType flag, double scale, double plcValueMax, double plcValueMin, double engValueMax, double engValueMin ) {
			// NONE short-circuits to the shared ENG_VALUE_TYPE_NONE without building a key; every
			// other flag is cached under the compressed text of all six values.
			if( flag == EngValueConvert.ConvetFlagType.NONE ) {
				return ENG_VALUE_TYPE_NONE;
			}

			string key = GenConvertKey( flag, scale, plcValueMax, plcValueMin, engValueMax, engValueMin );

			if( dic.ContainsKey( key ) ) {
				return dic[ key ];
			}
			else {
				EngValueConvert convert = new EngValueConvert( flag, scale, plcValueMax, plcValueMin, engValueMax, engValueMin );
				dic.Add( key, convert );

				return convert;
			}
		}

		/// <summary>
		/// 変換依存情報をもとにEngValueConvertのインスタンスを取得する
		/// </summary>
		/// <param name="flag"></param>
		/// <param name="scale"></param>
		/// <param name="plcValueMax"></param>
		/// <param name="plcValueMin"></param>
		/// <param name="engValueMax"></param>
		/// <param name="engValueMin"></param>
		/// <returns></returns>
		public static EngValueConvert GetInstance( string flag, string scale, string plcValueMax, string plcValueMin, string engValueMax, string engValueMin ) {
			// Only the exact text "NONE" short-circuits here. Any other flag text is keyed and
			// passed to the string constructor, which reads it as the integer 0, 1 or 2.
			if( flag == EngValueConvert.ConvetFlagType.NONE.ToString() ) {
				return ENG_VALUE_TYPE_NONE;
			}

			string key = GenConvertKey( flag, scale, plcValueMax, plcValueMin, engValueMax, engValueMin );

			if( dic.ContainsKey( key ) ) {
				return dic[ key ];
			}
			else {
				EngValueConvert convert = new EngValueConvert( flag, scale, plcValueMax, plcValueMin, engValueMax, engValueMin );
				dic.Add( key, convert );

				return convert;
			}
		}

		/// <summary>
		/// CSVによって圧縮されたデータユニット情報からEngValueConvertのインスタンスを取得する
		/// </summary>
		/// <param name="convertCsv"></param>
		/// <returns></returns>
		public static EngValueConvert GetInstance( string convertCsv ) {
			// The CSV uses '@' as its separator, like KEY_FORMAT, and the key is the compressed
			// whole input, so fields after the sixth are ignored by the constructor but still
			// change the key. Fewer than six fields, or a first field of "NONE", return the shared
			// no-conversion instance.
			string[] array = convertCsv.Split( '@' );
			if( array.Length >= EngValueConvert.MEMBER_NUM ) {
				if( array[ 0 ] == EngValueConvert.ConvetFlagType.NONE.ToString() ) {
					return ENG_VALUE_TYPE_NONE;
				}
			}
			else {
				return ENG_VALUE_TYPE_NONE;
			}

			string key = CompressStr( convertCsv );

			if( dic.ContainsKey( key ) ) {
				return dic[ key ];
			}
			else {
				EngValueConvert convert = new EngValueConvert( array[ 0 ], array[ 1 ], array[ 2 ], array[ 3 ], array[ 4 ], array[ 5 ] );
				dic.Add( key, convert );

				return convert;
			}
		}

		/// <summary>
		/// 変換依存情報をもとに変換キーを生成する
		/// </summary>
		/// <param name="flag"></param>
		/// <param name="scale"></param>
		/// <param name="plcValueMax"></param>
		/// <param name="plcValueMin"></param>
		/// <param name="engValueMax"></param>
		/// <param name="engValueMin"></param>
		/// <returns></returns>
		private static string GenConvertKey( EngValueConvert.ConvetFlagType flag, double scale, double plcValueMax, double plcValueMin, double engValueMax, double engValueMin ) {
			string str = string.Format( KEY_FORMAT, "@", flag.ToString(), scale.ToString(), plcValueMax.ToString(), plcValueMin.ToString(), engValueMax.ToString(), engValueMin.ToString() );
			return CompressStr( str );
		}

		/// <summary>
		/// 変換依存情報をもとに変換キーを生成する
		/// </summary>
		/// <param name="flag"></param>
		/// <param name="scale"></param>
		/// <param name="plcValueMax"></param>
		/// <param name="plcValueMin"></param>
		/// <param name="engValueMax"></param>
		/// <param name="engValueMin"></param>
		/// <returns></returns>
		private static string GenConvertKey( string flag, string scale, string plcValueMax, string plcValueMin, string engValueMax, string engValueMin ) {
			string str = string.Format( KEY_FORMAT, "@", flag, scale, plcValueMax, plcValueMin, engValueMax, engValueMin );
			return CompressStr( str );
		}

		/// <summary>
		/// 変換キーの文字列を圧縮する。（3文字を2文字に圧縮）
		/// </summary>
		/// <param name="str"></param><returns></returns>
		private static string CompressStr( string str ) {
			// Each character becomes a 4-bit code: digits map to themselves, '.' to 0xa, '-' to
			// 0xb, '@' to 0xc, and anything else, including every letter, to 0xf. Three codes fill
			// 12 bits, which split into two 6-bit characters offset from '0', so n input
			// characters give 2 × ceil(n/3) output characters.
			uint code = 0;
			int bits = 0;

			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			foreach( char c in str.ToCharArray() ) {
				// The first code of a group needs no shift because code is still zero.
				if( bits > 0 ) {
					code = code << 4;
				}

				if( c >= '0' && c <= '9' ) {
					code |= (char)(c & 0xf);
				}
				else if( c == '.' ) {
					code |= 0xa;
				}
				else if( c == '-' ) {
					code |= 0xb;
				}
				else if( c == '@' ) {
					code |= 0xc;
				}
				else {
					code |= 0xf;
				}

				bits++;

				// Example: "1@2" packs to 0x1c2; the high six bits are 7 and the low six bits are
				// 2, giving the characters "72".
				if( bits >= 3 ) {
					sb.Append( (char)( 0x30 + ( ( code & 0xfc0 ) >> 6 ) ) );
					sb.Append( (char)( 0x30 + ( ( code & 0x03f ) ) ) );
					bits = 0;
					code = 0;
				}
			}

			// A leftover of one or two codes is padded with 0xf to a full group, so "12" is packed
			// as 0x12f.
			while( bits > 0 ) {
				code = code << 4;
				code |= 0xf;
				bits++;

				if( bits >= 3 ) {
					sb.Append( (char)( 0x30 + ( ( code & 0xfc0 ) >> 6 ) ) );
					sb.Append( (char)( 0x30 + ( ( code & 0x03f ) ) ) );
					bits = 0;
					code = 0;
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// 圧縮コード1桁をもとの文字に変換する。
		/// </summary>
		/// <param name="code"></param><returns></returns>
		private static char Decode( int code ) {
			// Reverses the 4-bit codes of CompressStr. Codes 0xd, 0xe and the 0xf used for letters
			// and padding all come back as '?', so letters are not restored.
			if( code <= 9 ) {
				return (char)( 0x30 + ( code & 0x0f ) );
			}
			else if( code == 0xa ) {
				return '.';
			}
			else if( code == 0xb ) {
				return '-';
			}
			else if( code == 0xc ) {
				return '@';
			}

			return '?';
		}

		/// <summary>
		/// 圧縮されたキーをもとの文字列に変換する。（2文字を3文字に展開）
		/// </summary>
		/// <param name="str"></param><returns></returns>
		private static string DecompressStr( string str ) {
			// Reverses CompressStr: each character has 0x30 removed and is masked to six bits, and
			// each pair is joined into 12 bits and split into three codes for Decode. "72" gives
			// 0x1c2 and then "1@2". A trailing unpaired character is dropped, because output is
			// written only after two characters.
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			int code = 0;
			int bits = 0;

			foreach( char c in str.ToCharArray() ) {
				int n = (int)c;
				if( bits > 0 ) {
					code <<= 6;
				}

				code |= ( ( n - 0x30 ) & 0x3f );
				bits++;

				if( bits >= 2 ) {
					int d0 = ( code & 0xf00 ) >> 8;
					int d1 = ( code & 0x0f0 ) >> 4;
					int d2 = ( code & 0x00f );
					sb.Append( Decode( d0 ) ).Append( Decode( d1 ) ).Append( Decode( d2 ) );
					bits = 0;
					code = 0;
				}
			}

			return sb.ToString();
		}
	}
}
