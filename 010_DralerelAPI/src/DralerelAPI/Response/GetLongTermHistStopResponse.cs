/*
 * Parses the reply to a long-term history stop request. The reply carries only the base items, so
 * there is no payload to read and Status is the only outcome.
 */
using System.Collections.Generic;

namespace Talsaro.App.EvreRel
{
    /// <summary>長期保存データ取得中止 応答</summary>
    public class GetLongTermHistStopResponse : ResponseBase
    {
        /// <summary>応答Text解析</summary>
        /// <param name="dict">応答Textの辞書</param>
        /// <returns>応答Text内容</returns>
        internal static GetLongTermHistStopResponse Parse(Dictionary<string, string> dict)
        {
            GetLongTermHistStopResponse objRes = new GetLongTermHistStopResponse();
            objRes.ParseBaseItem(dict);
            return objRes;
        }
    }
}
