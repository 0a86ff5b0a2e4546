/*
 * Signal condition for level triggers whose operator is an OPERATOR_TYPE value, exposed as text
 * from COND_OPERATORS_XML at the enum's integer position or as that integer. It follows the same
 * conversion rules as the edge signal condition, but against the level operator enum and table.
 */
using System;

namespace Talsaro.App.Common
{
    /// <summary>
    /// Level Trigger 조건에 속하는 신호입니다.
    /// </summary>
    public class LevelSignalCond : AbsSaveSignalCond
    {
        #region 멤버 변수

        private Define.OPERATOR_TYPE operateType;

        #endregion

        #region 공개 멤버 속성

        public override string Operator
        {
            get
            {
                // NA reads as an empty string, which the setter maps back to NA.
                if (operateType == Define.OPERATOR_TYPE.NA)
                    return "";
                return Define.COND_OPERATORS_XML[(int)operateType];
            }
            set 
            {
                // Only exact, case-sensitive member names of OPERATOR_TYPE are accepted; other
                // text gives NA.
                if (Enum.IsDefined(typeof(Define.OPERATOR_TYPE), value))
                    operateType = (Define.OPERATOR_TYPE)Enum.Parse(typeof(Define.OPERATOR_TYPE), value);
                else
                    operateType = Define.OPERATOR_TYPE.NA;
            }
        }
        public override int OperatorId
        {
            get
            {
                if (operateType != Define.OPERATOR_TYPE.NA)
                    return (int)operateType;
                else
                    return -1;
            }
            set
            {
                int iVal = value;
                // For example id 1 takes the text at COND_OPERATORS_XML[1] and parses it as an
                // OPERATOR_TYPE name; -1, or an id at or past the table length, gives NA.
                if (iVal >= 0 && iVal < Define.COND_OPERATORS_XML.Length)
                    operateType = (Define.OPERATOR_TYPE)Enum.Parse(typeof(Define.OPERATOR_TYPE), Define.COND_OPERATORS_XML[iVal]);
                else
                    operateType = Define.OPERATOR_TYPE.NA;
            }
        }

        #endregion

        #region 공개 멤버 메소드

        /// <summary>
        /// Creates a LevelSignalCond so the copy keeps this subclass; Index is not copied.
        /// </summary>
        public override AbsSaveSignalCond Clone()
        {
            AbsSaveSignalCond retval = new LevelSignalCond();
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
