/*
 * Drives the history search's progress dialog on a real WinForms message loop, then checks the
 * wait-cursor helper and two resource strings. SearchHistSummary returns null at once and hands
 * the dialog over later through finishSearchCallback, so each check pumps messages with Pump until
 * that callback has fired. The second half holds the search inside histSearchProgressedCallback,
 * so the Cancel click lands while the search is still running.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Talsaro.App.HistManager;
using Xunit;

namespace Talsaro.Tests
{
    [Collection("WinForms")]
    public class HistCancelFormTests
    {
        /// <summary>
        /// Processes window messages in 10 ms steps until the condition holds or 10 s pass, then
        /// asserts it. The final assert turns a timeout into a test failure instead of a hang.
        /// </summary>
        static void Pump(Func<bool> until)
        {
            var watch = Stopwatch.StartNew();
            while (!until() && watch.ElapsedMilliseconds < 10000) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }
            Assert.True(until());
        }

        [Fact]
        public void SearchShowsTheProgressDialogAndCancelStopsIt()
        {
            var f = new HistFolder();
            // Three histories, ids 1 to 3, of two records each and a minute apart. The progress
            // bar below is expected to reach 3, matching the three histories.
            for (int i = 0; i < 3; i++) f.Add(i, i + 1, 0, new DateTime(2024, 3, 1, 8, i, 0), 2);
            using (var owner = new Form())
            {
                owner.Show();
                HistFileAccessor acc = HistFolder.Accessor(f.Project);
                acc.Application = owner;
                Form shown = null;
                acc.finishSearchCallback = form => shown = form;
                // The search runs in the background: it returns null here, and the dialog form
                // reaches the test later through finishSearchCallback.
                Assert.Null(acc.SearchHistSummary(f.Cond()));
                Pump(() => shown != null);
                Assert.Equal(HistoryAccessor.RESULT_ENUM.OK, acc.SearchResult);
                Assert.IsType<CancelForm>(shown);
                Assert.Equal(HistMessageUtil.GetResString("HISTMNG_SEARCHING_HISTDATA_MSG"), shown.Controls["messageLabel"].Text);
                var bar = (ProgressBar)shown.Controls["progressBar"];
                Pump(() => bar.Maximum == 3 && bar.Value == 3);
                ((CancelForm)shown).IsFinish = true;   // the dialog's timer closes it
                // Either a disposed or a merely hidden dialog counts as closed here.
                Pump(() => shown.IsDisposed || !shown.Visible);

                // Cancel pressed while the search runs ends it as cancelled and closes the dialog
                shown = null;
                // Left unset so the search blocks at its first progress step until the Cancel
                // click below has been made. The 10 s wait bounds the block in case it is never
                // set.
                var pressed = new System.Threading.ManualResetEventSlim();
                acc.histSearchProgressedCallback = e => pressed.Wait(10000);   // the search waits at its first progress step
                acc.SearchHistSummary(f.Cond());
                ((Button)((Form)acc.GetCancelForm()).Controls["cancelButton"]).PerformClick();
                // The search is released only after the click, which is why the expected result is
                // CANCEL rather than OK.
                pressed.Set();
                Pump(() => shown != null);
                Assert.Equal(HistoryAccessor.RESULT_ENUM.CANCEL, acc.SearchResult);
                // After a cancel the dialog is disposed, not just hidden.
                Assert.True(shown.IsDisposed);
            }
        }

        [Fact]
        public void WaitCursorDisablesTheFormAndStringsComeFromTheResource()
        {
            using (var form = new Form())
            {
                form.Controls.Add(new Button());
                // Registers the form that the parameterless BeginWaitCursor and EndWaitCursor act
                // on. It is reset to null before the form is disposed.
                HistMessageUtil.Initialize(form);
                HistMessageUtil.BeginWaitCursor();
                Assert.Equal(Cursors.WaitCursor, form.Cursor);
                Assert.False(form.Enabled);
                HistMessageUtil.EndWaitCursor();
                Assert.True(form.Enabled);
                // The overload taking a form is checked through its child: Controls[0] is
                // disabled, then enabled again.
                HistMessageUtil.BeginWaitCursor(form);
                Assert.False(form.Controls[0].Enabled);
                HistMessageUtil.EndWaitCursor(form);
                Assert.True(form.Controls[0].Enabled);
                HistMessageUtil.Initialize(null);
            }
            Assert.Equal("欠測", HistMessageUtil.GetResString("VIEWER_KESSOKU_LABEL"));
            // The arguments are 5, 2 and 40. The format places the second before the first, giving
            // 2/5 and 40%.
            Assert.Equal("(2/5件 40%)", string.Format(HistMessageUtil.GetResString("HSTMNG_LOAD_STORED_DATA_PB_PROGRESS"), 5, 2, 40));
        }
    }
}
