/*
 * Tracks, for each group configuration, the last historical summary index already seen, and
 * returns only the summaries added since. A group's starting index must be recorded with
 * GetAndSaveLastHistIndex before GetTargetHistoricalSummary is called for it; the dictionary
 * lookup fails for an unregistered group, and registering the same group twice fails on Add. Each
 * call to GetTargetHistoricalSummary that finds newer entries advances the stored index, so the
 * next call returns only later ones.
 */
using System.Collections.Generic;
using Talsaro.App.Common;

namespace Talsaro.App.HistManager
{
    public class HistoricalSummaryWatcher
    {
        ProjectConfig projectConfig;
        /// <summary>
        /// Keyed by GroupConfig instance. The value is the last seen histIndex, or -1 when the
        /// group had no summaries.
        /// </summary>
        Dictionary<GroupConfig, int> prevHistIndexTable = new Dictionary<GroupConfig, int>();

        public HistoricalSummaryWatcher(ProjectConfig projectConfig)
        {
            this.projectConfig = projectConfig;
        }

        public void GetAndSaveLastHistIndex(GroupConfig groupConfig)
        {
            int histIndex = GetTargetHistoricalSummaryLastHistIndex(groupConfig);
            // Dictionary.Add throws when this group is already registered.
            prevHistIndexTable.Add(groupConfig, histIndex);
        }

        private int GetTargetHistoricalSummaryLastHistIndex(GroupConfig groupConfig)
        {
            HistoryAccessor histAccessor = HistoryAccessor.GetInstance(projectConfig);
            bool isLongDisplayPeriod = false;
            // Loads the list accessor for the group's latest summaries with isLongDisplayPeriod
            // false, then takes the last entry's index.
            HistoryListAccessor listAccessor = histAccessor.FindHistoricalLatestSummaryListAccessor(groupConfig, projectConfig.HistoricalPath, isLongDisplayPeriod);

            return GetTargetHistoricalSummaryLastHistIndex(listAccessor);
        }

        /// <summary>
        /// Assumes the list is in histIndex order, so the last entry is taken as the latest; an
        /// empty list gives -1.
        /// </summary>
        private int GetTargetHistoricalSummaryLastHistIndex(HistoryListAccessor listAccessor)
        {
            int histSummaryNumber = listAccessor.GetSummaryList().Count;
            if (histSummaryNumber == 0)
            {
                return -1;
            }
            HistoricalSummary lastSummary = listAccessor.GetSummaryList()[histSummaryNumber - 1] as HistoricalSummary;
            return lastSummary.histIndex;
        }

        public List<HistoricalSummary> GetTargetHistoricalSummary(GroupConfig groupConfig)
        {
            List<HistoricalSummary> result = new List<HistoricalSummary>();

            string tgtDir = Define.GetHistDataDirPath(groupConfig, this.projectConfig.HistoricalPath);
            HistoryListAccessor listAccessor = new HistoryListAccessor();
            // Throws KeyNotFoundException unless GetAndSaveLastHistIndex was called for this group
            // first.
            int prevHistIndex = prevHistIndexTable[groupConfig];
            SummarySearchCondition cnd = new SummarySearchCondition();
            cnd.smryScrh = SummarySearchCondition.SUMMARY_SEARCH_ENUM.FROM_INDEX;
            cnd.histIndex = prevHistIndex;
            listAccessor.LoadSummary(tgtDir, false, null, cnd);

            int latestHistIndex = GetTargetHistoricalSummaryLastHistIndex(listAccessor);
            // When nothing newer exists, an empty list is returned and the stored index is left
            // unchanged.
            if (latestHistIndex <= prevHistIndex)
            {
                return result;
            }

            int count = listAccessor.GetSummaryList().Count;
            for (int i = 0, imax = count; i < imax; i++)
            {
                HistoricalSummary smry = listAccessor.GetSummaryList()[i] as HistoricalSummary;
                // The load starts from the stored index and may include that entry itself, so only
                // strictly greater indexes are returned; for example, with a stored 40 and loaded
                // 40, 41 and 42, only 41 and 42 are returned.
                if (smry.histIndex > prevHistIndex)
                {
                    smry.groupConfig = groupConfig;
                    result.Add(smry);
                }
            }
            // Advances the stored index so the next call returns only summaries after this batch.
            this.prevHistIndexTable[groupConfig] = latestHistIndex;
            return result;
        }
    }
}
