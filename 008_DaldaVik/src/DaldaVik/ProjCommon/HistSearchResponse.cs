/*
 * Response holding a status and the list of matching history summaries.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Talsaro.App.DaldaVik
{
    public class HistSearchResponse
    {
        [JsonPropertyName("status")]
        public int Status { get; set; }
        [JsonPropertyName("summaryList")]
        public List<HistSummaryData> SummaryList { get; set; } = new List<HistSummaryData>();
        /// <summary>
        /// Computed from SummaryList and marked JsonIgnore, so it is never serialised. A list set
        /// to null, for example by a JSON null, counts as 0.
        /// </summary>
        [JsonIgnoreAttribute]
        public int RecordNum { get {
                if(SummaryList == null)
                {
                    return 0;
                }
                return SummaryList.Count; 
            } }
        #region OverrideMethods
        public override string ToString()
        {
            return "{"
                    + string.Format("Status:{0}, RecordNum:{1}",Status, RecordNum)
                    + "}";
        }
        #endregion OverrideMethods
    }
}
