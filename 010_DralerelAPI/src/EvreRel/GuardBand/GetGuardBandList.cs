/*
 * Lists guard band entries filtered by project, group and flags, and parses the reply into
 * GuardBandListData objects. After the base header, the request writes its four booleans as 1 or 0
 * and its ids and IsUnicode as integers. On status 0, the response reads RecordNum and then one
 * numbered set of keys per record through GuardBandListData.Parse.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Talsaro.App.EvreRel
{
	public class GetGuardBandListRequest : HistoryRequestBase
	{
		private bool isProjectAll;
		public bool IsProjectAll
		{
			get { return this.isProjectAll; }
			set { this.isProjectAll = value; }
		}

		/// <summary>
		/// Defaults to -1 and is written even when IsProjectAll is set; the same holds for GroupId
		/// and IsGroupAll.
		/// </summary>
		private int projectId = -1;
		public int ProjectId
		{
			get { return this.projectId; }
			set { this.projectId = value; }
		}


		private bool isGroupAll;
		public bool IsGroupAll
		{
			get { return this.isGroupAll; }
			set { this.isGroupAll = value; }
		}

		private int groupId = -1;
		public int GroupId
		{
			get { return this.groupId; }
			set { this.groupId = value; }
		}


		private bool isBit;
		public bool IsBit
		{
			get { return this.isBit; }
			set { this.isBit = value; }
		}

		private bool isAll;
		public bool IsAll
		{
			get { return this.isAll; }
			set { this.isAll = value; }
		}

		private int isUnicode;
		public int IsUnicode
		{
			get { return this.isUnicode; }
			set { this.isUnicode = value; }
		}


		public GetGuardBandListRequest()
			: base()
		{
			this._command = "GetGuardBandList";
			this._type = CommandType.Request;
		}

		/// <summary>
		/// Convert Request class to command string.
		/// <para>This function consist of header and body.</para>
		/// <para>header is included in base class.</para>
		/// </summary>
		/// <returns>command string</returns>
		internal override string CreateCommandString()
		{
			StringBuilder command = new StringBuilder(base.CreateCommandString());

			// Keys go out in a fixed order: IsProjectAll, ProjectId, IsGroupAll, GroupId, IsBit,
			// IsAll, IsUnicode.
			command.AppendLine(string.Format("IsProjectAll: {0}", isProjectAll ? "1" : "0"));
			command.AppendLine(string.Format("ProjectId: {0}", projectId.ToString()));
			command.AppendLine(string.Format("IsGroupAll: {0}", isGroupAll ? "1" : "0"));
			command.AppendLine(string.Format("GroupId: {0}", groupId.ToString()));
			command.AppendLine(string.Format("IsBit: {0}", isBit ? "1" : "0"));
			command.AppendLine(string.Format("IsAll: {0}", isAll ? "1" : "0"));
			command.AppendLine(string.Format("IsUnicode: {0}", isUnicode.ToString()));
			return command.ToString();
		}
	}

	public class GetGuardBandListResponse : ResponseBase
	{
		/// <summary>
		/// Null unless Status was 0, because Parse creates the list only then.
		/// </summary>
		public List<GuardBandListData> GuardBandResultList { get; private set; }

		internal static GetGuardBandListResponse Parse(Dictionary<string, string> dict)
		{
			GetGuardBandListResponse res = new GetGuardBandListResponse();

			res.ParseBaseItem(dict);

			if (res.Status == 0)
			{
				res.GuardBandResultList = new List<GuardBandListData>();
				string str = string.Empty;
				str = "RecordNum";
				if (!dict.ContainsKey(str))
					throw new ResponseSyntaxErrorException(str);

				// Record keys are numbered from 1: RecordNum 2 parses suffixes 1 and 2. Zero or
				// less gives an empty list, and a non-integer makes int.Parse throw.
				int recordNum = int.Parse(dict[str]);
				for (int i = 1; i <= recordNum; i++)
				{
					string suffix = i.ToString();
					GuardBandListData q = GuardBandListData.Parse(dict, suffix);
					res.GuardBandResultList.Add(q);
				}
			}

			return res;
		}
	}
}
