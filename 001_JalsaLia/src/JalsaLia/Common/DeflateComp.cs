/*
 * Compresses a memory stream into raw Deflate data and expands a Deflate byte array back into a
 * new memory stream, copying through an 8 KB buffer in both directions. On any exception either
 * method logs the message and stack trace and returns null, so callers must check for null.
 */
using System;
using System.IO.Compression;
using System.IO;

using Talsaro.Utility.Log;

namespace Talsaro.App.Common
{
	/// <summary>
	/// Deflate圧縮
	/// </summary>
	public class DeflateComp
	{
		// バッファサイズ
		private const int BUF_SIZE = 8192;

		/// <summary>
		/// Deflate圧縮処理
		/// </summary>
		/// <param name="msSrc">元データ</param>
		/// <returns>圧縮データ。失敗時はnull。</returns>
		public static MemoryStream Compress(MemoryStream msSrc)
		{
			try
			{
				byte[] buf = new byte[BUF_SIZE];
				MemoryStream msDst = new MemoryStream();
				// The source is rewound so the whole stream is compressed whatever its current
				// position; the copy loop leaves it at its end.
				msSrc.Position = 0;
				// With leaveOpen set to true, disposing the DeflateStream writes its final block
				// without closing msDst.
				using (DeflateStream ds = new DeflateStream(msDst, CompressionMode.Compress, true))
				{
					while (true)
					{
						int readSize = msSrc.Read(buf, 0, buf.Length);
						if (readSize == 0)
						{
							break;
						}
						ds.Write(buf, 0, readSize);
					}
					// The return sits inside the using block, so the DeflateStream is disposed and
					// its final block is written before the caller receives msDst. msDst's
					// Position is left at its end, so the caller must rewind it or use ToArray.
					return msDst;
				}
			}
			catch (Exception e)
			{
				LogWriter.Error(@"[Compress] {0}", e.Message);
				LogWriter.Error(@"[Compress] {0}", e.StackTrace);
				return null;
			}
		}

		/// <summary>
		/// Deflate展開処理
		/// </summary>
		/// <param name="bufSrc">圧縮データ</param>
		/// <returns>展開データ。失敗時はnull。</returns>
		public static MemoryStream Decompress(byte[] bufSrc)
		{
			try
			{
				byte[] buf = new byte[BUF_SIZE];
				MemoryStream msDst = new MemoryStream();
				using (MemoryStream msSrc = new MemoryStream(bufSrc))
				{
					// Reading continues until Read returns 0. Corrupt input throws inside the loop
					// and reaches the catch, which returns null.
					using (DeflateStream ds = new DeflateStream(msSrc, CompressionMode.Decompress, true))
					{
						while (true)
						{
							int readSize = ds.Read(buf, 0, buf.Length);
							if (readSize == 0)
							{
								break;
							}
							msDst.Write(buf, 0, readSize);
						}
						// Unlike Compress, the result is rewound here so it can be read
						// immediately.
						msDst.Position = 0;
						return msDst;
					}
				}
			}
			catch (Exception e)
			{
				LogWriter.Error(@"[Decompress] {0}", e.Message);
				LogWriter.Error(@"[Decompress] {0}", e.StackTrace);
				return null;
			}
		}
	}
}
