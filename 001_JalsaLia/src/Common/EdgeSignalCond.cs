/*
 * Signal condition for edge triggers, with the same operator handling as the alarm signal
 * condition: an OPERATOR_TYPE_EDGE_ALARM value stored privately and exposed as text from
 * COND_OPERATORS_EDGE_ALARM_XML or as its integer id. Unlike the alarm version it does not
 * override AlarmId, so the stored alarm id can be read back and is copied by Clone.
 */
using System;


namespace Talsaro.App.Common
{
    /// <summary>
    /// Edge Trigger 조건에 속한 신호입니다.
    /// </summary>
    public class EdgeSignalCond : AbsSaveSignalCond
    {
        #region 멤버 변수

        private Define.OPERATOR_TYPE_EDGE_ALARM operateType;
        #endregion

        #region 공개 멤버 속성

        public override string Operator 
        {
            get
            {
                // NA reads as an empty string, which the setter maps back to NA.
                if (operateType == Define.OPERATOR_TYPE_EDGE_ALARM.NA)
                    return "";
                return Define.COND_OPERATORS_EDGE_ALARM_XML[(int)operateType];
            }
            set 
            {
                // Only exact, case-sensitive enum member names are accepted; any other text falls
                // back to NA.
                if (Enum.IsDefined(typeof(Define.OPERATOR_TYPE_EDGE_ALARM), value))
                    operateType = (Define.OPERATOR_TYPE_EDGE_ALARM)Enum.Parse(typeof(Define.OPERATOR_TYPE_EDGE_ALARM), value);
                else
                    operateType = Define.OPERATOR_TYPE_EDGE_ALARM.NA;
            }
        }
        public override int OperatorId 
        {
            get
            {
                if (operateType != Define.OPERATOR_TYPE_EDGE_ALARM.NA)
                    return (int)operateType;
                else
                    return -1;
            }
            set
            {
                int iVal = value;
                // The range check against the text table turns -1 and ids at or past the table
                // length into NA; in-range ids are parsed from their table text.
                if (iVal >= 0 && iVal < Define.COND_OPERATORS_EDGE_ALARM_XML.Length)
                    operateType = (Define.OPERATOR_TYPE_EDGE_ALARM)Enum.Parse(typeof(Define.OPERATOR_TYPE_EDGE_ALARM), Define.COND_OPERATORS_EDGE_ALARM_XML[iVal]);
                else
                    operateType = Define.OPERATOR_TYPE_EDGE_ALARM.NA;
            }
        }
        #endregion

        #region 공개 멤버 메소드

        /// <summary>
        /// Builds a new EdgeSignalCond so the copy keeps this subclass; Index is not copied.
        /// </summary>
        public override AbsSaveSignalCond Clone()
        {
            AbsSaveSignalCond retval = new EdgeSignalCond();
            retval.SignalId = this.SignalId;
            retval.Operator = this.Operator;
            retval.AlarmId = this.AlarmId;
            retval.FVal = this.FVal;
            retval.DVal = this.DVal;
            retval.LVal = this.LVal;

            return retval;
        }

        #endregion
    }
}
