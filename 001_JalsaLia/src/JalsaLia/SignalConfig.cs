/*
 * Describes one signal: its ID, name, device address, data type, string length, unit, simulator
 * range, value conversion settings and owning driver. The setters for name, unit and string length
 * cut or cap their input to limits from Define, and setting DataType also rewrites DataTypeString
 * from the enum name. ValueConvertString turns the conversion settings into a save string, and
 * EngValueConvert turns them into a converter object on each read. Copy and Clone duplicate the
 * settings, GetSignalConfigById finds a signal by ID in a list, and GetWordSize works out how many
 * PLC words the data type takes.
 */
using System;
using System.Collections;

namespace Talsaro.App.Common
{
    /// <summary>
    /// コモン信号構成クラス
    /// </summary>
    public class SignalConfig
    {
        /// <summary>
        /// 信号ID
        /// </summary>
        private int signalId;
        public int SignalID
        {
            get { return signalId; }
            set { signalId = value; }
        }

        /// <summary>
        /// 信号名 : 既定の値を使用
        /// </summary>
        private string signalName;
        public string SignalName
        {
            get { return signalName; }
            set
            {
              
                // The value is stored first and cut afterwards, so a null name stays null and
                // shorter names are kept unchanged.
                signalName = value;
                //The signal name is limited to the maximum length
                //信号名は最大長までです
                if (signalName != null && signalName.Length > Define.SIGNAL_NAME_MAX_LENGTH)
                {
                    signalName = signalName.Substring(0, Define.SIGNAL_NAME_MAX_LENGTH);
                }
            }
        }

        //--- OPC ---

        /// <summary>
        /// OPCタグ名 : 既定の値を使用
        /// </summary>
        public string OpcTagName
        {
            // Has no field of its own: it reads and writes deviceAddr, the same storage as
            // DeviceAddress, so setting either one changes both.
            get { return deviceAddr; }
            set { deviceAddr = value; }
        }

        //--- OPC ---

        //--- Device ---

        /// <summary>
        /// デバイスアドレス : 既定の値を使用
        /// </summary>
        private string deviceAddr;
        public string DeviceAddress
        {
            get { return deviceAddr; }
            set { deviceAddr = value; }
        }

        /// <summary>
        /// データ種別
        /// </summary>
        private Define.DATA_TYPE dataType;
        public Define.DATA_TYPE DataType
        {
            get { return dataType; }
            set
            {
                dataType = value;
                // Enum.GetName returns null for a value not defined in DATA_TYPE. Setting
                // DataTypeString directly later does not touch dataType, so the two can then
                // disagree.
                DataTypeString = Enum.GetName(typeof(Define.DATA_TYPE), value);
            }
        }

        /// <summary>
        /// データ種別の文字列表現
        /// </summary>
        private string dataTypeStr;
        public string DataTypeString
        {
            get { return dataTypeStr; }
            set { dataTypeStr = value; }
        }

        /// <summary>
        /// デバイスクラス
        /// </summary>
        private Define.MELSEC_DEVICE_CLASS deviceClass;
        public Define.MELSEC_DEVICE_CLASS DeviceClass
        {
            get { return deviceClass; }
            set { deviceClass = value; }
        }

        /// <summary>
        /// 文字列長 : ※PLCが語単位のため
        /// </summary>
        private int stringLen;
        public int StringLength
        {
            get { return stringLen; }
            set
            {
                // Lengths above Define.STRING_LENGTH_MAX are capped to it; zero and negative
                // values pass through unchanged.
                if (value > Define.STRING_LENGTH_MAX)
                {
                    stringLen = Define.STRING_LENGTH_MAX;
                }
                else
                {
                    stringLen = value;
                }
            }
        }

        /// <summary>
        /// 単位
        /// </summary>
        private string unit;
        public string Unit
        {
            get { return unit; }
            set
            {
                unit = value;
                if (unit != null)
                {
                    if (unit.Length > Define.UNIT_MAX_LENGTH)
                    {
                        // Same cut as SignalName, using Define.UNIT_MAX_LENGTH; null stays null.
                        unit = unit.Substring(0, Define.UNIT_MAX_LENGTH);
                    }
                }
            }
        }

        /// <summary>
        /// ##### 最大値 : シミュレータ用 ##### 
        /// </summary>
        private double dMaxValue;
        public double DMaxValue
        {
            get { return dMaxValue; }
            set { dMaxValue = value; }
        }

        /// <summary>
        /// ##### 最小値 : シミュレータ用 ##### 
        /// </summary>
        private double dMinValue;
        public double DMinValue
        {
            get { return dMinValue; }
            set { dMinValue = value; }
        }

        public string MaxValueString
        {
            get
            {
                string value = "";
                if (this.DataType == Define.DATA_TYPE.BCD16 || this.DataType == Define.DATA_TYPE.BCD32)
                {
                    // For BCD16 and BCD32 the double is cast to long, which drops any fraction
                    // (12.7 becomes 12), and the result of BcdUtil.ConvertDecimalToBcd is what
                    // gets printed.
                    value = BcdUtil.ConvertDecimalToBcd((long)this.DMaxValue).ToString();
                }
                else
                {
                    value = this.DMaxValue.ToString();
                }
                return value;
            }
        }
        public string MinValueString
        {
            get
            {
                string value = "";
                if (DataType == Define.DATA_TYPE.BCD16 || DataType == Define.DATA_TYPE.BCD32)
                {
                    // Same rule as MaxValueString, applied to DMinValue.
                    value = BcdUtil.ConvertDecimalToBcd((long)this.DMinValue).ToString();
                }
                else
                {
                    value = this.DMinValue.ToString();
                }
                return value;
            }
        }

        private EngValueConvert.ConvetFlagType converFlag;
        /// <summary>
        /// 変換フラグ(#3.0.0-304)
        /// </summary>
        public EngValueConvert.ConvetFlagType ConvertFlag
        {
            get { return this.converFlag; }
            set { converFlag = value; }
        }

        /// <summary>
        /// レンジ変換のスケール値(#3.0.0-304)
        /// </summary>
        private double scale = 0.1;
        public double Scale
        {
            // Defaults to 0.1 even when no conversion is chosen; it only reaches
            // EngValueConvertHolder when ConvertFlag is not NON_CONVERT.
            get { return this.scale; }
            set { this.scale = value; }
        }

        /// <summary>
        /// テキスト
        /// </summary>
        private string scaleText = "";
        public string ScaleText
        {
            get { return this.scaleText; }
            set { this.scaleText = value; }
        }

        /// <summary>
        /// #3.0.0 エンジニアリング値変換に利用するPLC値最大値
        /// </summary>
        private double plcValueMax;
        public double PlcValueMax
        {
            get { return this.plcValueMax; }
            set { this.plcValueMax = value; }
        }

        /// <summary>
        /// #3.0.0 エンジニアリング値変換に利用するPLC値最小値
        /// </summary>
        private double plcValueMin;
        public double PlcValueMin
        {
            get { return this.plcValueMin; }
            set { this.plcValueMin = value; }
        }

        /// <summary>
        /// #3.0.0 エンジニアリング値変換に利用する設備値最大値
        /// </summary>
        private double engValueMax;
        public double EngValueMax
        {
            get { return this.engValueMax; }
            set { this.engValueMax = value; }
        }

        /// <summary>
        /// #3.0.0 エンジニアリング値変換に利用する設備値最小値
        /// </summary>
        private double engValueMin;
        public double EngValueMin
        {
            get { return this.engValueMin; }
            set { this.engValueMin = value; }
        }

        /// <summary>
        /// 変換方式を設定ファイルに保存する際の文字列
        /// </summary>
        public string ValueConvertString
        {
            get
            {
                string valueText = "";
                if (this.ConvertFlag == EngValueConvert.ConvetFlagType.RANGE_CONVERT)
                {
                    // RANGE_CONVERT saves the free text ScaleText, not the numeric Scale.
                    valueText = this.ScaleText;
                } else if (this.ConvertFlag == EngValueConvert.ConvetFlagType.ENG_VALUE_CONVERT)
                {
                    // With PlcValueMin 0, PlcValueMax 4000, EngValueMin 0 and EngValueMax 100 this
                    // gives "0,4000->0,100". The doubles are printed with the current culture, so
                    // a comma decimal separator would add more commas. Every other flag,
                    // NON_CONVERT included, returns "".
                    valueText = PlcValueMin + "," + PlcValueMax + "->" + EngValueMin + "," + EngValueMax;
                }
                return valueText;
            }
        }

        private EngValueConvert engValueConvert;
        /// <summary>
        /// 設備変換クラス(#3.0.0-304)
        /// </summary>
        public EngValueConvert EngValueConvert
        {
            get
            {
                if (this.ConvertFlag == EngValueConvert.ConvetFlagType.NON_CONVERT)
                {
                    // 通常時はnullを返し、EngValueConvertの計算をOFFにする。
                    return null;
                }
                else
                {
                    // Fetched again on every read using the current settings, and the field only
                    // keeps the last result, so changes to Scale or the ranges take effect on the
                    // next read.
                    engValueConvert = EngValueConvertHolder.GetInstance(ConvertFlag, Scale, plcValueMax, plcValueMin, engValueMax, engValueMin);
                    return engValueConvert;
                }
            }
        }

        public override string ToString()
        {
            // Returns the name alone when it equals the address or the address is null or blank.
            // Otherwise it returns "name:address", so "Temp" and "D100" give "Temp:D100".
            if ((this.SignalName.Equals(this.DeviceAddress)) ||
                (this.DeviceAddress == null) ||
                (this.DeviceAddress.Trim() == string.Empty))
            {
                return this.SignalName;
            }
            else
            {
                return string.Format("{0}:{1}", this.SignalName, this.DeviceAddress);
            }
        }

        /// <summary>
        /// データサイズ
        /// </summary>
        private int dataSize;
        public int DataSize
        {
            get { return dataSize; }
            set { dataSize = value; }
        }

        /// <summary>
        /// 親のドライバコンフィグ
        /// </summary>
        private DriverConfig parentDriver;
        public DriverConfig ParentDriverConfig
        {
            get { return parentDriver; }
            set { parentDriver = value; }
        }

        public void Copy(SignalConfig sc)
        {
            // DataType goes first so that the DataTypeString its setter derives is then replaced
            // by the source's own DataTypeString.
            DataType = sc.DataType;
            DataTypeString = sc.DataTypeString;
            // OpcTagName shares deviceAddr, so it is copied along with DeviceAddress.
            DeviceAddress = sc.DeviceAddress;
            DMaxValue = sc.DMaxValue;
            DMinValue = sc.DMinValue;
            // Copies the reference, so the copy shares the same driver object.
            ParentDriverConfig = sc.ParentDriverConfig;
            SignalID = sc.SignalID;
            // SignalName, StringLength and Unit go through their setters, so the limits are
            // applied again. The cached converter field is not copied; the copy builds its own on
            // its next EngValueConvert read.
            SignalName = sc.SignalName;
            StringLength = sc.StringLength;
            Unit = sc.Unit;
            DataSize = sc.DataSize;
            ConvertFlag = sc.ConvertFlag;
            Scale = sc.Scale;
            ScaleText = sc.ScaleText;
            PlcValueMax = sc.PlcValueMax;
            PlcValueMin = sc.PlcValueMin;
            EngValueMax = sc.EngValueMax;
            EngValueMin = sc.EngValueMin;
        }

        public SignalConfig Clone()
        {
            // A fresh instance starts with defaults such as Scale 0.1, and Copy then overwrites
            // every member it copies, Scale included.
            SignalConfig sConfig = new SignalConfig();
            sConfig.Copy(this);
            return sConfig;
        }

        /// <summary>
        /// ID:Addressを返す
        /// 自身のアドレス情報を返します。
        /// </summary>
        /// <returns></returns>
        public string GetCompoundAddress()
        {
            // Uses the signalId field, so ID 5 with address "D100" gives "5:D100", and a null
            // address gives "5:".
            string rt = string.Format("{0}:{1}", this.signalId, this.DeviceAddress);
            return rt;
        }

        /// <summary>
        /// 指定したシグナルコンフィグ配列から、シグナルIDが一致するインスタンスを返します。
        /// </summary>
        /// <param name="signalList"></param>
        /// <param name="signalId"></param>
        /// <returns></returns>
        public static SignalConfig GetSignalConfigById(ArrayList signalList, int signalId)
        {
            SignalConfig retSigConf = null;
            if (signalList != null)
            {
                // A linear scan that stops at the first match and skips null elements. An element
                // that is not a SignalConfig makes the cast throw InvalidCastException. The result
                // is null when the list is null or nothing matches.
                for (int i = 0; i < signalList.Count; i++)
                {
                    SignalConfig sConf = (SignalConfig)signalList[i];
                    if (sConf != null && sConf.SignalID == signalId)
                    {
                        retSigConf = sConf;
                        break;
                    }
                }
            }
            return retSigConf;
        }

        /// <summary>
        /// ワードサイズを返します。
        /// ※examples: ロングは 2 返ります。
        /// </summary>
        /// <returns></returns>
        public int GetWordSize()
        {
            int wordSize = 0;
            // FLOAT, LONG, ULONG and BCD32 take two words and DOUBLE takes four. Every other type,
            // BCD16 included, falls to the last branch and counts as one word.
            if (this.DataType == Define.DATA_TYPE.FLOAT || this.DataType == Define.DATA_TYPE.LONG ||
                this.DataType == Define.DATA_TYPE.ULONG || this.DataType == Define.DATA_TYPE.BCD32)
            {
                wordSize = 2;
            }
            else if (this.DataType == Define.DATA_TYPE.DOUBLE)
            {
                wordSize = 4;
            }
            else if (this.DataType == Define.DATA_TYPE.STRING)
            {
                // Rounds half the length up: 5 gives (5+1)/2 = 3, 4 gives 2, and 0 gives 0.
                wordSize = (this.StringLength + 1) / 2;
            }
            else
            {
                wordSize = 1;
            }
            return wordSize;
        }
    }
}
