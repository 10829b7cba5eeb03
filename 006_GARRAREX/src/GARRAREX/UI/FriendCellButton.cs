using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI
{
	/// <summary>
	/// One action button of the friend details panel (profile, join, invite, message, add, block,
	/// …): its icon and text, its colours, and an alternate (greyed) look for an action that is
	/// shown but not available now. A press hands the button to OnActionPressed.
	/// </summary>
	public class FriendCellButton : MonoBehaviour
	{
		/// <summary>What a button does and how it looks, built by the details data before the button exists.</summary>
		public class Data
		{
			public enum eAction
			{
				Profile,
				Join,
				Invite,
				Message,
				DirectMessage,
				AddFriend,
				Unfriend,
				Block,
				Unblock,
				PendingAccept,
				PendingReject,
				RequestCancel,
				Custom,
			}

			public eAction Action { get; }
			public string Text { get; }
			public Sprite Icon { get; }
			/// <summary>How many people the action may be used on at once.</summary>
			public int SelectLimit { get; }
			public bool PrimaryButton { get; private set; }
			public Color? Color { get; private set; }
			public Color? AlternateColor { get; private set; }
			public Color? AlternateTextColor { get; private set; }
			/// <summary>The button showing this data, once one does.</summary>
			public FriendCellButton Button { get; internal set; }
			public RectTransform ToolTipRect => Button != null ? Button.Rect : null;

			Action<Data> m_Callback;

			public Data(eAction action, string text, Sprite icon, int selectLimit)
			{
				Action = action;
				Text = text;
				Icon = icon;
				SelectLimit = selectLimit;
			}

			public Data(eAction action, LocalisationKey text, Sprite icon, int selectLimit)
				: this(action, text.Localise(), icon, selectLimit)
			{
			}

			public Data SetCallback(Action<Data> callback)
			{
				m_Callback = callback;
				return this;
			}

			public Data SetPrimary()
			{
				PrimaryButton = true;
				return this;
			}

			public Data SetColor(Color color)
			{
				Color = color;
				return this;
			}

			/// <summary>The colours of the button and its text while the action is not available.</summary>
			public Data SetAlternateState(Color color, Color textColor)
			{
				AlternateColor = color;
				AlternateTextColor = textColor;
				return this;
			}

			public void TriggerCallback()
			{
				m_Callback?.Invoke(this);
			}
		}

		[SerializeField] private Button m_Button;
		[SerializeField] private Image m_ImgBackground;
		[SerializeField] private Image m_ImgIcon;
		[SerializeField] private TextMeshProUGUI m_TxtLabel;

		private Color m_DefaultColor = UnityEngine.Color.white;
		private Color m_DefaultTextColor = UnityEngine.Color.white;

		public Data ButtonData { get; private set; }
		public Action<FriendCellButton> OnActionPressed;
		public TextMeshProUGUI Text => m_TxtLabel;
		public RectTransform Rect => transform as RectTransform;

		private void Awake()
		{
			if (m_ImgBackground != null)
			{
				m_DefaultColor = m_ImgBackground.color;
			}
			if (m_TxtLabel != null)
			{
				m_DefaultTextColor = m_TxtLabel.color;
			}
			if (m_Button != null)
			{
				m_Button.onClick.AddListener(OnPressed);
			}
		}

		/// <summary>Shows this data; alternate greys the button out (it still takes presses, so the callback can tell why).</summary>
		public void Initialise(Data data, bool alternate = false)
		{
			if (ButtonData != null && ButtonData.Button == this)
			{
				ButtonData.Button = null;
			}
			ButtonData = data;
			data.Button = this;
			if (m_TxtLabel != null)
			{
				m_TxtLabel.text = data.Text;
			}
			if (m_ImgIcon != null)
			{
				m_ImgIcon.sprite = data.Icon;
				m_ImgIcon.gameObject.SetActive(data.Icon != null);
			}
			UpdateState(alternate);
		}

		public void UpdateState(bool alternate)
		{
			if (ButtonData == null)
			{
				return;
			}
			Color color = alternate && ButtonData.AlternateColor.HasValue ? ButtonData.AlternateColor.Value : ButtonData.Color ?? m_DefaultColor;
			Color textColor = alternate && ButtonData.AlternateTextColor.HasValue ? ButtonData.AlternateTextColor.Value : m_DefaultTextColor;
			if (m_ImgBackground != null)
			{
				m_ImgBackground.color = color;
			}
			if (m_TxtLabel != null)
			{
				m_TxtLabel.color = textColor;
			}
		}

		public void ToggleInteractability(bool interactable)
		{
			if (m_Button != null)
			{
				m_Button.interactable = interactable;
			}
		}

		private void OnPressed()
		{
			OnActionPressed?.Invoke(this);
		}
	}
}
