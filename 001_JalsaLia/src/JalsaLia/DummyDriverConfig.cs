using System.Windows.Forms;

namespace Talsaro.App.Common
{
    /// <summary>
    /// ドライバコンフィグクラス
    /// </summary>
    public class DummyDriverConfig : DriverConfig
    {
    }
}
