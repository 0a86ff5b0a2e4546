/*
 * Static helpers that validate text-box input and device address strings. The KeyPress methods
 * each examine one KeyPressEventArgs and return true to let the key through; when they reject a
 * key they also set Handled, so the control discards the character. Most of them accept a fixed
 * character set, while KeyPressRealNumCheckEX builds the text that would result from the key and
 * matches it against a regular expression. CheckAvailableDevice matches an address against the
 * device table in Define and rewrites it into a normalized form. MidB cuts a string by Shift_JIS
 * byte positions without returning half of a two-byte character.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Talsaro.App.Common;

namespace Talsaro.App.Common
{
    /// <summary>
    /// 文字範囲内チェッククラス
    /// </summary>
    public class RangeChecker
    {
        /// <summary>
        /// 実数文字列判定用の正規表現を取得・設定します
        /// </summary>
        private static Regex realValRegex = new Regex(@"^([-]|[-]?[0-9]+(\.|\.[0-9]+|\.[0-9]+[eE]|\.[0-9]+[eE][-]|\.[0-9]+[eE][-]?[0-9]+)?)$");

        /// <summary>
        /// Controlが持っている範囲内チェッククラスの提供を行います。
        /// </summary>
        public RangeChecker()
        {
        }

        /// <summary>
        /// 10進数のテキストボックスの入力チェックを行います。
        /// </summary>
        /// <param name="e">KeyPressEventArgs</param>
        /// <returns>
        /// 使用不可なコードが押下されていないならTrue
        /// </returns>
        public static bool KeyPressDecNumCheck(KeyPressEventArgs e)
        {
            // 0-9の数字
            if ((e.KeyChar >= 0x30) && ((0x39 >= e.KeyChar)))
            {
                return true;
            }

            // Backspace (0x08) passes so the user can delete. Every other key outside 0x30 to
            // 0x39, the characters '0' to '9', is marked Handled and dropped, including '-', '.'
            // and other control characters.
            if (e.KeyChar == 0x08)				// BackSpace
            {
                return true;
            }
            // Setting Handled stops the control from inserting the character, and the false return
            // tells the caller as well.
            e.Handled = true;
            return false;
        }

        /// <summary>
        /// 実数のテキストボックスの入力チェックを行います。
        /// </summary>
        /// <param name="e">KeyPressEventArgs</param>
        /// <returns>
        /// 使用不可なコードが押下されていないならTrue
        /// </returns>
        public static bool KeyPressRealNumCheck(KeyPressEventArgs e)
        {
            // 0-9の数字
            if ((e.KeyChar >= 0x30) && ((0x39 >= e.KeyChar)))
            {
                return true;
            }

            // Each character is judged on its own, without looking at the text already entered.
            // KeyPressRealNumCheckEX is the variant that checks the resulting text.
            if (e.KeyChar == 0x08				  // BackSpace
                || e.KeyChar == '.'               // 小数点
                || e.KeyChar == '-')              // マイナスの符号 
            {
                return true;
            }

            // 指数表記
            if (e.KeyChar == 'E' || e.KeyChar == 'e')
            {
                return true;
            }

            e.Handled = true;
            return false;
        }

        /// <summary>
        /// 実数とみなされる値になっているかを判定します
        /// </summary>
        /// <param name="preValue">入れ替え前の値</param>
        /// <param name="startPos">入れ替え開始位置</param>
        /// <param name="selectLen">入れ替え削除されるサイズ</param>
        /// <param name="e">e</param>
        /// <returns>実数とみなされる値ならT、みなされない値ならF</returns>
        public static bool KeyPressRealNumCheckEX(string preValue, int startPos, int selectLen, KeyPressEventArgs e)
        {
            // Backspace is accepted before any text is built, so deletions are never matched
            // against the expression.
            if (e.KeyChar == 0x08)
            {
                return true;
            }

            string postValue = string.Empty;
            // postValue is the text the box would hold after the key. With no selection the
            // character is inserted at startPos; otherwise the selected range is removed first.
            // Example: preValue "12.5", startPos 1 and selectLen 2 give "1" + "5" = "15", and
            // typing '7' there gives "175".
            if (selectLen == 0)
            {
                postValue = preValue.Insert(startPos, e.KeyChar.ToString());
            }
            else
            {
                preValue = preValue.Substring(0, startPos) + 
                    preValue.Substring(startPos + selectLen, preValue.Length - startPos - selectLen);
                postValue = preValue.Insert(startPos, e.KeyChar.ToString());
            }

            // The expression accepts text as it may look while still being typed. That is a lone
            // "-", or an optional minus with digits followed by an optional part: "." alone, "."
            // with digits, or fraction digits with "e" or "E", an optional "-" and exponent
            // digits. Example: "-", "12.", "1.5e" and "1.5e-3" match, while ".5", "1e5", "+1" and
            // "1.5e+3" do not.
            bool isMatch = realValRegex.IsMatch(postValue);
            if (isMatch == true)
            {
                return true;
            }
            // Non-matching text leaves the box unchanged because Handled suppresses the key.
            e.Handled = true;
            return false;
        }

        /// <summary>
        /// IPアドレスのテキストボックスの入力チェックを行います。
        /// </summary>
        /// <param name="e">KeyPressEventArgs</param>
        /// <returns>
        /// 使用不可なコードが押下されていないならTrue
        /// </returns>
        public static bool KeyPressIPAddresCheck(KeyPressEventArgs e)
        {
            // 0-9の数字
            if ((e.KeyChar >= 0x30) && ((0x39 >= e.KeyChar)))
            {
                return true;
            }

            // 0x2E is '.', the separator between octets. Octet lengths and ranges are not checked
            // here.
            if (e.KeyChar == 0x08				  // BackSpace
                || e.KeyChar == 0x2E)             // 小数点
            {
                return true;
            }
            e.Handled = true;
            return false;
        }

        /// <summary>
        /// 英数字のテキストボックスの入力チェックを行います。
        /// </summary>
        /// <param name="e">KeyPressEventArgs</param>
        /// <returns>
        /// 使用不可なコードが押下されていないならTrue
        /// </returns>
        public static bool KeyPressAlphanumericCheck(KeyPressEventArgs e)
        {
            // 0-9の数字 or a-z小文字 or A-Z大文字
            if (((e.KeyChar >= 0x30) && ((0x39 >= e.KeyChar))) ||
                ((e.KeyChar >= 'a') && (e.KeyChar <= 'z')) ||
                ((e.KeyChar >= 'A') && (e.KeyChar <= 'Z')))
            {
                return true;
            }

            // Only ASCII letters and digits pass, plus backspace, so full-width and accented
            // characters fall outside the range tests.
            if (e.KeyChar == 0x08)				// BackSpace
            {
                return true;
            }
            e.Handled = true;
            return false;
        }

        /// <summary>
        /// 16進数のテキストボックスの入力チェックを行います。
        /// </summary>
        /// <param name="e">KeyPressEventArgs</param>
        /// <returns>
        /// 使用不可なコードが押下されていないならTrue
        /// </returns>
        public static bool KeyPressHexNumCheck(KeyPressEventArgs e)
        {
            // 0-f or 0-F
            if (((e.KeyChar >= 0x30) && (e.KeyChar <= 0x39)) ||
                ((e.KeyChar >= 0x61) && (e.KeyChar <= 0x66)) ||
                ((e.KeyChar >= 0x41) && (e.KeyChar <= 0x46)))
            {
                // 0x61 to 0x66 are 'a' to 'f' and 0x41 to 0x46 are 'A' to 'F', so hexadecimal
                // digits in both letter cases pass.
                return true;
            }

            if (e.KeyChar == 0x08) // BackSpace
            {
                return true;
            }
            e.Handled = true;
            return false;
        }

        /// <summary>
        /// Asciiコードのテキストボックスの入力チェックを行います。
        /// </summary>
        /// <param name="e">KeyPressEventArgs</param>
        /// <returns>
        /// 使用不可なコードが押下されていないならTrue
        /// </returns>
        public static bool KeyPressAsciiCheck(KeyPressEventArgs e)
        {
            // Accepts everything from the space character up to 0x7F, plus the two codes 0x08 and
            // 0x10. Any character above 0x7F, such as Japanese text, is rejected.
            if (((e.KeyChar >= ' ') && (e.KeyChar <= '\u007F')) ||
                e.KeyChar == 0x08 || e.KeyChar == 0x10)
            {
                return true;
            }
            e.Handled = true;
            return false;
        }

        /// <summary>
        /// Alphabetのテキストボックスの入力チェックを行います。
        /// </summary>
        /// <param name="e">KeyPressEventArgs</param>
        /// <returns>
        /// 使用不可なコードが押下されていないならTrue
        /// </returns>
        public static bool KeyPressAlphaCheck(KeyPressEventArgs e)
        {
            // a-z小文字 or A-Z大文字
            if (((e.KeyChar >= 'a') && (e.KeyChar <= 'z')) ||
                ((e.KeyChar >= 'A') && (e.KeyChar <= 'Z')))
            {
                return true;
            }

            if (e.KeyChar == 0x08)				// BackSpace
            {
                return true;
            }

            // Digits are rejected here, unlike in KeyPressAlphanumericCheck.
            e.Handled = true;
            return false;
        }

        /// <summary>
        /// ホスト名チェック
        /// </summary>
        /// <param name="e">KeyPressEventArgs</param>
        /// <returns>
        /// 使用不可なコードが押下されていないならTrue
        ///</returns>
        public static bool KeyPressHostNameCheck(KeyPressEventArgs e)
        {
            // 0-9の数字 or a-z小文字 or A-Z大文字 or Hyphen or Underline
            if (((e.KeyChar >= 0x30) && ((0x39 >= e.KeyChar))) ||
                ((e.KeyChar >= 'a') && (e.KeyChar <= 'z')) ||
                ((e.KeyChar >= 'A') && (e.KeyChar <= 'Z')) ||
                e.KeyChar == '-' || e.KeyChar == '_' || e.KeyChar == '.')
            {
                // Besides letters, digits, hyphen and underscore, the period also passes so dotted
                // names can be typed. Where these characters appear is not checked.
                return true;
            }

            if (e.KeyChar == 0x08)				// BackSpace
            {
                return true;
            }
            e.Handled = true;
            return false;
        }

        /// <summary>
        /// Asciiコード制御文字列チェック
        /// </summary>
        /// <param name="checkStr">チェック対象文字列</param>
        /// <returns>制御文字チェック結果(制御文字が含まれている場合はtrue)</returns>
        public static bool ContainsAsciiControlChars(string checkStr)
        {
            // IndexOfAny returns -1 when no character of ControlCharsUtil.AsciiControlChars
            // occurs, so an empty string gives false. A null string throws.
            return (checkStr.IndexOfAny(ControlCharsUtil.AsciiControlChars) >= 0);
        }

        /// <summary>
        /// デバイス種別チェック
        /// </summary>
        /// <param name="driverType">ドライバ種別</param>
        /// <param name="cpuSeries">チェック対象文字列</param>
        /// <param name="address">デバイス番号</param>
        /// <param name="deviceClass">デバイス種別(unref)</param>
        /// <param name="modDevAddr">版デバイス番号(unref)</param>
        /// <param name="supportIndex">デバイスインデックス(unref)</param>
        /// <param name="boardType">PCボード種別</param>
        public static bool CheckAvailableDevice(Define.PLC_DRIVER_TYPE driverType,
            Define.CPU_SERIES cpuSeries,
            string address,
            out Define.MELSEC_DEVICE_CLASS deviceClass,
            out string modDevAddr,
            out int supportIndex, 
            Define.PC_BOARD_TYPE boardType)
        {
            // The out values are set first so every return leaves them defined: class NA, the
            // address unchanged and index 0.
            deviceClass = Define.MELSEC_DEVICE_CLASS.NA;
            modDevAddr = address;
            supportIndex = 0;

            // 空文字は対象外
            if (address == "")
            {
                // An empty address counts as valid and returns true with those defaults.
                return true;
            }

            // Any exception inside the loop, such as Convert.ToInt32 failing on a non-numeric
            // part, is caught and turns into false, and the remaining table entries are then not
            // tried.
            try
            {
                // アドレス文字列を分解する
                for (int i = 0; i < Define.MELSEC_DEVICE_TABLE.Length; i++)
                {
                    // デバイス文字列の一致確認
                    if (Define.MELSEC_DEVICE_TABLE[i].CanUseDevice(driverType, cpuSeries, address, boardType))
                    {
                        // The first table entry whose CanUseDevice accepts the address decides,
                        // and the text after its Type is the number part. Example with an entry
                        // whose Type is "X": "X1F.A" leaves "1F.A".
                        string devType = Define.MELSEC_DEVICE_TABLE[i].Type;
                        string devNo = "";
                        string devBit = "";

                        // デバイス番号以下の文字列を取得
                        devNo = address.Substring(devType.Length);
                        // An address that is only the device type, with no number, is rejected.
                        if (devNo == null || devNo.Length == 0)
                        {
                            return false;
                        }

                        // ビット指定（XnY.nあり）文字列判定（先頭は"."）
                        if (devNo.IndexOf(".") != -1)
                        {
                            // A period splits off a bit part, which is read as hexadecimal: "1F.A"
                            // gives number "1F" and bit "A" (10). A bit part that is empty, or 16
                            // or more, rejects the address, so only bits 0 to F are valid.
                            devBit = devNo.Substring(devNo.IndexOf(".") + 1);
                            devNo = devNo.Substring(0, devNo.IndexOf("."));

                            if (devBit.Length == 0)
                            {
                                return false;
                            }

                            // ビット指定部は16進数であることは他の判定にて確認済み
                            int bitNo = Convert.ToInt32(devBit, 16);
                            if (bitNo >= 16)
                            {
                                return false;
                            }
                        }

                        // ビット指定かどうかの判定
                        if (Define.MELSEC_DEVICE_TABLE[i].isBit == true)
                        {
                            // Bit-type entries and any address with a bit part are classed BIT.
                            // Other entries keep NA unless they are DWORD.
                            deviceClass = Define.MELSEC_DEVICE_CLASS.BIT;
                        }

                        // ビット指定ありの場合
                        if (devBit.Length > 0)
                        {
                            deviceClass = Define.MELSEC_DEVICE_CLASS.BIT;
                        }

                        // ダブルデバイス判定
                        if (Define.MELSEC_DEVICE_TABLE[i].deviceClass == Define.MELSEC_DEVICE_CLASS.DWORD)
                        {
                            // ダブルデバイスで設定しようとした場合はエラー
                            if (deviceClass == Define.MELSEC_DEVICE_CLASS.BIT)
                            {
                                // A DWORD entry cannot take a bit part or a bit-type class;
                                // otherwise the address is classed DWORD.
                                return false;
                            }
                            else
                            {
                                deviceClass = Define.MELSEC_DEVICE_CLASS.DWORD;
                            }
                        }

                        // 16進数判定（デバイス番号部）
                        if (Define.MELSEC_DEVICE_TABLE[i].isHex == true)
                        {
                            // 10進数に変換して、16進数文字列に戻すと"0"埋めが消えてしまうので
                            // 10進数に変換して、16進数に返還した後に文字列0を付与する
                            int wkNo = Convert.ToInt32(devNo, 16);
                            // The number is printed again in uppercase hex without leading zeros,
                            // and a "0" is put in front when its first digit is a letter. Example:
                            // "00a" gives 10, then "A", then Type + "0A"; "001F" gives Type +
                            // "1F".
                            string wkDevNo = wkNo.ToString("X");
                            if (wkDevNo[0] >= 'A' && wkDevNo[0] <= 'F')
                            {
                                // ３次当初仕様に合わせて、A～Fで始まる場合は
                                // "0"を先頭に使用する
                                modDevAddr = devType + "0" + wkDevNo;
                            }
                            else
                            {
                                modDevAddr = devType + wkDevNo;
                            }
                        }
                        else
                        {
                            // 16進数以外は10進数として扱う
                            int wkNo = Convert.ToInt32(devNo, 10);
                            // Decimal numbers lose leading zeros the same way: "0010" becomes
                            // "10".
                            modDevAddr = devType + wkNo.ToString();
                        }

                        // ビットが存在する場合は16進数で付与する
                        if (devBit.Length > 0)
                        {
                            // The bit part is printed again as uppercase hex, so "a" or "0A"
                            // becomes "A", completing "X1F.A" in the example above.
                            modDevAddr = modDevAddr + "." + Convert.ToInt32(devBit, 16).ToString("X");
                        }

                        // supportIndex is the position of the matching entry in
                        // MELSEC_DEVICE_TABLE.
                        supportIndex = i;
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                // 予期せぬ派生例外が発生した
            }
            // Reached when no table entry accepts the address or an exception was caught.
            return false;
        }

        /// <summary>
        /// Bバイト文字数で切り抜く
        /// </summary>
        /// <param name="data">元データ</param>
        /// <param name="start">切り抜き開始位置(バイト)</param>
        /// <param name="len">切り抜きサイズ(バイト)</param>
        /// <returns>切り抜いたデータ</returns>
        public static string MidB(string data, int start, int len)
        {
            string midBData = string.Empty;
            Encoding encoding = Encoding.GetEncoding("Shift_JIS");
            byte[] byteData;
            // Positions and lengths count Shift_JIS bytes, where ASCII takes one byte and most
            // Japanese characters take two, so a byte position can fall inside a character.
            byteData = encoding.GetBytes(data);

            // A start beyond the last byte gives an empty string, and a length past the end is
            // shortened to the remaining bytes. Example: with 4 bytes, start 1 and len 10 give len
            // 3.
            if (byteData.Length - 1 < start)
            {
                return string.Empty;
            }
            else if (byteData.Length < (start + len))
            {
                len = byteData.Length - start;
            }
            // Decoding the byte range yields a different character at an edge that begins or ends
            // inside a two-byte character; the two checks below remove such edge characters.
            midBData = String.Copy(encoding.GetString(byteData, start, len));

            // Decoding bytes 0 to start ends with the character of data that contains byte start.
            // If the cut's first character differs from it, the cut began in the middle of a
            // character, and that partial character is dropped.
            string checkString = encoding.GetString(byteData, 0, start + 1);
            char cutString = data[checkString.Length - 1];

            if (String.Empty != midBData)
            {
                if (cutString != midBData[0])
                {
                    midBData = midBData.Substring(1);
                }
            }

            // The same test at the end compares the character of data holding the range's last
            // byte with the cut's last character. Example: for "aあ" (3 bytes), start 0 and len 2
            // end inside あ, so the result is "a".
            checkString = encoding.GetString(byteData, 0, start + len);
            cutString = data[checkString.Length - 1];

            if (String.Empty != midBData)
            {
                if (cutString != midBData[midBData.Length - 1])
                {
                    midBData = midBData.Substring(0, midBData.Length - 1);
                }
            }

            return midBData;
        }
    }
}
