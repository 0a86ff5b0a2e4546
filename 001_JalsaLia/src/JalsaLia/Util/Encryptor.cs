/*
 * Encrypts a string with DES and returns the ciphertext as Base64. Both the key and the IV are
 * derived from the UTF-8 bytes of one constant, fitted to DES's required lengths by
 * ResizeBytesArray.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Talsaro.App.Common
{
	public class Encryptor
	{
		/// <summary>
		/// The private constructor means the class is used only through its static method.
		/// </summary>
		private Encryptor()
		{
		}

		private const string key = "ENCRYPTION_KEY_PLACEHOLDER";

		/// <summary>
		/// 文字列をDESで暗号化して、Base64文字列にして戻す。
		/// </summary>
		/// <param name="str">対象文字列。</param>
		/// <returns>暗号化後文字列。</returns>
		public static string EncryptString(string str)
		{
			// A null string returns null. An empty string still encrypts to one padding block,
			// giving 12 Base64 characters.
			if (str == null) return null;

			// 文字列をByte型配列にする
			byte[] arrayIn = System.Text.Encoding.UTF8.GetBytes(str);

			// DESプロバイダ設定
			DESCryptoServiceProvider descp = new DESCryptoServiceProvider();

			// 暗号文を復号するために必要な鍵を設定する
			byte[] keyBytes = System.Text.Encoding.UTF8.GetBytes(key);
			// The key and the IV are built from the same bytes: zero-padded if shorter than the
			// target length, XOR-folded if longer.
			descp.Key = ResizeBytesArray(keyBytes, descp.Key.Length);

			// 暗号化の初期化ベクトル（Initialization Vector）を設定する
			descp.IV = ResizeBytesArray(keyBytes, descp.IV.Length);

			System.IO.MemoryStream msOut = new System.IO.MemoryStream();

			// The provider defaults to CBC mode with PKCS7 padding. The output is the UTF-8 length
			// rounded up to a multiple of 8, and an exact multiple gains a full block: 5 bytes
			// give 8, and 8 bytes give 16.
			ICryptoTransform encryptor = descp.CreateEncryptor();
			CryptoStream cs = new CryptoStream(msOut, encryptor, CryptoStreamMode.Write);
			cs.Write(arrayIn, 0, arrayIn.Length);
			cs.FlushFinalBlock();
			// The array is read after FlushFinalBlock, so the final padded block is already in
			// msOut.
			byte[] arrayOut = msOut.ToArray();

			cs.Close();
			msOut.Close();

			return Convert.ToBase64String(arrayOut);
		}

		/// <summary>
		/// 特定のサイズのbyte配列を生成する。
		/// もとのサイズが大きい場合は排他的論理和で特定のサイズにする。
		/// </summary>
		/// <param name="bytes">もとのbyte配列。</param>
		/// <param name="newSize">新しいサイズ。</param>
		/// <returns>リサイズしたbyte配列。</returns>
		private static byte[] ResizeBytesArray(byte[] bytes, int newSize)
		{
			byte[] newBytes = new byte[newSize];

			// A shorter input is copied and the rest stays zero, so 3 bytes into 8 leaves 5
			// trailing zeros.
			if (bytes.Length <= newSize)
			{
				for (int i = 0; i < bytes.Length; ++i)
				{
					newBytes[i] = bytes[i];
				}
			}
			else
			{
				int pos = 0;
				// A longer input is folded cyclically by XOR. With 10 bytes into 8, bytes 8 and 9
				// are XORed into positions 0 and 1.
				for (int i = 0; i < bytes.Length; ++i)
				{
					newBytes[pos++] ^= bytes[i];
					
					if (pos >= newBytes.Length)
					{
						pos = 0;
					}
				}
			}

			return newBytes;
		}
	}
}
