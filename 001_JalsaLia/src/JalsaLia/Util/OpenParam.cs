/*
 * Holds connection settings: network, station, unit and I/O numbers, serial line values, host
 * address, timeouts and routing bits. An instance is filled by copying another OpenParam or an
 * EZPartsDriverConfig, or is overwritten with a fixed preset through SetOpenParamForSim. Setting
 * CpuTypeStr looks the string up in Define's CPU table and sets CpuSeries together with a cached
 * table entry. The first simulator preset reads CpuSeries, so the CPU type must be assigned before
 * that preset is applied.
 */
using System;

namespace Talsaro.App.Common {

    public class OpenParam {
        /// <summary>
        /// Numeric codes written only by the simulator presets below.
        /// </summary>
        private static int PORT_1 = 1;
        private static int PROTOCOL_SHAREDMEMORY = 6;
        private static int PROTOCOL_TCPIP = 5;
        private static int PACKET_PLC1 = 1;
        private static int UNIT_SIMULATOR = 11;
        private static int UNIT_SIMULATOR2 = 48;
        private static int UNIT_SIMULATOR3 = 49;
        /// <summary>
        /// Table entry from the last successful CPU type lookup. It stays null until some
        /// CpuTypeStr matches, and IsQnACPU reads it.
        /// </summary>
        Define.MelsecCpuDefine melsecCpuDefine;
        private string cpuTypeStr;
        private int networkNumber;
        private int stationNumber;
        private int unitNumber;
        private int connectUnitNumber;
        private int iONumber;
        private int cpuType;
        private Define.CPU_SERIES cpuSeries;
        private int unitType;
        private int packetType;
        private int protocolType;
        private int portNumber;
        private int baudRate;
        private int dataBits;
        private int parity;
        private int stopBits;
        private int control;
        private string hostAddress;
        private int cpuTimeOut;
        /// <summary>
        /// Defaults to 10000. An instance from the parameterless constructor, or a copy of a null
        /// source, starts with that timeout while its other int settings are 0.
        /// </summary>
        private int timeout = 10000;
        private int sumCheck;
        private int sourceNetworkNumber;
        private int sourceStationNumber;
        private int destinationPortNumber;
        private int destinationIONumber;
        private int multiDropChannelNumber;
        private int throughNetworkType;
        private int intelligentPreferenceBit;
        private int didPropertyBit;
        private int dsidPropertyBit;
        private bool isOtherStation;
        private int hostNetworkNumber;
        private int hostStationNumber;
        /// <summary>
        /// Inclusive typeId bounds used by IsQnACPU.
        /// </summary>
        private static int CPU_TYPE_ID_QNA_LOWER = 17;
        private static int CPU_TYPE_ID_QNA_UPPER = 20;
        /// <summary>
        /// The SIMULATOR3 preset takes its port number from the lower bound.
        /// </summary>
        private static int SIMULATOR3_CNCTSYSTEMNO_MIN = 1;
        private static int SIMULATOR3_CNCTSYSTEMNO_MAX = 4;

        public OpenParam() {
        }

        /// <summary>
        /// Copies every public setting from another instance. A null source is replaced by a fresh
        /// default one, so the copy gets the defaults, including TimeOut 10000.
        /// </summary>
        public OpenParam(OpenParam openParam) {
            if (openParam == null) openParam = new OpenParam();

            this.CpuTypeStr = openParam.CpuTypeStr;
            this.NetworkNumber = openParam.NetworkNumber;
            this.StationNumber = openParam.StationNumber;
            this.UnitNumber = openParam.UnitNumber;
            this.ConnectUnitNumber = openParam.ConnectUnitNumber;
            this.IONumber = openParam.IONumber;
            this.CpuType = openParam.CpuType;
            // This runs after CpuTypeStr, whose setter has already derived a series. The source's
            // stored CpuSeries therefore wins, even if it was set directly to a value the lookup
            // would not give.
            this.CpuSeries = openParam.CpuSeries;
            this.UnitType = openParam.UnitType;
            this.PacketType = openParam.PacketType;
            this.ProtocolType = openParam.ProtocolType;
            this.PortNumber = openParam.PortNumber;
            this.BaudRate = openParam.BaudRate;
            this.DataBits = openParam.DataBits;
            this.Parity = openParam.Parity;
            this.StopBits = openParam.StopBits;
            this.Control = openParam.Control;
            this.HostAddress = openParam.HostAddress;
            this.CpuTimeOut = openParam.CpuTimeOut;
            this.TimeOut = openParam.TimeOut;
            this.SumCheck = openParam.SumCheck;
            this.SourceNetworkNumber = openParam.SourceNetworkNumber;
            this.SourceStationNumber = openParam.SourceStationNumber;
            this.DestinationPortNumber = openParam.DestinationPortNumber;
            this.DestinationIONumber = openParam.DestinationIONumber;
            this.MultiDropChannelNumber = openParam.MultiDropChannelNumber;
            this.ThroughNetworkType = openParam.ThroughNetworkType;
            this.IntelligentPreferenceBit = openParam.IntelligentPreferenceBit;
            this.DidPropertyBit = openParam.DidPropertyBit;
            this.DsidPropertyBit = openParam.DsidPropertyBit;
            this.IsOtherStation = openParam.IsOtherStation;
            this.HostNetworkNumber = openParam.HostNetworkNumber;
            this.HostStationNumber = openParam.HostStationNumber;

        }

        /// <summary>
        /// Builds settings from an EZPartsDriverConfig field by field. A null config is replaced by
        /// a fresh one.
        /// </summary>
        public OpenParam(EZPartsDriverConfig openParam) {
            if (openParam == null) openParam = new EZPartsDriverConfig();

            this.CpuTypeStr = openParam.CpuTypeStr;
            this.NetworkNumber = openParam.NetworkNumber;
            this.StationNumber = openParam.StationNumber;
            this.UnitNumber = openParam.UnitNumber;
            this.ConnectUnitNumber = openParam.ConnectUnitNumber;
            this.IONumber = openParam.IONumber;
            this.CpuType = openParam.CpuType;
            // Unlike the copy constructor, CpuSeries is not read from the config. It is derived
            // again from the CPU type string stored above, which gives the same series the
            // CpuTypeStr setter already produced.
            this.CpuSeries = GetCpuSeriesForMELSEC(CpuTypeStr);
            this.UnitType = openParam.UnitType;
            this.PacketType = openParam.PacketType;
            this.ProtocolType = openParam.ProtocolType;
            this.PortNumber = openParam.PortNumber;
            this.BaudRate = openParam.BaudRate;
            this.DataBits = openParam.DataBits;
            this.Parity = openParam.Parity;
            this.StopBits = openParam.StopBits;
            this.Control = openParam.Control;
            this.HostAddress = openParam.HostAddress;
            this.CpuTimeOut = openParam.CpuTimeOut;
            this.TimeOut = openParam.TimeOut;
            this.SumCheck = openParam.SumCheck;
            this.SourceNetworkNumber = openParam.SourceNetworkNumber;
            this.SourceStationNumber = openParam.SourceStationNumber;
            this.DestinationPortNumber = openParam.DestinationPortNumber;
            this.DestinationIONumber = openParam.DestinationIONumber;
            this.MultiDropChannelNumber = openParam.MultiDropChannelNumber;
            this.ThroughNetworkType = openParam.ThroughNetworkType;
            this.IntelligentPreferenceBit = openParam.IntelligentPreferenceBit;
            this.DidPropertyBit = openParam.DidPropertyBit;
            this.DsidPropertyBit = openParam.DsidPropertyBit;
            this.IsOtherStation = openParam.IsOtherStation;
            this.HostNetworkNumber = openParam.HostNetworkNumber;
            this.HostStationNumber = openParam.HostStationNumber;

        }

        /// <summary>
        /// Finds the first table entry whose typeStrGUI equals the string, using culture-sensitive
        /// string.CompareTo, returns its series and caches the entry. Null or empty strings, and
        /// strings with no match, return CPU_SERIES.NONE and leave any earlier cached entry in
        /// place. IsQnACPU can then still answer for a previous CPU type.
        /// </summary>
        private Define.CPU_SERIES GetCpuSeriesForMELSEC(string cpuTypeStr) {
            Define.CPU_SERIES retval = Define.CPU_SERIES.NONE;

            if (String.IsNullOrEmpty(cpuTypeStr)) {
                return retval;
            }

            string cpu = "";
            for (int i = 0; i < Define.MELSEC_CPU_TABLE.Length; i++) {
                cpu = cpuTypeStr;
                if (cpu.CompareTo(Define.MELSEC_CPU_TABLE[i].typeStrGUI) == 0) {
                    melsecCpuDefine = Define.MELSEC_CPU_TABLE[i];
                    return Define.MELSEC_CPU_TABLE[i].series;
                }
            }

            return retval;
        }

        /// <summary>
        /// Returns true when the cached entry's typeId lies in the inclusive range 17 to 20: 18
        /// gives true and 21 gives false. Returns false when no CPU type has matched yet.
        /// </summary>
        private bool IsQnACPU() {
            if (melsecCpuDefine == null) return false;

            if ((melsecCpuDefine.typeId >= CPU_TYPE_ID_QNA_LOWER) && (melsecCpuDefine.typeId <= CPU_TYPE_ID_QNA_UPPER)) {
                return true;
            }
            else {
                return false;
            }
        }

        // ドライバ別シミュレータパラメータ設定
        public void SetOpenParamForSim(Define.SIMULATER_TYPE simType) {
            // Overwrites the communication fields with the chosen preset; SIMULATOR_NOTHING and
            // unknown values change nothing. No preset touches CpuTypeStr, CpuType, CpuSeries,
            // IsOtherStation, HostNetworkNumber or HostStationNumber, so those keep their prior
            // values.
            switch (simType) {
                case Define.SIMULATER_TYPE.SIMULATOR:
                    SetSimParam();
                    break;
                case Define.SIMULATER_TYPE.SIMULATOR2:
                    SetSim2Param();
                    break;
                case Define.SIMULATER_TYPE.SIMULATOR3:
                    SetSim3Param();
                    break;
                case Define.SIMULATER_TYPE.SIMULATOR_NOTHING:
                default:
                    break;
            }
        }

        /* MELSEC通信シミュレータ(QCPU)用の設定値 */
        private void SetSimParam() {
            // This preset sets station 255, the shared-memory protocol code, PACKET_PLC1 and
            // PORT_1. It is the only preset that sets TimeOut to 10000; the other two set it to 0.
            this.NetworkNumber = 0;
            this.StationNumber = 255;
            this.UnitNumber = 0;
            this.ConnectUnitNumber = 0;
            // Depends on the current CpuSeries: 0x3FF for Q_QnA, otherwise 0. CpuTypeStr must
            // therefore be set before this preset runs, or the I/O number may not match the CPU.
            this.IONumber = (this.CpuSeries == Define.CPU_SERIES.Q_QnA) ? 0x3FF : 0;
            this.UnitType = UNIT_SIMULATOR;
            this.PacketType = PACKET_PLC1;
            this.ProtocolType = PROTOCOL_SHAREDMEMORY;
            this.PortNumber = PORT_1;
            this.BaudRate = 0;
            this.DataBits = 0;
            this.Parity = 0;
            this.StopBits = 0;
            this.Control = 0;
            this.HostAddress = "";
            this.CpuTimeOut = 0;
            this.TimeOut = 10000;
            this.SumCheck = 0;
            this.SourceNetworkNumber = 0;
            this.SourceStationNumber = 0;
            this.DestinationPortNumber = 0;
            this.DestinationIONumber = 0;
            this.MultiDropChannelNumber = 0;
            this.ThroughNetworkType = 0;
            this.IntelligentPreferenceBit = 0;
            this.DidPropertyBit = 0;
            this.DsidPropertyBit = 0;
        }

        /* MELSEC通信シミュレータ2(GOT)用の設定値 */
        private void SetSim2Param() {
            // Sets almost every field to zero or empty, including PacketType, ProtocolType and
            // TimeOut. Only UnitType and PortNumber get non-zero values.
            this.NetworkNumber = 0;
            this.StationNumber = 0;
            this.UnitNumber = 0;
            this.ConnectUnitNumber = 0;
            this.IONumber = 0;
            this.UnitType = UNIT_SIMULATOR2;
            this.PacketType = 0;
            this.ProtocolType = 0;
            this.PortNumber = PORT_1;
            this.BaudRate = 0;
            this.DataBits = 0;
            this.Parity = 0;
            this.StopBits = 0;
            this.Control = 0;
            this.HostAddress = "";
            this.CpuTimeOut = 0;
            this.TimeOut = 0;
            this.SumCheck = 0;
            this.SourceNetworkNumber = 0;
            this.SourceStationNumber = 0;
            this.DestinationPortNumber = 0;
            this.DestinationIONumber = 0;
            this.MultiDropChannelNumber = 0;
            this.ThroughNetworkType = 0;
            this.IntelligentPreferenceBit = 0;
            this.DidPropertyBit = 0;
            this.DsidPropertyBit = 0;

        }

        /* MELSEC通信シミュレータ(QnACPU)用の設定値 */
        private void SetSim3Param() {
            // Like the second preset, but with a fixed I/O number of 0x3FF whatever the CPU
            // series, its own unit type, and the port number taken from
            // SIMULATOR3_CNCTSYSTEMNO_MIN.
            this.NetworkNumber = 0;
            this.StationNumber = 0;
            this.UnitNumber = 0;
            this.ConnectUnitNumber = 0;
            this.IONumber = 0x3FF;
            this.UnitType = UNIT_SIMULATOR3;
            this.PacketType = 0;
            this.ProtocolType = 0;
            this.PortNumber = SIMULATOR3_CNCTSYSTEMNO_MIN;
            this.BaudRate = 0;
            this.DataBits = 0;
            this.Parity = 0;
            this.StopBits = 0;
            this.Control = 0;
            this.HostAddress = "";
            this.CpuTimeOut = 0;
            this.TimeOut = 0;
            this.SumCheck = 0;
            this.SourceNetworkNumber = 0;
            this.SourceStationNumber = 0;
            this.DestinationPortNumber = 0;
            this.DestinationIONumber = 0;
            this.MultiDropChannelNumber = 0;
            this.ThroughNetworkType = 0;
            this.IntelligentPreferenceBit = 0;
            this.DidPropertyBit = 0;
            this.DsidPropertyBit = 0;
        }

        /// <summary>
        /// Setting the string recomputes CpuSeries through the table lookup and may replace the
        /// cached entry. A later direct CpuSeries assignment overrides the derived series.
        /// </summary>
        public string CpuTypeStr {
            get { return cpuTypeStr; }
            set {
                cpuTypeStr = value;
                this.CpuSeries = GetCpuSeriesForMELSEC(cpuTypeStr);
            }
        }
        public int NetworkNumber {
            get { return networkNumber; }
            set { networkNumber = value; }
        }
        public int StationNumber {
            get { return stationNumber; }
            set { stationNumber = value; }
        }
        public int UnitNumber {
            get { return unitNumber; }
            set { unitNumber = value; }
        }
        public int ConnectUnitNumber {
            get { return connectUnitNumber; }
            set { connectUnitNumber = value; }
        }
        public int IONumber {
            get { return iONumber; }
            set { iONumber = value; }
        }
        public int CpuType {
            get { return cpuType; }
            set { cpuType = value; }
        }

        /// <summary>
        /// Plain storage, not checked against CpuTypeStr. SetSimParam reads it to choose the I/O
        /// number.
        /// </summary>
        public Define.CPU_SERIES CpuSeries {
            get { return cpuSeries; }
            set { cpuSeries = value; }
        }
        public int UnitType {
            get { return unitType; }
            set { unitType = value; }
        }
        public int PacketType {
            get { return packetType; }
            set { packetType = value; }
        }
        public int ProtocolType {
            get { return protocolType; }
            set { protocolType = value; }
        }
        public int PortNumber {
            get { return portNumber; }
            set { portNumber = value; }
        }
        public int BaudRate {
            get { return baudRate; }
            set { baudRate = value; }
        }
        public int DataBits {
            get { return dataBits; }
            set { dataBits = value; }
        }
        public int Parity {
            get { return parity; }
            set { parity = value; }
        }
        public int StopBits {
            get { return stopBits; }
            set { stopBits = value; }
        }
        public int Control {
            get { return control; }
            set { control = value; }
        }
        public string HostAddress {
            get { return hostAddress; }
            set { hostAddress = value; }
        }
        public int CpuTimeOut {
            get { return cpuTimeOut; }
            set { cpuTimeOut = value; }
        }
        /// <summary>
        /// Backed by the field that defaults to 10000. Only the first simulator preset keeps that
        /// value; the other two set it to 0.
        /// </summary>
        public int TimeOut {
            get { return timeout; }
            set { timeout = value; }
        }
        public int SumCheck {
            get { return sumCheck; }
            set { sumCheck = value; }
        }
        public int SourceNetworkNumber {
            get { return sourceNetworkNumber; }
            set { sourceNetworkNumber = value; }
        }
        public int SourceStationNumber {
            get { return sourceStationNumber; }
            set { sourceStationNumber = value; }
        }
        public int DestinationPortNumber {
            get { return destinationPortNumber; }
            set { destinationPortNumber = value; }
        }
        public int DestinationIONumber {
            get { return destinationIONumber; }
            set { destinationIONumber = value; }
        }
        public int MultiDropChannelNumber {
            get { return multiDropChannelNumber; }
            set { multiDropChannelNumber = value; }
        }
        public int ThroughNetworkType {
            get { return throughNetworkType; }
            set { throughNetworkType = value; }
        }
        public int IntelligentPreferenceBit {
            get { return intelligentPreferenceBit; }
            set { intelligentPreferenceBit = value; }
        }
        public int DidPropertyBit {
            get { return didPropertyBit; }
            set { didPropertyBit = value; }
        }
        public int DsidPropertyBit {
            get { return dsidPropertyBit; }
            set { dsidPropertyBit = value; }
        }
        public bool IsOtherStation {
            get { return isOtherStation; }
            set { isOtherStation = value; }
        }
        public int HostNetworkNumber {
            get { return hostNetworkNumber; }
            set { hostNetworkNumber = value; }
        }
        public int HostStationNumber {
            get { return hostStationNumber; }
            set { hostStationNumber = value; }
        }

    }
}
