using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.Downloading;
using JsonFx.Json;
using UnityEngine;

namespace Brivator
{
	/// <summary>
	/// The game's texts by key in the chosen language. Load fetches the language's file from the
	/// CDN: cdn://localisation/&lt;language tag&gt;.json?v=&lt;version&gt; (the Life group), one JSON object of
	/// key to text. Texts of named buckets (sent by the server with an action) are looked up first; a key
	/// found nowhere comes back as the key itself. Replacements added with AddReplacement are
	/// applied to every text handed out until they are removed.
	/// </summary>
	public static class Localisation
	{
		/// <summary>
		/// The languages 0 to 13 are the playable ones, in picker order; None marks no choice.
		/// </summary>
		public enum Language
		{
			English,
			USEnglish,
			French,
			German,
			Italian,
			Spanish,
			Portuguese,
			Russian,
			Japanese,
			Korean,
			ChineseSimplified,
			ChineseTraditional,
			Arabic,
			Indonesian,
			None,
			UKEnglish
		}

		public enum eLocalisationGroups
		{
			Life
		}

		/// <summary>
		/// The language tag of each Language, by its number.
		/// </summary>
		public static readonly string[] m_LanguageType =
		{
			"en", "en-US", "fr", "de", "it", "es", "pt", "ru", "ja", "ko", "zh-CN", "zh-TW", "ar", "id", "", "en-GB"
		};

		private static readonly string[] s_NativeNames =
		{
			"English", "English (US)", "Français", "Deutsch", "Italiano", "Español", "Português", "Русский", "日本語", "한국어", "简体中文", "繁體中文", "العربية", "Bahasa Indonesia", "", "English (UK)"
		};

		private static readonly eFlagNames[] s_Flags =
		{
			eFlagNames.GBR, eFlagNames.USA, eFlagNames.FRA, eFlagNames.GER, eFlagNames.ITA, eFlagNames.ESP, eFlagNames.PRT, eFlagNames.RUS, eFlagNames.JPN, eFlagNames.KOR, eFlagNames.CHN, eFlagNames.TWN, eFlagNames.ARE, eFlagNames.IDN, eFlagNames.NONE, eFlagNames.GBR
		};

		private const string SavedLanguageKey = "SavedLanguage";

		private static readonly object s_Lock = new object();
		private static readonly Dictionary<string, string> s_Texts = new Dictionary<string, string>();
		private static readonly Dictionary<string, Dictionary<string, string>> s_Buckets = new Dictionary<string, Dictionary<string, string>>();
		private static readonly Dictionary<string, string> s_Replacements = new Dictionary<string, string>();
		private static Language s_Language = Language.English;

		/// <summary>
		/// A language that overrides the saved and the device's one at start-up.
		/// </summary>
		public static Language? ForceLanguage { get; set; }

		/// <summary>
		/// The language the texts are in.
		/// </summary>
		public static Language GetLanguage => s_Language;

		public static string LanguageTag => m_LanguageType[(int)s_Language];

		public static bool IsRTLLanguage => s_Language == Language.Arabic;

		public static CultureInfo CultureInfo => GetCulture(s_Language);

		public static string DateFormat => GetDateFormat(s_Language);

		/// <summary>
		/// How many texts are loaded (buckets not counted).
		/// </summary>
		public static int Count
		{
			get
			{
				lock (s_Lock)
				{
					return s_Texts.Count;
				}
			}
		}

		/// <summary>
		/// Sets the language the texts are read in and puts the game's own texts of that language in place
		/// (DefaultLocalisation: the boot's errors and prompts, before the CDN's file); Load then fetches its file.
		/// </summary>
		public static void InitialLocalisation(Language lLanguage)
		{
			s_Language = lLanguage == Language.None ? Language.English : lLanguage;
			Dictionary<string, string> lDefaults = s_Language switch
			{
				Language.USEnglish => DefaultLocalisation.m_USEnglishDictionary,
				Language.French => DefaultLocalisation.m_FrenchDictionary,
				Language.German => DefaultLocalisation.m_GermanDictionary,
				Language.Italian => DefaultLocalisation.m_ItalianDictionary,
				Language.Spanish => DefaultLocalisation.m_SpanishDictionary,
				Language.Portuguese => DefaultLocalisation.m_PortugueseDictionary,
				Language.Russian => DefaultLocalisation.m_RussianDictionary,
				Language.Japanese => DefaultLocalisation.m_JapaneseDictionary,
				Language.Korean => DefaultLocalisation.m_KoreanDictionary,
				Language.ChineseSimplified => DefaultLocalisation.m_ChineseDictionary,
				Language.ChineseTraditional => DefaultLocalisation.m_ChineseTraditionalDictionary,
				Language.Arabic => DefaultLocalisation.m_ArabicDictionary,
				Language.Indonesian => DefaultLocalisation.m_IndonesiaDictionary,
				_ => DefaultLocalisation.m_EnglishDictionary
			};
			lock (s_Lock)
			{
				s_Texts.Clear();
				foreach (KeyValuePair<string, string> lPair in lDefaults)
				{
					s_Texts[lPair.Key] = lPair.Value;
				}
			}
		}

		/// <summary>
		/// The saved choice ("SavedLanguage", an enum name), else the device's language. US English
		/// and Traditional Chinese are folded into English and Simplified Chinese.
		/// </summary>
		public static Language GetLocalisationLanguage()
		{
			Language lLanguage;
			string lSaved = PlayerPrefs.GetString(SavedLanguageKey, string.Empty);
			if (string.IsNullOrEmpty(lSaved) || !Enum.TryParse(lSaved, out lLanguage) || lLanguage == Language.None)
			{
				lLanguage = FromSystemLanguage(Application.systemLanguage);
			}

			switch (lLanguage)
			{
				case Language.USEnglish:
				case Language.UKEnglish:
					return Language.English;
				case Language.ChineseTraditional:
					return Language.ChineseSimplified;
				default:
					return lLanguage;
			}
		}

		/// <summary>
		/// The language of a tag such as "fr" (case ignored); None when no language has it.
		/// </summary>
		public static Language GetLanguageFromType(string lTag)
		{
			if (!string.IsNullOrEmpty(lTag))
			{
				for (int i = 0; i < m_LanguageType.Length; i++)
				{
					if (string.Equals(m_LanguageType[i], lTag, StringComparison.OrdinalIgnoreCase))
					{
						return (Language)i;
					}
				}
			}
			return Language.None;
		}

		public static string GetLocalisationLanguageNativeName(Language lLanguage)
		{
			return s_NativeNames[(int)lLanguage];
		}

		public static string GetSavedLanguageNativeName()
		{
			return GetLocalisationLanguageNativeName(GetLocalisationLanguage());
		}

		public static eFlagNames GetLanguageFlag(Language lLanguage)
		{
			return s_Flags[(int)lLanguage];
		}

		/// <summary>
		/// Day first, except US English (month first) and the East Asian languages (year first).
		/// </summary>
		public static string GetDateFormat(Language lLanguage)
		{
			switch (lLanguage)
			{
				case Language.USEnglish:
					return "MM/dd/yyyy";
				case Language.Japanese:
				case Language.Korean:
				case Language.ChineseSimplified:
				case Language.ChineseTraditional:
					return "yyyy/MM/dd";
				default:
					return "dd/MM/yyyy";
			}
		}

		/// <summary>
		/// Fetches the texts of the current language from the CDN and puts them in place of those
		/// loaded before. The future fails when the file cannot be had or is not a JSON object.
		/// </summary>
		public static IFuture Load(eLocalisationGroups lGroup, int lVersion)
		{
			Future lFuture = Future.Create();
			string lUrl = Globals.EvaluateCDNUrl(string.Format(CultureInfo.InvariantCulture, "cdn://localisation/{0}.json?v={1}", LanguageTag, lVersion));
			DownloadManager lDownloads = ServiceLocator.Instance != null ? ServiceLocator.Instance.GetInstance<DownloadManager>() : null;
			if (lDownloads == null)
			{
				lFuture.Reject(new InvalidOperationException("Localisation: no DownloadManager to fetch " + lUrl));
				return lFuture;
			}

			lDownloads.LoadAsync(lUrl, default, lDownload =>
			{
				try
				{
					if (!lDownload.IsSuccess || lDownload.Get()?.Data == null)
					{
						lFuture.Reject(lDownload.GetFailure() ?? new Exception("Localisation: could not fetch " + lUrl));
						return;
					}
					SetTexts(Encoding.UTF8.GetString(lDownload.Get().Data));
					lFuture.Complete();
				}
				catch (Exception lException)
				{
					lFuture.Reject(lException);
				}
			});
			return lFuture;
		}

		/// <summary>
		/// Puts the texts of a JSON object of key to text in place of those loaded before.
		/// </summary>
		public static void SetTexts(string lJson)
		{
			if (!(JsonReader.Deserialize(lJson) is Dictionary<string, object> lData))
			{
				throw new FormatException("Localisation: the file is not a JSON object of key to text");
			}
			lock (s_Lock)
			{
				s_Texts.Clear();
				foreach (KeyValuePair<string, object> lPair in lData)
				{
					if (lPair.Value != null)
					{
						s_Texts[lPair.Key] = Convert.ToString(lPair.Value, CultureInfo.InvariantCulture);
					}
				}
			}
		}

		public static void AddLocalizationBucket(string lName, Dictionary<string, string> lTexts)
		{
			if (lName == null || lTexts == null)
			{
				return;
			}
			lock (s_Lock)
			{
				s_Buckets[lName] = new Dictionary<string, string>(lTexts);
			}
		}

		public static void DropLocalizationBucket(string lName)
		{
			if (lName == null)
			{
				return;
			}
			lock (s_Lock)
			{
				s_Buckets.Remove(lName);
			}
		}

		public static bool IsKeyLocalised(string lKey)
		{
			return TryGetRaw(lKey, out _);
		}

		/// <summary>
		/// The text of the key with the current replacements applied; the key itself when no text
		/// has it (a null key gives an empty text).
		/// </summary>
		public static string GetText(string lKey)
		{
			if (lKey == null)
			{
				return string.Empty;
			}
			string lText = TryGetRaw(lKey, out string lFound) ? lFound : lKey;
			lock (s_Lock)
			{
				foreach (KeyValuePair<string, string> lPair in s_Replacements)
				{
					lText = lText.Replace(lPair.Key, lPair.Value);
				}
			}
			return lText;
		}

		public static string GetTextWithReplacements(string lKey, params KeyValuePair<string, string>[] lReplacements)
		{
			string lText = GetText(lKey);
			if (lReplacements != null)
			{
				foreach (KeyValuePair<string, string> lPair in lReplacements)
				{
					lText = Replace(lText, lPair.Key, lPair.Value);
				}
			}
			return lText;
		}

		public static string GetTextWithReplacements(string lKey, Dictionary<string, string> lReplacements)
		{
			string lText = GetText(lKey);
			if (lReplacements != null)
			{
				foreach (KeyValuePair<string, string> lPair in lReplacements)
				{
					lText = Replace(lText, lPair.Key, lPair.Value);
				}
			}
			return lText;
		}

		/// <summary>
		/// From now on every text handed out has lToken replaced by lValue.
		/// </summary>
		public static void AddReplacement(string lToken, string lValue)
		{
			if (string.IsNullOrEmpty(lToken))
			{
				return;
			}
			lock (s_Lock)
			{
				s_Replacements[lToken] = lValue ?? string.Empty;
			}
		}

		public static void RemoveReplacement(string lToken)
		{
			if (lToken == null)
			{
				return;
			}
			lock (s_Lock)
			{
				s_Replacements.Remove(lToken);
			}
		}

		/// <summary>
		/// The number with the current language's digit grouping, such as 12,500.
		/// </summary>
		public static string ConvertNumber(long lNumber)
		{
			return lNumber.ToString("#,0", CultureInfo);
		}

		public static string ConvertNumber(int lNumber)
		{
			return ConvertNumber((long)lNumber);
		}

		public static string ConvertNumber(double lNumber)
		{
			return lNumber.ToString("#,0.##", CultureInfo);
		}

		/// <summary>
		/// True when the text has a right-to-left letter (Arabic or Hebrew); with lSkipTags, letters
		/// inside rich-text tags are not counted.
		/// </summary>
		public static bool IsRTLText(string lText, bool lSkipTags = false)
		{
			if (string.IsNullOrEmpty(lText))
			{
				return false;
			}
			bool lInTag = false;
			foreach (char c in lText)
			{
				if (lSkipTags && c == '<')
				{
					lInTag = true;
				}
				else if (lSkipTags && c == '>')
				{
					lInTag = false;
				}
				else if (!lInTag && IsRTLChar(c))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A text with right-to-left letters comes back in display order, each line reversed as the
		/// text renderer draws left to right; rich-text tags keep their own order when lRichText is
		/// set. Other texts come back as they are.
		/// </summary>
		public static string GetRTLTextForRendering(string lText, bool lRichText = false)
		{
			if (!IsRTLText(lText, lRichText))
			{
				return lText;
			}
			string[] lLines = lText.Split('\n');
			for (int i = 0; i < lLines.Length; i++)
			{
				lLines[i] = ReverseLine(lLines[i], lRichText);
			}
			return string.Join("\n", lLines);
		}

		/// <summary>
		/// Moves each Devanagari vowel sign i (U+093F) in front of the consonant it follows, the order
		/// in which a renderer without shaping has to draw it.
		/// </summary>
		public static string ChangeHindiGlyph(string lText)
		{
			if (string.IsNullOrEmpty(lText) || lText.IndexOf('\u093F') < 0)
			{
				return lText;
			}
			char[] lChars = lText.ToCharArray();
			for (int i = 1; i < lChars.Length; i++)
			{
				if (lChars[i] == '\u093F')
				{
					lChars[i] = lChars[i - 1];
					lChars[i - 1] = '\u093F';
				}
			}
			return new string(lChars);
		}

		private static bool TryGetRaw(string lKey, out string lText)
		{
			lText = null;
			if (lKey == null)
			{
				return false;
			}
			lock (s_Lock)
			{
				foreach (Dictionary<string, string> lBucket in s_Buckets.Values)
				{
					if (lBucket.TryGetValue(lKey, out lText))
					{
						return true;
					}
				}
				return s_Texts.TryGetValue(lKey, out lText);
			}
		}

		private static string Replace(string lText, string lToken, string lValue)
		{
			return string.IsNullOrEmpty(lToken) ? lText : lText.Replace(lToken, lValue ?? string.Empty);
		}

		private static bool IsRTLChar(char c)
		{
			return (c >= '\u0590' && c <= '\u08FF') || (c >= '\uFB1D' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF');
		}

		private static string ReverseLine(string lLine, bool lRichText)
		{
			var lParts = new List<string>();
			int i = 0;
			while (i < lLine.Length)
			{
				int lClose;
				if (lRichText && lLine[i] == '<' && (lClose = lLine.IndexOf('>', i)) > i)
				{
					lParts.Add(lLine.Substring(i, lClose - i + 1));
					i = lClose + 1;
				}
				else
				{
					lParts.Add(lLine[i].ToString());
					i++;
				}
			}
			lParts.Reverse();
			return string.Concat(lParts);
		}

		private static CultureInfo GetCulture(Language lLanguage)
		{
			string lTag = m_LanguageType[(int)lLanguage];
			try
			{
				return string.IsNullOrEmpty(lTag) ? CultureInfo.InvariantCulture : CultureInfo.GetCultureInfo(lTag);
			}
			catch (CultureNotFoundException)
			{
				return CultureInfo.InvariantCulture;
			}
		}

		private static Language FromSystemLanguage(SystemLanguage lSystem)
		{
			switch (lSystem)
			{
				case SystemLanguage.French: return Language.French;
				case SystemLanguage.German: return Language.German;
				case SystemLanguage.Italian: return Language.Italian;
				case SystemLanguage.Spanish: return Language.Spanish;
				case SystemLanguage.Portuguese: return Language.Portuguese;
				case SystemLanguage.Russian: return Language.Russian;
				case SystemLanguage.Japanese: return Language.Japanese;
				case SystemLanguage.Korean: return Language.Korean;
				case SystemLanguage.Chinese:
				case SystemLanguage.ChineseSimplified: return Language.ChineseSimplified;
				case SystemLanguage.ChineseTraditional: return Language.ChineseTraditional;
				case SystemLanguage.Arabic: return Language.Arabic;
				case SystemLanguage.Indonesian: return Language.Indonesian;
				default: return Language.English;
			}
		}
	}
}
