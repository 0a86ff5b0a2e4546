/*
 * Defines save conditions made of signal conditions grouped by a SAVE_COND_SIGNAL_TYPE, and works
 * out which signal configurations, and how many bytes of them, an entry refers to.
 * AbsTriggerCondition holds the shared sizing logic and reaches the stored entries only through
 * the abstract GetSignalCondList and GetSignalCond, so a subclass decides which entries count.
 * Each entry points either at a signal directly (SignalId of 0 or more) or at an alarm (AlarmId of
 * 0 or more). For an alarm, its detect signal is looked up in the group's driver alarm list, and
 * for TIMEOUT alarms its recover signal is looked up too. LevelTriggerCond keeps entries of the
 * LEVEL type in one ArrayList and ignores every other type.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Talsaro.App.Common
{
    // <V4.0.0.0-843> Add Start
    /// <summary>
    /// 保存条件設定インタフェース
    /// </summary>
    public interface ISaveCondition
    {
        /// <summary>
        /// 通常収集信号数情報を取得
        /// </summary>
        int GetSignalTotalSize(GroupConfig gc);
        /// <summary>
        /// 信号条件設定情報を取得
        /// </summary>
        AbsSaveSignalCond GetSignalCond(Define.SAVE_COND_SIGNAL_TYPE type, int index);
        /// <summary>
        /// 信号条件設定情報リストを取得
        /// </summary>
        AbsSaveSignalCond[] GetSignalConds(Define.SAVE_COND_SIGNAL_TYPE type);
        /// <summary>
        /// 通常収集信号数情報を取得
        /// </summary>
        int GetSignalCondCount(Define.SAVE_COND_SIGNAL_TYPE type);
        /// <summary>
        /// 通常収集信号設定を追加
        /// </summary>
        void AddSaveCondition(Define.SAVE_COND_SIGNAL_TYPE type, AbsSaveSignalCond cond);
        /// <summary>
        /// 信号情報を取得(サイズ計算用)
        /// </summary>
        System.Collections.Generic.List<SignalConfig> GetSignalConfig(GroupConfig gc, Define.SAVE_COND_SIGNAL_TYPE type, int index);

        #region override Object

        /// <summary>
        /// 比較判定を行います
        /// </summary>
        /// <param name="target">保存条件設定</param>
        /// <returns>同一ならTrue,それ以外はFalse</returns>
        bool Equals(ISaveCondition target);

        #endregion

        /// <summary>
        /// Returns a separate save condition; LevelTriggerCond's version clones each stored signal
        /// condition rather than sharing it.
        /// </summary>
        ISaveCondition Clone();
    } // interface
    // <V4.0.0.0-843> Add End

    /// <summary>
    /// 保存条件設定クラス
    /// </summary>
    public abstract class AbsTriggerCondition : ISaveCondition
    {
        // <95>念のためprotectedに変更
        protected abstract System.Collections.IList GetSignalCondList();
        /// <summary>
        /// 信号条件設定情報を取得
        /// </summary>
        /// <returns>収集信号設定</returns>
        public abstract AbsSaveSignalCond GetSignalCond(Define.SAVE_COND_SIGNAL_TYPE type, int index);
        /// <summary>
        /// Get signal condition list information.
        /// </summary>
        /// <returns>Signal condition list.</returns>
        public abstract AbsSaveSignalCond[] GetSignalConds(Define.SAVE_COND_SIGNAL_TYPE type);
        /// <summary>
        /// Get signal count.
        /// </summary>
        /// <returns>Signal count.</returns>
        public abstract int GetSignalCondCount(Define.SAVE_COND_SIGNAL_TYPE type);
        /// <summary>
        /// Add save cond.
        /// </summary>
        /// <returns>.</returns>
        public abstract void AddSaveCondition(Define.SAVE_COND_SIGNAL_TYPE type, AbsSaveSignalCond cond);

        #region override Object

        /// <summary>
        /// 比較判定を行います
        /// </summary>
        /// <param name="saveCond">保存条件設定</param>
        /// <returns>同一ならTrue,それ以外はFalse</returns>
        public abstract bool Equals(ISaveCondition saveCond);

        #endregion

        public abstract ISaveCondition Clone();

        /// <summary>
        /// 信号情報合計(byte)を取得する
        /// </summary>
        /// <param name="gc">グループ設定</param>
        /// <returns>信号情報合計(byte)</returns>
        public int GetSignalTotalSize(GroupConfig gc)
        {
            // Bytes are summed with GroupConfig.GetSignalWordSize over every entry, and an empty
            // list gives 0. Example: one signal entry plus one entry pointing at a TIMEOUT alarm
            // that has both detect and recover conditions adds three signal sizes.
            int totalByte = 0;

            // 信号リストから名称配列を生成
            System.Collections.IList sList = this.GetSignalCondList();
            // The list comes from the subclass and, in LevelTriggerCond, holds only LEVEL entries.
            // An entry whose SignalId and AlarmId are both negative adds nothing.
            foreach (AbsSaveSignalCond csSc in sList)
            {
                // 信号情報
                if (0 <= csSc.SignalId)
                {
                    // SignalId is tested first, so an entry with both IDs set is sized as a plain
                    // signal and its alarm is not looked at.
                    SignalConfig s = gc.GetSignalConfigById(csSc.SignalId);
                    totalByte += GroupConfig.GetSignalWordSize(s);
                }
                // アラーム情報
                else if (0 <= csSc.AlarmId)
                {
                    // アラーム設定を検索
                    foreach (AlarmConfig a in gc.ParentDriverConfig.AlarmList)
                    {
                        // The alarm list is searched by AlarmID. An ID with no match adds nothing,
                        // and only the first match is used because every path below ends in break.
                        if (a.AlarmID != csSc.AlarmId)
                        {
                            continue;
                        }
                        // アラーム条件(有効/逸脱)
                        AbsSaveSignalCond csScAl = a.DetectSignalCond;
                        // The detect condition of the alarm contributes its signal's size when it
                        // is present.
                        if (null != csScAl)
                        {
                            SignalConfig s = gc.GetSignalConfigById(csScAl.SignalId);
                            totalByte += GroupConfig.GetSignalWordSize(s);
                        }
                        // アラーム条件(回復)
                        if (AlarmInfo.ALARM_WATCH_TYPE.TIMEOUT != a.AlarmWatchType)
                        {
                            // Only TIMEOUT alarms carry a second signal; for every other watch
                            // type the detect signal alone is counted.
                            break;
                        }
                        csScAl = a.RecoverOrDetectToSignalCond;
                        // A TIMEOUT alarm without a recover condition still keeps the detect
                        // signal size added above.
                        if (null == csScAl)
                        {
                            break;
                        }
                        SignalConfig s2 = gc.GetSignalConfigById(csScAl.SignalId);
                        totalByte += GroupConfig.GetSignalWordSize(s2);
                        break;
                    } // end of foreach
                } // end of else if
            } // end of foreach

            return totalByte;
        }

        // <V4.0.0.0-843> Add Start
        /// <summary>
        /// 信号情報リストを取得する(サイズ計算用)
        /// </summary>
        /// <param name="gc">グループ設定</param>
        /// <param name="type">保存条件種別</param>
        /// <param name="index">成否</param>
        /// <returns>信号情報リスト</returns>
        public List<SignalConfig> GetSignalConfig(GroupConfig gc, Define.SAVE_COND_SIGNAL_TYPE type, int index)
        {
            // Picks signals the same way as GetSignalTotalSize but for one entry, so the list has
            // zero, one or two items. An empty list comes back when the subclass returns no entry
            // for the type and index, for example a non-LEVEL type in LevelTriggerCond.
            List<SignalConfig> ret = new List<SignalConfig>();
            AbsSaveSignalCond csScl = this.GetSignalCond(type, index);
            if (null == csScl)
            {
                return ret;
            }
            // 信号情報
            if (0 <= csScl.SignalId)
            {
                // 配列に追加
                ret.Add(gc.GetSignalConfigById(csScl.SignalId));
            }
            // アラーム情報
            else if (0 <= csScl.AlarmId)
            {
                // アラーム設定を検索
                foreach (AlarmConfig a in gc.ParentDriverConfig.AlarmList)
                {
                    // As in GetSignalTotalSize, the first alarm with a matching ID decides; with
                    // no match the list stays empty.
                    if (a.AlarmID != csScl.AlarmId)
                    {
                        continue;
                    }
                    // アラーム条件(有効あるいは逸脱)
                    AbsSaveSignalCond csSc = a.DetectSignalCond;
                    if (null != csSc)
                    {
                        // 配列に追加
                        ret.Add(gc.GetSignalConfigById(csSc.SignalId));
                    }
                    // アラーム条件(回復あるいは無効)
                    if (AlarmInfo.ALARM_WATCH_TYPE.TIMEOUT != a.AlarmWatchType)
                    {
                        // Non-TIMEOUT alarms stop after the detect signal.
                        break;
                    }
                    // For TIMEOUT alarms the recover condition's signal is appended after the
                    // detect one, so it is the second element when both exist.
                    csSc = a.RecoverOrDetectToSignalCond;
                    if (null == csSc)
                    {
                        break;
                    }
                    // 配列に追加
                    ret.Add(gc.GetSignalConfigById(csSc.SignalId));
                    break;
                } // end of foreach
            } // end of else if

            return ret;
        }
        // <V4.0.0.0-843> Add End
    }

    /// <summary>
    /// エラー制約保存条件設定クラス
    /// </summary>
    public class LevelTriggerCond : AbsTriggerCondition
    {
        #region field

        /// <summary>
        /// Holds the LEVEL entries in insertion order. The order matters because Equals compares
        /// entries by position.
        /// </summary>
        System.Collections.ArrayList signalCondArray = new System.Collections.ArrayList();

        #endregion

        protected override System.Collections.IList GetSignalCondList()
        {
            // A new ArrayList with the same element references, so the base class iterates a copy
            // of the list while the condition objects themselves are shared.
            return new ArrayList(this.signalCondArray);
        }

        public override AbsSaveSignalCond GetSignalCond(Define.SAVE_COND_SIGNAL_TYPE type, int index)
        {
            // Only the LEVEL type is stored; any other type yields null instead of throwing.
            if (Define.SAVE_COND_SIGNAL_TYPE.LEVEL != type)
            {
                return null;
            }
            // Only the upper bound is tested, so callers pass an index from 0 to
            // GetSignalCondCount(LEVEL) - 1; a larger index yields null.
            if (null == this.signalCondArray || index > this.signalCondArray.Count - 1)
            {
                return null;
            }

            return this.signalCondArray[index] as AbsSaveSignalCond;
        }

        public override AbsSaveSignalCond[] GetSignalConds(Define.SAVE_COND_SIGNAL_TYPE type)
        {
            // For a non-LEVEL type the result is null, not an empty array.
            if (Define.SAVE_COND_SIGNAL_TYPE.LEVEL != type)
            {
                return null;
            }

            // The array is freshly filled, so callers can change it without touching the stored
            // list; the elements are the same objects.
            AbsSaveSignalCond[] retArray = new AbsSaveSignalCond[this.signalCondArray.Count];
            for (int i = 0; i < retArray.Length; i++)
            {
                retArray[i] = this.signalCondArray[i] as AbsSaveSignalCond;
            }
            return retArray;
        }

        public override int GetSignalCondCount(Define.SAVE_COND_SIGNAL_TYPE type)
        {
            // Zero for any other type. This is also why the count check in Equals looks only at
            // LEVEL entries.
            if (Define.SAVE_COND_SIGNAL_TYPE.LEVEL != type)
            {
                return 0;
            }

            return this.signalCondArray.Count;
        }

        // <V4.0.0.0-843> Add End
        public override void AddSaveCondition(Define.SAVE_COND_SIGNAL_TYPE type, AbsSaveSignalCond cond)
        {
            // Entries of other types and null entries are dropped without notice, so the count can
            // be lower than the number of calls.
            if (Define.SAVE_COND_SIGNAL_TYPE.LEVEL != type)
            {
                return;
            }
            if (null == cond)
            {
                return;
            }

            this.signalCondArray.Add(cond as AbsSaveSignalCond);
        }
        // <V4.0.0.0-843> Add End

        #region override Object

        /// <summary>
        /// 比較判定を行います
        /// </summary>
        /// <param name="obj">比較対象</param>
        /// <returns>同一ならTrue,それ以外はFalse</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            // Only another LevelTriggerCond can be equal; any other type or null gives false.
            LevelTriggerCond destCond = obj as LevelTriggerCond;
            if (destCond == null)
            {
                return false;
            }
            // destCond has the static type LevelTriggerCond, so this call binds to
            // Equals(ISaveCondition) and does not come back to this method.
            return this.Equals(destCond);
        }

        /// <summary>
        /// 比較判定を行います
        /// </summary>
        /// <param name="target">保存条件設定</param>
        /// <returns>同一ならTrue,それ以外はFalse</returns>
        public override bool Equals(ISaveCondition target)
        {
            // Compares only the LEVEL lists: counts first, then the entries at the same index with
            // AbsSaveSignalCond.Equals. Example: lists [A, B] and [B, A] are unequal even though
            // they hold the same entries.
            Define.SAVE_COND_SIGNAL_TYPE type = Define.SAVE_COND_SIGNAL_TYPE.LEVEL;
            // カウント確認(早期判定のため)
            if (GetSignalCondCount(type) != target.GetSignalCondCount(type))
            {
                return false;
            }

            // 内容確認
            for (int i = 0; i < GetSignalCondCount(type); i++)
            {
                AbsSaveSignalCond signal1 = this.GetSignalCond(type, i);
                AbsSaveSignalCond signal2 = target.GetSignalCond(type, i);
                if (!signal1.Equals(signal2))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// ハッシュコードを生成します
        /// </summary>
        /// <returns>ハッシュコード</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion

        #region override AbsTriggerCondition

        public override ISaveCondition Clone()
        {
            ISaveCondition retCond = new LevelTriggerCond();
            Define.SAVE_COND_SIGNAL_TYPE type = Define.SAVE_COND_SIGNAL_TYPE.LEVEL;

            // Each entry is cloned and added through AddSaveCondition with LEVEL. The copy
            // therefore shares no condition objects with this instance and passes through the same
            // null filter.
            foreach (AbsSaveSignalCond cond in signalCondArray)
            {
                retCond.AddSaveCondition(type, cond.Clone());
            }

            return retCond;
        }

        #endregion
    }
}
