/*
 * Searches an alarm history file of fixed-size records for the index where a time-range query
 * should start. The caller supplies the stream, its reader and the record count. The search relies
 * on records with the same group being in time order by index. Deleted records and records of
 * other groups are skipped by reading their flags straight from the stream.
 */
using System;
using System.Linq;
using System.IO;

namespace Talsaro.App.HistManager
{
    public class AlarmBinarySearch
    {
        /// <summary>
        /// Record i starts at ALARM_HEADER_SIZE + i * ALARM_BODY_SIZE. The OFFSET_ constants are
        /// byte offsets inside one record.
        /// </summary>
        public const int ALARM_HEADER_SIZE = 48;
        public const int ALARM_BODY_SIZE = 160;

        public const int OFFSET_GROUP_ID = 4;
        public const int OFFSET_DELETE_FLAG = 20;
        public const int OFFSET_DETECT_TIME = 32;

        private Stream fileStream;
        private BinaryReader binaryReader;
        private int dataNum;

        public AlarmBinarySearch(Stream stream, BinaryReader binaryReader, int dataNum)
        {
            fileStream = stream;
            this.binaryReader = binaryReader;
            this.dataNum = dataNum;
        }

        /// <summary>
        /// Returns dataNum - 1 when the query covers all time or names no group. Returns -1 when
        /// the group has no live record. Otherwise it returns the index of the group's latest
        /// record at or before searchEndTimeLocal, or -1 if the search finds none.
        /// </summary>
        public int BinarySearchFirstMatchIndex(SearchCondition cond)
        {
            int low = dataNum - 1;
            int candidate = -1;

            if (cond.isAllPeriod || cond.groupId < 0)
            {
                return low;
            }

            // Despite its name, this returns the highest live index of the group, which is the
            // group's newest record.
            low = GetFirstIndexOfTargetGroupId(cond);
            if (low < 0)
            {
                return candidate;
            }

            DateTime detectTimeGMT = new DateTime();

            GetDetectTime(cond, low, ref detectTimeGMT);

            // If the newest record is already in range, it is the starting point and no search is
            // needed.
            if (cond.searchBeginTimeLocal <= detectTimeGMT.ToLocalTime()
                && detectTimeGMT.ToLocalTime() <= cond.searchEndTimeLocal)
            {
                candidate = low;
                return candidate;
            }

            int mid, high;
            DateTime lowDetectTimeGMT = new DateTime();
            DateTime middleDetectTimeGMT = new DateTime();
            // The binary search runs over [0, newest + 1). It looks for two adjacent live records
            // whose times straddle the end time. Example: live times 08, 09 and 11 at indices 0 to
            // 2, with an end time of 10. At mid=1 the pair is 08 and 09, so low becomes 2. At
            // mid=2 the pair is 09 and 11, so the result is index 1.
            high = low + 1;
            low = 0;
            // low:                at the first index on the record
            // high:               one past the first index of the target group
            // first search suitable Record's SaveTime fr from low to high
            while (low < high)
            {
                mid = (low + high) / 2;

                int mid2 = mid;
                bool isRead = false;
                // Steps left from mid until it reaches a live record of the group. The scan gives
                // up once it gets to index 0.
                while (!isRead)
                {
                    isRead = GetDetectTime(cond, mid2, ref middleDetectTimeGMT);
                    if (!isRead)
                    {
                        mid2--;
                    }

                    if (mid2 <= 0)
                    {
                        // iin case of head of group is not found
                        break;
                    }
                }
                // No usable record was found at or below mid, so the search moves to the right
                // half.
                if (!isRead)
                {
                    low = mid + 1;
                    continue;
                }

                int low2 = mid2 - 1;
                isRead = false;
                // Finds the nearest live record before mid2. That record is the lower half of the
                // straddling pair.
                while (!isRead && low2 >= 0)
                {
                    isRead = GetDetectTime(cond, low2, ref lowDetectTimeGMT);
                    if (!isRead)
                    {
                        low2--;
                    }

                    if (low2 < 0)
                    {
                        // iin case of tail of group is not found
                        break;
                    }
                }
                if (!isRead)
                {
                    low = mid + 1;
                    continue;
                }

                if (lowDetectTimeGMT.ToLocalTime() <= cond.searchEndTimeLocal
                    && cond.searchEndTimeLocal < middleDetectTimeGMT.ToLocalTime())
                {
                    candidate = low2;
                    break;
                }

                // The end time is earlier than even the lower record, so the answer must lie
                // further left.
                if (cond.searchEndTimeLocal < lowDetectTimeGMT.ToLocalTime())
                {
                    high = mid;
                }
                else
                {
                    low = mid + 1;
                }
            }

            return candidate;
        }

        private bool GetDetectTime(SearchCondition cond, int index, ref DateTime detectTimeGMT)
        {
            // The group id and the delete flag are read before the time, so rejected records cost
            // only two small reads.
            fileStream.Seek(AlarmBinarySearch.ALARM_HEADER_SIZE + index * AlarmBinarySearch.ALARM_BODY_SIZE + OFFSET_GROUP_ID, SeekOrigin.Begin);
            int readGroupId = binaryReader.ReadInt32();

            fileStream.Seek(AlarmBinarySearch.ALARM_HEADER_SIZE + index * AlarmBinarySearch.ALARM_BODY_SIZE + OFFSET_DELETE_FLAG, SeekOrigin.Begin);
            short readDeleteFlag = binaryReader.ReadInt16();

            if (readDeleteFlag != 0)
            {
                // deleted
                return false;
            }

            if ((cond.groupId >= 0) && (cond.groupId != readGroupId))
            {
                // out of scope ?
                return false;
            }

            fileStream.Seek(AlarmBinarySearch.ALARM_HEADER_SIZE + index * AlarmBinarySearch.ALARM_BODY_SIZE + OFFSET_DETECT_TIME, SeekOrigin.Begin);
            // The time is stored as eight Int16 fields in this order. The day-of-week field is
            // read only to move past it.
            Int16 year = binaryReader.ReadInt16();
            Int16 month = binaryReader.ReadInt16();
            Int16 dayOfWeek = binaryReader.ReadInt16();
            Int16 day = binaryReader.ReadInt16();
            Int16 hour = binaryReader.ReadInt16();
            Int16 minute = binaryReader.ReadInt16();
            Int16 second = binaryReader.ReadInt16();
            Int16 millisecond = binaryReader.ReadInt16();

            // The DateTime has Kind Unspecified, so ToLocalTime in the caller treats it as UTC.
            detectTimeGMT = new DateTime((int)year, (int)month, (int)day, (int)hour, (int)minute, (int)second, (int)millisecond);
            return true;
        }

        private int GetFirstIndexOfTargetGroupId(SearchCondition cond)
        {
            int resultId = -1;
            // saved only if it is considered the oldest to inspect from the back group ID
            for (int index = dataNum - 1; index >= 0; index--)
            {
                fileStream.Seek(AlarmBinarySearch.ALARM_HEADER_SIZE + index * AlarmBinarySearch.ALARM_BODY_SIZE + OFFSET_GROUP_ID, SeekOrigin.Begin);
                int fileGroupId = binaryReader.ReadInt32();

                //  Entry test
                fileStream.Seek(AlarmBinarySearch.ALARM_HEADER_SIZE + index * AlarmBinarySearch.ALARM_BODY_SIZE + OFFSET_DELETE_FLAG, SeekOrigin.Begin);
                short deleteFlag = binaryReader.ReadInt16();

                if ((deleteFlag == 0) && (cond.groupId >= 0)
                    && (cond.groupId == fileGroupId))
                {
                    resultId = index;
                    break;
                }
            }

            return resultId;
        }
    }
}
