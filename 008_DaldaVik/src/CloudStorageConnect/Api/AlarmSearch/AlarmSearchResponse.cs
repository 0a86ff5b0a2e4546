/*
 * Result of an alarm search: a status code, the matching alarms, and a chart-support flag.
 * RecordNum is derived from the list instead of being stored.
 */
using Talsaro.App.Common;
using System;
using System.Collections.Generic;

namespace Talsaro.App.DaldaVik
{
    public class AlarmSearchResponse
    {
        public int Status { get; set; }

        /// <summary>
        /// 検索結果一覧
        /// </summary>
        public List<Talsaro.App.Common.AlarmInfo> AlarmSearchResultList { get; set; } = new List<Talsaro.App.Common.AlarmInfo>();

        /// <summary>
        /// Excluded from JSON because it is computed. It returns 0 when the list has been set to
        /// null, so callers and ToString never need their own null check.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public int RecordNum
        {
            get
            {
                if (null == AlarmSearchResultList)
                {
                    return 0;
                }
                return AlarmSearchResultList.Count;
            }
        }

        public Boolean ChartSupport { get; set; }

        public override string ToString()
        {
            return "{" + string.Format("Status:{0}, RecordNum:{1}, ChartSupport:{2}",
                Status, RecordNum, ChartSupport) + "}";
        }
    }
}
