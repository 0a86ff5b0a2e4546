/*
 * Turns stored signal values into display or CSV text. The GetDisp methods and the lot helpers
 * first let IsInvalidPlotAndGetString turn special types into fixed text, then check the missing
 * flag, then call ToDispSignalValueString. That dispatcher rejects unsupported types and formats,
 * may apply the value conversion and switch the type to DOUBLE, and then hands off to one
 * formatter per data type. The formatters share helpers for hex bytes, ASCII characters and CSV
 * quoting. Any exception inside the dispatcher ends in an empty string.
 */
using Talsaro.Utility.Log;
using System;
using System.Collections.Generic;

namespace Talsaro.App.Common
{

    public partial class GraphPlotInfo
    {
        /// <summary>調子検証で使用するデータ欠損を表す文字列</summary>
        public const String DATA_MISSING = "---";
        /// <summary>サポートしている型のHashSet</summary>
        /// <remarks>HashSetの参照元ファイルの改修が禁じられているため、ここでaddする</remarks>
        /// <remarks>2018/06/27 byte型以外はサポートしていなかったが、型拡張のため、ByteだけでなくDOUBLE型、ULONG型もサポートする</remarks>
        private static HashSet<Define.DATA_TYPE> supportTypes = new HashSet<Define.DATA_TYPE>(new DataTypeCompare())
            { Define.DATA_TYPE.BIT, Define.DATA_TYPE.BYTE, Define.DATA_TYPE.UBYTE, Define.DATA_TYPE.WORD, Define.DATA_TYPE.UWORD,
              Define.DATA_TYPE.LONG, Define.DATA_TYPE.ULONG, Define.DATA_TYPE.FLOAT, Define.DATA_TYPE.STRING, Define.DATA_TYPE.BINARY,
              Define.DATA_TYPE.DOUBLE, Define.DATA_TYPE.BCD16, Define.DATA_TYPE.BCD32};

        /// <summary>型のClass Type</summary>
        private static Type typeShort = typeof(Int16);
        /// <summary>
        /// ObjectToDouble compares GetType() against these cached Type objects to choose an
        /// unboxing cast that matches the boxed type exactly.
        /// </summary>
        private static Type typeUShort = typeof(UInt16);
        private static Type typeInt = typeof(Int32);
        private static Type typeUInt = typeof(UInt32);
        private static Type typeFloat = typeof(float);
        private static Type typeDouble = typeof(double);
        private static Type typeString = typeof(string);

        /// <summary>
        /// Equality is plain enum equality, and the hash is the enum's integer value.
        /// </summary>
        private class DataTypeCompare : IEqualityComparer<Define.DATA_TYPE>
        {
            /// <summary>
            /// データタイプの比較
            /// </summary>
            /// <param name="x">比較してデータタイプ</param>
            /// <param name="y">比較してデータタイプ</param>
            /// <returns></returns>
            public bool Equals(Define.DATA_TYPE x, Define.DATA_TYPE y)
            {
                return x == y;
            }

            /// <summary>
            /// データタイプのハッシュ値
            /// </summary>
            /// <param name="obj">データタイプ</param>
            /// <returns></returns>
            public int GetHashCode(Define.DATA_TYPE obj)
            {
                return (int)obj;
            }
        }

        /// <summary>
        /// ロット№信号の文字列を取得する
        /// </summary>
        /// <param name="plot">値を取得したいグラフプロット情報のインスタンス</param>
        /// <param name="isSavedCsv">取得した値をcsvファイル保存用に使用するか（true：使用する、false：使用しない）</param>
        /// <returns>指定された信号の文字列</returns>
        public static String GetDispLotNoString(GraphPlotInfo plot, bool isSavedCsv)
        {
            // Both lot helpers share GetDispLotNoLotTypeString and differ only in the product slot
            // they read.
            return GetDispLotNoLotTypeString( plot, PRODUCT_INDEX.LOT_NO, isSavedCsv );
        }

        /// <summary>
        /// ロットタイプ信号の文字列を取得する
        /// </summary>
        /// <param name="plot">値を取得したいグラフプロット情報のインスタンス</param>
        /// <param name="isSavedCsv">取得した値をcsvファイル保存用に使用するか（true：使用する、false：使用しない）</param>
        /// <returns>指定された信号の文字列</returns>
        public static String GetDispLotTypeString(GraphPlotInfo plot, bool isSavedCsv)
        {
            return GetDispLotNoLotTypeString( plot, PRODUCT_INDEX.LOT_TYPE, isSavedCsv );
        }

        /// <summary>
        /// ロット№信号、ロットタイプ信号の文字列を取得する
        /// </summary>
        /// <param name="plot">値を取得したいグラフプロット情報のインスタンス</param>
        /// <param name="productIdx">取得するロット№信号（<c>PRODUCT_INDEX.LOT_NO</c>）
        /// 、もしくはロットタイプ信号（<c>PRODUCT_INDEX.LOT_TYPE</c>）</param>
        /// <param name="isSavedCsv">取得した値をcsvファイル保存用に使用するか（true：使用する、false：使用しない）</param>
        /// <returns>指定された信号の文字列</returns>
        private static String GetDispLotNoLotTypeString(GraphPlotInfo plot, PRODUCT_INDEX productIdx, bool isSavedCsv)
        {
            // A null plot gives an empty string.
            String wStringOut = String.Empty;
            if (plot == null) { return wStringOut; }

            // Lot values skip the missing-flag check. They are always formatted in decimal with no
            // decimal format, using the product slot's own conversion setting.
            Define.DATA_TYPE wDataType = plot.GetType( productIdx );

            if (IsInvalidPlotAndGetString(wDataType, out wStringOut)) { return wStringOut; }

            EngValueConvert engValConf = plot.GetEngValConf(productIdx);

            wStringOut = ToDispSignalValueString(plot.GetValue( productIdx ),
                wDataType, Define.DISP_FORM_OF_SIGNAL_VALUE.DEC, isSavedCsv, null, engValConf);

            return wStringOut;
        }

        /// <summary>
        /// 指定された信号情報から表示文字列を作成する
        /// </summary>
		/// <param name="plot">値を取得したいグラフプロット情報のインスタンス</param>
		/// <param name="signalIdx">表示文字列を作成する対象の信号のサインナルインデックス</param>
		/// <param name="signalFormat">表示用フォーマット</param>
		/// <param name="isSavedCsv">CSVデータ保存用文字列かどうか</param>
		/// <param name="decimalFormat">浮動小数点数の表現フォーマット</param>
		/// <returns>指定された信号の文字列</returns>
		/// <remarks>
		/// プロットインポーネントで編集負荷が大きくなるため、インスタンスが持つフォーマット情報を参照しない暫定仕様とする  <br/>
		/// ２点目の編集も考慮して、システムイベント部分を外部化する
		/// </remarks>
		public static String GetDispSignalValueString(GraphPlotInfo plot, int signalIdx, Define.DISP_FORM_OF_SIGNAL_VALUE signalFormat,
                                                        bool isSavedCsv, String decimalFormat)
		{
			String wSignalValueStr = String.Empty;

            // plot must be non-null. Special types are answered before the missing flag is read,
            // so an INVALID signal shows the resource label even when it is flagged missing.
            Define.DATA_TYPE wType = plot.GetType(signalIdx);

            if (IsInvalidPlotAndGetString(wType, out wSignalValueStr)) { return wSignalValueStr; }

			//#17869 先にデータ欠損かどうかを判定する
			if (plot.IsMissingData(signalIdx)) { return DATA_MISSING; }

            // This overload uses the conversion stored in the plot; the seven-argument overload
            // takes one from the caller instead.
            EngValueConvert engValConf = plot.GetEngValConf(signalIdx);

			//	文字列に変換 ※システムイベントは暫定仕様
			wSignalValueStr = ToDispSignalValueString(
                plot.GetValue(signalIdx), wType, signalFormat, isSavedCsv, decimalFormat, engValConf);

			return wSignalValueStr;
		}

        /// <summary>
        /// 指定された信号情報から表示文字列を作成する
        /// </summary>
        /// <param name="plot">値を取得したいグラフプロット情報のインスタンス</param>
        /// <param name="signalIdx">表示文字列を作成する対象の信号のサインナルインデックス</param>
        /// <param name="signalFormat">表示用フォーマット</param>
        /// <param name="isSavedCsv">CSVデータ保存用文字列かどうか</param>
        /// <param name="decimalFormat">浮動小数点数の表現フォーマット</param>
        /// <param name="fullString">省略しない文字列にするか</param>
        /// <param name="engValConf">値変換設定テーブル</param>
        /// <returns>指定された信号の文字列</returns>
        /// <remarks>
        /// プロットインポーネントで編集負荷が大きくなるため、インスタンスが持つフォーマット情報を参照しない暫定仕様とする  <br/>
        /// ２点目の編集も考慮して、システムイベント部分を外部化する
        /// </remarks>
        public static String GetDispSignalValueString(GraphPlotInfo plot, int signalIdx, Define.DISP_FORM_OF_SIGNAL_VALUE signalFormat,
                                                        bool isSavedCsv, String decimalFormat, bool fullString, EngValueConvert engValConf)
        {
            String wSignalValueStr = String.Empty;

            Define.DATA_TYPE wType = plot.GetType(signalIdx);

            // Same order as the five-argument overload. The conversion passed in replaces the
            // plot's own setting, and fullString stops string truncation.
            if (IsInvalidPlotAndGetString(wType, out wSignalValueStr)) { return wSignalValueStr; }

            //データ欠損かどうかを判定する
            if (plot.IsMissingData(signalIdx)) { return DATA_MISSING; }

            wSignalValueStr = ToDispSignalValueString(plot.GetValue(signalIdx),
                wType, signalFormat, isSavedCsv, decimalFormat, fullString, engValConf);

            return wSignalValueStr;
        }

        /// <summary>
        /// 調子検証用表示文字列取得処理で使用する汎用処理
        /// </summary>
        /// <param name="type">作成する文字列のもとになる変数の型</param>
        /// <param name="signalValueStr">表示文字列の文字列</param>
        /// <returns>表示文字列が取得済みの場合はtrue / そうでなければfalse</returns>
        public static bool IsInvalidPlotAndGetString(Define.DATA_TYPE type, out String signalValueStr)
        {
            bool retGetString = true;

            // A true return means signalValueStr is final. INVALID gives the label resource;
            // BINARY and the separator, confirm, cancel and exceed types give DATA_MISSING; NA
            // gives an empty string. Every other type returns false with an empty string so the
            // caller keeps formatting. Because BINARY is answered here, these callers never reach
            // the BINARY formatter.
            switch ( type )
            {
                //対象信号のグラフプロットのデータなし時の場合
                case Define.DATA_TYPE.INVALID:
                    signalValueStr = CommonMessageUtil.GetCommonResString("PLOT_KESSOKU_LABEL");
                    break;
                //未来数モード（未確定）等の時に返される文字列を作成する
                case Define.DATA_TYPE.BINARY:
                case Define.DATA_TYPE.SEPARATOR:
                case Define.DATA_TYPE.OVERFLOW_SEPARATOR:
                case Define.DATA_TYPE.CONFIRM:
                case Define.DATA_TYPE.CANCEL:
                case Define.DATA_TYPE.EXCEED_MAX:
                    signalValueStr = DATA_MISSING;
                    break;
                case Define.DATA_TYPE.NA:
                    signalValueStr = String.Empty;
                    break;
                default:
                    retGetString = false;
                    signalValueStr = String.Empty;
                    break;
            }

            return retGetString;
        }

        /// <summary>
        /// 表示用の値を表示文字列にして返却する
        /// </summary>
        /// <param name="sigVal">表示文字列を作成する対象の値</param>
        /// <param name="type">表示文字列を作成する対象の値のデータ型</param>
        /// <param name="dispForm">表示用データフォーマット</param>
        /// <param name="isSavedCsv">CSVデータ保存用文字列かどうか</param>
        /// <returns>変換された文字列</returns>
        public static String ToDispSignalValueString(object sigVal, Define.DATA_TYPE type, Define.DISP_FORM_OF_SIGNAL_VALUE dispForm, bool isSavedCsv)
        {
            // The shorter overloads pass an empty decimal format, fullString false, and no
            // conversion unless one is given.
            return ToDispSignalValueString(sigVal, type, dispForm, isSavedCsv, String.Empty, false, null );
        }

        /// <summary>
        /// 表示用の値を表示文字列にして返却する
        /// </summary>
        /// <param name="sigVal">表示文字列を作成する対象の値</param>
        /// <param name="type">表示文字列を作成する対象の値のデータ型</param>
        /// <param name="dispForm">表示用データフォーマット</param>
        /// <param name="isSavedCsv">CSVデータ保存用文字列かどうか</param>
        /// <param name="decimalFormat">浮動小数点数の表現フォーマット</param>
        /// <returns>変換された文字列</returns>
        public static String ToDispSignalValueString(object sigVal, Define.DATA_TYPE type, Define.DISP_FORM_OF_SIGNAL_VALUE dispForm, bool isSavedCsv, String decimalFormat)
        {
            return ToDispSignalValueString(sigVal, type, dispForm, isSavedCsv, decimalFormat, false, null);
        }

        /// <summary>
        /// 表示用の値を表示文字列にして返却する
        /// </summary>
        /// <param name="sigVal">表示文字列を作成する対象の値</param>
        /// <param name="type">表示文字列を作成する対象の値のデータ型</param>
        /// <param name="dispForm">表示用データフォーマット</param>
        /// <param name="isSavedCsv">CSVデータ保存用文字列かどうか</param>
        /// <param name="engValConf">値変換設定テーブル</param>
        /// <returns>変換された文字列</returns>
        public static String ToDispSignalValueString(object sigVal, Define.DATA_TYPE type,
            Define.DISP_FORM_OF_SIGNAL_VALUE dispForm, bool isSavedCsv, EngValueConvert engValConf)
        {
            return ToDispSignalValueString(sigVal, type, dispForm, isSavedCsv, String.Empty, false, engValConf);
        }
        /// <summary>
        /// 表示用の値を表示文字列にして返却する
        /// </summary>
        /// <param name="sigVal">表示文字列を作成する対象の値</param>
        /// <param name="type">表示文字列を作成する対象の値のデータ型</param>
        /// <param name="dispForm">表示用データフォーマット</param>
        /// <param name="isSavedCsv">CSVデータ保存用文字列かどうか</param>
        /// <param name="decimalFormat">浮動小数点数の表現フォーマット</param>
        /// <param name="engValConf">値変換設定テーブル</param>
        /// <returns>変換された文字列</returns>
        public static String ToDispSignalValueString(object sigVal, Define.DATA_TYPE type,
            Define.DISP_FORM_OF_SIGNAL_VALUE dispForm, bool isSavedCsv, String decimalFormat, EngValueConvert engValConf)
        {
            return ToDispSignalValueString(sigVal, type, dispForm, isSavedCsv, decimalFormat, false, engValConf);
        }
        /// <summary>
        /// 表示用の値を表示文字列にして返却する
        /// </summary>
        /// <param name="sigVal">表示文字列を作成する対象の値</param>
        /// <param name="type">表示文字列を作成する対象の値のデータ型</param>
        /// <param name="dispForm">表示用データフォーマット</param>
        /// <param name="isSavedCsv">CSVデータ保存用文字列かどうか</param>
        /// <param name="decimalFormat">浮動小数点数の表現フォーマット</param>
        /// <param name="fullString">省略しない文字列にするか</param>
        /// <param name="engValConf">値変換設定テーブル</param>
        /// <returns>変換された文字列</returns>
        public static String ToDispSignalValueString(object sigVal, Define.DATA_TYPE type,
            Define.DISP_FORM_OF_SIGNAL_VALUE dispForm, bool isSavedCsv, String decimalFormat, bool fullString, EngValueConvert engValConf)
        {
            String stringValue = String.Empty;
            try
            {
                // サポートしないデータ型の場合はブランクを返却する
                if (!supportTypes.Contains(type) ) {  return stringValue;  }

                // 表示用フォーマットが特定の値でない場合は処理を切り上げブランクを返却
                if (   dispForm != Define.DISP_FORM_OF_SIGNAL_VALUE.DEC
                    && dispForm != Define.DISP_FORM_OF_SIGNAL_VALUE.HEX
                    && dispForm != Define.DISP_FORM_OF_SIGNAL_VALUE.ASCII)
                {
                     // Only DEC, HEX and ASCII are accepted; anything else is logged and returns
                     // an empty string.
                     LogWriter.Error("GraphPlotInfo::ToDispSignalValueString() illegal dispForm. (dispForm = {0})", dispForm); 
                    return stringValue;
                }

                    // checkComplete records that ObjectToDouble has already run, and checkResult
                    // holds its outcome, so the FLOAT, DOUBLE and BCD formatters can skip parsing
                    // again. Both stay false when no conversion applies.
                    bool checkComplete = false; // 内部で変数チェック済みならTrue ※チェック無し時点でNone以外ならTrue
                    bool checkResult = false;   // 処理結果
                if (engValConf != null && engValConf.ConvertFlag != EngValueConvert.ConvetFlagType.NONE)
                {
                        //Bcd16とBcd32でマイナス値なら変換しない
                        if (!(((type == Define.DATA_TYPE.BCD16) || (type == Define.DATA_TYPE.BCD32))
                            && (Convert.ToInt32(sigVal) < 0))) {
                        Double convVal = 0.0;
                        checkResult = ObjectToDouble(sigVal, out convVal);
                        checkComplete = true;
                        // On success the converted number replaces the value and the type becomes
                        // DOUBLE, so the dispatch below uses the double formatter whatever the
                        // stored type was. On failure the original type stays and checkResult
                        // false is passed on.
                        if (checkResult)
                        {
                            //エンジニアリング値変換を行う
                            convVal = engValConf.ConvertValue((double)convVal);
                            sigVal = convVal;
                            type = Define.DATA_TYPE.DOUBLE;
                        }                            
                    }
                }

                // BIT型
                if (type == Define.DATA_TYPE.BIT)
                {
                    // The branches below are chosen by the possibly switched type, so after a
                    // successful conversion only the DOUBLE branch runs.
                    stringValue = ToDispSignalValueStringBit(sigVal, isSavedCsv);
                }
                // BYTE型
                else if (type == Define.DATA_TYPE.BYTE)
                {
                    stringValue = ToDispSignalValueStringByte(sigVal, dispForm, isSavedCsv);
                }
                // UBYTE型
                else if (type == Define.DATA_TYPE.UBYTE)
                {
                    stringValue = ToDispSignalValueStringUByte(sigVal, type, dispForm, isSavedCsv, decimalFormat, fullString, engValConf);
                }
                // WORD型
                else if (type == Define.DATA_TYPE.WORD)
                {
                    stringValue = ToDispSignalValueStringWord(sigVal, dispForm, isSavedCsv);
                }
                // UWORD型
                else if (type == Define.DATA_TYPE.UWORD)
                {
                    // UWORD values go to the DWord formatter, which reads them as UInt16.
                    stringValue = ToDispSignalValueStringDWord(sigVal, dispForm, isSavedCsv);
                }
                // LONG型
                else if (type == Define.DATA_TYPE.LONG)
                {
                    stringValue = ToDispSignalValueStringLong(sigVal, dispForm, isSavedCsv);
                }
                // ULONG型
                else if (type == Define.DATA_TYPE.ULONG)
                {
                    stringValue = ToDispSignalValueStringULong(sigVal, dispForm, isSavedCsv);
                }
                 //float型 //18740 add start
                else if (type == Define.DATA_TYPE.FLOAT)
                {
                    // If conversion was active but the value did not parse, FLOAT arrives here
                    // with checkComplete true and checkResult false, and the raw value is printed.
                    stringValue = ToDispSignalValueStringFloat(sigVal, isSavedCsv, decimalFormat, checkComplete, checkResult);
                } //18740 add end
                 //double型
                else if (type == Define.DATA_TYPE.DOUBLE) //#21527 Add
                {
                    stringValue = ToDispSignalValueStringDouble(sigVal, isSavedCsv, decimalFormat, checkComplete, checkResult);
                }
                // STRING型
                else if (type == Define.DATA_TYPE.STRING)
                {
                    stringValue = ToDispSignalValueStringString(sigVal, isSavedCsv, fullString);
                }
                // BINARY型
                else if (type == Define.DATA_TYPE.BINARY)
                {
                    // Reached through GetValueString and other direct calls; the GetDisp methods
                    // answer BINARY before this point.
                    stringValue = ToDispSignalValueStringBinary(sigVal);
                }
                //　#21527 Add Start
                else if (type == Define.DATA_TYPE.BCD16)
                {
                    stringValue = ToDispSignalValueStringBcd16(sigVal, checkComplete, checkResult);
                }
                else if (type == Define.DATA_TYPE.BCD32)
                {
                    stringValue = ToDispSignalValueStringBcd32(sigVal, checkComplete, checkResult);
                }
                //　#21527 Add End
            }
            catch (Exception ex)
            {
                //ログを出力
                LogWriter.Error(ex.Message);
                LogWriter.Error(ex.StackTrace);
                // Any exception from conversion or formatting, such as a null value or an invalid
                // cast, is logged and turned into an empty string.
                stringValue = String.Empty;
            }

            return stringValue;
        }

        /// <summary>
        /// 取得したObjectの変数型に応じて、doubleへのキャストを行う
        /// </summary>
        /// <param name="obj">キャストするオブジェクト</param>
        /// <param name="dVal">変換後のdoubleの値</param>
        /// <returns>true : キャスト成功 / false : キャスト失敗</returns>
        public static bool ObjectToDouble(object obj, out Double dVal)
        {
            // Unboxing must match the boxed type exactly, so each known numeric type gets its own
            // cast and always succeeds. Strings and any other type go through Double.TryParse,
            // whose result is returned. obj must be non-null. Example: a boxed UInt16 42 gives
            // 42.0 and true, while the string "abc" gives false.
            bool ret = true;
            //キャストは　Object → Double はNGなので、変換元の型を判定
            Type objType = obj.GetType();
            if (objType == typeShort) { dVal = (Int16)obj; }
            else if (objType == typeUShort) { dVal = (UInt16)obj; }
            else if (objType == typeInt) { dVal = (Int32)obj; }
            else if (objType == typeUInt) { dVal = (UInt32)obj; }
            else if (objType == typeFloat) { dVal = (float)obj; }
            else if (objType == typeDouble) { dVal = (double)obj; }
            else if (objType == typeString) { ret = Double.TryParse((String)obj, out dVal); }
            else { ret = Double.TryParse(obj.ToString(), out dVal); } //上記以外が入ってきた場合は、toStringでキャスト
            return ret;
        }

        /// <summary>
        /// 指定されたBITタイプのデータを表示文字列に変換する
        /// </summary>
        /// <param name="sigVal">表示文字列を作成する対象のデータ</param>
        /// <param name="isSavedCsv">CSVデータ保存用文字列かどうか</param>
        /// <returns></returns>
        protected static String ToDispSignalValueStringBit(object sigVal, bool isSavedCsv)
        {
            String stringValue = String.Empty;

            // On screen any value above 0 shows ON, and 0 or a negative value shows OFF; CSV
            // output keeps the number. Example: 1 gives "ON" on screen and "1" in CSV.
            // convertValString reads "ON" back as 1.
            Int16 val = Convert.ToInt16(sigVal);
            if (isSavedCsv)
            {
                stringValue = val.ToString();
            }
            else
            {
                if (val > 0) { stringValue = "ON"; }
                else { stringValue = "OFF"; }
            }

            return stringValue;
        }

        /// <summary>
        /// 指定されたBYTEタイプのデータを表示文字列に変換する
        /// </summary>
        /// <param name="sigVal">表示文字列を作成する対象のデータ</param>
        /// <param name="dispForm">データの表示フォーマット（十進数 / 十六進数 / ASCII）</param>
        /// <param name="isSavedCsv">CSVデータ保存用文字列かどうか</param>
        /// <returns></returns>
		protected static String ToDispSignalValueStringByte(object sigVal, Define.DISP_FORM_OF_SIGNAL_VALUE dispForm, bool isSavedCsv)
        {
            String stringValue = String.Empty;

            // The value is read as Int16, so HEX formatting of a negative value produces four hex
            // digits, and only the last two are kept. Example: -1 formats as FFFF and is cut to
            // FF.
            Int16 val = Convert.ToInt16(sigVal);
            if (dispForm == Define.DISP_FORM_OF_SIGNAL_VALUE.DEC)
            {
                stringValue = val.ToString();
            }
            else if (dispForm == Define.DISP_FORM_OF_SIGNAL_VALUE.HEX)
            {
                stringValue = val.ToString("X2");
                stringValue = (stringValue.Length > 2) ?stringValue.Substring(stringValue.Length -2) : stringValue;
               
            }
            else if (dispForm == Define.DISP_FORM_OF_SIGNAL_VALUE.ASCII)
            {
                // ASCII uses the same two trimmed hex digits, turns them into one byte and then
                // into one character. Example: 65 gives hex 41 and the text "A"; a byte outside
                // the printable range becomes a dot.
                String hex = val.ToString("X2");
                hex = (hex.Length > 2) ? hex.Substring(hex.Length - 2) : hex;
                byte[] bc = FromHexString(hex);
                char[] asciiChars = FromBytes(bc, isSavedCsv);
                stringValue = new string(asciiChars);
                if (isSavedCsv) { ConvertCsvField(ref stringValue); }
            }

            return stringValue;
        }

        /// <summary>
        /// 指定されたUBYTEタイプのデータを表示文字列に変換する
        /// </summary>
        /// <param name="sigVal">表示文字列を作成する対象のデータ</param>
        /// <param name="type">表示文字列を作成する対象のデータのデータ型</param>
        /// <param name="dispForm">データの表示フォーマット（十進数 / 十六進数 / ASCII）</param>
        /// <param name="isSavedCsv">CSVデータ保存用文字列かどうか</param>
        /// <param name="decimalFormat">浮動小数点数の表現フォーマット</param>
        /// <param name="fullString">省略しない文字列にするか</param>
        /// <param name="engValConf">値変換設定テーブル</param>
        /// <returns></returns>
		protected static String ToDispSignalValueStringUByte(object sigVal, Define.DATA_TYPE type,
			Define.DISP_FORM_OF_SIGNAL_VALUE dispForm, bool isSavedCsv, String decimalFormat,
            bool fullString, EngValueConvert engValConf)
        {
            String stringValue = String.Empty;

            // Read as UInt16. HEX pads to at least two digits without trimming, so 10 gives 0A and
            // 255 gives FF.
            UInt16 val = Convert.ToUInt16(sigVal);
            if (dispForm == Define.DISP_FORM_OF_SIGNAL_VALUE.DEC)
            {
                stringValue = val.ToString();
            }
            else if (dispForm == Define.DISP_FORM_OF_SIGNAL_VALUE.HEX)
            {
                stringValue = val.ToString("X2");
            }
            else if (dispForm == Define.DISP_FORM_OF_SIGNAL_VALUE.ASCII)
            {
                // ASCII turns the two hex digits into one byte and shows it through FromBytes,
                // just as for BYTE.
                byte[] bc = FromHexString(val.ToString("X2"));
                char[] asciiChars = FromBytes(bc, isSavedCsv);
                stringValue = new String(asciiChars);
                if (isSavedCsv) { ConvertCsvField(ref stringValue); }
            }

            return stringValue;
        }

        /// <summary>
        /// 指定されたWORDタイプのデータを表示文字列に変換する
        /// </summary>
        /// <param name="sigVal">表示文字列を作成する対象のデータ</param>
        /// <param name="dispForm">データの表示フォーマット（十進数 / 十六進数 / ASCII）</param>
        /// <param name="isSavedCsv">CSVデータ保存用文字列かどうか</param>
        /// <returns></returns>
		protected static String ToDispSignalValueStringWord(object sigVal, Define.DISP_FORM_OF_SIGNAL_VALUE dispForm, bool isSavedCsv)
        {
            String stringValue = String.Empty;

            // Read as Int16, so HEX always has four digits and negative values appear in two's
            // complement; for example, -2 gives FFFE.
            Int16 val = Convert.ToInt16(sigVal);
            if (dispForm == Define.DISP_FORM_OF_SIGNAL_VALUE.DEC)
            {
                stringValue = val.ToString();
                if (stringValue.Length > 11)
                {
                    stringValue = val.ToString("00.000E0");
                }
            }
            else if (dispForm == Define.DISP_FORM_OF_SIGNAL_VALUE.HEX)
            {
                stringValue = val.ToString("X4");
            }
            else if (dispForm == Define.DISP_FORM_OF_SIGNAL_VALUE.ASCII)
            {
                // ASCII turns the four hex digits into two bytes, and FromBytes reverses them so
                // the low byte is shown first. Example: 0x4142 gives the bytes 41 and 42 and the
                // text "BA".
                byte[] bc = FromHexString(val.ToString("X4"));
                char[] asciiChars = FromBytes(bc, isSavedCsv);
                stringValue = new String(asciiChars);
                if (isSavedCsv) { ConvertCsvField(ref stringValue); }
            }

            return stringValue;
        }

        /// <summary>
        /// 指定されたDWORDタイプのデータを表示文字列に変換する
        /// </summary>
        /// <param name="sigVal">表示文字列を作成する対象のデータ</param>
        /// <param name="dispForm">データの表示フォーマット（十進数 / 十六進数 / ASCII）</param>
        /// <param name="isSavedCsv">CSVデータ保存用文字列かどうか</param>
        /// <returns></returns>
        protected static String ToDispSignalValueStringDWord(object sigVal, Define.DISP_FORM_OF_SIGNAL_VALUE dispForm, bool isSavedCsv)
        {
            String stringValue = String.Empty;

            // Values are read as UInt16, and HEX has four digits. A value outside 0 to 65535
            // throws an OverflowException, which ToDispSignalValueString catches and turns into an
            // empty string.
            UInt16 val = Convert.ToUInt16(sigVal);
            if (dispForm == Define.DISP_FORM_OF_SIGNAL_VALUE.DEC)
            {
                stringValue = val.ToString();
                if (stringValue.Length > 11)
                {
                    stringValue = val.ToString("00.000E0");
                }
            }
            else if (dispForm == Define.DISP_FORM_OF_SIGNAL_VALUE.HEX)
            {
                stringValue = val.ToString("X4");
            }
            else if (dispForm == Define.DISP_FORM_OF_SIGNAL_VALUE.ASCII)
            {
                // ASCII shows two characters, low byte first, as in the WORD formatter.
                byte[] bc = FromHexString(val.ToString("X4"));
                char[] asciiChars = FromBytes(bc, isSavedCsv);
                stringValue = new String(asciiChars);
                if (isSavedCsv) { ConvertCsvField(ref stringValue); }
            }

            return stringValue;
        }

        /// <summary>
        /// 指定されたLONGタイプのデータを表示文字列に変換する
        /// </summary>
        /// <param name="sigVal">表示文字列を作成する対象のデータ</param>
        /// <param name="dispForm">データの表示フォーマット（十進数 / 十六進数 / ASCII）</param>
        /// <param name="isSavedCsv">CSVデータ保存用文字列かどうか</param>
        /// <returns></returns>
        protected static String ToDispSignalValueStringLong(object sigVal, Define.DISP_FORM_OF_SIGNAL_VALUE dispForm, bool isSavedCsv)
        {
            String stringValue = String.Empty;

            // Read as Int32. HEX and ASCII use eight digits, so ASCII shows four characters with
            // the lowest byte first; for example, 0x41424344 gives "DCBA".
            Int32 val = Convert.ToInt32(sigVal);
            if (dispForm == Define.DISP_FORM_OF_SIGNAL_VALUE.DEC)
            {
                stringValue = val.ToString();
                if (!isSavedCsv && stringValue.Length > 11)
                {
                    stringValue = val.ToString("00.000E0");
                }
            }
            else if (dispForm == Define.DISP_FORM_OF_SIGNAL_VALUE.HEX)
            {
                stringValue = val.ToString("X8");
            }
            else if (dispForm == Define.DISP_FORM_OF_SIGNAL_VALUE.ASCII)
            {
                byte[] bc = FromHexString(val.ToString("X8"));
                char[] asciiChars = FromBytes(bc, isSavedCsv);
                stringValue = new String(asciiChars);
                if (isSavedCsv) { ConvertCsvField(ref stringValue); }
            }

            return stringValue;
        }

        /// <summary>
        /// 指定されたULONGタイプのデータを表示文字列に変換する
        /// </summary>
        /// <param name="sigVal">表示文字列を作成する対象のデータ</param>
        /// <param name="dispForm">データの表示フォーマット（十進数 / 十六進数 / ASCII）</param>
        /// <param name="isSavedCsv">CSVデータ保存用文字列かどうか</param>
        /// <returns></returns>
		protected static String ToDispSignalValueStringULong(object sigVal, Define.DISP_FORM_OF_SIGNAL_VALUE dispForm, bool isSavedCsv)
        {
            String stringValue = String.Empty;

            // Read as UInt32; HEX and ASCII use eight digits, as in the LONG formatter.
            UInt32 val = Convert.ToUInt32(sigVal);
            if (dispForm == Define.DISP_FORM_OF_SIGNAL_VALUE.DEC)
            {
                stringValue = val.ToString();
                if (stringValue.Length > 11)
                {
                    stringValue = val.ToString("00.000E0");
                }
            }
            else if (dispForm == Define.DISP_FORM_OF_SIGNAL_VALUE.HEX)
            {
                stringValue = val.ToString("X8");
            }
            else if (dispForm == Define.DISP_FORM_OF_SIGNAL_VALUE.ASCII)
            {
                byte[] bc = FromHexString(val.ToString("X8"));
                char[] asciiChars = FromBytes(bc, isSavedCsv);
                stringValue = new String(asciiChars);
                if (isSavedCsv) { ConvertCsvField(ref stringValue); }
            }

            return stringValue;
        }

        /// <summary>
        /// 指定されたfloatタイプのデータを表示文字列に変換する
        /// </summary>
        /// <param name="sigVal">表示文字列を作成する対象のデータ</param>
        /// <param name="isSavedCsv">CSVデータ保存用文字列かどうか</param>
        /// <param name="decimalFormat">浮動小数点数の表現フォーマット</param>
        /// <returns></returns>
        protected static String ToDispSignalValueStringFloat(object sigVal, bool isSavedCsv, String decimalFormat,
                                                                bool checkComplete, bool checkResult)
        {
            String stringValue = String.Empty;

            //変数チェック済みで無い場合
            if (!checkComplete) {
                //doubleが取りうる値は、取得できればチェック結果OKとなる為、ダミーの変数へ格納する
                Double dVal = 0.0;
                // When nothing was checked upstream, ObjectToDouble decides whether the value
                // parses. The parsed number itself is discarded.
                checkResult = ObjectToDouble(sigVal, out dVal);
            }
            //数値に変換できない場合はそのまま文字列にする
            if (!checkResult)
            {
                // A value that cannot be read as a number is returned as its own ToString text.
                return sigVal.ToString();
            }
            float val = Convert.ToSingle(sigVal);
            //18740 change start
            if (float.IsNaN(val))
            {
                // NaN and the infinities get fixed words instead of the culture's symbols.
                stringValue = "NaN";
            }
            else if (float.IsPositiveInfinity(val))
            {
                stringValue = "Inf";
            }
            else if (float.IsNegativeInfinity(val))
            {
                stringValue = "-Inf";
            }
            else
            {
                // decimalFormat is a .NET numeric format string. Outside CSV output, text longer
                // than 11 characters is replaced by the exponent form with two integer digits.
                stringValue = (String.IsNullOrEmpty(decimalFormat)) ? val.ToString() : val.ToString(decimalFormat);

                if (!isSavedCsv && stringValue.Length > 11)
                {
                    stringValue = val.ToString("00.000E0");
                }
            }
            //18740 change end
            return stringValue;
        }

        /// <summary>
        /// 指定されたdoubleタイプのデータを表示文字列に変換する
        /// </summary>
        /// <param name="sigVal">表示文字列を作成する対象のデータ</param>
        /// <param name="isSavedCsv">CSVデータ保存用文字列かどうか</param>
        /// <param name="decimalFormat">浮動小数点数の表現フォーマット</param>
        /// <returns></returns>
        protected static String ToDispSignalValueStringDouble(object sigVal, bool isSavedCsv, String decimalFormat,
                                                                bool checkComplete, bool checkResult)
        {
            String stringValue = String.Empty;

            //変数チェック済みで無い場合
            if (!checkComplete)
            {
                //doubleが取りうる値は、取得できればチェック結果OKとなる為、ダミーの変数へ格納する
                Double dVal = 0.0;
                // As in the FLOAT formatter, ObjectToDouble decides parseability only when
                // ToDispSignalValueString did not already check.
                checkResult = ObjectToDouble(sigVal, out dVal);
            }
            //数値に変換できない場合はそのまま文字列にする
            if (!checkResult)
            {
                return sigVal.ToString();
            }
            Double val = Convert.ToDouble(sigVal);
            if (double.IsNaN(val))
            {
                stringValue = "NaN";
            }
            else if (double.IsPositiveInfinity(val))
            {
                stringValue = "Inf";
            }
            else if (double.IsNegativeInfinity(val))
            {
                stringValue = "-Inf";
            }
            else
            {
                // Example for screen output in a culture that uses a dot: 123456.789012 with no
                // format gives 13 characters, so it is shown as 12.346E4. CSV output keeps all 13
                // characters.
                stringValue = (String.IsNullOrEmpty(decimalFormat)) ? val.ToString() : val.ToString(decimalFormat);

                if (!isSavedCsv && stringValue.Length > 11)
                {
                    stringValue = val.ToString("00.000E0");
                }
            }

            return stringValue;
        }

        /// <summary>
        /// 指定された文字列型（ロット№などのSTRING型）のデータを表示文字列に変換する
        /// </summary>
        /// <param name="sigVal">表示文字列を作成する対象のデータ</param>
        /// <param name="isSavedCsv">CSVデータ保存用文字列かどうか</param>
        /// <param name="fullString">省略しない文字列にするか</param>
        /// <returns></returns>
        protected static String ToDispSignalValueStringString(object sigVal, bool isSavedCsv, bool fullString)
        {
            String stringValue = String.Empty;
            /* 文字列に対しフォーマットを指定しても効果がないので何もしない */
            stringValue = TrimNullString(sigVal.ToString());
            if (stringValue.Length > 12 && !isSavedCsv && !fullString)
            {
                stringValue = stringValue.Substring(0, 12) + "...";
            }

            if (isSavedCsv)
            {
                ConvertCsvField(ref stringValue);
            }
            return stringValue;
        }

        /// <summary>
        /// 指定されたバイナリ（BINARY型）のデータを表示文字列に変換する
        /// </summary>
        /// <param name="sigVal">表示文字列を作成する対象のデータ</param>
        /// <returns></returns>
        protected static String ToDispSignalValueStringBinary(object sigVal)
        {
            String stringValue = String.Empty;

            // The value must be a byte[]. Each byte becomes two uppercase hex digits with no
            // separator; for example, {0x0A, 0xFF} gives 0AFF.
            Byte[] wkByte = (byte[])sigVal;
            for (int i = 0; i < wkByte.Length; i++)
            {
                /* 指定された数値の16 進数表記の等価な文字列形式に変換　2桁0埋め */
                stringValue += wkByte[i].ToString("X2");
            }
            return stringValue;
        }

        /// <summary>
        /// 指定されたBCD16データを表示文字列に変換する
        /// </summary>
        /// <param name="sigVal">表示文字列を作成する対象のデータ</param>
        /// <returns></returns>
        /// #21527 Add Start
        protected static String ToDispSignalValueStringBcd16(object sigVal, bool checkComplete, bool checkResult)
        {
            String stringValue = String.Empty;
            if (!checkComplete) {
                Double dVal = 0.0;
                checkResult = ObjectToDouble(sigVal, out dVal);
            }

            if (!checkResult)
            {
                return sigVal.ToString();
            }

            // Negative values show DATA_MISSING, and other values print in decimal.
            // convertValString reads special string 0 back as Int16.MinValue, so that case shows
            // DATA_MISSING again.
            Int16 val = Convert.ToInt16(sigVal);
            if (val < 0) {
                stringValue = DATA_MISSING;
            } else {
                stringValue = val.ToString();
            }
            return stringValue;
        }

        /// <summary>
        /// 指定されたBCD32データを表示文字列に変換する
        /// </summary>
        /// <param name="sigVal">表示文字列を作成する対象のデータ</param>
        /// <returns></returns>
        protected static String ToDispSignalValueStringBcd32(object sigVal, bool checkComplete, bool checkResult)
        {
            String stringValue = String.Empty;

            if (!checkComplete)
            {
                Double dVal = 0.0;
                checkResult = ObjectToDouble(sigVal, out dVal);
            }

            if (!checkResult)
            {
                return sigVal.ToString();
            }

            // Same rule as for BCD16, applied to Int32, where Int32.MinValue is the value read
            // back from special string 0.
            Int32 val = Convert.ToInt32(sigVal);
            if (val < 0)
            {
                stringValue = DATA_MISSING;
            }
            else
            {
                stringValue = val.ToString();
            }
            return stringValue;
        }
        #region 分割すると処理が煩雑になるためGraphPlotInfoに実装された処理

        /// <summary>
        /// 16進数で表された文字列を、バイト配列に変換する
        /// </summary>
        /// <param name="str">16進数表記されたASCIIコードを含む文字列</param>
        /// <returns>変換後のバイトデータ</returns>
        private static byte[] FromHexString(String str)
        {
            // Reads two characters at a time as one hex byte, and ignores an odd trailing
            // character. Example: "4142" gives {0x41, 0x42}.
            int cnt = str.Length / 2;
            byte[] retVal = new byte[cnt];
            int charCnt = 0;
            for (int i = 0; i < cnt; i++)
            {
                retVal[i] = Convert.ToByte(str.Substring(charCnt, 2), 16);
                charCnt += 2;
            }
            return retVal;
        }

        /// <summary>
        /// 指定されたバイトデータ配列を、逆順に文字（char）の配列に変換する。表示できない文字はドットに置き換える
        /// </summary>
        /// <param name="bytes">配列に格納されているデータ</param>
        /// <param name="isSavedCsv">CSVデータ保存用文字列かどうか</param>
        /// <returns>変換後のデータ配列</returns>
        private static char[] FromBytes(byte[] bytes, bool isSavedCsv)
        {
            /* char型配列で指定サイズで初期化 */
            char[] chars = new char[bytes.Length];
            const int SPC = 32;
            const int TIL = 126;
            const int DOT = 46;
            int i = 0;
            // n walks from the end while i walks from the start, so the output reverses the byte
            // order. Codes below 32 or above 126 become a dot, so only printable ASCII remains.
            // Example: {0x42, 0x0A} gives ".B".
            int n = bytes.Length - 1;
		    /* 配列の長さまで繰り返し */
		    while(i < bytes.Length) {
				chars[i] = Convert.ToChar(bytes[n]);
				int ascii = chars[i];
				if(ascii < SPC || TIL < ascii)
				{
					chars[i] = (char)DOT;
				}
			    i++;
			    n--;
            }
		    return chars;
	    }

        /// <summary>
        /// CSVのフィールドとして出力できるよう、必要に応じてダブルクオートで囲み、改行をドットに置換する
        /// </summary>
        /// <param name="field">修正する文字列</param>
        private static void ConvertCsvField(ref String field)
        {
            // 「"」,「,」,「\r」,「\n」が含まれる場合、先頭が空白文字(\tと半角スペース)場合、末尾が空白文字の場合はダブルクオートで囲む
            if ( field.IndexOf('"') > -1 || field.IndexOf(',') > -1  || field.IndexOf('\r') > -1 ||
                 field.IndexOf('\n') > -1 || field.StartsWith(" ")   || field.StartsWith("\t")  ||
                 field.EndsWith(" ")      || field.EndsWith("\t") )
            {
                // 「"」ならば２つ重ねる
                if ( field.IndexOf('"') > -1 ) { field = field.Replace("\"", "\"\""); }
                // Quotes are doubled before the field is wrapped; for example, a"b becomes "a""b".
                field = "\"" + field + "\"";
            }
            //現行のCSV保存では改行を置換している為、置換しないCSV保存を実行した場合に改行後の文字も追記されてしまい、csvが損傷する。
            //改行の場合はドットに置換する
            if ( field.IndexOf('\n') > -1 ) { field = field.Replace("\n", "."); }
            // Line breaks are replaced after quoting, so x,<LF>y ends up as "x,.y" with the quotes
            // kept.
            if ( field.IndexOf('\r') > -1 ) { field = field.Replace("\r", "."); }
        }

        #endregion
    }
}
