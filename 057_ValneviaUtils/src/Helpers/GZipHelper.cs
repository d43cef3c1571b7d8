/*
 * Compresses and decompresses whole byte arrays in memory with GZipStream, and tests whether a
 * buffer begins with a gzip header.
 */
namespace Valnevia.Utils.Helpers;

using System.IO;
using System.IO.Compression;

public static class GZipHelper
{
	private static readonly byte[] headerMagicBytes = new byte[] { 0x1f, 139, 8 /*deflate*/, 0 };
	public const int MinZippedLength = 21;

	public static byte[] Pack(byte[] unpacked)
	{
		var ms = new MemoryStream();
		// The gzip stream is disposed before ms.ToArray so that its final block and trailer are
		// written into ms.
		using (var gz = new GZipStream(ms, CompressionMode.Compress))
		{
			using (var source = new MemoryStream(unpacked))
				source.CopyTo(gz);
		}


		return ms.ToArray();
	}

	private const int HeaderLength = 4;

	public static byte[] Unpack(this byte[] packed)
	{
		using (MemoryStream mso = new MemoryStream())
		{
			using (GZipStream gz = new GZipStream(new MemoryStream(packed), CompressionMode.Decompress))
				gz.CopyTo(mso);
			return mso.ToArray();
		}
	}

	public static bool IsGZip(this byte[] bytes)
	{
		if (bytes == null) return false;
		// Compares the two ID bytes, the deflate method byte and a zero flags byte, so a header
		// with any flag set is not recognized.
		if (bytes.Length < HeaderLength) return false;

		return (bytes[0] == headerMagicBytes[0] && bytes[1] == headerMagicBytes[1]
			&& bytes[2] == headerMagicBytes[2] && bytes[3] == headerMagicBytes[3]);
	}
}
