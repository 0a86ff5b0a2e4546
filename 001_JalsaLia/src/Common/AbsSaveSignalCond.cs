/*
 * Holds the settings of one signal used in a trigger save condition: a signal id, a settings
 * index, an alarm id and three comparison values of float, double and 64-bit integer type. The
 * operator and Clone are left to subclasses, and each subclass stores its operator as an enum and
 * exposes it both as text and as a numeric id. Equals reads fields through the public properties,
 * so subclass overrides such as the AlarmId getter take part in the comparison.
 */
using System;

namespace Talsaro.App.Common
{
    /// <summary>
    /// Trigger 저장 조건의 신호의 설정입니다.
    /// </summary>
    public abstract class AbsSaveSignalCond
    {
        #region 멤버 변수

        /// <summary>
        /// -1 is both the starting value and the value Clear writes back.
        /// </summary>
        private int signalId = -1;
        /// <summary>
        /// 신호의 설정 Index
        /// </summary>
        private int index = 0;
        /// <summary>
        /// Starts at -1, the same value Clear restores.
        /// </summary>
        private int alarmId = -1;
        /// <summary>
        /// Float 값
        /// </summary>
        private float fVal;
        /// <summary>
        /// Double 값
        /// </summary>
        private double dVal;
        /// <summary>
        /// Long 값
        /// </summary>
        private Int64 lVal;
        #endregion

        #region 공개 멤버 속성

        public abstract string Operator { get; set; }

        public abstract int OperatorId { get; set; }

        public abstract AbsSaveSignalCond Clone();

        /// <summary>
        /// 신호의 설정 ID
        /// </summary>
        public int SignalId
        {
            get { return signalId; }
            set { signalId = value; }
        }

        /// <summary>
        /// 신호의 설정 Index
        /// </summary>
        public int Index
        {
            get { return index; }
            set { index = value; }
        }


        /// <summary>
        /// Virtual so a subclass can replace it; the alarm signal condition overrides only the
        /// getter.
        /// </summary>
        public virtual int AlarmId
        {
            get { return alarmId; }
            set { alarmId = value; }
        }

        public float FVal
        {
            get { return fVal; }
            set { fVal = value; }
        }

        public double DVal
        {
            get { return dVal; }
            set { dVal = value; }
        }

        public Int64 LVal
        {
            get { return lVal; }
            set { lVal = value; }
        }

        #endregion

        #region 공개 멤버 메소드
        /// <summary>
        /// 모든 속성을 초기화 합니다.
        /// </summary>
        public void Clear()
        {
            // OperatorId is set to -1, which every subclass setter shown treats as out of range
            // and turns into NA, so Operator then reads as an empty string. Index is not reset
            // here.
            SignalId = -1;
            OperatorId = -1;
            AlarmId = -1;
            FVal = 0.0F;
            DVal = 0.0;
            LVal = 0;
        }

        /// <summary>
        /// Any argument that is not an AbsSaveSignalCond gives false; the cast to Object keeps the
        /// null test a plain reference check before handing off to the typed overload.
        /// </summary>
        public override bool Equals(System.Object obj)
        {
            if (obj == null)
            {
                return false;
            }

            AbsSaveSignalCond target = obj as AbsSaveSignalCond;
            if ((Object)target == null)
            {
                return false;
            }
            return this.Equals(target);
        }

        /// <summary>
        /// The operator is compared by its text, so instances of different subclasses whose
        /// operators give the same string count as equal. Index is not compared. FVal and DVal use
        /// exact ==, so NaN never matches and 0.0 equals -0.0.
        /// </summary>
        public bool Equals(AbsSaveSignalCond target)
        {
            #region null check
            if (target == null)
                return false;
            #endregion

            #region 데이터 멤버 체크
            if (this.SignalId != target.SignalId)
                return false;
            if (this.Operator != target.Operator)
                return false;
            if (this.AlarmId != target.AlarmId)
                return false;
            if (this.FVal != target.FVal)
                return false;
            if (this.DVal != target.DVal)
                return false;
            if (this.LVal != target.LVal)
                return false;
            #endregion

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion
    }
}
