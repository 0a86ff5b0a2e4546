/*
 * Reads a binary standard data block in three parts: a fixed header (magic, version, base file
 * type, data size, name, record and entry counts), then one definition per entry, then the
 * records. Each record field is decoded by its entry's data type and unit into a DataTable.
 * GetEntryDefine parses the header and definitions and, unless asked to be read-only, stores the
 * header on the instance and builds one record column per entry. Load relies on those stored
 * counts and definition rows to read the values, so the definitions must be parsed first. After
 * loading, IsValid checks the header, and AddDataRecord and RemoveDataRecord edit the record table
 * while keeping recordCnt in step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Data;
using System.Runtime.InteropServices;
using Talsaro.App.Common;

namespace Talsaro.App.DataManagerTypes
{
    /// <summary>
    /// 標準データブロックファイルフォーマット
    /// </summary>
    public class StdDataFormat
    {
        /// <summary>
        /// 標準データブロックの定義ファイルに許容するバージョン
        /// </summary>
        private const int STDFILE_VER_MIN = 0;
        /// <summary>
        /// IsValid accepts a version only within this inclusive range, so versions 0, 1 and 2 pass
        /// and version 3 fails.
        /// </summary>
        private const int STDFILE_VER_MAX = 2;
        private const int STDFILE_ = 1;

        /// <summary>
        /// 参考情報
        /// </summary>
        private string summary;
        /// <summary>
        /// Magic文字列
        /// </summary>
        private string magic;
        /// <summary>
        /// バージョン
        /// </summary>
        private int version;
        /// <summary>
        /// ファイル基底タイプ
        /// </summary>
        private BaseFileType fileType;
        /// <summary>
        /// 記録データ領域長
        /// </summary>
        private uint dataSize;
        /// <summary>
        /// データ名称
        /// </summary>
        private string name;
        /// <summary>
        /// 記録数
        /// </summary>
        private uint recordCnt;
        /// <summary>
        /// 項目数
        /// </summary>
        private uint entryCnt;
        /// <summary>
        /// 項目定義
        /// </summary>
        private DataTable dtEntryDefine;
        /// <summary>
        /// 記録データ
        /// </summary>
        private DataTable dtRecordData;
        /// <summary>
        /// PlotTime使用ファイルの場合、PlotTimeの有無フラグ
        /// </summary>
        private bool isExistPlotDateFile;

        /// <summary>
        /// Only the definition table gets a schema here; its twelve columns are the template that
        /// GetEntryDefine clones for every parse. The record table starts with no columns, because
        /// they depend on the file's entry definitions and are added while loading.
        /// </summary>
        public StdDataFormat()
        {
            // 項目定義テーブル作成
            dtEntryDefine = new DataTable();
            // dataUse, recordDataSize and dataType hold the raw ushort values from the file; Load
            // unboxes them directly as ushort.
            dtEntryDefine.Columns.Add("dataUse", typeof(ushort));
            dtEntryDefine.Columns.Add("colName", typeof(string));
            dtEntryDefine.Columns.Add("unit", typeof(string));
            dtEntryDefine.Columns.Add("addr", typeof(string));
            dtEntryDefine.Columns.Add("recordDataSize", typeof(ushort));
            dtEntryDefine.Columns.Add("dataType", typeof(ushort));
            dtEntryDefine.Columns.Add("dataConvertFlag", typeof(Double));
            // scale and the four PLC/engineering range columns stay DBNull for an entry unless its
            // conversion flag bits caused them to be read.
            dtEntryDefine.Columns.Add("scale", typeof(Double));
            dtEntryDefine.Columns.Add("plcValueMin", typeof(Double));
            dtEntryDefine.Columns.Add("plcValueMax", typeof(Double));
            dtEntryDefine.Columns.Add("engValueMin", typeof(Double));
            dtEntryDefine.Columns.Add("engValueMax", typeof(Double));

            // Columns for the records are appended by GetEntryDefine, one per entry in entry
            // order.
            dtRecordData = new DataTable();
        }

        /// <summary>
        /// Summary is the only settable property and is never filled from the file.
        /// </summary>
        public string Summary { get { return summary; } set { summary = value; } }
        /// <summary>
        /// These header values are the ones stored by the last Load; RecordCnt is also adjusted by
        /// AddDataRecord and RemoveDataRecord.
        /// </summary>
        public string Magic { get { return magic; } }
        public int Version { get { return version; } }
        public BaseFileType FileType { get { return fileType; } }
        public string Name { get { return name; } }
        public uint RecordCnt { get { return recordCnt; } }
        public uint EntryCnt { get { return entryCnt; } }
        public DataTable DtEntryDefine { get { return dtEntryDefine; } }
        public DataTable DtRecordData { get { return dtRecordData; } }
        public bool IsExistPlotDateFile { get { return isExistPlotDateFile; } }

        #region Get項目定義拡張情報

        /// <summary>
        /// Get項目名称文字列型項目値
        /// </summary>
        /// <param name="rowIdx"></param>
        /// <returns></returns>
        public string GetDefineColNameStr(int rowIdx)
        {
            // Each define accessor returns an empty string, or null for the numeric ones, when the
            // index is not below the definition row count.
            if (!IsExistDefineRow(rowIdx)) { return ""; }

            // The string accessors use 'as string', so a DBNull cell yields null rather than an
            // empty string.
            return dtEntryDefine.Rows[rowIdx]["colName"] as string;
        }

        /// <summary>
        /// Getデータ属性文字列型項目値
        /// </summary>
        /// <param name="rowIdx"></param>
        /// <returns></returns>
        public string GetDefineDataUseStr(int rowIdx)
        {
            if (!IsExistDefineRow(rowIdx)) { return ""; }

            // Unboxes the stored ushort and formats the number, not the DataUseEnum member name.
            return (((ushort)dtEntryDefine.Rows[rowIdx]["dataUse"]).ToString());
        }

        /// <summary>
        /// Getデバイスアドレス文字列型項目値
        /// </summary>
        /// <param name="rowIdx"></param>
        /// <returns></returns>
        public string GetDefineDevAddrStr(int rowIdx)
        {
            if (!IsExistDefineRow(rowIdx)) { return ""; }

            return dtEntryDefine.Rows[rowIdx]["addr"] as string;
        }

        /// <summary>
        /// Get単位文字列型項目値
        /// </summary>
        /// <param name="rowIdx"></param>
        /// <returns></returns>
        public string GetDefineUnitStr(int rowIdx)
        {
            if (!IsExistDefineRow(rowIdx)) { return ""; }

            return dtEntryDefine.Rows[rowIdx]["unit"] as string;
        }

        /// <summary>
        /// Getデータ型Id項目値
        /// </summary>
        /// <param name="rowIdx"></param>
        /// <returns></returns>
        public ushort? GetDefineDataType(int rowIdx)
        {
            if (!IsExistDefineRow(rowIdx)) { return null; }

            // Convert.ToUInt16 accepts the boxed ushort stored by GetEntryDefine.
            return Convert.ToUInt16(dtEntryDefine.Rows[rowIdx]["dataType"]);
        }

        /// <summary>
        ///  Getデータ長
        /// </summary>
        /// <param name="rowIdx"></param>
        /// <returns></returns>
        public ushort? GetDefineDataSize(int rowIdx)
        {
            if (!IsExistDefineRow(rowIdx))
            {
                return null;
            }

            return Convert.ToUInt16(dtEntryDefine.Rows[rowIdx]["recordDataSize"]);
        }
        #endregion Get項目定義拡張情報
        
        /// <summary>
        /// 標準データブロックファイルロード
        /// </summary>
        /// <param name="stream"></param>
        public void Load(Stream stream)
        {
            // 文字列エンコード指定
            Encoding enc = Encoding.GetEncoding("shift_jis");
            // Disposing the BinaryReader also closes the given stream. To keep reading further
            // blocks from one stream, use the BinaryReader overload and dispose the reader
            // yourself.
            using (BinaryReader reader = new BinaryReader(stream, enc)) {

                Load(reader);
            }
        }

        /// <summary>
        /// 標準データブロックファイルロード
        /// ※一括ロード用（外部で作成したReaderを使用した場合は外部で閉じる必要あり)
        /// </summary>
        /// <param name="reader"></param>
        public void Load(BinaryReader reader)
        {
            int readDataSize = 0;
            // Parses the header and definitions into the instance (isReadOnly false), which sets
            // recordCnt, entryCnt, fileType and dataSize and adds the record columns; everything
            // below depends on them. The returned table replaces the definition table, so the
            // per-index lookups below see the new rows.
            dtEntryDefine = GetEntryDefine(reader, false, ref readDataSize);

            // 記録件数分のレコードデータの読み込み
            DataRow dataRow = null;
            // Records are read back to back, and each one is expected to take dataSize / recordCnt
            // bytes of the data area.
            for (int recordIdx = 0; recordIdx < recordCnt; recordIdx++)
            {
                // Counts the bytes consumed by this record's fields so they can be compared with
                // the per-record share below.
                int oneRecordReadDataSize = 0;

                // テーブルに行追加
                dataRow = dtRecordData.NewRow();

                // 項目定義された項目数分読み込みを行いレコードデータオブジェクトを格納する
                for (int entryIdx = 0; entryIdx < entryCnt; entryIdx++)
                {
                    // 単位を取得
                    string unitStr = dtEntryDefine.Rows[entryIdx]["unit"] as string;
                    // データUseを取得
                    DataUseEnum dataUse = (DataUseEnum)dtEntryDefine.Rows[entryIdx]["dataUse"];
                    // データ型の値に合わせたデータを読み込む
                    object colValue = GetRecordDataObject((ushort)dtEntryDefine.Rows[entryIdx]["dataType"],
                                                            (ushort)dtEntryDefine.Rows[entryIdx]["recordDataSize"],
                                                            unitStr.Replace("-", ""),
                                                            dataUse,
                                                            ref reader,
                                                            ref oneRecordReadDataSize);

                    // Recipe device values are read by the dataType kept in the definition row,
                    // but GetEntryDefine made their record column a string column. An empty value
                    // is not stored, so that cell stays DBNull instead of holding an empty string.
                    bool invalidFlg = false;
                    // レシピファイルでレシピデバイス値・レシピ拡張デバイス値データ使用の場合
                    if (fileType == BaseFileType.Recipe
                        || fileType == BaseFileType.RecipeEx)
                    {
                        if (dataUse == DataUseEnum.GOTRecipeDeviceValue
                            || dataUse == DataUseEnum.GOTRecipeExtDeviceValue)
                        {
                            if (colValue.ToString().Length == 0)
                            {
                                invalidFlg = true;
                            }
                        }
                    }
                    if (!invalidFlg)
                    {
                        // The cell index equals the entry index because GetEntryDefine adds one
                        // record column per entry in the same order.
                        dataRow[entryIdx] = colValue;
                    }
                }

                // 1レコード分の読み込みが項目定義内容と異なる場合
                if (0 < (dataSize / recordCnt) - oneRecordReadDataSize)
                {
                    // ズレの差分読み込み（読み込んだバイトは破棄）
                    SkipBytes(reader, (dataSize / recordCnt) - oneRecordReadDataSize);
                    // When the fields consumed fewer bytes than the per-record share, the rest is
                    // skipped so the next record starts in place. For example, dataSize 1200 with
                    // recordCnt 100 gives 12 bytes per record, and fields totalling 10 bytes cause
                    // 2 bytes to be skipped. A record that consumed more than its share is left as
                    // it is.
                    oneRecordReadDataSize = (int)(dataSize / recordCnt);
                }

                // 1レコード分のデータが存在しない場合
                if (oneRecordReadDataSize <= 0)
                {
                    // Rejects a record that consumed no bytes, such as entryCnt 0 with a zero
                    // per-record share. The exception ends the load, and rows already added stay
                    // in dtRecordData.
                    throw new InvalidDataException();
                }

                // 記録データの所で読み込んだレコードを加算
                readDataSize += oneRecordReadDataSize;

                // レコードを記録データに加算
                dtRecordData.Rows.Add(dataRow);
            }

            // PlotTime存在チェック
            isExistPlotDateFile =  HasPlotTime();
        }

        /// <summary>
        /// PlotTimeが現在時間か一定時間のファイルかどうかチェック
        /// </summary>
        /// <returns></returns>
        private bool HasPlotTime()
        {
            // A file with no records counts as having PlotTime, as do base file types other than
            // the four handled below.
            if( recordCnt == 0)
            {
                return true;
            }

            switch(fileType)
            {
                // For GOT DataLog the column's presence is not enough: the answer is whether the
                // first record actually holds a collect-time value. A definition without that
                // column falls through to true.
                case BaseFileType.DataLog:
                    // DataLog(GOT)
                    for (int i = 0; i < dtEntryDefine.Rows.Count; i++)
                    {
                        DataUseEnum dataUse = (DataUseEnum)dtEntryDefine.Rows[i]["dataUse"];

                        // データ収集時刻データが項目定義にある場合
                        if (dataUse == DataUseEnum.GOTDataCollectTimeSecond)
                        {
                            // IsNull(i) works because record column i belongs to definition row i.
                            return !dtRecordData.Rows[0].IsNull(i);
                        }
                    }
                    break;
                // The other handled types only test whether a definition with the given dataUse
                // exists, regardless of the record values.
                case BaseFileType.DataLogging:
                    // DataLogging(HSDL)
                    return IsExistsTargetUseColumn(DataUseEnum.HsdlDataLoggingDateTimeSecond);
                case BaseFileType.DBTrendData:
                    // DBTrend
                    return IsExistsTargetUseColumn(DataUseEnum.DbTrendDateTimeSecond);
                case BaseFileType.DBEventData:
                    // DBEvent
                    return IsExistsTargetUseColumn(DataUseEnum.DbEventDateTimeSecond);
            }
            return true;
        }

        /// <summary>
        /// DataUseEnumの項目定義が存在するかチェック
        /// </summary>
        /// <param name="targetUseEnum"></param>
        /// <returns></returns>
        private bool IsExistsTargetUseColumn(DataUseEnum targetUseEnum)
        { 
            // DataView.Find needs the view sorted on the searched column. Because the sort is set
            // on the table's DefaultView, that view stays sorted by dataUse after the call.
            DataView dv = dtEntryDefine.DefaultView;
            dv.Sort = "dataUse";
            int findIndex = dv.Find(((ushort)targetUseEnum).ToString());
            // Find returns the matching position in the sorted view, or -1 when no row has that
            // dataUse.
            return (-1 < findIndex);
        }

        /// <summary>
        /// Talsaro標準データブロックファイルタイプの取得
        /// ※主にGOT形式データブロックと標準データブロック形式の判別で使用する。
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static BaseFileType GetFileType(string filePath)
        {
            // Reads only the base file type at byte offset 12, after the 8-byte magic and the
            // 4-byte version, and does not check the magic. This lets GOT-format and standard
            // blocks be told apart without a full parse.
            try
            {
                // ファイルオープン
                using (FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Read)) {

                    // 文字列エンコード指定
                    Encoding enc = Encoding.GetEncoding("shift_jis");
                    using (BinaryReader reader = new BinaryReader(file, enc))
                    {
                        // Magic文字列(8Byte)とバージョン(int32)を読み飛ばす
                        reader.ReadBytes(12);

                        // ファイル基底タイプ
                        return ConvUintToBaseFileType(reader.ReadUInt16());
                    }
                }
            }
            catch
            {
                // Any exception, such as a missing file or a file shorter than 14 bytes, yields
                // Undefined; so does a type value that is not defined in the enum.
                return BaseFileType.Undefined;
            }

        }

        /// <summary>
        /// 標準データブロックファイルの項目定義部のみ取得
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public DataTable GetEntryDefine(Stream stream)
        {
            // Parses only the header and definitions in read-only mode, so the instance's header
            // fields and record columns are untouched; the stream is closed when the reader is
            // disposed.
            DataTable dt = null;
            // 文字列エンコード指定
            Encoding enc = Encoding.GetEncoding("shift_jis");
            // ファイルストリーム
            using (BinaryReader reader = new BinaryReader(stream, enc)) {
                // 項目定義部読み込み
                int readDataSize = 0;
                dt = GetEntryDefine(reader, true, ref readDataSize);
            }
            return dt;
        }

        /// <summary>
        /// 項目定義部のみ取得
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="isReadOnly">TRUE/自分自身のオブジェクトに取得した情報をセットしない</param>
        /// <param name="readSize">読み取りバイト数</param>
        /// <returns></returns>
        private DataTable GetEntryDefine(BinaryReader reader, bool isReadOnly, ref int readSize)
        {
            // Clone copies the column schema without rows, so the result is always a new table;
            // Load swaps it in afterwards. This local name shadows the field.
            DataTable dtEntryDefine = this.dtEntryDefine.Clone();

            // Magic(8Byte)
            string magicStr = RemoveEndNul(reader.ReadBytes(8));

            // 読み取りバイト数を加算
            readSize += 8;

            // 標準データブロックファイルバージョン(int32)
            int stdDataBlockFileVersion = reader.ReadInt32();
            // Marshal.SizeOf gives 4 for Int32 and UInt32, 2 for UInt16 and 8 for Double, which
            // matches the bytes BinaryReader consumed.
            readSize += Marshal.SizeOf(typeof(Int32));

            // ファイル基底タイプ(uint16)
            BaseFileType fileType = ConvUintToBaseFileType(reader.ReadUInt16());
            // Values not defined in BaseFileType become Undefined, which IsValid rejects.
            readSize += Marshal.SizeOf(typeof(UInt16));

            // RevBytes（2Byte）
            reader.ReadBytes(2);
            readSize += 2;

            // 未使用(uint32)
            reader.ReadUInt32();
            readSize += Marshal.SizeOf(typeof(UInt32));

            // 未使用(uint32)
            reader.ReadUInt32();
            readSize += Marshal.SizeOf(typeof(UInt32));

            // DataSize(uint32)
            uint dataSize = reader.ReadUInt32();
            // dataSize is the length of the record area; Load divides it by recordCnt to get each
            // record's width.
            readSize += Marshal.SizeOf(typeof(UInt32));


            // NameLength(uint16)
            ushort nameLenght = reader.ReadUInt16();
            // Together with the fixed fields, the header before the definitions takes 38 +
            // NameLength bytes: 8+4+2+2+4+4+4+2, then the name, then 4+4 for the counts.
            readSize += Marshal.SizeOf(typeof(UInt16));
            byte[] tmpnameByte = reader.ReadBytes(nameLenght);
            readSize += nameLenght;
            // Name, entry name, unit and device texts are decoded as Shift_JIS with trailing NUL
            // padding removed.
            string nameStr = RemoveEndNul(tmpnameByte);

            // RecordCnt(uint32)
            uint recordCnt = reader.ReadUInt32();
            readSize += Marshal.SizeOf(typeof(UInt32));

            // EntryCnt(uint32)
            uint entryCnt = reader.ReadUInt32();
            // recordCnt and entryCnt reach the instance only at the end, and only when not
            // read-only.
            readSize += Marshal.SizeOf(typeof(UInt32));


            // 項目定義部
            // はじめに行の初期データを用意
            DataRow dataRow = null;
            // Each definition begins with its own total size, so any bytes beyond the fields
            // parsed here are skipped by the loop below, keeping the reader at the start of the
            // next definition.
            for (int entryDefIdx = 0; entryDefIdx < entryCnt; entryDefIdx++)
            {
                int oneRecordSize = 0;
                dataRow = dtEntryDefine.NewRow();

                // 定義サイズ(ushort)
                ushort oneRecordDefineSize = reader.ReadUInt16();
                // oneRecordSize includes the size field itself, so it is compared with a size that
                // covers the whole definition.
                oneRecordSize += Marshal.SizeOf(typeof(UInt16));

                // 変換方法初期化
                ushort dataConvertFlag = 0;

                // 変換方法(ushort)
                if (Define.IsStdFileEngValSupported(stdDataBlockFileVersion))
                {
                    // The conversion flag is present only in versions for which
                    // Define.IsStdFileEngValSupported returns true. For older versions the flag is
                    // 0, so no scale or range values are read.
                    dataConvertFlag = reader.ReadUInt16();
                    oneRecordSize += Marshal.SizeOf(typeof(UInt16));
                }
                dataRow["dataConvertFlag"] = dataConvertFlag;

                // データ長(ushort)
                ushort recordDataSize = reader.ReadUInt16();
                oneRecordSize += Marshal.SizeOf(typeof(UInt16));
                // recordDataSize is the declared field width that the Byte, String, BCD and Binary
                // readers use.
                dataRow["recordDataSize"] = recordDataSize;

                // データ属性(ushort)
                ushort dataUse = reader.ReadUInt16();
                oneRecordSize += Marshal.SizeOf(typeof(UInt16));
                dataRow["dataUse"] = dataUse;

                // データ型ID(ushort)
                ushort dataType = reader.ReadUInt16();
                oneRecordSize += Marshal.SizeOf(typeof(UInt16));
                dataRow["dataType"] = dataType;

                // 項目名称長(ushort)
                ushort colNameLength = reader.ReadUInt16();
                oneRecordSize += Marshal.SizeOf(typeof(UInt16));
                // 項目名称
                byte[] colNameByte = reader.ReadBytes(colNameLength);
                oneRecordSize += colNameLength;
                string colnNameStr = RemoveEndNul(colNameByte);
                // The raw entry name is stored here; the record column built below adds the entry
                // index to it.
                dataRow["colName"] = colnNameStr;

                // 単位長(ushort)
                ushort unitLength = reader.ReadUInt16();
                oneRecordSize += Marshal.SizeOf(typeof(UInt16));
                // 単位
                byte[] unitByte = reader.ReadBytes(unitLength);
                oneRecordSize += unitLength;
                string unitStr = RemoveEndNul(unitByte);
                dataRow["unit"] = unitStr;

                // デバイス長(ushort)
                ushort deviceLength = reader.ReadUInt16();
                oneRecordSize += Marshal.SizeOf(typeof(UInt16));
                // デバイス値
                byte[] deviceByte = reader.ReadBytes(deviceLength);
                oneRecordSize += deviceLength;
                string deviceStr = RemoveEndNul(deviceByte);
                dataRow["addr"] = deviceStr;

                // 変換方法毎に専用データの取得
                if (Define.IsStdFileEngValSupported(stdDataBlockFileVersion))
                {
                    // 倍率補正フラグの場合
                    if ((dataConvertFlag & 0x01) == 0x01)
                    {
                        // スケール
                        double scaleDouble = reader.ReadDouble();
                        // Bit 0x01 means one scale double is stored. When bit 0x02 is also set,
                        // the four range doubles follow the scale, so this read order must be
                        // kept.
                        oneRecordSize += Marshal.SizeOf(typeof(Double));
                        dataRow["scale"] = scaleDouble;
                    }
                    // 工学値変換フラグの場合
                    if ((dataConvertFlag & 0x02) == 0x02)
                    {
                        // 入力下限値
                        double plcValueMinDouble = reader.ReadDouble();
                        // The range values are read in the order PLC minimum, PLC maximum,
                        // engineering minimum, engineering maximum.
                        oneRecordSize += Marshal.SizeOf(typeof(Double));
                        dataRow["plcValueMin"] = plcValueMinDouble;
                        // 入力上限値
                        double plcValueMaxDouble = reader.ReadDouble();
                        oneRecordSize += Marshal.SizeOf(typeof(Double));
                        dataRow["plcValueMax"] = plcValueMaxDouble;
                        // 工学値下限値
                        double engValueMinDouble = reader.ReadDouble();
                        oneRecordSize += Marshal.SizeOf(typeof(Double));
                        dataRow["engValueMin"] = engValueMinDouble;
                        // 工学値上限値
                        double engValueMaxDouble = reader.ReadDouble();
                        oneRecordSize += Marshal.SizeOf(typeof(Double));
                        dataRow["engValueMax"] = engValueMaxDouble;
                    }
                }
                // Bytes between what was parsed and the declared size are read and dropped. For
                // example, a supported-version entry with flag 0x01, a 4-byte name, a 2-byte unit
                // and a 6-byte device parses 16+4+2+6+8 = 36 bytes, so a declared size of 40 skips
                // 4.
                for (int i = oneRecordSize; i < oneRecordDefineSize; i++)
                {
                    reader.ReadByte();
                }

                // readSize advances by the declared size, not by the parsed count.
                oneRecordSize = oneRecordDefineSize;
                // 読み取りバイト数を加算
                readSize += oneRecordDefineSize;

                // 項目定義を格納
                dtEntryDefine.Rows.Add(dataRow);

                // 自分自身に取得した定義情報をセット
                if (!isReadOnly)
                {
                    // レシピファイル拡張は項目種別を項目定義が有しているので、クラスのファイルタイプで再定義
                    if (fileType == BaseFileType.Recipe
                        || fileType == BaseFileType.RecipeEx)
                    {
                        // レシピデバイス、拡張デバイスの場合
                        if (dataUse == (ushort)DataUseEnum.GOTRecipeDeviceValue
                            || dataUse == (ushort)DataUseEnum.GOTRecipeExtDeviceValue)
                        {
                            // Only the record column type changes to String here; the definition
                            // row keeps the file's dataType, which Load still uses to read the
                            // value.
                            dataType = ((ushort)SystemDataTypeEnum.String);
                        }
                    }

                    // 記録データテストの項目定義を追加
                    dtRecordData.Columns.Add(colnNameStr + entryDefIdx.ToString(), GetColumnType(dataType, unitStr.Replace("-", "")));
                    // Columns are named by entry name plus index so that duplicate entry names
                    // stay distinct; for example, two entries named Temp at indexes 0 and 1 become
                    // Temp0 and Temp1. Caption keeps the plain name for display.
                    DtRecordData.Columns[(colnNameStr + entryDefIdx.ToString())].Caption = colnNameStr;
                }
            }

            // 自分自身に取得したヘッダ情報をセット
            if (!isReadOnly)
            {
                // Header fields are stored only after every definition has been parsed, so an
                // exception partway leaves the previous header values, while record columns
                // already added remain.
                this.magic = magicStr;
                this.version = stdDataBlockFileVersion;
                this.fileType = fileType;
                this.dataSize = dataSize;
                this.name = nameStr;
                this.recordCnt = recordCnt;
                this.entryCnt = entryCnt;
            }

            // In read-only mode this table is the only result of the parse.
            return dtEntryDefine;
        }

        /// <summary>
        /// Check Talsaro標準データブロックファイル
        /// </summary>
        /// <returns></returns>
        public bool IsValid()
        {
            // Magic文字列チェック
            if (this.magic != "TALSARO")
            {
                // The check uses only header fields stored by Load; before any Load, magic is null
                // and the check fails. The magic was compared after RemoveEndNul stripped its
                // trailing NULs.
                return false;
            }

            // バージョンチェック
            if (this.version < STDFILE_VER_MIN || STDFILE_VER_MAX < this.version)
            {
                return false;
            }

            // ファイル基底タイプチェック
            if (this.fileType == BaseFileType.Undefined)
            {
                // Undefined also covers type values that ConvUintToBaseFileType did not recognise.
                return false;
            }

            return true;
        }

        /// <summary>
        /// データレコードを追加
        /// </summary>
        /// <param name="addRecords"></param>
        /// <param name="addLast">条件TRUE/最終行に追加FALSE/最初行に追加</param>
        public void AddDataRecord(DataTable addRecords, bool addLast)
        {
            // Two copies named mergeTable are merged so that DataSet.Merge appends the second
            // table's rows into the first. addLast picks the order: true gives the existing rows
            // then addRecords, false gives addRecords then the existing rows.
            DataSet ds = new DataSet();
            DataTable tb1 = (addLast) ? this.dtRecordData.Copy() : addRecords.Copy();
            tb1.TableName = "mergeTable";
            ds.Tables.Add(tb1);

            DataTable tb2 = (addLast) ? addRecords.Copy() : this.dtRecordData.Copy();
            tb2.TableName = "mergeTable";
            ds.Merge(tb2);

            // Neither input table is modified; the merged copy replaces dtRecordData.
            this.dtRecordData = ds.Tables[0].Copy();
            // recordCnt grows by the number of added rows; dataSize is left unchanged.
            this.recordCnt = this.recordCnt + Convert.ToUInt32(addRecords.Rows.Count);
        }

        /// <summary>
        /// 記録データの削除
        /// </summary>
        /// <param name="removeCount">RowCount</param>
        /// <param name="removeLast">RowCountの行を残す(True:RowCount行 False:(0～RowCount)行は残す)</param>
        public void RemoveDataRecord(int removeCount, bool removeLast)
        {
            int startRow = -1;
            int endRow = -1;
            // With removeLast true, rows 0 to Count - removeCount - 1 are kept and the tail is
            // dropped. With false, rows from removeCount to the end are kept and the head is
            // dropped. With 10 rows and removeCount 3, that keeps rows 0-6 or rows 3-9.
            if (removeLast)
            {
                startRow = 0;
                endRow = dtRecordData.Rows.Count - removeCount;
            }
            else
            {
                startRow = removeCount;
                endRow = dtRecordData.Rows.Count - 0;
            }
            // Clone gives the same columns with no rows; ImportRow copies each kept row with its
            // values.
            DataTable tb = dtRecordData.Clone();

            for (int i = startRow; i < endRow; i++)
            {
                tb.ImportRow(dtRecordData.Rows[i]);
            }

            dtRecordData = tb.Copy();
            // recordCnt drops by removeCount.
            this.recordCnt = this.recordCnt - Convert.ToUInt32(removeCount);
        }
        #region 各種データ属性検索

        /// <summary>
        /// 日時表示フォーマットのデータ型＆単位かどうか
        /// </summary>
        /// <param name="typeId"></param>
        /// <param name="unitStr"></param>
        /// <returns></returns>
        public static bool IsUsedDateTimeByTypenUnit(ushort typeId, string unitStr)
        {
            // Mirrors the DateTime cases of GetColumnType after removing hyphens from the unit, so
            // callers can tell which columns hold DateTime values. For example, Uinteger with unit
            // sec returns true, and Uinteger with msec returns false.
            SystemDataTypeEnum dataType = (SystemDataTypeEnum)typeId;
            // エディタで利用する単位統一
            string editUnitStr = unitStr.Replace("-", "");

            // データ型が"short"で、単位が"msec"の場合
            if (dataType == SystemDataTypeEnum.Short)
            {
                if (editUnitStr == "msec")
                {
                    return true;
                }
            }
            // データ型が"uint"で、単位が"utime"or"sec"の場合
            if (dataType == SystemDataTypeEnum.Uinteger)
            {
                if (editUnitStr == "utime"
                    || editUnitStr == "sec")
                {
                    return true;
                }
            }
            // データ型が"string"で、単位が"utime"の場合
            if (dataType == SystemDataTypeEnum.String)
            {
                if (editUnitStr == "utime")
                {
                    return true;
                }
            }

            return false;
        }

        #endregion 各種データ属性検索
        /// <summary>
        /// カラムタイプの取得
        /// </summary>
        /// <param name="typeId"></param>
        /// <param name="unitStr"></param>
        /// <returns></returns>
        private Type GetColumnType(ushort typeId, string unitStr)
        {
            // Maps the file's type id and hyphen-free unit to the record column's CLR type. Time
            // units turn Short, Uinteger or String into DateTime, and a type id not listed leaves
            // the result null.
            Type colType = null;
            switch ((SystemDataTypeEnum)typeId)
            {
                // Signed bytes are widened to short, matching the short value that
                // GetRecordDataObject produces.
                case SystemDataTypeEnum.SByte:
                    colType = typeof(short);
                    break;
                case SystemDataTypeEnum.Short:
                    colType = (unitStr == "msec") ? typeof(DateTime) : typeof(short);
                    break;
                case SystemDataTypeEnum.Integer:
                    colType = typeof(int);
                    break;
                case SystemDataTypeEnum.Byte:
                    // Byte fields keep their raw bytes as an array of declared width, like Binary.
                    colType = typeof(byte[]);
                    break;
                case SystemDataTypeEnum.Ushort:
                    colType = typeof(ushort);
                    break;
                case SystemDataTypeEnum.Uinteger:
                    colType = (unitStr == "utime" || unitStr == "sec") ? typeof(DateTime) : typeof(uint);
                    break;
                case SystemDataTypeEnum.Single:
                    colType = typeof(float);
                    break;
                case SystemDataTypeEnum.String:
                    colType = (unitStr == "utime") ? typeof(DateTime) : typeof(string);
                    break;
                case SystemDataTypeEnum.Bit:
                    colType = typeof(short);
                    break;
                case SystemDataTypeEnum.Double:
                    colType = typeof(double);
                    break;
                // BCD columns are typed object, so they accept whichever boxed value the reader
                // produces.
                case SystemDataTypeEnum.Bcd16:
                case SystemDataTypeEnum.Bcd32:
                    colType = typeof(object);
                    break;
                case SystemDataTypeEnum.Binary:
                    colType = typeof(Byte[]);
                    break;
            }
            return colType;
        }

        /// <summary>
        /// レコードデータオブジェクト取得
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="defineDataSize"></param>
        /// <param name="unitStr"></param>
        /// <param name="dataUse"></param>
        /// <param name="reader"></param>
        /// <param name="readDataSize"></param>
        /// <returns></returns>
        private object GetRecordDataObject(ushort dataType,
                                                ushort defineDataSize,
                                                string unitStr,
                                                DataUseEnum dataUse,
                                                ref BinaryReader reader,
                                                ref int readDataSize)
        {
            // Reads one field and adds to readDataSize. Fixed-size types add their own width,
            // while Byte, String, Bcd16, Bcd32 and Binary add defineDataSize. A type id not listed
            // reads nothing and returns null.
            object colValue = null;
            switch ((SystemDataTypeEnum)dataType)
            {
                case SystemDataTypeEnum.SByte:
                    sbyte sByte = reader.ReadSByte();
                    readDataSize += Marshal.SizeOf(typeof(SByte));
                    colValue = (short)sByte;
                    break;
                case SystemDataTypeEnum.Short:
                    short shortVal = reader.ReadInt16();
                    readDataSize += Marshal.SizeOf(typeof(Int16));
                    if (unitStr == "msec")
                    {
                        // 1970年からのmsec値用
                        DateTime msecStart = new DateTime(1970, 1, 1, 0, 0, 0);
                        // The short is taken as milliseconds after the 1970 epoch, so it only
                        // covers about 32.8 seconds on either side of it.
                        colValue = msecStart.AddMilliseconds(shortVal);
                    }
                    else
                    {
                        colValue = shortVal;
                    }
                    break;
                case SystemDataTypeEnum.Integer:
                    int intVal = reader.ReadInt32();
                    readDataSize += Marshal.SizeOf(typeof(Int32));
                    colValue = intVal;
                    break;
                case SystemDataTypeEnum.Byte:
                    byte[] byteVal = ReadBytesExact(reader, defineDataSize);
                    readDataSize += defineDataSize;
                    colValue = byteVal;
                    break;
                case SystemDataTypeEnum.Ushort:
                    ushort uShortVal = reader.ReadUInt16();
                    readDataSize += Marshal.SizeOf(typeof(UInt16));
                    colValue = uShortVal;
                    break;
                case SystemDataTypeEnum.Uinteger:
                    uint uIntVal = reader.ReadUInt32();
                    readDataSize += Marshal.SizeOf(typeof(UInt32));
                    if (unitStr == "utime")
                    {
                        // 1970年からの秒数
                        DateTime start = new DateTime(1970, 1, 1, 0, 0, 0);
                        // For utime, zero means no value and becomes DBNull; any other value is
                        // seconds after the 1970 epoch, passed through
                        // DateUtil.ConvertToLocalDateTime.
                        if (0 != uIntVal)
                        {
                            DateTime value = start.AddSeconds(uIntVal);
                            colValue = DateUtil.ConvertToLocalDateTime(value);
                        }
                        else
                        {
                            colValue = DBNull.Value;
                        }
                    }
                    else if (unitStr == "sec")
                    {
                        // 1970年からの秒数
                        DateTime start = new DateTime(1970, 1, 1, 0, 0, 0);
                        // The sec unit uses the same epoch without that conversion; for example,
                        // 86400 becomes one day after the epoch.
                        colValue = start.AddSeconds(uIntVal);
                    }
                    else
                    {
                        colValue = uIntVal;
                    }
                    break;
                case SystemDataTypeEnum.Single:
                    float singleVal = reader.ReadSingle();
                    readDataSize += Marshal.SizeOf(typeof(Single));
                    colValue = singleVal;
                    break;
                case SystemDataTypeEnum.Double:
                    double doubleVal = reader.ReadDouble();
                    readDataSize += Marshal.SizeOf(typeof(Double));
                    colValue = doubleVal;
                    break;
                case SystemDataTypeEnum.String:
                    string tmpStrVal;
                    // For lot type and lot number, all but the last two bytes are decoded and
                    // passed through AsciiCharsUtil. The final two bytes are then read and
                    // discarded, so the full defineDataSize is still consumed.
                    if (dataUse == DataUseEnum.TalsaroTrendLotType || dataUse == DataUseEnum.TalsaroTrendLotNo)
                    {
                        // ロットタイプまたはロット番号(末尾2バイトを除いてバイト読み込み → 半角チェック)
                        byte[] byteDataN2 = ReadBytesExact(reader, (int)defineDataSize - 2);

                        tmpStrVal = Encoding.GetEncoding("shift-jis").GetString(byteDataN2);
                        byte[] byteData = AsciiCharsUtil.StringToByte(tmpStrVal, "shift_jis");
                        int countryFlag = 0;
                        
                        tmpStrVal = AsciiCharsUtil.ReplaceAsciiChars(byteData, "shift_jis", ref countryFlag, (int)byteData.Length, true);
                        byte[] endData = ReadBytesExact(reader, 2);
                    }
                    else
                    {
                        // Other strings use the whole declared width, with trailing NULs stripped.
                        byte[] byteData = ReadBytesExact(reader, (int)defineDataSize);
                        tmpStrVal = RemoveEndNul(byteData);
                    }
                    readDataSize += defineDataSize;

                    // A utime string holds a text timestamp read by DateTime.Parse under the
                    // current culture; empty or unparsable text gives DBNull.
                    if (unitStr == "utime")
                    {
                        if (tmpStrVal == "")
                        {
                            colValue = DBNull.Value;
                        }
                        else
                        {
                            try
                            {
                                DateTime dtVal = DateTime.Parse(tmpStrVal);
                                // Text without a slash keeps only the time of day on the first day
                                // of year 1; for example, 12:34:56 becomes that day at 12:34:56.
                                if (tmpStrVal.IndexOf("/") < 0)
                                {
                                    colValue = new DateTime(1, 1, 1,
                                                                                    dtVal.Hour,
                                                                                    dtVal.Minute,
                                                                                    dtVal.Second,
                                                                                    dtVal.Millisecond);
                                }
                                else
                                {
                                    // Rebuilding from components drops the parsed value's Kind and
                                    // any ticks below a millisecond.
                                    colValue = new DateTime(dtVal.Year, dtVal.Month, dtVal.Day,
                                                                         dtVal.Hour,
                                                                         dtVal.Minute,
                                                                         dtVal.Second,
                                                                         dtVal.Millisecond);
                                }
                            }
                            catch
                            {
                                colValue = DBNull.Value;
                            }
                        }
                    }
                    else
                    {
                        colValue = tmpStrVal;
                    }
                    break;
                case SystemDataTypeEnum.Bit:
                    short bitVal = reader.ReadInt16();
                    readDataSize += Marshal.SizeOf(typeof(Int16));
                    colValue = bitVal;
                    break;
                case SystemDataTypeEnum.Bcd16:
                    ushort bcd16Val = reader.ReadUInt16();
                    // The raw 16-bit value goes through BcdUtil.ConvertDecimalToBcd and is
                    // narrowed to short; the 32-bit case below does the same into an int.
                    colValue = (short)BcdUtil.ConvertDecimalToBcd(bcd16Val);
                    readDataSize += defineDataSize;
                    break;
                case SystemDataTypeEnum.Bcd32:
                    int bcd32Val = reader.ReadInt32();
                    colValue = (int)BcdUtil.ConvertDecimalToBcd(bcd32Val);
                    readDataSize += defineDataSize;
                    break;
                case SystemDataTypeEnum.Binary:
                    byte[] binaryData = ReadBytesExact(reader, defineDataSize);
                    readDataSize += defineDataSize;
                    colValue = binaryData;
                    break;
            }
            return colValue;
        }

        /// <summary>
        /// 指定バイト数を読み込む(不足時は例外)
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        private static byte[] ReadBytesExact(BinaryReader reader, int count)
        {
            // BinaryReader.ReadBytes returns fewer bytes at the end of the stream instead of
            // throwing; this turns a short read into EndOfStreamException, so a truncated file
            // fails rather than giving short fields.
            byte[] data = reader.ReadBytes(count);
            if (data.Length < count)
            {
                throw new EndOfStreamException();
            }
            return data;
        }

        /// <summary>
        /// 指定バイト数を読み飛ばす(不足時は例外)
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="count"></param>
        private static void SkipBytes(BinaryReader reader, long count)
        {
            while (0 < count)
            {
                // Reads in chunks of at most 4096 bytes; for example, 10000 bytes are consumed as
                // 4096, 4096 and 1808. A count of zero or less reads nothing.
                int chunk = (int)Math.Min(count, 4096L);
                ReadBytesExact(reader, chunk);
                count -= chunk;
            }
        }

        /// <summary>
        /// byteデータから終端NULを除いた文字列のみにする。
        /// </summary>
        /// <param name="byteData"></param>
        /// <returns></returns>
        private string RemoveEndNul(Byte[] byteData)
        {
            // Trailing characters are stripped only while they are single-byte NULs, and the scan
            // stops at the first other character, so NULs inside the text stay. For example, AB
            // followed by two NULs gives AB, and an all-NUL buffer gives an empty string.
            string tmpStr = Encoding.GetEncoding("Shift_JIS").GetString(byteData);

            int removePos = -1;
            // 文字列を後ろから走査
            for (int i = tmpStr.Length - 1; 0 <= i; --i)
            {
                // 文字列の後ろから半角文字が(/0)終端だったら
                if ((Encoding.GetEncoding("Shift_JIS").GetByteCount(tmpStr[i].ToString()) == 1)
                        && ((int)tmpStr[i] == 0x00))
                {
                    // 削除開始位置を記憶しておく。
                    removePos = i;
                }
                else { break; }
            }

            // 最後尾が終端半角('\0')の場合
            if (-1 < removePos)
            {
                // 残っている場所までを残す。
                tmpStr = tmpStr.Remove(removePos, (tmpStr.Length - removePos));
            }

            return tmpStr;
        }

        /// <summary>
        /// 項目定義が存在するかチェック(項目定義のレコード数より、添字指定サイズが小さいかどうか判定する)
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private bool IsExistDefineRow(int index)
        {
            // True when the definition table exists and the index is below its row count.
            return (dtEntryDefine != null && index < dtEntryDefine.Rows.Count);
        }

        /// <summary>
        /// uint型からBaseFileType型への変換
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private static BaseFileType ConvUintToBaseFileType(uint type)
        {
            // Enum.IsDefined stops unknown numbers from becoming unnamed enum values; any such
            // value maps to Undefined.
            if (Enum.IsDefined(typeof(BaseFileType), Convert.ToInt32(type)))
            {
                return (BaseFileType)Convert.ToInt32(type);
            }
            return BaseFileType.Undefined;

        }
    }
}
