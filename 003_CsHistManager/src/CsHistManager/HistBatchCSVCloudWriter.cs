/*
 * Writes batch CSV output in the same way as HistBatchCSVWriter. The only difference is that
 * displayed times are shifted by a fixed UTC offset given at construction, instead of being
 * converted by the base class.
 */
using Talsaro.App.Common;
using Talsaro.App.DataManagerTypes;
using Talsaro.App.DataManagerUtility;
using Talsaro.App.HistManager;
using Talsaro.Utility.Log;
using System;

namespace Talsaro.App.HistManager
{
    public class HistBatchCSVCloudWriter : HistBatchCSVWriter
    {
        private TimeSpan utcOffset = TimeSpan.Zero;

        /// <summary>
        /// Construct the batch configuration.
        /// </summary>
        /// 
        public HistBatchCSVCloudWriter(GroupConfig gc, SearchCondition searchCond, TimeSpan utcOffset)
            : base(gc, searchCond)
        {
            // The offset is fixed for the writer's lifetime.
            this.utcOffset = utcOffset;
        }

        /// <summary>
        /// show time shifted by the UTC offset
        /// </summary>
        protected override DateTime GetLocalTime(DateTime dt)
        {
            // Example: with an offset of +09:00, a time of 00:00 is shown as 09:00. The Kind of dt
            // is ignored.
            return dt.Add(utcOffset);
        }
    }
}
