/*
 * Cleans and converts text between bytes and strings in a named code page, with Shift_JIS as the
 * default. ReplaceAsciiChars writes a period over unwanted bytes directly in the caller's array,
 * then decodes just that window. The caller's buffer therefore stays changed afterwards. The other
 * methods are thin wrappers over Encoding.GetEncoding, using either a charset name the caller
 * passes or CHARCODE_SHIFT_JIS.
 */
using System.Text;

namespace Talsaro.App.Common
{
    public class AsciiCharsUtil
	{
        /// <summary>
        /// A public static field that is not readonly. Every Sjis helper below reads it at call
        /// time, so assigning it changes all of them.
        /// </summary>
        public static string CHARCODE_SHIFT_JIS = "shift_jis";

        public AsciiCharsUtil()
		{
        }

       /// <summary>
        /// 特殊文字コード置換
        /// </summary>
        /// <param name="data">変換前バイトデータ</param>
        /// <param name="charcode">キャラクタセット</param>
        /// <param name="readIndex">読み込み開始位置</param>
        /// <param name="nLen">データバイト長</param>
        /// <param name="NonNUL">trueだとNULLバイトはそのまま</param>
        ///<returns>処理後文字列</returns>
        public static string ReplaceAsciiChars(byte[] data, string charcode, ref int readIndex, int nLen, bool NonNUL)
        {
            // Only bytes from readIndex through readIndex + nLen - 1 are examined and decoded. A
            // window past the end of data throws in this loop before anything is decoded.
            for (int nPos = readIndex; nPos < readIndex + nLen; nPos++)
            {
                // With NonNUL true a zero byte is skipped and decodes as U+0000. With NonNUL false
                // it meets the control-byte test below and becomes a period. For example, {0x41,
                // 0x09, 0x00} gives "A.\0" with true and "A.." with false.
                if (NonNUL == false || data[nPos] != 0)
                {
                    if ((data[nPos] < 0x20) || (data[nPos] == 0x7F))
                    {
                        // 制御文字ならば ピリオドに置き換える
                        // ただしNULLはそのまま
                        data[nPos] = 0x2E;
                    }
                    // Every byte from 0x80 to 0xA0 inclusive is replaced, as well as every byte
                    // from 0xE0 to 0xFF below.
                    if (data[nPos] >= 0x80 && data[nPos] <= 0xA0)
                    {
                        //JIS78外字の端末依存コード
                        data[nPos] = 0x2E; /* ピリオドに置き換える */
                    }
                    if (data[nPos] >= 0xE0)
                    {
                        //グレイ（GRAY）と通称される、外字
                        data[nPos] = 0x2E; /* ピリオドに置き換える */
                    }
                }
            }

            // バイト配列 dataのreadIndex バイト目から、nLen バイト分をデコードして、文字列を返します。
            return Encoding.GetEncoding(charcode).GetString(data, readIndex, nLen);
        }

        /// <summary>
        /// 文字列をバイト列に変換する
        /// </summary>
        /// <param name="dataStr">文字列</param>
        /// <param name="charcode">キャラクタセット</param>
        /// <returns>バイト列</returns>
        public static byte[] StringToByte(string dataStr, string charcode)
        {
            // 文字列全体をエンコードして byte[] を返します。
            return System.Text.Encoding.GetEncoding(charcode).GetBytes(dataStr);
        }


        /// <summary>
        /// Shift_JISバイト列を文字列に変換する
        /// </summary>
        /// <param name="data">バイト列 </param>
        /// <returns>文字列</returns>
        public static string ConvertSjisByteToString(byte[] data)
        {
            return Encoding.GetEncoding(CHARCODE_SHIFT_JIS).GetString(data);
        }

        /// <summary>
        /// Shift_JIS文字列をバイト列に変換する
        /// </summary>
        /// <param name="dataStr">文字列</param>
        /// <returns>バイト列</returns>
        public static byte[] ConvertSjisStringToByte(string dataStr)
        {
            return Encoding.GetEncoding(CHARCODE_SHIFT_JIS).GetBytes(dataStr);
        }

        /// <summary>
        /// Shift_JIS Enocodingインスタンス取得
        /// </summary>
        /// <returns>インスタンス</returns>
        public static Encoding GetSjisEncoding()
        {
           return Encoding.GetEncoding(CHARCODE_SHIFT_JIS);
        }

	}
}
