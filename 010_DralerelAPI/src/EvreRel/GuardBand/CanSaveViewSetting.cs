/*
 * Asks whether a view setting file can be saved for a project. The request sends ProjectId and
 * FilePath after the base header, under the command name CanSaveViewSettingFile, which differs
 * from the class name. When Status is 0, the response turns the required Result key into a bool.
 */
using System.Collections.Generic;
using System.Text;

namespace Talsaro.App.EvreRel
{
	public class CanSaveViewSettingRequest : HistoryRequestBase
	{
		private int projectId = -1;
		public int ProjectId
		{
			get { return this.projectId; }
			set { this.projectId = value; }
		}

		private string filePath = string.Empty;
		public string FilePath
		{
			get { return this.filePath; }
			set { this.filePath = value; }
		}

		public CanSaveViewSettingRequest()
			: base()
		{
			this._command = "CanSaveViewSettingFile";
			this._type = CommandType.Request;
		}

		internal override string CreateCommandString()
		{
			StringBuilder command = new StringBuilder(base.CreateCommandString());

			command.AppendLine(string.Format("ProjectId: {0}", projectId));
			command.AppendLine(string.Format("FilePath: {0}", filePath));
			return command.ToString();
		}
	}

	public class CanSaveViewSettingResponse : ResponseBase
	{
		bool checkResult;
		public bool CheckResult { get { return this.checkResult; } }

		internal static CanSaveViewSettingResponse Parse(Dictionary<string, string> dict)
		{
			CanSaveViewSettingResponse res = new CanSaveViewSettingResponse();

			res.ParseBaseItem(dict);

			if (res.Status == 0)
			{
				string str = string.Empty;
				str = "Result";
				if (!dict.ContainsKey(str))
					throw new ResponseSyntaxErrorException(str);
				// Only the value 1 gives true; 0, 2 or any other integer gives false, and a
				// non-numeric value makes int.Parse throw.
				res.checkResult = (int.Parse(dict[str]) == 1) ? true : false;
			}

			return res;
		}
	}
}
