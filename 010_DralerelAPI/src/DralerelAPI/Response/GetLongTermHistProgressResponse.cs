/*
 * Parses the progress reply of a long-term history fetch into a position and a total, both read
 * from required keys when Status is 0.
 */
using System.Collections.Generic;

namespace Talsaro.App.EvreRel
{
    /// <summary>長期保存データ取得進捗 応答</summary>
    public class GetLongTermHistProgressResponse : ResponseBase
    {
        /// <summary>進捗位置</summary>
        private int plotFileIndex;
        /// <summary>総数</summary>
        private int plotFileMax;

        /// <summary>進捗位置</summary>
        public int PlotFileIndex
        {
            get { return plotFileIndex; }
        }

        /// <summary>総数</summary>
        public int PlotFileMax
        {
            get { return plotFileMax; }
        }

        /// <summary>応答Text解析</summary>
        /// <param name="dict">応答Textの辞書</param>
        /// <returns>応答Text内容</returns>
        internal static GetLongTermHistProgressResponse Parse(Dictionary<string, string> dict)
        {
            GetLongTermHistProgressResponse objRes = new GetLongTermHistProgressResponse();
            objRes.ParseBaseItem(dict);

            if( objRes.Status == 0 ) {
                string key = string.Empty;

                key = "Pos";
                if( !dict.ContainsKey(key) )
                    throw new ResponseSyntaxErrorException(key);
                // Pos and Count map to PlotFileIndex and PlotFileMax, so a reply with Pos 3 and
                // Count 10 yields 3 and 10; if either key is missing, ResponseSyntaxErrorException
                // is thrown.
                objRes.plotFileIndex = int.Parse(dict[key]);

                key = "Count";
                if( !dict.ContainsKey(key) )
                    throw new ResponseSyntaxErrorException(key);
                objRes.plotFileMax = int.Parse(dict[key]);
            }
            // On a non-zero Status, both properties stay 0.
            return objRes;
        }
    }
}
