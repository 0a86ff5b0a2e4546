/*
 * Converts graph plot records to and from one CSV line, and copies their header fields between
 * instances. The writer emits these in order: timestamp, logging index, trigger flag, server,
 * driver and group ids, two product triples (type, value, engineering conversion), pause flag,
 * sequence number, error code, bracketed log-enable bytes, nanoseconds, record index and link
 * value. It then adds four bracketed per-signal lists of types, values, missing flags and
 * conversion settings, giving columns 0 to 22. The reader splits a line and reads those columns
 * back by fixed position, so both sides must keep this order and FileUtil's string tables and
 * delimiters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Talsaro.App.Common;
using Talsaro.Utility.Log;

namespace Talsaro.App.Common
{
    public partial class GraphPlotInfo
    {
        /// <summary>
        /// Counts signal values only up to the first null slot, not all non-null slots. For val =
        /// {a, b, null, c} it returns 2, and it returns 0 when the array itself is null.
        /// </summary>
        public virtual int GetValueNum()
        {
            if (val == null)
            {
                return 0;
            }
            int num = 0;
            for (int i = 0; i < val.Length; ++i)
            {
                if (val[i] == null) { break; }
                num += 1;
            }
            return num;
        }

        /// <summary>
        /// Returns the capacity of the type array, not the number of filled signals, and the CSV
        /// writer uses it to bound its per-signal loop. A null type array throws here.
        /// </summary>
        public virtual int GetTypeLength()
        {
            return type.Length;
        }

        /// <summary>
        /// Builds a new instance carrying only header fields and the two product signals. Its
        /// per-signal type, value, missing and conversion arrays are left as the constructor
        /// creates them.
        /// </summary>
        public GraphPlotInfo CloneWithoutSignal()
        {
            GraphPlotInfo ret = new GraphPlotInfo();
            CopyWithoutSignal(this, ret);
            return ret;
        }

        /// <summary>
        /// Overwrites this instance's header and product fields from the given source while keeping
        /// this instance's own per-signal arrays.
        /// </summary>
        public void CopyWithoutSignalFrom(GraphPlotInfo from)
        {
            CopyWithoutSignal(from, this);
        }

        /// <summary>
        /// Reads only its parameters, so both copy entry points can use it. Products are copied
        /// through the getters and SetProductSignal, so each product's type, value and conversion
        /// travel together.
        /// </summary>
        private void CopyWithoutSignal(GraphPlotInfo from, GraphPlotInfo to)
        {
            to.DateTimeGMT = from.DateTimeGMT;
            to.DriverId = from.DriverId;
            to.GroupId = from.GroupId;
            PRODUCT_INDEX product_no = PRODUCT_INDEX.LOT_NO;
            PRODUCT_INDEX lot_type = PRODUCT_INDEX.LOT_TYPE;
            to.SetProductSignal(product_no, from.GetType(product_no), from.GetValue(product_no), from.GetEngValConf(product_no));
            to.SetProductSignal(lot_type, from.GetType(lot_type), from.GetValue(lot_type), from.GetEngValConf(lot_type));
            to.ServerId = from.ServerId;
            to.TriggerOccurredFlag = from.TriggerOccurredFlag;
            to.DataLoggingIndex = from.DataLoggingIndex;
            to.PauseOn = from.PauseOn;
            to.SeqNo = from.SeqNo;
            to.ErrorCode = from.ErrorCode;
            // The log-enable bytes are cloned so that later writes to one instance's array do not
            // show in the other. A null source stays null.
            to.LogEnabledFlag = (from.LogEnabledFlag == null) ? null : (byte[])from.LogEnabledFlag.Clone();
            to.NanoSecond = from.NanoSecond;
            to.RecordIndex = from.RecordIndex;
            to.LinkDataValue = from.LinkDataValue;
        }

        /// <summary>
        /// Cuts a string at its first NUL character, so "AB\0C" becomes "AB". A string with no NUL
        /// is returned as is, and a null argument throws from IndexOf.
        /// </summary>
        private static string TrimNullString(string value)
        {
            string str;

            int index = value.IndexOf('\0');
            if (index >= 0)
            {
                str = value.Substring(0, index);
            }
            else
            {
                str = value;
            }

            return str;
        }

        /// <summary>
        /// オブジェクト変数の同名データの型を、全て第一引数の型に変更する処理
        /// </summary>
        /// <param name="signalType">変更したい型を指定する</param>
        /// <param name="signalIndex">n:指定位置以降の信号を変更する / 0:全てのtypeに変更</param>
        /// <param name="signalCnt">変更したい数を指定する</param>
        public bool ChangeSignalType(Define.DATA_TYPE signalType, int signalIndex, int signalCnt)
        {
            // A negative start or a non-positive count returns false without changing anything.
            // Otherwise the loop rewrites entries from signalIndex up to, but not including,
            // signalCnt, so (type, 2, 5) changes entries 2, 3 and 4. A start at or beyond
            // signalCnt changes no signal entry but still returns true.
            if (signalIndex < 0) {
                return false;
            }
            if (signalCnt <= 0) {
                return false;
            }

            for (int index = signalIndex; index < signalCnt; index++)
            {
                type[index] = signalType;
            }

            // Product slots still set to NA are left alone, so an unused product does not acquire
            // a type. Used products take the new type as well.
            if (productType[0] != Define.DATA_TYPE.NA)
            {
                productType[0] = signalType;
            }
            if (productType[1] != Define.DATA_TYPE.NA)
            {
                productType[1] = signalType;
            }

            return true;
        }

        public bool ObjectCopy(GroupConfig from_gc, int[] signalList, GraphPlotInfo from, GraphPlotInfo to)
        {
            // Copies the first SignalCount signal slots plus all header and product fields from
            // one instance to another, without touching this instance. from_gc is read before the
            // try block, so a null argument propagates instead of returning false.
            if (from_gc.SignalCount <= 0
               )
            {
                return false;
            }
            try
            {
                // Each slot index must exist in all four arrays of both instances. An out-of-range
                // index throws, is logged and returns false, but the slots and fields copied
                // before it stay changed.
                for (int i = 0; i < from_gc.SignalCount; ++i)
                {
                    to.type[i] = from.type[i];
                    to.val[i] = from.val[i];
                    to.missing[i] = from.missing[i];
                    to.engValConf[i] = from.engValConf[i];
                }
                to.DataLoggingIndex = from.DataLoggingIndex;
                to.TriggerOccurredFlag = from.TriggerOccurredFlag;
                to.ServerId = from.ServerId;
                to.DriverId = from.DriverId;
                to.GroupId = from.GroupId;
                to.DateTimeGMT = from.DateTimeGMT;
                PRODUCT_INDEX product_no = PRODUCT_INDEX.LOT_NO;
                PRODUCT_INDEX lot_type = PRODUCT_INDEX.LOT_TYPE;
                to.SetProductSignal(product_no, from.GetType(product_no), from.GetValue(product_no), from.GetEngValConf(product_no));
                to.SetProductSignal(lot_type, from.GetType(lot_type), from.GetValue(lot_type), from.GetEngValConf(lot_type));
                to.PauseOn = from.PauseOn;
                to.SeqNo = from.SeqNo;
                to.ErrorCode = from.ErrorCode;
                if (from.LogEnabledFlag == null)
                {
                    to.LogEnabledFlag = null;
                }
                else
                {
                    to.LogEnabledFlag = (byte[])from.LogEnabledFlag.Clone();
                }
                to.NanoSecond = from.NanoSecond;
                to.RecordIndex = from.RecordIndex;
                to.LinkDataValue = from.LinkDataValue;
            }
            catch (Exception e)
            {
                 LogWriter.Error("GraphPlotInfo::ObjectCopy() catch Exception={0}", e.Message); 
                return false;
            }
            return true;
        }

        /// <summary>
        /// Serialises the given info, not this instance, into one line. Any exception while
        /// building it is logged and yields an empty string rather than a partial line.
        /// </summary>
        public string convertGraphPlotInfoToCSVString(GraphPlotInfo info)
        {
            string csvString = string.Empty;
            int cnt;
            int length = info.GetTypeLength();
            try
            {
                // Milliseconds are appended separately and padded to three digits, so 7 ms prints
                // as .007 after the seconds.
                csvString = csvString + String.Format("{0:yyyy/MM/dd HH:mm:ss}.{1:000}", info.DateTimeGMT, info.DateTimeGMT.Millisecond) + FileUtil.CSV_DELIMITER;
                // A null logging index leaves the column empty, which the reader turns back into
                // null.
                if (info.DataLoggingIndex.HasValue) csvString = csvString + info.DataLoggingIndex.ToString();
                csvString = csvString + FileUtil.CSV_DELIMITER;
                csvString = csvString + info.TriggerOccurredFlag.ToString() + FileUtil.CSV_DELIMITER;
                csvString = csvString + info.ServerId.ToString() + FileUtil.CSV_DELIMITER;
                csvString = csvString + info.DriverId.ToString() + FileUtil.CSV_DELIMITER;
                csvString = csvString + info.GroupId.ToString() + FileUtil.CSV_DELIMITER;
                csvString = csvString + ConvertProductToString(info, PRODUCT_INDEX.LOT_NO);
                csvString = csvString + FileUtil.CSV_DELIMITER;
                csvString = csvString + ConvertProductToString(info, PRODUCT_INDEX.LOT_TYPE);
                csvString = csvString + FileUtil.CSV_DELIMITER;
                if (info.PauseOn) { csvString = csvString + FileUtil.CSV_TRUE_STRING; } else { csvString = csvString + FileUtil.CSV_FALSE_STRING; }
                csvString = csvString + FileUtil.CSV_DELIMITER;
                csvString = csvString + info.SeqNo.ToString() + FileUtil.CSV_DELIMITER;
                csvString = csvString + info.ErrorCode.ToString() + FileUtil.CSV_DELIMITER;
                // A null flag array leaves the column empty and reads back as null. An empty array
                // writes only the brackets and reads back as a zero-length array.
                if (info.LogEnabledFlag != null)
                {
                    int logEnabledCnt = info.LogEnabledFlag.Length;
                    csvString = csvString + FileUtil.CSV_LEFT_PARENTHESES_ARRAY;
                    for (cnt = 0; cnt < logEnabledCnt; ++cnt)
                    {
                        // Each byte is written as its decimal number, matching the Byte.Parse used
                        // when reading.
                        csvString = csvString + (int)info.LogEnabledFlag[cnt];
                        if (cnt != logEnabledCnt - 1) csvString = csvString + FileUtil.CSV_ARRAY_DELIMITER;
                    }
                    csvString = csvString + FileUtil.CSV_RIGHT_PARENTHESES_ARRAY;
                }
                csvString = csvString + FileUtil.CSV_DELIMITER;
                csvString = csvString + info.NanoSecond.ToString() + FileUtil.CSV_DELIMITER;
                csvString = csvString + info.RecordIndex.ToString() + FileUtil.CSV_DELIMITER;
                csvString = csvString + info.LinkDataValue.ToString() + FileUtil.CSV_DELIMITER;
                // The four per-signal lists are built in one pass so their entries stay aligned by
                // index. Delimiters go only between entries, so three signals give three items and
                // two delimiters in each list.
                String sType = FileUtil.CSV_LEFT_PARENTHESES_ARRAY;
                String sVal = FileUtil.CSV_LEFT_PARENTHESES_ARRAY;
                String sMissing = FileUtil.CSV_LEFT_PARENTHESES_ARRAY;
                String sEngVal = FileUtil.CSV_LEFT_PARENTHESES_ARRAY; // #18883, #4574 add
                for (cnt = 0; cnt < length; ++cnt)
                {
                    sType += ConvertTypeToString(info, cnt);
                    // The value is formatted in decimal form for the slot's own type, which lets
                    // the reader parse it back with that same type.
                    sVal += ConvertValueToString(info, cnt, info.GetType(cnt));
                    sMissing += ConvertMissingString(info, cnt);
                    sEngVal += ConvertEngValToString(info, cnt); // #18883, #4574 add
                    if (cnt != length - 1)
                    {
                        sType += FileUtil.CSV_ARRAY_DELIMITER;
                        sVal += FileUtil.CSV_ARRAY_DELIMITER;
                        sMissing += FileUtil.CSV_ARRAY_DELIMITER;
                        sEngVal += FileUtil.CSV_ARRAY_DELIMITER; // #18883, #4574 add
                    }
                }
                sType += FileUtil.CSV_RIGHT_PARENTHESES_ARRAY;
                sVal += FileUtil.CSV_RIGHT_PARENTHESES_ARRAY;
                sMissing += FileUtil.CSV_RIGHT_PARENTHESES_ARRAY;
                sEngVal += FileUtil.CSV_RIGHT_PARENTHESES_ARRAY; // #18883, #4574 add
                // The conversion list is the last column, so no delimiter follows it.
                csvString = csvString + sType + FileUtil.CSV_DELIMITER + sVal + FileUtil.CSV_DELIMITER + sMissing + FileUtil.CSV_DELIMITER + sEngVal;
            }
            catch (Exception e)
            {
                 LogWriter.Error("GraphPlotInfo::convertGraphPlotInfoToCSVString() catch Exception={0}, StackTrace=<{1}>", e.Message, e.StackTrace); 
                csvString = string.Empty;
            }
            return csvString;
        }

        /// <summary>
        /// Writes a product as three delimited fields: type, value and conversion settings. A null
        /// value becomes an empty string before ToString, so an unset product still yields all
        /// three fields that ConvertCSVStringToProduct reads at fixed columns.
        /// </summary>
        private static string ConvertProductToString(GraphPlotInfo info, PRODUCT_INDEX productIdx)
        {
            Define.DATA_TYPE type = info.GetType(productIdx);
            object val = info.GetValue(productIdx);
            val = val == null ? string.Empty : val;
            string ret;
            string sType = ConvertTypeToString(type);
            string sVal = ConvertValueToString(type, val.ToString());
            string sEngVal = ConvertEngValToString(info.GetEngValConf(productIdx));
            ret = string.Format("{0}{1}{2}{3}{4}", sType, FileUtil.CSV_DELIMITER, sVal, FileUtil.CSV_DELIMITER, sEngVal);
            return ret;
        }

        private static string ConvertTypeToString(GraphPlotInfo info, int cnt)
        {
            string str = "";
            Define.DATA_TYPE wType = info.GetType(cnt);
            str = ConvertTypeToString(wType);
            return str;
        }

        /// <summary>
        /// The two separator kinds have their own strings. Every other type is looked up in
        /// CSV_TYPE_STRING by its enum value, so that table's order must match the enum;
        /// convertTypeString does the reverse lookup.
        /// </summary>
        private static string ConvertTypeToString(Define.DATA_TYPE dataType)
        {
            String str;

            switch (dataType)
            {
                case Define.DATA_TYPE.OVERFLOW_SEPARATOR:
                    str = FileUtil.CSV_TYPE_STRING_OVERFLOW_SEPARATOR;
                    break;
                case Define.DATA_TYPE.SEPARATOR:
                    str = FileUtil.CSV_TYPE_STRING_SEPARATOR;
                    break;
                default:
                    // An enum value outside the table throws here, which the CSV writer catches
                    // and turns into an empty line.
                    str = FileUtil.CSV_TYPE_STRING[(int)dataType];
                    break;
            }

            return str;
        }

        private static string ConvertValueToString(GraphPlotInfo info, int cnt, Define.DATA_TYPE dataType)
        {

            string str = "";
            string s = info.GetValueString(cnt, Define.DISP_FORM_OF_SIGNAL_VALUE.DEC);

            str = ConvertValueToString(dataType, s);

            return str;
        }

        /// <summary>
        /// Null or empty input gives an empty string, and only STRING values are cleaned. The text
        /// is turned into Shift_JIS bytes, processed over the full byte length and then passed
        /// through FileUtil's control-string conversion. Values of other types pass through
        /// unchanged.
        /// </summary>
        private static string ConvertValueToString(Define.DATA_TYPE dataType, string value)
        {
            string str = "";

            if (!String.IsNullOrEmpty(value))
            {
                if (dataType == Define.DATA_TYPE.STRING)
                {
                    string s2 = value;
                    //文字列をバイトに変換
                    byte[] b = AsciiCharsUtil.StringToByte(s2, "shift_jis");
                    int count = 0;
                    //asciiコードが特定の数値以下の場合は文字列を空白に置き換える
                    s2 = AsciiCharsUtil.ReplaceAsciiChars(b, "shift_jis", ref count, b.Length, true);
                    s2 = FileUtil.ConvertControlString(s2);
                    str = s2;
                }
                else
                {
                    str = value;
                }
            }

            return str;

        }

        /// <summary>
        /// Writes FileUtil's true or false string for the slot's missing flag, the same pair that
        /// convertBoolString reads back.
        /// </summary>
        private static string ConvertMissingString(GraphPlotInfo info, int cnt)
        {
            string str = "";

            bool b = info.IsMissingData(cnt);
            str = (b) ? FileUtil.CSV_TRUE_STRING : FileUtil.CSV_FALSE_STRING;
                
            return str;
        }

        private static string ConvertEngValToString(GraphPlotInfo info, int cnt)
        {
            EngValueConvert engValConf = info.GetEngValConf(cnt);
            return ConvertEngValToString(engValConf);
        }
        /// <summary>
        /// A null setting is treated as the shared NONE instance. With no conversion the field
        /// stays empty, which ConvertEngValString reads back as NONE. Otherwise six members are
        /// joined by the member delimiter: flag number, scale, PLC max and min, and engineering max
        /// and min.
        /// </summary>
        private static string ConvertEngValToString(EngValueConvert engVal)
        {
            string str = "";
            engVal = (engVal == null) ? EngValueConvertHolder.ENG_VALUE_TYPE_NONE : engVal;
            if (engVal.ConvertFlag != EngValueConvert.ConvetFlagType.NONE)
            {
                str = string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}",
                    (int)engVal.ConvertFlag, FileUtil.CSV_MEMBER_DELIMITER,
                    engVal.Scale, FileUtil.CSV_MEMBER_DELIMITER,
                    engVal.PlcValueMax, FileUtil.CSV_MEMBER_DELIMITER,
                    engVal.PlcValueMin, FileUtil.CSV_MEMBER_DELIMITER,
                    engVal.EngValueMax, FileUtil.CSV_MEMBER_DELIMITER,
                    engVal.EngValueMin);
            }

            return str;

        }

        /// <summary>
        /// Parses one line in the writer's layout into wGraphPlotInfo by fixed column position. Any
        /// parse or index failure is logged and rethrown, so the caller learns that the target may
        /// be only partly filled.
        /// </summary>
        public void convertCSVStringToGraphPlotInfo(string csvString, ref GraphPlotInfo wGraphPlotInfo)
        {
            string[] lineItems;

            try
            {
                //CSVの行を項目ごとに分割
                lineItems = FileUtil.SplitCsvString(csvString, FileUtil.DEFAULT_ENCODING);
                // DateTimeGMT
                wGraphPlotInfo.DateTimeGMT = convertDateString(lineItems[0]);

                // DataLoggingIndex
                if (string.IsNullOrEmpty(lineItems[1]))
                {
                    // An empty column means no logging index, mirroring the writer.
                    wGraphPlotInfo.dataLoggingIndex = null;
                }
                else
                {
                    wGraphPlotInfo.dataLoggingIndex = UInt32.Parse(lineItems[1]);
                }
                // HsdlTriggerCondition
                wGraphPlotInfo.triggerOccurredFlag = convertHsdlTriggerConditionString(lineItems[2]);

                // serverID,driverID,groupID
                wGraphPlotInfo.serverId = Int32.Parse(lineItems[3]);
                wGraphPlotInfo.driverId = Int32.Parse(lineItems[4]);
                wGraphPlotInfo.groupId = Int32.Parse(lineItems[5]);

                // lotNo, lotNoType
                ConvertCSVStringToProduct(ref wGraphPlotInfo, lineItems, PRODUCT_INDEX.LOT_NO);
                // Products occupy columns 6 to 11. A product whose type column is empty or NA is
                // skipped and keeps its current value in the target.
                ConvertCSVStringToProduct(ref wGraphPlotInfo, lineItems, PRODUCT_INDEX.LOT_TYPE);

                // PauseOn
                wGraphPlotInfo.pauseOn = convertBoolString(lineItems[12]);
                // Seq
                wGraphPlotInfo.seqNo = UInt32.Parse(lineItems[13]);
                // ErrorCode
                wGraphPlotInfo.errorCode = Int32.Parse(lineItems[14]);
                // LogEnabledFlag 文字列をUnicodeでbyte[]に変換する
                if (String.IsNullOrEmpty( lineItems[15]))
                {
                    wGraphPlotInfo.logEnabledFlag = null;
                }
                else
                {
                    // Strips one character from each end, the array brackets the writer adds, so a
                    // field of n characters keeps its inner n - 2.
                    string wkFlag = lineItems[15].Substring(1, lineItems[15].Length - 2);
                    // An empty inside becomes a zero-length array. Otherwise the items are split
                    // on the first character of the array delimiter and each is parsed as a byte,
                    // so a value above 255 throws.
                    Byte[] logEnabledFlagArray = (wkFlag.Length == 0) ? new Byte[0] : Array.ConvertAll(wkFlag.Split(FileUtil.CSV_ARRAY_DELIMITER[0]), Byte.Parse);
                    wGraphPlotInfo.logEnabledFlag = logEnabledFlagArray;
                }
                //#17885 Change Start
                wGraphPlotInfo.nanoSecond = UInt32.Parse(lineItems[16]);
                wGraphPlotInfo.recordIndex = UInt32.Parse(lineItems[17]);
                // The link value is parsed as a 16-bit unsigned number, so text above 65535 throws
                // and aborts the whole parse.
                wGraphPlotInfo.linkDataValue = UInt16.Parse(lineItems[18]);
                //#17885 Change End
                // 以降信号ごとに分割
                string wkLine = lineItems[19].Remove(lineItems[19].Length - 1, 1);
                // Like the flag column, each per-signal list has its last and then its first
                // character removed before splitting.
                wkLine = wkLine.Remove(0, 1);
                string[] stArrayTypes = FileUtil.SplitCsvStringForPipeline(wkLine, FileUtil.DEFAULT_ENCODING, 0);

                wkLine = lineItems[20].Remove(lineItems[20].Length - 1, 1);
                wkLine = wkLine.Remove(0, 1);
                // The value list is split with the type count passed in, unlike the other three
                // lists.
                string[] stArrayValues = FileUtil.SplitCsvStringForPipeline(wkLine, FileUtil.DEFAULT_ENCODING, stArrayTypes.Length);

                wkLine = lineItems[21].Remove(lineItems[21].Length - 1, 1);
                wkLine = wkLine.Remove(0, 1);
                string[] stArrayMissings = FileUtil.SplitCsvStringForPipeline(wkLine, FileUtil.DEFAULT_ENCODING, 0);

                wkLine = lineItems[22].Remove(lineItems[22].Length - 1, 1);
                wkLine = wkLine.Remove(0, 1);
                string[] stArrayEngVals = FileUtil.SplitCsvStringForPipeline(wkLine, FileUtil.DEFAULT_ENCODING, 0);

                // The type list decides how many signals are read. The value, missing and
                // conversion lists are indexed by the same i and must have at least as many
                // entries, or the index throws and the whole parse fails.
                for (int i = 0; i < stArrayTypes.Length; i++)
                {
                    Define.DATA_TYPE type = convertTypeString(stArrayTypes[i]);
                    object val = convertValString(stArrayValues[i], type);
                    bool missing = convertBoolString(stArrayMissings[i]);
                    EngValueConvert engVal = ConvertEngValString(stArrayEngVals[i]);
                    // Signals are stored into this instance's arrays through AddPlcSignal, each
                    // value already parsed for its own type.
                    AddPlcSignal(i, type, val, missing, engVal);
                }
                // The target then takes references to this instance's arrays, so both objects
                // share the same signal arrays afterwards and a later change through one shows in
                // the other.
                wGraphPlotInfo.type = this.type;
                wGraphPlotInfo.val = this.val;
                wGraphPlotInfo.missing = this.missing;
                wGraphPlotInfo.engValConf = this.engValConf; // #18883, #4574 add
            }
            catch (Exception e)
            {
                 LogWriter.Error("GraphPlotInfo::convertCSVStringToGraphPlotInfo() catch Exception={0}, StackTrace=<{1}>", e.Message, e.StackTrace); 
                throw;
            }
        }

        /// <summary>
        /// プロダクト情報の情報作成処理。作成されたプロダクト情報はGraphPlotInfoのメンバ変数に格納される。
        /// </summary>
        /// <param name="wGraphPlotInfo">ConvertCSVStringToGraphPlotInfo内で作成されるGraphPlotInfoのインスタンス</param>
        /// <param name="lineItems">プロダクト情報を抽出する文字列</param>
        /// <param name="productIdx">取得したいプロダクト情報のインデックス番号</param>
        private void ConvertCSVStringToProduct(ref GraphPlotInfo wGraphPlotInfo, string[] lineItems, PRODUCT_INDEX productIdx)
        {
            // Any index other than LOT_NO falls to the LOT_TYPE columns.
            int typeIdx = (productIdx == PRODUCT_INDEX.LOT_NO) ? 6 : 9;       // LotNoの場合：6、LotTypeの場合：9
            int valIdx = (productIdx == PRODUCT_INDEX.LOT_NO) ? 7 : 10;       // LotNoの場合：7、LotTypeの場合：10
            int engValConfIdx = (productIdx == PRODUCT_INDEX.LOT_NO) ? 8 : 11;  // LotNoの場合：8、LotTypeの場合：11

            String typeString = lineItems[typeIdx];
            String valueString = lineItems[valIdx] ;
            String engValConfString = lineItems[engValConfIdx] ;

            // An empty or NA type leaves the target's product untouched, with no SetProductSignal
            // call. An unknown type string gives IndexOf's -1 cast to the enum, which is not NA,
            // so parsing goes on.
            if (String.IsNullOrEmpty(typeString) || convertTypeString( typeString ) == Define.DATA_TYPE.NA) { return; }
	
            Define.DATA_TYPE type = convertTypeString(typeString);
            object val = convertValString(valueString, type);
            EngValueConvert engVal = ConvertEngValString(engValConfString);
            wGraphPlotInfo.SetProductSignal(productIdx, type, val, engVal);
        }


        /// <summary>
        /// Empty text maps to the shared NONE setting, matching what the writer emits when no
        /// conversion is set. Otherwise exactly six member-delimited items are required, and any
        /// other count is logged and also returns NONE. Each numeric item is parsed as DOUBLE, so
        /// unparsable text becomes 0.0 and special strings can give infinities or NaN.
        /// </summary>
        private EngValueConvert ConvertEngValString(string engItemString)
        {
            if (String.IsNullOrEmpty(engItemString))
            {
                return EngValueConvertHolder.ENG_VALUE_TYPE_NONE;
            }

            //区切り文字として分割
            EngValueConvert ret;
            string[] items = engItemString.Split(FileUtil.CSV_MEMBER_DELIMITER.ToCharArray());
            if (items.Length != 6)
            {
                 LogWriter.Error("GraphPlotInfo::ConvertEngValString() insufficient items. engItemString =<{0}>", engItemString); 
                return EngValueConvertHolder.ENG_VALUE_TYPE_NONE;
            }
            ret = EngValueConvertHolder.GetInstance(
                            ConvertConvertFlagTypeString(items[0]),
                            (double)convertValString(items[1], Define.DATA_TYPE.DOUBLE),
                            (double)convertValString(items[2], Define.DATA_TYPE.DOUBLE),
                            (double)convertValString(items[3], Define.DATA_TYPE.DOUBLE),
                            (double)convertValString(items[4], Define.DATA_TYPE.DOUBLE),
                            (double)convertValString(items[5], Define.DATA_TYPE.DOUBLE)
                        );
            return ret;
        }

        /// <summary>
        /// Non-numeric text and any number other than the two known conversion kinds both map to
        /// NONE, so unexpected values turn conversion off instead of producing an undefined enum
        /// value.
        /// </summary>
        private EngValueConvert.ConvetFlagType ConvertConvertFlagTypeString(string convertFlag)
        {
            int flgNr;
            if (!int.TryParse(convertFlag, out flgNr))
            {
                flgNr = (int)EngValueConvert.ConvetFlagType.NONE;
            }
            switch ((EngValueConvert.ConvetFlagType)flgNr)
            {
                case EngValueConvert.ConvetFlagType.RANGE_CONVERT:
                    return EngValueConvert.ConvetFlagType.RANGE_CONVERT;
                case EngValueConvert.ConvetFlagType.ENG_VALUE_CONVERT:
                    return EngValueConvert.ConvetFlagType.ENG_VALUE_CONVERT;
                default:
                    return EngValueConvert.ConvetFlagType.NONE;
            }
        }

        private DateTime convertDateString(string sDate)
        {
            DateTime dt = DateUtil.ConvertStrToDateTime(sDate);

            return dt;
        }

        /// <summary>
        /// Only the first three table strings are recognised. Any other text, including empty text,
        /// yields ONOFF.
        /// </summary>
        private Define.HsdlTriggerCondition convertHsdlTriggerConditionString(string sCond)
        {
            if (sCond.CompareTo(FileUtil.CSV_HSDL_TRIGGER_CONDITION_STRING[0]) == 0)
            {
                return Define.HsdlTriggerCondition.NONE;
            }
            else if (sCond.CompareTo(FileUtil.CSV_HSDL_TRIGGER_CONDITION_STRING[1]) == 0)
            {
                return Define.HsdlTriggerCondition.ON;
            }
            else if (sCond.CompareTo(FileUtil.CSV_HSDL_TRIGGER_CONDITION_STRING[2]) == 0)
            {
                return Define.HsdlTriggerCondition.OFF;
            }

            return Define.HsdlTriggerCondition.ONOFF;
        }

        /// <summary>
        /// Reverses ConvertTypeToString by checking the separators first, then casting the text's
        /// index in CSV_TYPE_STRING to the type. Text not in the table yields -1 cast to the enum.
        /// </summary>
        private Define.DATA_TYPE convertTypeString(string sType)
        {
            if (sType.CompareTo(FileUtil.CSV_TYPE_STRING_OVERFLOW_SEPARATOR) == 0) return Define.DATA_TYPE.OVERFLOW_SEPARATOR;
            if (sType.CompareTo(FileUtil.CSV_TYPE_STRING_SEPARATOR) == 0) return Define.DATA_TYPE.SEPARATOR;
            else
            {
                int index = Array.IndexOf(FileUtil.CSV_TYPE_STRING, sType);
                return (Define.DATA_TYPE)index;
            }
        }

        /// <summary>
        /// Parses text for one data type. For most types a failed parse leaves the default 0
        /// instead of failing. For FLOAT, DOUBLE and the BCD types, a null string reaching
        /// getSpecialStringIndex throws, is caught and logged, and null is returned.
        /// </summary>
        public static object convertValString(string sVal, Define.DATA_TYPE valType)
        {
            object oVal = null;

            try
            {
                switch (valType)
                {
                    case Define.DATA_TYPE.BIT:
                    case Define.DATA_TYPE.WORD:
                    case Define.DATA_TYPE.BYTE:
                        // BIT, WORD and BYTE all become a 16-bit value. BIT also accepts the text
                        // ON as 1, and any other unparsable text gives 0.
                        short s = 0;
                        if (!Int16.TryParse(sVal, out s))
                        {
                            if (valType == Define.DATA_TYPE.BIT)
                            {
                                if (sVal == "ON")
                                {
                                    s = 1;
                                }
                            }
                        }
                        oVal = s;
                        break;
                    case Define.DATA_TYPE.FLOAT:
                        float f = 0.0f;
                        if (!float.TryParse(sVal, out f))
                        {
                            // Unparsable text is looked up in the special output strings: index 1
                            // gives positive infinity, 2 negative infinity and 3 NaN, while
                            // anything else leaves 0.
                            switch (getSpecialStringIndex(sVal))
                            {
                                case 1:
                                    f = float.PositiveInfinity;
                                    break;
                                case 2:
                                    f = float.NegativeInfinity;
                                    break;
                                case 3:
                                    f = float.NaN;
                                    break;
                                default:
                                    break;
                            }
                        }
                        oVal = f;
                        break;
                    case Define.DATA_TYPE.STRING:
                        string s2 = sVal;
                        oVal = s2;
                        break;
                    case Define.DATA_TYPE.ULONG:
                        UInt32 ul = 0;
                        // A failed parse, such as a negative number or empty text, leaves 0.
                        UInt32.TryParse(sVal, out ul);
                        oVal = ul;
                        break;
                    //#18740 Add Start DOUBLE型追加
                    case Define.DATA_TYPE.DOUBLE:
                        double d = 0.0;
                        if (!double.TryParse(sVal, out d))
                        {
                            switch (getSpecialStringIndex(sVal))
                            {
                                case 1:
                                    d = double.PositiveInfinity;
                                    break;
                                case 2:
                                    d = double.NegativeInfinity;
                                    break;
                                case 3:
                                    d = double.NaN;
                                    break;
                                default:
                                    break;
                            }
                        }
                        oVal = d;
                        break;
                    //#18740 Add End
                    case Define.DATA_TYPE.UBYTE:
                    case Define.DATA_TYPE.UWORD:
                        UInt16 ushort1 = 0;
                        UInt16.TryParse(sVal, out ushort1);
                        oVal = ushort1;
                        break;
					#region //#21527 Add Start
					case Define.DATA_TYPE.BCD16:
						Int16 s16 = 0;
						if (!Int16.TryParse(sVal, out s16))
						{
						    // Index 0 of the special strings maps to Int16.MinValue, -32768, and
						    // other unparsable text stays 0.
						    if (getSpecialStringIndex(sVal) == 0 ) { s16 = -32768; }
					    }
						oVal = s16;
						break;
					case Define.DATA_TYPE.LONG:
						Int32 i32 = 0;
						Int32.TryParse(sVal, out i32);
						oVal = i32;
						break;
					case Define.DATA_TYPE.BCD32:
						Int32 i32b = 0;
						if (!Int32.TryParse(sVal, out i32b))
						{
						    // The same rule applies at 32 bits: index 0 gives Int32.MinValue,
						    // -2147483648.
						    if (getSpecialStringIndex(sVal) == 0 ) { i32b = -2147483648; }
					    }
						oVal = i32b;
						break;
					#endregion //#21527 Add End
                    // Any other type, including an unknown one, is read as a 32-bit integer that
                    // defaults to 0.
                    default:
                        int i = 0;
                        Int32.TryParse(sVal, out i);
                        oVal = i;
                        break;
                }
            }
            catch (Exception e)
            {
                 LogWriter.Error("GraphPlotInfo::convertValString() exception=<{0}> string=<{1}>", e.Message, sVal);
                return null;
            }

            return oVal;
        }

        /// <summary>
        /// Only an exact match with the true string gives true, and anything else, including empty
        /// text, is false. A null argument throws.
        /// </summary>
        private bool convertBoolString(string sBool)
        {
            if (sBool.CompareTo(FileUtil.CSV_TRUE_STRING) == 0) return true;
            else return false;
        }

        /// <summary>
        /// Searches the special output strings in order and returns the first matching position, or
        /// -1 when none matches. Callers treat positions 0 to 3 as special values.
        /// </summary>
        public static int getSpecialStringIndex(string str)
        {
            int ret = -1;
            int size = FileUtil.CSV_SPECIAL_OUTPUT_STRING.Length;
            for (int i = 0; i < size; i++)
            {
                if (str.CompareTo(FileUtil.CSV_SPECIAL_OUTPUT_STRING[i]) == 0)
                {
                    ret = i;
                    break;
                }
            }

            return ret;
        }
    }
}
