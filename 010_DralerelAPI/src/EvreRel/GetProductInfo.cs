/*
 * Queries product identity. The request sends only the header that HistoryRequestBase builds, and
 * when Status is 0 the response reads ProductId and EditionId as integers.
 */
using System.Collections.Generic;
using System.Text;

namespace Talsaro.App.EvreRel
{
	public class GetProductInfoRequest : HistoryRequestBase
	{
		public GetProductInfoRequest()
			: base()
		{
			this._command = "GetProductInfo";
			this._type = CommandType.Request;
		}

		/// <summary>
		/// Wraps the base text without adding lines, so the command is header only.
		/// </summary>
		internal override string CreateCommandString()
		{
			StringBuilder command = new StringBuilder(base.CreateCommandString());

			return command.ToString();
		}
    }

	public class GetProductInfoResponse : ResponseBase
	{
		public int ProductID { get; private set; }
		public int EditionID { get; private set; }

		internal static GetProductInfoResponse Parse(Dictionary<string, string> dict)
		{
			GetProductInfoResponse res = new GetProductInfoResponse();

			res.ParseBaseItem(dict);

			if (res.Status == 0)
			{
				// Each key is required and must parse as an int; a missing key throws
				// ResponseSyntaxErrorException.
				string str = "ProductId";
				if (!dict.ContainsKey(str))
					throw new ResponseSyntaxErrorException(str);
				res.ProductID = int.Parse(dict[str]);

				str = "EditionId";
				if (!dict.ContainsKey(str))
					throw new ResponseSyntaxErrorException(str);
				res.EditionID = int.Parse(dict[str]);
			}

			return res;
		}
    }
}
