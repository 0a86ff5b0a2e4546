/*
 * Reads the history index (.lst) files under a data folder into an in-memory list of
 * HistoricalSummary records, then answers lookups against that list. LoadSummary walks the list
 * files in the order GetHistoryLstFiles returns them. It parses each row of fields split by '='
 * and ',', filters the row by SearchCondition, and picks rows for the SummarySearchCondition mode
 * through CheckAddSummary. When a still-saving row is followed by a newer row, it writes the
 * missing end time back into the list file under a named mutex, clears the list and reloads from
 * scratch. The lookup methods scan summaryListArray linearly, so they see whatever the last
 * LoadSummary left there, and file access goes through virtual protected methods so a subclass can
 * replace the storage.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Threading;

namespace Talsaro.App.HistManager
{
    /// <summary>
    /// List of Historical File
    /// </summary>
    public class HistoryListAccessor
    {
        /// <summary>
        /// Set by LoadSummary when an exception escapes the per-row handling; reset at the start of
        /// every LoadSummary call, including the reload it makes of itself.
        /// </summary>
        public bool IsLoadError { get; private set; }
        /// <summary>
        /// Shared result list, filled by LoadSummary and read by GetSummaryList and the Find and
        /// Neighbor methods, in file order. LoadSummary does not clear it on entry, so a second
        /// call appends to earlier results unless it takes the end-time reload path.
        /// </summary>
        private ArrayList summaryListArray = new ArrayList();
        public HistoryListAccessor()
        {
        }
        public ArrayList GetSummaryList()
        {
            // Returns the live list itself, so changes by the caller or by a later LoadSummary
            // show through.
            return this.summaryListArray;
        }

        /// <summary>
        /// cond may be null, meaning no filtering. smrySchCnd is dereferenced before any row is
        /// read, so a null one ends in the outer catch with IsLoadError set.
        /// </summary>
        public void LoadSummary(string dataPath, bool isIncludeSaving, SearchCondition cond, SummarySearchCondition smrySchCnd)
        {
            this.IsLoadError = false;
            try
            {
                HistoricalSummary saveSmry = null;
                string[] listfiles = this.GetHistoryLstFiles(dataPath);
                int index = -1;
                bool containHistId = false;
                int loopBegin = 0;

                // In the zero mode only the last two list files are scanned, or the only one when
                // there is one. Example: 5 files give loopBegin 3, so files 3 and 4 are read; with
                // no files loopBegin becomes -1 and the loop does not run.
                if (smrySchCnd.smryScrh == 0)
                {
                    loopBegin = listfiles.Length - 1;
                    if (1 < listfiles.Length)
                    {
                        loopBegin--;
                    }
                }
                // Placeholder previous row for HIST and DATE matching; it is added to the results
                // only if its historicalId is above -1.
                HistoricalSummary prevSmry = new HistoricalSummary();
                string saveSmryListPath = string.Empty;

                for (int i = loopBegin; i < listfiles.Length; ++i)
                {
                    string listFile = listfiles[i];
                    int topIndex = 0;
                    // Files whose name yields no number are skipped; topIndex is the global row
                    // index of the file's first data row.
                    if (this.GetListFileTopIndex(listFile, ref topIndex) == false)
                    {
                        continue;
                    }
                    // Starts one below so that the increment for the first counted row yields
                    // topIndex.
                    index = topIndex - 1;
                    // lstファイルの読み込み
                    bool IsEndTimeWrite = false; // lstにEndTimeを書いたかどうか
                    using (StreamReader sr = this.GetStreamReader(listFile))
                    {
                        string line = ""; // 1行ずつ入る変数
                        while ((line = sr.ReadLine()) != null)
                        {
                            if (line[0] == '[')
                            {
                                continue;
                            }
                            // Headers are not counted but comment lines are, so histIndex stays
                            // equal to the row's physical position in the file, which WriteEndTime
                            // needs to compute the byte offset of the row.
                            index++;
                            if (line[0] == '#')
                            {
                                continue;
                            }
                            // NUL characters become spaces so that Trim removes them together with
                            // the padding spaces WriteEndTime writes around each row.
                            if (line.LastIndexOf('\0') >= 0)
                            {
                                line = line.Replace('\0', ' ');
                            }
                            line = line.Trim();
                            if (line.Length == 0 || line[0] == '#' || line.Length > 104)
                            {
                                continue;
                            }
                            // カンマ区切りのデータを配列に代入（カンマはセパレータとして使われているだけで、データの区切りは別の方式を採用。後述。）
                            char[] delimiterChars = { '=', ',' };
                            // Expected fields: 0 the id as histId.subId, 1 lot number, 2 lot type,
                            // 3 begin time, 4 end time or the dashed placeholder, 5 config id.
                            // Example: 0000000042.000003=LOT1,TYPEA,<begin>,<end>,000007 splits
                            // into six fields.
                            string[] arrayHist = line.Split(delimiterChars);


                            // 列数のチェック
                            if (arrayHist.Length != 6)
                            {
                                continue;
                            }

                            // 検索条件の指定がある場合にはひとつひとつチェックしていく
                            if (cond != null)
                            {
                                if (cond.isAllPeriod == false)
                                {
                                    // Begin times are stored as GMT and compared in local time. A
                                    // row starting at or after the search end stops the whole
                                    // load, not just this file. A parse failure here is outside
                                    // the per-row try, so it aborts the load and sets IsLoadError.
                                    DateTime saveBeginTimeLocal = DateTime.Parse(arrayHist[3]).ToLocalTime();

                                    if (saveBeginTimeLocal >= cond.searchEndTimeLocal)
                                    {
                                        // 検索終了時間をオーバーしたので検索を終了
                                        return;
                                    }
                                }

                                // ロット番号
                                if (cond.lotNumber != null)
                                {
                                    // Lot number and lot type match as case-insensitive
                                    // substrings, so a search for "ab" matches "LAB1".
                                    String targetLotIdStr = arrayHist[1].Trim().ToLower();
                                    String findLotIdStr = cond.lotNumber.ToLower();

                                    if (targetLotIdStr.IndexOf(findLotIdStr) == -1)
                                    {
                                        // 指定されたロット番号と違う場合
                                        continue;
                                    }
                                }

                                // ロット種別
                                if (cond.lotType != null)
                                {
                                    String targetLotTypeStr = arrayHist[2].Trim().ToLower();
                                    String findLotTypeStr = cond.lotType.ToLower();
                                    if (targetLotTypeStr.IndexOf(findLotTypeStr) == -1)
                                    {
                                        // 指定された品種と違う場合
                                        continue;
                                    }
                                }

                                // 工程ID
                                if (cond.configId != -1)
                                {
                                    // configId -1 means any. A non-numeric field here aborts the
                                    // whole load through the outer catch, like the begin-time
                                    // parse above.
                                    int conf_file_id = Convert.ToInt32(arrayHist[5]);
                                    if (conf_file_id != cond.configId)
                                    {
                                        // 指定されたconfigIDと違う場合
                                        continue;
                                    }
                                }
                            }

                            // 半角<->全角の字形の違いを吸収
                            byte[] tmpb1 = Talsaro.App.Common.AsciiCharsUtil.StringToByte(arrayHist[1], "shift_jis");
                            // Fields 1 and 2 are converted only after filtering, so the filters
                            // compare the raw text while the stored summary holds the converted
                            // text.
                            int skip1 = 0;
                            arrayHist[1] = Talsaro.App.Common.AsciiCharsUtil.ReplaceAsciiChars(tmpb1, "shift_jis", ref skip1,
                                tmpb1.Length, true);
                            byte[] tmpb2 = Talsaro.App.Common.AsciiCharsUtil.StringToByte(arrayHist[2], "shift_jis");
                            int skip2 = 0;
                            arrayHist[2] = Talsaro.App.Common.AsciiCharsUtil.ReplaceAsciiChars(tmpb2, "shift_jis", ref skip2,
                                tmpb2.Length, true);

                            // HistoryIdから履歴IDと履歴サブIDを取ってくる
                            string[] histIdSplit = arrayHist[0].Split('.');
                            if (histIdSplit.Length != 2)
                            {
                                // HistoryID."000000"　となっていないと履歴ではないので飛ばす
                                continue;
                            }

                            // ひとつ分のサマリ情報を作る
                            HistoricalSummary smry = new HistoricalSummary();
                            // Parse failures inside this block are logged with the raw row and
                            // skip only that row.
                            try
                            {

                                smry.histIndex = index;
                                smry.historicalId = Convert.ToInt32(histIdSplit[0]); // HistoricalID
                                smry.historicalSubId = Convert.ToInt32(histIdSplit[1]); // HistoricalSubID
                                smry.primaryLotNumber = arrayHist[1]; // LotID
                                smry.primaryLotType = arrayHist[2]; // ProductId
                                smry.saveBeginTimeGMT = DateTime.Parse(arrayHist[3]);

                                // A still-saving row was seen earlier, so this newer row closes
                                // it: its begin time becomes the pending row's end time and
                                // reading stops. The new row is not added here, because the reload
                                // after the loop reads it again.
                                if (saveSmry != null)
                                {
                                    saveSmry.saveEndTimeGMT = smry.saveBeginTimeGMT;
                                    IsEndTimeWrite = true;
                                    break;
                                }
                                else
                                {
                                    // The dashed placeholder marks a history still being saved.
                                    // The newest one (last file, last line) is dropped unless
                                    // isIncludeSaving is true. Otherwise it gets the current UTC
                                    // time as a provisional end and becomes the pending row, and
                                    // it is still added to the results below.
                                    if (arrayHist[4] == "----/--/-- --:--:--.---")
                                    {
                                        // 保存中の履歴をはじくかどうかの判定
                                        if (i == listfiles.Length - 1 && sr.EndOfStream == true && isIncludeSaving == false)
                                        {
                                            continue;
                                        }
                                        smry.saveEndTimeGMT = DateTime.Now.ToUniversalTime();
                                        saveSmry = smry;
                                        saveSmryListPath = listFile;
                                    }
                                    else
                                    {
                                        smry.saveEndTimeGMT = DateTime.Parse(arrayHist[4]);
                                    }

                                    if (cond != null)
                                    {
                                        if (cond.isAllPeriod == false)
                                        {
                                            // Rows that ended before the search start are dropped;
                                            // unlike the search-end check, this skips only the
                                            // row.
                                            if (smry.saveEndTimeGMT.ToLocalTime() < cond.searchBeginTimeLocal)
                                            {
                                                // 開始時間より以前は飛ばす
                                                continue;
                                            }
                                        }
                                    }

                                    smry.confFileId = Convert.ToInt32(arrayHist[5]);
                                }
                            }
                            catch (Exception e)
                            {
                                Talsaro.Utility.Log.LogWriter.Warn("HisoryListAccessor::LoadSummary() ex={0} str={1}",
                                                    e.Message, line);
                                continue;
                            }

                            // Example: historicalId 42 and subId 3 give a path ending in
                            // HistoryId0000000042.000003.bin, inside year, month and day folders
                            // taken from the begin time.
                            string binPath = this.GetHistBinFilePath(dataPath, smry);
                            smry.saveFilePath = binPath; // バイナリへのフルパスを入れる

                            // HIST and DATE modes collect a window around the matching row: the
                            // row before it, the match, and the row after it, then return. Only
                            // rows that passed the filters count as neighbours, and the count
                            // limit below does not apply in these modes.
                            if (smrySchCnd.smryScrh == SummarySearchCondition.SUMMARY_SEARCH_ENUM.HIST ||
                                smrySchCnd.smryScrh == SummarySearchCondition.SUMMARY_SEARCH_ENUM.DATE)
                            {
                                // 指定の履歴の前後検索用
                                // 指定の読み込み開始時間の履歴の前後と過去1件をタゲットする
                                if (containHistId == true)
                                {
                                    // IDは含んでいるので次の1件を追加して終了
                                    summaryListArray.Add(smry);
                                    return;
                                }
                                else
                                {
                                    if (this.CheckAddSummary(smrySchCnd,smry, prevSmry) == true)
                                    {
                                        if (-1 < prevSmry.historicalId)
                                        {
                                            summaryListArray.Add(prevSmry);
                                        }
                                        summaryListArray.Add(smry);

                                        containHistId = true;
                                    }

                                    prevSmry = smry; // 前のサマリに今のを入れておく
                                }
                            }
                            else
                            {
                                // FROM_INDEX keeps only rows whose global row index is above
                                // smrySchCnd.histIndex; any other mode keeps every row that passed
                                // the filters.
                                if (smrySchCnd.smryScrh == SummarySearchCondition.SUMMARY_SEARCH_ENUM.FROM_INDEX)
                                {
                                    // 指定のインデックスから読み込み
                                    if (this.CheckAddSummary(smrySchCnd, smry, prevSmry) == true)
                                    {
                                        summaryListArray.Add(smry);
                                    }
                                }
                                else
                                {
                                    summaryListArray.Add(smry);
                                }

                                // 取得できるサマリの数に制限を掛けなければあとで変なところで巨大なメモリ消費して落ちる
                                if (summaryListArray.Count > Common.Define.SEARCH_HIST_SUMMARY_COUNT_LIMIT)
                                {
                                    // The check runs after adding, so the list stops at the limit
                                    // plus one entry.
                                    return;
                                }
                            }
                        }
                    }

                    // Writes the end time into the pending row's own list file, which may be an
                    // earlier file than the one just read. It then rereads everything so the list
                    // shows the closed row with its real end time and the row that closed it. The
                    // break stops the outer loop because the recursive call has already read all
                    // files.
                    if (IsEndTimeWrite == true)
                    {
                        // endtimeを書き込む
                        this.WriteEndTime(saveSmryListPath, saveSmry);

                        // もう一回読み込んでつじつまを合わせる
                        summaryListArray.Clear();
                        this.LoadSummary(dataPath, isIncludeSaving, cond, smrySchCnd);
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception not handled per row (opening a file, a filter parse, WriteEndTime)
                // ends the load here, and the list keeps whatever was added so far.
                Talsaro.Utility.Log.LogWriter.Warn("HistoryListAccessor::LoadSummary() exception = " + e.Message);
                this.IsLoadError = true;
            }
        }

        /// <summary>
        /// Derives the global index of a list file's first row from the number in its name. The
        /// legacy name and names whose length differs from HISTORY_LST_FILENAME_FORMAT are
        /// rejected, and the digits are read right after the fixed prefix. Example: file number 2
        /// gives topIndex = 2 × HISTORY_LST_ROW_MAX. topIndex is left unchanged when false is
        /// returned.
        /// </summary>
        public bool GetListFileTopIndex(string listFile, ref int topIndex)
        {
            string listFileName = GetFileName(listFile);
            if (listFileName.Equals(Common.Define.HISTORY_LST_FILENAME_LEGACY))
            {
                return false;
            }
            if (listFileName.Length != Common.Define.HISTORY_LST_FILENAME_FORMAT.Length)
            {
                return false;
            }
            string numStr = listFileName.Substring(Common.Define.HISTORY_LST_FILENAME_TOP.Length, 
                Common.Define.HISTORY_LST_FILENAME_NUM.Length);
            int num = 0;
            if (int.TryParse(numStr, out num) == false)
            {
                return false;
            }
            topIndex = num * Common.Define.HISTORY_LST_ROW_MAX;
            return true;
        }

        /// <summary>
        /// サーマリーが条件に合致していれば、Trueを返す。
        /// </summary>
        public bool CheckAddSummary(SummarySearchCondition smrySchCnd, HistoricalSummary summary, HistoricalSummary prevSummary)
        {
            // HIST matches the exact id pair, and FROM_INDEX needs a row index strictly above the
            // given one. DATE accepts a row covering findDateTime, inclusive at both ends, or a
            // row with the same historicalId as the previous row when the time falls in the gap
            // between them, so a gap time picks the later row. Other modes return false.
            if (smrySchCnd.smryScrh == SummarySearchCondition.SUMMARY_SEARCH_ENUM.HIST)
            {
                if (smrySchCnd.histId == summary.historicalId &&
                    smrySchCnd.subId == summary.historicalSubId)
                {
                    return true;
                }
            }
            else if (smrySchCnd.smryScrh == SummarySearchCondition.SUMMARY_SEARCH_ENUM.FROM_INDEX)
            {
                if( summary.histIndex > smrySchCnd.histIndex )
                {
                    return true;
                }
            }
            else if (smrySchCnd.smryScrh == SummarySearchCondition.SUMMARY_SEARCH_ENUM.DATE)
            {
                if (summary.saveBeginTimeGMT <= smrySchCnd.findDateTime &&
                    smrySchCnd.findDateTime <= summary.saveEndTimeGMT)
                {
                    return true;
                }
                else if (prevSummary.historicalId == summary.historicalId &&
                    prevSummary.saveEndTimeGMT <= smrySchCnd.findDateTime &&
                    smrySchCnd.findDateTime <= summary.saveBeginTimeGMT)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Finds currentSummary by its id pair and returns its neighbour in list order. The next of
        /// the last entry is that entry itself (firstSum), the previous of the first entry is null,
        /// and an id pair not in the list gives null.
        /// </summary>
        public HistoricalSummary GetNeighborSummary(HistoricalSummary currentSummary, bool isNext)
        {
            int histId = currentSummary.historicalId;
            int subId = currentSummary.historicalSubId;

            HistoricalSummary sum = null;
            HistoricalSummary firstSum = null;

            for (int i = 0; i < summaryListArray.Count; i++)
            {
                sum = (HistoricalSummary)summaryListArray[i];

                if (isNext == true)
                {

                    if (sum.historicalId == histId && sum.historicalSubId == subId)
                    {
                        firstSum = sum;
                        if (i + 1 >= summaryListArray.Count)
                        {
                            break;
                        }
                        return (HistoricalSummary)summaryListArray[i + 1];
                    }
                }
                else
                {
                    if (sum.historicalId == histId && sum.historicalSubId == subId)
                    {
                        if (i - 1 < 0)
                        {
                            break;
                        }
                        return (HistoricalSummary)summaryListArray[i - 1];
                    }
                }
            }

            return firstSum;
        }

        /// <summary>
        /// 指定の時刻と一致する履歴サマリーを返す
        /// </summary>
        /// <param name="findDateTimeGMT"></param>
        /// <returns></returns>
        public HistoricalSummary FindSummary(DateTime findDateTimeGMT)
        {
            HistoricalSummary smry = null;
            // Returns the first entry covering the time, inclusive. A time in the gap between two
            // consecutive entries with the same historicalId returns the earlier entry, unlike the
            // DATE mode of CheckAddSummary, which picks the later one.
            for (int i = 0; i < summaryListArray.Count; i++)
            {
                smry = (HistoricalSummary)summaryListArray[i];

                if (smry.saveBeginTimeGMT <= findDateTimeGMT && findDateTimeGMT <= smry.saveEndTimeGMT)
                {
                    return smry;
                }
                else if (i + 1 < summaryListArray.Count)
                {
                    HistoricalSummary nextSmry = (HistoricalSummary)summaryListArray[i + 1];
                    if (smry.historicalId == nextSmry.historicalId &&
                        smry.saveEndTimeGMT <= findDateTimeGMT && findDateTimeGMT <= nextSmry.saveBeginTimeGMT)
                    {
                        return smry;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 指定の履歴IDと履歴サブIDと一致する履歴サマリーを返す
        /// </summary>
        /// <param name="histId"></param>
        /// <param name="subId"></param>
        /// <returns></returns>
        public HistoricalSummary FindSummary(int histId, int subId)
        {
            HistoricalSummary smry = null;
            // The first entry with the id pair wins; null if there is none.
            for (int i = 0; i < summaryListArray.Count; i++)
            {
                smry = (HistoricalSummary)summaryListArray[i];
                if (smry.historicalId == histId && smry.historicalSubId == subId)
                {
                    return smry;
                }
            }
            return null;
        }

        /// <summary>
        /// 指定の時刻の前の履歴情報
        /// </summary>
        /// <param name="findDateTime"></param>
        /// <returns></returns>
        public HistoricalSummary FindPrevSummary(DateTime findDateTime)
        {
            HistoricalSummary smry = null;
            // Returns the entry covering the time, otherwise the last entry that ended before it,
            // given entries in time order. Example: with A (1–2) and B (4–5), time 3 returns A
            // because B begins after 3, and time 6 skips A because B also began before 6, then
            // returns B. Null when no entry covers the time or ended before it.
            for (int i = 0; i < summaryListArray.Count; i++)
            {
                smry = (HistoricalSummary)summaryListArray[i];
                if (smry.saveBeginTimeGMT <= findDateTime && findDateTime <= smry.saveEndTimeGMT)
                {
                    return smry;
                }
                if (smry.saveEndTimeGMT < findDateTime)
                {
                    if (i + 1 < summaryListArray.Count)
                    {
                        HistoricalSummary nextSmry = (HistoricalSummary)summaryListArray[i + 1];
                        if (nextSmry.saveBeginTimeGMT < findDateTime)
                        {
                            continue;
                        }
                    }
                    return smry;
                }
            }
            return null;
        }

        /// <summary>
        /// 指定の時刻の後の履歴情報
        /// </summary>
        /// <param name="findDateTime"></param>
        /// <returns></returns>
        public HistoricalSummary FindNextSummary(DateTime findDateTime)
        {
            HistoricalSummary smry = null;
            // Returns the first entry covering the time, otherwise the first entry beginning after
            // it, or null. Example: with A (1–2) and B (4–5), time 3 returns B.
            for (int i = 0; i < summaryListArray.Count; i++)
            {
                smry = (HistoricalSummary)summaryListArray[i];
                if (smry.saveBeginTimeGMT <= findDateTime && findDateTime <= smry.saveEndTimeGMT)
                {
                    return smry;
                }
                if (smry.saveBeginTimeGMT > findDateTime)
                {
                    return smry;
                }
            }
            return null;
        }

        virtual protected void WriteEndTime(string listFile, HistoricalSummary summary)
        {
            // Rebuilds the whole row in the fixed layout with the now-known end time and
            // overwrites it in place; the leading and trailing spaces belong to the row width and
            // are removed by Trim when read.
            string strLine = string.Format(" {0:D10}.{1:000000}={2:D12},{3:D12},{4},{5},{6:000000}   ",
                                    summary.historicalId,
                                    summary.historicalSubId,
                                    summary.primaryLotNumber,
                                    summary.primaryLotType,
                                    Common.DateUtil.MakeTimeString(summary.saveBeginTimeGMT),
                                    Common.DateUtil.MakeTimeString(summary.saveEndTimeGMT),
                                    summary.confFileId);

            // Byte offset of the row: the header line plus its 2-byte line break, then histIndex
            // modulo 10000 rows of equal width. Example: a 102-character row gives lineByte 104,
            // and histIndex 10005 gives 16 + 104 × 5 = 536. Characters are counted as bytes, so
            // the offset holds only while every row has this width in single-byte characters.
            int headByte = "[HISTORY_INFO]".Length + 2;
            int lineByte = strLine.Length + 2; // 末尾に改行があるので
            int offset = headByte + lineByte * (summary.histIndex % 10000);

            // A named mutex is system-wide, so other processes using the same group name are
            // serialised with this write; FileShare.Read still lets readers open the file
            // meanwhile.
            string mutexName = HistFileAccessor.GetGroupMutexName(summary);
            int cuttingBegin = summary.saveFilePath.LastIndexOf(@"\"); // 年月日以前の文字列を切り出すための index
            using (Mutex multiMutex = new Mutex(false, mutexName))
            {
                multiMutex.WaitOne();
                try
                {
                    using (FileStream fs = new FileStream(listFile, FileMode.Open, FileAccess.ReadWrite, FileShare.Read))
                    {
                        fs.Seek(offset, SeekOrigin.Begin);
                        fs.Write(Encoding.Default.GetBytes(strLine), 0, Encoding.Default.GetByteCount(strLine));
                    }
                }
                finally
                {
                    // Released in finally so a failed open or write does not leave the mutex held.
                    multiMutex.ReleaseMutex();
                }
            }
        }
        virtual protected string GetHistBinFilePath(string dataPath, HistoricalSummary summary)
        {
            DateTime dt = summary.saveBeginTimeGMT; // 保存開始時間
            // Folders are Y plus a 4-digit year, M plus a 2-digit month and D plus a 2-digit day,
            // taken from the GMT begin time, so they follow the GMT date.
            string path = Path.Combine(string.Format("Y{0:D4}", dt.Year), string.Format("M{0:D2}", dt.Month), string.Format("D{0:D2}", dt.Day));
            string binFile = string.Format("HistoryId{0:0000000000}.{1:000000}.bin", summary.historicalId, summary.historicalSubId);
            string historyPath = Path.Combine(dataPath, path, binFile);
            return historyPath; //バイナリファイルのフルパス
        }

        virtual protected string GetFileName(string path)
        {
            return System.IO.Path.GetFileName(path);
        }
        virtual protected string[] GetHistoryLstFiles(string path)
        {
            // HISTORY_LST_FILENAME_FORMAT is the search pattern here; GetListFileTopIndex then
            // filters the matches by name.
            return System.IO.Directory.GetFiles(path, Common.Define.HISTORY_LST_FILENAME_FORMAT);
        }
        virtual protected StreamReader GetStreamReader(string path)
        {
            // Opened with FileShare.ReadWrite so reading works while another process has the file
            // open for writing; rows are decoded as Shift_JIS.
            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            return new StreamReader(fs, Encoding.GetEncoding("shift_jis"));
        }
    }
}
