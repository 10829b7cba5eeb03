using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Cysharp.Threading.Tasks;
using GARRAREX.Downloading;
using GARRAREX.Utils.Extensions;
using JsonFx.Json;
using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// The game's settings by key ("main.cdn_environment", "GroupsConfig", ...), each held at one or
	/// more override levels; a read takes the value of the highest level that has one. Values come
	/// from the configuration file in StreamingAssets, the remote configuration on the CDN
	/// (cdn://config/config.json, a JSON object of key to value), the web API's restricted entries and
	/// the launch parameters. A dotted key that no level holds is also looked up as a path through
	/// nested objects ("main.cdn_environment" as main → cdn_environment). Typed reads of a class go
	/// through JSON, with the class's ConfigurationItemProcessor (or the class itself, when it is a
	/// ConfigurationItemBase) given the JSON before and the object after. Listeners of a key hear
	/// each time a level sets it.
	/// </summary>
	[ServiceImplementation]
	public partial class Configuration
	{
		/// <summary>
		/// Lowest first: a higher level hides the lower ones.
		/// </summary>
		public enum ValueOverrideLevel
		{
			PRE_LOAD,
			LOCAL_CONFIG,
			REMOTE_GLOBAL_CONFIG,
			RESTRICTED,
			LAUNCH_PARAMETERS,
			DEBUG
		}

		public enum EntryType
		{
			All
		}

		/// <summary>
		/// Texture formats a device can decode.
		/// </summary>
		[Flags]
		public enum TextureFormatMask
		{
			None = 0,
			Uncompressed = 1 << 0,
			DXT5 = 1 << 1,
			ETC2 = 1 << 2,
			PVRTC = 1 << 3,
			BASIS = 1 << 4,
			Platform = DXT5 | ETC2 | PVRTC
		}

		public const string LocalConfigFile = "config.json";
		public const string RemoteConfigUrl = "cdn://config/config.json";

		private readonly object m_Lock = new object();
		private readonly Dictionary<string, SortedList<ValueOverrideLevel, object>> m_Values = new Dictionary<string, SortedList<ValueOverrideLevel, object>>();
		private readonly Dictionary<string, string> m_Remaps = new Dictionary<string, string>();
		private readonly Dictionary<string, List<Action<string, ValueOverrideLevel>>> m_Listeners = new Dictionary<string, List<Action<string, ValueOverrideLevel>>>();
		private readonly Dictionary<(string, Type), object> m_Typed = new Dictionary<(string, Type), object>();

		/// <summary>
		/// Reads the value of the key as a T; false and lDefault when no level holds it or it does not
		/// convert.
		/// </summary>
		public bool GetValue<T>(string key, out T value, T defaultValue = default(T))
		{
			value = defaultValue;
			if (!TryGetRaw(key, out object lRaw) || lRaw == null)
			{
				return false;
			}
			if (lRaw is T lTyped)
			{
				value = lTyped;
				return true;
			}
			if (DictionaryExtension.TryCast(lRaw, out T lCast))
			{
				value = lCast;
				return true;
			}
			if (!(lRaw is IDictionary<string, object>) && !(lRaw is Array))
			{
				return false;
			}

			lock (m_Lock)
			{
				if (m_Typed.TryGetValue((key, typeof(T)), out object lCached))
				{
					value = (T)lCached;
					return true;
				}
			}
			try
			{
				T lRead = (T)Deserialize(JsonWriter.Serialize(lRaw), typeof(T));
				if (lRead == null)
				{
					return false;
				}
				lock (m_Lock)
				{
					m_Typed[(key, typeof(T))] = lRead;
				}
				value = lRead;
				return true;
			}
			catch (Exception lException)
			{
				LogService.LogError("Configuration: " + key + " is not a " + typeof(T).Name + ": " + lException.Message);
				return false;
			}
		}

		public bool HasValue(string key)
		{
			return TryGetRaw(key, out object lRaw) && lRaw != null;
		}

		/// <summary>
		/// True only when the key holds true.
		/// </summary>
		public bool AffirmValue(string key)
		{
			return GetValue(key, out bool lValue) && lValue;
		}

		/// <summary>
		/// Sets the key at that level and tells its listeners.
		/// </summary>
		public void Override(string key, ValueOverrideLevel level, object value)
		{
			if (key == null)
			{
				return;
			}
			lock (m_Lock)
			{
				if (!m_Values.TryGetValue(key, out SortedList<ValueOverrideLevel, object> lLevels))
				{
					lLevels = new SortedList<ValueOverrideLevel, object>();
					m_Values[key] = lLevels;
				}
				lLevels[level] = value;
				ForgetTyped(key);
			}
			Notify(key, level);
		}

		/// <summary>
		/// Makes the old key lFrom read the value of lTo while no level holds lFrom itself.
		/// </summary>
		public void Remap(string lFrom, string lTo)
		{
			if (lFrom == null || lTo == null)
			{
				return;
			}
			lock (m_Lock)
			{
				m_Remaps[lFrom] = lTo;
				ForgetTyped(lFrom);
			}
		}

		public void AddListener(string key, Action<string, ValueOverrideLevel> listener)
		{
			if (key == null || listener == null)
			{
				return;
			}
			lock (m_Lock)
			{
				if (!m_Listeners.TryGetValue(key, out List<Action<string, ValueOverrideLevel>> lList))
				{
					lList = new List<Action<string, ValueOverrideLevel>>();
					m_Listeners[key] = lList;
				}
				if (!lList.Contains(listener))
				{
					lList.Add(listener);
				}
			}
		}

		public void RemoveListener(string key, Action<string, ValueOverrideLevel> listener)
		{
			if (key == null)
			{
				return;
			}
			lock (m_Lock)
			{
				if (m_Listeners.TryGetValue(key, out List<Action<string, ValueOverrideLevel>> lList))
				{
					lList.Remove(listener);
				}
			}
		}

		/// <summary>
		/// Sets every key of the JSON object text at that level.
		/// </summary>
		public bool LoadJson(string lJson, ValueOverrideLevel lLevel)
		{
			if (!lJson.TryGetJsonData(out Dictionary<string, object> lData))
			{
				return false;
			}
			foreach (KeyValuePair<string, object> lPair in lData)
			{
				Override(lPair.Key, lLevel, lPair.Value);
			}
			return true;
		}

		/// <summary>
		/// The app's launch parameters (deep link or command line) as the top level but DEBUG.
		/// </summary>
		public void LoadLaunchParameters<V>(IEnumerable<KeyValuePair<string, V>> lParameters)
		{
			if (lParameters == null)
			{
				return;
			}
			foreach (KeyValuePair<string, V> lPair in lParameters)
			{
				Override(lPair.Key, ValueOverrideLevel.LAUNCH_PARAMETERS, lPair.Value);
			}
		}

		/// <summary>
		/// Reads StreamingAssets/config.json (LOCAL_CONFIG) when there is one, then the remote
		/// configuration from the CDN (REMOTE_GLOBAL_CONFIG). True when the remote one was read.
		/// </summary>
		public async UniTask<bool> LoadConfig()
		{
			string lLocalPath = Path.Combine(Application.streamingAssetsPath ?? string.Empty, LocalConfigFile);
			if (File.Exists(lLocalPath))
			{
				if (!LoadJson(File.ReadAllText(lLocalPath), ValueOverrideLevel.LOCAL_CONFIG))
				{
					LogService.LogError("Configuration: " + lLocalPath + " is not a JSON object");
				}
			}

			DownloadManager lDownloads = ServiceLocator.Instance != null && ServiceLocator.Instance.HasService<DownloadManager>() ? ServiceLocator.Instance.GetInstance<DownloadManager>() : null;
			if (lDownloads == null)
			{
				LogService.LogError("Configuration: no DownloadManager to read the remote configuration");
				return false;
			}
			string lUrl = Globals.EvaluateCDNUrl(RemoteConfigUrl);
			var lDownload = lDownloads.LoadAsync(lUrl);
			await lDownload.ToUniTask();
			if (!lDownload.IsSuccess || lDownload.Get()?.Data == null)
			{
				LogService.LogError("Configuration: could not read " + lUrl);
				return false;
			}
			if (!LoadJson(Encoding.UTF8.GetString(lDownload.Get().Data), ValueOverrideLevel.REMOTE_GLOBAL_CONFIG))
			{
				LogService.LogError("Configuration: " + lUrl + " is not a JSON object");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Puts back the frame rate the configuration's "target_frame_rate" asks for, when it has one.
		/// </summary>
		public void TryToRevertFrameRate()
		{
			if (GetValue("target_frame_rate", out int lFrameRate) && lFrameRate > 0)
			{
				Application.targetFrameRate = lFrameRate;
			}
		}

		private bool TryGetRaw(string key, out object lValue)
		{
			lValue = null;
			if (key == null)
			{
				return false;
			}
			lock (m_Lock)
			{
				if (TryGetLevels(key, out lValue))
				{
					return true;
				}
				if (TryGetPath(key, out lValue))
				{
					return true;
				}
				return m_Remaps.TryGetValue(key, out string lTo) && (TryGetLevels(lTo, out lValue) || TryGetPath(lTo, out lValue));
			}
		}

		private bool TryGetLevels(string key, out object lValue)
		{
			lValue = null;
			if (!m_Values.TryGetValue(key, out SortedList<ValueOverrideLevel, object> lLevels) || lLevels.Count == 0)
			{
				return false;
			}
			lValue = lLevels.Values[lLevels.Count - 1];
			return true;
		}

		/// <summary>
		/// "a.b.c" as key "a" then b then c inside its objects; also "a.b" then c.
		/// </summary>
		private bool TryGetPath(string key, out object lValue)
		{
			lValue = null;
			int lDot = key.LastIndexOf('.');
			while (lDot > 0)
			{
				if (TryGetLevels(key.Substring(0, lDot), out object lRoot))
				{
					object lNode = lRoot;
					foreach (string lPart in key.Substring(lDot + 1).Split('.'))
					{
						if (!(lNode is IDictionary<string, object> lDictionary) || !lDictionary.TryGetValue(lPart, out lNode))
						{
							lNode = null;
							break;
						}
					}
					if (lNode != null)
					{
						lValue = lNode;
						return true;
					}
				}
				lDot = key.LastIndexOf('.', lDot - 1);
			}
			return false;
		}

		private void ForgetTyped(string key)
		{
			var lStale = new List<(string, Type)>();
			foreach ((string, Type) lEntry in m_Typed.Keys)
			{
				if (lEntry.Item1 == key || lEntry.Item1.StartsWith(key + ".", StringComparison.Ordinal) || key.StartsWith(lEntry.Item1 + ".", StringComparison.Ordinal) || m_Remaps.TryGetValue(lEntry.Item1, out string lTo) && lTo == key)
				{
					lStale.Add(lEntry);
				}
			}
			foreach ((string, Type) lEntry in lStale)
			{
				m_Typed.Remove(lEntry);
			}
		}

		private void Notify(string key, ValueOverrideLevel level)
		{
			Action<string, ValueOverrideLevel>[] lListeners;
			lock (m_Lock)
			{
				if (!m_Listeners.TryGetValue(key, out List<Action<string, ValueOverrideLevel>> lList) || lList.Count == 0)
				{
					return;
				}
				lListeners = lList.ToArray();
			}
			foreach (Action<string, ValueOverrideLevel> lListener in lListeners)
			{
				try
				{
					lListener(key, level);
				}
				catch (Exception lException)
				{
					LogService.LogError("Configuration: a listener of " + key + " threw: " + lException);
				}
			}
		}

		/// <summary>
		/// JSON to an object of the type, through the type's processor when it has one.
		/// </summary>
		private static object Deserialize(string lJson, Type lType)
		{
			ConfigurationItemBase lProcessor = null;
			var lAttribute = lType.GetCustomAttribute<ConfigurationItemProcessorAttribute>(true);
			if (lAttribute?.Type != null && typeof(ConfigurationItemBase).IsAssignableFrom(lAttribute.Type))
			{
				lProcessor = (ConfigurationItemBase)Activator.CreateInstance(lAttribute.Type, true);
			}
			else if (typeof(ConfigurationItemBase).IsAssignableFrom(lType) && !lType.IsAbstract)
			{
				lProcessor = (ConfigurationItemBase)Activator.CreateInstance(lType, true);
			}

			if (lProcessor != null)
			{
				lJson = lProcessor.BeforeDeserialize(lJson);
			}
			// A class that keeps its settings in private [SerializeField] fields is read by Unity's rules.
			bool lUnityFields = Array.Exists(lType.GetFields(BindingFlags.Instance | BindingFlags.NonPublic), lField => lField.IsDefined(typeof(SerializeField), true));
			object lInstance = lUnityFields ? JsonUtility.FromJson(lJson, lType) : JsonReader.Deserialize(lJson, lType);
			if (lProcessor != null && lInstance != null)
			{
				lProcessor.PostDeserialize(lInstance);
			}
			return lInstance;
		}
	}
}
