using System;
using System.IO;

namespace GARRAREX.Streaming
{
	/// <summary>
	/// A stream over a block of native memory (a bundle file's data, a native array), read and
	/// written in place without copying it. The memory stays owned by whoever handed in the
	/// pointer and must outlive the stream.
	/// </summary>
	public unsafe class NativeMemoryStream : UnmanagedMemoryStream
	{
		public NativeMemoryStream(IntPtr lDataPtr, long lSize)
			: base((byte*)lDataPtr, lSize, lSize, FileAccess.ReadWrite)
		{
		}
	}
}
