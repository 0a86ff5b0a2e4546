/*
 * Derives times for display: the record's GMT time as a local time string, and a starting cursor
 * time. When this record's time string is the missing placeholder, the cursor time falls back to
 * another record's time or to the current time.
 */
using Talsaro.Utility.Log;
using System;
using System.Collections.Generic;

namespace Talsaro.App.Common
{

    public partial class GraphPlotInfo
    {
        private const String DATETIME_MISSING = "----/--/-- --:--:--.---";

        /// <summary>
        /// 時刻のローカル時間表示文字列を取得する
        /// </summary>
        public String GetTimeString()
        {
            return DateUtil.MakeLocalTimeString(DateTimeGMT);
        }

        /// <summary>
        /// カーソルの初期時刻を取得する
        /// </summary>
        /// <param name="graphPlotList">時刻が欠損している場合に参照するグラフプロット情報のリスト</param>
        /// <returns>ローカル時刻</returns>
        public DateTime GetDefaultCursorTime(List<GraphPlotInfo> graphPlotList)
        {
            DateTime cursorTime = DateTime.MinValue;
            // The test compares the formatted text with the placeholder, so a time counts as
            // missing exactly when DateUtil formats it that way.
            if (GetTimeString().Equals(DATETIME_MISSING))
            {
                if (graphPlotList != null)
                {
                    GraphPlotInfo found = graphPlotList.Find(g => g.GetTimeString() != DATETIME_MISSING);
                    if (found != null)
                    {
                        cursorTime = found.DateTimeGMT.ToLocalTime();
                    }
                }
                // When no list entry has a usable time, the current local time is used.
                if (cursorTime == DateTime.MinValue)
                {
                    cursorTime = DateTime.Now;
                }
            }
            else
            {
                cursorTime = DateTimeGMT.ToLocalTime();
            }
            return cursorTime;
        }
    }
}
