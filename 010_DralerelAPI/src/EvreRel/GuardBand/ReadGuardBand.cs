/*
 * Reads the content of a guard band file. The request sends FilePath and IsUnicode under the
 * command name ReadGuardBandFile. On status 0, the response keeps the Data text as
 * GuardBandString.
 */
using System.Collections.Generic;
using System.Text;

namespace Talsaro.App.EvreRel
{
	public class ReadGuardBandRequest : HistoryRequestBase
	{
		private string filePath = string.Empty;
		public string FilePath
		{
			get { return this.filePath; }
			set { this.filePath = value; }
		}

		private int isUnicode;
		public int IsUnicode
		{
			get { return this.isUnicode; }
			set { this.isUnicode = value; }
		}

		public ReadGuardBandRequest()
			: base()
		{
			this._command = "ReadGuardBandFile";
			this._type = CommandType.Request;
		}

		internal override string CreateCommandString()
		{
			StringBuilder command = new StringBuilder(base.CreateCommandString());

			command.AppendLine(string.Format("FilePath: {0}", filePath));
			command.AppendLine(string.Format("IsUnicode: {0}", isUnicode.ToString()));
			return command.ToString();
		}
	}

	public class ReadGuardBandResponse : ResponseBase
	{
		string guardBandString;
		public string GuardBandString { get { return this.guardBandString; } }

		internal static ReadGuardBandResponse Parse(Dictionary<string, string> dict)
		{
			ReadGuardBandResponse res = new ReadGuardBandResponse();

			res.ParseBaseItem(dict);

			if (res.Status == 0)
			{
				string str = string.Empty;
				str = "Bytes";
				// Bytes must be present or ResponseSyntaxErrorException is thrown, though its
				// value is not stored.
				if (!dict.ContainsKey(str))
					throw new ResponseSyntaxErrorException(str);
				// A missing Data key yields an empty string, so GuardBandString is null only when
				// Status was not 0.
				if (dict.ContainsKey("Data"))
				{
					res.guardBandString = dict["Data"];
				}
				else
				{
					res.guardBandString = string.Empty;
				}
			}

			return res;
		}
	}

}
