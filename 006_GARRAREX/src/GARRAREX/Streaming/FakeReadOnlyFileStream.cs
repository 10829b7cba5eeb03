using System.IO;

namespace GARRAREX.Streaming
{
	/// <summary>
	/// A read-only file stream that does not lock the file: others may still write, replace or
	/// delete it (a new emoji package is written beside the one in use), and this stream keeps
	/// reading what it opened.
	/// </summary>
	public class FakeReadOnlyFileStream : FileStream
	{
		public FakeReadOnlyFileStream(string path)
			: base(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)
		{
		}
	}
}
