/*
 * Builds a table panel from a ContentsTableSettings.Panel object. The table has a header with
 * text, a cell, a countdown timer and a divider, followed by a sub-header row, the content rows
 * and a footer row. SetupPanel clears the old state, checks the first settings argument and stores
 * it in m_currentSettings. It then reads the timer colours and builds each section in order.
 * UpdatePanel merges a dictionary into the stored settings and rebuilds the same sections without
 * clearing first. The close button, the back-handler delegate and the timer expiry handler all
 * read the stored settings and route to its CloseButtonCallback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GARRAREX.Utils;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using Smartfox.Networking.Components.UI;
using Brivator;
using GARRAREX.Utils.Extensions;
using GARRAREX;
using Cysharp.Text;

namespace GARRAREX.UI.Panels
{
	public class Panel_ContentsTable : Panel_BaseMiniGame
	{
		#region Components / Vars

		[Header("Header")]
		[SerializeField]	private GameObject					m_headerNode;
		[SerializeField]	private ContentsTableCell			m_headerCell;
		[SerializeField]	private GARRAREXTextMeshProUGUI			m_headerText;
		[SerializeField]	private UnityEngine.UI.Image		m_headerDivider;
		[SerializeField]	private TimerCountdownUI			m_countdownTime;
		[SerializeField]	private GARRAREXButton					m_closeButton;
		[SerializeField]	private LayoutElement				m_layoutElementHeader;

		[Header("Sub-Header")]
		[SerializeField]	private ContentsTableRow			m_subHeaderRow;

		[Header("Content")]
		[SerializeField]	private GameObject					m_contentNode;
		[SerializeField]	private ContentsTableList			m_contentRows;
		[SerializeField]	private LayoutElement				m_layoutElementRowsRoot;

		[Header("Footer")]
		[SerializeField]	private ContentsTableRow			m_footer;
		[SerializeField]	private LayoutElement				m_layoutElementFooterRoot;

		[Header("Colours")]
		[SerializeField] private Color							m_defaultTimerTextColour = Color.white;
		[SerializeField] private Color							m_defaultTimerIconColour = Color.white;
		/// <summary>
		/// Scratch vector. It is copied from the divider's current sizeDelta before its height is
		/// changed.
		/// </summary>
		private Vector2											m_dividerSize					= Vector2.zero;
		/// <summary>
		/// Stays null until SetupPanel accepts a settings object, which is why the callbacks check
		/// it before use.
		/// </summary>
		private ContentsTableSettings.Panel						m_currentSettings				= null;

		#endregion Components / Vars


		#region Properties

		public override eBackgroundFaderType BackgroundFaderType { get { return eBackgroundFaderType.Black; } }
		public override ePanelLocation PanelLocation { get { return ePanelLocation.Game; } }

		#endregion Properties

		#region Public Methods

		public override bool SetupPanel(string panelID, int openedActionID, params object[] settings)
		{
			base.SetupPanel(panelID, openedActionID, settings);

			// Runs before validation, so the previous back delegate, header and rows are cleared
			// even when this call returns false.
			Reset();

			if (settings == null || settings.Length < 1)
			{
				LogService.LogError("Invalid settings parameters passed");
				return false;
			}

			if (!(settings[0] is ContentsTableSettings.Panel))
			{
				LogService.LogError("Invalid first settings parameter. Expected ContentsTableSettings.Panel");
				return false;
			}

			m_currentSettings = (ContentsTableSettings.Panel)settings[0];
			if (m_currentSettings == null)
			{
				return false;
			}

			// Must run before SetupHeader, because InitialiseTimer passes these colours to the
			// countdown.
			ReadPanelColours();

			SetupHeader();
			SetupSubHeader();
			SetupRowsContent();
			SetupFooterRow();

			// setup close button
			if (m_closeButton != null && m_currentSettings.ShowCloseButton && m_currentSettings.CloseButtonCallback != null)
			{
				m_closeButton.gameObject.SetActive(true);
				m_closeButton.interactable = true;
			}

			if (m_currentSettings.CloseButtonCallback != null)
			{
				// Registered whenever a callback exists, even if the close button itself is
				// hidden. Reset deregisters it on the next setup.
				Services.ApplicationBackHandler.RegisterBackDelegate(gameObject, () => { m_currentSettings.CloseButtonCallback.AttemptInvoke(); });
			}

			return true;
		}

		public override bool UpdatePanel(Dictionary<string, object> settings)
		{
			// Passed by ref, so the helper may change or replace the stored settings. Unlike
			// SetupPanel, nothing is reset here, so header text shown earlier stays visible if the
			// new header text is empty.
			if (!ContentsTableUIDataHelper.GetPanelSettings(ref m_currentSettings, settings))
			{
				return false;
			}
			ReadPanelColours();

			SetupHeader();
			SetupSubHeader();
			SetupRowsContent();
			SetupFooterRow();

			return true;
		}

		#endregion Public Methods


		#region MonoBehaviour

		protected override void Awake()
		{
			// The footer and sub-header rows are not in this list. They are null-checked where
			// they are used instead.
			Generic.VerifyObjects(ZString.Format("Not all objects are present within {0} ({1})!", name, typeof(Panel_ContentsTable)),
				new object[]
				{
					m_closeButton,
					m_contentNode,
					m_headerNode,
					m_countdownTime,
					m_headerText,
					m_headerCell,
					m_headerDivider,
					m_contentRows,
					m_layoutElementRowsRoot,
					m_layoutElementHeader,
				});

			// close button
			if (m_closeButton != null)
			{
				// Clearing first leaves OnButtonClicked as the only listener, even if Awake runs
				// on a prefab that already had listeners.
				m_closeButton.onClick.RemoveAllListeners();
				m_closeButton.onClick.AddListener(OnButtonClicked);

			}

			base.Awake();
		}

		protected override void OnBeforeShow(bool showAnimation)
		{
			base.OnBeforeShow(showAnimation);
			if (m_contentRows != null)
			{
				m_contentRows.Refresh(false);
			}
			// The same key is passed to Unlock in OnAfterHide, so each show is paired with one
			// unlock on hide.
			Services.UIManager.NotificationManager.Lock("ContentsTable");
		}
		protected override void OnAfterHide()
		{
			// The built content is cleared only when the panel is being destroyed. A plain hide
			// keeps it for the next show.
			if (IsDestroying)
			{
				Reset();
			}
			Services.UIManager.NotificationManager.Unlock("ContentsTable");
		}

		#endregion MonoBehaviour


		#region Private Methods

		private void Reset()
		{
			Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject);

			if (m_headerText != null && m_headerText.gameObject.activeSelf)
			{
				m_headerText.gameObject.SetActive(false);
			}

			if (m_countdownTime != null)
			{
				m_countdownTime.SetVisibility(false);
			}

			if (m_headerCell != null)
			{
				m_headerCell.Reset();
			}

			if (m_headerNode != null && m_headerNode.activeSelf)
			{
				m_headerNode.SetActive(false);
			}

			if (m_contentRows != null)
			{
				m_contentRows.Reset();
			}
		}

		#region Setup UIs

		private void ReadPanelColours()
		{
			// A null or empty string leaves both timer colours as they were.
			if (string.IsNullOrEmpty(m_currentSettings.UiColours))
			{
				return;
			}

			string timerTextColourHex	= null;
			string timerIconColourHex	= null;

			// Expects a JSON array of objects. For example,
			// [{"timer_text_colour":"#FF0000"},{"timer_icon_colour":"#00FF00"}] sets the text
			// colour from the first entry and the icon colour from the second.
			var coloursArray			= JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>[]>(m_currentSettings.UiColours);
			// Each entry is searched for both keys. A value found in one entry is kept unless a
			// later entry also holds that key.
			foreach (var colour in coloursArray)
			{
				if (colour == null)
				{
					continue;
				}
				DictionaryExtension.GetValidEntry(colour, "timer_text_colour", out timerTextColourHex, timerTextColourHex);
				DictionaryExtension.GetValidEntry(colour, "timer_icon_colour", out timerIconColourHex, timerIconColourHex);
			}

			// from the hex codes (if present), correct the original colours
			m_defaultTimerIconColour											= UIUtils.GetColourFromHTML(m_defaultTimerIconColour,			timerIconColourHex);
			m_defaultTimerTextColour											= UIUtils.GetColourFromHTML(m_defaultTimerTextColour,			timerTextColourHex);
		}

		private void SetupHeader()
		{
			if (m_currentSettings.HeaderSettings == null)
			{
				return;
			}

			bool initialiseHeaderText		= !string.IsNullOrEmpty(m_currentSettings.HeaderSettings.Text) && m_headerText != null;
			bool initialiseHeaderCell		= m_currentSettings.HeaderSettings.HeaderCell != null && m_currentSettings.HeaderSettings.HeaderCell.HasValidItems();
			// This call starts or hides the countdown as a side effect, and it runs even when the
			// text and cell are not shown.
			bool initialiseTimer			= InitialiseTimer();

			// The header is shown if any one of the three parts has content. With no text, no
			// valid cell and an expired timer, the whole node is hidden.
			bool isHeaderVisible			= initialiseHeaderText || initialiseTimer || initialiseHeaderCell;

			if (m_headerNode != null)
			{
				m_headerNode.SetActive(isHeaderVisible);
			}

			// exit early, no settings to show
			if (!isHeaderVisible)
			{
				return;
			}

			// setup text
			if (initialiseHeaderText)
			{
				m_headerText.gameObject.SetActive(true);
				m_headerText.text		= m_currentSettings.HeaderSettings.Text;
				// TextAnchor is stored as a number in the settings and is cast to Unity's
				// TextAnchor before being converted for TextMeshPro.
				m_headerText.alignment	= GARRAREXTextMeshProUGUI.ConvertUnityTextAnchor((TextAnchor)m_currentSettings.HeaderSettings.TextAnchor);
			}

			// setup cell
			if (initialiseHeaderCell)
			{
				m_headerCell.Initialise(m_currentSettings.HeaderSettings.HeaderCell);
			}

			// setup dimensions
			if (m_layoutElementHeader != null && m_currentSettings.HeaderSettings.Height > 0)
			{
				// A height of zero or less leaves whatever minHeight was set before.
				m_layoutElementHeader.minHeight = m_currentSettings.HeaderSettings.Height;
			}

			// setup header divider
			if (m_headerDivider != null && m_currentSettings.HeaderSettings.DividerSettings != null)
			{
				m_headerDivider.gameObject.SetActive(m_currentSettings.HeaderSettings.DividerSettings.IsVisible);
				if (m_currentSettings.HeaderSettings.DividerSettings.IsVisible)
				{
					// White is passed as the first argument to the HTML colour conversion.
					m_headerDivider.color = UIUtils.GetColourFromHTML(Color.white, m_currentSettings.HeaderSettings.DividerSettings.Colour);

					// setup divider height
					if (m_currentSettings.HeaderSettings.DividerSettings.Height > 0)
					{
						// Only the y component is replaced, so the divider keeps its current
						// width.
						m_dividerSize					= m_headerDivider.rectTransform.sizeDelta;
						m_dividerSize.y					= m_currentSettings.HeaderSettings.DividerSettings.Height;
						m_headerDivider.rectTransform.sizeDelta = m_dividerSize;
					}
				}
			}
		}

		private void SetupSubHeader()
		{
			if (m_subHeaderRow == null)
			{
				return;
			}

			m_subHeaderRow.Initialise(m_currentSettings.SubHeaderRow);
		}

		private void SetupRowsContent()
		{
			if (m_contentRows == null)
			{
				return;
			}

			if (m_layoutElementRowsRoot != null && m_currentSettings.ContentRowsUISettings.Height > 0)
			{
				// The minimum height is applied before the list is initialised. A height of zero
				// or less keeps the earlier value.
				m_layoutElementRowsRoot.minHeight = m_currentSettings.ContentRowsUISettings.Height;
			}

			m_contentRows.Initialise(m_currentSettings.ContentRowsUISettings);
		}

		private void SetupFooterRow()
		{
			if (m_footer == null)
			{
				return;
			}

			m_footer.Initialise(m_currentSettings.FooterRow);

			if (m_layoutElementFooterRoot != null && m_currentSettings.FooterHeight > 0)
			{
				// Unlike the content rows, the footer is initialised first and sized afterwards.
				m_layoutElementFooterRoot.minHeight = m_currentSettings.FooterHeight;
			}
		}

		private bool InitialiseTimer()
		{
			// validate settings
			if (m_currentSettings == null || m_currentSettings.HeaderSettings == null)
			{
				return false;
			}

			// validate timer object + check it's valid
			if (m_countdownTime == null || !m_countdownTime.IsValid())
			{
				return false;
			}

			// Both values are in the same time unit. For example, a TimeRemaining of 1000600 and a
			// ServerTimeNow of 1000000 give 600, which is passed to StartTimer.
			long timeToEnd						= m_currentSettings.HeaderSettings.TimeRemaining - m_currentSettings.ServerTimeNow;

			if (timeToEnd > 0)
			{
				m_countdownTime.SetTextAnchor((TextAnchor)m_currentSettings.HeaderSettings.TimerTextAnchor);
				m_countdownTime.SetClockImageVisibility(m_currentSettings.HeaderSettings.ShowTimerIcon);
				m_countdownTime.SetUIColours(m_defaultTimerTextColour, m_defaultTimerIconColour);
				m_countdownTime.SetCellWidth(m_currentSettings.HeaderSettings.TimerCellWidth);
				// Removing before adding keeps a single subscription when the header is set up
				// repeatedly.
				m_countdownTime.OnTimeIsUpEvent	-= HandleOnTimeIsUpEvent;
				m_countdownTime.OnTimeIsUpEvent	+= HandleOnTimeIsUpEvent;
				m_countdownTime.SetVisibility(true);
				m_countdownTime.StartTimer(timeToEnd);
				return true;
			}

			// A zero or negative remaining time hides the countdown and returns false, so the
			// timer does not make the header visible.
			m_countdownTime.SetVisibility(false);
			return false;
		}

		#endregion Setup UIs

		#endregion Private Methods


		#region Callbacks

		private void HandleOnTimeIsUpEvent()
		{
			// The handler unsubscribes itself, so each started timer triggers it at most once.
			// InitialiseTimer subscribes it again on the next setup.
			m_countdownTime.OnTimeIsUpEvent -= HandleOnTimeIsUpEvent;

			// Closing on expiry requires ClosePanelOnTimeIsUp as well as a callback.
			// ShowCloseButton is not checked here.
			if (m_currentSettings != null && m_currentSettings.ClosePanelOnTimeIsUp && m_currentSettings.CloseButtonCallback != null)
			{
				m_currentSettings.CloseButtonCallback.Invoke();
			}
		}

		private void OnButtonClicked()
		{
			// These are the same conditions SetupPanel uses to show and enable the close button.
			if (m_currentSettings != null && m_currentSettings.ShowCloseButton && m_currentSettings.CloseButtonCallback != null)
			{
				m_currentSettings.CloseButtonCallback.Invoke();
			}
		}

		#endregion Callbacks
	}
}
