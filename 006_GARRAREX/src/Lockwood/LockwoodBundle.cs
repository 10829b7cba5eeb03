using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// A bundle of the game's own format: named files, each with tags, read from one block of
/// memory. The block is pinned while the bundle lives, so each file's data is handed out as a
/// pointer and size (read through NativeMemoryStream) without copying. Layout, little-endian:
/// a "LWB1" tag, the file count, then per file its name, its tag count and tags, its size and
/// its bytes.
/// </summary>
public class LockwoodBundle : IDisposable
{
	private const string k_Tag = "LWB1";

	private readonly List<LockwoodBundleFile> m_Files = new List<LockwoodBundleFile>();
	private GCHandle m_Handle;

	private LockwoodBundle()
	{
	}

	/// <summary>The bundle held in lData, or null when lData is not a bundle.</summary>
	public static LockwoodBundle CreateFromMemory(byte[] lData)
	{
		if (lData == null || lData.Length < k_Tag.Length)
		{
			return null;
		}

		LockwoodBundle lBundle = new LockwoodBundle();
		try
		{
			using (BinaryReader lReader = new BinaryReader(new MemoryStream(lData, false), Encoding.UTF8))
			{
				if (Encoding.ASCII.GetString(lReader.ReadBytes(k_Tag.Length)) != k_Tag)
				{
					return null;
				}

				lBundle.m_Handle = GCHandle.Alloc(lData, GCHandleType.Pinned);
				IntPtr lBase = lBundle.m_Handle.AddrOfPinnedObject();
				int lCount = lReader.ReadInt32();
				for (int i = 0; i < lCount; ++i)
				{
					string lName = lReader.ReadString();
					string[] lTags = new string[lReader.ReadInt32()];
					for (int t = 0; t < lTags.Length; ++t)
					{
						lTags[t] = lReader.ReadString();
					}
					int lSize = lReader.ReadInt32();
					long lOffset = lReader.BaseStream.Position;
					if (lSize < 0 || lOffset + lSize > lData.Length)
					{
						lBundle.Dispose();
						return null;
					}
					lReader.BaseStream.Position = lOffset + lSize;
					lBundle.m_Files.Add(new LockwoodBundleFile(lName, lTags, IntPtr.Add(lBase, (int)lOffset), lSize));
				}
			}
		}
		catch (EndOfStreamException)
		{
			lBundle.Dispose();
			return null;
		}
		return lBundle;
	}

	public int GetFileCount()
	{
		return m_Files.Count;
	}

	public LockwoodBundleFile GetFile(int index)
	{
		return m_Files[index];
	}

	/// <summary>The file named lName, or null.</summary>
	public LockwoodBundleFile FindFile(string lName)
	{
		return m_Files.Find(f => f.Name == lName);
	}

	/// <summary>The first file carrying lTag, or null.</summary>
	public LockwoodBundleFile FindFileByTag(string lTag)
	{
		return m_Files.Find(f => f.ContainsTag(lTag));
	}

	public void Dispose()
	{
		m_Files.Clear();
		if (m_Handle.IsAllocated)
		{
			m_Handle.Free();
		}
	}
}

/// <summary>One file of a LockwoodBundle: valid while its bundle is not disposed.</summary>
public class LockwoodBundleFile
{
	private readonly string[] m_Tags;

	public string Name { get; }
	public IntPtr DataPtr { get; }
	public int Size { get; }
	public string[] Tags => m_Tags;

	public LockwoodBundleFile(string name, string[] tags, IntPtr dataPtr, int size)
	{
		Name = name;
		m_Tags = tags ?? new string[0];
		DataPtr = dataPtr;
		Size = size;
	}

	public bool ContainsTag(string tag)
	{
		return Array.IndexOf(m_Tags, tag) >= 0;
	}
}
