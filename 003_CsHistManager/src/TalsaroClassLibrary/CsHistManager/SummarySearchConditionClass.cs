/*
 * Holds a summary search mode chosen from SUMMARY_SEARCH_ENUM, together with a date, history id,
 * sub id and history index that go with it.
 */
using System;

namespace Talsaro.App.HistManager
{
	/// <summary>
    /// サマリー検索条件を定義するクラス
	/// </summary>
	[Serializable] 
	public class SummarySearchCondition
	{
        public enum SUMMARY_SEARCH_ENUM
        {
            NEW,
            ALL,
            HIST,
            DATE,
            FROM_INDEX
        };
        public SUMMARY_SEARCH_ENUM smryScrh;	// ENUM
        public DateTime findDateTime;			// FIND_DATE_TIME
        public int histId;						// HIST_ID
        public int subId;						// SUB_ID
        public int histIndex;					// HIST_INDEX
	}
}
