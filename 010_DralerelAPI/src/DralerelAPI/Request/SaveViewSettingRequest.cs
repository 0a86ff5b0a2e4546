/*
 * Request for the SaveViewSettingFile command. It carries a project ID, a target path and the view
 * setting text, and the constructor sets the command name and request type. CreateCommandString
 * appends the three items after the base text, in the order ProjectId, FilePath, XmlData.
 */
using System.Text;

namespace Talsaro.App.EvreRel
{
    /// <summary>VW設定ファイル保存 要求</summary>
    public class SaveViewSettingRequest : HistoryRequestBase
    {
        /// <summary>プロジェクトID</summary>
        private int projectId = -1;
        /// <summary>ファイルパス</summary>
        private string filePath = string.Empty;
        /// <summary>VW設定（XMLのBase64）</summary>
        private string viewSettingString = string.Empty;

        /// <summary>プロジェクトID</summary>
        public int ProjectId
        {
            get { return this.projectId; }
            set { this.projectId = value; }
        }
        /// <summary>ファイルパス</summary>
        public string FilePath
        {
            get { return this.filePath; }
            set { this.filePath = value; }
        }
        /// <summary>VW設定（XMLのBase64）</summary>
        public string ViewSettingString
        {
            get { return this.viewSettingString; }
            set { this.viewSettingString = value; }
        }
        /// <summary>構築子</summary>
        public SaveViewSettingRequest()
        {
            this._command = "SaveViewSettingFile";
            this._type = CommandType.Request;
        }

        /// <summary>要求文字列の生成</summary>
        internal override string CreateCommandString()
        {
            StringBuilder builder = new StringBuilder(base.CreateCommandString());
            // The project ID defaults to -1, so an unset ID is written as "ProjectId: -1".
            builder.AppendLine(string.Format("ProjectId: {0}", this.projectId));
            builder.AppendLine(string.Format("FilePath: {0}", this.filePath));
            // The setting is sent under the key XmlData and written exactly as stored. This method
            // does not Base64-encode it, so the caller must assign text that is already encoded.
            builder.AppendLine(string.Format("XmlData: {0}", this.viewSettingString));
            return builder.ToString();
        }
    }
}
