/*
 * Replaces ASCII control characters, or in one method the comma, with "." by scanning one
 * character at a time. The two ref methods rewrite the caller's variable and only test characters
 * that encode to a single byte in Shift_JIS. ReplaceUTF16ControlChars tests UTF-16 code units
 * directly and returns a new string. The NonNUL flag keeps NUL unchanged in
 * ReplaceAsciiControlChars but drops it in ReplaceUTF16ControlChars.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Talsaro.App.Common {
    public class ControlCharsUtil {

        /// <summary>
        /// Ascii制御文字の配列
        /// </summary>
        public static readonly char[] AsciiControlChars = { Convert.ToChar(0), Convert.ToChar(1),
                                                            Convert.ToChar(2), Convert.ToChar(3),
                                                            Convert.ToChar(4), Convert.ToChar(5),
                                                            Convert.ToChar(6), Convert.ToChar(7),
                                                            Convert.ToChar(8), Convert.ToChar(9),
                                                            Convert.ToChar(10), Convert.ToChar(11),
                                                            Convert.ToChar(12), Convert.ToChar(13),
                                                            Convert.ToChar(14), Convert.ToChar(15),
                                                            Convert.ToChar(16), Convert.ToChar(17),
                                                            Convert.ToChar(18), Convert.ToChar(19),
                                                            Convert.ToChar(20), Convert.ToChar(21),
                                                            Convert.ToChar(22), Convert.ToChar(23),
                                                            Convert.ToChar(24), Convert.ToChar(25),
                                                            Convert.ToChar(26), Convert.ToChar(27),
                                                            Convert.ToChar(28), Convert.ToChar(29),
                                                            Convert.ToChar(30), Convert.ToChar(31),
                                                            Convert.ToChar(127),  // DEL
                                                          };


        /// <summary>
        /// Each match is removed and a "." inserted at the same spot, so the length never changes
        /// and len stays valid for the loop. Example: "A\tB" becomes "A.B". With NonNUL true, the
        /// NUL in "A\0B" is left in place.
        /// </summary>
        public static void ReplaceAsciiControlChars(ref string checkStr, bool NonNUL) {
            int byteCount;
            int ascCode;

            System.Text.Encoding enc = System.Text.Encoding.GetEncoding("Shift_JIS");
            for (int len = 0; len < checkStr.Length; len++) {
                // Characters that take two bytes in Shift_JIS are skipped, so only single-byte
                // characters are tested against the control range.
                byteCount = enc.GetByteCount(checkStr[len].ToString());
                if (byteCount == 1) {
                    ascCode = checkStr[len];
                    if (ascCode < 32 || ascCode == 127) {   // アスキーコードで32未満と127（削除コード）の場合。
                        if (!NonNUL || ascCode != 0) {       // NonNUL指定時はNulコードを除く
                            checkStr = checkStr.Remove(len, 1); // 一文字削除
                            checkStr = checkStr.Insert(len, ".");   // 「.」文字を挿入する
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Only the single-byte ASCII comma qualifies, and a character Shift_JIS encodes in two
        /// bytes is never changed. Example: "1,2,3" becomes "1.2.3".
        /// </summary>
        public static void ReplaceCommaCode(ref string checkStr) {
            int byteCount;
            int ascCode;
            int asccomma = Convert.ToInt32(',');

            System.Text.Encoding enc = System.Text.Encoding.GetEncoding("Shift_JIS");
            for (int len = 0; len < checkStr.Length; len++) {
                byteCount = enc.GetByteCount(checkStr[len].ToString());
                if (byteCount == 1) {
                    ascCode = checkStr[len];
                    if (ascCode == asccomma) {      // カンマコードの場合
                        checkStr = checkStr.Remove(len, 1); // 一文字削除
                        checkStr = checkStr.Insert(len, ".");   // 「.」文字を挿入する
                    }
                }
            }
        }

        // ASCII制御文字を「.(ピリオド)」に置き換えた文字列を返す。
        public static string ReplaceUTF16ControlChars(string checkStr, bool NonNUL) {
            System.Text.StringBuilder replacedStr = new StringBuilder();
            for (int len = 0; len < checkStr.Length; len++) {
                char checkCode = checkStr[len];
                // The test is on the UTF-16 code unit: below 0x20, or exactly 127. Codes from 128
                // up are copied unchanged.
                if (0 > checkCode.CompareTo(Convert.ToChar(0x20)) || checkCode.CompareTo(Convert.ToChar(127)) == 0) {  // アスキーコードで32未満と127（削除コード）の場合。
                    // With NonNUL true, a NUL is neither kept nor replaced but left out, so the
                    // result can be shorter. Example: "A\0B" gives "AB", or "A.B" when NonNUL is
                    // false.
                    if (!NonNUL || checkCode.CompareTo(Convert.ToChar(0)) != 0) {       // NonNUL指定時はNulコードを除く
                        replacedStr.Append(".");
                    }
                } else {
                    replacedStr.Append(checkCode);
                }
            }
            return replacedStr.ToString();
        }

    }
}
