/*
 * Converts between a BCD bit pattern and the decimal number its nibbles spell, by going through
 * hexadecimal text. ConvertDecimalToBcd formats the value as hex and parses that text as decimal,
 * so 0x1234 (4660) gives 1234. ConvertBcdToDecimal reads the decimal digits as hex, so 1234 gives
 * 4660. The two constants are 0x9999 and 0x99999999, the largest 16- and 32-bit patterns whose
 * every nibble is 9.
 */
using System;

namespace Talsaro.App.Common
{
    /// <summary>
    /// BCDの変換処理
    /// </summary>
    public class BcdUtil
    {
        /// <summary>
        /// Bcd16ビットの10進最大値
        /// </summary>
        public const uint Bcd16DecimalMaxValue = 39321;
        /// <summary>
        /// Bcd32ビットの10進最大値
        /// </summary>
        public const uint Bcd32DecimalMaxValue = 2576980377;

        public BcdUtil()
        {}
        /// <summary>
        /// 10進数値からBCDへ変換する
        /// </summary>
        /// <param name="inputVal">10進数値</param>
        /// <returns>BCDへ変換した値</returns>
        public static long ConvertDecimalToBcd(long inputVal)
        {
            long parseVal = -1;
            ulong inputUVal = 0;
            string hexBcdVal;
            
            // A negative input keeps only its low 32 bits, read as unsigned. For example, -1
            // becomes FFFFFFFF.
            if (inputVal < 0)
            {
                byte[] tmpByte = BitConverter.GetBytes(inputVal);
                inputUVal = BitConverter.ToUInt32(tmpByte, 0); ;
            }
            else
            {
                inputUVal = (ulong)inputVal;
            }

            hexBcdVal = inputUVal.ToString("X");
            try
            {
                // Any nibble from A to F makes the hex text non-decimal, so parsing fails and -1
                // is returned. For example, 1234 formats as "4D2" and yields -1.
                if (!long.TryParse(hexBcdVal, out parseVal))
                {
                    return -1;
                }
            }
            catch
            {
                return -1;
            }

            return parseVal;
        }

        /// <summary>
        /// BCDから10進数値へ変換する
        /// </summary>
        /// <param name="inputVal">BCD値</param>
        /// <returns>10進数値へ変換した値</returns>
        public static long ConvertBcdToDecimal(long inputVal)
        {
            //long型の範囲を超える値が入力された場合はエラー.
            string hexBcdVal = inputVal.ToString();
            //10進に変換.
            return Convert.ToInt64(hexBcdVal, 16);
        }

	}
}
