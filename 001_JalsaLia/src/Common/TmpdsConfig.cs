namespace Talsaro.App.Common
{
    /// <summary>
    /// DataCollector Config의 임시 클래스 입니다.
    /// </summary>
    public class TmpdsConfig
    {
        PlcConfig plcConfig = null;

        /// <summary>
        /// DataSource Config의 Plc Config
        /// </summary>
        public PlcConfig PlcConfig
        {
            get { return plcConfig; }
            set { plcConfig = value; }
        }

        /// <summary>
        /// A plain flag. Setting PlcConfig does not change it, so callers must set it themselves.
        /// </summary>
        private bool isModify = false;

        /// <summary>
        /// Plc Config의 수정 여부
        /// </summary>
        public bool IsModify
        {
            get { return isModify; }
            set { isModify = value; }
        }
    }
}
