/*
 * Writes trend data exports as delimited text: a block of info lines, three column-definition
 * lines, then one record line per plot, all to the caller's StreamWriter. Callers run
 * setSummaryInfo before WriteBlock, then call WriteDefine, then WriteRecord for each plot. Columns
 * come in a fixed order: first the meta entries from HistBatchCSVEntries, then one column per
 * signal. The signal columns are either the IDs in the search condition's showSignalList that
 * match a configured SignalID, or every configured signal. GetCsvSignalCount, WriteDataDefine and
 * WriteRecord each repeat the same ID matching, which lets the header padding, the definition
 * lines and the records line up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using Talsaro.App.Common;
using Talsaro.App.DataManagerTypes;
using Talsaro.App.DataManagerUtility;
using Talsaro.Utility.Log;
using static Talsaro.App.Common.EngValueConvert;
using Define = Talsaro.App.Common.Define;
using LogWriter = Talsaro.Utility.Log.LogWriter;

namespace Talsaro.App.HistManager
{
    /// <summary>
    /// CSVファイル出力時に使用するメソッドを集約したクラス
    /// CSVグラフ連結対応
    /// </summary>
    public class HistBatchCSVWriter
    {
        #region プロパティ
        protected ArrayList plotList;
        protected GroupConfig gc;
        protected string SEPARATOR;
        /// <summary>
        /// setSummaryInfo builds this, for example "A.bin + B.bin" for two joined sources, and it
        /// is printed on the FileName info line.
        /// </summary>
        string binFileString = string.Empty;
        string primaryLotNumberResourceString = string.Empty;
        string primaryLotTypeResourceString = string.Empty;

        /// <summary>
        /// These are parallel lists with one entry per source, where index 0 is the primary.
        /// WriteInfoBlock reads both lists at the same index, so setSummaryInfo always adds to them
        /// in pairs.
        /// </summary>
        List<string> primaryLotNumberList = new List<string>();
        List<string> primaryLotTypeList = new List<string>();

        private string TREND_SIGNAL_DATA_HEADER_STRING;
        /// <summary>
        /// setSummaryInfo sets this when a second source is present, and it makes WriteInfoBlock
        /// print lot entries after the first.
        /// </summary>
        private bool IsConnectFlg;

        /// <summary>
        /// The search condition decides which signal columns appear and the display form used to
        /// format signal values.
        /// </summary>
        protected SearchCondition searchCond;
        protected HistBatchCSVEntries csvEntries;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ.
        /// アプリケーションが指定するコンストラクタ.
        /// </summary>
        /// <param name="gc"></param>
        /// <param name="dispForm"></param>
        /// <param name="arrayList"></param>
        public HistBatchCSVWriter(GroupConfig gc, Define.DISP_FORM_OF_SIGNAL_VALUE dispForm, int[] arrayList)
        {
            // With a non-null arrayList, only those signal IDs become columns. A null arrayList
            // makes every later selection fall back to all configured signals.
            this.gc = gc;
            IsConnectFlg = false;

            // 指定したデータ表記形態と信号リストだけを一つの検索条件にまとめます。
            // 指定されていないデータ表記形態はここでは対応しません。
            this.searchCond = new SearchCondition();
            this.searchCond.targetAllSignals = false;
            this.searchCond.showSignalList = arrayList;
            this.searchCond.dispForm = dispForm;

            // Both the separator and the signal name format are taken from StdCsvWriter, so this
            // output matches its formatting.
            this.SEPARATOR = StdCsvWriter.SEPARATOR;
            this.TREND_SIGNAL_DATA_HEADER_STRING = StdCsvWriter.TREND_SIGNAL_DATA_HEADER_STRING;

            csvEntries = new HistBatchCSVEntries(gc);
        }

        /// <summary>
        /// 呼び出し元（トレンドグラフ）が指定するコンストラクタ.
        /// </summary>
        /// <param name="gc"></param>
        /// <param name="searchCond"></param>
        public HistBatchCSVWriter(GroupConfig gc, SearchCondition searchCond)
        {
            // The caller's search condition is used as given, including its targetAllSignals and
            // dispForm.
            this.gc = gc;
            this.searchCond = searchCond;
            IsConnectFlg = false;

            this.SEPARATOR = StdCsvWriter.SEPARATOR;
            this.TREND_SIGNAL_DATA_HEADER_STRING = StdCsvWriter.TREND_SIGNAL_DATA_HEADER_STRING;

            csvEntries = new HistBatchCSVEntries(gc);
        }
        #endregion

        #region プロットリスト
        /// <summary>
        /// 出力対象のプロットリストを指定する.
        /// </summary>
        /// <param name="plotlist"></param>
        public void setPlotList(ArrayList plotlist)
        {
            this.plotList = plotlist;
        }

        #endregion

        #region ブロック保存
        /// <summary>
        /// 半角スペース区切りで出力の為、ヘッダ項目分のコンマ調整不要
        /// </summary>
        /// <param name="csvWriter"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="interval"></param>
        public void WriteBlock(StreamWriter csvWriter, string startDate, string endDate, int interval)
        {
            WriteInfoBlock(csvWriter, startDate, endDate, interval);
        }
        /// <summary>
        /// Info lines are written as single text items. When Define.CSV_HEADER_ARRANGE_COMMAS is
        /// on, each line is padded with commas up to the data column count.
        /// </summary>
        private void WriteInfoBlock(StreamWriter csvWriter, string startDate, string endDate, int interval)
        {
            int headerDataCount = 0; // dataのカラム数を保持
            // 現在のrecordのカラム数に合わせるため。スプレッドシートではカンマ出力では列ができないので半角スペースで区切っている
            if(Define.CSV_HEADER_ARRANGE_COMMAS)
            {
                // ここで仮にdataの項目を入れておき、後でarrangeする
                List<EntryDefine> temp = csvEntries.GetOutputEntries();
                // For example, 4 meta entries and 3 matched signals give 7 columns. When comma
                // arrangement is off, the count stays 0 and no padding is added.
                headerDataCount = temp.Count + GetCsvSignalCount();

            }
            // This line counts as two items, so with 7 columns it gets 5 commas. Blank lines are
            // counted as one item and get 6.
            csvWriter.WriteLine(ArrangeHeaderComma("[TALSARO_TREND],2", 2, headerDataCount));
            csvWriter.WriteLine(ArrangeHeaderComma("", 0, headerDataCount));
            csvWriter.WriteLine(ArrangeHeaderComma("Product         :Talsaro", 1, headerDataCount));
            csvWriter.WriteLine(ArrangeHeaderComma("GroupName       :" + gc.GroupName, 1, headerDataCount));
            csvWriter.WriteLine(ArrangeHeaderComma("FileType        :TrendData", 1, headerDataCount));
            csvWriter.WriteLine(ArrangeHeaderComma("FileName        :" + binFileString, 1, headerDataCount));
            csvWriter.WriteLine(ArrangeHeaderComma("Begin time      :" + startDate, 1, headerDataCount));
            csvWriter.WriteLine(ArrangeHeaderComma("End time        :" + endDate, 1, headerDataCount));
            // Intervals above 120 are divided by 1000 and printed with up to two decimals; for
            // example, 1500 prints 1.5. Intervals of 120 or less are printed unchanged.
            if (interval > 120)
            {
                double doubleinterval = (double)interval / 1000;
                csvWriter.WriteLine(ArrangeHeaderComma("Thinning interval(sec):" + doubleinterval.ToString("##0.##"), 1, headerDataCount));
            }
            else
            {
                csvWriter.WriteLine(ArrangeHeaderComma("Thinning interval(sec):" + interval.ToString(), 1, headerDataCount));
            }
            csvWriter.WriteLine(ArrangeHeaderComma("", 0, headerDataCount));

            // The lot line labels come either from the language XML file or from the configured
            // strings.
            getResourceString(out primaryLotNumberResourceString, out primaryLotTypeResourceString);
            
            // setSummaryInfo must have run first. With empty lists, lotCount is 0 and the first
            // lot line below would index into zero-length arrays.
            int lotCount = primaryLotTypeList.Count;
            string[] lotTypeData = new string[lotCount];
            string[] lotNumberData = new string[lotCount];

            for (int i = 0; i < lotCount; i++)
            {
                // Null or empty entries become empty strings, and trailing spaces are trimmed from
                // the others.
                if (string.IsNullOrEmpty(primaryLotTypeList[i]))
                    lotTypeData[i] = string.Empty;
                else
                    lotTypeData[i] = primaryLotTypeList[i].TrimEnd();

                if (string.IsNullOrEmpty(primaryLotNumberList[i]))
                    lotNumberData[i] = string.Empty;
                else
                    lotNumberData[i] = primaryLotNumberList[i].TrimEnd();
            }

            // 接続を１接続以上行った場合Primary Lot Numberが１件の場合も、複数件の場合もPrimary Lot Numberを出力
            csvWriter.WriteLine(ArrangeHeaderComma(primaryLotNumberResourceString + lotNumberData[0], 1, headerDataCount));
            // The primary lot number and type are always written, even when they are empty.
            csvWriter.WriteLine(ArrangeHeaderComma(primaryLotTypeResourceString + lotTypeData[0], 1, headerDataCount));

            // 接続を行った場合
            if (IsConnectFlg)
            {
                // Each extra source gets a "-----" separator line followed by its own lot number
                // and type lines.
                for (int i = 1; i < lotCount; i++)
                {
                    csvWriter.WriteLine(ArrangeHeaderComma("-----", 1, headerDataCount));
                    csvWriter.WriteLine(ArrangeHeaderComma(primaryLotNumberResourceString + lotNumberData[i], 1, headerDataCount));
                    csvWriter.WriteLine(ArrangeHeaderComma(primaryLotTypeResourceString + lotTypeData[i], 1, headerDataCount));
                }
            }

            csvWriter.WriteLine(ArrangeHeaderComma("", 0, headerDataCount));
        }


        /// <summary>
        /// resourceファイルからPrimary Lot TypeとPrimary Lot Numberの文字列を取得するメソッド.
        /// </summary>
        /// <param name="lotNo"></param>
        /// <param name="lotType"></param>
        private void getResourceString(out string lotNo, out string lotType)
        {
            // Both outputs start empty, so a caller still gets values if a later step throws.
            lotNo = string.Empty;
            lotType = string.Empty;

            // The XML file is looked up in the application directory. A Japanese UI culture (LCID
            // 1041) picks the _ja file; every other culture picks the _en file.
            string appDir = FileController.GetAppDirectory();
            string xmlFilePath;

            // Thread.CurrentThread.CurrentUICulture.LCIDを使用することにしました。
            // 他の案としてCurrentUICultureを使用する方法もありました。
            if (Thread.CurrentThread.CurrentUICulture.LCID == 1041)
            {
                xmlFilePath = Path.Combine(appDir, "ItemNameList_ja.xml");
            }
            else
            {
                xmlFilePath = Path.Combine(appDir, "ItemNameList_en.xml");
            }
            DataSet xmlDs = new DataSet();
            StreamReader sr = new System.IO.StreamReader(xmlFilePath, System.Text.Encoding.Default);
            XmlReaderSettings xmlSettings = new XmlReaderSettings();
            // DTDs are skipped and no resolver is set, so reading the file does not fetch external
            // resources.
            xmlSettings.DtdProcessing = DtdProcessing.Ignore;
            xmlSettings.XmlResolver = null;
            xmlDs.ReadXml(XmlReader.Create(sr, xmlSettings));

            // ファイル出力に設定値があるかどうかで判定
            if (Define.LOT_NUMBER_STRING == null)
            {
                // The label is read from the primaryLotNumber column of the first row in the
                // "resources" table.
                lotNo = xmlDs.Tables["resources"].Rows[0]["primaryLotNumber"].ToString();
            }
            else
            {
                // When a configured string exists, the label is the PRIMARY_MSG resource text,
                // then that string, then a colon. The lot value is appended right after the colon
                // on the info line.
                lotNo = string.Format("{0}{1}:", HistMessageUtil.GetResString("PRIMARY_MSG"), Define.LOT_NUMBER_STRING);
            }

            // ファイル出力に設定値があるかどうかで判定
            if (Define.LOT_TYPE_STRING == null)
            {
                lotType = xmlDs.Tables["resources"].Rows[0]["primaryLotType"].ToString();
            }
            else
            {
                lotType = string.Format("{0}{1}:", HistMessageUtil.GetResString("PRIMARY_MSG"), Define.LOT_TYPE_STRING);
            }


            // The reader is only closed after both labels have been read.
            if (sr != null)
            {
                sr.Close();
            }
        }
        #endregion

        #region データ定義書き込み
        /// <summary>
        /// CSVの1行目（信号名）、2行目（信号種別）、3行目（列名）の書き込みを行う.
        /// </summary>
        /// <param name="csvWriter"></param>
        public void WriteDefine(StreamWriter csvWriter)
        {
            WriteDataDefine(csvWriter);
        }

        /// <summary>
        /// Each block added to jaggedData is three parallel lines: data type, data use code and
        /// column name. WriteJaggedLine later joins line i of every block into one output line.
        /// </summary>
        private void WriteDataDefine(StreamWriter csvWriter)
        {
            List<List<List<string>>> jaggedData = new List<List<List<string>>>();

            // メタヘッダ
            List<EntryDefine> outputEntries = this.csvEntries.GetOutputEntries();
            // The meta columns and the signal columns share one type definition.
            IFileTypeDefine typeDefine = csvEntries.GetFileTypeDefine();
            SignalConfig lotNoSc = this.gc.LotNumberSignalConfig;
            SignalConfig lotTypeSc = this.gc.LotTypeSignalConfig;
            // The meta block comes first, so its columns lead every definition line, just as they
            // lead each record.
            List<List<string>> temp = MakeDataDefineExceptTrend(outputEntries, typeDefine, lotNoSc, lotTypeSc);
            jaggedData.Add(temp);

            // 信号メタヘッダ
            if (!searchCond.targetAllSignals && searchCond.showSignalList != null)
            {
                // Each listed ID is matched against the configured signals. An ID with no match
                // adds no column, and an ID listed twice adds two.
                for (int i = 0; i < searchCond.showSignalList.Length; i++)
                {
                    bool exist = false;
                    int signalId = searchCond.showSignalList[i];
                    SignalConfig sc = null;
                    // 引数で指定した項目を出力。指定がない場合は出力しない
                    for (int j = 0; j < gc.SignalCount; j++)
                    {
                        sc = gc.GetSignalConfigByIndex(j);
                        if (sc != null && signalId == sc.SignalID)
                        {
                            exist = true;
                            break;
                        }
                    }
                    if (exist)
                    {
                        // Every signal column uses the same trend data use from the entries.
                        DataUseEnum dataUse = csvEntries.GetDataUseOfTrend();
                        List<List<string>> temp2 = MakeDataDefineOfTrend(dataUse, sc, typeDefine);
                        jaggedData.Add(temp2);
                    }
                }
            }
            else
            {
                // Without a selection, every configured signal gets a column, in configuration
                // order.
                for (int signalIndex = 0; signalIndex < gc.SignalCount; signalIndex++)
                {
                    DataUseEnum dataUse = csvEntries.GetDataUseOfTrend();
                    SignalConfig sc = this.gc.GetSignalConfigByIndex(signalIndex);
                    List<List<string>> temp2 = MakeDataDefineOfTrend(dataUse, sc, typeDefine);
                    jaggedData.Add(temp2);
                }
            }

            WriteJaggedLine(csvWriter, jaggedData);

        }
        #endregion

        #region ヘッダー作成
        /// <summary>
        /// This produces three lines with one item per output entry. Line one is the type from the
        /// file type definition, line two is the numeric data use, and line three is the column
        /// name.
        /// </summary>
        private List<List<string>> MakeDataDefineExceptTrend(List<EntryDefine> outputEntries, IFileTypeDefine typeDefine, SignalConfig lotNoSc, SignalConfig lotTypeSc)
        {
            List<string> dataList = new List<string>();
            List<string> uselineList = new List<string>();
            List<string> namelineList = new List<string>();
            for (int i = 0; i < outputEntries.Count; i++)
            {
                DataUseEnum dataUse = outputEntries[i].DataUse;
                // The data use and data type are passed to the type definition as ushort codes.
                dataList.Add(typeDefine.GetCsvDataTypeInfoColumn((ushort)outputEntries[i].DataUse, (ushort)outputEntries[i].DataType));
                uselineList.Add(((ushort)outputEntries[i].DataUse).ToString());

                // 必要だったらサブ関数に出力
                #region サブヘッダー
                switch (dataUse)
                {
                    case DataUseEnum.TalsaroTrendLotNo:
                        // Lot number and lot type columns are named with the trend signal format
                        // from their signal configs, not with the entry's column name.
                        namelineList.Add(ConvertCsvField(string.Format(this.TREND_SIGNAL_DATA_HEADER_STRING, lotNoSc.SignalName, lotNoSc.DeviceAddress, lotNoSc.Unit)));
                        if (lotNoSc.ConvertFlag != ConvetFlagType.NONE)
                        {
                            // A trailing "*" on the type item marks a signal whose configured
                            // conversion flag is not NONE.
                            dataList[i] += "*";
                        }
                        break;
                    case DataUseEnum.TalsaroTrendLotType:
                        namelineList.Add(ConvertCsvField(string.Format(this.TREND_SIGNAL_DATA_HEADER_STRING, lotTypeSc.SignalName, lotTypeSc.DeviceAddress, lotTypeSc.Unit)));
                        if (lotTypeSc.ConvertFlag != ConvetFlagType.NONE)
                        {
                            dataList[i] += "*";
                        }
                        break;

                    default:
                        // All other entries use their own column name after CSV field conversion.
                        namelineList.Add(ConvertCsvField(outputEntries[i].ColName));
                        break;
                }
                #endregion
            }

            List<List<string>> jaggedData = new List<List<string>>();

            jaggedData.Add(dataList);
            jaggedData.Add(uselineList);
            jaggedData.Add(namelineList);
            return jaggedData;
        }
        /// <summary>
        /// This produces a single-column block for one signal. Its type is the signal's
        /// DataTypeString, with "*" added when a conversion flag is set.
        /// </summary>
        private List<List<string>> MakeDataDefineOfTrend(DataUseEnum dataUse, SignalConfig sc, IFileTypeDefine typeDefine)
        {
            List<string> dataList = new List<string>();
            List<string> uselineList = new List<string>();
            List<string> namelineList = new List<string>();

            // 変換フラグは設定ファイルからの読み出しに変更
            if (sc.ConvertFlag == ConvetFlagType.NONE)
            {
                dataList.Add(sc.DataTypeString);
            }
            else
            {
                dataList.Add(sc.DataTypeString + "*");
            }
            // The data use is written as its numeric code, matching the meta block.
            uselineList.Add(((ushort)dataUse).ToString());

            // Trend data uses get the full trend header format built from name, device address and
            // unit; other uses get the plain signal name.
            if (dataUse == DataUseEnum.TalsaroTrendData || dataUse == DataUseEnum.SpuLoggingDataTrendData)
            {
                namelineList.Add(ConvertCsvField(string.Format(this.TREND_SIGNAL_DATA_HEADER_STRING, sc.SignalName, sc.DeviceAddress, sc.Unit)));
            }
            else
            {
                namelineList.Add(ConvertCsvField(sc.SignalName));
            }

            List<List<string>> jaggedData = new List<List<string>>();

            jaggedData.Add(dataList);
            jaggedData.Add(uselineList);
            jaggedData.Add(namelineList);
            return jaggedData;
        }
        /// <summary>
        /// This counts the signal columns the same way WriteDataDefine selects them, so the padding
        /// in WriteInfoBlock matches the definition lines. A duplicated ID is counted twice, and an
        /// unmatched ID is not counted.
        /// </summary>
        private int GetCsvSignalCount()
        {
            int ret = 0;
            if (!searchCond.targetAllSignals && searchCond.showSignalList != null)
            {
                foreach (int signalId in searchCond.showSignalList)
                {
                    SignalConfig sc = null;
                    // 引数で指定した項目を出力。指定がない場合は出力しない
                    for (int i = 0; i < gc.SignalCount; i++)
                    {
                        sc = gc.GetSignalConfigByIndex(i);
                        if (sc != null && signalId == sc.SignalID)
                        {
                            ret++;
                            break;
                        }
                    }
                }
            }
            else
            {
                ret = gc.SignalCount;
            }
            return ret;
        }
        #endregion

        #region CSV出力本体
        /// <summary>
        /// ヘッダーを出力する際の列数合わせ
        /// </summary>
        /// <param name="headerStr"></param>
        /// <param name="headerItemCount"></param>
        /// <param name="dataItemCount"></param>
        /// <returns></returns>
        private string ArrangeHeaderComma(string headerStr, int headerItemCount, int dataItemCount)
        {
            // Returns headerStr with enough commas that it spans dataItemCount columns. For
            // example, ("x", 1, 7) gives "x,,,,,,", and a headerItemCount of 0 is treated as 1.
            string ret = headerStr;
            if(headerItemCount == 0) { headerItemCount = 1; }
            if(Define.CSV_HEADER_ARRANGE_COMMAS)
            {
                if (headerItemCount < dataItemCount)
                {
                    for (int i = 0; i < (dataItemCount- headerItemCount); i++)
                    {
                        // The padding is always a comma, whatever SEPARATOR is.
                        ret += ",";
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 指定したプロットを強制的にできたCSVフォーマットの1レコードを出力する。
        /// エラーがあった場合は戻り値=falseを返す
        /// </summary>
        public virtual bool WriteRecord(StreamWriter csvWriter, GraphPlotInfo plot, int signalCount)
        {
            // One record is the meta values followed by the signal values, joined with SEPARATOR.
            // It returns false only when WriteLine throws an IOException; other exceptions
            // propagate.
            bool result = true;

            List<EntryDefine> outputEntries = this.csvEntries.GetOutputEntries();
                        
            // The capacity is only an initial size for the builder and grows as needed.
            CSVStringBuilder sb = new CSVStringBuilder(10 * gc.SignalCount, this.SEPARATOR);

            Define.DISP_FORM_OF_SIGNAL_VALUE signalFormat = searchCond.dispForm;
            // The meta values are built from signal 0's data type, so that single type decides
            // whether every meta column is filled or left empty.
            CSVStringBuilder sbData = MakeDataRecordExceptTrend(plot, 0, outputEntries, signalFormat);
            sb.Append(sbData.ToString());

            if (!searchCond.targetAllSignals && searchCond.showSignalList != null)
            {
                // The value is read at the matched configuration index, not at the position in
                // showSignalList.
                int signalIndex = 0;
                for (int i = 0; i < searchCond.showSignalList.Length; i++)
                {
                    bool exist = false;
                    int signalId = searchCond.showSignalList[i];
                    SignalConfig sc = null;
                    // 引数で指定した項目を出力。指定がない場合は出力しない
                    for (int j = 0; j < gc.SignalCount; j++)
                    {
                        sc = gc.GetSignalConfigByIndex(j);
                        if (sc != null && signalId == sc.SignalID)
                        {
                            exist = true;
                            signalIndex = j;
                            break;
                        }
                    }
                    if (exist)
                    {
                        DataUseEnum dataUse = this.csvEntries.GetDataUseOfTrend();
                        string plotData = GraphPlotInfo.GetDispSignalValueString(plot, signalIndex, signalFormat, true, "");
                        sb.Append(plotData);
                    }
                }
            }
            else
            {
                // The fall-back branch writes signalCount values as given by the caller, rather
                // than gc.SignalCount.
                for (int signalIndex = 0; signalIndex < signalCount; signalIndex++)
                {
                    string plotData = GraphPlotInfo.GetDispSignalValueString(plot, signalIndex, signalFormat, true, "");
                    sb.Append(plotData);
                }
            }

            try
            {
                // Only the final line is written to the stream, so a failure leaves no partial
                // record from this call.
                csvWriter.WriteLine(sb.ToString());
            }
            catch (IOException e)
            {
                LogWriter.Error("HistBatchCSVWriter::WriteRecord() exception=<{0}>", e.Message, e.StackTrace);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// KTM2000で pulse はサポートしない
        /// </summary>
        /// <param name="plot"></param>
        /// <param name="signalId"></param>
        /// <param name="outputEntries"></param>
        /// <param name="signalFormat"></param>
        /// <returns></returns>
        protected CSVStringBuilder MakeDataRecordExceptTrend(GraphPlotInfo plot, int signalId, List<EntryDefine> outputEntries, Define.DISP_FORM_OF_SIGNAL_VALUE signalFormat)
        {
            // Returns one item per output entry, in entry order, each passed through CSV field
            // conversion. Entries without a case below stay empty.
            CSVStringBuilder sb = new CSVStringBuilder(this.SEPARATOR);

            // When this signal's type is USER, OTHER, ALARM or DIGITALEVENT, every meta column is
            // written empty.
            Define.DATA_TYPE dtype = plot.GetType(signalId);// プロットが持ってる信号毎の型を取得
            for (int seq = 0; seq < outputEntries.Count; seq++)
            {
                DataUseEnum dataUse = outputEntries[seq].DataUse;

                string data = string.Empty;

                //通常のデータ出力ではなく、Q_...列のデータ出力
                // データ出力ではなく、用途出力
                if ((dtype != Define.DATA_TYPE.USER &&
                   dtype != Define.DATA_TYPE.OTHER &&
                   dtype != Define.DATA_TYPE.ALARM &&
                   dtype != Define.DATA_TYPE.DIGITALEVENT))
                {
                    switch (dataUse)
                    {
                        // トレンド、ログ
                        case DataUseEnum.TalsaroTrendCollectTimeSecond:
                        case DataUseEnum.GOTDataCollectTimeSecond:
                        case DataUseEnum.DbTrendDateTimeSecond:
                        case DataUseEnum.HsdlDataLoggingDateTimeSecond:
                        case DataUseEnum.SpuLoggingDataDateTimeSecond:
                            // #20884 出力データの時刻を事象時刻にする
                            {
                                // The GMT time is converted through GetLocalTime and formatted
                                // like "2020/01/02 03:04:05".
                                var temptime = this.GetLocalTime(plot.DateTimeGMT);
                                data = string.Format("{0:yyyy/MM/dd}", temptime) + string.Format(" {0:HH:mm:ss}", temptime);
                            }
                            break;
                        case DataUseEnum.TalsaroTrendCollectTimeMillisecond:
                            // トレンド
                            data = plot.DateTimeGMT.Millisecond.ToString().PadLeft(3, '0');
                            break;

                        case DataUseEnum.TalsaroTrendErrorCode:
                            // トレンド
                            data = plot.ErrorCode.ToString();
                            break;

                        case DataUseEnum.TalsaroTrendSequenceNo:
                            // トレンド
                            data = plot.SeqNo.ToString();
                            break;

                        case DataUseEnum.TalsaroTrendLotNo:
                            data = GraphPlotInfo.GetDispLotNoString(plot, true);
                            //Primary Lot Solt出力
                            break;

                        case DataUseEnum.TalsaroTrendLotType:
                            data = GraphPlotInfo.GetDispLotTypeString(plot, true);
                            //Primary Lot Type出力
                            break;

                        case DataUseEnum.SpuLoggingDataIndex:
                            // ログ
                            data = plot.RecordIndex.ToString();
                            break;

                        case DataUseEnum.HsdlDataLoggingIndex:
                        case DataUseEnum.SpuLoggingDataSampleIndex:
                            // A null index is written as an empty field.
                            data = (plot.DataLoggingIndex == null ? string.Empty : plot.DataLoggingIndex.ToString());
                            // ログ
                            break;

                        case DataUseEnum.HsdlDataLoggingTriggerOccurredFlag:
                            // The trigger flag is written as its integer value.
                            data = ((int)plot.TriggerOccurredFlag).ToString();
                            // ログ
                            break;

                        case DataUseEnum.GOTDataLogEnabledFlug:
                            // The byte array is turned into text by
                            // StdCsvWriter.ByteArrayToString.
                            data = ByteArrayToString(plot.LogEnabledFlag);
                            break;

                        default:
                            break;
                    }

                    // 精度が-9になる場合があるから、0で埋める
                    if (dataUse == DataUseEnum.HsdlDataLoggingDateTimeNanosecond || dataUse == DataUseEnum.SpuLoggingDataNanoSecond || dataUse == DataUseEnum.DbTrendDateTimeNanosecond)
                    {
                        // The nanosecond uses replace any value set in the switch with nine
                        // zero-padded digits; for example, 1234 becomes "000001234".
                        data = string.Format("{0:D9}", plot.NanoSecond);
                    }
                }

                // A null from the lot helpers is turned into an empty field, so the column count
                // never changes.
                if (data == null)
                {
                    data = string.Empty;
                }

                // CSV処理
                sb.Append(ConvertCsvField(data));

            }
            return sb;
        }

        /// <summary>
        /// MonitorData、Extra、Extent、Alarm、ブロックならTRUE
        /// </summary>
        /// <param name="plot"></param>
        /// <returns></returns>
        public bool IsSkipPlot(GraphPlotInfo plot)
        {
            // Returns false as soon as any signal has a type outside the six listed. It returns
            // true when all types are in the list, or when the plot has no types.
            bool ret = true;

            for (int signalId = 0, count = plot.GetTypeLength(); signalId < count; signalId++)
            {
                int dtype = (int)plot.GetType(signalId);
                if (dtype != (int)Define.DATA_TYPE.USER &&
                   dtype != (int)Define.DATA_TYPE.OTHER &&
                   dtype != (int)Define.DATA_TYPE.INTERLOCK &&
                   dtype != (int)Define.DATA_TYPE.ENUM &&
                   dtype != (int)Define.DATA_TYPE.ALARM &&
                   dtype != (int)Define.DATA_TYPE.DIGITALEVENT)
                {
                    ret = false;
                }

                if (!ret)
                {
                    return false;
                }
            }
            return true;
        }

        private string ConvertCsvField(string s)
        {
            return StdCsvWriter.ConvertCsvField(s);
        }
        private string ByteArrayToString(byte[] byteArr)
        {
            return StdCsvWriter.ByteArrayToString(byteArr);
        }

        /// <summary>
        /// This joins the blocks side by side, one output line per line index. For a block with
        /// fewer lines than the longest one, the missing lines are filled with as many empty items
        /// as that block's first line has. Here every block has three lines, so three lines are
        /// written.
        /// </summary>
        private void WriteJaggedLine(StreamWriter csvWriter, List<List<List<string>>> jaggedData)
        {
            // 各要素の最大項目数を求める
            int max = 0;
            foreach (var jagged in jaggedData)
            {
                if (jagged.Count > max)
                {
                    max = jagged.Count;
                }
            }
            for (int i = 0; i < max; i++)
            {
                List<string> listLine = new List<string>();
                for (int j = 0; j < jaggedData.Count; j++)
                {
                    // Line i of block j is appended whole, keeping each block's columns together
                    // and in block order.
                    if (i < jaggedData[j].Count)
                    {
                        // 要素iのリストの中身を足す
                        listLine.AddRange(jaggedData[j][i]);
                    }
                    else
                    {
                        // 不足分まで空文字を挿入
                        int itemCount = jaggedData[j][0].Count;
                        List<string> tmp = new List<string>(itemCount);
                        for (int k = 0; k < itemCount; k++)
                        {
                            tmp.Add(string.Empty);
                        }
                        listLine.AddRange(tmp);
                    }
                }
                // Items are joined with SEPARATOR, so an empty item still takes up a column.
                csvWriter.WriteLine(JoinForListString(SEPARATOR, listLine));
            }
        }

        /// <summary>
        /// A delimiter goes between items but not after the last one. For example, ["a", "", "b"]
        /// with "," gives "a,,b", and an empty list gives an empty string.
        /// </summary>
        protected string JoinForListString(string delimiter, List<string> strList)
        {
            System.Text.StringBuilder sb = new StringBuilder(string.Empty);
            int lineCount = strList.Count;
            for (int i = 0; i < lineCount; i++)
            {
                sb.Append(strList[i]);
                if (i < lineCount - 1)
                {
                    sb.Append(delimiter);
                }
            }
            return sb.ToString();
        }
        #endregion

        /// <summary>
        /// fileInfo[0] describes the primary source and the later elements describe joined sources.
        /// Indexes 0 and 1 are always read, so the array needs at least two elements.
        /// </summary>
        public void setSummaryInfo(CSV_OUTPUT_SUMMARY_INFO[] fileInfo)
        {
            // Both lists restart with one empty primary entry, so WriteInfoBlock always has index
            // 0 to print.
            primaryLotNumberList.Clear();
            primaryLotTypeList.Clear();
            primaryLotNumberList.Add(string.Empty);
            primaryLotTypeList.Add(string.Empty);

            // The primary file name and lots are taken only when fileInfo[0] has a file name.
            if (!string.IsNullOrEmpty(fileInfo[0].binFileName))
            {
                binFileString = fileInfo[0].binFileName;
                primaryLotNumberList[0] = fileInfo[0].primaryLotNumber;
                primaryLotTypeList[0] = fileInfo[0].primaryLotType;
            }

            // For example, names "A.bin", "B.bin", "" give "A.bin + B.bin" and two lot entries;
            // the loop stops at the first empty name.
            if (!string.IsNullOrEmpty(fileInfo[1].binFileName))
            {
                // 接続先を処理
                for (int i = 1; i < fileInfo.Length; i++)
                {
                    CSV_OUTPUT_SUMMARY_INFO info = fileInfo[i];
                    if (string.IsNullOrEmpty(info.binFileName))
                    {
                        break;
                    }
                    IsConnectFlg = true;
                    binFileString += " + ";
                    binFileString += info.binFileName;
                    primaryLotNumberList.Add(info.primaryLotNumber);
                    primaryLotTypeList.Add(info.primaryLotType);
                }
            }
            else
            {
                // When the second element has no file name but does have a lot number, one empty
                // lot entry is added, and the connect flag makes it print as a second entry.
                if (!string.IsNullOrEmpty(fileInfo[1].primaryLotNumber))
                {
                    IsConnectFlg = true;
                    primaryLotNumberList.Add(string.Empty);
                    primaryLotTypeList.Add(string.Empty);
                }
            }
        }

        /// <summary>
        /// GMTの時刻をローカル時刻に変換する.
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        protected virtual DateTime GetLocalTime(DateTime dt)
        {
            // This method is virtual, so a subclass can change how plot times are converted before
            // formatting.
            return DateUtil.ConvertToLocalDateTime(dt);
        }

        /// <summary>
        /// カンマ結合を行いやすくするためのStringBuilder
        /// </summary>
        protected class CSVStringBuilder
        {
            /// <summary>
            /// This builder puts the delimiter before every appended item except the first.
            /// Appending "a", "" and "b" with "," gives "a,,b", so empty values keep their column.
            /// </summary>
            private StringBuilder sb;
            private bool isFirstAppend = true;

            public string delimiter = string.Empty; /// 区切り文字

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="delimiter">区切り文字</param>
            public CSVStringBuilder(string delimiter)
            {
                this.sb = new StringBuilder();
                this.delimiter = delimiter;
            }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="size">文字列のキャパシティ</param>
            /// <param name="delimiter">区切り文字</param>
            public CSVStringBuilder(int size, string delimiter)
            {
                this.sb = new StringBuilder(size);
                this.delimiter = delimiter;
            }

            /// <summary>
            /// indexによってデータにアクセスする。
            /// </summary>
            /// <param name="index">読み取るデータのインデックス</param>
            /// <returns>指定したインデックスの文字</returns>
            public char this[int index]
            {
                get
                {
                    return this.sb[index];
                }
            }

            /// <summary>
            /// 文字列の長さ
            /// </summary>
            public int Length
            {
                get
                {
                    return this.sb.Length;
                }
            }

            /// <summary>
            /// 文字列を追加する（カンマは使わない）
            /// </summary>
            /// <param name="str"></param>
            public void Append(string str)
            {
                // isFirstAppend becomes false after the first call, so an empty builder never
                // starts with a delimiter.
                if (!isFirstAppend)
                {
                    this.sb.Append(this.delimiter);
                }
                else
                {
                    isFirstAppend = false;
                }
                this.sb.Append(str);
            }

            /// <summary>
            /// 文字列を返却する
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                return this.sb.ToString();
            }
        }
    }
}
