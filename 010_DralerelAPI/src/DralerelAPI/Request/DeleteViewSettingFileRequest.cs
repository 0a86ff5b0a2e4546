/*
 * Builds a DeleteViewSettingFile request that carries one folder path, written as a FilePath line
 * after the base class text.
 */
using System.Text;

namespace Talsaro.App.EvreRel
{
    /// <summary>VW設定ファイル削除 要求</summary>
    public class DeleteViewSettingRequest : HistoryRequestBase
    {
        /// <summary>フォルダパス</summary>
        private string filePath = string.Empty;
        /// <summary>フォルダパス</summary>
        public string FilePath
        {
            get { return this.filePath; }
            set { this.filePath = value; }
        }
        /// <summary>構築子</summary>
        public DeleteViewSettingRequest()
        {
            this._command = "DeleteViewSettingFile";
            this._type = CommandType.Request;
        }

        /// <summary>要求文字列の生成</summary>
        /// <returns>要求文字列</returns>
        internal override string CreateCommandString()
        {
            StringBuilder builder = new StringBuilder(base.CreateCommandString());
            // FilePath defaults to an empty string, so an unset path still produces the line
            // "FilePath: " with nothing after the colon.
            builder.AppendLine(
                             string.Format
                                    ("FilePath: {0}"
                                    , this.filePath));
            return builder.ToString();
        }
    }
}
