/*
 * Provides a hidden window that the viewer process sends its messages to. The form is borderless,
 * minimized and kept out of the taskbar, and each message reaching its window procedure is raised
 * as ReceivedDGMessage before default handling.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Talsaro.App.DGVideoClient
{
    public class DGVideoClientForm : Form
    {
        public event EventHandler<DGEventArgs> ReceivedDGMessage;

        public DGVideoClientForm()
        {
            this.InitializeComponent();
        }

        protected override void WndProc(ref Message m)
        {
            if (this.ReceivedDGMessage != null)
            {
                DGEventArgs e = new DGEventArgs();
                e.M = m;
                // The Message struct is copied into the event args, so handlers can read it but
                // cannot change what base.WndProc then processes.
                this.ReceivedDGMessage(this, e);
            }
            base.WndProc(ref m);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components = null;

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DGVideoClientForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "DGVideoClientForm";
            this.ShowInTaskbar = false;
            this.Text = "DGVideoClientForm";
            this.WindowState = FormWindowState.Minimized;
            this.ResumeLayout(false);
        }
    }
    
    public class DGEventArgs : EventArgs
    {
        private Message m;

        public Message M
        {
            get { return m; }
            set { m = value; }
        }
    }
}
