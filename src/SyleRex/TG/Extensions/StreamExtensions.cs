/*
 * Copies the rest of source into destination through a 2048-byte buffer until Read returns 0, and
 * returns the number of bytes copied.
 */
using System.IO;

namespace SyleRex.TG.Extensions
{
	public static class StreamExtensions
	{
		public static long CopyTo(this Stream source, Stream destination)
		{
			var array = new byte[2048];

			int bytesRead;
			long totalBytes = 0;
			while ((bytesRead = source.Read(array, 0, array.Length)) > 0)
			{
				destination.Write(array, 0, bytesRead);
				totalBytes += bytesRead;
			}

			return totalBytes;
		}
	}
}
