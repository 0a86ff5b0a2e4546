/*
 * Reads and writes the application's CSV text: splitting lines and array cells while honouring
 * double-quoted fields, quoting values that contain control characters, cleaning file names and
 * writing text files. SplitCsvString and SplitCsvStringForPipeline both go through the private
 * Split, which passes each field to Unquote, so the quoting added by ConvertControlString is
 * undone when the same text is read back. The string tables turn enum values and special numeric
 * values into their CSV spellings by position.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Talsaro.App.Common
{
    /// <summary>
    /// ファイル・CSV 共通処理
    /// </summary>
    public class FileUtil
    {
        /// <summary>CSV 項目区切り</summary>
        public const string CSV_DELIMITER = ",";
        /// <summary>CSV 真</summary>
        public const string CSV_TRUE_STRING = "1";
        /// <summary>CSV 偽</summary>
        public const string CSV_FALSE_STRING = "0";
        /// <summary>CSV 配列開始</summary>
        public const string CSV_LEFT_PARENTHESES_ARRAY = "(";
        /// <summary>CSV 配列終了</summary>
        public const string CSV_RIGHT_PARENTHESES_ARRAY = ")";
        /// <summary>CSV 配列要素区切り</summary>
        public const string CSV_ARRAY_DELIMITER = "|";
        /// <summary>CSV 要素内メンバ区切り</summary>
        public const string CSV_MEMBER_DELIMITER = "@";
        /// <summary>CSV 型名：セパレータ</summary>
        public const string CSV_TYPE_STRING_SEPARATOR = "SEPARATOR";
        /// <summary>CSV 型名：オーバーフローセパレータ</summary>
        public const string CSV_TYPE_STRING_OVERFLOW_SEPARATOR = "OVERFLOW_SEPARATOR";

        /// <summary>CSV 型名 (Define.DATA_TYPE の値で引く)</summary>
        public static readonly string[] CSV_TYPE_STRING =
        {
            "INVALID", "BIT", "BYTE", "UBYTE", "WORD", "UWORD", "LONG", "ULONG", "FLOAT", "DOUBLE",
            "STRING", "BINARY", "BCD16", "BCD32", "USER", "OTHER", "ENUM", "DIGITALEVENT", "ALARM", "INTERLOCK",
            CSV_TYPE_STRING_SEPARATOR, CSV_TYPE_STRING_OVERFLOW_SEPARATOR, "CONFIRM", "CANCEL", "EXCEED_MAX",
        };

        /// <summary>CSV トリガ条件 (Define.HsdlTriggerCondition の NONE, ON, OFF)</summary>
        public static readonly string[] CSV_HSDL_TRIGGER_CONDITION_STRING = { "NONE", "ON", "OFF" };

        /// <summary>CSV 特殊値 (0:欠測, 1:+∞, 2:-∞, 3:非数)</summary>
        public static readonly string[] CSV_SPECIAL_OUTPUT_STRING = { GraphPlotInfo.DATA_MISSING, "Inf", "-Inf", "NaN" };

        /// <summary>CSV の文字コード</summary>
        public static readonly Encoding DEFAULT_ENCODING = Encoding.GetEncoding("shift_jis");

        private const char QUOTE = '"';

        /// <summary>
        /// 文字列をファイルに書き込む。
        /// </summary>
        /// <param name="text">書き込む文字列</param>
        /// <param name="dir">出力先ディレクトリ</param>
        /// <param name="fileName">ファイル名</param>
        /// <param name="enc">文字コード</param>
        public static void ConvertStringToFile(string text, string dir, string fileName, Encoding enc)
        {
            // Overwrites an existing file, and a null text produces an empty file; the directory
            // must already exist or File.WriteAllText throws. An encoding with a preamble, such as
            // Encoding.UTF8, writes it at the start.
            File.WriteAllText(Path.Combine(dir, fileName), text ?? string.Empty, enc);
        }

        /// <summary>
        /// CSV の1行を項目に分割する。"" で囲まれた中の区切り文字では分割せず、全体が "" で囲まれた項目は囲みを外す。
        /// </summary>
        public static string[] SplitCsvString(string line, Encoding enc)
        {
            // e.g. a,"b,c",d splits into a, b,c and d; a null line returns an empty array and an
            // empty line one empty item.
            return Split(line, CSV_DELIMITER[0]);
        }

        /// <summary>
        /// CSV の配列項目 (括弧を除いた中身) を要素に分割する。
        /// count が 1 以上で要素が足りない場合は空文字で補う。
        /// </summary>
        public static string[] SplitCsvStringForPipeline(string line, Encoding enc, int count)
        {
            // e.g. 1|2 with count 4 becomes 1, 2 and two empty strings; when count is not larger
            // than the item count, the array comes back as split, never cut down.
            string[] items = Split(line, CSV_ARRAY_DELIMITER[0]);
            if (count > items.Length)
            {
                // Array.Resize leaves the new slots null, and the loop turns them into empty
                // strings.
                Array.Resize(ref items, count);
                for (int i = 0; i < items.Length; i++)
                {
                    if (items[i] == null)
                    {
                        items[i] = string.Empty;
                    }
                }
            }
            return items;
        }

        /// <summary>
        /// CSV の制御文字 (区切り・配列区切り・引用符・改行) を含む文字列を "" で囲む。
        /// </summary>
        public static string ConvertControlString(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }
            // Only these five characters trigger quoting: a,b becomes "a,b" and a"b becomes
            // "a""b", since inner quotes are doubled so Unquote can restore them.
            if (str.IndexOfAny(new char[] { CSV_DELIMITER[0], CSV_ARRAY_DELIMITER[0], QUOTE, '\r', '\n' }) < 0)
            {
                return str;
            }
            return QUOTE + str.Replace("\"", "\"\"") + QUOTE;
        }

        /// <summary>
        /// ファイル名に使えない文字を '_' に置き換える。
        /// </summary>
        public static string CheckFileNameCharacter(string fileName)
        {
            if (fileName == null)
            {
                return fileName;
            }
            // Besides the nine listed characters, every control character below a space becomes
            // '_' and the length is kept, e.g. a:b?.csv gives a_b_.csv.
            char[] invalid = { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };
            StringBuilder sb = new StringBuilder(fileName.Length);
            foreach (char c in fileName)
            {
                sb.Append((Array.IndexOf(invalid, c) >= 0 || c < ' ') ? '_' : c);
            }
            return sb.ToString();
        }

        private static string[] Split(string line, char delimiter)
        {
            List<string> items = new List<string>();
            if (line == null)
            {
                return items.ToArray();
            }
            // Each quote flips inQuote, so a doubled quote inside a quoted field flips it twice
            // and leaves the state unchanged.
            bool inQuote = false;
            int start = 0;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (c == QUOTE)
                {
                    inQuote = !inQuote;
                }
                else if (c == delimiter && !inQuote)
                {
                    // Adjacent delimiters give empty items, e.g. a,,b yields a, an empty item and
                    // b.
                    items.Add(Unquote(line.Substring(start, i - start)));
                    start = i + 1;
                }
            }
            // The text after the last delimiter is always added, so a trailing delimiter yields a
            // trailing empty item, and an unclosed quote keeps the rest of the line in one item.
            items.Add(Unquote(line.Substring(start)));
            return items.ToArray();
        }

        private static string Unquote(string item)
        {
            // Only a field that both starts and ends with a quote is unwrapped; a leading space or
            // a quote in mid-field leaves it as is, quotes included.
            if (item.Length >= 2 && item[0] == QUOTE && item[item.Length - 1] == QUOTE)
            {
                return item.Substring(1, item.Length - 2).Replace("\"\"", "\"");
            }
            return item;
        }
    }
}
