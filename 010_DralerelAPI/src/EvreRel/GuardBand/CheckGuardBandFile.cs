/*
 * Checks a guard band file named by path. The request adds FilePath and an IsUnicode integer to
 * the base header. When Status is 0, the response maps the Result key to CheckResult.
 */
using System.Collections.Generic;
using System.Text;

namespace Talsaro.App.EvreRel
{
	public class CheckGuardBandFileRequest : HistoryRequestBase
	{
		private string filePath = string.Empty;
		public string FilePath
		{
			get { return this.filePath; }
			set { this.filePath = value; }
		}

		/// <summary>
		/// Held as an int rather than a bool and written as its number, so any value, not just 0 or
		/// 1, is sent.
		/// </summary>
		private int isUnicode;
		public int IsUnicode
		{
			get { return this.isUnicode; }
			set { this.isUnicode = value; }
		}

		public CheckGuardBandFileRequest()
			: base()
		{
			this._command = "CheckGuardBandFile";
			this._type = CommandType.Request;
		}

		internal override string CreateCommandString()
		{
			StringBuilder command = new StringBuilder(base.CreateCommandString());

			command.AppendLine(string.Format("FilePath: {0}", filePath));
			command.AppendLine(string.Format("IsUnicode: {0}", isUnicode));

			return command.ToString();
		}
	}

	public class CheckGuardBandFileResponse : ResponseBase
	{
		bool checkResult;
		public bool CheckResult { get { return this.checkResult; } }

		internal static CheckGuardBandFileResponse Parse(Dictionary<string, string> dict)
		{
			CheckGuardBandFileResponse res = new CheckGuardBandFileResponse();

			res.ParseBaseItem(dict);

			if (res.Status == 0)
			{
				string str = string.Empty;
				str = "Result";
				if (!dict.ContainsKey(str))
					throw new ResponseSyntaxErrorException(str);
				// True only for Result 1; a missing key has already thrown
				// ResponseSyntaxErrorException before this line.
				res.checkResult = (int.Parse(dict[str]) == 1) ? true : false;
			}

			return res;
		}
	}
}
