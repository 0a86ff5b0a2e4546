/*
 * Drives CsglVer30Form for an R04 configuration that starts on an Ethernet route. It checks the
 * loaded fields, then switches to a PLC module and then to serial through a C24, answering each
 * confirmation with Yes. It checks that the monitoring time is refused when empty or too long, and
 * that OK writes the new route back into the configuration. Modal.Run lets these calls open modal
 * boxes: a 50 ms WinForms timer looks for newly shown forms, answers those that have a private
 * msgbox_text field and collects their texts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Talsaro.App.Common;
using Xunit;
using UNIT = Talsaro.App.Common.MelsecEasysocketDefine.UNIT_TYPE;

namespace Talsaro.Tests
{
    [Collection("WinForms")]
    public class CsglVer30FormTests
    {
        [Fact]
        public void ShowsTheConfigRefusesBadValuesAndWritesTheChosenRouteBack()
        {
            // Array.Find returns null if the table has no R04 entry.
            var cpu = Array.Find(Define.MELSEC_CPU_TABLE, c => c.typeStrGUI == "R04");
            var cfg = new EZPartsDriverConfig
            {
                UnitType = (int)UNIT.UNIT_RJ71EN71, HostAddress = "192.168.3.39", ProtocolType = Define.PROTOCOL_UDPIP,
                IONumber = 0x3E1, TimeOut = 5000, SourceNetworkNumber = 2, SourceStationNumber = 4, NetworkNumber = 2, StationNumber = 7,
            };
            using (var form = new CsglVer30Form(cpu, cfg))
            {
                form.Show();
                T Get<T>(string name) where T : Control => (T)form.Controls.Find(name, true).Single();
                Assert.True(Get<RadioButton>("radioButtonEther").Checked && Get<RadioButton>("radioButtonEtherModule").Checked);
                Assert.Equal("192.168.3.39", Get<TextBox>("textBoxIPAddress").Text);
                Assert.Equal("7", Get<TextBox>("textBoxHubStation").Text);
                // TimeOut 5000 is shown as "5"; the 12 entered later is stored as 12000.
                Assert.Equal("5", Get<TextBox>("textBoxCheckTime").Text);
                Assert.Equal("UDP", Get<ComboBox>("comboBoxEtherProtocol").Text);
                Assert.Equal(2, Get<ComboBox>("comboBoxTargetPlc").SelectedIndex);

                // Clicks as a user makes them: Mono's RadioButton.OnClick toggles Checked even when AutoCheck is off,
                // and raises no click when focus enters a radio button, which the form makes up for.
                // PLC side PLC module: asked first, the Ethernet module's numbers are closed
                Assert.Single(Modal.Run(Get<RadioButton>("radioButtonPlcModule").PerformClick, DialogResult.Yes));
                Assert.True(Get<RadioButton>("radioButtonPlcModule").Checked && !Get<RadioButton>("radioButtonEtherModule").Checked);
                Assert.Equal("-", Get<TextBox>("textBoxEtherNetwork").Text);
                // PC side serial: asked first; an iQ-R then goes through a C24, which stays chosen when clicked
                Assert.Single(Modal.Run(Get<RadioButton>("radioButtonSerial").PerformClick, DialogResult.Yes));
                Assert.False(Get<RadioButton>("radioButtonEther").Checked);
                Get<RadioButton>("radioButtonC24").PerformClick();
                Assert.True(Get<RadioButton>("radioButtonSerial").Checked && Get<RadioButton>("radioButtonC24").Checked);
                Get<ComboBox>("comboBoxSerialComPort").SelectedItem = "COM3";
                Get<ComboBox>("comboBoxSerialTransSpeed").SelectedIndex = 2;
                Get<TextBox>("textBoxC24Station").Text = "5";
                var time = Get<TextBox>("textBoxCheckTime");
                var ok = Get<Button>("buttonOk");

                // An empty field and "10000" are each refused with one message; DialogResult stays
                // None and cfg keeps its old unit until OK succeeds.
                time.Text = "";
                Assert.Equal(new[] { "通信監視時間 が未入力です。入力してください。" }, Modal.Run(ok.PerformClick));
                time.Text = "10000";
                Assert.Equal(new[] { "通信監視時間 は 桁数をオーバーしています。" }, Modal.Run(ok.PerformClick));
                Assert.Equal(DialogResult.None, form.DialogResult);
                Assert.Equal((int)UNIT.UNIT_RJ71EN71, cfg.UnitType);

                time.Text = "12";
                Assert.Empty(Modal.Run(ok.PerformClick));
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
            Assert.Equal("R04", cfg.CpuTypeStr);
            Assert.Equal((int)UNIT.UNIT_RJ71C24, cfg.UnitType);
            Assert.Equal(Define.PROTOCOL_SERIAL, cfg.ProtocolType);
            // Worked values: COM3 gives port 3, speed index 2 gives 38400, C24 station 5, time
            // "12" gives 12000, IONumber is unchanged and parity is 1.
            Assert.Equal(new[] { 3, 38400, 5, 12000, 0x3E1, 1 }, new[] { cfg.PortNumber, cfg.BaudRate, cfg.ConnectUnitNumber, cfg.TimeOut, cfg.IONumber, cfg.Parity });
            // Moving to the serial route clears the host address to null.
            Assert.Null(cfg.HostAddress);
        }
    }

    /// <summary>Runs an action that may open modal windows on this thread: message boxes are answered
    /// (their texts returned), any other new form is handed to onForm.</summary>
    internal static class Modal
    {
        public static List<string> Run(Action action, DialogResult answer = DialogResult.OK, Action<Form> onForm = null)
        {
            var texts = new List<string>();
            // Forms open before the action are marked as seen, so only forms the action opens are
            // handled.
            var seen = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            // A WinForms timer ticks on this thread's message loop, which a modal dialog keeps
            // pumping while action() is blocked in it.
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        // seen.Add returns false for a form already handled, so each form is
                        // answered or passed on once.
                        if (!f.Visible || !seen.Add(f)) continue;
                        var text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        // Setting DialogResult on a modal form closes it, and its ShowDialog
                        // returns answer.
                        if (text != null) { texts.Add((string)text.GetValue(f)); f.DialogResult = answer; }
                        else onForm?.Invoke(f);
                    }
                };
                timer.Start();
                action();
            }
            // Texts are in the order their boxes were found.
            return texts;
        }
    }
}
