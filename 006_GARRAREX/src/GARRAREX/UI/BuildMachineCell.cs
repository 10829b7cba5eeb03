/*
 * Drives one row of a build-machine scroller list. A caller fills the row through setters for the
 * title, description, image, timers, progress fill and delete button, and through up to three
 * button sections and three banner sections. The row's button handlers then hand the stored
 * machine back through the matching public callback. Each nested section owns its own group of
 * objects and hides the whole group when given null data, so only the sections that receive data
 * are shown. SetMachine must run before any button is pressed, since every handler forwards only
 * the stored machine.
 */
using System;
using DG.Tweening;
using Inventory.Interfaces;
using Brivator;
using GARRAREX.UI.Style;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Cysharp.Text;

namespace GARRAREX.UI;

public class BuildMachineCell : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
{
	/// <summary>
	/// Serialized so its references are wired up inside the cell in the Inspector; Setup redraws
	/// every part of the section from one Data object.
	/// </summary>
	[Serializable]
	public class ButtonSection
	{
		/// <summary>
		/// Plain settings object whose colour fields have defaults, so a caller that sets only
		/// Label and ButtonLabel gets the ColorLibrary.ButtonCTA colours and no background.
		/// </summary>
		public class Data
		{
			public string Label;

			public bool Highlights;

			public string ButtonLabel;

			public Sprite ButtonIcon;

			/// <summary>
			/// Color.clear here means no background: Setup hides the background image instead of
			/// tinting it.
			/// </summary>
			public Color BackgroundColor = Color.clear;

			public Color ButtonIconColor = ColorLibrary.ButtonCTA.Text;

			public Color ButtonLabelColor = ColorLibrary.ButtonCTA.Text;

			public Color ButtonColor = ColorLibrary.ButtonCTA.Background;
		}

		[SerializeField]
		private GameObject m_GameObject;

		[SerializeField]
		private Components.GARRAREXImage m_ImgBackground;

		[SerializeField]
		private Components.GARRAREXTextMeshProUGUI m_TxtLabel;

		[SerializeField]
		private Components.GARRAREXImage[] m_HighlightImages;

		[Header("Button")]
		[SerializeField]
		private Components.GARRAREXButton m_Button;

		[SerializeField]
		private Components.GARRAREXImage m_ImgButton;

		[SerializeField]
		private Components.GARRAREXImage m_ImgButtonIcon;

		[SerializeField]
		private Components.GARRAREXTextMeshProUGUI m_TxtButtonLabel;

		private Data m_Data;

		public void Setup(Data data)
		{
			// Stored before the null check, so GetData returns null for a hidden section.
			m_Data = data;
			if (m_Data == null)
			{
				m_GameObject.SetActive(false);
				return;
			}
			m_GameObject.SetActive(true);
			// The label, background and highlight references are optional and null-checked; the
			// button image, icon and label further down are not, so they must be assigned on every
			// section.
			if (m_TxtLabel != null)
			{
				m_TxtLabel.text = m_Data.Label;
			}
			if (m_ImgBackground != null)
			{
				if (m_Data.BackgroundColor != Color.clear)
				{
					m_ImgBackground.gameObject.SetActive(true);
					m_ImgBackground.color = m_Data.BackgroundColor;
				}
				else
				{
					m_ImgBackground.gameObject.SetActive(false);
				}
			}
			if (m_HighlightImages != null)
			{
				// Every highlight image follows the single Highlights flag.
				for (int i = 0; i < m_HighlightImages.Length; i++)
				{
					m_HighlightImages[i].gameObject.SetActive(m_Data.Highlights);
				}
			}
			m_ImgButton.color = m_Data.ButtonColor;
			// The icon is shown only for a non-null sprite, and ButtonIconColor is applied only in
			// that case.
			if (m_Data.ButtonIcon != null)
			{
				m_ImgButtonIcon.gameObject.SetActive(true);
				m_ImgButtonIcon.SetSprite(m_Data.ButtonIcon);
				m_ImgButtonIcon.color = m_Data.ButtonIconColor;
			}
			else
			{
				m_ImgButtonIcon.gameObject.SetActive(false);
			}
			// A null or empty ButtonLabel hides the text, so an icon-only button is made by
			// leaving ButtonLabel unset.
			if (!string.IsNullOrEmpty(m_Data.ButtonLabel))
			{
				m_TxtButtonLabel.gameObject.SetActive(true);
				m_TxtButtonLabel.text = m_Data.ButtonLabel;
				m_TxtButtonLabel.color = m_Data.ButtonLabelColor;
			}
			else
			{
				m_TxtButtonLabel.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Changes only whether the button can be pressed; the colours and content set by Setup
		/// stay as they are.
		/// </summary>
		public void SetButtonInteractable(bool active)
		{
			m_Button.interactable = active;
		}

		public Data GetData()
		{
			return m_Data;
		}
	}

	[Serializable]
	public class BannerSection
	{
		/// <summary>
		/// All three colours default to Color.clear, so LabelColor must be set whenever Label is,
		/// or the label text is drawn fully transparent.
		/// </summary>
		public class Data
		{
			public string Label;

			public string Icon;

			public Color LabelColor = Color.clear;

			public Color BackgroundColor = Color.clear;

			public Color GradientColor = Color.clear;
		}

		[SerializeField]
		private GameObject m_GameObject;

		[SerializeField]
		private Components.GARRAREXTextMeshProUGUI m_TxtLabel;

		[SerializeField]
		private Components.GARRAREXImage m_ImgIcon;

		[SerializeField]
		private Components.GARRAREXImage m_ImgBackground;

		[SerializeField]
		private Components.GARRAREXImage m_ImgGradient;

		[SerializeField]
		private Components.GARRAREXImage m_ImgHighlight;

		[SerializeField]
		private GameObject m_Shine;

		/// <summary>
		/// Unlike ButtonSection, the data is not kept, and every reference here is used without a
		/// null check.
		/// </summary>
		public void Setup(Data data)
		{
			if (data == null)
			{
				m_GameObject.SetActive(false);
				return;
			}
			m_GameObject.SetActive(true);
			// Applied unconditionally, so a default Data gives a transparent background rather
			// than a hidden one.
			m_ImgBackground.color = data.BackgroundColor;
			if (!string.IsNullOrEmpty(data.Icon))
			{
				m_ImgIcon.gameObject.SetActive(true);
				m_ImgIcon.LoadImage(data.Icon);
			}
			else
			{
				m_ImgIcon.gameObject.SetActive(false);
			}
			if (!string.IsNullOrEmpty(data.Label))
			{
				m_TxtLabel.gameObject.SetActive(true);
				m_TxtLabel.text = data.Label;
				m_TxtLabel.color = data.LabelColor;
			}
			else
			{
				m_TxtLabel.gameObject.SetActive(false);
			}
			// A non-clear gradient colour switches the highlight, the gradient and the shine on
			// together; a clear one hides all three.
			if (data.GradientColor != Color.clear)
			{
				m_ImgHighlight.gameObject.SetActive(true);
				m_ImgGradient.gameObject.SetActive(true);
				m_Shine.SetActive(true);
				m_ImgGradient.color = data.GradientColor;
			}
			else
			{
				m_ImgHighlight.gameObject.SetActive(false);
				m_ImgGradient.gameObject.SetActive(false);
				m_Shine.SetActive(false);
			}
		}
	}

	public static readonly Color BaseGrey = "37333f".FromHexString(0.6f);

	public static readonly Color GreyShade = "191a1a".FromHexString(0.3f);

	public static readonly Color BlueShade = "4a90e2".FromHexString(0.2f);

	public static readonly Color TimeBoostBannerBackgroundColor = "FF9C00".FromHexString();

	public static readonly Color TimeBoostBannerGradientColor = "FFF197".FromHexString();

	public static readonly Color TimeBoostBackgroundColor = "504024".FromHexString();

	/// <summary>
	/// Used by SetDescription whenever no colour is passed.
	/// </summary>
	private static readonly Color DescriptionTextColor = Color.white.SetAlpha(0.3f);

	[Header("Image")]
	[SerializeField]
	private Mask m_Mask;

	[SerializeField]
	private Components.GARRAREXImage m_ImgFill;

	[SerializeField]
	private Components.GARRAREXImage m_ImgItem;

	[SerializeField]
	private Components.GARRAREXImage m_ImgIcon;

	[SerializeField]
	private GameObject m_BuildTimeReductionObj;

	[SerializeField]
	private Components.GARRAREXTextMeshProUGUI m_TxtBuildTimeReduction;

	[SerializeField]
	private Components.GARRAREXImage m_ImgLeftBackground;

	[SerializeField]
	private Components.GARRAREXImage m_ImgBorder;

	[SerializeField]
	private Components.GARRAREXTextMeshProUGUI m_TxtTitle;

	[SerializeField]
	private Components.GARRAREXTextMeshProUGUI m_TxtDescription;

	[Header("Timer")]
	[SerializeField]
	private Components.GARRAREXImage m_ImgTimer;

	[SerializeField]
	private RectTransform m_RTTxtTimer;

	[SerializeField]
	private Components.GARRAREXTextMeshProUGUI m_TxtTimer;

	[SerializeField]
	private Components.GARRAREXTextMeshProUGUI m_TxtTimerDescription;

	[Header("Delete Button")]
	[SerializeField]
	private Components.GARRAREXTextMeshProUGUI m_TxtBtnDelete;

	[SerializeField]
	private Components.GARRAREXButton m_BtnDelete;

	[Header("Button Sections")]
	[SerializeField]
	private ButtonSection m_FullButtonSection;

	[SerializeField]
	private ButtonSection m_LeftButtonSection;

	[SerializeField]
	private ButtonSection m_RightButtonSection;

	[Header("Banner Sections")]
	[SerializeField]
	private BannerSection m_FullBannerSection;

	[SerializeField]
	private BannerSection m_LeftBannerSection;

	[SerializeField]
	private BannerSection m_RightBannerSection;

	public Action<BuildMachine> OnPrimary;

	public Action<BuildMachine> OnLeft;

	public Action<BuildMachine> OnRight;

	public Action<BuildMachine> OnDelete;

	private ShopItem m_Item;

	private BuildMachine m_Machine;

	public BuildMachine Machine => m_Machine;

	public ButtonSection FullButtonSection => m_FullButtonSection;

	public ButtonSection LeftButtonSection => m_LeftButtonSection;

	public ButtonSection RightButtonSection => m_RightButtonSection;

	public BannerSection FullBannerSection => m_FullBannerSection;

	public BannerSection LeftBannerSection => m_LeftBannerSection;

	public BannerSection RightBannerSection => m_RightBannerSection;

	/// <summary>
	/// Runs once when the cell starts; for right-to-left languages it reverses the timer row so the
	/// description comes first and the icon last, which relies on these three objects sharing one
	/// parent.
	/// </summary>
	private void Start()
	{
		if (Localisation.IsRTLLanguage)
		{
			m_TxtTimerDescription.gameObject.SetSiblingIndex(0);
			m_TxtTimer.gameObject.SetSiblingIndex(1);
			m_ImgTimer.gameObject.SetSiblingIndex(2);
		}
	}

	public void SetMachine(BuildMachine machine)
	{
		m_Machine = machine;
	}

	/// <summary>
	/// Wraps text in a TextMeshPro colour tag; for example ("5m", true) gives
	/// &lt;color=#F8E71C&gt;5m&lt;/color&gt;, and false uses the other colour.
	/// </summary>
	public static string GetColouredTimeString(string text, bool timeboost)
	{
		return ZString.Format("<color={0}>{1}</color>", timeboost ? "#F8E71C" : "#4A90E2", text);
	}

	/// <summary>
	/// A null item only clears m_Item and leaves the previously shown image in place; a non-null
	/// item switches to the masked item image.
	/// </summary>
	public void SetItem(ShopItem item)
	{
		m_Item = item;
		if (m_Item != null)
		{
			m_Mask.enabled = true;
			m_ImgIcon.gameObject.SetActive(false);
			m_ImgItem.gameObject.SetActive(true);
			m_ImgItem.LoadImage(item);
		}
	}

	/// <summary>
	/// Shows a plain, unmasked icon and disposes the item image, which the Sprite overload below
	/// does not do.
	/// </summary>
	public void SetIcon(string sprite)
	{
		m_Mask.enabled = false;
		m_ImgIcon.gameObject.SetActive(true);
		m_ImgItem.gameObject.SetActive(false);
		m_ImgIcon.LoadImage(sprite);
		m_ImgItem.Dispose();
	}

	public void SetIcon(Sprite sprite)
	{
		m_Mask.enabled = false;
		m_ImgIcon.gameObject.SetActive(true);
		m_ImgItem.gameObject.SetActive(false);
		m_ImgIcon.SetSprite(sprite);
	}

	/// <summary>
	/// The badge is hidden for zero or negative percent, but the text is still written; for 12.5 it
	/// reads -12.5%.
	/// </summary>
	public void SetBuildTimeReduction(float percent)
	{
		m_BuildTimeReductionObj.SetActive(percent > 0f);
		m_TxtBuildTimeReduction.text = ZString.Format("-{0:##.#}%", percent);
	}

	public void SetTitle(string text)
	{
		m_TxtTitle.text = text;
	}

	public void SetBackground(Color color, bool border = false)
	{
		m_ImgLeftBackground.color = color;
		m_ImgBorder.gameObject.SetActive(border);
	}

	/// <summary>
	/// A null colour falls back to DescriptionTextColor, so each call resets any colour left by an
	/// earlier call.
	/// </summary>
	public void SetDescription(string text, Color? color = null)
	{
		m_TxtDescription.text = text;
		m_TxtDescription.color = color ?? DescriptionTextColor;
	}

	/// <summary>
	/// Tweens the fill over 0.5 s toward progress, and Image.fillAmount keeps that value within 0
	/// to 1.
	/// </summary>
	public void UpdateProgessFill(float progress)
	{
		m_ImgFill.DOFillAmount(progress, 0.5f);
	}

	/// <summary>
	/// enable toggles only the timer icon and the time text; the description text is written, but
	/// its visibility is not changed here.
	/// </summary>
	public void UpdateTimers(bool enable, string time = "", string description = "")
	{
		m_ImgTimer.gameObject.SetActive(enable);
		m_TxtTimer.gameObject.SetActive(enable);
		m_TxtTimer.text = time;
		m_TxtTimerDescription.text = description;
	}

	/// <summary>
	/// Jumps the timer text 15 units in a single hop over 0.2 s and lands it back at its current
	/// anchored position.
	/// </summary>
	public void AnimateTimer()
	{
		m_RTTxtTimer.DOJumpAnchorPos(m_RTTxtTimer.anchoredPosition, 15f, 1, 0.2f);
	}

	public void SetDeleteButton(bool enabled, string text)
	{
		m_BtnDelete.gameObject.SetActive(enabled);
		m_TxtBtnDelete.text = text;
	}

	/// <summary>
	/// Each handler passes m_Machine, which stays null until SetMachine is called.
	/// </summary>
	public void OnBtnPrimary()
	{
		OnPrimary.AttemptInvoke(m_Machine);
	}

	public void OnBtnLeft()
	{
		OnLeft.AttemptInvoke(m_Machine);
	}

	public void OnBtnRight()
	{
		OnRight.AttemptInvoke(m_Machine);
	}

	public void OnBtnDelete()
	{
		OnDelete.AttemptInvoke(m_Machine);
	}
}
