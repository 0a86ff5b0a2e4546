/*
 * Deep-copies an object graph by serializing it into a memory stream with BinaryFormatter and
 * deserializing it from the start of that stream. Every type in the graph must be serializable, or
 * Serialize throws. The stream is closed in either case, and the caller casts the returned object.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace Talsaro.App.Common
{
	/// <summary>
	/// クラスのディープコピーのユーティリティクラス。
	/// </summary>
	public static class DeepCopyUtil
	{
		/// <summary>
		/// クラスのディープコピーを行う。クラスはシリアライズ対象である必要がある。
		/// </summary>
		/// <param name="target">クラスインスタンス。</param>
		/// <returns>ディープコピーしたクラスインスタンス。</returns>
		public static object DeepCopy(object target)
		{
			BinaryFormatter bformatter = new BinaryFormatter();
			MemoryStream mstream = new MemoryStream();
			try
			{
				bformatter.Serialize(mstream, target);
				// The stream is rewound because Serialize leaves the position at the end, and
				// Deserialize would otherwise find no data.
				mstream.Position = 0;
				return bformatter.Deserialize(mstream);
			}
			finally
			{
				mstream.Close();
			}
		}
	}
}
