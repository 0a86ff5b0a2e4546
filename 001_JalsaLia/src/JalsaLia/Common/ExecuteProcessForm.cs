/*
 * Shows a fixed tool-style dialog with no control box that displays a message, starts the assigned
 * process when the form loads and closes itself when that process exits. The caller assigns
 * ExecuteProcess before showing the form, because Start runs only in the Load handler. Since the
 * form is the process's SynchronizingObject, the Exited handler runs on the form's thread. That
 * handler sets a flag which TryGetProcessExitCode reads to decide whether an exit code is
 * available.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;

namespace Talsaro.App.Common
{
	/// <summary>
	///◆プロセス起動ダイアログ。
	/// </summary>
	public class ExecuteProcessForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// ◆アプリケーションダイアログ・メッセージ設定。
		/// </summary>
		public string DispMessage
		{
			set	{ dispMessage.Text = value; }
		}

		private System.Windows.Forms.Label dispMessage;

		/// <summary>
		///デザイナ変数。
		/// </summary>
		private bool disposed;
		private System.ComponentModel.Container components;
		private Process executeProcess;	
		/// <summary>
		/// This flag is set only by the Exited handler. Until it is true, TryGetProcessExitCode
		/// reports no exit and an exit code of 0.
		/// </summary>
		private bool _isProcExited = false; // プロセスの終了状態

		/// <summary>
		///◆起動プロセスの設定。
		/// </summary>
		public System.Diagnostics.Process ExecuteProcess
		{
			// The assigned value must not be null because it is dereferenced at once. Each
			// assignment attaches another Exited handler to that process.
			set
			{
				executeProcess = value;

				//executeProcess.EnableRaisingEvents プロパティを true に設定する。
				executeProcess.EnableRaisingEvents = true;

				//System.ComponentModel.ISynchronizeInvoke オブジェクトとして、フォームをセットする。
				executeProcess.SynchronizingObject = this;

				//プロセス終了イベントのデリゲート登録。
				executeProcess.Exited += new EventHandler(executeProcess_Exited);
			}
		}

		public ExecuteProcessForm()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
		}

		/// <summary>
		/// ◆使用されているリソースに後処理を実行します。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		/// <returns></returns>
		protected override void Dispose(bool disposing)
		{
			// The guard makes repeated Dispose calls do nothing. The same flag makes
			// TryGetProcessExitCode throw afterwards, so read the exit code after ShowDialog
			// returns and before disposing the form.
			if(this.disposed) return;
			this.disposed = true;
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form デザイナで生成されたコード 
		/// <summary>
		///◆デザイナ サポートに必要なメソッドです。 
		/// </summary>
		/// <returns></returns>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExecuteProcessForm));
			this.dispMessage = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// dispMessage
			// 
			resources.ApplyResources(this.dispMessage, "dispMessage");
			this.dispMessage.Name = "dispMessage";
			// 
			// ExecuteProcessForm
			// 
			resources.ApplyResources(this, "$this");
			this.ControlBox = false;
			this.Controls.Add(this.dispMessage);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ExecuteProcessForm";
			this.Load += new System.EventHandler(this.ExecuteProcessForm_Load);
			this.ResumeLayout(false);
		}
		#endregion	// Windows Form デザイナで生成されたコード

		/// <summary>
		///◆プロセス起動ダイアログのLoadイベント。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ExecuteProcessForm_Load(object sender, System.EventArgs e)
		{
			// Load fires on first display only. If no process has been assigned, nothing is
			// started and no exit event arrives to close the dialog.
			if (executeProcess != null)
				executeProcess.Start();	//プロセスを開始する。
		}

		/// <summary>
		///◆起動したプロセスが終了する時に、
		///このイベントハンドラが呼ばれる。			
		/// </summary>
		private void executeProcess_Exited(object sender, EventArgs e)
		{
			// The flag is set before Close, so the exit state stays recorded while the dialog
			// ends.
			_isProcExited = true; // プロセス終了状態をオンにする
			this.Close();	//自フォームを閉じる。
		}

		/// <summary>
		/// プロセスの終了コードを取得する。
		/// オブジェクトがDispose()されていたら例外を出します。
		/// </summary>
		/// <param name="exitCode">プロセスの終了コードを格納するint型変数</param>
		/// <returns>プロセスが終了しているかどうかを示す値（true:終了している）</returns>
		public bool TryGetProcessExitCode(out int exitCode)
		{
			// A 0 exit code alone does not mean success, because exitCode also stays 0 while the
			// process is still running; check the return value first.
			if (this.disposed) throw new ObjectDisposedException(this.ToString());

			exitCode = 0;
			if (_isProcExited) exitCode = executeProcess.ExitCode;

			return _isProcExited;
		}
	}
}
