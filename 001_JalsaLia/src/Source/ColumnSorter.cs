/*
 * Orders ListView rows when sorting by one column, acting as the IComparer a ListView sorter
 * calls. Compare reads the cell at the column set through SortColNum and picks a rule from
 * SortColType: whole number, floating number, plain string, or device text. Device text is split
 * into a family prefix and a number. Families are ordered by their position in
 * Define.MELSEC_DEVICE_TABLE, found through the pipe-joined AllDeviceStr built once in the
 * constructor. Equal families then go to CompareDeviceAddress or CompareDeviceLabel. Ties fall
 * back to the first column read as an integer, and SortOrder flips the final sign.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;

namespace Talsaro.App.Common {
    public class ColumnSorter : IComparer {
        private int sortColNum;
        private Define.COLUMN_TYPE sortColType;
        private Define.COLUMN_SORT_ORDER sortOrder;

        // 全デバイスリスト文字列
        string AllDeviceStr;

        /// <summary>
        /// Write-only settings read on every Compare call. They must be set before the list sorts;
        /// until then the column is 0 and the type and order hold the enums' zero values.
        /// </summary>
        public int SortColNum { set { sortColNum = value; } }
        public Define.COLUMN_TYPE SortColType { set { sortColType = value; } }
        public Define.COLUMN_SORT_ORDER SortOrder { set { sortOrder = value; } }

        /// <summary>
        /// Builds AllDeviceStr with each table Type wrapped in its own pair of pipes, so a table of
        /// A, B, C gives "|A||B||C|". The field starts null, and null concatenates as empty. The
        /// wrapping lets a search for "|B|" match only that whole name.
        /// </summary>
        public ColumnSorter() {
            // 全デバイスリスト(比較で用いるのでlistviwカラムヘッダ-と同じ順番であること)
            for (int i = 0; i < Define.MELSEC_DEVICE_TABLE.Length; i++) {
                AllDeviceStr += "|" + Define.MELSEC_DEVICE_TABLE[i].Type + "|";
            }
        }

        /// <summary>
        /// The casts require both arguments to be ListViewItem and sortColNum to be a valid subitem
        /// index. The NUMBER and NUMBER_D branches also need cell text that Convert can parse.
        /// </summary>
        public int Compare(object x, object y) {
            int result = 0;
            if (sortColType == Define.COLUMN_TYPE.NUMBER) {
                int i, j;
                i = Convert.ToInt32(((ListViewItem)x).SubItems[sortColNum].Text);
                j = Convert.ToInt32(((ListViewItem)y).SubItems[sortColNum].Text);

                result = CompareNumber(i, j);
            }

            else if (sortColType == Define.COLUMN_TYPE.NUMBER_D) {
                double i, j;
                i = Convert.ToDouble(((ListViewItem)x).SubItems[sortColNum].Text);
                j = Convert.ToDouble(((ListViewItem)y).SubItems[sortColNum].Text);

                result = CompareNumber(i, j);
            }

            else if (sortColType == Define.COLUMN_TYPE.STRING) {
                string i, j;
                i = ((ListViewItem)x).SubItems[sortColNum].Text;
                j = ((ListViewItem)y).SubItems[sortColNum].Text;

                result = CompareString(i, j);
            } else {
                string i, j;
                i = ((ListViewItem)x).SubItems[sortColNum].Text;
                j = ((ListViewItem)y).SubItems[sortColNum].Text;

                result = CompareDevice(i, j);
            }

            // Rows whose cells compare equal are ordered by the item's own Text (the first column)
            // parsed with int.Parse, so that column must hold integer text.
            if (result == 0) {
                result = CompareNumber(int.Parse(((ListViewItem)x).Text), int.Parse(((ListViewItem)y).Text));
            }

            // The sign flips after the tie-break, so descending order also reverses the tie-break
            // order.
            if (sortOrder == Define.COLUMN_SORT_ORDER.DESCENDING) {
                result *= -1;
            }
            return result;
        }

        /// <summary>
        /// 数値として比較
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public int CompareNumber(int x, int y) {
            if (x > y) {
                return 1;
            } else if (x < y) {
                return -1;
            } else {
                return 0;
            }
        }

        public int CompareNumber(double x, double y) {
            if (x > y) {
                return 1;
            } else if (x < y) {
                return -1;
            } else {
                return 0;
            }
        }

        /// <summary>
        /// String.Compare here is culture-sensitive, so the order follows the current culture's
        /// rules rather than raw character codes.
        /// </summary>
        public int CompareString(string x, string y) {
            return String.Compare(x, y);
        }

        /// <summary>
        /// Orders by family first, where the earlier table entry sorts first, and within one family
        /// by number. A family missing from the table gets index -1. For non-label types, an
        /// unknown family therefore sorts before every known one, and two unknown families reach
        /// CompareDeviceAddress, which falls back to a string compare.
        /// </summary>
        public int CompareDevice(string xStr, string yStr) {
            string x_devStr = "|"; int tmp = 0;

            // デバイス文字列が取得できなければそのままの文字列比較
            for (int i = 0; i < xStr.Length; i++) {
                // Collects the prefix one character at a time. It stops at the first decimal
                // digit, or at a hex digit once the prefix so far names a table entry marked
                // isHex. Example: if type X is marked hex, both "X1A" and "XA0" give prefix X.
                string addrStr = xStr.Substring(i, 1);
                if (int.TryParse(addrStr, out tmp) == true) {  // 数値なら抜ける
                    break;
                }
                if (Uri.IsHexDigit(xStr[i]) && IsHexDevice(x_devStr.Substring(1))) {  // 16進数デバイスの番号なら抜ける
                    break;
                }
                x_devStr += addrStr;
            }
            // The closing pipe makes the lookup match whole names only; an empty prefix becomes
            // "||".
            x_devStr += "|";

            string y_devStr = "|"; tmp = 0;
            for (int i = 0; i < yStr.Length; i++) {
                string addrStr = yStr.Substring(i, 1);
                if (int.TryParse(addrStr, out tmp) == true) {  // 数値なら抜ける
                    break;
                }
                if (Uri.IsHexDigit(yStr[i]) && IsHexDevice(y_devStr.Substring(1))) {  // 16進数デバイスの番号なら抜ける
                    break;
                }
                y_devStr += addrStr;
            }
            y_devStr += "|";

            // インデックス位置取得
            int x_index = AllDeviceStr.IndexOf(x_devStr);
            // Offsets in the joined string rise with table position, so comparing them orders
            // families as the table does.
            int y_index = AllDeviceStr.IndexOf(y_devStr);

            // デバイスラベルの場合これまでで,インデックスが見つからなかった場合は比較できないので文字列比較
            if (sortColType == Define.COLUMN_TYPE.DEVICE_LABEL) {
                // Labels whose prefix is empty or not in the table are compared as whole strings.
                if (x_index < 0 || y_index < 0 || x_devStr.Equals("||") || y_devStr.Equals("||")) {
                    return String.Compare(xStr, yStr);
                }
            }

            // インデックスが等しくない場合比較できる
            if (x_index < y_index) {
                return -1;
            } else if (x_index > y_index) {
                return 1;
            } // インデックスが同じ場合(等しい)デバイスファミリー名で比較
            else {
                if (sortColType == Define.COLUMN_TYPE.DEVICE_LABEL) {
                    // Both prefixes are equal here, so x's prefix, with its outer pipes removed,
                    // serves for both strings.
                    return (CompareDeviceLabel(xStr, yStr, x_devStr.Substring(1, x_devStr.Length - 2)));  // 先頭文字と最後の文字「|」を除外
                } else {
                    return (CompareDeviceAddress(xStr, yStr, x_devStr.Substring(1, x_devStr.Length - 2)));  // 先頭文字と最後の文字「|」を除外
                }
            }
        }

        /// <summary>
        /// Returns isHex of the first entry whose Type equals devStr exactly, or false when no
        /// entry does.
        /// </summary>
        private bool IsHexDevice(string devStr) {
            for (int i = 0; i < Define.MELSEC_DEVICE_TABLE.Length; i++) {
                if (Define.MELSEC_DEVICE_TABLE[i].Type == devStr) {
                    return Define.MELSEC_DEVICE_TABLE[i].isHex;
                }
            }
            return false;
        }

        /// <summary>
        /// Cuts the family name off the front of each string, reads an optional ".bit" tail as hex,
        /// and reads the address in hex or decimal as the family's table entry says. Both parts
        /// must parse, or Convert raises a FormatException.
        /// </summary>
        public int CompareDeviceAddress(string xStr, string yStr, string addrStr) {
            // 「|」を除外した全デバイス文字列の「|」の個数と,デバイス番号取得
            int index = 0, strIndex = AllDeviceStr.IndexOf("|" + addrStr + "|");
            if (0 > strIndex) {  // デバイスファミリー名以外は文字列比較
                return String.Compare(xStr, yStr);
            }
            string allDev = AllDeviceStr.Substring(0, strIndex);
            // Counting the pipes before the match gives the table index, since each earlier entry
            // adds two. Example: in "|A||B||C|" the match for C starts at 6, the text before it
            // "|A||B|" holds 4 pipes, and 4 / 2 gives index 2.
            index = allDev.Length - allDev.Replace("|", "").Length;

            index = index / 2;  // 「|」が2個ペアで数が個数分なので補正する

            string x_dev = xStr.Substring(addrStr.Length);
            string y_dev = yStr.Substring(addrStr.Length);
            int x_addr, y_addr;
            // -1 means no bit part, so at the same address a plain address sorts before any
            // address-with-bit form.
            int x_bit=-1, y_bit=-1;
            // 16進数の場合（WUPPER.1F00など）ビットの位置を取り除く
            if (x_dev.IndexOf(".") > 0) {
                x_bit = Convert.ToInt32(x_dev.Substring(x_dev.IndexOf(".")+1), 16);
                x_dev = x_dev.Substring(0, x_dev.IndexOf("."));
            }
            // 16進数の場合（WUPPER.1F00など）ビットの位置を取り除く
            if (y_dev.IndexOf(".") > 0) {
                y_bit = Convert.ToInt32(y_dev.Substring(y_dev.IndexOf(".") + 1), 16);
                y_dev = y_dev.Substring(0, y_dev.IndexOf("."));
            }

            // 16進数の場合
            if (Define.MELSEC_DEVICE_TABLE[index].isHex == true) {  // 16進数読み
                x_addr = Convert.ToInt32(x_dev, 16);
                y_addr = Convert.ToInt32(y_dev, 16);
            } else {
                x_addr = Convert.ToInt32(x_dev);    // 10進数読み
                y_addr = Convert.ToInt32(y_dev);
            }

            if (x_addr < y_addr) {
                return -1;
            } else if (x_addr > y_addr) {
                return 1;
            } else {

                // Wや Xなどはワード0.1・・0.F 1.1・・と増えていくのでビットも比較する
                if (x_bit < y_bit) {
                    // Example: at equal addresses, bits 0x2 and 0xF put the ".2" string first.
                    return -1;
                } else if (x_bit > y_bit) {
                    return 1;
                }
                // アドレス、ビット同じ比較出来ない
                else {  
                    return 0;
                }
            }
        }

        /// <summary>
        /// デバイスラベルのデバイス番号ソート
        /// </summary>
        /// <param name="xStr"></param>
        /// <param name="yStr"></param>
        /// <param name="addrStr"></param>
        /// <returns></returns>
        public int CompareDeviceLabel(string xStr, string yStr, string addrStr) {
            // Follows the same steps as CompareDeviceAddress. The difference is that every failed
            // parse falls back to a whole-string compare instead of throwing.
            int strIndex = AllDeviceStr.IndexOf("|" + addrStr + "|");

            if (0 > strIndex) {  // なければデバイスファミリー名以外が比較されている。Hoststaitionコメントとか
                return String.Compare(xStr, yStr);   // 文字列比較
            }

            // 「|」を除外した全デバイス文字列の「|」の個数と,デバイス番号取得
            int index = 0;
            string allDev = AllDeviceStr.Substring(0, strIndex);
            index = allDev.Length - allDev.Replace("|", "").Length;

            index = index / 2;  // 「|」が2個ペアで数が個数分なので補正する

            string x_dev = xStr.Substring(addrStr.Length);
            string y_dev = yStr.Substring(addrStr.Length);
            int x_addr, y_addr;
            int x_bit = -1, y_bit = -1;
            // 16進数の場合（WUPPER.1F00など）ビットの位置を取り除く
            System.Globalization.NumberStyles style = System.Globalization.NumberStyles.HexNumber;
            if (x_dev.IndexOf(".") > 0) {
                if (int.TryParse(x_dev.Substring(x_dev.IndexOf(".") + 1), style, null, out x_bit) == false) {
                    return String.Compare(xStr, yStr);
                }
                x_dev = x_dev.Substring(0, x_dev.IndexOf("."));
            }
            // 16進数の場合（WUPPER.1F00など）ビットの位置を取り除く
            if (y_dev.IndexOf(".") > 0) {
                if (int.TryParse(y_dev.Substring(y_dev.IndexOf(".") + 1), style, null, out y_bit) == false) {
                    return String.Compare(xStr, yStr);
                }
                y_dev = y_dev.Substring(0, y_dev.IndexOf("."));
            }

            // 16進数の場合
            if (Define.MELSEC_DEVICE_TABLE[index].isHex == true) {  // 16進数読み
                if (int.TryParse(x_dev, style, null, out x_addr) == false ||
                    int.TryParse(y_dev, style, null, out y_addr) == false) {
                    return String.Compare(xStr, yStr);
                }
            } else {
                if (int.TryParse(x_dev, out x_addr) == false ||
                    int.TryParse(y_dev, out y_addr) == false) {    // 10進数読み
                    return String.Compare(xStr, yStr);
                }
            }

            if (x_addr < y_addr) {
                return -1;
            } else if (x_addr > y_addr) {
                return 1;
            } else {

                // Wや Xなどはワード0.1・・0.F 1.1・・と増えていくのでビットも比較する
                if (x_bit < y_bit) {
                    return -1;
                } else if (x_bit > y_bit) {
                    return 1;
                }
                // アドレス、ビット同じ比較出来ない
                else {
                    return 0;
                }
            }
        }
    }
}
