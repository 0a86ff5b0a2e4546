/*
 * Holds one guard band list record as seven strings read from keys that share a numeric suffix;
 * for example, suffix 3 reads ProjectName3, GroupName3 and so on through SaveDate3. Values are
 * kept exactly as received, so Cycle and SaveDate are not parsed.
 */
using System.Collections.Generic;

namespace Talsaro.App.EvreRel
{
	public class GuardBandListData : ResponseBase
	{
		public string ProjectName { get { return this.projectNameStr; } }
		protected string projectNameStr = string.Empty;
		public string GroupName { get { return this.groupNameStr; } }
		protected string groupNameStr = string.Empty;
		public string DriverComment { get { return this.driverCommentStr; } }
		protected string driverCommentStr = string.Empty;
		public string FilePath { get { return this.filePathStr; } }
		protected string filePathStr = string.Empty;
		public string Comment { get { return this.commentStr; } }
		protected string commentStr = string.Empty;
		
		public string Cycle { get { return this.cycleStr; } }
		protected string cycleStr = string.Empty;
		
		public string SaveDate { get { return this.saveDateStr; } }
		protected string saveDateStr = string.Empty;

		/// <summary>
		/// Called once per record by GetGuardBandListResponse.Parse; it uses the inherited
		/// GetString for each lookup and does not call ParseBaseItem.
		/// </summary>
		internal static GuardBandListData Parse(Dictionary<string, string> dict,string suffixStr)
		{
            GuardBandListData res = new GuardBandListData();
			res.projectNameStr = GetString(dict, "ProjectName" + suffixStr);
			res.groupNameStr = GetString(dict, "GroupName" + suffixStr);
            res.driverCommentStr = GetString(dict, "DriverComment" + suffixStr);

			res.filePathStr = GetString(dict, "FilePath" + suffixStr);
			res.commentStr = GetString(dict, "Comment" + suffixStr);

			res.cycleStr = GetString(dict, "Cycle" + suffixStr);

			res.saveDateStr = GetString(dict, "SaveDate" + suffixStr);

			return res;
		}
    }
}
