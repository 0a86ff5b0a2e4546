/*
 * Checks a view setting file by path. The request adds one FilePath line, which is empty unless
 * set. The response gives CheckResult true only when Status is 0 and the required Result key is 1.
 */
using System.Collections.Generic;
using System.Text;

namespace Talsaro.App.EvreRel
{
	public class CheckViewSettingFileRequest : HistoryRequestBase
	{
		private string filePath = string.Empty;
		public string FilePath
		{
			get { return this.filePath; }
			set { this.filePath = value; }
		}

		public CheckViewSettingFileRequest()
			: base()
		{
			this._command = "CheckViewSettingFile";
			this._type = CommandType.Request;
		}

		internal override string CreateCommandString()
		{
			StringBuilder command = new StringBuilder(base.CreateCommandString());

			command.AppendLine(string.Format("FilePath: {0}", filePath));
			return command.ToString();
		}
	}

	public class CheckViewSettingFileResponse : ResponseBase
	{
		bool checkResult;
		public bool CheckResult { get { return this.checkResult; } }

		internal static CheckViewSettingFileResponse Parse(Dictionary<string, string> dict)
		{
			CheckViewSettingFileResponse res = new CheckViewSettingFileResponse();

			res.ParseBaseItem(dict);

			if (res.Status == 0)
			{
				string str = string.Empty;
				str = "Result";
				if (!dict.ContainsKey(str))
					throw new ResponseSyntaxErrorException(str);
				// int.Parse throws on a non-numeric Result, so a malformed reply fails instead of
				// reading as false.
				res.checkResult = (int.Parse(dict[str]) == 1) ? true : false;
			}

			return res;
		}
	}
}
