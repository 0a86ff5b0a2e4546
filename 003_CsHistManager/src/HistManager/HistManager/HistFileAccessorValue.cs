/*
 * Holds one signal's search settings and scans a list of GraphPlotInfo history rows for that
 * signal, returning the row that meets a condition. A caller identifies the signal with SignalID
 * and DevAddress, obtains its position from GetSignalIndex, and must store that result in
 * SignalIndex, because every search method reads the signal's value and type through SignalIndex.
 * DataType picks the comparison branch, and the matching typed condition field (bool, long, double
 * or string) supplies the operand for the Result*ValCompare helpers that the relational and
 * rising/falling searches call. Failures are logged through LogWriter and end as -1, null or false
 * instead of being thrown.
 */
using System;
using System.Collections;
using Talsaro.App.Common;
using static Talsaro.App.Common.Define;
using static Talsaro.App.Common.ValueSearchInfo;
using Talsaro.Utility.Log;

namespace Talsaro.App.HistManager
{
    public class HistFileAccessorValue
    {
        public ArrayList valueSummaryList;
        /// <summary>
        /// Together with SignalID, identifies the signal in GetSignalIndex; both must match the
        /// same SignalConfig entry.
        /// </summary>
        public string DevAddress = string.Empty;
        public CONDITION_OPERATOR TermID = CONDITION_OPERATOR.NONE;
        public int changePointSearch;
        /// <summary>
        /// Selects the branch in every search method. Each search accepts only its own set of types
        /// and throws internally for any other, which yields a null result.
        /// </summary>
        public DATA_TYPE DataType;
        public object ConditionValue;
        /// <summary>
        /// Operand for EQ and NE in ResultBoolValCompare. RISING and FALLING ignore it.
        /// </summary>
        public bool boolConditionValue;
        /// <summary>
        /// Operand for ResultLongValCompare. The default of -1 is compared as-is if a caller never
        /// sets it.
        /// </summary>
        public long longConditionValue = -1;
        /// <summary>
        /// Operand for ResultDoubleValCompare. It is compared exactly, so EQ only matches a
        /// bit-identical double.
        /// </summary>
        public double doubleConditionValue = -1.0;
        /// <summary>
        /// Substring looked for by SearchGraphPlotInfoContains. An empty string is contained in
        /// every string, so it matches every STRING row.
        /// </summary>
        public string stringConditionValue = String.Empty;
        /// <summary>
        /// Paired with DevAddress; a SignalID of 0 is compared like any other value.
        /// </summary>
        public int SignalID = 0;
        /// <summary>
        /// Position of the signal inside each GraphPlotInfo row, passed to GetValue, GetType and
        /// GetEngValConf. It starts at -1 and is not filled in by GetSignalIndex, so the caller has
        /// to assign it.
        /// </summary>
        public int SignalIndex = -1;
        /// <summary>
        /// Seeded near the largest double so that any real reading compared against it is smaller
        /// and replaces it.
        /// </summary>
        public double minimumVal = Convert.ToDouble("1.797E308");
        /// <summary>
        /// Seeded near the most negative double so that any real reading compared against it is
        /// larger and replaces it.
        /// </summary>
        public double maxmumVal = Convert.ToDouble("-1.797E308");

        /// <summary>
        /// Get the index of the DeviceAddress specified from the SignalList of the GroupConfig.
        /// Confirm that a signal name to be retrieved exists.
        /// </summary>
        /// <param name="gc">Group data structure</param>
        /// <returns>The index of the DeviceAddress specified from the SignalList of the GroupConfig</returns>
        public int GetSignalIndex(GroupConfig gc)
        {
            // -1 is the not-found result and stays the result if the loop finds nothing or throws.
            int idx = -1;

            try
            {
                // Linear scan in signal order. The first entry whose SignalID and DeviceAddress
                // both match wins, so a later duplicate is never returned.
                for (int i = 0; i < gc.SignalCount; ++i)
                {
                    SignalConfig sigConf = gc.GetSignalConfigByIndex(i);
                    if (this.SignalID == sigConf.SignalID && this.DevAddress == sigConf.DeviceAddress)
                    {
                        idx = i;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the config lookup is only logged, and the method still
                // returns the index found so far, normally -1.
                LogWriter.Error("HistFileAccessor::GetSignalIndex() catch Exception={0}, StackTrace=<{1}>", ex.Message, ex.StackTrace);
            }

            return idx;
        }

        /// <summary>
        /// Returns the row holding the largest value of the signal when termID is MAX, or the
        /// smallest for any other operator, and reports that value through hitVal. Comparisons are
        /// strict, so on ties the earliest row is kept. Example with MAX over 3, 7, 7, 2: row 0
        /// sets 3, row 1 sets 7, row 2 is equal and skipped, and row 1 is returned with hitVal 7.
        /// </summary>
        public GraphPlotInfo SearchGraphPlotInfoMaxMin(CONDITION_OPERATOR termID, ArrayList histData, out double hitVal)
        {
            GraphPlotInfo gpInfo = null;
            GraphPlotInfo gpInfoBefore = null;
            int hitIdx = -1;

            // hitVal is seeded at the opposite extreme so the first readable row always becomes
            // the first candidate. With an empty list it stays at this seed and the method returns
            // null.
            if (termID == CONDITION_OPERATOR.MAX)
                hitVal = Convert.ToDouble("-1.797E308");
            else
                hitVal = Convert.ToDouble("1.797E308");

            try
            {
                for (int i = 0; i < histData.Count; ++i)
                {
                    bool isSelected = false;

                    // gpInfoBefore, not gpInfo, carries the best row. gpInfo is simply the row
                    // being read.
                    gpInfo = (GraphPlotInfo)histData[i];
                    Object tmpObj = gpInfo.GetValue(this.SignalIndex);

                    switch (this.DataType)
                    {
                        case DATA_TYPE.BYTE:
                        case DATA_TYPE.WORD:
                        case DATA_TYPE.UWORD:
                        case DATA_TYPE.UBYTE:
                        case DATA_TYPE.LONG:
                        case DATA_TYPE.ULONG:
                        case DATA_TYPE.BCD16:
                        case DATA_TYPE.BCD32:
                            // Integer-like types, BCD included, are read as long and then compared
                            // with the double hitVal after promotion. The reported hit is
                            // therefore a double even for integer signals.
                            long tmpInt = Convert.ToInt64(tmpObj);
                            if (termID == CONDITION_OPERATOR.MAX)
                            {
                                if (tmpInt > hitVal)
                                    isSelected = true;
                            }
                            else
                            {
                                if (tmpInt < hitVal)
                                    isSelected = true;
                            }

                            if (isSelected)
                            {
                                hitVal = tmpInt;
                                gpInfoBefore = gpInfo;
                                hitIdx = i;
                            }
                            break;

                        case DATA_TYPE.FLOAT:
                        case DATA_TYPE.DOUBLE:
                            // Float values go through ToString before parsing, so the stored
                            // object's text form decides the number.
                            double tmpDouble = Convert.ToDouble(tmpObj.ToString());
                            if (termID == CONDITION_OPERATOR.MAX)
                            {
                                if (tmpDouble > hitVal)
                                    isSelected = true;
                            }
                            else
                            {
                                if (tmpDouble < hitVal)
                                    isSelected = true;
                            }

                            if (isSelected)
                            {
                                hitVal = tmpDouble;
                                gpInfoBefore = gpInfo;
                                hitIdx = i;
                            }
                            break;

                        default:
                            // DataType is the same for every row, so an unsupported type throws on
                            // row 0. After logging, the method returns null with hitVal still at
                            // its seed.
                            throw new ArgumentOutOfRangeException(string.Format("outOfRangeValue[{0}]", this.DataType), this.DataType.ToString());
                    }
                }
            }
            catch (ArgumentOutOfRangeException ex1)
            {
                LogWriter.Error("HistFileAccessor::SearchGraphPlotInfoMaxMin() catch ArgumentOutOfRangeException={0}", ex1.Message);
            }
            catch (Exception ex)
            {
                // A conversion failure in the middle of the list ends the scan. The best row found
                // before it is still returned.
                LogWriter.Error("HistFileAccessor::SearchGraphPlotInfoMaxMin() catch Exception={0}, StackTrace=<{1}>", ex.Message, ex.StackTrace);
            }

            return gpInfoBefore;
        }

        /// <summary>
        /// Finds the first row where a BIT signal meets termID (see ResultBoolValCompare) and
        /// differs from the previous row. A previous row whose type is INVALID or NA also counts as
        /// an edge. Row 0 is never returned because it has no predecessor. Example with RISING over
        /// false, false, true: row 1 fails the test, and row 2 is true and differs from false, so
        /// row 2 is returned.
        /// </summary>
        public GraphPlotInfo SearchGraphPlotInfoRisingFalling(CONDITION_OPERATOR termID, ArrayList histData)
        {
            GraphPlotInfo gpInfoBefore = null;
            GraphPlotInfo gpInfo = null;
            DATA_TYPE type = default(DATA_TYPE);
            int hitIdx = -1;

            try
            {
                for (int i = 0; i < histData.Count; ++i)
                {
                    // Despite its name, gpInfoBefore holds the current row and is what gets
                    // returned. gpInfo below holds the preceding row.
                    gpInfoBefore = (GraphPlotInfo)histData[i];
                    Object tmpObj = gpInfoBefore.GetValue(this.SignalIndex);

                    switch (this.DataType)
                    {
                        case DATA_TYPE.BIT:
                            // Conversion errors inside the helper are not caught there. They reach
                            // this method's catch and end the search with null.
                            bool val = ResultBoolValCompare(termID, tmpObj);
                            if (val == false || i == 0)   // Don't forget 0 piece!
                                continue;

                            bool tmpBool = Convert.ToBoolean(tmpObj);
                            gpInfo = (GraphPlotInfo)histData[i - 1];
                            type = gpInfo.GetType(this.SignalIndex);
                            // If the previous row has any other type, hitIdx stays -1 and the scan
                            // moves on to the next row.
                            switch (type)
                            {
                                case DATA_TYPE.INVALID:
                                case DATA_TYPE.NA:
                                    hitIdx = i;
                                    break;

                                case DATA_TYPE.BIT:
                                    Object tmpBefObjVal = gpInfo.GetValue(this.SignalIndex);
                                    bool tmpBeforeBool = Convert.ToBoolean(tmpBefObjVal);
                                    // This continue skips to the next row of the outer loop, not
                                    // just out of the inner switch.
                                    if (tmpBool == tmpBeforeBool)
                                        continue;

                                    hitIdx = i;
                                    break;
                            }
                            break;

                        default:
                            throw new ArgumentOutOfRangeException(string.Format("outOfRangeValue[{0}]", this.DataType), this.DataType.ToString());
                    }

                    // hitIdx is set only on a match, so the first qualifying row stops the scan.
                    if (hitIdx != -1)
                        break;
                }
            }
            catch (ArgumentOutOfRangeException ex1)
            {
                LogWriter.Error("HistFileAccessor::SearchGraphPlotInfoRisingFalling() catch ArgumentOutOfRangeException={0}", ex1.Message);
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistFileAccessor::SearchGraphPlotInfoRisingFalling() catch Exception={0}, StackTrace=<{1}>", ex.Message, ex.StackTrace);
            }

            // Returning gpInfoBefore only when hitIdx was set matters because gpInfoBefore always
            // holds the last row visited, even without a match.
            if (hitIdx != -1)
                return gpInfoBefore;

            return null;
        }

        /// <summary>
        /// Returns the first row where the signal meets termID against the matching typed condition
        /// field. With chgPoint 0 any qualifying row counts. With a nonzero chgPoint the row must
        /// also differ in value from the row before it, or follow a row typed INVALID or NA, and
        /// row 0 is never a change point. Example with GT, longConditionValue 10, values 12, 12, 15
        /// and chgPoint 1: row 1 equals its predecessor and is skipped, so row 2 is returned.
        /// </summary>
        public GraphPlotInfo SearchGraphPlotInfoRelationalOperator(CONDITION_OPERATOR termID, ArrayList histData, int chgPoint)
        {
            GraphPlotInfo gpInfoBefore = null;
            GraphPlotInfo gpInfo = null;
            DATA_TYPE type = default(DATA_TYPE);
            int hitIdx = -1;

            try
            {
                for (int i = 0; i < histData.Count; ++i)
                {
                    gpInfoBefore = (GraphPlotInfo)histData[i];
                    // Rows where DataTypeUtil does not accept this signal's stored type are
                    // skipped entirely, so they never match and never stop the scan.
                    if (DataTypeUtil.IsAvailableDataType(gpInfoBefore.GetType(this.SignalIndex)) == false)
                        continue;
                    Object tmpObj = gpInfoBefore.GetValue(this.SignalIndex);
                    EngValueConvert engValueConvert = gpInfoBefore.GetEngValConf(this.SignalIndex);

                    DATA_TYPE convertDataType;
                    // Any active engineering-unit conversion forces the floating-point branch
                    // whatever the raw DataType is, because converted values are compared as
                    // doubles.
                    if (engValueConvert == null || engValueConvert.ConvertFlag == EngValueConvert.ConvetFlagType.NONE)
                    {
                        convertDataType = DataType;
                    }
                    else
                    {
                        convertDataType = DATA_TYPE.FLOAT;
                    }

                    switch (convertDataType)
                    {
                        case DATA_TYPE.BIT:
                            bool val = ResultBoolValCompare(termID, tmpObj);
                            if (val == false)
                                continue;
                            // The break here leaves only the switch. The hitIdx test after the
                            // switch then ends the loop.
                            if (chgPoint == 0)
                            {
                                hitIdx = i;
                                break;
                            }
                            if (i == 0)   // Don't forget 0 piece!
                                continue;

                            bool tmpBool = Convert.ToBoolean(tmpObj);
                            gpInfo = (GraphPlotInfo)histData[i - 1];
                            type = gpInfo.GetType(this.SignalIndex);
                            // A previous row of a type other than BIT, INVALID or NA leaves hitIdx
                            // unset, so no change point is reported at this row.
                            switch (type)
                            {
                                case DATA_TYPE.INVALID:
                                case DATA_TYPE.NA:
                                    hitIdx = i;
                                    break;

                                case DATA_TYPE.BIT:
                                    Object tmpBefObjVal = gpInfo.GetValue(this.SignalIndex);
                                    bool tmpBeforeBool = Convert.ToBoolean(tmpBefObjVal);
                                    if (tmpBool == tmpBeforeBool)
                                        continue;

                                    hitIdx = i;
                                    break;
                            }
                            break;

                        case DATA_TYPE.UWORD:
                        case DATA_TYPE.BYTE:
                        case DATA_TYPE.UBYTE:
                        case DATA_TYPE.ULONG:
                        case DATA_TYPE.WORD:
                        case DATA_TYPE.LONG:
                        case DATA_TYPE.BCD16:
                        case DATA_TYPE.BCD32:
                            // val is reused from the BIT case. C# scopes it to the whole switch
                            // block, and it is assigned before use here.
                            val = ResultLongValCompare(termID, tmpObj);
                            if (val == false)
                                continue;
                            if (chgPoint == 0)
                            {
                                hitIdx = i;
                                break;
                            }
                            if (i == 0)   // Don't forget 0 piece!
                                continue;

                            long tmpLong = Convert.ToInt64(tmpObj);
                            gpInfo = (GraphPlotInfo)histData[i - 1];
                            type = gpInfo.GetType(this.SignalIndex);
                            // The change test uses the previous row's raw type only. A previous
                            // value of FLOAT or another non-integer type gives no hit.
                            switch (type)
                            {
                                case DATA_TYPE.INVALID:
                                case DATA_TYPE.NA:
                                    hitIdx = i;
                                    break;

                                case DATA_TYPE.BYTE:
                                case DATA_TYPE.WORD:
                                case DATA_TYPE.UWORD:
                                case DATA_TYPE.UBYTE:
                                case DATA_TYPE.BCD32:
                                case DATA_TYPE.ULONG:
                                case DATA_TYPE.LONG:
                                case DATA_TYPE.BCD16:
                                    Object tmpBefObjVal = gpInfo.GetValue(this.SignalIndex);
                                    long tmpBeforeLong = Convert.ToInt64(tmpBefObjVal);
                                    if (tmpLong == tmpBeforeLong)
                                        continue;

                                    hitIdx = i;
                                    break;
                            }
                            break;

                        case DATA_TYPE.FLOAT:
                        case DATA_TYPE.DOUBLE:
                            // When a converter object exists, the current value is passed through
                            // ConvertValue before comparison, so the condition applies to the
                            // converted value.
                            if (engValueConvert != null)
                                tmpObj = engValueConvert.ConvertValue(double.Parse(tmpObj.ToString()));
                            val = ResultDoubleValCompare(termID, tmpObj);
                            if (val == false)
                                continue;
                            if (chgPoint == 0)
                            {
                                hitIdx = i;
                                break;
                            }
                            if (i == 0)   // Don't forget 0 piece!
                                continue;

                            double tmpDouble = Convert.ToDouble(tmpObj.ToString());
                            gpInfo = (GraphPlotInfo)histData[i - 1];
                            EngValueConvert engValConfBef = gpInfo.GetEngValConf(this.SignalIndex);

                            // The previous row's type is taken as FLOAT when that row has an
                            // active conversion, so it falls into the FLOAT/DOUBLE case below and
                            // is compared after its own conversion.
                            if (engValConfBef == null || engValConfBef.ConvertFlag == EngValueConvert.ConvetFlagType.NONE)
                            {
                                type = gpInfo.GetType(this.SignalIndex);
                            }
                            else
                            {
                                type = DATA_TYPE.FLOAT;
                            }

                            switch (type)
                            {
                                case DATA_TYPE.INVALID:
                                case DATA_TYPE.NA:
                                    hitIdx = i;
                                    break;

                                case DATA_TYPE.FLOAT:
                                case DATA_TYPE.DOUBLE:
                                    Object tmpBefObjVal = gpInfo.GetValue(this.SignalIndex);
                                    double tmpBeforeDouble = Convert.ToDouble(tmpBefObjVal.ToString());
                                    if (engValConfBef != null && engValConfBef.ConvertFlag != EngValueConvert.ConvetFlagType.NONE)
                                    {
                                        tmpBeforeDouble = engValConfBef.ConvertValue(tmpBeforeDouble);
                                    }
                                    // Change is detected by exact double equality, so any
                                    // difference, however small, counts as a change point.
                                    if (tmpDouble == tmpBeforeDouble)
                                        continue;

                                    hitIdx = i;
                                    break;
                            }
                            break;

                        default:
                            // Reached when DataType, with no active conversion, is outside the
                            // handled types. The exception is caught below and the method returns
                            // null.
                            throw new ArgumentOutOfRangeException(string.Format("outOfRangeValue[{0}]", this.DataType), this.DataType.ToString());
                    }

                    if (hitIdx != -1)
                        break;
                }
            }
            catch (ArgumentOutOfRangeException ex1)
            {
                LogWriter.Error("HistFileAccessor::SearchGraphPlotInfoRelationalOperator() catch ArgumentOutOfRangeException={0}", ex1.Message);
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistFileAccessor::SearchGraphPlotInfoRelationalOperator() catch Exception={0}, StackTrace=<{1}>", ex.Message, ex.StackTrace);
            }

            if (hitIdx != -1)
                return gpInfoBefore;

            return null;
        }

        /// <summary>
        /// Tests a boolean sample against termID. RISING accepts true, FALLING accepts false, and
        /// EQ and NE compare with boolConditionValue. The conversion runs before the try, so a
        /// value that cannot become a bool throws to the caller. An unsupported operator is logged
        /// and yields false.
        /// </summary>
        public bool ResultBoolValCompare(CONDITION_OPERATOR termID, Object objVal)
        {
            bool retVal = false;
            bool tmpConditionVal = Convert.ToBoolean(objVal);
            try
            {
                switch (termID)
                {
                    case CONDITION_OPERATOR.RISING:
                        if (tmpConditionVal == true)
                            retVal = true;
                        break;

                    case CONDITION_OPERATOR.FALLING:
                        if (tmpConditionVal == false)
                            retVal = true;
                        break;

                    case CONDITION_OPERATOR.EQ:
                        if (tmpConditionVal == this.boolConditionValue)
                            retVal = true;
                        break;

                    case CONDITION_OPERATOR.NE:
                        if (tmpConditionVal != this.boolConditionValue)
                            retVal = true;
                        break;

                    default:
                        throw new ArgumentOutOfRangeException(string.Format("outOfRangeValue[{0}]", termID), termID.ToString());
                }
            }
            catch (ArgumentOutOfRangeException ex1)
            {
                LogWriter.Error("HistFileAccessor::ResultBoolValCompare() catch ArgumentOutOfRangeException={0}", ex1.Message);
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistFileAccessor::ResultBoolValCompare() catch Exception={0}, StackTrace=<{1}>", ex.Message, ex.StackTrace);
            }

            return retVal;
        }

        /// <summary>
        /// Tests an integer sample against longConditionValue for EQ, NE, LT, LE, GT and GE, with
        /// the sample on the left side. For example, LT is true for sample 5 and condition 10. The
        /// conversion runs before the try and so throws to the caller. Any other operator, RISING
        /// included, is logged and yields false.
        /// </summary>
        public bool ResultLongValCompare(CONDITION_OPERATOR termID, Object objVal)
        {
            bool retVal = false;
            long tmpConditionVal = Convert.ToInt64(objVal);
            try
            {
                switch (termID)
                {
                    case CONDITION_OPERATOR.EQ:
                        if (tmpConditionVal == this.longConditionValue)
                            retVal = true;
                        break;

                    case CONDITION_OPERATOR.NE:
                        if (tmpConditionVal != this.longConditionValue)
                            retVal = true;
                        break;

                    case CONDITION_OPERATOR.LT:
                        if (tmpConditionVal < this.longConditionValue)
                            retVal = true;
                        break;

                    case CONDITION_OPERATOR.LE:
                        if (tmpConditionVal <= this.longConditionValue)
                            retVal = true;
                        break;

                    case CONDITION_OPERATOR.GT:
                        if (tmpConditionVal > this.longConditionValue)
                            retVal = true;
                        break;

                    case CONDITION_OPERATOR.GE:
                        if (tmpConditionVal >= this.longConditionValue)
                            retVal = true;
                        break;

                    default:
                        throw new ArgumentOutOfRangeException(string.Format("outOfRangeValue[{0}]", termID), termID.ToString());
                }
            }
            catch (ArgumentOutOfRangeException ex1)
            {
                LogWriter.Error("HistFileAccessor::ResultLongValCompare() catch ArgumentOutOfRangeException={0}", ex1.Message);
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistFileAccessor::ResultLongValCompare() catch Exception={0}, StackTrace=<{1}>", ex.Message, ex.StackTrace);
            }

            return retVal;
        }

        /// <summary>
        /// Same operator set as ResultLongValCompare but against doubleConditionValue, with the
        /// sample parsed from its text form. The parse is outside the try, so unparsable text or a
        /// null sample throws to the caller. An unsupported operator is logged and returns false.
        /// </summary>
        public bool ResultDoubleValCompare(CONDITION_OPERATOR termID, Object objVal)
        {
            bool retVal = false;
            double tmpConditionVal = Convert.ToDouble(objVal.ToString());
            try
            {
                switch (termID)
                {
                    case CONDITION_OPERATOR.EQ:
                        if (tmpConditionVal == this.doubleConditionValue)
                            retVal = true;
                        break;

                    case CONDITION_OPERATOR.NE:
                        if (tmpConditionVal != this.doubleConditionValue)
                            retVal = true;
                        break;

                    case CONDITION_OPERATOR.LT:
                        if (tmpConditionVal < this.doubleConditionValue)
                            retVal = true;
                        break;

                    case CONDITION_OPERATOR.LE:
                        if (tmpConditionVal <= this.doubleConditionValue)
                            retVal = true;
                        break;

                    case CONDITION_OPERATOR.GT:
                        if (tmpConditionVal > this.doubleConditionValue)
                            retVal = true;
                        break;

                    case CONDITION_OPERATOR.GE:
                        if (tmpConditionVal >= this.doubleConditionValue)
                            retVal = true;
                        break;

                    default:
                        throw new ArgumentOutOfRangeException(string.Format("outOfRangeValue[{0}]", termID), termID.ToString());
                }
            }
            catch (ArgumentOutOfRangeException ex1)
            {
                LogWriter.Error("HistFileAccessor::ResultDoubleValCompare() catch ArgumentOutOfRangeException={0}", ex1.Message);
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistFileAccessor::ResultDoubleValCompare() catch Exception={0}, StackTrace=<{1}>", ex.Message, ex.StackTrace);
            }

            return retVal;
        }

        /// <summary>
        /// Returns the first STRING row whose text contains stringConditionValue, using the ordinal
        /// substring test of string.Contains. With a nonzero chgPoint the text must also differ
        /// from the previous row's text, or follow a row typed INVALID or NA. Example with
        /// condition "ab" over "ab", "abc", "abc": row 0 has no predecessor, and row 1 differs from
        /// "ab", so row 1 is returned.
        /// </summary>
        public GraphPlotInfo SearchGraphPlotInfoContains(ArrayList histData, int chgPoint)
        {
            GraphPlotInfo gpInfoBefore = null;
            GraphPlotInfo gpInfo = null;
            DATA_TYPE type = default(DATA_TYPE);
            int hitIdx = -1;

            try
            {
                for (int i = 0; i < histData.Count; ++i)
                {
                    gpInfoBefore = (GraphPlotInfo)histData[i];
                    Object tmpObj = gpInfoBefore.GetValue(this.SignalIndex);

                    switch (this.DataType)
                    {
                        case DATA_TYPE.STRING:
                            // A null value here throws NullReferenceException, which the general
                            // catch logs before the method returns null.
                            string ss = tmpObj.ToString();
                            if (ss.Contains(stringConditionValue) == true)
                            {
                                if (chgPoint == 0)
                                {
                                    hitIdx = i;
                                }
                                else
                                {
                                    // This break leaves only the switch, so the scan continues
                                    // with row 1 rather than stopping.
                                    if (i == 0)   // Don't forget 0 piece!
                                        break;

                                    gpInfo = (GraphPlotInfo)histData[i - 1];
                                    type = gpInfo.GetType(this.SignalIndex);
                                    if (type == DATA_TYPE.INVALID || type == DATA_TYPE.NA)
                                    {
                                        hitIdx = i;
                                        break;
                                    }
                                    else if (type == DATA_TYPE.STRING)
                                    {
                                        Object tmpBefObjVal = gpInfo.GetValue(this.SignalIndex);
                                        string tmpBeforeString = tmpBefObjVal.ToString();
                                        // The previous row's text is compared as a whole string,
                                        // not by whether it also contained the condition. A row
                                        // equal to its predecessor is skipped.
                                        if (ss != tmpBeforeString)
                                        {
                                            hitIdx = i;
                                        }
                                    }
                                }
                            }
                            break;

                        default:
                            // Any DataType other than STRING fails on row 0, which gets logged and
                            // yields null.
                            throw new ArgumentOutOfRangeException(string.Format("outOfRangeValue[{0}]", this.DataType), this.DataType.ToString());
                    }

                    if (hitIdx != -1)
                        break;
                }
            }
            catch (ArgumentOutOfRangeException ex1)
            {
                LogWriter.Error("HistFileAccessor::SearchGraphPlotInfoContains() catch ArgumentOutOfRangeException={0}", ex1.Message);
            }
            catch (Exception ex)
            {
                LogWriter.Error("HistFileAccessor::SearchGraphPlotInfoContains() catch Exception={0}, StackTrace=<{1}>", ex.Message, ex.StackTrace);
            }

            // As in the other searches, gpInfoBefore is returned only with a recorded hit, because
            // it otherwise still holds the last row visited.
            if (hitIdx != -1)
                return gpInfoBefore;

            return null;
        }
    }
}
