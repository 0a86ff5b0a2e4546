/*
 * Hosts a SliderControl in a visible form and drives it by invoking protected mouse and scroll
 * handlers through reflection, reading the cursor position from a private field. Checks that
 * jumping, dragging and paging put the cursor at the expected times, and that user moves raise
 * CursolTimeChanged. Also checks that zooming keeps the cursor time and that a drag past the
 * current time is pulled back.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Talsaro.App.Common;
using Xunit;

namespace Talsaro.Tests
{
    [Collection("WinForms")]
    public class SliderControlTests
    {
        [Fact]
        public void DragZoomAndPagesMoveTheCursorAndFutureTimesAreRefused()
        {
            using (var host = new Form { ClientSize = new Size(820, 120) })
            {
                var slider = new SliderControl();
                host.Controls.Add(slider);
                host.Show();
                // Find searches nested controls too; Single requires exactly one control with that
                // name.
                T Get<T>(string name) where T : Control => (T)slider.Controls.Find(name, true).Single();
                var area = Get<PictureBox>("sliderArea");
                void Mouse(string on, int x) => typeof(Control).GetMethod(on, BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(area, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, 10, 0) });
                int cursorX() => ((Point)typeof(SliderControl).GetField("m_CursolPoint", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(slider)).X;
                // The press is one pixel right of the cursor's x, and the move and release both
                // end at x.
                void Drag(int x) { Mouse("OnMouseDown", cursorX() + 1); Mouse("OnMouseMove", x); Mouse("OnMouseUp", x); }
                void Near(DateTime expected, DateTime actual) => Assert.InRange((actual - expected).TotalSeconds, -10, 10);   // one pixel is ~9 s at the 1-hour scale
                var reported = new System.Collections.Generic.List<DateTime>();
                slider.CursolTimeChanged += (s, e) => reported.Add(slider.GetCursolTime());

                var start = new DateTime(2024, 5, 1, 10, 0, 0);   // 1-hour scale: 10:00 - 11:00
                slider.SetStartTime(start);
                // CursolJump and SetStartTime raise no CursolTimeChanged: the count of 3 below
                // covers only the drag and the two page buttons.
                slider.CursolJump(start.AddMinutes(15));
                Near(start.AddMinutes(15), slider.GetCursolTime());

                // The usable width is the area width minus 6, so half of it is the middle of the
                // hour, 30 minutes in.
                Drag((area.Width - 6) / 2);
                Near(start.AddMinutes(30), reported.Last());
                Get<Button>("nextDataButton").PerformClick();   // 11:00 - 12:00, cursor at its start
                Near(start.AddHours(1), reported.Last());
                Get<Button>("prevDataButton").PerformClick();   // back, cursor at the end
                Near(start.AddHours(1), reported.Last());
                Assert.Equal(3, reported.Count);

                var scale = Get<TrackBar>("scaleBar");
                scale.Value = 0;   // 1 minute around the cursor
                // Setting Value does not raise Scroll, so OnScroll is invoked directly to apply
                // the new scale.
                typeof(TrackBar).GetMethod("OnScroll", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(scale, new object[] { EventArgs.Empty });
                DateTime Label(string name) => DateTime.ParseExact(Get<Label>(name).Text, "MM/dd HH:mm:ss", null);
                Assert.Equal(TimeSpan.FromMinutes(1), Label("timeEnd") - Label("timeStart"));
                // The zoom changes the visible window, not the cursor time.
                Near(start.AddHours(1), slider.GetCursolTime());

                slider.SetStartTime(DateTime.Now.AddSeconds(-30));
                slider.CursolJump(DateTime.Now.AddSeconds(-20));
                Drag(area.Width - 6);   // into the future: the cursor goes back
                // The cursor started 20 s in the past, and after the drag it is reported before
                // that point rather than moved toward now.
                Assert.True(reported.Last() < DateTime.Now.AddSeconds(-20));
            }
        }
    }
}
