/*
 * Wraps the EZPartsDriverConfig communication settings of a driver that belongs to a PlcConfig, so
 * that every change marks the TMPDS configuration as modified. Each property here hides the base
 * member of the same name with new. The getter returns the base value, and the setter stores into
 * the base and then sets ParentPlcConfig.ParentTmpdsConfig.IsModify. The flag is raised on every
 * assignment, even when the new value equals the old one. Code that holds this object as an
 * EZPartsDriverConfig or a DriverConfig (for example an item read from PlcConfig.DriverList) reads
 * and writes the same values, but never raises the flag.
 */
using System.Xml;   // ★追加

namespace Talsaro.App.Common
{
    /// <summary>
    /// EZ Parts設定情報(TimeStampGetop用) 
    /// </summary>
    public class TmpdsEZPartsDriverConfig : EZPartsDriverConfig
    {
        /// <summary>
        /// Set by the constructor and replaceable through ParentPlcConfig, and it and its
        /// ParentTmpdsConfig must be non-null whenever a setter runs.
        /// </summary>
        private PlcConfig parentPlcConfig;

        /// <summary>
        /// Only the parent reference is set here, so every communication value starts at whatever
        /// the base class gives it.
        /// </summary>
        public TmpdsEZPartsDriverConfig(PlcConfig plcConfig) { this.parentPlcConfig = plcConfig;  }

        /// <summary>
        /// CpuTypeStr and the int CpuType below are separate base members, and each is stored and
        /// flagged on its own with nothing here keeping them in step.
        /// </summary>
        public new string CpuTypeStr
        {
            get { return base.CpuTypeStr; }
            set
            {
                base.CpuTypeStr = value;
                this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }
        /// <summary>
        /// Network and station numbers pass straight to the base without range checks, so any int
        /// is accepted and flagged.
        /// </summary>
        public new int NetworkNumber
        {
            get { return base.NetworkNumber; }
            set
            {
                base.NetworkNumber = value;
                this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }
        public new int StationNumber
        {
            get { return base.StationNumber; }
            set
            {
                base.StationNumber = value;
                this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }
        /// <summary>
        /// UnitNumber, ConnectUnitNumber and IONumber are independent base values, and setting one
        /// leaves the others unchanged.
        /// </summary>
        public new int UnitNumber
        {
            get { return base.UnitNumber; }
            set
            {
                base.UnitNumber = value;
                this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }
        public new int ConnectUnitNumber
        {
            get { return base.ConnectUnitNumber; }
            set
            {
                base.ConnectUnitNumber = value;
                this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }
        public new int IONumber
        {
            get { return base.IONumber; }
            set
            {
                base.IONumber = value;
                this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }
        public new int CpuType
        {
            get { return base.CpuType; }
            set
            {
                base.CpuType = value;
                this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }
        public new int UnitType
        {
            get { return base.UnitType; }
            set
            {
                base.UnitType = value;
                this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }
        public new int PacketType
        {
            get { return base.PacketType; }
            set
            {
                base.PacketType = value;
                this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }
        /// <summary>
        /// ProtocolType, PortNumber and the serial values that follow are independent ints, and
        /// this class does not check that they fit together.
        /// </summary>
        public new int ProtocolType
        {
            get { return base.ProtocolType; }
            set
            {
                base.ProtocolType = value;
                this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }
        public new int PortNumber
        {
            get { return base.PortNumber; }
            set
            {
                base.PortNumber = value;
                this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }
        /// <summary>
        /// BaudRate, DataBits, Parity, StopBits and Control are stored as raw ints, so what each
        /// number means is decided by the base class and the code that reads it.
        /// </summary>
        public new int BaudRate
        {
            get { return base.BaudRate; }
            set
            {
                base.BaudRate = value;
                this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }
        public new int DataBits
        {
            get { return base.DataBits; }
            set
            {
                base.DataBits = value;
                this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }
        public new int Parity
        {
            get { return base.Parity; }
            set
            {
                base.Parity = value;
                this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }
        public new int StopBits
        {
            get { return base.StopBits; }
            set
            {
                base.StopBits = value;
                this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }
        public new int Control
        {
            get { return base.Control; }
            set
            {
                base.Control = value;
                this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }
        /// <summary>
        /// HostAddress is a plain string, and null or empty values are stored as given.
        /// </summary>
        public new string HostAddress
        {
            get { return base.HostAddress; }
            set
            {
                base.HostAddress = value;
                this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }
        /// <summary>
        /// Both timeouts are raw ints with no unit conversion or range applied here.
        /// </summary>
        public new int CpuTimeOut
        {
            get { return base.CpuTimeOut; }
            set
            {
                base.CpuTimeOut = value;
                this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }
        public new int TimeOut
        {
            get { return base.TimeOut; }
            set
            {
                base.TimeOut = value;
                this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }
        public new int SumCheck
        {
            get { return base.SumCheck; }
            set
            {
                base.SumCheck = value;
                this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }
        /// <summary>
        /// The Source and Destination members are a second set of routing values, kept apart from
        /// NetworkNumber and StationNumber above.
        /// </summary>
        public new int SourceNetworkNumber
        {
            get { return base.SourceNetworkNumber; }
            set
            {
                base.SourceNetworkNumber = value;
                this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }
        public new int SourceStationNumber
        {
            get { return base.SourceStationNumber; }
            set
            {
                base.SourceStationNumber = value;
                this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }
        public new int DestinationPortNumber
        {
            get { return base.DestinationPortNumber; }
            set
            {
                base.DestinationPortNumber = value;
                this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }
        public new int DestinationIONumber
        {
            get { return base.DestinationIONumber; }
            set
            {
                base.DestinationIONumber = value;
                this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }
        public new int MultiDropChannelNumber
        {
            get { return base.MultiDropChannelNumber; }
            set
            {
                base.MultiDropChannelNumber = value;
                this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }
        public new int ThroughNetworkType
        {
            get { return base.ThroughNetworkType; }
            set
            {
                base.ThroughNetworkType = value;
                this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }
        /// <summary>
        /// The three property-bit values are kept as whole ints, and no masking or bit checks are
        /// done here.
        /// </summary>
        public new int IntelligentPreferenceBit
        {
            get { return base.IntelligentPreferenceBit; }
            set
            {
                base.IntelligentPreferenceBit = value;
                this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }
        public new int DidPropertyBit
        {
            get { return base.DidPropertyBit; }
            set
            {
                base.DidPropertyBit = value;
                this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }
        public new int DsidPropertyBit
        {
            get { return base.DsidPropertyBit; }
            set
            {
                base.DsidPropertyBit = value;
                this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }
        /// <summary>
        /// The three define strings are stored as given and, like every setter here, flag the
        /// change even when the value is unchanged.
        /// </summary>
        public new string CnctCpuDefineStr
        {
            get { return base.CnctCpuDefineStr; }
            set
            {
                base.CnctCpuDefineStr = value;
                this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }
        public new string CnctEpcDefineStr
        {
            get { return base.CnctEpcDefineStr; }
            set
            {
                base.CnctEpcDefineStr = value;
                this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }
        public new string CnctParamDefineStr
        {
            get { return base.CnctParamDefineStr; }
            set
            {
                base.CnctParamDefineStr = value;
                this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }

        // 以下、非プロパティメン.バ
        public PlcConfig ParentPlcConfig
        {
            get { return this.parentPlcConfig; }
            // Reassigning the parent raises no flag and changes where later setters report, and
            // the new parent must be non-null with a ParentTmpdsConfig before the next assignment.
            set { this.parentPlcConfig = value; }
        }
    }
}
