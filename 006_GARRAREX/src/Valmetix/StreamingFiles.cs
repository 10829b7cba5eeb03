/*
 * Gives platform checks and access to StreamingAssets, which on Android stay inside the APK where
 * file APIs cannot read them. ReadText reads through the Android AssetManager over JNI on Android
 * and from disk elsewhere, returning null on any failure. ExtractFile copies an asset to a real
 * path. It tries a Java helper first, then reads the APK as a zip, then falls back to a plain file
 * copy.
 */
using System;
using System.IO;
using Unity.SharpZipLib.Zip;
using GARRAREX;
using UnityEngine;
using ZipEntry = ICSharpCode.SharpZipLib.Zip.ZipEntry;

namespace Valmetix
{
	/// <summary>Small helpers for Android StreamingAssets, including files still inside the APK.</summary>
	public static class StreamingFiles
	{
		public static bool OnAndroid { get { return Application.platform == RuntimePlatform.Android; } }
		public static bool OnIOS { get { return Application.platform == RuntimePlatform.IPhonePlayer; } }
		public static bool OnMobile { get { return OnAndroid || OnIOS; } }

		public static string Url(string relative)
		{
			string path = Application.streamingAssetsPath;
			return path.Contains("://") ? path + "/" + relative : "file://" + path + "/" + relative;
		}

		public static string ReadText(string relative)
		{
			try
			{
				if (OnAndroid)
				{
					using (AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
					using (AndroidJavaObject activity = unity.GetStatic<AndroidJavaObject>("currentActivity"))
					using (AndroidJavaObject assets = activity.Call<AndroidJavaObject>("getAssets"))
					using (AndroidJavaObject input = assets.Call<AndroidJavaObject>("open", relative))
					using (AndroidJavaObject streamReader = new AndroidJavaObject("java.io.InputStreamReader", input, "UTF-8"))
					using (AndroidJavaObject reader = new AndroidJavaObject("java.io.BufferedReader", streamReader))
					{
						string text = string.Empty;
						// Appends a newline after every line, so CRLF endings become LF and the
						// text always ends with a newline.
						for (string line = reader.Call<string>("readLine"); line != null; line = reader.Call<string>("readLine")) text += line + "\n";
						// Closes the Java stream chain. The using blocks release only the JNI
						// references.
						reader.Call("close");
						return text;
					}
				}
				string file = Path.Combine(Application.streamingAssetsPath, relative);
				return File.Exists(file) ? File.ReadAllText(file) : null;
			}
			catch (Exception error) { Debug.LogWarning("[JailbrokenClient] Cannot read " + relative + ": " + error.Message); return null; }
		}

		public static bool ExtractFile(string relative, string targetPath)
		{
			try
			{
				// An existing target counts as success without its contents being compared.
				if (File.Exists(targetPath)) return true;
				string directory = Path.GetDirectoryName(targetPath); if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory)) Directory.CreateDirectory(directory);
				if (OnAndroid)
				{
					try
					{
						// A helper that is missing, throws or returns false falls through to the
						// zip attempt.
						using (AndroidJavaClass tool = new AndroidJavaClass("com.avakin.JailbrokenFix")) { using (AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) using (AndroidJavaObject activity = unity.GetStatic<AndroidJavaObject>("currentActivity")) if (tool.CallStatic<bool>("extractAssetFile", activity, relative, targetPath)) return true; }
					}
					catch { }
					try
					{
						// On Android, dataPath points at the APK, and packaged assets sit under
						// "assets/".
						using (ZipFile apk = new ZipFile(Application.dataPath))
						{
							ZipEntry entry = apk.GetEntry("assets/" + relative);
							if (entry != null)
								using (Stream input = apk.GetInputStream(entry))
								using (FileStream output = new FileStream(targetPath, FileMode.Create, FileAccess.Write))
								{ input.CopyTo(output); return true; }
						}
					}
					catch { }
				}
				string source = Path.Combine(Application.streamingAssetsPath, relative);
				// Covers platforms where the asset is a plain file, and overwrites any target that
				// the earlier attempts left behind.
				if (File.Exists(source)) { File.Copy(source, targetPath, true); return true; }
				return false;
			}
			catch (Exception error) { Debug.LogWarning("[JailbrokenClient] Cannot extract " + relative + ": " + error.Message); return false; }
		}
	}
}
