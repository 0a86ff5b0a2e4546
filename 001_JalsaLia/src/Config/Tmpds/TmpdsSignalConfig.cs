/*
 * Holds one PLC trigger signal definition that belongs to a PlcConfig, and works out how many
 * communication words the signal takes. Each setter hides the base SignalConfig member with new,
 * stores the value, then sets IsModify on the TmpdsConfig reached by casting ParentDriverConfig to
 * PlcConfig. The parent's ParentTmpdsConfig must therefore be set before any setter runs. Hiding
 * is resolved by the static type, so writes made through a SignalConfig-typed reference reach the
 * same values but do not raise the flag. TmpdsPacketConfig calls GetWordSize to lay its signals
 * out word by word.
 */
using System;

namespace Talsaro.App.Common
{
    /// <summary>
    /// TMPDS専用のPLCトリガ信号情報(PlcConfig配下)
    /// </summary>
    public class TmpdsSignalConfig : SignalConfig
    {
        //============================================
        // プロパティ実体
        private Define.TMPDS_SIGNAL_DATA_TYPE dataType;
        private int stringLen;
        private bool groupUse;

        /// <summary>
        /// Stores the owning PlcConfig in the inherited ParentDriverConfig, which every setter
        /// casts back to reach the TmpdsConfig modified flag.
        /// </summary>
        public TmpdsSignalConfig(PlcConfig plcConfig) { this.ParentDriverConfig = plcConfig; }

        //============================================
        public new int SignalID
        {
            get { return base.SignalID; }
            set
            {
                base.SignalID = value;
                ((PlcConfig)(this.ParentDriverConfig)).ParentTmpdsConfig.IsModify = true;
            }
        }

        public new string SignalName
        {
            get { return base.SignalName; }
            set
            {
                base.SignalName = value;
                ((PlcConfig)(this.ParentDriverConfig)).ParentTmpdsConfig.IsModify = true;
            }
        }

        public new string DeviceAddress
        {
            get { return base.DeviceAddress; }
            set
            {
                base.DeviceAddress = value;
                ((PlcConfig)(this.ParentDriverConfig)).ParentTmpdsConfig.IsModify = true;
            }
        }

        public Define.TMPDS_SIGNAL_DATA_TYPE DataType
        {
            get { return this.dataType; }
            set
            {
                this.dataType = value;
                // DataTypeString is kept in step with the enum by member name, and Enum.GetName
                // gives null for a value that is not a defined member.
                this.DataTypeString = Enum.GetName(typeof(Define.TMPDS_SIGNAL_DATA_TYPE), value);
                ((PlcConfig)(this.ParentDriverConfig)).ParentTmpdsConfig.IsModify = true;
            }
        }

        public int StringLength
        {
            get { return this.stringLen; }
            set
            {
                // Values above TMPDS_STRING_LENGTH_MAX are clamped to it, while smaller values,
                // including zero and negatives, are stored unchanged.
                if (value > Define.TMPDS_STRING_LENGTH_MAX)
                {
                    this.stringLen = Define.TMPDS_STRING_LENGTH_MAX;
                }
                else
                {
                    this.stringLen = value;
                }
                ((PlcConfig)(this.ParentDriverConfig)).ParentTmpdsConfig.IsModify = true;
            }
        }

        public bool GroupUse
        {
            get { return this.groupUse; }
            set
            {
                this.groupUse = value;
                ((PlcConfig)(this.ParentDriverConfig)).ParentTmpdsConfig.IsModify = true;
            }
        }

        /// <summary>
        /// 信号のデータサイズから、通信上でのワードサイズを算出する。
        /// </summary>
        /// <returns></returns>
        public int GetWordSize()
        {
            int rtnWordSize = 0;

            // One-word types are checked first, and any type not named in a branch falls through
            // to the final else and also counts as one word.
            if ((this.DataType == Define.TMPDS_SIGNAL_DATA_TYPE.INT) ||
                (this.DataType == Define.TMPDS_SIGNAL_DATA_TYPE.BOOL) ||
                (this.DataType == Define.TMPDS_SIGNAL_DATA_TYPE.BCD) ||
                (this.DataType == Define.TMPDS_SIGNAL_DATA_TYPE.WORD) ||
                (this.DataType == Define.TMPDS_SIGNAL_DATA_TYPE.UINT))
            {
                rtnWordSize = 1;
            }
            else if ((this.DataType == Define.TMPDS_SIGNAL_DATA_TYPE.REAL) ||
                (this.DataType == Define.TMPDS_SIGNAL_DATA_TYPE.DINT) ||
                (this.DataType == Define.TMPDS_SIGNAL_DATA_TYPE.DBC) ||
                (this.DataType == Define.TMPDS_SIGNAL_DATA_TYPE.DWORD))
            {
                rtnWordSize = 2;
            }
            else if (this.DataType == Define.TMPDS_SIGNAL_DATA_TYPE.TEXT)
            {
                // 文字列の場合は文字列数÷２切り上げ。
                rtnWordSize = (this.StringLength + 1) / 2;
            }
            else
            {
                rtnWordSize = 1;
            }

            // For TEXT the integer division rounds up: 5 characters give (5+1)/2 = 3 words, 4 give
            // 2, and 0 give 0.
            return rtnWordSize;
        }
    }
}
