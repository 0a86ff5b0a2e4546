/*
 * Asks the server for its version. The request derives from RequestBase and adds no body lines.
 * When Status is 0, the response keeps Version as raw text and Product as an integer, and both
 * keys are required.
 */
using System;
using System.Collections.Generic;

namespace Talsaro.App.EvreRel
{
	public class GetServerVersionRequest : RequestBase
	{
		public GetServerVersionRequest()
			: base()
		{
			this._command = "GetServerVersion";
			this._type = CommandType.Request;
		}
	}

	public class GetServerVersionResponse : ResponseBase
	{
		public string Version { get; private set; }
		public int Product { get; private set; }
		internal static GetServerVersionResponse Parse(Dictionary<string, string> dict)
		{
			GetServerVersionResponse res = new GetServerVersionResponse();

			res.ParseBaseItem(dict);

			if (res.Status == 0)
			{
				string str = string.Empty;

				str = "Version";
				if (!dict.ContainsKey(str))
					throw new ResponseSyntaxErrorException(str);
				// Version is stored unparsed, so whatever text the server sends is kept as it is.
				res.Version = dict[str];

				str = "Product";
				if (!dict.ContainsKey(str))
					throw new ResponseSyntaxErrorException(str);
				res.Product = int.Parse(dict[str]);
			}

			return res;
		}
	}
}
