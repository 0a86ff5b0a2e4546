/*
 * Keeps two ordered lists of signal conditions for an alarm, one for detection and one for
 * recovery, chosen by the SAVE_COND_SIGNAL_TYPE argument that each method takes. Any other type
 * value is ignored by the add and clear methods and yields null or zero from the getters.
 * GetSignalConfig goes through GetSignalCond and then asks the given GroupConfig for the config
 * matching the stored SignalId.
 */
using System.Collections.Generic;

namespace Talsaro.App.Common
{
    /// <summary>
    /// 알람 조건의 신호를 관리하는 Class입니다.
    /// </summary>
    public class AlarmCond
    {
        #region 멤버 변수

        /// <summary>
        /// Conditions added with ALARM_DETECT, kept in insertion order; indexes passed to
        /// GetSignalCond count from 0 into this list.
        /// </summary>
        private List<AbsSaveSignalCond> detectSignalCondArray = new List<AbsSaveSignalCond>();
        /// <summary>
        /// Conditions added with ALARM_RECOVER, kept in insertion order.
        /// </summary>
        private List<AbsSaveSignalCond> recoverSignalCondArray = new List<AbsSaveSignalCond>();
        #endregion

        #region 공개 멤버 메소드

        /// <summary>
        /// 조건에 속해 있는 Signal의 설정 객체를 반환합니다.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public SignalConfig GetSignalConfig(GroupConfig gc, Define.SAVE_COND_SIGNAL_TYPE type, int index)
        {
            // A missing condition returns null before gc is touched; otherwise gc must be
            // non-null.
            AbsSaveSignalCond sig = GetSignalCond(type, index);
            if (sig == null)
                return null;
            return gc.GetSignalConfigById(sig.SignalId);
        }

        public AbsSaveSignalCond GetSignalCond(Define.SAVE_COND_SIGNAL_TYPE type, int index)
        {
            if (type == Define.SAVE_COND_SIGNAL_TYPE.ALARM_DETECT)
            {
                // Only the upper bound is checked: index 3 on a list of 3 gives null, but index
                // must not be negative, because the List indexer throws for negatives.
                if (detectSignalCondArray == null || index > detectSignalCondArray.Count - 1)
                    return null;

                return detectSignalCondArray[index];
            }
            else if (type == Define.SAVE_COND_SIGNAL_TYPE.ALARM_RECOVER)
            {
                if (recoverSignalCondArray == null || index > recoverSignalCondArray.Count - 1)
                    return null;

                return recoverSignalCondArray[index];
            }

            return null;
        }

        public AbsSaveSignalCond[] GetSignalConds(Define.SAVE_COND_SIGNAL_TYPE type)
        {
            if (type == Define.SAVE_COND_SIGNAL_TYPE.ALARM_DETECT)
            {
                // Copies the references into a new array, so the caller can change the array
                // without touching this list, though the condition objects themselves are shared.
                var ret = new AbsSaveSignalCond[detectSignalCondArray.Count];
                for (int i = 0; i < ret.Length; i++)
                {
                    ret[i] = detectSignalCondArray[i];
                }
                return ret;
            }
            else if (type == Define.SAVE_COND_SIGNAL_TYPE.ALARM_RECOVER)
            {
                var ret = new AbsSaveSignalCond[recoverSignalCondArray.Count];
                for (int i = 0; i < ret.Length; i++)
                {
                    ret[i] = recoverSignalCondArray[i];
                }
                return ret;
            }
            // Types other than the two alarm types give null, not an empty array.
            return null;
        }

        public int GetSignalCondCount(Define.SAVE_COND_SIGNAL_TYPE type)
        {
            if (type == Define.SAVE_COND_SIGNAL_TYPE.ALARM_DETECT)
                return detectSignalCondArray.Count;
            else if (type == Define.SAVE_COND_SIGNAL_TYPE.ALARM_RECOVER)
                return recoverSignalCondArray.Count;

            return 0;
        }

        /// <summary>
        /// Duplicates and null are appended as given; other types are silently dropped.
        /// </summary>
        public void AddSaveCondition(Define.SAVE_COND_SIGNAL_TYPE type, AbsSaveSignalCond cond)
        {
            if (type == Define.SAVE_COND_SIGNAL_TYPE.ALARM_DETECT)
                detectSignalCondArray.Add(cond);
            else if (type == Define.SAVE_COND_SIGNAL_TYPE.ALARM_RECOVER)
                recoverSignalCondArray.Add(cond);
        }
        public void ClearSaveCondition(Define.SAVE_COND_SIGNAL_TYPE type)
        {
            if (type == Define.SAVE_COND_SIGNAL_TYPE.ALARM_DETECT)
                detectSignalCondArray.Clear();
            else if (type == Define.SAVE_COND_SIGNAL_TYPE.ALARM_RECOVER)
                recoverSignalCondArray.Clear();
        }

        /// <summary>
        /// Only when exactly two detect conditions exist is the second removed; with one, or three
        /// or more, the list stays as it is.
        /// </summary>
        public void DeleteDetectToSeveCondition()
        {
            if (detectSignalCondArray.Count == 2)
            {
                detectSignalCondArray.RemoveAt(1);
            }
        }
        #endregion

    }
}
