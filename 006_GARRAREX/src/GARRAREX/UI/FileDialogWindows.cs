using System;
using System.Runtime.InteropServices;

namespace GARRAREX.UI
{
	/// <summary>
	/// The Windows open-file dialog, for the desktop preview tools. It gives the chosen path, or an
	/// empty string when the player cancels or the platform has no such dialog.
	/// </summary>
	public static class FileDialogWindows
	{
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private struct OpenFileName
		{
			public int structSize;
			public IntPtr dlgOwner;
			public IntPtr instance;
			public string filter;
			public string customFilter;
			public int maxCustFilter;
			public int filterIndex;
			public IntPtr file;
			public int maxFile;
			public string fileTitle;
			public int maxFileTitle;
			public string initialDir;
			public string title;
			public int flags;
			public short fileOffset;
			public short fileExtension;
			public string defExt;
			public IntPtr custData;
			public IntPtr hook;
			public string templateName;
			public IntPtr reservedPtr;
			public int reservedInt;
			public int flagsEx;
		}

		private const int OFN_FILEMUSTEXIST = 0x00001000;
		private const int OFN_PATHMUSTEXIST = 0x00000800;
		private const int OFN_NOCHANGEDIR = 0x00000008;
		private const int MaxPath = 1024;

		[DllImport("comdlg32.dll", CharSet = CharSet.Unicode, EntryPoint = "GetOpenFileNameW")]
		private static extern bool GetOpenFileName(ref OpenFileName openFileName);

		/// <summary>
		/// filter is a Windows filter ("Bundles\0*.lkwdbundle\0"); empty shows all files.
		/// </summary>
		public static string OpenFile(string title, string filter)
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
			{
				LogService.LogWarning("FileDialogWindows: no open-file dialog on this platform");
				return string.Empty;
			}

			IntPtr buffer = Marshal.AllocHGlobal(MaxPath * 2);
			try
			{
				// The buffer starts as an empty string, so the dialog shows no preset name.
				Marshal.WriteInt16(buffer, 0);
				OpenFileName dialog = new OpenFileName
				{
					structSize = Marshal.SizeOf<OpenFileName>(),
					filter = string.IsNullOrEmpty(filter) ? "All files\0*.*\0\0" : filter + "\0",
					file = buffer,
					maxFile = MaxPath,
					title = title,
					flags = OFN_FILEMUSTEXIST | OFN_PATHMUSTEXIST | OFN_NOCHANGEDIR,
				};

				return GetOpenFileName(ref dialog) ? Marshal.PtrToStringUni(buffer) ?? string.Empty : string.Empty;
			}
			finally
			{
				Marshal.FreeHGlobal(buffer);
			}
		}
	}
}
