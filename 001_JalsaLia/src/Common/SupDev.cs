/*
 * Immutable description of one supported device prefix: its name text, its device type, whether
 * its address numbers are hexadecimal, and the IsBit flag, all fixed by the constructor.
 */
namespace Talsaro.App.Common
{
    public class SupDev
    {
        private string _devName = string.Empty;
        private Define.MELSEC_DEVICE_TYPE _devType;
        private bool _isHex;
        private bool _isBit;

        public string DevName { get { return _devName; } }
        public Define.MELSEC_DEVICE_TYPE DevType { get { return _devType; } }
        public bool IsHex { get { return _isHex; } }
        public bool IsBit { get { return _isBit; } }

        public SupDev(string devName, Define.MELSEC_DEVICE_TYPE devType, bool isHex, bool isBit)
        {
            _devName = devName;
            _devType = devType;
            _isHex = isHex;
            _isBit = isBit;
        }
    }
}
