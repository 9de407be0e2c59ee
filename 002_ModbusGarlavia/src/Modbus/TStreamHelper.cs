/*
 * Stream helpers that loop on Stream.Read, since one call may return fewer bytes than asked: one
 * fills an exact count at an offset, the other drains the stream to its end.
 */
namespace Modbus
{
    using System.Collections.Generic;
	using System.IO;
	
	// Utility functions for streams.
	public static class TStreamHelper
	{
		// Reads only minimum necessary, and returns if sufficient data is read.
		public static bool ReadIntoBuffer(Stream stream, byte[] buf, uint bufStartIndex, uint numBytes)
		{
			var bufIndex = (int) bufStartIndex;
			var bytesToRead = (int) numBytes;
			while(bytesToRead > 0) {
				var bytesRead = stream.Read(buf, bufIndex, bytesToRead);
				// Zero bytes means the stream has ended, so stop early.
				if (bytesRead < 1)
					break;
				bytesToRead -= bytesRead;
				bufIndex += bytesRead;
			}

			// Asking for 10 bytes when only 6 remain leaves 4 unread, so this returns false.
			return bytesToRead == 0;
		}

		public static byte[] ReadAllIntoBuffer(Stream stream)
		{
			var buf = new List<byte>();
			var inBuf = new byte[1024];
			while (true)
			{
				var bytesRead = stream.Read(inBuf, 0, inBuf.Length);
				if (bytesRead < 1)
					break;
				for (var i = 0; i < bytesRead; i++)
					buf.Add(inBuf[i]);
			}
			return buf.ToArray();
		}
	}
}
