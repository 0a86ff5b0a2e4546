/*
 * Stores an edge trigger condition as two ordered lists of signal conditions, start and end,
 * chosen by the EDGE_START or EDGE_END type argument. It fills in the list access members of
 * AbsTriggerCondition and also supplies a combined list with start entries before end entries.
 * Equality walks both lists position by position through the ISaveCondition getters, and Clone
 * copies every entry through its own Clone.
 */
using System;
using System.Collections;
using Talsaro.Utility.Log;

namespace Talsaro.App.Common
{
    /// <summary>
    /// Trigger 조건을 저장하는 Class입니다.
    /// 해당 Trigger에 참조된 신호 목록을 가져옵니다.
    /// </summary>
    public class EdgeTriggerCond : AbsTriggerCondition
    {
        #region 멤버변수

        /// <summary>
        /// Non-generic lists; AddSaveCondition adds only AbsSaveSignalCond values, which the
        /// getters cast back when reading.
        /// </summary>
        private IList startSignalCondArray = new ArrayList();
        private IList endSignalCondArray = new ArrayList();

        #endregion

        #region 오버라이드 멤버 메소드

        protected override IList GetSignalCondList()
        {
            // A new ArrayList is built so changes to the result leave both stored lists alone;
            // e.g. start [a, b] and end [c] give [a, b, c].
            IList retList = new ArrayList(startSignalCondArray);
            ((ArrayList)retList).AddRange(endSignalCondArray);

            return retList;
        }

        public override AbsSaveSignalCond GetSignalCond(Define.SAVE_COND_SIGNAL_TYPE type, int index)
        {
            if (type == Define.SAVE_COND_SIGNAL_TYPE.EDGE_START)
            {
                // Only the upper bound is checked, so index must not be negative.
                if (startSignalCondArray == null || index > startSignalCondArray.Count - 1)
                    return null;

                return (AbsSaveSignalCond)startSignalCondArray[index];
            }
            else if (type == Define.SAVE_COND_SIGNAL_TYPE.EDGE_END)
            {
                if (endSignalCondArray == null || index > endSignalCondArray.Count - 1)
                    return null;

                return (AbsSaveSignalCond)endSignalCondArray[index];
            }

            return null;
        }

        public override AbsSaveSignalCond[] GetSignalConds(Define.SAVE_COND_SIGNAL_TYPE type)
        {
            if (type == Define.SAVE_COND_SIGNAL_TYPE.EDGE_START)
            {
                var ret = new AbsSaveSignalCond[startSignalCondArray.Count];
                for (int i = 0; i < ret.Length; i++)
                {
                    ret[i] = (AbsSaveSignalCond)startSignalCondArray[i];
                }

                return ret;
            }
            else if (type == Define.SAVE_COND_SIGNAL_TYPE.EDGE_END)
            {
                var ret = new AbsSaveSignalCond[endSignalCondArray.Count];
                for (int i = 0; i < ret.Length; i++)
                {
                    ret[i] = (AbsSaveSignalCond)endSignalCondArray[i];
                }

                return ret;
            }
            // Types other than EDGE_START and EDGE_END give null, not an empty array.
            return null;
        }


        public override int GetSignalCondCount(Define.SAVE_COND_SIGNAL_TYPE type)
        {
            if (type == Define.SAVE_COND_SIGNAL_TYPE.EDGE_START)
                return startSignalCondArray.Count;
            else if (type == Define.SAVE_COND_SIGNAL_TYPE.EDGE_END)
                return endSignalCondArray.Count;

            return 0;
        }

        /// <summary>
        /// Other types are silently dropped; duplicates and null are added as given.
        /// </summary>
        public override void AddSaveCondition(Define.SAVE_COND_SIGNAL_TYPE type, AbsSaveSignalCond cond)
        {
            if (type == Define.SAVE_COND_SIGNAL_TYPE.EDGE_START)
                startSignalCondArray.Add(cond);
            else if (type == Define.SAVE_COND_SIGNAL_TYPE.EDGE_END)
                endSignalCondArray.Add(cond);
        }

        /// <summary>
        /// Empties only the end conditions by putting a new list in place; start conditions stay.
        /// </summary>
        public void ClearEndSignalCondition()
        {
            endSignalCondArray = new ArrayList();
        }

        /// <summary>
        /// Only another EdgeTriggerCond can compare equal here; the cast result goes on to the
        /// ISaveCondition overload.
        /// </summary>
        public override bool Equals(System.Object obj)
        {
            if (obj == null)
            {
                return false;
            }

            EdgeTriggerCond target = obj as EdgeTriggerCond;
            if ((Object)target == null)
            {
                return false;
            }

            return this.Equals(target);
        }
        /// <summary>
        /// target must not be null, as it is used unchecked. Counts are compared first, then
        /// entries at the same positions, so the same conditions in another order are unequal.
        /// Entries compare by AbsSaveSignalCond.Equals, which ignores Index.
        /// </summary>
        public override bool Equals(ISaveCondition target)
        {
            var type = Define.SAVE_COND_SIGNAL_TYPE.EDGE_START;
            if (this.GetSignalCondCount(type) != target.GetSignalCondCount(type))
                return false;

            for (int i = 0; i < this.GetSignalCondCount(type); i++)
            {
                AbsSaveSignalCond sig1 = this.GetSignalCond(type, i);
                AbsSaveSignalCond sig2 = target.GetSignalCond(type, i);

                if (!sig1.Equals(sig2))
                    return false;
            }

            type = Define.SAVE_COND_SIGNAL_TYPE.EDGE_END;
            if (this.GetSignalCondCount(type) != target.GetSignalCondCount(type))
                return false;

            for (int i = 0; i < this.GetSignalCondCount(type); i++)
            {
                AbsSaveSignalCond sig1 = this.GetSignalCond(type, i);
                AbsSaveSignalCond sig2 = target.GetSignalCond(type, i);

                if (!sig1.Equals(sig2))
                    return false;
            }

            return true;
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Every entry is cloned, so the copy shares no condition objects with this instance.
        /// </summary>
        public override ISaveCondition Clone()
        {
            ISaveCondition retval = new EdgeTriggerCond();
            foreach (AbsSaveSignalCond sig in startSignalCondArray)
            {
                retval.AddSaveCondition(Define.SAVE_COND_SIGNAL_TYPE.EDGE_START, sig.Clone());
            }

            foreach (AbsSaveSignalCond sig in endSignalCondArray)
            {
                retval.AddSaveCondition(Define.SAVE_COND_SIGNAL_TYPE.EDGE_END, sig.Clone());
            }

            return retval;
        }

        #endregion
    }
}
