/*
 * Shows a topmost progress dialog over a parent form while other code does long work, and lets
 * that code poll for cancellation. Worker code stores progress through SetStatus and the Message
 * property, and sets IsFinish when it is done. A 100 ms timer, started when the dialog is shown,
 * copies the stored progress into the bar and closes the dialog once IsFinish is true. The cancel
 * button, any close, and a logoff or shutdown query all set IsCancel, and closing also stops the
 * timer. Close and the Message setter marshal onto the UI thread when called from another thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;

using Talsaro.Utility.Log;
using Talsaro.App.Common;

namespace Talsaro.App.HistManager
{
	/// <summary>
	/// キャンセル機能付きダイアログ
	/// </summary>
	public class CancelForm : System.Windows.Forms.Form
	{
		// デリゲート
		private delegate void CloseCallback();
		private delegate void SetMessageCallback(string Message);
		private delegate void SetStatusCallback(int min, int max, int current);

		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.Label statusLabel;
		private System.Windows.Forms.Label messageLabel;

        /// <summary>
		/// キャンセルフラグ
		/// </summary>
		public bool IsCancel = false;

        /// <summary>
        /// These hold the latest SetStatus values. The timer tick copies them into progressBar, so
        /// a change shows up on the next tick rather than at once.
        /// </summary>
        private int progressMax = 0;
        private int progressMin = 0;
        private int progressVal = 0;
        /// <summary>
        /// メッセージ
        /// </summary>
        public string Message
        {
            set { SetMessage(value); }
        }

		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;
		private Form parent = null;
        /// <summary>
        /// The timer is created with the form, but it only gets its interval and Tick handler in
        /// CancelForm_Shown.
        /// </summary>
        private Timer formUpdateTimer = new Timer();
		/// <summary>
		/// タイマー動作中か
		/// </summary>
		public bool TimerIsAlive
		{
			// This is true from Shown until the closing handler disables the timer.
			get
			{
				return formUpdateTimer.Enabled;
			}
		}
        /// <summary>
        /// サーバーとの通信完了後に、Trueにする
        /// </summary>
		public bool IsFinish { get; set; }

		/// <summary>
		/// The parent is used for centring in SetWindowPosition, which reads its Location and so
		/// needs it non-null, and it is reactivated in Dispose.
		/// </summary>
		public CancelForm(System.Windows.Forms.Form parent)
		{
			this.parent = parent;
			this.IsCancel = false;

			InitializeComponent();
			CheckForIllegalCrossThreadCalls = false;
		}

		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Focus goes back to the parent before the dialog's own resources are released.
			if( this.parent != null )
			{
				this.parent.Activate();
			}
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
            // An exception from the base disposal is logged with its stack trace instead of
            // propagating to the caller.
            try
            {
			    base.Dispose(disposing);
            }
            catch (Exception obj)
            {
                LogWriter.Error("Dispose {0}{1}{2}", obj.Message, Environment.NewLine, obj.StackTrace);
            }
		}

		#region Windows フォーム デザイナで生成されたコード

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Talsaro.App.HistManager.CancelForm));
			this.messageLabel = new System.Windows.Forms.Label();
			this.cancelButton = new System.Windows.Forms.Button();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.statusLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// messageLabel
			// 
			resources.ApplyResources(this.messageLabel, "messageLabel");
			this.messageLabel.Name = "messageLabel";
			// 
			// cancelButton
			// 
			resources.ApplyResources(this.cancelButton, "cancelButton");
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// progressBar
			// 
			resources.ApplyResources(this.progressBar, "progressBar");
			this.progressBar.Name = "progressBar";
			// 
			// statusLabel
			// 
			resources.ApplyResources(this.statusLabel, "statusLabel");
			this.statusLabel.Name = "statusLabel";
			// 
			// CancelForm
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.messageLabel);
			this.Controls.Add(this.statusLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CancelForm";
			this.TopMost = true;
			this.Shown += new System.EventHandler(this.CancelForm_Shown);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.CancelForm_Closing);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// 親ウィンドウに重ねた位置にウィンドウを表示
		/// </summary>
		public void SetWindowPosition()
		{
			// The parent's Location is relative to its container, so each ancestor's Location is
			// added in turn. For example, a parent at (100, 50) inside a container at (10, 20)
			// gives (110, 70).
			Point location = this.parent.Location;
			System.Windows.Forms.Control obj;
			obj = this.parent.Parent;
			
			
			while (obj != null)
			{
				location.X = location.X + obj.Location.X;
				location.Y = location.Y + obj.Location.Y;
				obj = obj.Parent;
			}

			// This centres the dialog on the parent. Continuing the example with a 400x300 parent
			// and a 200x100 dialog: x = 110 + 200 - 100 = 210 and y = 70 + 150 - 50 = 170.
			int x = location.X + (parent.Width/2) - (this.Width/2);
			int y = location.Y + (parent.Height/2) - (this.Height/2);
			Point _location = new Point(x,y);

			this.Location = _location;
		}

		public new void Close()
		{
			try
			{
				if (this.InvokeRequired)
				{
					// Reading Handle creates the window handle if it does not exist yet, which
					// Invoke needs.
					IntPtr intPtr = this.Handle;
					CloseCallback call= new CloseCallback(Close);
					// Invoke reruns this same method on the UI thread, where InvokeRequired is
					// false and base.Close runs. An exception on either path is logged and
					// swallowed.
					this.Invoke(call);
				}
				else
				{
					base.Close();
				}
			}
			catch (Exception obj)
			{
				LogWriter.Error("Close {0}{1}{2}", obj.Message, Environment.NewLine, obj.StackTrace);
			}
		}
        
		protected override void WndProc(ref Message m)
		{
            // On a logoff or shutdown query, the closing handler runs directly, marking the dialog
            // cancelled and stopping the timer before default message handling continues.
            if (m.Msg == Win32.WM_QUERYENDSESSION)
            { // #11750 Windowsのログオフ、シャットダウン時にダイアログが表示されて停止してしまう現象
                LogWriter.Log("CancelForm received WM_QUERYENDSESSION !!!");
                this.CancelForm_Closing(null, null); // Dispose() でParentActivate()が実行されるのを防ぐ
            }
			base.WndProc(ref m);
		}

		private void SetMessage(string message)
		{
			try
			{
				// A call from a worker thread is re-sent through Invoke with the same text, so the
				// label is only written on the UI thread.
				if (this.messageLabel.InvokeRequired)
				{
					SetMessageCallback callBack = new SetMessageCallback(SetMessage);
					this.Invoke(callBack, new object[] { message });
				}
				else
				{
                    this.messageLabel.Text = message;
				}
			}
			catch (Exception obj)
			{
				LogWriter.Error("SetMessage {0}{1}{2}", obj.Message, Environment.NewLine, obj.StackTrace);
			}
		}

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			IsCancel = true;
			LogWriter.Log("CancelForm::cancelButton_Click()");
		}


        /// <summary>
        /// ステータスを更新
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="current"></param>
        public void SetStatus(int min, int max, int current)
        {
            // This only stores the values, so it can be called from any thread without touching
            // the control. The tick later caps the current value at max; for example, (0, 100,
            // 130) shows 100.
            progressMin = min;
            progressMax = max;
            progressVal = current;
        }

        /// <summary>
		/// CancelFormが閉じられた
		/// </summary>
		private void CancelForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// This runs for every close, including the Close issued by the tick after IsFinish, so
			// IsCancel also ends up true after a normal finish.
			this.IsCancel = true;
            formUpdateTimer.Enabled = false;
		}

		private void CancelForm_Shown(object sender, System.EventArgs e)
		{
			// The tick interval is 100 ms.
			formUpdateTimer.Interval =100;
            formUpdateTimer.Tick+=new EventHandler(formUpdateTimer_Tick);
            formUpdateTimer.Enabled = true;
		}

		/// <summary>
		/// タイマー起動
		/// </summary>
		private void formUpdateTimer_Tick(object sender, EventArgs e)
		{
			// IsFinish is checked before the bar update, so values set just before finishing may
			// never be drawn.
			if (IsFinish)
			{
                Close();
				return;
			}

            // プログレスバーの表示更新
            if (!progressBar.InvokeRequired)
            {
                progressBar.Minimum = progressMin;
                progressBar.Maximum = progressMax;
                // A value above the maximum is shown as the maximum.
                progressBar.Value = progressMax < progressVal ? progressMax : progressVal;
                progressBar.Step = 1;
            }
        }

        /// <summary>
        /// キャンセルボタンの表示を設定する。
        /// </summary>
        public void ShowCancelButton(bool visible)
        {
            this.cancelButton.Visible = visible;
        }
    }
}
