/*
 * Request for the ReadViewSettingFile command. The constructor sets the command name and request
 * type, and CreateCommandString appends a FilePath line after the base text.
 */
using System.Text;

namespace Talsaro.App.EvreRel
{
    /// <summary>VW設定ファイル読込み 要求</summary>
    public class ReadViewSettingRequest : HistoryRequestBase
    {
        /// <summary>ファイルパス</summary>
        private string filePath = string.Empty;
        /// <summary>ファイルパス</summary>
        public string FilePath
        {
            get { return this.filePath; }
            set { this.filePath = value; }
        }
        /// <summary>構築子</summary>
        public ReadViewSettingRequest()
        {
            this._command = "ReadViewSettingFile";
            this._type = CommandType.Request;
        }

        /// <summary>要求文字列の生成</summary>
        internal override string CreateCommandString()
        {
            StringBuilder builder = new StringBuilder(base.CreateCommandString());
            // An empty path still produces a "FilePath: " line with nothing after the colon.
            builder.AppendLine(string.Format("FilePath: {0}", this.filePath));
            return builder.ToString();
        }
    }
}
