/*
 * Builds a small, fixed-size wait window with no control box, so the user cannot close it from the
 * title bar. It shows the MSG_CLOUD_WAIT resource text centered over the whole client area.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Talsaro.App.DaldaVik
{
    /// <summary>
    /// クラウド通信中の待機表示 (SplashScreenManager が別スレッドで表示する)
    /// </summary>
    public class CloudWaitForm : Form
    {
        public CloudWaitForm()
        {
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ControlBox = false;
            ClientSize = new Size(240, 60);
            Controls.Add(new Label
            {
                Text = CloudMessageUtil.GetResString("MSG_CLOUD_WAIT"),
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
            });
        }
    }
}
