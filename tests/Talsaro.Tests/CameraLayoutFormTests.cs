/*
 * Opens CameraLayoutForm for a group that holds two of the project's three cameras and drives its
 * controls by name. The first camera list shows only the group's cameras, with the given CameraId
 * preselected. With the camera-count combo at index 2 and one camera chosen, OK is refused through
 * a message box. After a second camera is picked, OK returns the position, the layout and the
 * chosen ids.
 */
using System.Linq;
using System.Windows.Forms;
using Talsaro.App.Common;
using Xunit;

namespace Talsaro.Tests
{
    [Collection("WinForms")]
    public class CameraLayoutFormTests
    {
        [Fact]
        public void ShowsTheGroupsCamerasAndReturnsTheChosenLayout()
        {
            var project = new ProjectConfig();
            project.AddCamera(new Camera { Id = 0x10, Name = "Press" });
            project.AddCamera(new Camera { Id = 0x11, Name = "Gate" });
            project.AddCamera(new Camera { Id = 0x12, Name = "Line" });
            // The group reaches the project's camera list through its driver, server and project
            // parents. Camera 0x11 is in the project but not in the group.
            var group = new GroupConfig { ParentDriverConfig = new DummyDriverConfig { ParentServerConfig = new ServerConfig { ParentProjectConfig = project } } };
            group.AddCameraId(0x10);
            group.AddCameraId(0x12);

            // CameraId is written in hex: "12" matches camera 0x12, so the first list starts on
            // "Line".
            using (var form = new CameraLayoutForm(group) { DisplayPosition = Define.VideoDisplayPosition.UpperLeft, LayoutMode = Define.VideoViewerLayoutMode.Square, CameraId = "12" })
            {
                form.Show();
                // Find searches nested controls; Single throws if the name is missing or appears
                // twice.
                T Get<T>(string name) where T : Control => (T)form.Controls.Find(name, true).Single();
                var cam1 = Get<ComboBox>("cmbCam1");
                var cam2 = Get<ComboBox>("cmbCam2");
                Assert.Equal(new[] { "Press", "Line" }, cam1.Items.Cast<string>());
                Assert.Equal("Line", cam1.SelectedItem);
                Assert.False(cam2.Enabled);
                Assert.True(Get<RadioButton>("rbSquare").Checked);

                Get<RadioButton>("rbHorizontal").Checked = true;
                Get<ComboBox>("cmbPosition").SelectedIndex = (int)Define.VideoDisplayPosition.Bottom;
                Get<ComboBox>("cmbCamNum").SelectedIndex = 2;
                var ok = Get<Button>("btnOk");
                // Modal.Run answers the message box and returns its text, and the form's
                // DialogResult stays other than OK.
                Assert.Equal(new[] { "カメラの選択が不正です。" }, Modal.Run(ok.PerformClick));
                Assert.NotEqual(DialogResult.OK, form.DialogResult);

                Assert.Equal(new System.Drawing.Size(120, 90), Get<PictureBox>("imgExample").Image.Size);   // placeholder art
                cam1.SelectedItem = "Press";
                cam2.SelectedItem = "Line";
                Assert.Empty(Modal.Run(ok.PerformClick));
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal(Define.VideoDisplayPosition.Bottom, form.DisplayPosition);
                Assert.Equal(Define.VideoViewerLayoutMode.Horizontal, form.LayoutMode);
                // The chosen ids come back as hex joined by commas: 0x10 and 0x12 give "10,12".
                Assert.Equal("10,12", form.CameraId);
            }
        }
    }
}
