/*
 * Stores translations for a fixed list of native message keys and writes them to localisation.json
 * in Unity's persistent data folder. Callers test a key with IsNativeLocalisationKey, record its
 * text with SetTranslationForKey, and then call PersistData.
 */
using System.Collections.Generic;
using GARRAREX.Utils.Extensions;
using System.IO;
using System.Linq;
using System.Text;
using GARRAREX;
using GARRAREX.Utility.Helpers;
using Newtonsoft.Json;
using UnityEngine;

namespace Brivator
{
	[ServiceImplementation]
	public class NativeLocalisation
	{
		/// <summary>
		/// The static key array is initialised before any instance exists, so its length can size
		/// the dictionary.
		/// </summary>
		private readonly Dictionary<string, string> NativeLocalisationData = new Dictionary<string, string>(NativeLocalisationKeys.Length);
		
		private static string[] NativeLocalisationKeys = new [] {"Face_Align", "Valid_Frame","No_Face_Detected","Multiple_Faces_Detected","Face_Too_Small","Face_Too_Big","Face_Not_Centered","Face_Analysis_Failed","Eyes_Not_Open","Face_Not_Stable","Face_Not_Straight","Environment_Too_Dark", "Invalid_Result"    };

		public bool IsNativeLocalisationKey(string key)
		{
			return NativeLocalisationKeys.Contains(key);
		}

		public void SetTranslationForKey(string key, string translation)
		{
			// Overwrites any earlier translation for the key, and does not check that the key is
			// in NativeLocalisationKeys.
			NativeLocalisationData[key] = translation;
		}

		/// <summary>
		/// Writes nothing when no translations are stored. Otherwise it replaces the file on the
		/// main thread with JSON bytes. GetBytes does not emit the UTF-8 preamble.
		/// </summary>
		public void PersistData()
		{
			if (NativeLocalisationData.Count == 0)
			{
				return;
			}
			
			MainThreadHelper.RunOnMainThread(() =>
			{
				var json = JsonConvert.SerializeObject(NativeLocalisationData);
				using (var file = File.Create(Path.Combine(Application.persistentDataPath, "localisation.json")))
				{
					var data = new UTF8Encoding(true).GetBytes(json);
					file.Write(data, 0, data.Length);
				}
			});

		}
	}
}
