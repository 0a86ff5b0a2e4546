/*
 * Asks the server to check the view setting of one project. The request adds a single ProjectId
 * line, which is -1 when unset, and the response yields CheckResult from the Result key.
 */
using System.Collections.Generic;
using System.Text;

namespace Talsaro.App.EvreRel
{
	public class CheckViewSettingRequest : HistoryRequestBase
	{
		private int projectId = -1;
		public int ProjectId
		{
			get { return this.projectId; }
			set { this.projectId = value; }
		}

		public CheckViewSettingRequest()
			: base()
		{
			this._command = "CheckViewSetting";
			this._type = CommandType.Request;
		}

		internal override string CreateCommandString()
		{
			StringBuilder command = new StringBuilder(base.CreateCommandString());

			command.AppendLine(string.Format("ProjectId: {0}", projectId.ToString()));
			return command.ToString();
		}
	}

	public class CheckViewSettingResponse : ResponseBase
	{
		bool checkResult;
		public bool CheckResult { get { return this.checkResult; } }

		internal static CheckViewSettingResponse Parse(Dictionary<string, string> dict)
		{
			CheckViewSettingResponse res = new CheckViewSettingResponse();

			res.ParseBaseItem(dict);

			if (res.Status == 0)
			{
				string str = string.Empty;
				str = "Result";
				if (!dict.ContainsKey(str))
					throw new ResponseSyntaxErrorException(str);
				// Only 1 maps to true; CheckResult stays false when Status is not 0, because this
				// block is skipped.
				res.checkResult = (int.Parse(dict[str]) == 1) ? true : false;
			}

			return res;
		}
	}
}
