/*
 * Sends a CreateBatchCsvHistDataStop command, which carries only what HistoryRequestBase writes
 * because no fields or override are added, and parses a reply that holds only base items such as
 * Status.
 */
using System.Collections.Generic;

namespace Talsaro.App.EvreRel
{
	/// <summary>
	/// CreateBatchCsvHistDataStop Request Class
	/// </summary>
	public class CreateBatchCsvHistDataStopRequest : HistoryRequestBase
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public CreateBatchCsvHistDataStopRequest()
			: base()
		{
			this._command = "CreateBatchCsvHistDataStop";
			this._type = CommandType.Request;
		}
	}

	/// <summary>
	/// CreateBatchCsvHistDataStop Response Class
	/// </summary>
	public class CreateBatchCsvHistDataStopResponse : ResponseBase
	{
		internal static CreateBatchCsvHistDataStopResponse Parse(Dictionary<string, string> dict)
		{
			CreateBatchCsvHistDataStopResponse res = new CreateBatchCsvHistDataStopResponse();

			res.ParseBaseItem(dict);

			return res;
		}

	}
}
