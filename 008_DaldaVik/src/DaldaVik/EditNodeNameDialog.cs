/*
 * Builds a folder-name entry dialog in code, titled from a resource that depends on whether it is
 * creating or renaming. OK is enabled only while the trimmed text is non-empty. When the dialog
 * closes with OK, OnFormClosing stores the trimmed text in EditData; otherwise EditData keeps its
 * empty default.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Talsaro.App.DaldaVik
{
    /// <summary>
    /// フォルダ名入力ダイアログ (新規作成 / 名前の変更)
    /// OK で閉じたとき EditData に入力された名前が入る。
    /// </summary>
    public class EditNodeNameDialog : Form
    {
        public enum EnumEditType
        {
            New,
            Modify,
        }

        private readonly TextBox nameTextBox;
        private readonly Button okButton;

        public string EditData { get; private set; } = string.Empty;

        public EditNodeNameDialog(EnumEditType type, string name, string toolTitle)
        {
            Text = CloudMessageUtil.GetResString(type == EnumEditType.New ? "MSG_CREATE_FOLDER" : "MSG_CHANGE_NAME");
            // If the resource lookup returns null or empty, the caller's tool title is used
            // instead.
            if (string.IsNullOrEmpty(Text))
            {
                Text = toolTitle;
            }
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(320, 80);

            nameTextBox = new TextBox { Name = "nameTextBox", Location = new Point(12, 12), Size = new Size(296, 23), Text = name };
            okButton = new Button { Name = "okButton", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(152, 45), Size = new Size(75, 25) };
            Button cancelButton = new Button { Name = "cancelButton", Text = CloudMessageUtil.GetResString("MSG_CANCEL"), DialogResult = DialogResult.Cancel, Location = new Point(233, 45), Size = new Size(75, 25) };
            // The handler keeps OK disabled for blank or whitespace-only input. The next line sets
            // the initial state, because the text given at construction was assigned before the
            // handler was attached.
            nameTextBox.TextChanged += (s, e) => okButton.Enabled = nameTextBox.Text.Trim().Length > 0;
            okButton.Enabled = nameTextBox.Text.Trim().Length > 0;

            Controls.Add(nameTextBox);
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            // Enter and Esc press OK and Cancel, whose DialogResult values close the dialog when
            // it is shown with ShowDialog.
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // EditData is set before base processing, so it is filled in even if a FormClosing
            // handler then cancels the close.
            if (DialogResult == DialogResult.OK)
            {
                EditData = nameTextBox.Text.Trim();
            }
            base.OnFormClosing(e);
        }
    }
}
