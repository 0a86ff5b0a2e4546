/*
 * Declares the contract for save conditions, which hold signal conditions grouped by signal type
 * and addressed by index within each type, compute a total size from a group configuration, and
 * support comparison and cloning.
 */
using System;
using System.Collections.Generic;
using Talsaro.App.Common.Properties;
using Talsaro.CsLogManager;

namespace Talsaro.App.Common
{
    /// <summary>
    /// 저장조건 인터페이스
    /// </summary>
    public interface ISaveCondition
    {
        /// <summary>
        /// 총 그룹 요구조건으로 계산된 총 용량을 계산하여 리턴한다.
        /// </summary>
        /// <returns></returns>
        Int32 GetSignalTotalSize(GroupConfig gc);

        List<SignalConfig> GetSignalConfig(GroupConfig gc, Define.SAVE_COND_SIGNAL_TYPE type, Int32 index);

        AbsSaveSignalCond GetSignalCond(Define.SAVE_COND_SIGNAL_TYPE type, Int32 index);

        AbsSaveSignalCond[] GetSignalConds(Define.SAVE_COND_SIGNAL_TYPE type);

        Int32 GetSignalCondCount(Define.SAVE_COND_SIGNAL_TYPE type);

        void AddSaveCondition(Define.SAVE_COND_SIGNAL_TYPE type, AbsSaveSignalCond cond);

        /// <summary>
        /// This overload takes an ISaveCondition, so it does not override object.Equals.
        /// </summary>
        bool Equals(ISaveCondition saveCond);

        ISaveCondition Clone();
    }
}
