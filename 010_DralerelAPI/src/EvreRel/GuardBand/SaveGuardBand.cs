/*
 * Saves guard band text to a file for a project. After the base header, the request writes
 * ProjectId, FilePath, the guard band text and IsUnicode, under the command name
 * SaveGuardBandFile. When Status is 0, the response turns the required Result key into a bool.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Talsaro.App.EvreRel
{
	public class SaveGuardBandRequest : HistoryRequestBase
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

		/// <summary>
		/// Defaults to an empty string, so an unset value still sends an XmlData line with nothing
		/// after the key.
		/// </summary>
		private string guardBandString = string.Empty;
		public string GuardBandString
		{
			get { return this.guardBandString; }
			set { this.guardBandString = value; }
		}

		public SaveGuardBandRequest()
			: base()
		{
			this._command = "SaveGuardBandFile";
			this._type = CommandType.Request;
		}

		private int isUnicode;
		public int IsUnicode
		{
			get { return this.isUnicode; }
			set { this.isUnicode = value; }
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

			command.AppendLine(string.Format("ProjectId: {0}", projectId));
			command.AppendLine(string.Format("FilePath: {0}", filePath));
			// The guard band text travels under the key XmlData, not GuardBandString.
			command.AppendLine(string.Format("XmlData: {0}", guardBandString));
			command.AppendLine(string.Format("IsUnicode: {0}", isUnicode));

			return command.ToString();
		}
	}

	public class SaveGuardBandResponse : ResponseBase
	{
		bool result;
		public bool Result { get { return this.result; } }

		public static SaveGuardBandResponse Parse(Dictionary<string, string> dict)
		{
			SaveGuardBandResponse res = new SaveGuardBandResponse();

			res.ParseBaseItem(dict);

			if (res.Status == 0)
			{
				string str = string.Empty;
				str = "Result";
				if (!dict.ContainsKey(str))
					throw new ResponseSyntaxErrorException(str);
				// Only Result 1 counts as success; any other integer gives false, and a
				// non-numeric one throws.
				res.result = (int.Parse(dict[str]) == 1) ? true : false;
			}

			return res;
		}
	}
}
