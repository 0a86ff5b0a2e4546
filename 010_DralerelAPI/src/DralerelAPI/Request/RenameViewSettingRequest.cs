/*
 * Request for the RenameViewSettingFile command. The constructor sets the command name and request
 * type, and CreateCommandString appends the old and new paths after the base text.
 */
using System.Text;

namespace Talsaro.App.EvreRel
{
    /// <summary>VW設定ファイル名変更 要求</summary>
    public class RenameViewSettingRequest : HistoryRequestBase
    {
        /// <summary>変更前ファイルパス</summary>
        private string oldFilePath = string.Empty;
        /// <summary>変更後ファイルパス</summary>
        private string newFilePath = string.Empty;

        /// <summary>変更前ファイルパス</summary>
        public string OldFilePath
        {
            get { return this.oldFilePath; }
            set { this.oldFilePath = value; }
        }
        /// <summary>変更後ファイルパス</summary>
        public string NewFilePath
        {
            get { return this.newFilePath; }
            set { this.newFilePath = value; }
        }
        /// <summary>構築子</summary>
        public RenameViewSettingRequest()
        {
            this._command = "RenameViewSettingFile";
            this._type = CommandType.Request;
        }

        /// <summary>要求文字列の生成</summary>
        internal override string CreateCommandString()
        {
            StringBuilder builder = new StringBuilder(base.CreateCommandString());
            // The old path line always comes before the new one. For example, "OldFilePath: a.xml"
            // is followed by "NewFilePath: b.xml", and an unset path is written as empty.
            builder.AppendLine(string.Format("OldFilePath: {0}", this.oldFilePath));
            builder.AppendLine(string.Format("NewFilePath: {0}", this.newFilePath));
            return builder.ToString();
        }
    }
}
