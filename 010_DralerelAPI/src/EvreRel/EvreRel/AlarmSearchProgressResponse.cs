/*
 * Parses the alarm search progress reply. After the base items, a Status of 0 fills the progress
 * position and total count; otherwise both stay 0.
 */
using System.Collections.Generic;

namespace Talsaro.App.EvreRel
{
    /// <summary>アラーム検索進捗 応答</summary>
    public class AlarmSearchProgressResponse : ResponseBase
    {
        /// <summary>進捗位置</summary>
        private int pos;
        /// <summary>総数</summary>
        private int count;

        /// <summary>進捗位置</summary>
        public int Pos
        {
            get { return pos; }
        }

        /// <summary>総数</summary>
        public int Count
        {
            get { return count; }
        }

        /// <summary>応答Text解析</summary>
        internal static AlarmSearchProgressResponse Parse(Dictionary<string, string> dict)
        {
            AlarmSearchProgressResponse objRes = new AlarmSearchProgressResponse();
            objRes.ParseBaseItem(dict);

            // For example, Pos 250 and Count 1000 let a caller show 25% progress.
            if( objRes.Status == 0 ) {
                objRes.pos = GetInt(dict, "Pos");
                objRes.count = GetInt(dict, "Count");
            }
            return objRes;
        }
    }
}
