/*
 * Builds a GetViewSettingList request from two all-or-not flags, a project ID, a group ID and a
 * group name. CreateCommandString appends them as "Key: value" lines in a fixed order after the
 * base text.
 */
using System.Text;

namespace Talsaro.App.EvreRel
{
    /// <summary>VW設定ファイル一覧取得 要求</summary>
    public class GetViewSettingListRequest : HistoryRequestBase
    {
        /// <summary>全プロジェクトか</summary>
        private bool isProjectAll;
        /// <summary>プロジェクトID</summary>
        private int projectId = -1;
        /// <summary>全グループか</summary>
        private bool isGroupAll;
        /// <summary>グループID</summary>
        private int groupId = -1;
        /// <summary>グループ名</summary>
        private string groupName = string.Empty;

        /// <summary>全プロジェクトか</summary>
        public bool IsProjectAll
        {
            get { return this.isProjectAll; }
            set { this.isProjectAll = value; }
        }

        /// <summary>プロジェクトID</summary>
        public int ProjectId
        {
            get { return this.projectId; }
            set { this.projectId = value; }
        }

        /// <summary>全グループか</summary>
        public bool IsGroupAll
        {
            get { return this.isGroupAll; }
            set { this.isGroupAll = value; }
        }

        /// <summary>グループID</summary>
        public int GroupId
        {
            get { return this.groupId; }
            set { this.groupId = value; }
        }

        /// <summary>グループ名</summary>
        public string GroupName
        {
            get { return this.groupName; }
            set { this.groupName = value; }
        }

        /// <summary>構築子</summary>
        public GetViewSettingListRequest()
        {
            this._command = "GetViewSettingList";
            this._type = CommandType.Request;
        }

        /// <summary>要求文字列の生成</summary>
        /// <returns>要求文字列</returns>
        internal override string CreateCommandString()
        {
            // Unset values keep their defaults: both flags false, both IDs -1 and the name empty.
            // A fresh request therefore sends IsProjectAll: 0, ProjectId: -1, IsGroupAll: 0,
            // GroupId: -1 and an empty GroupName.
            StringBuilder builder = new StringBuilder(base.CreateCommandString());

            // Flags are sent as "1" or "0" rather than True or False, so setting IsProjectAll
            // gives the line "IsProjectAll: 1".
            builder.AppendLine
            (
                string.Format
                (
                    "IsProjectAll: {0}", (this.isProjectAll ? "1" : "0")
                )
            );
            // The ID is converted to decimal text before formatting; a value of 12 gives
            // "ProjectId: 12".
            builder.AppendLine
            (
                string.Format
                (
                    "ProjectId: {0}", this.projectId.ToString()
                )
            );
            builder.AppendLine
            (
                string.Format
                (
                    "IsGroupAll: {0}", (this.isGroupAll ? "1" : "0")
                )
            );
            builder.AppendLine
            (
                string.Format
                (
                    "GroupId: {0}", this.groupId.ToString()
                )
            );
            // GroupName is written as given, and a null name set through the property appears as
            // an empty value after the colon.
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
