/*
 * Holds four header values, a project name and ID and a group name and ID, through plain get/set
 * properties with no validation.
 */
namespace Talsaro.App.Common
{
	/// <summary>
	///◆エンジニアリングメニュー用のバイナリログファイルヘッダー情報クラス。
	/// </summary>
	public class EngineeringInfo
	{
		/// <summary>
		/// ◆プロジェクト名。
		/// </summary>
		public string ProjectName
		{
			get { return this.projectName; }
			set { this.projectName = value; }
		}

		/// <summary>
		///◆グループ名。
		/// </summary>
		public string GroupName
		{
			get { return this.groupName; }
			set { this.groupName = value; }
		}

		/// <summary>
		///◆プロジェクトID。
		/// </summary>
		public int ProjectID
		{
			get { return this.projectId; }
			set { this.projectId = value; }
		}

		/// <summary>
		/// ◆グループID。
		/// </summary>
		public int GroupID
		{
			get { return this.groupId; }
			set { this.groupId = value; }
		}

		/// <summary>
		/// The names start as empty strings and the IDs as -1 until they are assigned.
		/// </summary>
		private string projectName = string.Empty;
		private string groupName = string.Empty;
		private int projectId = -1;
		private int groupId = -1;
	}
}
