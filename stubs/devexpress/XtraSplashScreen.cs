// Stand-in for DevExpress.XtraSplashScreen (DevExpress WinForms, not served): the wait-form manager that
// SelectCloudFolderForm uses. The wait form (any Form type, made with its parameterless constructor) is
// shown and painted on the caller's thread, not on a thread of its own as in DevExpress: under Mono a second
// WinForms message loop crashes libX11 (one thread's XFilterEvent walks the input-method filters while the
// other's XCreateIC registers one). It is centred on the parent form when that is shown, else on the screen,
// and closed ClosingDelay ms after CloseWaitForm. Fade effects and the glow effect are not drawn.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace DevExpress.XtraSplashScreen
{
    public class SplashFormProperties
    {
        public bool AllowGlowEffect { get; set; }
    }

    public class SplashScreenManager : Component
    {
        private readonly Form parentForm;
        private readonly Type splashFormType;
        private readonly bool throwExceptionIfAlreadyOpened;
        private Form waitForm;

        public SplashScreenManager(Form parentForm, Type splashFormType, bool useFadeIn, bool useFadeOut, bool throwExceptionIfAlreadyOpened)
        {
            this.parentForm = parentForm;
            this.splashFormType = splashFormType;
            this.throwExceptionIfAlreadyOpened = throwExceptionIfAlreadyOpened;
        }

        public SplashScreenManager(Type splashFormType, SplashFormProperties properties)
            : this(null, splashFormType, false, false, true)
        {
        }

        public int ClosingDelay { get; set; }

        public void ShowWaitForm()
        {
            if (waitForm != null)
            {
                if (throwExceptionIfAlreadyOpened)
                {
                    throw new InvalidOperationException("The splash form has already been opened.");
                }
                return;
            }

            Rectangle area = parentForm != null && parentForm.Visible ? parentForm.Bounds : Screen.PrimaryScreen.WorkingArea;
            Form form = (Form)Activator.CreateInstance(splashFormType);
            form.ShowInTaskbar = false;
            form.TopMost = true;
            form.StartPosition = FormStartPosition.Manual;
            form.Location = new Point(area.Left + (area.Width - form.Width) / 2, area.Top + (area.Height - form.Height) / 2);
            form.Show();
            form.Update();
            waitForm = form;
        }

        public void CloseWaitForm()
        {
            Form form = waitForm;
            waitForm = null;
            if (form == null)
            {
                return;
            }
            int delay = ClosingDelay;
            form.BeginInvoke(new Action(() =>
            {
                if (delay <= 0)
                {
                    form.Close();
                    return;
                }
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = delay };
                timer.Tick += (s, e) =>
                {
                    timer.Dispose();
                    form.Close();
                };
                timer.Start();
            }));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && waitForm != null)
            {
                ClosingDelay = 0;
                CloseWaitForm();
            }
            base.Dispose(disposing);
        }
    }
}
