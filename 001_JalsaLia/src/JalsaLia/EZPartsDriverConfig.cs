/*
 * Holds the settings for one PLC link on top of the shared DriverConfig base: target network,
 * station and unit numbers, CPU and unit types, serial line settings, timeouts, source,
 * destination and host addressing, several bit values, definition strings and three LLT flags.
 * Each property reads and writes only its own backing field, with no checks or side effects, so no
 * property changes another. Integers start at 0 and bools at false. CpuTypeStr and HostAddress
 * start as null, while the six Cnct…DefineStr strings start as empty strings.
 */
using System.Windows.Forms;

namespace Talsaro.App.Common
{
    /// <summary>
    /// ドライバコンフィグクラス #3.0.0TK_ACT
    /// </summary>
    public class EZPartsDriverConfig : DriverConfig
    {
        private string cpuTypeStr;
        /// <summary>
        /// PLCのファイルネーム #3.0.0TK_ACT
        /// </summary>
        public string CpuTypeStr
        {
            // Kept apart from the integer CpuType; setting one does not update the other.
            get { return cpuTypeStr; }
            set { cpuTypeStr = value; }
        }

        private int networkNumber;
        /// <summary>
        /// PLCのネットワーク番号 #3.0.0TK_ACT
        /// </summary>
        public int NetworkNumber
        {
            get { return networkNumber; }
            set { networkNumber = value; }
        }

        private int stationNumber;
        /// <summary>
        /// PLCの局番号 #3.0.0TK_ACT
        /// </summary>
        public int StationNumber
        {
            get { return stationNumber; }
            set { stationNumber = value; }
        }

        private int unitNumber;
        /// <summary>
        /// 要求先ユニット I/O番号 #3.0.0TK_ACT
        /// </summary>
        public int UnitNumber
        {
            // UnitNumber and IONumber carry the same summary text but are separate fields, so a
            // value written to one is not seen through the other.
            get { return unitNumber; }
            set { unitNumber = value; }
        }

        private int connectUnitNumber;
        /// <summary>
        /// 要求先ユニットの局番 #3.0.0TK_ACT
        /// </summary>
        public int ConnectUnitNumber
        {
            get { return connectUnitNumber; }
            set { connectUnitNumber = value; }
        }

        private int iONumber;
        /// <summary>
        /// 要求先ユニットI/O番号 #3.0.0TK_ACT
        /// </summary>
        public int IONumber
        {
            get { return iONumber; }
            set { iONumber = value; }
        }

        private int cpuType;
        /// <summary>
        /// 要求先局のCPU機種 #3.0.0TK_ACT
        /// </summary>
        public int CpuType
        {
            // A plain int code; nothing here maps it to or from CpuTypeStr.
            get { return cpuType; }
            set { cpuType = value; }
        }

        private int unitType;
        /// <summary>
        /// 要求先ユニット種別 #3.0.0TK_ACT
        /// </summary>
        public int UnitType
        {
            get { return unitType; }
            set { unitType = value; }
        }

        private int packetType;
        /// <summary>
        /// パケットタイプ #3.0.0TK_ACT
        /// </summary>
        public int PacketType
        {
            get { return packetType; }
            set { packetType = value; }
        }

        private int protocolType;
        /// <summary>
        /// プロトコル #3.0.0TK_ACT
        /// </summary>
        public int ProtocolType
        {
            // Protocol, port and the serial line settings below are raw ints, stored as given
            // without any range check in this class.
            get { return protocolType; }
            set { protocolType = value; }
        }

        private int portNumber;
        /// <summary>
        /// ポート番号 #3.0.0TK_ACT
        /// </summary>
        public int PortNumber
        {
            get { return portNumber; }
            set { portNumber = value; }
        }

        private int baudRate;
        /// <summary>
        /// ボーレート #3.0.0TK_ACT
        /// </summary>
        public int BaudRate
        {
            // A baud rate of 0, the default, is kept as is until a caller sets one.
            get { return baudRate; }
            set { baudRate = value; }
        }

        private int dataBits;
        /// <summary>
        /// データビット #3.0.0TK_ACT
        /// </summary>
        public int DataBits
        {
            get { return dataBits; }
            set { dataBits = value; }
        }

        private int parity;
        /// <summary>
        /// パリティビット #3.0.0TK_ACT
        /// </summary>
        public int Parity
        {
            get { return parity; }
            set { parity = value; }
        }

        private int stopBits;
        /// <summary>
        /// ストップビット #3.0.0TK_ACT
        /// </summary>
        public int StopBits
        {
            get { return stopBits; }
            set { stopBits = value; }
        }

        private int control;
        /// <summary>
        /// コントロール #3.0.0TK_ACT
        /// </summary>
        public int Control
        {
            get { return control; }
            set { control = value; }
        }

        private string hostAddress;
        /// <summary>
        /// ディレクトリ指定 #3.0.0TK_ACT
        /// </summary>
        public string HostAddress
        {
            // The summary text and the property name differ; the getter and setter only pass a
            // string through, null by default, and give it no meaning.
            get { return hostAddress; }
            set { hostAddress = value; }
        }

        private int cpuTimeOut;
        /// <summary>
        /// CPU監視タイマ #3.0.0TK_ACT
        /// </summary>
        public int CpuTimeOut
        {
            // CpuTimeOut and TimeOut are independent values; neither getter falls back to the
            // other, and both start at 0.
            get { return cpuTimeOut; }
            set { cpuTimeOut = value; }
        }

        private int timeout;
        /// <summary>
        /// Timeout #3.0.0TK_ACT
        /// </summary>
        public int TimeOut
        {
            get { return timeout; }
            set { timeout = value; }
        }

        private int sumCheck;
        /// <summary>
        /// SumCheck #3.0.0TK_ACT
        /// </summary>
        public int SumCheck
        {
            // An int, not a bool, so any number is kept unchanged.
            get { return sumCheck; }
            set { sumCheck = value; }
        }

        private int sourceNetworkNumber;
        /// <summary>
        /// 自局ネットワーク番号 #3.0.0TK_ACT
        /// </summary>
        public int SourceNetworkNumber
        {
            // The source pair here, NetworkNumber/StationNumber near the top and the Host pair at
            // the end are three separate sets of numbers; nothing in this class derives one from
            // another.
            get { return sourceNetworkNumber; }
            set { sourceNetworkNumber = value; }
        }

        private int sourceStationNumber;
        /// <summary>
        /// 自局ステーション番号 #3.0.0TK_ACT
        /// </summary>
        public int SourceStationNumber
        {
            get { return sourceStationNumber; }
            set { sourceStationNumber = value; }
        }

        private int destinationPortNumber;
        /// <summary>
        /// 相手先ポート番号 #3.0.0TK_ACT
        /// </summary>
        public int DestinationPortNumber
        {
            // Destination port and I/O numbers are stored separately from PortNumber and IONumber
            // above.
            get { return destinationPortNumber; }
            set { destinationPortNumber = value; }
        }

        private int destinationIONumber;
        /// <summary>
        /// 相手先I/O番号 #3.0.0TK_ACT
        /// </summary>
        public int DestinationIONumber
        {
            get { return destinationIONumber; }
            set { destinationIONumber = value; }
        }

        private int multiDropChannelNumber;
        /// <summary>
        /// マルチドロップ局番 #3.0.0TK_ACT
        /// </summary>
        public int MultiDropChannelNumber
        {
            // Any int is accepted; no check against a channel count happens here.
            get { return multiDropChannelNumber; }
            set { multiDropChannelNumber = value; }
        }

        private int throughNetworkType;
        /// <summary>
        /// 経由ネットワーク種別 #3.0.0TK_ACT
        /// </summary>
        public int ThroughNetworkType
        {
            get { return throughNetworkType; }
            set { throughNetworkType = value; }
        }

        private int intelligentPreferenceBit;
        /// <summary>
        /// 高速プリファレンスビット#3.0.0TK_ACT
        public int IntelligentPreferenceBit
        {
            // This value and the two property values below are ints even though the names say bit,
            // so values other than 0 and 1 are kept as given.
            get { return intelligentPreferenceBit; }
            set { intelligentPreferenceBit = value; }
        }

        private int didPropertyBit;
        /// <summary>
        /// DIDプロパティビット#3.0.0TK_ACT
        public int DidPropertyBit
        {
            get { return didPropertyBit; }
            set { didPropertyBit = value; }
        }

        private int dsidPropertyBit;
        /// <summary>
        /// DSIDプロパティビット#3.0.0TK_ACT
        public int DsidPropertyBit
        {
            get { return dsidPropertyBit; }
            set { dsidPropertyBit = value; }
        }

        private string cnctCpuDefineStr = "";
        /// <summary>
        /// Unlike the other definition strings this one has no summary; like them it starts as "",
        /// so readers get an empty string rather than null before it is set.
        /// </summary>
        public string CnctCpuDefineStr
        {
            get { return cnctCpuDefineStr; }
            set { cnctCpuDefineStr = value; }
        } 

        /// <summary>
        /// CPU定義文字列
        /// </summary>
        private string cnctCpu3DefineStr = "";
        public string CnctCpu3DefineStr
        {
            get { return cnctCpu3DefineStr; }
            set { cnctCpu3DefineStr = value; }
        }

        /// <summary>
        /// Detectionボタン定義文字列
        /// </summary>
        private string cnctEpcDefineStr = "";
        public string CnctEpcDefineStr
        {
            // Each definition string is independent; setting one never fills in another.
            get { return cnctEpcDefineStr; }
            set { cnctEpcDefineStr = value; }
        }


        /// <summary>
        /// Detection2ボタン定義文字列
        /// </summary>
        private string cnctEp2DefineStr = "";
        public string CnctEp2DefineStr
        {
            get { return cnctEp2DefineStr; }
            set { cnctEp2DefineStr = value; }
        }


        /// <summary>
        /// Detection3ボタン定義文字列
        /// </summary>
        private string cnctEp3DefineStr = "";
        public string CnctEp3DefineStr
        {
            get { return cnctEp3DefineStr; }
            set { cnctEp3DefineStr = value; }
        }


        /// <summary>
        /// Detectionパラメータ定義文字列
        /// </summary>
        private string cnctParamDefineStr = "";
        public string CnctParamDefineStr
        {
            get { return cnctParamDefineStr; }
            set { cnctParamDefineStr = value; }
        }


        /// <summary>
        /// LLTを使用する際にtrue
        /// </summary>
        private bool isUseLLT = false;
        /// <summary>
        /// LLTを使用するかどうかのフラグ
        /// </summary>
        public bool IsUseLLT
        {
            // The three LLT flags are independent; turning on IsUseLLT2 or IsUseLLT3 does not set
            // IsUseLLT.
            get { return isUseLLT; }
            set { isUseLLT = value; }
        }

        /// <summary>
        /// LLT2を使用する際にtrue
        /// </summary>
        private bool isUseLLT2 = false;
        /// <summary>
        /// LLT2を使用するかどうかのフラグ
        /// </summary>
        public bool IsUseLLT2
        {
            get { return isUseLLT2; }
            set { isUseLLT2 = value; }
        }


        /// <summary>
        /// LLT3を使用する際にtrue
        /// </summary>
        private bool isUseLLT3 = false;
        /// <summary>
        /// LLT3を使用するかどうかのフラグ
        /// </summary>
        public bool IsUseLLT3
        {
            get { return isUseLLT3; }
            set { isUseLLT3 = value; }
        }

        private bool isOtherStation;
        /// <summary>
        /// 他局指定をしている場合はtrue #3.0.0TK_ACT
        /// </summary>
        public bool IsOtherStation
        {
            // Only a stored flag; it does not change which station numbers the other getters
            // return.
            get { return isOtherStation; }
            set { isOtherStation = value; }
        }

        private int hostNetworkNumber;
        /// <summary>
        /// 通信先ネットワーク番号 #3.0.0TK_ACT
        /// </summary>
        public int HostNetworkNumber
        {
            // HostNetworkNumber and HostStationNumber start at 0 like the other numbers, whatever
            // IsOtherStation holds.
            get { return hostNetworkNumber; }
            set { hostNetworkNumber = value; }
        }

        private int hostStationNumber;
        /// <summary>
        /// 通信先ステーション番号 #3.0.0TK_ACT
        /// </summary>
        public int HostStationNumber
        {
            get { return hostStationNumber; }
            set { hostStationNumber = value; }
        }
    }
}
