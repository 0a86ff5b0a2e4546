/*
 * Converts a StdDataFormat into graph plot objects or alarm records, and provides the type and
 * value conversions those loops use. In a StdDataFormat, DtEntryDefine row j describes column j of
 * every DtRecordData row. ToGraphPlotInfoList walks every record row and, for each column,
 * dispatches on the entry's dataUse to fill the time, sequence, index, flag or signal fields of
 * one GraphPlotInfo. It carries the previous row's sequence number and index across rows, so it
 * can insert separator plots built by GetMissingPlot when the numbering jumps. ToAlarmList finds
 * the alarm columns once by dataUse, then builds one AlarmInfo per row and merges second and
 * millisecond columns through AddMSec. GetDatatype and GetStdDatatype translate between stored
 * type codes and DATA_TYPE, and ConvertTrendDataObject narrows byte-array cells before they are
 * stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data;
using Talsaro.App.Common;
using DATA_TYPE = Talsaro.App.Common.Define.DATA_TYPE;

namespace Talsaro.App.DataManagerTypes
{
    /// <summary>
    /// 標準形式データコンバータクラス
    /// </summary>
    public class StdDataConverter
    {
        /// <summary>
        /// 標準形式データコンバータクラスの新しいインスタンスを初期化します。
        /// </summary>
        private StdDataConverter()
        {
        }

        /// <summary>
        /// グラフ描画情報リストを取得します
        /// </summary>
        /// <param name="stdData">標準形式データ</param>
        /// <returns>グラフ描画情報リスト</returns>
        public static ArrayList ToGraphPlotInfoList(StdDataFormat stdData)
        {
            // The capacity is the record count, but the list can grow longer because separator
            // plots are inserted between rows whose numbering is not consecutive.
            ArrayList graphPlotInfoList = new ArrayList(stdData.DtRecordData.Rows.Count);
            uint seqNoPre = 0; // 前回シーケンス№
            uint seqNo = 0;    // 現在シーケンス№
            // These counters are declared outside the row loop so each row can be compared with
            // the one before it. index is not reset per row, so a row whose index cell is null
            // keeps the previous row's value.
            uint indexPre = 0; // 前回インデックス
            uint index = 0;    // 現在のインデックス
            EngValueConvert engValueConvert = null; // 工学値変換クラス
            // The signal position, error code and flag bits are created fresh for each row. The
            // inner loop then reads DtEntryDefine row j and record column j with the same j.
            foreach (DataRow row in stdData.DtRecordData.Rows)
            {
                // GRAPH_PLOT_INFOを生成する
                GraphPlotInfo graphPlotInfo = new GraphPlotInfo();
                // PLC信号インデックス
                int plcSignalIndex = 0;
                // エラーコード
                int errorCode = 0;
                // 極小データログ許可判定
                int logEnabledFlagIndex = 0;
                // 極小データログ許可判定ビット配列文字列
                StringBuilder logEnabledFlagStringBuilder = new StringBuilder();
                // 標準形式データの全ての変数をイテレートで回す。
                for (int j = 0; j < stdData.DtEntryDefine.Rows.Count; j++)
                {
                    // 工学値変換インスタンスを生成する
                    engValueConvert = EngValueConvertHolder.GetInstance(stdData.DtEntryDefine.Rows[j]["dataConvertFlag"].ToString(),
                                                                        stdData.DtEntryDefine.Rows[j]["scale"].ToString(),
                                                                        stdData.DtEntryDefine.Rows[j]["plcValueMax"].ToString(),
                                                                        stdData.DtEntryDefine.Rows[j]["plcValueMin"].ToString(),
                                                                        stdData.DtEntryDefine.Rows[j]["engValueMax"].ToString(),
                                                                        stdData.DtEntryDefine.Rows[j]["engValueMin"].ToString());

                    // データ利用
                    DataUseEnum dataUse = (DataUseEnum)(stdData.DtEntryDefine.Rows[j]["dataUse"]);

                    // Columns are handled in entry-define order, and that order matters. A seconds
                    // column must come before its millisecond or nanosecond column. The error code
                    // must come before the data columns. The flag array must come before the GOT
                    // trend data.
                    switch (dataUse)
                    {
                        case DataUseEnum.TalsaroTrendCollectTimeSecond: // TALSAROトレンド収集日時（秒）
                        case DataUseEnum.GOTDataCollectTimeSecond:      // GOTデータ収集日時（秒）
                        case DataUseEnum.HsdlDataLoggingDateTimeSecond: // HSDLデータロギング日時(秒)
                        case DataUseEnum.SpuLoggingDataDateTimeSecond:  // SPU連携ロギングデータ収集日時（秒）
                        case DataUseEnum.DbTrendDateTimeSecond:         // DBトレンドデータ収集日時（秒）
                            if (!row.IsNull(j))
                            {
                                // This replaces the plot time with the seconds column. The
                                // millisecond and nanosecond cases add onto whatever DateTimeGMT
                                // already holds.
                                graphPlotInfo.DateTimeGMT = DateUtil.ConvertToGmtDateTime(DateTime.Parse(Convert.ToString(row[j])));
                            }
                            break;
                        case DataUseEnum.TalsaroTrendCollectTimeMillisecond: // TALSAROトレンド収集日時（ミリ秒）
                            // 値が入っていること
                            if (!row.IsNull(j))
                            {
                                // Only the Millisecond part of the cell's DateTime is added. For
                                // example, a cell ending in .250 adds 250 ms.
                                graphPlotInfo.DateTimeGMT = graphPlotInfo.DateTimeGMT.AddMilliseconds(((DateTime)row[j]).Millisecond);
                            }
                            break;
                        case DataUseEnum.HsdlDataLoggingDateTimeNanosecond: // HSDLデータロギング日時(つかみ×100nano秒)
                        case DataUseEnum.SpuLoggingDataNanoSecond: // SPU連携ロギングデータ測定日時ナノ秒
                        case DataUseEnum.DbTrendDateTimeNanosecond: // DBトレンドデータ収集日時(つかみ×100nano秒)
                            if (!row.IsNull(j))
                            {
                                // Dividing by 10^6 gives the millisecond amount passed to
                                // AddMilliseconds. For example, a raw 2,500,000 adds 2.5 ms. The
                                // raw value is also kept, unscaled, in NanoSecond.
                                double datetimeNsec = (double)Convert.ToDouble(row[j]) / Math.Pow(10, 6);
                                graphPlotInfo.DateTimeGMT = graphPlotInfo.DateTimeGMT.AddMilliseconds(datetimeNsec);
                                graphPlotInfo.NanoSecond = Convert.ToUInt32(row[j]);
                            }
                            break;
                        case DataUseEnum.TalsaroTrendSequenceNo: // TALSAROトレンドシーケンス番号
                            seqNo = uint.Parse(row[j].ToString());
                            graphPlotInfo.SeqNo = seqNo;
                            // The first row is never checked because the list is still empty.
                            // Example: previous sequence 5 and current 7 gives a separator plot,
                            // which lands in the list before this row's plot because that plot is
                            // appended only after all columns are processed.
                            if ((0 < graphPlotInfoList.Count) && seqNo != seqNoPre + 1 && Define.DISPLAY_OVERFLOW_SEPARATOR)
                            {
                                // PLC信号情報は完全な状態で追加
                                graphPlotInfoList.Add(GetMissingPlot(stdData.DtEntryDefine, "106"));
                            }
                            break;
                        case DataUseEnum.TalsaroTrendErrorCode: // TALSAROトレンドエラーコード
                            // errorCode starts at 0 for each row and is read only by data columns
                            // that come after it in the same row.
                            errorCode = (int)row[j];
                            graphPlotInfo.ErrorCode = errorCode;
                            break;
                        case DataUseEnum.TalsaroTrendLotNo: // TALSAROトレンドロットNo
                        case DataUseEnum.TalsaroTrendLotType: // TALSAROトレンド機種
                        case DataUseEnum.TalsaroTrendData: // TALSAROトレンドデータ
                            DATA_TYPE dataTypeTalsaroTrendData;
                            // エラーコードが0以外の場合は、全ての収集データはNaNにする
                            if (errorCode != 0)
                            {
                                // After a nonzero error code, every lot and data column in the row
                                // is tagged INVALID. The cell value is still passed along.
                                dataTypeTalsaroTrendData = DATA_TYPE.INVALID;
                            }
                            else
                            {
                                dataTypeTalsaroTrendData = GetDatatype((ushort)stdData.DtEntryDefine.Rows[j]["dataType"]);
                            }                            
                            // Lot number and lot type go into fixed product slots. All other trend
                            // columns are appended as sequential PLC signals.
                            switch (dataUse)
                            {
                                case DataUseEnum.TalsaroTrendLotNo: // ロットNo
                                    graphPlotInfo.SetProductSignal(GraphPlotInfo.PRODUCT_INDEX.LOT_NO, dataTypeTalsaroTrendData, ConvertTrendDataObject(row[j]), engValueConvert);
                                    break;
                                case DataUseEnum.TalsaroTrendLotType: // 機種
                                    graphPlotInfo.SetProductSignal(GraphPlotInfo.PRODUCT_INDEX.LOT_TYPE, dataTypeTalsaroTrendData, ConvertTrendDataObject(row[j]), engValueConvert);
                                    break;
                                default:
                                    // plcSignalIndex is shared by every case that adds a signal,
                                    // so signal positions follow the column order within the row.
                                    graphPlotInfo.AddPlcSignal(plcSignalIndex, dataTypeTalsaroTrendData, ConvertTrendDataObject(row[j]), engValueConvert);
                                    plcSignalIndex++;
                                    break;
                            }
                            break;
                        case DataUseEnum.GOTDataLogEnabledFlug: // 極小データログ許可判定ビット配列
                            byte[] enabledFlags = row[j] as byte[];
                            // The stored copy is a clone, separate from the array whose bits are
                            // expanded below.
                            graphPlotInfo.LogEnabledFlag = enabledFlags == null ? null : enabledFlags.Clone() as byte[];
                            // ここではビット順序が逆転していないので、逆転する
                            for (int k = 0; enabledFlags != null && k < enabledFlags.Length; k++)
                            {
                                // Base-2 text of the byte, without leading zeros.
                                string s = Convert.ToString(enabledFlags[k], 2);

                                for (int kk = s.Length; kk < 8; kk++)
                                {
                                    s = "0" + s;
                                }
                                // Each byte is padded to eight characters and appended in reverse,
                                // so builder position 0 is the lowest bit of the first byte. For
                                // example, 0x05 becomes "101", then "00000101", and is appended as
                                // "10100000".
                                for (int kk = s.Length - 1; 0 <= kk; kk--)
                                {
                                    logEnabledFlagStringBuilder.Append(s.Substring(kk, 1));
                                }
                            }
                            break;
                        case DataUseEnum.GOTDataTrendData: // GOTデータトレンドデータ
                            DATA_TYPE dataTypeGotTrendData = GetDatatype((ushort)stdData.DtEntryDefine.Rows[j]["dataType"]);
                            // A signal counts as enabled when its bit character is "0". Positions
                            // beyond the collected bits give false.
                            bool logEnabledFlag = (logEnabledFlagIndex < logEnabledFlagStringBuilder.Length && logEnabledFlagStringBuilder.ToString(logEnabledFlagIndex, 1) == "0");

                            // データ型がfloat、long、または、DWORDの場合、PLCの特殊制約により、データが変わることはないので、
                            // 実際には2つ目のデータを見て、フラグをオンにする。
                            if (dataTypeGotTrendData == DATA_TYPE.FLOAT || dataTypeGotTrendData == DATA_TYPE.LONG || dataTypeGotTrendData == DATA_TYPE.ULONG)
                            {
                                // FLOAT, LONG and ULONG signals consume two bit positions, and the
                                // signal is enabled if either one is "0". Example: bits "1" then
                                // "0" at positions 4 and 5 give false, then true, so the signal is
                                // enabled and the index reaches 6 after the increment below.
                                logEnabledFlagIndex++;
                                // まだログ許可フラグが立っていない場合は、2つ目を見て、ログ許可フラグを立てる
                                if (!logEnabledFlag) logEnabledFlag = (logEnabledFlagIndex < logEnabledFlagStringBuilder.Length && logEnabledFlagStringBuilder.ToString(logEnabledFlagIndex, 1) == "0");
                            }

                            // This overload takes the log-enabled flag instead of an
                            // engineering-value converter.
                            graphPlotInfo.AddPlcSignal(plcSignalIndex, dataTypeGotTrendData,
                                                        ConvertTrendDataObject(row[j]), logEnabledFlag);
                            plcSignalIndex++;
                            logEnabledFlagIndex++;
                            break;
                        case DataUseEnum.HsdlDataLoggingIndex: // インデックス番号
                            if (row.IsNull(j))
                            {
                                break;
                            }

                            // The value is parsed from its text, so any cell whose text is a valid
                            // unsigned integer is accepted.
                            index = uint.Parse(row[j].ToString());
                            graphPlotInfo.DataLoggingIndex = index;

                            // Example: previous 9 expects 10. A previous value of uint.MaxValue
                            // expects 0, so wrap-around is not treated as a gap.
                            uint expectIndex = (indexPre == uint.MaxValue) ? 0 : indexPre + 1;
                            if (0 < graphPlotInfoList.Count && index != expectIndex
                                && Define.DISPLAY_OVERFLOW_SEPARATOR)
                            {
                                // PLC信号情報は完全な状態で追加
                                graphPlotInfoList.Add(GetMissingPlot(stdData.DtEntryDefine, "404"));
                            }
                            break;
                        case DataUseEnum.SpuLoggingDataSampleIndex: // サンプルインデックス
                            if (row.IsNull(j))
                            {
                                break;
                            }

                            index = uint.Parse(row[j].ToString());
                            graphPlotInfo.DataLoggingIndex = index;

                            // This follows the same rule as the HSDL index. Both cases write the
                            // same index and indexPre variables.
                            uint expectIndex2 = (indexPre == uint.MaxValue) ? 0 : indexPre + 1;
                            if (0 < graphPlotInfoList.Count && index != expectIndex2
                                && Define.DISPLAY_OVERFLOW_SEPARATOR)
                            {
                                // PLC信号情報は完全な状態で追加
                                graphPlotInfoList.Add(GetMissingPlot(stdData.DtEntryDefine, 504.ToString()));
                            }
                            break;
                        case DataUseEnum.SpuLoggingDataIndex: // 格納No
                            // The storage number is stored as is and is not compared with the
                            // previous row.
                            graphPlotInfo.RecordIndex = uint.Parse(row[j].ToString());
                            break;
                        // hsdl場合
                        case DataUseEnum.HsdlDataLoggingTriggerOccurredFlag: // トリガ発生条件
                            if (!row.IsNull(j))
                            {
                                // Enum.Parse accepts either a member name or numeric text from the
                                // cell.
                                graphPlotInfo.TriggerOccurredFlag = (Define.HsdlTriggerCondition)Enum.Parse(typeof(Define.HsdlTriggerCondition), row[j].ToString());
                            }
                            break;
                        // HSDLデータロギングデータ、SPU連携ロギングデータデータ共通
                        case DataUseEnum.HsdlDataLoggingTrendData: // データ部
                        case DataUseEnum.SpuLoggingDataTrendData: // データ
                            DATA_TYPE dataTypeHsdlLogData = GetDatatype((ushort)stdData.DtEntryDefine.Rows[j]["dataType"]);
                            // No converter or enabled flag is passed for these signals.
                            graphPlotInfo.AddPlcSignal(plcSignalIndex, dataTypeHsdlLogData, ConvertTrendDataObject(row[j]));
                            plcSignalIndex++;
                            break;
                        case DataUseEnum.DbTrendData: // DBトレンドデータ
                            DATA_TYPE dbTrendData = GetDatatype((ushort)stdData.DtEntryDefine.Rows[j]["dataType"]);
                            graphPlotInfo.AddPlcSignal(plcSignalIndex, dbTrendData, ConvertTrendDataObject(row[j]));
                            plcSignalIndex++;
                            break;
                        case DataUseEnum.TalsaroLinkDataInfo: // 軸対リンクデータ
                            byte[] barArray = row[j] as byte[];
                            // Reads the first two bytes of the cell as a ushort, in the platform's
                            // byte order.
                            ushort linkVal = BitConverter.ToUInt16(barArray, 0);
                            graphPlotInfo.LinkDataValue = linkVal;
                            break;
                    }
                }
                // The previous-row values are updated only after every column is processed, so the
                // next row's gap checks compare against this row.
                seqNoPre = seqNo;
                indexPre = index;
                graphPlotInfoList.Add(graphPlotInfo);
            }
            return graphPlotInfoList;
        }

        #region データグリッド関連

        /// <summary>
        /// アラーム情報のリストへ変換します。
        /// </summary>
        public static List<AlarmInfo> ToAlarmList(StdDataFormat stdData)
        {
            // Each AlarmInfo gets an empty file path and file name.
            return ToAlarmList(stdData, string.Empty, string.Empty);
        }

        /// <summary>
        /// アラーム情報のリストへ変換します。
        /// </summary>
        public static List<AlarmInfo> ToAlarmList(StdDataFormat stdData, string filePath, string fileName)
        {
            List<AlarmInfo> list = new List<AlarmInfo>();

            // ソート順保存用にいったんそのまま残しておく
            DataView view1 = stdData.DtEntryDefine.DefaultView;
            // DataView.Find searches the sort key, so the view must be sorted by dataUse. This
            // sets the sort on the table's shared DefaultView.
            view1.Sort = "dataUse";
            DataView view2 = view1;
            // ソートしたビューの位置を、記録データの列位置(項目定義の行位置)に直す
            Func<DataUseEnum, int> findColumn = dataUse =>
            {
                // Find takes the numeric dataUse as text and returns the position in the sorted
                // view, or -1 when no entry has that use.
                int viewIdx = view2.Find(((ushort)dataUse).ToString());
                // The view position is mapped back through the DataRow to its index in
                // DtEntryDefine, which is the column index in record rows. A value of -1 passes
                // through unchanged.
                return (viewIdx < 0) ? viewIdx : stdData.DtEntryDefine.Rows.IndexOf(view2[viewIdx].Row);
            };

            // The column positions are looked up once, because every record row shares the same
            // layout.
            int alarmDetectIdIdx = findColumn(DataUseEnum.TalsaroAlarmId);
            int yearIdx = findColumn(DataUseEnum.TalsaroAlarmDetectTimeSecond);
            int mSecIdx = findColumn(DataUseEnum.TalsaroAlarmDetectTimeMillisecond);
            int year2Idx = findColumn(DataUseEnum.TalsaroAlarmRevertTimeSecond);
            int mSec2Idx = findColumn(DataUseEnum.TalsaroAlarmRevertTimeMilliecond);
            int year3Idx = findColumn(DataUseEnum.TalsaroAlarmConfirmedTimeSecond);
            int mSec3Idx = findColumn(DataUseEnum.TalsaroAlarmConfirmedTimeMillisecond);
            int messageIdx = findColumn(DataUseEnum.TalsaroAlarmMessage);
            int alarmKindIdx = findColumn(DataUseEnum.TalsaroAlarmFlug);
            int groupIdIdx = findColumn(DataUseEnum.TalsaroAlarmGroupId);
            int groupNameIdx = findColumn(DataUseEnum.TalsaroAlarmGroupName);

            DateTime time;
            foreach (DataRow row in stdData.DtRecordData.Rows)
            {
                AlarmInfo alarmInfo = new AlarmInfo();
                alarmInfo.GroupId = Convert.ToInt32(row[groupIdIdx]);
                alarmInfo.GroupName = Convert.ToString(row[groupNameIdx]);

                // Merges the seconds and millisecond columns. The result is DBNull when the
                // seconds cell is empty, and in that case the detect time is left unset.
                object obj1 = AddMSec(row[yearIdx], row[mSecIdx]);
                if (obj1 != DBNull.Value)
                {
                    alarmInfo.DetectTimeGMT = DateUtil.ConvertToGmtDateTime(Convert.ToDateTime(obj1));
                    alarmInfo.DetectTimeLocalStr = Convert.ToString(obj1);
                }

                object obj2 = AddMSec(row[year2Idx], row[mSec2Idx]);
                // RecoverTimeGMT is preset to MinValue so the repair-time check below can tell
                // when a recovery time is missing.
                time = DateTime.MinValue;
                alarmInfo.RecoverTimeGMT = time;
                if (obj2 != DBNull.Value)
                {
                    alarmInfo.RecoverTimeGMT = DateUtil.ConvertToGmtDateTime(Convert.ToDateTime(obj2));
                    alarmInfo.RecoverTimeLocalStr = Convert.ToString(obj2);
                }

                object obj3 = AddMSec(row[year3Idx], row[mSec3Idx]);
                if (obj3 != DBNull.Value)
                {
                    alarmInfo.CheckTimeGMT = DateUtil.ConvertToGmtDateTime(Convert.ToDateTime(obj3));
                    alarmInfo.CheckTimeLocalStr = Convert.ToString(obj3);
                }

                TimeSpan timeSpanWork = new TimeSpan(0);
                string timeSpanStrWork = "--:--:--.---";
                time = DateTime.MinValue;
                // A span is computed only when a recovery time was set. Example: detect
                // 10:00:00.000 and recover 10:01:30.500 give a span of 1 minute 30.5 seconds.
                // Otherwise the span is zero and the dashed placeholder is kept.
                if (time < alarmInfo.RecoverTimeGMT)
                {
                    timeSpanWork = alarmInfo.RecoverTimeGMT - alarmInfo.DetectTimeGMT;
                    timeSpanStrWork = DateUtil.MakeTimeSpanString(timeSpanWork);
                }
                alarmInfo.RepairTimeSpan = timeSpanWork;
                alarmInfo.RepairTimeSpanStr = timeSpanStrWork;
                alarmInfo.AlarmDetectId = Convert.ToInt32(row[alarmDetectIdIdx]);
                // The integer cell is cast directly to ALARM_KIND.
                alarmInfo.AlarmKind = (AlarmInfo.ALARM_KIND)(Convert.ToInt32(row[alarmKindIdx]));
                alarmInfo.Message = Convert.ToString(row[messageIdx]);

                //新規追加属性
                alarmInfo.FilePath = filePath; //アラーム発生したファイルパス
                alarmInfo.FileName = fileName; //アラーム発生したファイル名
                // The operation type is set to NONE and the ids below are set to -1, because the
                // record data does not carry these values.
                alarmInfo.OperationType = AlarmInfo.OPERATION_TYPE.NONE; //運転種別
                alarmInfo.ProjectId = -1; //プロジェクトID
                alarmInfo.ServerId = -1; //サーバーID
                alarmInfo.DriverId = -1; //通信構成ID
                alarmInfo.AlarmConfigId = -1; //アラーム設定ID
                alarmInfo.HistoricalId = -1; //実行歴ID
                alarmInfo.HistoricalSubId = -1; //SUB連番
                list.Add(alarmInfo);
            }
            return list;
        }

        /// <summary>
        /// 警報レベルを文字列に変換して取得します
        /// </summary>
        /// <param name="alarmFlag">警報レベル</param>
        /// <returns>警報レベルに該当する文字列</returns>
        public static string GetAlarmLevelString(string alarmFlag)
        {
            string alarmLevel = string.Empty;
            // Only the exact strings "0", "1" and "2" map to resource text. Any other value,
            // including null, returns an empty string.
            if (alarmFlag == "0")
            {
                return Properties.Resources.LIST_DATA_LIGHT_ALARM;
            }
            else if (alarmFlag == "1")
            {
                return Properties.Resources.LIST_DATA_HEAVY_ALARM;
            }
            else if (alarmFlag == "2")
            {
                return Properties.Resources.LIST_DATA_EVENT;
            }
            return string.Empty;
        }

        /// <summary>
        /// 累積時間（時間部品）を文字列に変換して取得します
        /// </summary>
        /// <param name="dt">日付部品</param>
        /// <returns>累積時間文字列</returns>
        public static string GetAccumulateTimeString(System.DateTime dt)
        {
            // 日部品の分だけ減らす(1/1として与えられた場合:日部品に1が設定されている)
            int deDay = (0 < dt.Day) ? dt.Day - 1 : dt.Day;
            // Only Day, Hour, Minute and Second are read. Month and year are ignored, and the day
            // count starts from 1. Example: Day 2 at 03:04:05 gives deDay 1, then 27 hours, so the
            // result is "00027:04:05".
            TimeSpan ts = new TimeSpan(deDay, dt.Hour, dt.Minute, dt.Second);
            return (ts.Days * 24 + ts.Hours).ToString().PadLeft(5, '0') + ":" // 時分で表示するので、差分日分は時間に換算
                        + ts.Minutes.ToString().PadLeft(2, '0') + ":"  // 分
                        + dt.Second.ToString().PadLeft(2, '0');        // 秒
        }

        /// <summary>
        /// ナノ秒で受け取った、時間のtickへの変換
        /// </summary>
        public static object NanoSecToDateTimeObject(object nsecObj)
        {
            // DBNullの時には、そのまま返す
            if (nsecObj is DBNull)
            {
                // DBNull is returned unchanged, so callers can pass empty cells straight through.
                return nsecObj;
            }
            try
            {
                // Fixed base that the tick count is added to.
                DateTime ticksStandard = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                // Dividing by 100 turns nanoseconds into 100-nanosecond ticks and drops the
                // remainder. Example: 1,500,000,050 becomes 15,000,000 ticks, which is 1.5 seconds
                // after the base.
                long nanoSecconds = Convert.ToInt64(nsecObj) / 100;
                nsecObj = ticksStandard.AddTicks(nanoSecconds);
                return nsecObj;
            }
            catch
            {
                // On any conversion failure the input is returned unchanged, so the result is not
                // always a DateTime.
                return nsecObj;
            }
        }

        /// <summary>
        /// ペアで送られてきた時間部品1と時間部品2( ミリ秒部品)をくっつける
        /// </summary>
        private static object AddMSec(object timeObj, object msecObj)
        {
            // An empty seconds cell makes the whole result DBNull, even when a millisecond value
            // is present.
            if (timeObj is DBNull)
            {
                return DBNull.Value;
            }
            if (msecObj is DBNull)
            {
                // Without a millisecond value, the seconds value is returned as given.
                return timeObj;
            }
            try
            {
                DateTime _mSec = (DateTime)msecObj;
                DateTime dt;
                dt = new DateTime();
                // Rebuilds the time from the parsed ticks. The result has Kind Unspecified.
                dt = dt.AddTicks(DateTime.Parse(timeObj.ToString()).Ticks);
                // Only the Millisecond component of the second value is added. Example: 12:34:56
                // with .250 gives 12:34:56.250.
                dt = dt.AddMilliseconds(_mSec.Millisecond);
                return dt;
            }
            catch
            {
                // A failed cast or parse returns the seconds value without the millisecond part.
                return timeObj;
            }
        }

        #endregion

        #region EntryDefine関連

        /// <summary>
        /// システム用データ型からDeviceMonitor用データ型を取得します
        /// </summary>
        /// <param name="dateTypeVal">システム用データ型</param>
        /// <returns>DeviceMonitor用データ型</returns>
        public static DATA_TYPE GetDatatype(ushort dateTypeVal)
        {
            // The code is cast to SystemDataTypeEnum, so a number with no matching member reaches
            // the default case.
            switch ((SystemDataTypeEnum)dateTypeVal)
            {
                case SystemDataTypeEnum.SByte:
                    return DATA_TYPE.BYTE;
                case SystemDataTypeEnum.Short:
                    return DATA_TYPE.WORD;
                // Integer and Long both map to LONG. Likewise Uinteger and Ulong both map to ULONG
                // below.
                case SystemDataTypeEnum.Integer:
                case SystemDataTypeEnum.Long:
                    return DATA_TYPE.LONG;
                case SystemDataTypeEnum.Byte:
                    return DATA_TYPE.UBYTE;
                case SystemDataTypeEnum.Ushort:
                    return DATA_TYPE.UWORD;
                case SystemDataTypeEnum.Uinteger:
                case SystemDataTypeEnum.Ulong:
                    return DATA_TYPE.ULONG;
                case SystemDataTypeEnum.Single:
                    return DATA_TYPE.FLOAT;
                case SystemDataTypeEnum.String:
                    return DATA_TYPE.STRING;
                case SystemDataTypeEnum.Bit:
                    return DATA_TYPE.BIT;
                case SystemDataTypeEnum.Double:
                    return DATA_TYPE.DOUBLE;
                case SystemDataTypeEnum.Bcd16:
                    return DATA_TYPE.BCD16;
                case SystemDataTypeEnum.Bcd32:
                    return DATA_TYPE.BCD32;
                case SystemDataTypeEnum.Binary:
                    return DATA_TYPE.BINARY;
                default:
                    // Unrecognised codes give NA.
                    return DATA_TYPE.NA;
            }
        }

        /// <summary>
        /// DeviceMonitor用データ型からシステム用データ型を取得します
        /// </summary>
        /// <param name="dataType">DeviceMonitor用データ型</param>
        /// <param name="ret">タイプ変換判定</param>
        /// <returns>システム用データ型</returns>
        public static SystemDataTypeEnum GetStdDatatype(DATA_TYPE dataType, ref bool ret)
        {
            // ret is true unless the default case is reached.
            ret = true;
            switch (dataType)
            {
                case DATA_TYPE.BYTE:
                    return SystemDataTypeEnum.SByte;
                case DATA_TYPE.WORD:
                    return SystemDataTypeEnum.Short;
                case DATA_TYPE.LONG:
                    // LONG always maps back to Long, so an Integer code sent through GetDatatype
                    // and then this method comes back as Long, not Integer. ULONG likewise comes
                    // back as Ulong.
                    return SystemDataTypeEnum.Long;
                case DATA_TYPE.UBYTE:
                    return SystemDataTypeEnum.Byte;
                case DATA_TYPE.UWORD:
                    return SystemDataTypeEnum.Ushort;
                case DATA_TYPE.ULONG:
                    return SystemDataTypeEnum.Ulong;
                case DATA_TYPE.FLOAT:
                    return SystemDataTypeEnum.Single;
                case DATA_TYPE.STRING:
                    return SystemDataTypeEnum.String;
                case DATA_TYPE.BIT:
                    return SystemDataTypeEnum.Bit;
                case DATA_TYPE.DOUBLE:
                    return SystemDataTypeEnum.Double;
                case DATA_TYPE.BCD16:
                    return SystemDataTypeEnum.Bcd16;
                case DATA_TYPE.BCD32:
                    return SystemDataTypeEnum.Bcd32;
                case DATA_TYPE.BINARY:
                    return SystemDataTypeEnum.Binary;
                default:
                    // On an unmapped type, ret is set false and Char is returned. Callers must
                    // check ret before using the returned value.
                    ret = false;
                    return SystemDataTypeEnum.Char;
            }
        }

        /// <summary>
        /// トレンドデータのデータ変換
        /// </summary>
        public static object ConvertTrendDataObject(object obj)
        {
            if (obj is byte[])
            {
                byte[] barArray = obj as byte[];
                // Only the first byte is kept, widened to ushort through its text. Example: {7, 0}
                // gives 7.
                return ushort.Parse(barArray[0].ToString());
            }
            // Values that are not byte arrays, including DBNull, pass through unchanged.
            return obj;
        }

        /// <summary>
        /// PLC信号定義の読み込み
        /// </summary>
        /// <param name="define">収集データ定義保持クラス</param>
        /// <param name="dataUse">データ利用</param>
        private static GraphPlotInfo GetMissingPlot(DataTable define, string dataUse)
        {
            GraphPlotInfo graphPlotInfo = new GraphPlotInfo();

            // PLC信号情報の間隔を開けて欲しい場合、定義情報のデータ利用の区切りを使用して判断する。
            // 標準形式データの全ての変数をイテレートで回す。
            DataView view = new DataView(define);
            // Selects every entry definition whose numeric dataUse equals the given text.
            view.RowFilter = string.Format("dataUse = {0}", dataUse);
            for (int j = 0; j < view.Count; j++)
            {
                // PLC信号情報生成
                graphPlotInfo.AddPlcSignal(j, DATA_TYPE.OVERFLOW_SEPARATOR, 0);
            }
            // If no entry matches, the plot is returned with no signals.
            return graphPlotInfo;
        }
        #endregion
    }
}
