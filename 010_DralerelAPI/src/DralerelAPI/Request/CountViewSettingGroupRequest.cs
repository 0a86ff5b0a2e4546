/*
 * Builds the text of a CountViewSettingGroup request. The constructor fixes the command name and
 * the request type. The three setters hold a folder path, a group ID and a group name.
 * CreateCommandString then appends those values as "Key: value" lines after the text that the base
 * class produces.
 */
using System.Text;

namespace Talsaro.App.EvreRel
{
    /// <summary>VW設定グループ別数取得 要求</summary>
    public class CountViewSettingGroupRequest : HistoryRequestBase
    {
        /// <summary>フォルダパス</summary>
        private string filePath = string.Empty;
        /// <summary>グループID</summary>
        private int groupId;
        /// <summary>グループ名</summary>
        private string groupName = string.Empty;

        /// <summary>フォルダパス</summary>
        public string FilePath
        {
            get { return this.filePath; }
            set { this.filePath = value; }
        }

        /// <summary>グループID</summary>
        public int GroupId
        {
            get { return this.groupId; }
            set { this.groupId = value; }
        }

        /// <summary>グループ名称</summary>
        public string GroupName
        {
            get { return this.groupName; }
            set { this.groupName = value; }
        }

        /// <summary>構築子</summary>
        public CountViewSettingGroupRequest()
        {
            // Both values are assigned to fields inherited from HistoryRequestBase, so every new
            // instance is already labelled as a CountViewSettingGroup request.
            this._command = "CountViewSettingGroup";
            this._type = CommandType.Request;
        }

        /// <summary>要求文字列の生成</summary>
        /// <returns>要求文字列</returns>
        internal override string CreateCommandString()
        {
            StringBuilder builder = new StringBuilder(base.CreateCommandString());

            // Each field becomes one line ending in Environment.NewLine, in the fixed order
            // FilePath, GroupId, GroupName; GroupId 7 with GroupName "A" gives "GroupId: 7"
            // followed by "GroupName: A".
            builder.AppendLine
            (
                string.Format
                (
                    "FilePath: {0}", this.filePath
                )
            );
            builder.AppendLine
            (
                string.Format
                (
                    "GroupId: {0}", this.groupId
                )
            );
            builder.AppendLine
            (
                string.Format
                (
                    "GroupName: {0}", this.groupName
                )
            );
            return builder.ToString();
        }
    }
}
