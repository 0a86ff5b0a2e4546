/*
 * Wraps the PC board type and board number of a PcDriverConfig for a driver under a PlcConfig. It
 * hides both base members with new, so that each assignment also sets IsModify on the parent's
 * TmpdsConfig. Writes made through a PcDriverConfig-typed reference skip the flag.
 */
using System.Xml;   // ★追加

namespace Talsaro.App.Common
{
    /// <summary>
    /// PC設定情報(TimeStampGetop用) 
    /// </summary>
    public class TmpdsPcDriverConfig : PcDriverConfig
    {
        private PlcConfig parentPlcConfig;

        public TmpdsPcDriverConfig(PlcConfig plcConfig) { this.parentPlcConfig = plcConfig;  }

        public new Define.PC_BOARD_TYPE PcBoardType
        {
            get { return base.PcBoardType; }
            set
            {
                base.PcBoardType = value;
                this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }
        public new int PcBoardNumber
        {
            get { return base.PcBoardNumber; }
            set
            {
                base.PcBoardNumber = value;
                this.parentPlcConfig.ParentTmpdsConfig.IsModify = true;
            }
        }

        // 以下、非プロパティメン.バ
        public PlcConfig ParentPlcConfig
        {
            get { return this.parentPlcConfig; }
            // Changing the parent raises no flag, and the parent must be non-null with a
            // ParentTmpdsConfig before either setter runs.
            set { this.parentPlcConfig = value; }
        }
    }
}
