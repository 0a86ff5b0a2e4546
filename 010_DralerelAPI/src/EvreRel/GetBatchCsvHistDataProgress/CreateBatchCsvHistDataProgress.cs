/*
 * Polls the progress of the batch CSV export. The request sends only the header fields, and when
 * Status is 0 the response exposes two counters read from the Pos and Count keys.
 */
using System.Collections.Generic;

namespace Talsaro.App.EvreRel
{
	/// <summary>
	/// CreateBatchCsvHistDataProgress Request Class
	/// </summary>
	public class CreateBatchCsvHistDataProgressRequest : HistoryRequestBase
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public CreateBatchCsvHistDataProgressRequest()
			: base()
		{
			this._command = "CreateBatchCsvHistDataProgress";
			this._type = CommandType.Request;
		}
	}

	/// <summary>
	/// CreateBatchCsvHistDataProgress Response Class
	/// </summary>
	public class CreateBatchCsvHistDataProgressResponse : ResponseBase
	{
		private	int	fileIndex;
		private	int	fileMax;

		public int FileIndex
		{
			get { return this.fileIndex; }
		}
		public int FileMax
		{
			get { return this.fileMax; }
		}

		internal static CreateBatchCsvHistDataProgressResponse Parse(Dictionary<string, string> dict)
		{
			CreateBatchCsvHistDataProgressResponse res = new CreateBatchCsvHistDataProgressResponse();
			res.ParseBaseItem(dict);

			if (res.Status == 0)
			{
				string str = string.Empty;

				// Both keys are required and must be integers; for example Pos 3 with Count 10
				// gives FileIndex 3 and FileMax 10, and a missing key throws
				// ResponseSyntaxErrorException.
				str = "Pos";
				if (!dict.ContainsKey(str))
					throw new ResponseSyntaxErrorException(str);
				res.fileIndex = int.Parse(dict[str]);

				str = "Count";
				if (!dict.ContainsKey(str))
					throw new ResponseSyntaxErrorException(str);
				res.fileMax = int.Parse(dict[str]);
			}

			return res;
		}
	}
}
