/*
 * Shows the process form with a shell process that sleeps one second and exits with code 3. It
 * checks that the form displays its message while the process runs, closes itself when the process
 * exits, and only then reports an exit code. The WinForms collection keeps it from running
 * alongside other form tests.
 */
using System.Diagnostics;
using System.Windows.Forms;
using Talsaro.App.Common;
using Xunit;

namespace Talsaro.Tests
{
    [Collection("WinForms")]
    public class ExecuteProcessFormTests
    {
        [Fact]
        public void RunsTheProcessBehindItsMessageAndReportsTheExitCode()
        {
            var process = new Process { StartInfo = { FileName = "/bin/sh", Arguments = "-c \"sleep 1; exit 3\"", UseShellExecute = false } };
            using (var form = new ExecuteProcessForm())
            {
                form.ExecuteProcess = process;
                form.DispMessage = "接続設定を作成しています";
                string shown = null;
                bool running = false;
                form.Shown += (s, e) => { shown = form.Controls[0].Text; running = !process.HasExited; };

                Assert.False(form.TryGetProcessExitCode(out int code));
                form.ShowDialog();   // closes itself when the process exits

                Assert.Equal("接続設定を作成しています", shown);
                Assert.True(running);
                Assert.True(form.TryGetProcessExitCode(out code));
                Assert.Equal(3, code);
            }
        }
    }
}
