/*
 * Copies a stream from its current position to its end into a new byte array, without disposing
 * the source.
 */
namespace Valnevia.Utils.Helpers;

using System.IO;

public static class StreamHelpers
{
	public static byte[] ToArray(this Stream stream)
	{
		using (var resultStream = new MemoryStream())
		{
			stream.CopyTo(resultStream);
			return resultStream.ToArray();
		}
	}
}
