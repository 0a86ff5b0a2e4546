/*
 * Builds the binary header of a standard data file and later patches its size fields. The
 * constructor creates the signal table, one row per entry. WriteMetaData must get a seekable
 * writer at offset 0, because entry offsets are absolute; it records _headerSize and _nameSize.
 * After the data is written, WriteSize uses those two fields to seek back and fill TotalSize,
 * HeaderSize, DataSize and the data count. Strings are Shift_JIS, integers are little-endian as
 * BinaryWriter writes them, and each method returns 0, or 1 after logging an exception.
 */
using System;
using System.IO;
using System.Data;
using System.Text;
using System.Reflection;
using Talsaro.App.Common;

namespace Talsaro.App.DataManagerUtility
{
    public class StdMetaData
    {
        private string _magic;
        private int _version = 0;
        private ushort _fileType = 0;
        private string _name;
        /// <summary>
        /// Bytes from offset 30, just after the name-length field, to the end of the name's zero
        /// padding. WriteSize adds it to 30 to find the count slot.
        /// </summary>
        private int _nameSize = 0;
        private uint _entryNum = 0;
        /// <summary>
        /// Total header bytes, entries included. It is set only when WriteMetaData completes, and
        /// WriteSize uses it for TotalSize and HeaderSize.
        /// </summary>
        private int _headerSize = 0;
        private DataTable _dtSignal = null;

        public string Magic
        {
            set { _magic = value; }
            get { return _magic; }
        }

        public int Version
        {
            set { _version = value; }
            get { return _version; }
        }

        public ushort FileType
        {
            set { _fileType = value; }
            get { return _fileType; }
        }

        public string Name
        {
            set { _name = value; }
            get { return _name; }
        }

        public uint EntryNum
        {
            set { _entryNum = value; }
            get { return _entryNum; }
        }

        /// <summary>
        /// Rows are written in table order as entries 0 to EntryNum-1, so EntryNum larger than the
        /// row count makes WriteEntry throw and return 1.
        /// </summary>
        public DataTable DtSignal
        {
            get { return _dtSignal; }
        }

        /// <summary>
        /// 標準データファイルのヘッダー情報を初期化します。
        /// </summary>
        public StdMetaData()
        {
            // DATASIZE, DATAUSE and DATATYPE must hold UInt16 values, because WriteEntry unboxes
            // them with (UInt16), which throws for DBNull or any other boxed type.
            _dtSignal = new DataTable();
            _dtSignal.Columns.Add(StdFileDef.SIGNALID, typeof(String));
            _dtSignal.Columns.Add(StdFileDef.DATASIZE, typeof(UInt16));
            _dtSignal.Columns.Add(StdFileDef.DATAUSE, typeof(UInt16));
            _dtSignal.Columns.Add(StdFileDef.DATATYPE, typeof(UInt16));
            _dtSignal.Columns.Add(StdFileDef.ITEMNAME, typeof(String));
            _dtSignal.Columns.Add(StdFileDef.UNIT, typeof(String));
            _dtSignal.Columns.Add(StdFileDef.ADDR, typeof(String));
            _dtSignal.Columns.Add(StdFileDef.BCD, typeof(bool));
            _dtSignal.Columns.Add(StdFileDef.ADD_INFO_FLAG, typeof(String));
            _dtSignal.Columns.Add(StdFileDef.SCALE, typeof(String));
            _dtSignal.Columns.Add(StdFileDef.PLC_VALUE_MIN, typeof(String));
            _dtSignal.Columns.Add(StdFileDef.PLC_VALUE_MAX, typeof(String));
            _dtSignal.Columns.Add(StdFileDef.ENG_VALUE_MIN, typeof(String));
            _dtSignal.Columns.Add(StdFileDef.ENG_VALUE_MAX, typeof(String));
        }

        /// <summary>
        /// ヘッダを書き込む
        /// </summary>
        /// <param name="bw">BinaryWriterのオブジェクト</param>
        /// <param name="writeByteSize">メタデータの書込みサイズ</param>
        /// <param name="logWrite">ログ出力オブジェクト</param>
        /// <returns>処理結果</returns>
        public int WriteMetaData(BinaryWriter bw, ref int writeByteSize, ref LogWriter logWrite)
        {
            writeByteSize = 0;
            byte[] bb;
            int size;
            int ret;
            char[] quotechar = { '"' };

            try
            {
                // Magic
                bb = Encoding.GetEncoding("shift_jis").GetBytes(_magic);
                size = bb.Length;
                bw.Write(bb);
                // 8バイトになるように後ろに空白を追加する
                for (int i = size; i < 8; i++)
                {
                    bw.Write((byte)0);
                }
                writeByteSize += 8;

                // Version
                bw.Write(_version);
                writeByteSize += 4;

                // Type
                bw.Write(_fileType);
                writeByteSize += 2;

                // Reserved
                bw.Write((ushort)0);
                writeByteSize += 2;

                // TotalSize
                bw.Write((uint)0);
                // TotalSize (offset 16), HeaderSize (20) and DataSize (24) are written as zero
                // placeholders here. WriteSize overwrites all three in this order.
                writeByteSize += 4;

                // HeaderSize
                bw.Write((uint)0);
                writeByteSize += 4;

                // DataSize
                bw.Write((uint)0);
                writeByteSize += 4;

                // Name
                string name = _name;
                name = name.Trim(quotechar);
                bb = Encoding.GetEncoding("shift_jis").GetBytes(name);
                size = bb.Length;
                // writeByteSize is always 28 at this point. afterByte is the next multiple of 4
                // past the name, always leaving at least one zero byte. A 3-byte name gives
                // (28+2+3+4)/4*4 = 36 and three zero bytes; an empty name gives 32 and two zero
                // bytes.
                int afterByte = (writeByteSize + 2 + size + 4) / 4 * 4;

                // The length field stores the padded size (name plus zeros, 6 in the 3-byte
                // example), not the raw name length. 30 is where the name bytes begin, so
                // _nameSize is also 6 there.
                bw.Write((ushort)(afterByte - writeByteSize - 2));
                writeByteSize += 2;
                _nameSize = afterByte - 30;
                bw.Write(bb);
                writeByteSize += size;
                for (int i = writeByteSize; i < afterByte; i++)
                {
                    bw.Write((byte)0);
                }
                // writeByteSize now equals afterByte, which is 30 + _nameSize. The zero uint
                // written next is the slot WriteSize later fills with dataNum, and EntryNum
                // follows 4 bytes after it.
                writeByteSize = afterByte;

                // Reserved
                bw.Write((uint)0);
                writeByteSize += 4;

                // EntryNum
                bw.Write((uint)_entryNum);
                writeByteSize += 4;

                // Entry
                for (long i = 0; i < _entryNum; i++)
                {
                    int raw = 0;
                    // Each entry starts at the current byte count, used as an absolute stream
                    // offset, and reports its padded length in raw. A nonzero result stops the
                    // loop and leaves _headerSize as it was.
                    ret = WriteEntry(bw, writeByteSize, (int)i, out raw, ref logWrite);
                    if (ret != 0)
                    {
                        // エラー
                        return ret;
                    }
                    writeByteSize += raw;
                }

                _headerSize = writeByteSize;

            }
            catch (Exception e)
            {
                ret = 1;
                if (logWrite != null)
                {
                    logWrite.Error(String.Format("{0} internal error. ({1}) ret={2}",
                        LogWriter.GetMethodName(MethodInfo.GetCurrentMethod()), e.Message, ret));
                }
                return ret;
            }

            return 0;
        }

        /// <summary>
        /// 個別項目の定義情報を書き込む
        /// </summary>
        /// <param name="bw">BinaryWriterのオブジェクト</param>
        /// <param name="topAddr">開始アドレス</param>
        /// <param name="entryNo">項目の番号</param>
        /// <param name="write">書き込みサイズ</param>
        /// <param name="logWrite">ログ出力オブジェクト</param>
        /// <returns>処理結果</returns>
        private int WriteEntry(BinaryWriter bw, int topAddr, int entryNo,
            out int write, ref LogWriter logWrite)
        {
            write = 0;
            byte[] bb;
            int size;
            int ret;
            char[] quotechar = { '"' };
            string valStr;

            try
            {
                // The 2-byte itemSize written first is a placeholder; the final padded entry
                // length is patched into it at the end.
                DataRow dr = this.DtSignal.Rows[entryNo];
                // itemSize
                bw.Write((UInt16)0);
                write += 2;

                // 三要素変換フラグ
                ushort convertFlag = 0;
                // The flag field exists only when Common.Define.IsStdFileEngValSupported(_version)
                // is true. Otherwise the field is not written and convertFlag stays 0, which also
                // suppresses the doubles later.
                if (Talsaro.App.Common.Define.IsStdFileEngValSupported(_version))
                {
                    if (String.IsNullOrEmpty(dr[StdFileDef.ADD_INFO_FLAG].ToString()))
                    {
                        convertFlag = 0;
                    }
                    else
                    {
                        // The cell holds decimal text such as setAddInfoFlag returns. Empty text
                        // means 0, and non-numeric text throws, making the entry fail with 1.
                        convertFlag = UInt16.Parse(dr[StdFileDef.ADD_INFO_FLAG].ToString());
                    }
                    bw.Write(convertFlag);
                    write += 2;
                }

                // dataSize
                bw.Write((UInt16)dr[StdFileDef.DATASIZE]);
                write += 2;

                // dataUse
                bw.Write((UInt16)dr[StdFileDef.DATAUSE]);
                write += 2;

                // dataType
                bw.Write((UInt16)dr[StdFileDef.DATATYPE]);
                write += 2;

                // itemName
                valStr = (string)dr[StdFileDef.ITEMNAME];
                valStr = valStr.Trim(quotechar);
                if (valStr != "")
                {
                    bb = Encoding.GetEncoding("shift_jis").GetBytes(valStr);
                    size = bb.Length;
                    // Each string is length-prefixed, and after rounds size+1 up to an even count,
                    // so at least one zero byte follows: 3 bytes give 4, and 4 bytes give 6. The
                    // prefix stores after. A string that is empty after trimming quotes writes
                    // only a zero prefix.
                    int after = (size + 2) / 2 * 2;
                    bw.Write((ushort)after);
                    write += 2;
                    bw.Write(bb);
                    for (int i = size; i < after; i++)
                    {
                        bw.Write((byte)0);
                    }
                    write += after;
                }
                else
                {
                    bw.Write((UInt16)0);
                    write += 2;
                }

                // unit
                valStr = (string)dr[StdFileDef.UNIT];
                valStr = valStr.Trim(quotechar);
                if (valStr != "")
                {
                    bb = Encoding.GetEncoding("shift_jis").GetBytes(valStr);
                    size = bb.Length;
                    int after = (size + 2) / 2 * 2;
                    bw.Write((ushort)after);
                    write += 2;
                    bw.Write(bb);
                    for (int i = size; i < after; i++)
                    {
                        bw.Write((byte)0);
                    }
                    write += after;
                }
                else
                {
                    bw.Write((UInt16)0);
                    write += 2;
                }

                // addr
                valStr = (string)dr[StdFileDef.ADDR];
                valStr = valStr.Trim(quotechar);
                if (valStr != "")
                {
                    bb = Encoding.GetEncoding("shift_jis").GetBytes(valStr);
                    size = bb.Length;
                    int after = (size + 2) / 2 * 2;
                    bw.Write((ushort)after);
                    write += 2;
                    bw.Write(bb);
                    for (int i = size; i < after; i++)
                    {
                        bw.Write((byte)0);
                    }
                    write += after;
                }
                else
                {
                    bw.Write((UInt16)0);
                    write += 2;
                }
                // 読込んだ情報付加か否か判定
                if (Talsaro.App.Common.Define.IsStdFileEngValSupported(_version))
                {
                    // 係数
                    // scale1ビット目
                    if ((ushort)(convertFlag & 0x0001) == 1)
                    {
                        // Bit 0 adds the scale as an 8-byte double. Both bits may be set, which
                        // adds 40 bytes in all.
                        bw.Write(double.Parse(dr[StdFileDef.SCALE].ToString()));
                        write += 8;

                    }

                    // plc_value_min2ビット目
                    // plc_value_max2ビット目
                    // eng_value_min2ビット目
                    // eng_value_max2ビット目
                    if ((ushort)(convertFlag & 0x0002) == 2)
                    {

                        // Bit 1 adds four doubles in the order PLC min, PLC max, engineering min,
                        // engineering max. Each cell's text must parse as a double, or the entry
                        // fails with 1.
                        bw.Write(double.Parse(dr[StdFileDef.PLC_VALUE_MIN].ToString()));
                        write += 8;

                        bw.Write(double.Parse(dr[StdFileDef.PLC_VALUE_MAX].ToString()));
                        write += 8;

                        bw.Write(double.Parse(dr[StdFileDef.ENG_VALUE_MIN].ToString()));
                        write += 8;

                        bw.Write(double.Parse(dr[StdFileDef.ENG_VALUE_MAX].ToString()));
                        write += 8;
                    }
                }

                // 適当な値に切り上げ
                size = ((write + 3) / 4) * 4;

                // 空白で埋める
                for (int i = write; i < size; i++)
                {
                    bw.Write((byte)0);
                }
                // The entry is padded to a multiple of 4. Without the flag field, itemName "A", an
                // empty unit and addr "X" give 8 + 4 + 2 + 4 = 18 bytes, which is rounded to 20
                // with two zero bytes.
                write = size;

                // itemSizeを先頭に書く
                bw.Seek(topAddr, SeekOrigin.Begin);
                // The patch seeks to topAddr from the stream start and then returns to the entry's
                // end. This lines up only if writing began at offset 0 and topAddr equals the
                // current position.
                bw.Write((ushort)write);
                // ファイルポジションを戻す
                bw.Seek(topAddr + write, SeekOrigin.Begin);
            }
            catch (Exception e)
            {
                ret = 1;
                if (logWrite != null)
                {
                    logWrite.Error(String.Format("{0} internal error. ({1}) ret={2}",
                        LogWriter.GetMethodName(MethodInfo.GetCurrentMethod()), e.Message, ret));
                }
                return ret;
            }

            return 0;
        }

        /// <summary>
        /// サイズを書き込む
        /// </summary>
        /// <param name="bw">BinaryWriterのオブジェクト</param>
        /// <param name="dataSize">項目サイズの合計</param>
        /// <param name="dataNum">項目数</param>
        /// <param name="logWrite">ログ出力オブジェクト</param>
        /// <returns>処理結果</returns>
        public int WriteSize(BinaryWriter bw, int dataSize, int dataNum, ref LogWriter logWrite)
        {
            int ret;

            try
            {
                // TotalSize等を書く
                bw.Seek(0x10, SeekOrigin.Begin);
                // Offset 0x10 (16) is TotalSize, so the three uints land at 16, 20 and 24, over
                // the placeholders. This must run after WriteMetaData has set _headerSize.
                bw.Write((uint)(_headerSize + dataSize));
                bw.Write((uint)_headerSize);
                bw.Write((uint)dataSize);

                // DataNumを書く
                bw.Seek(30 + _nameSize, SeekOrigin.Begin);
                // 30 + _nameSize equals afterByte, the uint slot just after the name padding. The
                // writer is left just past this slot, not at the end of the file.
                bw.Write((uint)dataNum);
            }
            catch (Exception e)
            {
                ret = 1;
                if (logWrite != null)
                {
                    logWrite.Error(String.Format("{0} internal error. ({1}) ret={2}",
                        LogWriter.GetMethodName(MethodInfo.GetCurrentMethod()), e.Message, ret));
                }
                return ret;
            }

            return 0;
        }

        /// <summary>
        /// 標準データファイルの付加情報フラグを作成します。
        /// </summary>
        /// <param name="addInfoFlag">付加情報フラグ</param>
        /// <returns>三要素変換フラグの値(10進数の文字列)</returns>
        public string setAddInfoFlag(string addInfoFlag)
        {
            // Maps "1" to "1" and "2" to "2"; any other input, null included, gives "0".
            // WriteEntry parses this text as convertFlag, where 1 selects the scale and 2 selects
            // the four range values.
            ushort convert_flag = 0;
            if (addInfoFlag == 1.ToString())
            {
                convert_flag |= 1;
            }
            else if (addInfoFlag == 2.ToString())
            {
                convert_flag |= 2;
            }
            return convert_flag.ToString();
        }
    }
}
