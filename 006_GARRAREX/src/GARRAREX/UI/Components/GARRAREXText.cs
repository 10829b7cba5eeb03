/*
 * Unity UI text component built on EmojiText that resolves localisation keys, applies text style
 * presets, switches best-fit off for languages outside a region mask, and tweens its text. Awake
 * sets things up in order: it gates best-fit through CanRegionBestFit, applies the stored style,
 * turns off raycasts, then resolves the localisation key. Every assignment to text clears
 * m_Localise and raises textSetEvent, including the one SetLocalisation makes. GetComponentStatus
 * copies the current settings into a Status, whose PopulateFields builds the dictionary that
 * PrintComponentStatus logs as JSON.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using GARRAREX.Containers;
using GARRAREX.Testing;
using GARRAREX.UI.Emoji;
using GARRAREX.UI.Style;
using GARRAREX.Utils.Extensions;
using static GARRAREX.Utils.Extensions.RectTransformExtensions;
using Brivator;
using Newtonsoft.Json;
using UnityEngine;

namespace GARRAREX.UI.Components
{
	[Serializable]
	[Obsolete("GARRAREXText is deprecated. Use GARRAREXTextMeshProUGUI instead.")]
	public class GARRAREXText : EmojiText
	{


		private static readonly Color s_DefaultColor = new Color(0.19607843f, 0.19607843f, 0.19607843f, 1f);

		[SerializeField]
		private int m_BestFitRegions = -1;

		[SerializeField]
		private string m_Localise = string.Empty;

		[SerializeField]
		private bool m_LocaliseUpper = false;

		[SerializeField] 
		private TextStyleLibrary.eTextStyle m_TextStyle = TextStyleLibrary.eTextStyle.None;

		/// <summary>
		/// Float source that AnimateNumeralText tweens, so the tween can interpolate between whole
		/// numbers.
		/// </summary>
		private float m_TextAnimationValue = 0;
		
		public event Action textSetEvent;
		
		public override string text
		{
			get => base.text;
			set
			{
				// The key is dropped before assigning, so later SetLocalisation calls (for example
				// via Awake) no longer replace text set directly.
				m_Localise = null;
				base.text = value;
				this.textSetEvent.AttemptInvoke();
				
			}
		}

		public override Color color
		{
			get => base.color; 
			set
			{
				// Unity's overloaded equality makes a destroyed component compare equal to null,
				// so colour changes on it are ignored.
				if (this == null)
				{
					return;
				}

				base.color = value;
			}
		}

		public string LocalisationKey
		{
			get => this.m_Localise;
			set
			{
				this.m_Localise = value;
				this.SetLocalisation();
			}
		}

		public Dictionary<string, object> LocalisationKeyDict
		{
			set
			{
				// The current language's int value indexes m_LanguageType to get the dictionary
				// key; when it is missing, only an error is logged and the text stays unchanged.
				var language = Localisation.m_LanguageType[(int)Localisation.GetLanguage];
				if (value.ContainsKey(language))
				{
					text = value[language].ToString();
				}
				else
				{
					LogService.LogError("Failed to find localisation!");
				}
			}
		}

		protected override void Awake()
		{
			base.Awake();
			// This can only turn best-fit off for the current language, never turn it on.
			if (this.resizeTextForBestFit)
			{
				this.resizeTextForBestFit = GARRAREXText.CanRegionBestFit((FontRegions)this.m_BestFitRegions);
			}
			
			SetTextStyle(m_TextStyle);
			
			this.raycastTarget = false;
			this.SetLocalisation();
		}
		
		public static Pair<int, int> ClampBestFitSize(int min, int max)
		{
			// Max is clamped first so min can be limited by it: (5, 150) gives (10, 100), and (80,
			// 50) gives (50, 50).
			max = Mathf.Clamp(max, 10, 100);
			min = Mathf.Clamp(min, 10, max);
			return new Pair<int, int>(min, max);
		}

		public static int ClampFontSize(int size)
		{
			return Mathf.Clamp(size, 10, 200);
		}

		/// <summary>
		/// Tests the current language's flag against the mask; a language with no case here always
		/// allows best-fit. Example: mask English|French = 10 with German gives 10 &amp; 64 = 0, so
		/// false.
		/// </summary>
		public static bool CanRegionBestFit(FontRegions bestFitRegion)
		{
			Localisation.Language getLanguage = Localisation.GetLanguage;
			bool flag;
			switch (getLanguage)
			{
			case Localisation.Language.English:
				flag = (bestFitRegion & FontRegions.English) != 0;
				break;
			case Localisation.Language.USEnglish:
				flag = (bestFitRegion & FontRegions.USEnglish) != 0;
				break;
			case Localisation.Language.French:
				flag = (bestFitRegion & FontRegions.French) != 0;
				break;
			case Localisation.Language.Spanish:
				flag = (bestFitRegion & FontRegions.Spanish) != 0;
				break;
			case Localisation.Language.Italian:
				flag = (bestFitRegion & FontRegions.Italian) != 0;
				break;
			case Localisation.Language.German:
				flag = (bestFitRegion & FontRegions.German) != 0;
				break;
			case Localisation.Language.Japanese:
				flag = (bestFitRegion & FontRegions.Japanese) != 0;
				break;
			case Localisation.Language.Russian:
				flag = (bestFitRegion & FontRegions.Russian) != 0;
				break;
			case Localisation.Language.Korean:
				flag = (bestFitRegion & FontRegions.Korean) != 0;
				break;
			case Localisation.Language.Portuguese:
				flag = (bestFitRegion & FontRegions.Portuguese) != 0;
				break;
			case Localisation.Language.Indonesian:
				flag = (bestFitRegion & FontRegions.Indonesian) != 0;
				break;
			case Localisation.Language.ChineseSimplified:
				flag = (bestFitRegion & FontRegions.ChineseSimplified) != 0;
				break;
			case Localisation.Language.ChineseTraditional:
				flag = (bestFitRegion & FontRegions.ChineseTraditional) != 0;
				break;
			case Localisation.Language.Arabic:
				flag = (bestFitRegion & FontRegions.Arabic) != 0;
				break;
			default:
				flag = true;
				break;
			}

			return flag;
		}

		private void SetLocalisation()
		{
			// Outside play mode the authored text is left in place.
			if (Application.isPlaying && !string.IsNullOrEmpty(this.m_Localise))
			{
				string text = Localisation.GetText(this.m_Localise).Trim();
				this.text = (this.m_LocaliseUpper ? text.ToUpper() : text);
			}
		}

		public void SetTextStyle(TextStyleLibrary.eTextStyle style)
		{
			m_TextStyle = style;
			// The style is recorded even when it is None, but None skips loading the preset.
			if(m_TextStyle == TextStyleLibrary.eTextStyle.None)
				return;
			
			var preset = TextStyleLibrary.GetPreset(style);
			this.fontSize = preset.FontSize;
			this.resizeTextMaxSize = preset.BestFitMax;
			this.resizeTextMinSize = preset.BestFitMin;
			this.lineSpacing = preset.LineSpacing;
		}

		/// <summary>
		/// Resizes each requested axis to the text's preferred layout size, keeping the current
		/// anchors.
		/// </summary>
		public void SetSizeToPreferredSize(bool horizontal, bool vertical)
		{
			RectTransform rectTransform = base.rectTransform;
			if (horizontal)
			{
				rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, this.preferredWidth);
			}
			if (vertical)
			{
				rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, this.preferredHeight);
			}
		}

		[ContextMenu("SetSizeToPreferredSize")]
		public void SetSizeToPreferredSize()
		{
			this.SetSizeToPreferredSize(true, true);
		}

		public IComponentStatus GetComponentStatus()
		{
			return new GARRAREXText.Status(this);
		}

		[ContextMenu("Print Component Status")]
		public void PrintComponentStatus()
		{
			LogService.Log(JsonConvert.SerializeObject(this.GetComponentStatus().ToDictionary(true)));
		}
		
		public void AnimateNumeralText(int from, int to, float duration, Ease ease = Ease.Linear)
		{
			// The start value is shown at once; each tween update floors the float. With from 0,
			// to 10 and a linear 1s tween, the value at 0.55s is 5.5, which shows "5". Each update
			// passes through the text setter, so textSetEvent fires on every step.
			text = from.ToString();
			m_TextAnimationValue = from;
			DOTween.To(()=> m_TextAnimationValue, x=> { m_TextAnimationValue = x; text = Mathf.FloorToInt(m_TextAnimationValue).ToString(); }, to, duration).SetEase(ease).Play();
		}
		public void AnimateText(string endStr, float duration, Ease ease = Ease.Linear)
		{
			// Starting from an empty string makes DOTween's string tween reveal endStr
			// progressively over the duration.
			text = "";
			DOTween.To(()=> text, x=> text = x, endStr, duration).SetEase(ease).Play();
		}
		
		/// <summary>
		/// Snapshot taken at construction; later changes to the component are not reflected.
		/// </summary>
		public class Status : MaskableGraphicComponentStatus
		{
			public string Text;
			public string DisplayedText;
			public string LocaliseKey;
			public bool LocaliseUpper;
			public int FontSize;
			public bool BestFit;
			public int BestFit_Min;
			public int BestFit_Max;
			public float LineSpacing;
			public bool RichText;
			public TextAnchor Alignment;
			public HorizontalWrapMode HorizontalOverflow;
			public VerticalWrapMode VerticalOverflow;
			public bool AllowEmoji;
			public bool CheckRTL;
			public bool RightAlignedRTL;
			public EmojiText.eEllipsisMode EllipsisMode;
			public int EllipsisCharLimit;
			public Vector2 OverrideMaxExtent;
			public bool IsCutoff;
			public Status(GARRAREXText component) : base(component)
			{
				Text = component.text;
				DisplayedText = component.DisplayedText;
				LocaliseKey = component.m_Localise;
				LocaliseUpper = component.m_LocaliseUpper;
				FontSize = component.fontSize;
				BestFit = component.resizeTextForBestFit;
				BestFit_Min = component.resizeTextMinSize;
				BestFit_Max = component.resizeTextMaxSize;
				LineSpacing = component.lineSpacing;
				RichText = component.supportRichText;
				Alignment = component.alignment;
				HorizontalOverflow = component.horizontalOverflow;
				VerticalOverflow = component.verticalOverflow;
				AllowEmoji = component.AllowEmoji;
				CheckRTL = component.m_CheckRTL;
				RightAlignedRTL = component.RightAlignedRTL;
				OverrideMaxExtent = component.OverrideMaxExtent;
				EllipsisMode = component.EllipsisMode;
				EllipsisCharLimit = component.EllipsisCharLimit;
				IsCutoff = component.IsTextCutOff;
			}

			/// <summary>
			/// Enums are stored as their names, and IsCutoff appears only in detailed output,
			/// nested under "Debug".
			/// </summary>
			protected override void PopulateFields(IDictionary<string, object> dict, bool detailed)
			{
				base.PopulateFields(dict, detailed);
				dict["Text"] = Text;
				dict["DisplayedText"] = DisplayedText;
				dict["LocaliseKey"] = LocaliseKey;
				dict["LocaliseUpper"] = LocaliseUpper;
				dict["FontSize"] = FontSize;
				dict["BestFit"] = BestFit;
				dict["BestFit_Min"] = BestFit_Min;
				dict["BestFit_Max"] = BestFit_Max;
				dict["LineSpacing"] = LineSpacing;
				dict["RichText"] = RichText;
				dict["Alignment"] = Alignment.ToString();
				dict["HorizontalOverflow"] = HorizontalOverflow.ToString();
				dict["VerticalOverflow"] = VerticalOverflow.ToString();
				dict["AllowEmoji"] = AllowEmoji;
				dict["CheckRTL"] = CheckRTL;
				dict["RightAlignedRTL"] = RightAlignedRTL;
				dict["OverrideMaxExtent"] = OverrideMaxExtent;
				dict["EllipsisMode"] = EllipsisMode.ToString();
				dict["EllipsisCharLimit"] = EllipsisCharLimit;
				if (detailed)
				{
					dict["Debug"] = new Dictionary<string, object>
					{
						["IsCutoff"] = IsCutoff
					};
				}
			}
		}

		/// <summary>
		/// Each region is a distinct power of two starting at 2, so regions combine with bitwise OR
		/// into m_BestFitRegions.
		/// </summary>
		[Flags]
		public enum FontRegions
		{
			English = 2,
			USEnglish = 4,
			French = 8,
			Spanish = 16,
			Italian = 32,
			German = 64,
			Japanese = 128,
			Russian = 256,
			Korean = 512,
			Portuguese = 1024,
			Indonesian = 2048,
			ChineseSimplified = 4096,
			ChineseTraditional = 8192,
			Arabic = 16384
		}
	}
}
