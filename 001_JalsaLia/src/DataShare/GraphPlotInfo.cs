/*
 * Holds one sampled plot record: parallel per-signal arrays for data type, value, missing flag and
 * value conversion setting, a fixed two-slot product block for lot number and lot type, and header
 * fields such as ids, GMT time, sequence number and log flags. Signals are stored by index through
 * AddPlcSignal, which creates and grows the four arrays together so that one index addresses the
 * same signal in each of them. The getters read values back and return NA or null for out-of-range
 * indexes instead of throwing. Only members marked DataMember are serialized, so the conversion
 * array and the table id are not.
 */
using Talsaro.App.Common;
using Talsaro.Utility.Log;
using System;
using System.Runtime.Serialization;

namespace Talsaro.App.Common
{
    /// <summary>
    /// グラフプロット情報クラスを取り扱います
    /// </summary>
    /// <remarks>
    /// 通信エラーや再接続処理、プロダクト切替前までの値を保持するなどの処理のため、プロダクト情報を付与可能  <br/>
    /// #17868 Add Start.  #17885 Add Start  グラフプロットに保存する工程進行ログ情報に対応
    /// #３７４７５ メモリ使用状況改善対応
    /// </remarks>
    [DataContract]
    public partial class GraphPlotInfo
    {
        /// <summary>信号のデータ型</summary>
        [DataMember]
        private Define.DATA_TYPE[] type;
        /// <summary>信号の値</summary>
        [DataMember]
        private object[] val;
        /// <summary>信号のデータ欠損有無</summary>
        [DataMember]
        private bool[] missing;
        /// <summary>信号の値変換設定</summary>
        private EngValueConvert[] engValConf;
        /// <summary>プロダクト情報のデータ型</summary>
        [DataMember]
        private Define.DATA_TYPE[] productType;
        /// <summary>プロダクト情報の値</summary>
        [DataMember]
        private object[] productVal;
        /// <summary>プロダクト情報の値変換設定</summary>
        [DataMember]
        private EngValueConvert[] productEngValConf;
        /// <summary>
        /// Nullable so that a record can carry no logging index; the CSV writer leaves that column
        /// empty and the reader turns an empty column back into null.
        /// </summary>
        [DataMember]
        protected uint? dataLoggingIndex;
        [DataMember]
        protected Define.HsdlTriggerCondition triggerOccurredFlag;
        [DataMember]
        private int serverId;
        [DataMember]
        private int driverId;
        [DataMember]
        private int groupId;
        /// <summary>
        /// Backing field for DateTimeGMT; both constructors set it to one year after
        /// DateTime.MinValue instead of leaving the default value.
        /// </summary>
        [DataMember]
        protected DateTime time;
        [DataMember]
        private bool pauseOn;
        [DataMember]
        protected uint seqNo;
        [DataMember]
        protected int errorCode;
        /// <summary>
        /// The copy helpers clone this array so two records never share it, and the CSV writer
        /// stores it as a bracketed list of byte values.
        /// </summary>
        [DataMember]
        protected byte[] logEnabledFlag;
        [DataMember]
        protected uint nanoSecond;
        [DataMember]
        protected uint recordIndex;
        [DataMember]
        protected ushort linkDataValue;
        /// <summary>
        /// Not a DataMember, so it is not serialized. It starts at -1, and neither the copy helpers
        /// nor the CSV format carry it over.
        /// </summary>
        protected int dbTableId;

        /// <summary>
        /// プロダクト情報の信号へのインデックスを取り扱う列挙型
        /// </summary>
        /// <remarks>
        /// プロダクト情報は、 <c>lotno(N*S)＋lottype(A*10)</c> とする。
        /// 末尾 2 文字はプロダクト切替通信処理用に使用しているため、取り扱い注意
        /// </remarks>
        public enum PRODUCT_INDEX : int
        {
            /// <summary>
            /// プロダクト情報の lotno 信号へのインデックス
            /// </summary>
            LOT_NO = 0,
            /// <summary>
            /// プロダクト情報の lottype 信号へのインデックス
            /// </summary>
            LOT_TYPE = 1,
            /// <summary>
            /// Alias with the same value as LOT_NO, so both names address slot 0 of the product
            /// arrays.
            /// </summary>
            IDX_LOT_NO = LOT_NO,
        }

        public virtual uint? DataLoggingIndex
        {
            get { return dataLoggingIndex; }
            set { dataLoggingIndex = value; }
        }

        public virtual Define.HsdlTriggerCondition TriggerOccurredFlag
        {
            get { return triggerOccurredFlag; }
            set { triggerOccurredFlag = value; }
        }

        public int ServerId
        {
            get { return serverId; }
            set { serverId = value; }
        }

        public int DriverId
        {
            get { return driverId; }
            set { driverId = value; }
        }

        public int GroupId
        {
            get { return groupId; }
            set { groupId = value; }
        }

        /// <summary>
        /// GetDefaultCursorTime converts this with ToLocalTime, which treats a DateTime of
        /// unspecified kind as UTC.
        /// </summary>
        public virtual DateTime DateTimeGMT
        {
            get { return time; }
            set { time = value; }
        }

        public bool PauseOn
        {
            get { return pauseOn; }
            set { pauseOn = value; }
        }

        public virtual uint SeqNo
        {
            get { return seqNo; }
            set { seqNo = value; }
        }

        public virtual int ErrorCode
        {
            get { return errorCode; }
            set { errorCode = value; }
        }

        public virtual byte[] LogEnabledFlag
        {
            get { return logEnabledFlag; }
            set { logEnabledFlag = value; }
        }

        public virtual uint NanoSecond
        {
            get { return nanoSecond; }
            set { nanoSecond = value; }
        }

        public virtual uint RecordIndex
        {
            get { return recordIndex; }
            set { recordIndex = value; }
        }

        public virtual ushort LinkDataValue
        {
            get { return linkDataValue; }
            set { linkDataValue = value; }
        }

        public virtual int DbTableId
        {
            get { return dbTableId; }
            set { dbTableId = value; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GraphPlotInfo()
        {
            // The product arrays always have exactly two slots, indexed by PRODUCT_INDEX. Both
            // conversions start as the NONE holder, so GetEngValConf(PRODUCT_INDEX) returns a
            // usable setting before SetProductSignal is ever called.
            productType = new Define.DATA_TYPE[2];
            productVal = new object[2];
            productEngValConf = new EngValueConvert[] { EngValueConvertHolder.ENG_VALUE_TYPE_NONE, EngValueConvertHolder.ENG_VALUE_TYPE_NONE };
            // Ids start at -1 rather than 0, and the time starts one year after DateTime.MinValue.
            serverId = -1;
            driverId = -1;
            groupId = -1;
            time = new DateTime().AddYears(1);
            dbTableId = -1;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="size">信号数</param>
        public GraphPlotInfo(int size)
        {
            productType = new Define.DATA_TYPE[2];
            productVal = new object[2];
            productEngValConf = new EngValueConvert[] { EngValueConvertHolder.ENG_VALUE_TYPE_NONE, EngValueConvertHolder.ENG_VALUE_TYPE_NONE };
            serverId = -1;
            driverId = -1;
            groupId = -1;
            time = new DateTime().AddYears(1);
            dbTableId = -1;
            // Unlike the parameterless constructor, this one allocates the four signal arrays with
            // exactly size slots up front; AddPlcSignal grows them when an index reaches size.
            type = new Define.DATA_TYPE[size];
            val = new object[size];
            missing = new bool[size];
            engValConf = new EngValueConvert[size];
        }

        public virtual void AddPlcSignal(int index, Define.DATA_TYPE type, object obj)
        {
            // The shorter overloads pass "not missing" and a null conversion, and the full
            // overload replaces that null with the NONE holder.
            AddPlcSignal(index, type, obj, false, null);
        }

        public virtual void AddPlcSignal(int index, Define.DATA_TYPE type, object obj, bool isMissingSignal)
        {
            AddPlcSignal(index, type, obj, isMissingSignal, null);
        }

        public virtual void AddPlcSignal(int index, Define.DATA_TYPE type, object obj, EngValueConvert engValConf)
        {
            AddPlcSignal(index, type, obj, false, engValConf);
        }

        /// <summary>
        /// 信号を追加する。領域が不足する場合は拡張する
        /// </summary>
        public virtual void AddPlcSignal(int index, Define.DATA_TYPE type, object obj, bool isMissingSignal, EngValueConvert engValConf)
        {
            // After the parameterless constructor the arrays are null, and each one is created
            // here with 16 slots on the first add.
            if (this.type == null) { this.type = new Define.DATA_TYPE[16]; }
            if (val == null) { val = new object[16]; }
            if (missing == null) { missing = new bool[16]; }
            if (this.engValConf == null) { this.engValConf = new EngValueConvert[16]; }
            // A null setting is stored as the NONE holder, so every conversion entry written by
            // this method is non-null.
            if (engValConf == null) { engValConf = EngValueConvertHolder.ENG_VALUE_TYPE_NONE; }

            // Growth is decided by val.Length and adds 16 slots to each of the four arrays, once
            // per call, so all four keep the same length. For example, with capacity 16 and index
            // 16 every array becomes 32 long. Adding signals in index order, as the CSV reader
            // does, therefore always fits.
            if (index >= val.Length)
            {
                Define.DATA_TYPE[] newType = new Define.DATA_TYPE[this.type.Length + 16];
                for (int i = 0; i < this.type.Length; i++)
                {
                    newType[i] = this.type[i];
                }
                this.type = newType;

                object[] newVal = new object[val.Length + 16];
                for (int i = 0; i < val.Length; i++)
                {
                    newVal[i] = val[i];
                }
                val = newVal;

                bool[] newMissing = new bool[missing.Length + 16];
                for (int i = 0; i < missing.Length; i++)
                {
                    newMissing[i] = missing[i];
                }
                missing = newMissing;

                EngValueConvert[] newEngValConf = new EngValueConvert[this.engValConf.Length + 16];
                for (int i = 0; i < this.engValConf.Length; i++)
                {
                    newEngValConf[i] = this.engValConf[i];
                }
                this.engValConf = newEngValConf;
            }

            // All four writes use the same index, which keeps type, value, missing flag and
            // conversion aligned for one signal.
            this.type[index] = type;
            val[index] = obj;
            missing[index] = isMissingSignal;
            this.engValConf[index] = engValConf;
        }

        /// <summary>
        /// プロダクト情報の信号を設定する
        /// </summary>
        public virtual void SetProductSignal(PRODUCT_INDEX productIdx, Define.DATA_TYPE type, object obj, EngValueConvert engValConf)
        {
            // There is no range check here; only LOT_NO (0) and LOT_TYPE (1) fit the two-slot
            // arrays.
            int idx = (int)productIdx;
            productType[idx] = type;
            productVal[idx] = obj;
            productEngValConf[idx] = engValConf;
        }

        /// <summary>
        /// プロダクト情報の信号が設定済みかどうか
        /// </summary>
        public virtual bool IsSetProductSignal(PRODUCT_INDEX productIdx)
        {
            // A product counts as set when its value is non-null; a type alone does not make it
            // set.
            return GetValue(productIdx) != null;
        }

        public virtual Define.DATA_TYPE GetTypeHead()
        {
            return GetType(0);
        }

        public virtual Define.DATA_TYPE GetType(int index)
        {
            // An out-of-range index gives NA, which IsInvalidPlotAndGetString maps to an empty
            // string. The type array itself must already exist, which needs the sized constructor
            // or an earlier AddPlcSignal.
            if (index < 0 || index >= type.Length) { return Define.DATA_TYPE.NA; }
            return type[index];
        }

        public virtual Define.DATA_TYPE GetType(PRODUCT_INDEX productIdx)
        {
            return productType[(int)productIdx];
        }

        public virtual object GetValue(int index)
        {
            // An out-of-range index gives null, which GetEngValue reads as 0.
            if (index < 0 || index >= val.Length) { return null; }
            return val[index];
        }

        public virtual object GetValue(PRODUCT_INDEX productIdx)
        {
            return productVal[(int)productIdx];
        }

        public virtual EngValueConvert GetEngValConf(int index)
        {
            // Returns null when the array was never created or the index is outside it; every
            // caller in this class treats null as "no conversion".
            if (engValConf == null) { return null; }
            if (index < 0 || index >= engValConf.Length) { return null; }
            return engValConf[index];
        }

        public virtual EngValueConvert GetEngValConf(PRODUCT_INDEX productIdx)
        {
            return productEngValConf[(int)productIdx];
        }

        public String GetValueString(int index, Define.DISP_FORM_OF_SIGNAL_VALUE dispForm)
        {
            // Formats the value in display form (isSavedCsv false) without value conversion; the
            // CSV writer calls this with DEC.
            return ToDispSignalValueString(GetValue(index), GetType(index), dispForm, false);
        }

        public String GetValueString(int index, Define.DISP_FORM_OF_SIGNAL_VALUE dispForm, String decimalFormat)
        {
            return ToDispSignalValueString(GetValue(index), GetType(index), dispForm, false, decimalFormat);
        }

        public virtual bool IsMissingData(int index)
        {
            // If the missing-flag array was never created, nothing counts as missing. Otherwise
            // the index must lie within the array.
            if (missing == null) { return false; }
            return missing[index];
        }
    }
}
