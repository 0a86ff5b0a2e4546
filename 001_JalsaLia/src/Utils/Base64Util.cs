using System;
using System.Text;

namespace Talsaro.App.Common
{
    public class Base64Util
    {
        private readonly Encoding _Encoder;

        /// <summary>
        /// エンコーダー
        /// </summary>
        private Encoding Encoder
        {
            get { return _Encoder; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="encordName">エンコーディング</param>
        public Base64Util(string encordName)
        {
            _Encoder = Encoding.GetEncoding(encordName);
        }

        /// <summary>
        /// Base64エンコード
        /// </summary>
        /// <param name="basicString">文字列</param>
        /// <returns>エンコード後の文字列</returns>
        public string Encode(string basicString)
        {
            // '/' becomes '-' so the result can sit in a path or file name. For example, bytes FF
            // FF FF give "////", which becomes "----". '+' and '=' are kept.
            return Convert.ToBase64String(Encoder.GetBytes(basicString)).Replace('/', '-');
        }

        /// <summary>
        /// Base64デコード
        /// </summary>
        /// <param name="extraBase64">文字列</param>
        /// <returns>デコード後の文字列</returns>
        public string Decode(string extraBase64)
        {
            // Only accepts strings made by Encode(string); the '-' must go back to '/' before
            // FromBase64String.
            return Encoder.GetString(Convert.FromBase64String(extraBase64.Replace('-', '/')));
        }

         /// <summary>
        /// Base64エンコード
        /// </summary>
        /// <param name="basicByte">バイト配列</param>
        /// <returns>エンコード後の文字列</returns>
        public string Encode(byte[] basicByte)
        {
            // No '/' to '-' swap here, so this output is not interchangeable with the string
            // overloads.
            return Convert.ToBase64String(basicByte);
        }

        /// <summary>
        /// Base64デコード
        /// </summary>
        /// <param name="extraBase64">文字列</param>
        /// <returns>デコード後のバイト配列</returns>
        public byte[] DecodeByte(string extraBase64)
        {
            // Expects standard Base64; a '-' from Encode(string) makes this throw.
            return Convert.FromBase64String(extraBase64);
        }
    }
}
