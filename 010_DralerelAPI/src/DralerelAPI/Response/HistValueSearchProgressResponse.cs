/*
 * Parses the progress reply of a history value search into a position and a registered count, both
 * required when Status is 0.
 */
using System.Collections.Generic;

namespace Talsaro.App.EvreRel
{
    /// <summary>履歴条件検索進捗 応答</summary>
    public class HistValueSearchProgressResponse : ResponseBase
    {
        /// <summary>検出ポイント数管理情報位置</summary>
        private int summaryPosition;
        /// <summary>検出ポイント数管理情報登録数</summary>
        private int summaryMaxCount;

        /// <summary>検出ポイント数管理情報位置</summary>
        public int SummaryPos
        {
            get { return summaryPosition; }
        }

        /// <summary>検出ポイント数管理情報登録数</summary>
        public int SummaryCount
        {
            get { return summaryMaxCount; }
        }

       /// <summary>応答Text解析</summary>
        /// <param name="dict">応答Textの辞書</param>
        /// <returns>応答Text内容</returns>
        internal static HistValueSearchProgressResponse Parse(Dictionary<string, string> dict)
        {
            HistValueSearchProgressResponse objRes = new HistValueSearchProgressResponse();
            objRes.ParseBaseItem(dict);

            if( objRes.Status == 0 ) {
                string key = string.Empty;

                // Keys are read in order, so when both are missing the exception names SummaryPos.
                key = "SummaryPos";
                if( !dict.ContainsKey(key) )
                    throw new ResponseSyntaxErrorException(key);
                // Each key fills the property of the same name; missing keys throw
                // ResponseSyntaxErrorException, and non-numeric values throw from int.Parse.
                objRes.summaryPosition = int.Parse(dict[key]);

                key = "SummaryCount";
                if( !dict.ContainsKey(key) )
                    throw new ResponseSyntaxErrorException(key);
                objRes.summaryMaxCount = int.Parse(dict[key]);
            }
            // On a non-zero Status, both properties stay 0.
            return objRes;
        }
    }
}
