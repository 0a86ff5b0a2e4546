/*
 * Writes a history record set held in a StdDataFormat to a Shift_JIS CSV file in three parts: an
 * information block, three definition lines built from DtEntryDefine (type info, raw dataUse
 * codes, headers) and one line per record row formatted by each column's dataUse. The definition
 * and record writers walk the same sorted view of DtEntryDefine and skip the same index and
 * nanosecond columns, so headers and values line up. For alarm data, columns 9 and 10 are moved to
 * positions 1 and 2 in both the definitions and the record table. Writing runs directly or through
 * a delegate's BeginInvoke/EndInvoke pair.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Data;
using Talsaro.App.Common;
using Talsaro.App.DataManagerTypes;

namespace Talsaro.App.HistManager
{
    /// <summary>
    /// 標準フォーマットに従ってCSVを出力するWriterクラスです。
    /// </summary>
    public class StdCsvWriter
    {
        /// <summary>CSV出力時の区切り文字を格納します。</summary>
        public static string SEPARATOR = ",";
        /// <summary>著名の経時データに対する 出力ヘッダー文字列のフォーマットを格納します。</summary>
        public static string TREND_SIGNAL_DATA_HEADER_STRING = "{0}: {1}[{2}]";
        /// <summary>出力対象情報格納データクラスです。</summary>
        public class OutputColumn
        {
            /// <summary>
            /// 出力対象列インデックスを参照取得します。
            /// </summary>
            public int Index { get; set; }
            /// <summary>
            /// 出力対象データの数字の表示フォーマットを書式(#.####)で参照取得します。
            /// </summary>
            public string DecimalFormat { get; set; }
        }

        /// <summary>非同期データ書出し用のデリゲート</summary>
        private delegate void WriteDataCoreDelegate(string csvName, DataTable recData);

        /// <summary>標準フォーマットデータクラスの変数です。</summary>
        protected StdDataFormat stdData;
        /// <summary>データファイル形式情報の変数です。</summary>
        protected IFileTypeDefine typeDefine;
        /// <summary>データファイル名(外部からリードして貰うのに16進数変換や時刻変換をするのは面倒なので、ここに格納させておくわかり易い)</summary>
        protected string dataFileName;
        /// <summary>接続先データ概要</summary>
        private String connectDataSummary;

        /// <summary>
        ///　クラスのコンストラクタです。
        /// </summary>
        /// <param name="data">標準フォーマットデータクラスの参照</param>
        /// <param name="define">データファイルのフォーマット情報の参照</param>
        /// <param name="fileName">データファイル名</param>
        public StdCsvWriter(StdDataFormat data, IFileTypeDefine define, string fileName)
            : this(data, define, fileName, null, null)
        {
        }

        /// <summary>
        ///　クラスのコンストラクタです。
        /// </summary>
        /// <param name="data">標準フォーマットデータクラスの参照</param>
        /// <param name="define">データファイルのフォーマット情報の参照</param>
        /// <param name="fileName">データファイル名</param>
        /// <param name="connectDataFileName">接続先データファイル名</param>
        /// <param name="connectDataSummary">接続先データ概要</param>
        public StdCsvWriter(StdDataFormat data, IFileTypeDefine define, 
                            string fileName, string connectDataFileName, string connectDataSummary)
        {
            stdData = data;
            typeDefine = define;
            // A null or empty connected file name leaves the plain file name; otherwise both are
            // joined, e.g. "a.dat" and "b.dat" become "a.dat + b.dat", which WriteInfoBlock prints
            // on its FileName line.
            if ((connectDataFileName != null) && (connectDataFileName != ""))
            {
                dataFileName = fileName + " + " + connectDataFileName;
            }
            else
            {
                dataFileName = fileName;
            }
            // Kept as given; WriteInfoBlock prints it after the stored summary, and a null or
            // empty value skips it.
            this.connectDataSummary = connectDataSummary;
        }

        /// <summary>
        /// データ出力を実行する
        /// </summary>
        /// <param name="csvName">出力先CSVファイルパス</param>
        public void WriteData(string csvName)
        {
            // The copy keeps the shared table untouched while its columns are reordered; the
            // record table needs at least 11 columns for this branch.
            if (stdData.FileType == BaseFileType.AlarmData)
            {
                // 接続部とのデータを合わせる（順番を先頭に）
                DataTable recData = stdData.DtRecordData.Copy();
                // SetOrdinal(1) on column 9 shifts the old columns 1 to 8 right, so the next line
                // still finds the original column 10 at index 10; the result is 0, 9, 10, 1, ...,
                // 8, the same order the skey sort gives the entry definitions.
                recData.Columns[9].SetOrdinal(1);
                recData.Columns[10].SetOrdinal(2);
                this.WriteData(csvName, recData);
                return;
            }
            // Other file types write the shared table itself in its stored column order.
            this.WriteData(csvName, stdData.DtRecordData);
        }

        /// <summary>
        /// データ出力を実行する
        /// </summary>
        /// <param name="csvName">出力先CSVファイルパス</param>
        public void WriteData(string csvName, DataTable recData)
        {
            // Unlike the one-argument overload, recData is written as passed, so for alarm data
            // the caller must already have moved its columns to match the skey-sorted definitions,
            // because WriteDataRecord reads values by view position.
            this.WriteDataCore(csvName, recData);
        }
        /// <summary>
        /// データ出力を実行開始する
        /// </summary>
        /// <param name="csvName">出力先CSVファイルパス</param>
        public IAsyncResult BeginWriteData(string csvName, AsyncCallback callback, Object state)
        {
            // Unlike WriteData, a null table is tolerated here and passed through; WriteDataCore
            // then returns without creating a file.
            DataTable recData = stdData.DtRecordData;
            if (stdData.FileType == BaseFileType.AlarmData && recData != null)
            {
                // 接続部とのデータを合わせる（順番を先頭に）
                recData = recData.Copy();
                recData.Columns[9].SetOrdinal(1);
                recData.Columns[10].SetOrdinal(2);
            }
            return this.BeginWriteData(csvName, recData, callback);
        }
        /// <summary>
        /// データ出力を実行開始する
        /// </summary>
        /// <param name="csvName">出力先CSVファイルパス</param>
        public IAsyncResult BeginWriteData(string csvName, DataTable recData,AsyncCallback callback)
        {
            // WriteDataCore reads stdData on another thread, so changes to its tables before
            // EndWriteData returns can show up in the file.
            WriteDataCoreDelegate invoker = new WriteDataCoreDelegate(WriteDataCore);
            // The delegate itself is passed as the async state so EndWriteData can recover it; the
            // IAsyncResult given to EndWriteData must therefore come from this method.
            return invoker.BeginInvoke(csvName, recData, callback, invoker);
        }
        /// <summary>
        /// Blocks until the asynchronous write finishes and rethrows any exception raised inside
        /// WriteDataCore; call it once with the result of BeginWriteData, whose AsyncState holds
        /// the invoking delegate.
        /// </summary>
        public void EndWriteData(IAsyncResult result)
        {
            WriteDataCoreDelegate invoker = (WriteDataCoreDelegate)result.AsyncState;
            invoker.EndInvoke(result);
        }

        /// <summary>
        /// Shared by the synchronous and asynchronous paths; it reads stdData and typeDefine but
        /// keeps no state of its own between calls.
        /// </summary>
        private void WriteDataCore(string csvName, DataTable recData)
        {
            // Nothing is written and no existing file is truncated if either source table or the
            // table to write is missing.
            if (stdData.DtEntryDefine == null || stdData.DtRecordData == null || recData == null)
            {
                return;
            }
            // 出力文字列を作成
            Encoding enc = Encoding.GetEncoding("Shift_JIS");
            // append is false, so an existing file is overwritten; the using block flushes and
            // closes the file even when one of the parts throws.
            using (StreamWriter sw = new StreamWriter(csvName, false, enc))
            {
                this.WriteInfoBlock(sw);
                this.WriteDataDefine(sw);
                this.WriteDataRecord(sw, recData);
            }

        }

        /// <summary>
        /// 情報ブロックを出力する
        /// </summary>
        /// <param name="sw">書き込み先</param>
        protected void WriteInfoBlock(StreamWriter sw)
        {
            // The first line is the bracketed file-type tag followed by format version 1, then an
            // empty line.
            sw.Write("[" + typeDefine.GetCsvFileInfoType() + "]");
            sw.Write(SEPARATOR);
            sw.Write("1"); //バージョン
            sw.Write(Environment.NewLine);
            sw.Write(Environment.NewLine);
            // Each label goes through TrimResourceTitle, so values start after a fixed
            // 17-character prefix, e.g. "Product" becomes "Product" plus nine spaces and a colon.
            sw.Write(this.TrimResourceTitle("Product"));
            sw.Write(typeDefine.GetLoggingProduct().ToString());
            sw.Write(Environment.NewLine);
            sw.Write(this.TrimResourceTitle(typeDefine.GetCsvResourceTypeColumn()));
            // The name and file name may contain commas or quotes, so they are escaped; the
            // product and file type strings are written as returned.
            sw.Write(ConvertCsvField(stdData.Name));
            sw.Write(Environment.NewLine);
            sw.Write(this.TrimResourceTitle("FileType"));
            sw.Write(typeDefine.GetCsvResourceFileType());
            sw.Write(Environment.NewLine);
            sw.Write(this.TrimResourceTitle("FileName"));
            sw.Write(ConvertCsvField(dataFileName));
            sw.Write(Environment.NewLine);
            // A blank line separates the fixed entries from the stored summary, which is written
            // only when non-empty.
            if ((stdData.Summary != null) && (stdData.Summary != ""))
            {
                sw.Write(Environment.NewLine);
                WriteSummary(sw, stdData.Summary);
            }
            if ((connectDataSummary != null) && (connectDataSummary != ""))
            {
                // The "-----" divider appears only when both summaries are present, so a lone
                // connected summary follows the FileName line directly with no blank line.
                if ((stdData.Summary != null) && (stdData.Summary != ""))
                {
                    sw.WriteLine("-----");
                }
                WriteSummary(sw, connectDataSummary);
            }
            // Ends the block with an empty line before the definition lines.
            sw.Write(Environment.NewLine);
        }

        /// <summary>
        /// サマリーを書き込みます
        /// </summary>
        /// <param name="sw">書き込み先</param>
        /// <param name="summaryText">サマリー</param>
        private void WriteSummary(StreamWriter sw, String summaryText)
        {
            // サマリーに改行が含まれていれば改行
            string[] sumArray = summaryText.Replace("\r\n", "\n").Split('\n');
            // Splitting after turning CRLF into LF gives one CSV line per summary line; a lone CR
            // stays in its piece, which ConvertCsvField then quotes, and "a\r\nb\r\n" yields "a",
            // "b" and a final empty line.
            for (int ite = 0; ite < sumArray.Length; ite++)
            {
                sw.WriteLine(ConvertCsvField(sumArray[ite]));
            }
        }


        /// <summary>
        /// データ定義部を出力する
        /// </summary>
        /// <param name="sw">書き込み先</param>
        protected void WriteDataDefine(StreamWriter sw)
        {
            // A null column list means every column is eligible.
            this.WriteDataDefine(sw, null);
        }
        /// <summary>
        /// データ定義部を出力する
        /// </summary>
        /// <param name="sw">StreamWriter</param>
        /// <param name="outColList">出力対象項目一覧</param>
        protected void WriteDataDefine(StreamWriter sw, List<OutputColumn> outColList)
        {
            // Three lines are built in parallel: csvDataTyp holds type codes from typeDefine,
            // csvDataType holds raw dataUse numbers and csvHeaderFmt holds the header labels.
            string csvDataTyp = string.Empty;
            string csvDataType = string.Empty;
            string csvHeaderFmt = string.Empty;
            EngValueConvert engConvert = null;
            DataView dDataView;
            // Rows are imported into a clone so the added skey column never touches DtEntryDefine;
            // at least 11 definition rows are needed.
            if (stdData.FileType == BaseFileType.AlarmData)
            {
                // 接続部とのデータを合わせる（順番を先頭に）
                DataTable dr = stdData.DtEntryDefine.Clone();
                // ここでコピーを作る
                foreach (DataRow sr in stdData.DtEntryDefine.Rows)
                {
                    dr.ImportRow(sr);
                }
                dr.Columns.Add("skey", typeof(UInt32));
                // skey moves definition rows 9 and 10 to view positions 1 and 2 and shifts rows 1
                // to 8 down by two, giving 0, 9, 10, 1, ..., 8, the same column order WriteData
                // gives the alarm record table.
                dr.Rows[0]["skey"] = 0;
                dr.Rows[9]["skey"] = 1;
                dr.Rows[10]["skey"] = 2;
                dr.Rows[1]["skey"] = 3;
                dr.Rows[2]["skey"] = 4;
                dr.Rows[3]["skey"] = 5;
                dr.Rows[4]["skey"] = 6;
                dr.Rows[5]["skey"] = 7;
                dr.Rows[6]["skey"] = 8;
                dr.Rows[7]["skey"] = 9;
                dr.Rows[8]["skey"] = 10;
                dDataView = dr.DefaultView;
                dDataView.Sort = "skey asc";
            }
            else
            {
                // This is the shared table's DefaultView, so any Sort or RowFilter already set on
                // it also decides the order and set of columns here.
                dDataView = stdData.DtEntryDefine.DefaultView;
            }
            // col is the position in the sorted view; OutputColumn.Index is matched against it and
            // WriteDataRecord uses the same position as the record column index.
            for (int col = 0; col < dDataView.Count; col++)
            {
                if (outColList == null || outColList.Exists(delegate(OutputColumn column) { return column.Index == col; }))
                {
                    DataRow row = dDataView[col].Row;
                    DataUseEnum dataUse = (DataUseEnum)row["dataUse"];
                    // The conversion settings are read from the row's text values; here only their
                    // ConvertFlag is used, to add the '*' marker.
                    engConvert = EngValueConvertHolder.GetInstance(
                        row["dataConvertFlag"].ToString(),
                        row["scale"].ToString(),
                        row["plcValueMax"].ToString(),
                        row["plcValueMin"].ToString(),
                        row["engValueMax"].ToString(),
                        row["engValueMin"].ToString());
                    // プロットデータファイルが存在しない場合は、時刻やシグナルの部分を出力しない
                    if (!this.stdData.IsExistPlotDateFile)
                    {
                        // Without a plot date file, index, sample-index and nanosecond columns are
                        // left out of all three lines; WriteDataRecord skips the same uses so
                        // values stay under their headers.
                        if ((dataUse == DataUseEnum.HsdlDataLoggingIndex) ||
                            (dataUse == DataUseEnum.SpuLoggingDataIndex) ||
                            (dataUse == DataUseEnum.HsdlDataLoggingDateTimeNanosecond) ||
                            (dataUse == DataUseEnum.SpuLoggingDataSampleIndex) ||
                            (dataUse == DataUseEnum.HsdlEventLoggingDateTimeNanosecond))
                        {
                            continue;
                        }
                    }
                    // 再生タイトル情報()は出力しない
					if (dataUse != DataUseEnum.TalsaroLinkDataInfo)
                    {
                        // A separator is added to a line only once it already has content, so the
                        // first field gets no leading comma.
                        if (csvDataTyp != string.Empty) { csvDataTyp += SEPARATOR; }
                        if (csvDataType != string.Empty) { csvDataType += SEPARATOR; }
                        if (csvHeaderFmt != string.Empty) { csvHeaderFmt += SEPARATOR; }

                        // dataUse and dataType are unboxed as ushort, so these DataTable columns
                        // must hold UInt16 values or the cast throws InvalidCastException.
                        csvDataTyp += typeDefine.GetCsvDataTypeInfoColumn((ushort)row["dataUse"], (ushort)row["dataType"]);
                        // CSVに変換式が含まれていることを検索ツール側に伝える。
                        if (engConvert.ConvertFlag != EngValueConvert.ConvetFlagType.NONE)
                        {
                            csvDataTyp += "*";
                        }
                        csvDataType += row["dataUse"];

                        // Trend-type columns get a header from TREND_SIGNAL_DATA_HEADER_STRING, so
                        // colName "Temp", addr "D100" and unit "C" give "Temp: D100[C]"; a comma
                        // in any part makes it a quoted field.
                        if (dataUse == DataUseEnum.HsdlEventLoggingMonitoringData ||
                            dataUse == DataUseEnum.GOTRecipeDeviceValue ||
                            dataUse == DataUseEnum.TalsaroTrendData ||
                            dataUse == DataUseEnum.SpuLoggingDataTrendData)
                        {
                            csvHeaderFmt += ConvertCsvField(
                                String.Format(
                                TREND_SIGNAL_DATA_HEADER_STRING,
                                row["colName"], row["addr"], row["unit"]));
                        }
                        else
                        {
                            csvHeaderFmt += ConvertCsvField(row["colName"].ToString());
                        }
                    }
                }
            }
            // The three lines are written even when no column qualified, giving three empty lines.
            engConvert = null;

            sw.WriteLine(csvDataTyp);
            sw.WriteLine(csvDataType);
            sw.WriteLine(csvHeaderFmt);
        }

        /// <summary>
        /// データ出力本体部を出力する
        /// </summary>
        /// <param name="sw">書き込み先</param>
        protected void WriteDataRecord(StreamWriter sw, DataTable recData)
        {
            // No column filter and decimal signal display, so no decimal format is passed on.
            this.WriteDataRecord(sw, recData, null, Talsaro.App.Common.Define.DISP_FORM_OF_SIGNAL_VALUE.DEC);
        }
        /// <summary>
        /// データ出力本体部を出力する
        /// </summary>
        /// <param name="sw">StreamWriter</param>
        /// <param name="outColList">出力対象項目一覧</param>
        /// <param name="signalFormat">信号表示形式</param>
        protected void WriteDataRecord(StreamWriter sw, DataTable recData, List<OutputColumn> outColList, Talsaro.App.Common.Define.DISP_FORM_OF_SIGNAL_VALUE signalFormat)
        {
            // Text written instead of a trend value when the row's error code is non-zero.
            string signalLabel = HistMessageUtil.GetResString("VIEWER_KESSOKU_LABEL");
            string lineData;
            EngValueConvert engConvert = null;
            // A second view over the definitions sorted by dataUse, used only to Find the seconds
            // column for trend collect time by its dataUse code.
            DataView dataView_temp = new DataView(stdData.DtEntryDefine);

            //初回始端の出力順番を直さないといけないので対応
            dataView_temp.Sort = ("dataUse");
            DataView viewData;
            // Same skey reordering as WriteDataDefine, so the definitions line up with an alarm
            // record table whose columns 9 and 10 were moved to positions 1 and 2.
            if (stdData.FileType == BaseFileType.AlarmData)
            {
                // 接続部とのデータを合わせる（順番を先頭に）
                DataTable dr = stdData.DtEntryDefine.Clone();
                // ここでコピーを作る
                foreach (DataRow sr in stdData.DtEntryDefine.Rows)
                {
                    dr.ImportRow(sr);
                }
                dr.Columns.Add("skey", typeof(int));
                dr.Rows[0]["skey"] = 0;
                dr.Rows[9]["skey"] = 1;
                dr.Rows[10]["skey"] = 2;
                dr.Rows[1]["skey"] = 3;
                dr.Rows[2]["skey"] = 4;
                dr.Rows[3]["skey"] = 5;
                dr.Rows[4]["skey"] = 6;
                dr.Rows[5]["skey"] = 7;
                dr.Rows[6]["skey"] = 8;
                dr.Rows[7]["skey"] = 9;
                dr.Rows[8]["skey"] = 10;
                viewData = dr.DefaultView;
                viewData.Sort = "skey asc";
            }
            else
            {
                viewData = stdData.DtEntryDefine.DefaultView;
            }

            // One CSV line per record row; values are read from recData by the view position col,
            // so recData's column order must match the sorted definitions.
            for (int rows = 0; rows < recData.Rows.Count; rows++)
            {
                lineData = string.Empty;
                // Set by an error code column and read by later trend columns of the same row, so
                // the error code column must come before the trend values it governs.
                Boolean isKessoku = false;
                // True when every column so far produced empty text, so the next column still gets
                // its separator and keeps its position.
                Boolean hasLine = false;
                // ラベル名が入っているため、ここで初期化が必要
                for (int col = 0; col < viewData.Count; col++)
                {
                    OutputColumn outputCol = null;
                    // With a column list, columns not in it are skipped and the matched entry
                    // supplies the decimal format used below.
                    if (outColList != null)
                    {
                        outputCol =
                            outColList.Find(
                            delegate(OutputColumn column) { return column.Index == col; });
                        if (outputCol == null)
                        {
                            continue;
                        }
                    }

                    DataUseEnum dataUse = (DataUseEnum)viewData[col].Row["dataUse"];
                    // Same skip rule as WriteDataDefine, keeping values under their headers.
                    if (!this.stdData.IsExistPlotDateFile &&
                        ((dataUse == DataUseEnum.HsdlDataLoggingIndex) ||
                         (dataUse == DataUseEnum.SpuLoggingDataIndex) ||
                         (dataUse == DataUseEnum.HsdlDataLoggingDateTimeNanosecond) ||
                         (dataUse == DataUseEnum.SpuLoggingDataSampleIndex) ||
                         (dataUse == DataUseEnum.HsdlEventLoggingDateTimeNanosecond)))
                    {
                        continue;
                    }
                    string colName = viewData[col].Row["colName"].ToString();
                    // Unboxed as ushort, so the dataType column must store UInt16 values.
                    ushort dataType = (ushort)viewData[col].Row["dataType"];
                    engConvert = EngValueConvertHolder.GetInstance(
                        viewData[col].Row["dataConvertFlag"].ToString(),
                        viewData[col].Row["scale"].ToString(),
                        viewData[col].Row["plcValueMax"].ToString(),
                        viewData[col].Row["plcValueMin"].ToString(),
                        viewData[col].Row["engValueMax"].ToString(),
                        viewData[col].Row["engValueMin"].ToString());

                    // The separator comes before the value, so a column that adds nothing still
                    // leaves an empty field; if the first column yields nothing, hasLine makes the
                    // second start with a comma, giving ",b" rather than "b".
                    if (lineData != string.Empty || hasLine == true) { lineData = lineData + SEPARATOR; }
                    switch (dataUse)
                    {
                        case DataUseEnum.TalsaroTrendCollectTimeSecond:
                        case DataUseEnum.TalsaroAlarmDetectTimeSecond:
                        case DataUseEnum.TalsaroAlarmRevertTimeSecond:
                        case DataUseEnum.TalsaroAlarmConfirmedTimeSecond:
                            // Converted to local time by DateUtil and written as yyyy/MM/dd
                            // HH:mm:ss without milliseconds, which a following millisecond column
                            // supplies.
                            DateTime datetimeDate1 = DateUtil.ConvertToLocalDateTime((DateTime)recData.Rows[rows][col]);
                            lineData = lineData + ConvertCsvField(String.Format("{0:yyyy/MM/dd}", datetimeDate1) + String.Format(" {0:HH:mm:ss}", datetimeDate1));
                            break;
                        case DataUseEnum.TalsaroTrendCollectTimeMillisecond:
                        case DataUseEnum.TalsaroAlarmDetectTimeMillisecond:
                        case DataUseEnum.TalsaroAlarmRevertTimeMilliecond:
                        case DataUseEnum.TalsaroAlarmConfirmedTimeMillisecond:
                            int msColumnIndex = -1;    // mili second column index

                            // Only the trend collect millisecond column looks up its seconds
                            // column by dataUse in the dataUse-sorted view, and the index Find
                            // returns is used as the record column to null-check.
                            if (dataUse == DataUseEnum.TalsaroTrendCollectTimeMillisecond)
                            {
                                msColumnIndex = dataView_temp.Find(((UInt16)DataUseEnum.TalsaroTrendCollectTimeSecond).ToString());
                            }
                            else
                            {
                                // Prev column must be time column
                                msColumnIndex = col - 1;
                            }

                            // Milliseconds are written only when that seconds column holds a
                            // value, padded to three digits, e.g. 7 ms gives "007"; otherwise the
                            // field stays empty.
                            if (!recData.Rows[rows].IsNull(msColumnIndex))
                            {
                                lineData += ConvertCsvField(((DateTime)recData.Rows[rows][col]).Millisecond.ToString().PadLeft(3, '0'));
                            }
                            break;
                        case DataUseEnum.TalsaroTrendErrorCode:
                            // A non-zero code marks the row so later trend columns print the label
                            // instead of a value; the stored value must be a boxed int.
                            isKessoku = (((int)recData.Rows[rows][col]) != 0);
                            // "dataflag" output
                            lineData += ConvertCsvField(recData.Rows[rows][col].ToString());
                            break;
                        case DataUseEnum.TalsaroTrendData:
                        case DataUseEnum.GOTDataTrendData:
                            string colorDataStr = string.Empty;
                            // Otherwise the value is formatted through ToDispSignalValueString
                            // with the column's engineering conversion and optional decimal
                            // format.
                            if (isKessoku)
                            {
                                colorDataStr = signalLabel;
                            }
                            else
                            {
                                colorDataStr = GraphPlotInfo.ToDispSignalValueString(
                                    StdDataConverter.ConvertTrendDataObject(recData.Rows[rows][col]),
                                    StdDataConverter.GetDatatype(dataType),
                                    signalFormat, true,
                                    outputCol != null ? outputCol.DecimalFormat : string.Empty,
                                    engConvert);
                            }
                            lineData += ConvertCsvField(colorDataStr);
                            break;
                        case DataUseEnum.GOTAlarmExtLevel:
                            // Written without CSV escaping.
                            lineData += StdDataConverter.GetAlarmLevelString(recData.Rows[rows][col].ToString());
                            break;
                        case DataUseEnum.GOTAlarmConfirmDate:
                        case DataUseEnum.GOTAlarmExtConfirmDate:
                            // A null confirm date leaves an empty field; otherwise only the time
                            // of day is written.
                            if (!recData.Rows[rows].IsNull(col))
                            {
                                DateTime alarmAckAndEndTime = (DateTime)recData.Rows[rows][col];
                                lineData += alarmAckAndEndTime.ToString("HH:mm:ss");
                            }
                            break;
                        case DataUseEnum.GOTAlarmIncreaseTime:
                        case DataUseEnum.GOTAlarmExtDownIncreaseTime:
                        case DataUseEnum.GOTAlarmExtDownTime:
                            // Null leaves an empty field; otherwise the DateTime is rendered as an
                            // accumulated duration by GetAccumulateTimeString.
                            if (!recData.Rows[rows].IsNull(col))
                            {
                                DateTime diOnTimeAccumu = (DateTime)recData.Rows[rows][col];
                                lineData += StdDataConverter.GetAccumulateTimeString(diOnTimeAccumu);
                            }
                            break;
                        case DataUseEnum.GOTDataLogEnabledFlug:
                            // Bytes are written as uppercase hex without escaping, e.g. {0x0A,
                            // 0xFF} gives "0AFF".
                            lineData += ByteArrayToString(recData.Rows[rows][col] as byte[]);
                            break;
                        case DataUseEnum.HsdlDataLoggingTrendData:
                        case DataUseEnum.SpuLoggingDataTrendData:
                        case DataUseEnum.DbTrendData:
                        case DataUseEnum.DbEventData:
                            Define.DATA_TYPE dataType_enum = StdDataConverter.GetDatatype(dataType);
                            object valueObj = null;
                            // String values are passed through as stored while other types are
                            // converted first; no engineering conversion is applied in this
                            // branch.
                            if (dataType_enum == Define.DATA_TYPE.STRING)
                            {
                                valueObj = recData.Rows[rows][col];
                            }
                            else
                            {
                                valueObj = StdDataConverter.ConvertTrendDataObject(recData.Rows[rows][col]);
                            }
                            string data = GraphPlotInfo.ToDispSignalValueString(
                                valueObj, dataType_enum, signalFormat,
                                true,
                                outputCol != null ? outputCol.DecimalFormat : string.Empty);

                            data = ConvertCsvField(data);
                            lineData = lineData + data;

                            break;
                        case DataUseEnum.HsdlDataLoggingDateTimeNanosecond:
                        case DataUseEnum.HsdlEventLoggingDateTimeNanosecond:
                        case DataUseEnum.SpuLoggingDataNanoSecond:
                        case DataUseEnum.DbTrendDateTimeNanosecond:
                            // D9 pads the integer to nine digits, e.g. 1500 gives "000001500"; the
                            // stored value must be an integer type for this format.
                            lineData += String.Format("{0:D9}", recData.Rows[rows][col]);
                            break;
                        case DataUseEnum.HsdlDataLoggingDateTimeSecond:
                            // Written with the culture-dependent DateTime.ToString, and the next
                            // record column is then read as a nanosecond count to append
                            // milliseconds.
                            DateTime yymdDate = (DateTime)recData.Rows[rows][col];
                            lineData += ConvertCsvField(yymdDate.ToString());

                            int nextCol = col + 1;
                            string yymdMil = String.Empty;
                            if (!recData.Rows[rows].IsNull(nextCol) &&
                                UInt32.TryParse(recData.Rows[rows][nextCol].ToString(), out uint nextColUint))
                            {
                                // Dividing by 10^6 and truncating turns nanoseconds into
                                // milliseconds, e.g. 123456789 gives ".123" and 5000000 gives
                                // ".005"; a null or non-numeric next column appends nothing.
                                if (UInt32.TryParse(Math.Truncate((double)nextColUint / Math.Pow(10.0, 6.0)).ToString(), out nextColUint))
                                {
                                    yymdMil = "." + nextColUint.ToString().PadLeft(3, '0');
                                }
                            }
                            lineData += yymdMil;
                            break;
                        // This column has no header in WriteDataDefine, so trimming drops the
                        // separator just added for it; TrimEnd removes every trailing comma, so
                        // "a,,," becomes "a".
                        case DataUseEnum.TalsaroLinkDataInfo:
                            //再生タイトル情報の改行分削除
                            lineData = lineData.TrimEnd(SEPARATOR.ToCharArray());
                            break;
                        default:
                            string data2 = string.Empty;
                            // Binary columns are formatted as binary without a decimal format or
                            // conversion.
                            if (StdDataConverter.GetDatatype(dataType) == Define.DATA_TYPE.BINARY)
                            {
                                data2 = GraphPlotInfo.ToDispSignalValueString(
                                    recData.Rows[rows][col], Define.DATA_TYPE.BINARY,
                                    signalFormat, true,
                                    string.Empty);
                            }
                            else
                            {
                                // Unconverted values use plain ToString; converted values are
                                // scaled by engConvert and formatted with the column's decimal
                                // format when one was given.
                                if (engConvert.ConvertFlag == EngValueConvert.ConvetFlagType.NONE)
                                {
                                    // 規程値変換不要。
                                    data2 = recData.Rows[rows][col].ToString();
                                }
                                else
                                {
                                    // 規程値変換アリ。書式に従ってフォーマットする。
                                    object engValueObj = StdDataConverter.ConvertTrendDataObject(recData.Rows[rows][col]);

                                    data2 = GraphPlotInfo.ToDispSignalValueString(
                                        engValueObj, StdDataConverter.GetDatatype(dataType), signalFormat,
                                        true,
                                        outputCol != null ? outputCol.DecimalFormat : string.Empty,
                                        engConvert);
                                }
                            }

                            // "obj" output
                            data2 = ConvertCsvField(data2);
                            lineData = lineData + data2;

                            break;
                    }
                    // Reset for each column and set again only while the line is still empty, so
                    // an empty leading field still keeps the next separator.
                    hasLine = false;
                    if (lineData == String.Empty)
                    {
                        if (!this.stdData.IsExistPlotDateFile)
                        {
                            if ((dataUse == DataUseEnum.HsdlDataLoggingIndex) ||
                                (dataUse == DataUseEnum.SpuLoggingDataIndex) ||
                                (dataUse == DataUseEnum.HsdlDataLoggingDateTimeNanosecond) ||
                                (dataUse == DataUseEnum.SpuLoggingDataSampleIndex) ||
                                (dataUse == DataUseEnum.HsdlEventLoggingDateTimeNanosecond))
                            {
                                hasLine = false;
                                continue;
                            }
                        }
                        hasLine = true;
                    }
                }
                engConvert = null;
                // Written even if every column was skipped, giving an empty line for that row.
                sw.WriteLine(lineData);
            }
        }

        /// <summary>
        /// 文字列を16桁まで空白で埋め、末尾に「:」を付加する。
        /// </summary>
        /// <param name="s">対象の文字列</param>
        private string TrimResourceTitle(string s)
        {
            // Labels shorter than 16 characters are padded; longer ones are left whole, so the
            // colon then follows them directly.
            return s.PadRight(16, ' ') + ":";
        }

        /// <summary>
        /// CSVのセルに書くため、“を追加したり括ったりしたものにする。
        /// </summary>
        /// <param name="s">目的の文字列</param>
        /// <returns>CSVのフィールドにしたもの</returns>
        public static string ConvertCsvField(string s)
        {
            // s must not be null, since IndexOf is called on it.
            string returnStr = s;
            // ⇒ ， ⇒ CR ⇒ LF
            if ((returnStr.IndexOf('"') > -1)
                || (returnStr.IndexOf(',') > -1)
                || (returnStr.IndexOf('\r') > -1)
                || (returnStr.IndexOf('\n') > -1)
                || returnStr.StartsWith(" ")
                || returnStr.StartsWith("\t")
                || returnStr.EndsWith(" ")
                || returnStr.EndsWith("\t"))
            {
                // Embedded quotes are doubled before wrapping, e.g. a"b becomes "a""b"; text with
                // only a leading or trailing space or tab is quoted too, so the whitespace
                // survives.
                if (returnStr.IndexOf('"') > -1)
                {
                    returnStr = returnStr.Replace("\"", "\"\"");
                }
                returnStr = "\"" + returnStr + "\"";
            }

            return returnStr;
        }

        /// <summary>
        /// バイト配列を文字列化する(1バイトごとに２桁の文字列に変換)
        /// </summary>
        /// <param name="byteArr">1バイトごとに２桁の文字列に変換</param>
        /// <returns>16進数文字列</returns>
        public static string ByteArrayToString(Byte[] byteArr)
        {
            StringBuilder strBuf = new StringBuilder();
            // byteArr must not be null; an empty array gives an empty string.
            foreach (Byte byteData in byteArr)
            {
                strBuf.Append(byteData.ToString("X2"));
            }
            return strBuf.ToString();
        }
    }
}
