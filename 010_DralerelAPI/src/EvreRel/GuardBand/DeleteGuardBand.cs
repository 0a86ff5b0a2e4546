/*
 * Asks the server to delete a guard band file. The request sends FilePath and IsUnicode under the
 * command name DeleteGuardBandFile, and the response reports success through Result.
 */
using System.Collections.Generic;
using System.Text;

namespace Talsaro.App.EvreRel
{
	public class DeleteGuardBandRequest : HistoryRequestBase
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

		public DeleteGuardBandRequest()
			: base()
		{
			// This command name has a File suffix that the class name lacks.
			this._command = "DeleteGuardBandFile";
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

	public class DeleteGuardBandResponse : ResponseBase
	{
		bool result;
		public bool Result { get { return this.result; } }

		internal static DeleteGuardBandResponse Parse(Dictionary<string, string> dict)
		{
			DeleteGuardBandResponse res = new DeleteGuardBandResponse();

			res.ParseBaseItem(dict);

			if (res.Status == 0)
			{
				string str = string.Empty;
				str = "Result";
				if (!dict.ContainsKey(str))
					throw new ResponseSyntaxErrorException(str);
				// Result 1 gives true and anything else false; the field keeps its default of
				// false when Status is not 0.
				res.result = (int.Parse(dict[str]) == 1) ? true : false;
			}

			return res;
		}
	}
}
