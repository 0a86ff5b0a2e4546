/*
 * Turns plots of collected signal values into fixed-length binary records and reads such files
 * back. Each record is a 15-byte header (version, type, sequence number, local time to the
 * millisecond) followed by the signal values. It is stored in a file under a ten-digit id folder.
 * WriteRecord builds Pbbin records from one group's signals, chosen by
 * CreatePbSignals(GroupConfig) and SetSkipSignalIdList. WriteRecordForMulti builds Ibin records
 * from several groups, merged and deduplicated by CreatePbSignals(List). Both share RecordNum,
 * SkipRecoredNum, the time bookkeeping CreateEnd summarises, and an append stream opened at the
 * first written record, which stays open until CloseWriteStream. The readers find records by the
 * same header layout that GetPBbinHeader writes and GetDateTimeFromHeader decodes.
 */
using Talsaro.App.Common;
using static Talsaro.App.Common.Define;
using Talsaro.Utility.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.ComponentModel.Design;
using CsHistManager.Properties;

namespace CsHistManager
{
    public class HistPBbinFile
    {
        /// <summary>
        /// Zero-pads a file id to ten digits for its folder name, so id 42 gives the folder
        /// "0000000042".
        /// </summary>
        public const string PBbinFileDirectoryFormat = "{0:0000000000}";
        /// <summary>
        /// Record file name that SetPBbinFilePath places in the id folder and SearchPBbinFile looks
        /// for.
        /// </summary>
        public const string PBbinFileName = "0000.PB.bin";
        /// <summary>
        /// Record file name that SetIbinFilePath places beside a given file and SearchPBIbinFile
        /// looks for.
        /// </summary>
        public const string IbinFileName = "1000.PB.bin";
        public const string PBbinExtention = ".PB.bin";

        public const int PBBIN_FILEID_MAX = 999999999;
        /// <summary>
        /// CheckReadError accepts up to and including this count: 10000 records pass, 10001 give
        /// OVER_RECORD.
        /// </summary>
        public const int PBBIN_RECORD_MAX = 10000;                      //レコード数
        /// <summary>
        /// Serves twice: CollectDateList keeps at most this many plot times for the cycle average,
        /// and CheckReadError reports INSUFFICIENT_RECORD below it.
        /// </summary>
        public const int PBBIN_COLLECT_CYCLE_RECORD_NUM = 20;           //収集周期算出のためのレコード数
        /// <summary>
        /// CreatePbSignals(List) returns false when one more unique signal would go past this
        /// count.
        /// </summary>
        public const int PBBIN_DEVICE_POINT_MAX = 32768;                //pbbinにPLC形式のデバイスで登録可能な最大点数
        /// <summary>
        /// Fixed byte width of a STRING value inside a record; longer encodings are cut and shorter
        /// ones zero padded.
        /// </summary>
        public const int STRING_MAX_BYTE = 12;

        /// <summary>
        /// The numeric value is what the write methods put into header byte 1 through FileType.
        /// </summary>
        public enum PBDataFileType
        {
            Pbbin = 0,
            Ibin = 1,
        }

        /// <summary>
        /// Of these codes, CheckReadError returns only NO_ERROR, NO_RECORD, OVER_RECORD and
        /// INSUFFICIENT_RECORD.
        /// </summary>
        public enum PBDataFileReadErrorCode
        {
            NO_ERROR = 0,                           //正常終了
            FAILED_HEAD_ROW = 1,                    //ファイル.操作通知ログ.HEADの行が不正
            START_TIME,                             // 開始日時の書式不正
            END_TIME,                               // 終了日時の書式不正
            INTERVAL_NONZERO,                       // 時間間隔が0以上
            INTERVAL_FAILED,                        // 時間間隔の書式不正
            FAILED_SIGNAL_NUM,                      // 信号数の行が不正
            FAILED_ADDRESS,                         // アドレスの書式が不正
            COL_DATETIME,                           // 日時が不正
            COL_MILLISEC,                           // ミリ秒:100～999以外
            COL_ERRORCODE,                          // 通信異常 ERROER_COMMUNICATION以外
            COL_FORMAT,                             // 書式が不正（CSVで信号数と一致しない等）
            COL_INSUFFICIENT,                       // 定められた最低列数より少ない
            NO_RECORD,                              // レコード数が0以下
            OVER_RECORD,                            // レコード数が1万件以上
            INSUFFICIENT_RECORD,                    // 規定となる20件以上のレコード数なし
            FAILED_ROAD,                            // ファイルの読み込み失敗
        }

        public HistPBbinFile()
        {
        }
        /// <summary>
        /// Carries over the id, path and group configuration needed to locate and replay the file,
        /// but not PBSignals, counters or times, so the copy starts with RecordNum 0 and an empty
        /// CollectDateList; the GroupConfigs list itself is shared with this instance.
        /// </summary>
        public HistPBbinFile CopyPlayback()
        {
            HistPBbinFile pbbinFile = new HistPBbinFile();
            pbbinFile.PBbinFileId = PBbinFileId;
            pbbinFile.PBbinFilePath = PBbinFilePath;
            pbbinFile.GroupConfig = GroupConfig;
            pbbinFile.GroupConfigs = GroupConfigs;
            return pbbinFile;
        }
        /// <summary>
        /// Carries over id, signals, index map and group configuration but not PBbinFilePath, so a
        /// path setter must run on the copy before it writes; the PBSignalsIndexs list is shared
        /// with this instance.
        /// </summary>
        public HistPBbinFile CopyIbinFile()
        {
            HistPBbinFile pbbinFile = new HistPBbinFile();
            pbbinFile.PBbinFileId = PBbinFileId;
            pbbinFile.PBSignals = this.PBSignals;
            pbbinFile.PBSignalsIndexs = PBSignalsIndexs;
            pbbinFile.GroupConfig = GroupConfig;
            pbbinFile.GroupConfigs = GroupConfigs;
            return pbbinFile;
        }
        /// <summary>
        /// Because OpenWriteStream appends, a leftover file would be extended; if the record file
        /// exists its whole id folder is deleted recursively and then created again, while a folder
        /// without the file keeps its other contents.
        /// </summary>
        public void ReCreateIdFolder()
        {
            string folderPath = Path.GetDirectoryName(PBbinFilePath);
            if (File.Exists(PBbinFilePath))
            {
                Directory.Delete(folderPath, true);
            }
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
        }
        /// <summary>
        /// For root R and id 7 the path becomes R\0000000007\0000.PB.bin.
        /// </summary>
        public void SetPBbinFilePath(string rootPath, int id)
        {
            string fileIdFolder = GetPBbinFileIdFolderPath(rootPath, id);
            PBbinFileId = id;
            PBbinFilePath = Path.Combine(fileIdFolder, PBbinFileName);
        }
        /// <summary>
        /// path is a file path and only its directory is kept, so the Ibin file sits next to that
        /// file, for example next to an existing 0000.PB.bin; id is stored but not used to build
        /// the path.
        /// </summary>
        public void SetIbinFilePath(string path, int id)
        {
            PBbinFileId = id;
            string fileIdFolder = Path.GetDirectoryName(path);
            PBbinFilePath = Path.Combine(fileIdFolder, IbinFileName);
        }
        public static string GetPBbinFileIdFolderPath(string rootPath, int id)
        {
            return Path.Combine(rootPath, string.Format(PBbinFileDirectoryFormat, id));
        }
        /// <summary>
        /// Single-group form: each accepted signal's Id is its index in gc.Signals, so rejected
        /// signals leave gaps in the Ids, which SetSkipSignalIdList depends on; EnumDataType is not
        /// set here, and the result is true in every case.
        /// </summary>
        public bool CreatePbSignals (GroupConfig gc)
        {
            PBSignals pbSignals = new PBSignals();
            for (int i = 0; i < gc.Signals.Count; i++) 
            {
                PBSignal pbSignal = GetPBSignal((SignalConfig)gc.Signals[i]);
                if (pbSignal != null)
                {
                    pbSignal.Id = i;
                    pbSignals.Signal.Add(pbSignal);
                }
            }
            GroupConfig = gc;
            PBSignals = pbSignals;
            return true;
        }
        /// <summary>
        /// Multi-group form used before WriteRecordForMulti: signals from all groups are gathered
        /// in group order, duplicates dropped, and a parallel index list built so each stored
        /// signal can find its value in the plot of its own group.
        /// </summary>
        public bool CreatePbSignals(List<GroupConfig> groupConfigs)
        {
            PBSignals pbSignals = new PBSignals();
            List<(int, int)> indexs = new List<(int, int)>();
            for (int i = 0; i < groupConfigs.Count; i++)
            {
                GroupConfig gconf = groupConfigs[i];
                for (int j = 0; j < gconf.Signals.Count; j++)
                {
                    PBSignal pbSignal = GetPBSignal((SignalConfig)gconf.Signals[j]);
                    if (pbSignal != null)
                    {
                        // Duplicates match on Device, Addr and DataType text; the first occurrence
                        // is kept and later ones are never written.
                        bool skip = pbSignals.Signal.Where(x => x.Device.Equals(pbSignal.Device)
                                                            && x.Addr.Equals(pbSignal.Addr)
                                                            && x.DataType == pbSignal.DataType).Any();
                        if (!skip)
                        {
                            // 表2.2.2の番号を充たさないケース
                            if (pbSignals.Signal.Count == PBBIN_DEVICE_POINT_MAX)
                            {
                                // The check runs before the add, so at most 32768 signals are
                                // kept; on overflow the method returns before assigning, leaving
                                // GroupConfigs, PBSignals and PBSignalsIndexs as they were.
                                return false;
                            }
                            // Id is the index within its own group, so Ids can repeat across
                            // groups; the (group, signal) pair added to indexs is what locates the
                            // value.
                            pbSignal.Id = j;
                            // DataType was made with the enum's ToString in GetPBSignal, so
                            // parsing it back gives the same member, which WriteRecordForMulti
                            // then reads.
                            pbSignal.EnumDataType = (DATA_TYPE)Enum.Parse(typeof(DATA_TYPE), pbSignal.DataType);
                            pbSignals.Signal.Add(pbSignal);
                            // Added at the same step as the signal, so indexs[k] always belongs to
                            // pbSignals.Signal[k]; e.g. (1, 3) points at signal 3 of group 1.
                            indexs.Add((i, j));
                        }
                    }
                }
            }
            GroupConfigs = groupConfigs;
            PBSignals = pbSignals;
            PBSignalsIndexs = indexs;
            return true;
        }
        public void SetPBSignals(PBSignals pBSignals)
        {
            PBSignals = pBSignals;
        }
        public void SetRecordNum (int recordNum)
        {
            RecordNum = recordNum;
        }
        public void SetGroupConfig (Talsaro.App.HistManager.HistoricalSummary summary)
        {
            GroupConfig = Talsaro.App.HistManager.LongTermHistUtil.GetGroupConfig(summary, true);
        }
        /// <summary>
        /// Derives the record count from the file length; returns false with recordNum 0 when the
        /// file is missing or TotalDataByteNum is not positive, and PBSignals must already be set.
        /// </summary>
        public bool GetRecordNumFromFileSize(ref int recordNum)
        {
            recordNum = 0;
            if (File.Exists(PBbinFilePath))
            {
                FileInfo fileInfo = new FileInfo(PBbinFilePath);
                long fileSize = fileInfo.Length;
                if (0 < PBSignals.TotalDataByteNum)
                {
                    // Integer division drops a trailing partial record: with 10 data bytes a
                    // record is 25 bytes, so a 260-byte file gives 10.
                    recordNum = (int)(fileSize / (HeaderLength + PBSignals.TotalDataByteNum));
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Fills CollectTerm and CollectCycle from what the write methods recorded, so it runs
        /// after the last write; the two plot arguments are not read.
        /// </summary>
        public void CreateEnd(GraphPlotInfo topPlotInfo, GraphPlotInfo endPlotInfo)
        {
            // 収集期間
            TimeSpan term = EndTime - BeginTime;
            // Rebuilding from days down to seconds drops the milliseconds, so 1 min 2.750 s
            // becomes 1 min 2 s.
            term = new TimeSpan(term.Days, term.Hours, term.Minutes, term.Seconds);
            CollectTerm = term;

            // 収集周期
            TimeSpan sumTime = new TimeSpan(0);
            int count = 0;
            // Averages gaps between consecutive stored times, at most 19 gaps since at most 20
            // times are kept; times at 0 s, 1 s and 3 s give gaps of 1 s and 2 s and a cycle of
            // 1.5 s.
            for (int i = 0; i < CollectDateList.Count - 1; i++)
            {
                TimeSpan ts = CollectDateList[i + 1] - CollectDateList[i];
                sumTime += ts;
                count++;
            }
            // Fewer than two stored times give no gap, so the cycle is zero and no division by
            // zero occurs.
            if(count == 0)
            {
                CollectCycle = new TimeSpan(0);
            }
            else
            {
                CollectCycle = new TimeSpan(sumTime.Ticks / count);
            }
        }
        /// <summary>
        /// Encodes one plot from GroupConfig as a record and appends it. True covers both a written
        /// record and a skipped plot; false means an exception was caught and logged.
        /// </summary>
        public bool WriteRecord(GraphPlotInfo plot)
        {
            DISP_FORM_OF_SIGNAL_VALUE dispForm = DISP_FORM_OF_SIGNAL_VALUE.DEC;
            FileType = (int)PBDataFileType.Pbbin;
            try
            {
                uint seqNo = plot.SeqNo;
                DateTime localTime = Talsaro.App.Common.DateUtil.ConvertToLocalDateTime(plot.DateTimeGMT);
                int milliSec = plot.DateTimeGMT.Millisecond;
                int errorCode = plot.ErrorCode;

                // 最初のレコードの場合、収集開始時間・形式つないだ場合の表示を記憶
                if (RecordNum == 0)
                {
                    // RecordNum counts only written records, so while leading plots are skipped,
                    // BeginTime and the lot strings are replaced again by each following plot
                    // until one is written.
                    BeginTime = localTime;
                    LotNo = GraphPlotInfo.GetDispLotNoString(plot, true);
                    LotType = GraphPlotInfo.GetDispLotTypeString(plot, true);
                }
                // 最終の収集時間を更新
                EndTime = localTime;
                // 収集周期算出用
                if (CollectDateList.Count < PBBIN_COLLECT_CYCLE_RECORD_NUM)
                {
                    // Stores the first 20 plot times seen, skipped plots included; CreateEnd
                    // averages them.
                    CollectDateList.Add(localTime);
                }

                // エラーコード。00000000と通常値以外は記録しない
                if (errorCode != 0)
                {
                    // A plot with a nonzero error code still moved EndTime and CollectDateList
                    // above but adds no bytes; returning true lets the caller keep going.
                    SkipRecoredNum++;
                    return true;
                }

                int startPos = 0;
                // The buffer is sized from PBSignals.TotalDataByteNum; if the copied values do not
                // fit, BlockCopy throws and the catch returns false.
                byte[] recordArray = new byte[HeaderLength + PBSignals.TotalDataByteNum];
                // The header fills bytes 0 to 14 and returns 15, the offset where signal data
                // starts.
                startPos = GetPBbinHeader(recordArray, seqNo, localTime, milliSec);
                bool result = true;
                for (int i = 0; i < GroupConfig.Signals.Count; i++)
                {
                    // Indices from SetSkipSignalIdList are the signals GetPBSignal rejected;
                    // leaving them out keeps the data aligned with PBSignals, while an unfilled
                    // list converts every group signal.
                    if(!skipSignalId.Contains(i))
                    {
                        // Values are taken in decimal display form, the form the parsers in
                        // GetByteArraySignalValue read, including the digit strings BCD conversion
                        // repacks.
                        string value = GraphPlotInfo.GetDispSignalValueString(plot, i, dispForm, true, "");
                        SignalConfig signalConfig = (SignalConfig)GroupConfig.Signals[i];
                        byte[] byteValues = null;
                        // The first value that fails to convert stops the loop, so a record is
                        // written with all its values or not at all.
                        result = GetByteArraySignalValue(value, signalConfig.DataType, out byteValues);
                        if (result == false)
                        {
                            break;
                        }
                        Buffer.BlockCopy(byteValues, 0, recordArray, startPos, byteValues.Length);
                        startPos += byteValues.Length;
                    }
                }
                if(!result)
                {
                    // A plot with an unconvertible value counts as skipped but still returns true,
                    // so one bad sample does not end the collection.
                    SkipRecoredNum++;
                    recordArray = null;
                    return true;
                }
                if (RecordNum == 0)
                {
                    // The stream opens only at the first written record and stays open across
                    // calls until CloseWriteStream; append mode extends any existing file.
                    OpenWriteStream();
                }
                WriteRecord(recordArray);
                // RecordNum grows only after the bytes were written and flushed, so a failed write
                // leaves the count unchanged.
                RecordNum++;
                recordArray = null;
            }
            catch (Exception e)
            {
                LogWriter.Error("HistPBbinFile::WriteRecord() exception=<{0}>", e.Message, e.StackTrace);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Merges one plot per group into one record; plotList must be ordered like the
        /// groupConfigs given to CreatePbSignals(List), since Item1 indexes it. Sequence number,
        /// time, error code and lot strings come from plotList[0] alone, and an empty list throws
        /// inside the try and returns false.
        /// </summary>
        public bool WriteRecordForMulti(List<GraphPlotInfo> plotList)
        {
            DISP_FORM_OF_SIGNAL_VALUE dispForm = DISP_FORM_OF_SIGNAL_VALUE.DEC;
            FileType = (int)PBDataFileType.Ibin;
            try
            {
                uint seqNo = plotList[0].SeqNo;
                DateTime localTime = Talsaro.App.Common.DateUtil.ConvertToLocalDateTime(plotList[0].DateTimeGMT);
                int milliSec = plotList[0].DateTimeGMT.Millisecond;
                int errorCode = plotList[0].ErrorCode;

                // 最初のレコードの場合、収集開始時間・形式つないだ場合の表示を記憶
                if (RecordNum == 0)
                {
                    BeginTime = localTime;
                    LotNo = GraphPlotInfo.GetDispLotNoString(plotList[0], true);
                    LotType = GraphPlotInfo.GetDispLotTypeString(plotList[0], true);
                }
                // 最終の収集時間を更新
                EndTime = localTime;
                // 収集周期算出用
                if (CollectDateList.Count < PBBIN_COLLECT_CYCLE_RECORD_NUM)
                {
                    CollectDateList.Add(localTime);
                }

                // エラーコード。00000000と通常値以外は記録しない
                if (errorCode != 0)
                {
                    SkipRecoredNum++;
                    return true;
                }

                int startPos = 0;
                byte[] recordArray = new byte[HeaderLength + PBSignals.TotalDataByteNum];
                startPos = GetPBbinHeader(recordArray, seqNo, localTime, milliSec);
                bool result = true;
                // Walks the deduplicated PBSignals instead of group signals, so each unique
                // device, address and type is written once, in stored order.
                for (int i = 0; i < PBSignals.Signal.Count; i++)
                {
                    PBSignal pbSignal = PBSignals.Signal[i];
                    DATA_TYPE dataType = pbSignal.EnumDataType;
                    int groupIndex = PBSignalsIndexs[i].Item1;
                    int signalIndex = PBSignalsIndexs[i].Item2;
                    // Item2 picks the signal inside the plot of group Item1, matching the pair
                    // stored by CreatePbSignals(List).
                    string value = GraphPlotInfo.GetDispSignalValueString(plotList[groupIndex], signalIndex, dispForm, true, "");
                    byte[] byteValues = null;
                    result = GetByteArraySignalValue(value, dataType, out byteValues);
                    if (result == false)
                    {
                        break;
                    }
                    Buffer.BlockCopy(byteValues, 0, recordArray, startPos, byteValues.Length);
                    startPos += byteValues.Length;
                }
                if (!result)
                {
                    SkipRecoredNum++;
                    recordArray = null;
                    return true;
                }
                if (RecordNum == 0)
                {
                    OpenWriteStream();
                }
                WriteRecord(recordArray);
                RecordNum++;
                recordArray = null;
            }
            catch (Exception e)
            {
                LogWriter.Error("HistPBbinFile::WriteRecord() exception=<{0}>", e.Message, e.StackTrace);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Deletes the id folder recursively, but only when the record file exists; a folder
        /// without it is left alone.
        /// </summary>
        public void DeletePBbinFolder()
        {
            string folderPath = Path.GetDirectoryName(PBbinFilePath);
            if (File.Exists(PBbinFilePath))
            {
                Directory.Delete(folderPath, true);
            }
        } 
        /// <summary>
        /// Checks only for 0000.PB.bin, so a folder holding just 1000.PB.bin returns false.
        /// </summary>
        public static bool SearchPBbinFile(string rootfolder, int fileId)
        {
            string fileIdFolder = GetPBbinFileIdFolderPath(rootfolder, fileId);
            string pbbinFilePath = Path.Combine(fileIdFolder, PBbinFileName);
            if (File.Exists(pbbinFilePath))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Checks only for 1000.PB.bin in the id folder, independent of SearchPBbinFile.
        /// </summary>
        public static bool SearchPBIbinFile(string rootfolder, int fileId)
        {
            string fileIdFolder = GetPBbinFileIdFolderPath(rootfolder, fileId);
            string pbbinFilePath = Path.Combine(fileIdFolder, IbinFileName);
            if (File.Exists(pbbinFilePath))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns true for any arguments and reads no state.
        /// </summary>
        public bool CheckPBSignalFile(int RecordNum, PBSignals pbSignals)
        {
            return true;
        }
        /// <summary>
        /// Checks run in order: 0 gives NO_RECORD, above 10000 gives OVER_RECORD, below 20 gives
        /// INSUFFICIENT_RECORD, so 15 is insufficient and both 20 and 10000 pass.
        /// </summary>
        public PBDataFileReadErrorCode CheckReadError()
        {
            PBDataFileReadErrorCode check = PBDataFileReadErrorCode.NO_ERROR;
            if (RecordNum == 0)
            {
                check = PBDataFileReadErrorCode.NO_RECORD;
            }
            else if (PBBIN_RECORD_MAX < RecordNum)
            {
                check = PBDataFileReadErrorCode.OVER_RECORD;
            }
            else if (PBBIN_COLLECT_CYCLE_RECORD_NUM > RecordNum)
            {
                check = PBDataFileReadErrorCode.INSUFFICIENT_RECORD;
            }
            return check;
        }
        /// <summary>
        /// Sizes equal the byte counts GetByteArraySignalValue produces: BIT and 8-bit types also
        /// take two bytes, STRING takes STRING_MAX_BYTE, and unknown types give 0.
        /// </summary>
        public static int GetDataTypeSize(DATA_TYPE type)
        {
            int size = 0;
            switch (type)
            {
                case DATA_TYPE.BIT:
                case DATA_TYPE.WORD:
                case DATA_TYPE.BYTE:
                case DATA_TYPE.UBYTE:
                case DATA_TYPE.UWORD:
                case DATA_TYPE.BCD16:
                    size = 2;
                    break;

                case DATA_TYPE.LONG:
                case DATA_TYPE.FLOAT:
                case DATA_TYPE.ULONG:
                case DATA_TYPE.BCD32:
                    size = 4;
                    break;

                case DATA_TYPE.DOUBLE:
                    size = 8;
                    break;

                case DATA_TYPE.STRING:
                    size = STRING_MAX_BYTE;
                    break;
                default:
                    size = 0;
                    break;
            }
            return size;
        }
        /// <summary>
        /// Fixed at 15 bytes whatever FileVersion holds, matching the offsets GetPBbinHeader writes
        /// and GetDateTimeFromHeader reads; the readers and GetRecordNumFromFileSize all step by
        /// it.
        /// </summary>
        public int HeaderLength { 
            get 
            {
                int version = FileVersion;
                return 15;
            } 
        }
        public int FileVersion { get; protected set; }
        /// <summary>
        /// Set by each write method before encoding and written as header byte 1.
        /// </summary>
        public int FileType { get; protected set; }
        public string PBbinFilePath { get; protected set; } = string.Empty;
        /// <summary>
        /// Stays -1 until a path setter assigns an id.
        /// </summary>
        public int PBbinFileId { get; protected set; } = -1;
        public GroupConfig GroupConfig { get; protected set; }
        public List<GroupConfig> GroupConfigs { get; protected set; }
        /// <summary>
        /// Filled only by CreatePbSignals(List); entry k gives the group and signal index of
        /// PBSignals.Signal[k].
        /// </summary>
        public List<(int groupIndex, int signalIndex)> PBSignalsIndexs { get; protected set; }
        public PBSignals PBSignals { get; protected set; }

        /// <summary>
        /// Remains MinValue until a plot reaches a write method.
        /// </summary>
        public DateTime BeginTime { get; protected set; } = DateTime.MinValue;
        public DateTime EndTime { get; protected set; } = DateTime.MinValue;
        public string LotNo { get; protected set; } = string.Empty;
        public string LotType { get; protected set; } = string.Empty;
        public TimeSpan CollectTerm { get; protected set; } = TimeSpan.Zero;
        public TimeSpan CollectCycle { get; protected set; } = TimeSpan.Zero;
        /// <summary>
        /// Holds at most PBBIN_COLLECT_CYCLE_RECORD_NUM times and is not cleared anywhere here.
        /// </summary>
        public List<DateTime> CollectDateList { get; protected set; } = new List<DateTime>();
        /// <summary>
        /// Number of records actually written; zero also decides when start data is captured and
        /// the stream opened.
        /// </summary>
        public int RecordNum { get; protected set; }
        /// <summary>
        /// Counts plots dropped for a nonzero error code or a value that failed to convert.
        /// </summary>
        public int SkipRecoredNum { get; protected set; }
        /// <summary>
        /// Group signal indices WriteRecord leaves out; filled by SetSkipSignalIdList.
        /// </summary>
        private List<int> skipSignalId = new List<int>();

        /// <summary>
        /// Returns null when the type check fails, the device address cannot be split, or the
        /// address is direct. Both CheckDataType options are on, so STRING signals pass and
        /// converted signals must be DOUBLE.
        /// </summary>
        protected PBSignal GetPBSignal(SignalConfig signalConfig)
        {
            PBSignal pbSignal = null;

            // データタイプの検証
            if (!CheckDataType(signalConfig.DataType, signalConfig.ConvertFlag != EngValueConvert.ConvetFlagType.NONE, true, true))
            {
                return pbSignal;
            }

            string device = string.Empty;
            string address = string.Empty;
            bool direct = false;
            // device and direct go in by ref and address comes out; only a successful split that
            // is not direct yields a signal.
            if (PBSignalDefine.SplitDeviceAndAddress(signalConfig.DeviceAddress, ref device, out address, ref direct) == false)
            {
                // 信号のデバイス、アドレスの分解失敗
                return pbSignal;
            }
            // 直接アドレスの場合、スキップ
            if (!direct) 
            {
                pbSignal = new PBSignal();
                pbSignal.DataType = signalConfig.DataType.ToString();
                pbSignal.Device = device;
                pbSignal.Addr = address;
            }
            return pbSignal;
        }

        /// <summary>
        /// Flushing after each record puts it on disk before the next plot arrives; OpenWriteStream
        /// must have run, since bw is otherwise null.
        /// </summary>
        protected void WriteRecord(byte[] byteArray)
        {
            bw.Write(byteArray);
            bw.Flush();
        }
        private FileStream fs;
        private BinaryWriter bw;
        private void OpenWriteStream()
        {
            // Append keeps earlier records, so a new file needs ReCreateIdFolder or
            // DeletePBbinFolder first.
            fs = new FileStream(PBbinFilePath, FileMode.Append, FileAccess.Write);
            bw = new BinaryWriter(fs);
        }
        /// <summary>
        /// The null-conditional closes let this run when no record was written, and clearing the
        /// fields means a later first record must reopen the stream.
        /// </summary>
        public void CloseWriteStream()
        {
            bw?.Close();
            fs?.Close();
            bw = null;
            fs = null;
        }
        /// <summary>
        /// Without conversion every listed numeric type passes and STRING passes only when
        /// validString is set; with conversion only DOUBLE passes and only when validDblConv is
        /// set, so a converted WORD is rejected.
        /// </summary>
        public static bool CheckDataType(DATA_TYPE dataType, bool isConvVal, bool validDblConv, bool validString)
        {
            if (isConvVal == false)
            {
                switch (dataType)
                {
                    case DATA_TYPE.BIT:
                    case DATA_TYPE.WORD:
                    case DATA_TYPE.LONG:
                    case DATA_TYPE.FLOAT:
                    case DATA_TYPE.BYTE: 
                    case DATA_TYPE.UBYTE:
                    case DATA_TYPE.UWORD:
                    case DATA_TYPE.ULONG:
                    case DATA_TYPE.DOUBLE:
                    case DATA_TYPE.BCD16:
                    case DATA_TYPE.BCD32:
                        return true;
                    case DATA_TYPE.STRING:
                        if (validString == true)
                        {
                            return true;
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // 演算あり
                if(dataType == DATA_TYPE.DOUBLE)
                {
                    // オプション機能使用時のみ許可
                    if (validDblConv == true)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Converts a decimal display string into the bytes of one value in BitConverter's byte
        /// order. It returns false with null bytes for unparsable, out-of-range or unlisted input,
        /// and each successful case yields GetDataTypeSize(dataType) bytes.
        /// </summary>
        public static bool GetByteArraySignalValue(string value, DATA_TYPE dataType, out byte[] byteValues)
        {
            byteValues = null;

            switch (dataType)
            {
                // BIT
                case DATA_TYPE.BIT:
                    // Only the exact text "0" or "1" is taken, so "01" or " 1" fail; the bit is
                    // stored as a two-byte Int16.
                    if ("0".Equals(value) || "1".Equals(value))
                    {
                        byteValues = BitConverter.GetBytes(Int16.Parse(value));
                        return true;
                    }
                    return false;

                // INT8 
                case DATA_TYPE.BYTE:
                    {
                        sbyte result;
                        if (sbyte.TryParse(value, out result))
                        {
                            // BitConverter has no sbyte overload, so the value widens to Int16 and
                            // yields two bytes; clearing the second keeps the one-byte pattern, so
                            // -1 gives FF FF and then FF 00 on a little-endian machine.
                            byteValues = BitConverter.GetBytes(result);
                            byteValues[1] &= 0x00;
                            return true;
                        }
                        return false;
                    }
                // UINT8
                case DATA_TYPE.UBYTE:
                    {
                        byte result;
                        if (byte.TryParse(value, out result))
                        {
                            // Here too the byte widens to two bytes; its high byte is already
                            // zero, so the mask changes nothing.
                            byteValues = BitConverter.GetBytes(result);
                            byteValues[1] &= 0x00;
                            return true;
                        }
                        return false;
                    }

                // C_PLC_INT16
                case DATA_TYPE.WORD:
                    {
                        Int16 result;
                        if (Int16.TryParse(value, out result))
                        {
                            byteValues = BitConverter.GetBytes(result);
                            return true;
                        }
                        return false;
                    }
                // WORD
                case DATA_TYPE.UWORD:
                    {
                        UInt16 result;
                        if (UInt16.TryParse(value, out result))
                        {
                            byteValues = BitConverter.GetBytes(result);
                            return true;
                        }
                        return false;
                    }
                // C_PLC_INT32
                case DATA_TYPE.LONG:
                    {
                        int result;
                        if (int.TryParse(value, out result))
                        {

                            byteValues = BitConverter.GetBytes(result);
                            return true;
                        }
                        return false;
                    }
                // UINT32
                case DATA_TYPE.ULONG:
                    {
                        uint result;
                        if (uint.TryParse(value, out result))
                        {

                            byteValues = BitConverter.GetBytes(result);
                            return true;
                        }
                        return false;
                    }
                // FLOAT
                case DATA_TYPE.FLOAT:
                    {
                        float result;
                        if (float.TryParse(value, out result))
                        {
                            // Text such as "NaN" or "Infinity" may parse successfully, so
                            // non-finite results are refused to keep them out of records.
                            if (float.IsNaN(result))
                            {
                                return false;
                            }
                            if (float.IsPositiveInfinity(result))
                            {
                                return false;
                            }
                            if (float.IsNegativeInfinity(result))
                            {
                                return false;
                            }
                            byteValues = BitConverter.GetBytes(result);
                            return true;
                        }
                        return false;
                    }
                // DOUBLE							演算でのみ使用
                case DATA_TYPE.DOUBLE:
                    {
                        double result;
                        if (double.TryParse(value, out result))
                        {
                            // Same refusal of NaN and infinities as for FLOAT, for the eight-byte
                            // value.
                            if (double.IsNaN(result))
                            {
                                return false;
                            }
                            if (double.IsPositiveInfinity(result))
                            {
                                return false;
                            }
                            if (double.IsNegativeInfinity(result))
                            {
                                return false;
                            }
                            byteValues = BitConverter.GetBytes(result);
                            return true;
                        }
                        return false;
                    }
                // BCD16                            0～9999 の値を16進数表記させた値
                case DATA_TYPE.BCD16:
                    try
                    {
                        // More than four characters, such as "12345", cannot fit four BCD digits
                        // and is rejected.
                        if (value.Length > 4)
                        {
                            throw new Exception("BCD16 value \"" + value + "\" too long.");
                        }

                        int num1;
                        // The decimal parse throws on non-digit text such as "12A4", which the
                        // catch turns into false.
                        num1 = Convert.ToInt16(value);
                        if (num1 < 0)
                        {
                            throw new Exception("BCD16 value \"" + value + "\" < 0.");
                        }
                        // The same digits are then read as hexadecimal, one decimal digit per
                        // nibble: "1234" becomes 0x1234, which is 4660.
                        UInt16 u = Convert.ToUInt16(value, 16);
                        byteValues = BitConverter.GetBytes(u);
                        return true;
                    }
                    catch (Exception ex)
                    {
                        LogWriter.Error(ex.Message);
                        LogWriter.Error(ex.StackTrace);
                        return false;
                    }
                // BCD32                            0 ～ 99999999 の値を 16進数表記させた値
                case DATA_TYPE.BCD32:
                    try
                    {
                        // The BCD32 branch takes up to eight digits and repacks them the same way,
                        // so "99999999" becomes 0x99999999.
                        if (value.Length > 8)
                        {
                            throw new Exception("BCD32 value \"" + value + "\" too long.");
                        }

                        int num1;
                        num1 = Convert.ToInt32(value);
                        if (num1 < 0)
                        {
                            throw new Exception("BCD32 value \"" + value + "\" < 0.");
                        }
                        UInt32 u = Convert.ToUInt32(value, 16);
                        byteValues = BitConverter.GetBytes(u);
                        return true;
                    }
                    catch (Exception ex)
                    {
                        LogWriter.Error(ex.Message);
                        LogWriter.Error(ex.StackTrace);
                        return false;
                    }
                case DATA_TYPE.STRING:
                    {
                        // Encoded with the system default encoding and copied into a zero-filled
                        // 12-byte array: "ABC" gives three bytes and nine zeros, and longer
                        // encodings keep their first 12 bytes.
                        byte[] byteString = System.Text.Encoding.Default.GetBytes(value);
                        byteValues = new byte[STRING_MAX_BYTE];
                        Buffer.BlockCopy(byteString, 0, byteValues, 0, Math.Min(byteString.Length, STRING_MAX_BYTE));
                        return true;
                    }
            }
            return false;
        }

        /// <summary>
        /// Reads just the header time of each record, skipping dataByteNum bytes between headers,
        /// so dataByteNum must equal the record's data length. A header that does not decode,
        /// including one past the end of a short file, gives null; errors opening the file are
        /// outside the try and reach the caller.
        /// </summary>
        public List<DateTime> GetPBinDateTimeList(int recordNum, int dataByteNum, string filePath)
        {
            string inputPath = filePath;
            List<DateTime> dateTimeList = new List<DateTime>();

            using (FileStream fs = new FileStream(inputPath, FileMode.Open, FileAccess.Read))
            {
                using (BinaryReader br = new BinaryReader(fs))
                {
                    // ファイルから時刻のみ先に取得
                    Stream inputStream = br.BaseStream;
                    for (int i = 0; i < recordNum; i++)
                    {
                        // Near the end of the file ReadBytes returns fewer than 15 bytes, and
                        // decoding them then throws.
                        byte[] headerbytes = br.ReadBytes(HeaderLength);
                        br.BaseStream.Seek(dataByteNum, SeekOrigin.Current);
                        try
                        {
                            DateTime dt = GetDateTimeFromHeader(headerbytes);
                            dateTimeList.Add(dt);
                        }
                        catch (Exception e)
                        {
                            LogWriter.Error(e.Message);
                            LogWriter.Error(e.StackTrace);
                            return null;
                        }
                    }
                }
            }
            return dateTimeList;
        }
        /// <summary>
        /// Copies records whose header time lies in the inclusive range startTime to endTime into a
        /// same-named file in the id folder under tempRootPath. It returns the count copied, or -1
        /// if a record fails to read or decode.
        /// </summary>
        public int OutputExtractStartEndTime(string tempRootPath, DateTime startTime, DateTime endTime, int totalRecordNum, int dataByteNum)
        {
            string fileName = Path.GetFileName(PBbinFilePath);
            // 上書きで保存するため、tempフォルダ→ファイル名で探し、
            string idFolder = GetPBbinFileIdFolderPath(tempRootPath, PBbinFileId);
            // The output keeps the source file name, so a Pbbin or Ibin file stays recognisable to
            // the search methods.
            string outputFilePath = Path.Combine(idFolder, fileName);

            // フォルダが無ければ作成
            if (File.Exists(outputFilePath)) 
            {
                // An older extract for the same id is removed with its whole folder, so
                // OpenOrCreate below always starts from a new, empty file.
                Directory.Delete(idFolder, true);
            }
            if (!Directory.Exists(idFolder))
            {
                Directory.CreateDirectory(idFolder); 
            }
            int outputRecoredNum = 0;

            using (FileStream fw = new FileStream(outputFilePath, FileMode.OpenOrCreate, FileAccess.Write))
            {
                using (BinaryWriter bw = new BinaryWriter(fw))
                {
                    using (FileStream fr = new FileStream(PBbinFilePath, FileMode.Open, FileAccess.Read))
                    {
                        using (BinaryReader br = new BinaryReader(fr))
                        {
                            Stream inputStream = br.BaseStream;
                            // totalRecordNum and dataByteNum must describe the source file, since
                            // every step reads a header and then reads or seeks exactly
                            // dataByteNum bytes.
                            for (int i = 0; i < totalRecordNum; i++)
                            {
                                try
                                {
                                    // ファイルから時刻のみ先に取得
                                    byte[] recoredbytes = br.ReadBytes(HeaderLength);
                                    DateTime dt = GetDateTimeFromHeader(recoredbytes);

                                    // 時刻が範囲内の場合、レコード内容を取得
                                    if (startTime <= dt && dt <= endTime)
                                    {
                                        // Header and data are copied unchanged, so the extract has
                                        // the same record layout and sequence numbers as the
                                        // source.
                                        bw.Write(recoredbytes);

                                        recoredbytes = br.ReadBytes(dataByteNum);
                                        bw.Write(recoredbytes);

                                        outputRecoredNum++;
                                    }
                                    // 時刻が範囲外の場合、次のレコードに移動
                                    else
                                    {
                                        // The data of a record outside the range is passed over by
                                        // seeking, without reading it.
                                        br.BaseStream.Seek(dataByteNum, SeekOrigin.Current);
                                    }

                                }
                                catch (Exception e)
                                {
                                    LogWriter.Error(e.Message);
                                    LogWriter.Error(e.StackTrace);
                                    // On an error the records written so far stay in the output
                                    // file, unlike the no-match case below.
                                    return -1;
                                }
                            }
                        }
                    }
                }
            }

            // 保存が無ければ、保存用のフォルダを削除
            if (outputRecoredNum <= 0)
            {
                // With no matching record the new folder is removed again, so callers find no
                // output file.
                if (File.Exists(outputFilePath))
                {
                    Directory.Delete(idFolder, true);
                }
            }
            return outputRecoredNum;
        }

        /// <summary>
        /// Writes the header into bytes 0 to 14 of recordArray and returns 15, where the value data
        /// begins.
        /// </summary>
        private int GetPBbinHeader(byte[] recordArray, uint seqNo, DateTime localTime, int milliSec)
        {
            int startPos = 0;
            // sizeof(Int16) / 2 is 1, so only the low byte of FileVersion and of FileType is kept,
            // at offsets 0 and 1.
            Buffer.BlockCopy(BitConverter.GetBytes((Int16)FileVersion), 0, recordArray, startPos, sizeof(Int16) / 2);
            startPos += sizeof(Int16) / 2;
            Buffer.BlockCopy(BitConverter.GetBytes((Int16)FileType), 0, recordArray, startPos, sizeof(Int16) / 2);
            startPos += sizeof(Int16) / 2;
            // seqNo keeps its low 16 bits at offsets 2 to 3, so 70000 is stored as 4464.
            Buffer.BlockCopy(BitConverter.GetBytes((Int16)seqNo), 0, recordArray, startPos, sizeof(Int16));
            startPos += sizeof(Int16);
            // Year takes two bytes at offsets 4 to 5; month, day, hour, minute and second follow
            // one byte each at offsets 6 to 10.
            Buffer.BlockCopy(BitConverter.GetBytes((Int16)localTime.Year), 0, recordArray, startPos, sizeof(Int16));
            startPos += sizeof(Int16);
            Buffer.BlockCopy(BitConverter.GetBytes((Int16)localTime.Month), 0, recordArray, startPos, sizeof(Int16) / 2);
            startPos += sizeof(Int16) / 2;
            Buffer.BlockCopy(BitConverter.GetBytes((Int16)localTime.Day), 0, recordArray, startPos, sizeof(Int16) / 2);
            startPos += sizeof(Int16) / 2;
            Buffer.BlockCopy(BitConverter.GetBytes((Int16)localTime.Hour), 0, recordArray, startPos, sizeof(Int16) / 2);
            startPos += sizeof(Int16) / 2;
            Buffer.BlockCopy(BitConverter.GetBytes((Int16)localTime.Minute), 0, recordArray, startPos, sizeof(Int16) / 2);
            startPos += sizeof(Int16) / 2;
            Buffer.BlockCopy(BitConverter.GetBytes((Int16)localTime.Second), 0, recordArray, startPos, sizeof(Int16) / 2);
            startPos += sizeof(Int16) / 2;
            // Milliseconds take two bytes at offsets 11 to 12.
            Buffer.BlockCopy(BitConverter.GetBytes((Int16)milliSec), 0, recordArray, startPos, sizeof(Int16));
            startPos += sizeof(Int16);
            // 予備領域
            startPos += 2;

            // Bytes 13 and 14 are reserved and stay zero because the array is freshly allocated.
            return startPos;
        }
        /// <summary>
        /// Decodes the offsets GetPBbinHeader writes into a DateTime with Unspecified kind.
        /// Out-of-range parts such as month 0 make the constructor throw, and callers turn that
        /// into null or -1.
        /// </summary>
        private DateTime GetDateTimeFromHeader(byte[] readBytes)
        {
            DateTime dt = new DateTime(BitConverter.ToInt16(readBytes, 4), readBytes[6], readBytes[7],
                readBytes[8], readBytes[9], readBytes[10], BitConverter.ToInt16(readBytes, 11));
            return dt;
        }

        /// <summary>
        /// Run after CreatePbSignals(GroupConfig): a group index with no PBSignal of that Id is
        /// skipped, so for four signals with signal 2 rejected the Ids are 0, 1 and 3 and the list
        /// is [2].
        /// </summary>
        public void SetSkipSignalIdList()
        {
            skipSignalId.Clear();
            for (int i = 0; i < GroupConfig.Signals.Count; i++)
            {
                if(PBSignals.Signal.Find(x => x.Id == i) == null)
                {
                    skipSignalId.Add(i);
                }
            }
        }
    }
}
