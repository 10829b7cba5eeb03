/*
 * Drives the full-screen mail view: a scroller of message cells, three tab buttons, a set of
 * detail sub-panels and a bottom bar of action buttons. It decides no mail actions itself. Each
 * button handler forwards to a public Action that the owner assigns, and each scroller cell is
 * filled through OnCellCreated. Initialise must run before any Reload, because it creates the cell
 * list and hooks CellHandling into the scroller; CellHandling then records every cell view so
 * GetCell and GetCells can look up the active ones. ShowPanel activates the sub-panel matching a
 * message type and sets the bottom buttons and the selected tab to fit it.
 */
using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using Brivator;
using GARRAREX;
using static GARRAREX.RestrictedEntries;
using static GARRAREX.Services;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

public class Panel_Mail : Panel
{
	/// <summary>
	/// Lower and upper bounds for the tab button width computed in SetHeaderButtonWidth.
	/// </summary>
	private const int BtnWidthMin = 300;
	private const int BtnWidthMax = 400;
	/// <summary>
	/// Added to the header size to place the left edge of the tabs; a header of 200 gives
	/// m_Tabs.offsetMin.x = 167.
	/// </summary>
	private const float TabBtnOffset = -33;
	
	//--- Serialized Components ---//
	// Components
	[SerializeField]
	private GARRAREXEnhancedScroller m_Scroller;

	// Tab buttons
	[Header("Tab Buttons")]
	[SerializeField]
	private SelectionButton m_BtnMessages;
	[SerializeField]
	private SelectionButton m_BtnGifts;
	[SerializeField]
	private SelectionButton m_BtnInvites;
	
	// Select all button
	[Header("Select All Button")]
	[SerializeField]
	private FriendSelectAllButton m_SelectAllButton;
	
	// Bottom bar buttons
	[Header("Bottom Bar Buttons")]
	[SerializeField]
	private GameObject m_BtnReply;
	[SerializeField]
	private GameObject m_BtnDelete;
	[SerializeField]
	private GameObject m_BtnViewInShop;
	[SerializeField]
	private GameObject m_BtnProfileEdit;
	[SerializeField]
	private GameObject m_BtnCollect;
	[SerializeField]
	private GameObject m_BtnAccept;
	[SerializeField]
	private GameObject m_BtnDecline;
	[SerializeField]
	private GameObject m_BtnSubscription;
	[SerializeField]
	private GARRAREXButton m_BtnReport;
	
	// Tabs
	[Header("Tabs")]
	[SerializeField]
	private ScreenHeaderSizeAdjuster m_ScreenHeader;
	[SerializeField]
	private RectTransform m_Tabs;
	// Empty list state
	[Space]
	[SerializeField]
	private EmptyScrollerState m_EmptyListState;

	// Text components
	[Header("Info Components")]
	[SerializeField]
	private RectTransform m_BtnInfoRect;

	// Panels
	[Header("Mail Panels")]
	[SerializeField]
	private List<MessageBasePanel> m_Panels;

	/// <summary>
	/// Created in Initialise and filled by CellHandling. The scroller reuses views, so entries may
	/// be inactive, and lookups check activeInHierarchy.
	/// </summary>
	private List<SelectableMessageCell> m_Cells;
	/// <summary>
	/// Taken from m_Tabs in Awake and used to select tab index 0, 1 or 2.
	/// </summary>
	private GARRAREXToggleGroup m_ToggleGroup;

	//--- Actions ---//
	public Action<State_Mail.eMessageType> OnTabPressed;
	/// <summary>
	/// Called without a null check in CellHandling, so it must be assigned before the scroller
	/// creates any cell.
	/// </summary>
	public Action<SelectableMessageCell, int> OnCellCreated;
	public Action OnReplyPressed;
	public Action OnDeletePressed;
	public Action OnViewInShopPressed;
	public Action OnProfileEditPressed;
	public Action OnAcceptPressed;
	public Action OnDeclinePressed;
	public Action OnCollectPressed;
	public Action OnNewPressed;
	public Action OnSelectAllPressed;
	public Action OnMultiDeletePressed;
	public Action OnMultiCancelPressed;
	public Action OnClosePressed;
	public Action OnReportPressed;
	public Action OnProfilePressed;
	public Action OnSubscriptionPressed;
	
	
	//--- Getters ---//
	public override ePanelLocation PanelLocation
	{
		get { return ePanelLocation.All; }
	}

	public override bool IsFullScreen
	{
		get { return true; }
	}

	// Functions //
	protected override void Awake()
	{
		base.Awake();

		// Keeps the tab strip aligned with the header whenever the header changes size.
		m_ScreenHeader.OnResized = OnScreenHeaderResized;
		// m_Tabs must carry an GARRAREXToggleGroup. Tabs are selected by index: 0 for messages and
		// subscription, 1 for gifts, 2 for invites.
		m_ToggleGroup = m_Tabs.GetComponent<GARRAREXToggleGroup>();
	}

	private void OnEnable()
	{
		// Subscribed on enable and removed on disable, so XP popups appear only while this panel
		// is active.
		Services.XPManager.m_XPIncreaseCallback += OnXpIncreaseCallback;
	}
	
	private void OnDisable()
	{
		// Removes the handler only when the XP manager still exists.
		if (Ref.XPManager.Exists)
			Services.XPManager.m_XPIncreaseCallback -= OnXpIncreaseCallback;
	}
	
	private void OnXpIncreaseCallback(int xp, bool visible)
	{
		// Increases that are not visible are ignored. The effects panel is reused if it is already
		// open, and pushed otherwise.
		if (visible)
		{
			var effectsPanel = UIManager.Get<Panel_Effects>();

			if (effectsPanel == null)
				effectsPanel = UIManager.Push<Panel_Effects>();
			
			effectsPanel.SpawnXp(xp);
		}
	}

	private void OnScreenHeaderResized(float size)
	{
		// offsetMin is a struct value, so the changed copy must be assigned back for it to take
		// effect.
		var offset = m_Tabs.offsetMin;
		
		offset.x = size + TabBtnOffset;
		m_Tabs.offsetMin = offset;
	}

	private void SetLayoutElementWidth(GameObject gObj, float width)
	{
		// Objects without a LayoutElement are left untouched.
		var layoutElement = gObj.GetComponent<LayoutElement>();

		if (layoutElement != null)
		{
			layoutElement.minWidth = width;
		}
	}

	private void SetHeaderButtonWidth()
	{
		const int padding = 15;
		// Splits the tab strip between three buttons and clamps the result to 300–400. A 900-wide
		// strip gives 300, and a 1500-wide strip gives 500, clamped to 400. The messages button
		// gets 15 more, so 415.
		float width = Mathf.Abs(m_Tabs.rect.width / 3);

		width = Mathf.Clamp(width, BtnWidthMin, BtnWidthMax);

		SetLayoutElementWidth(m_BtnMessages.gameObject, width + padding);
		SetLayoutElementWidth(m_BtnGifts.gameObject, width);
		SetLayoutElementWidth(m_BtnInvites.gameObject, width);
	}
	
	//--- Panel Specific ---//
	public void Initialise()
	{
		// Any earlier cell references are dropped, and CellHandling will refill the list.
		m_Cells = new List<SelectableMessageCell>();

		// Multi panel setup
		var multiPanel = m_Panels.Find(p => p.Type == State_Mail.eMessageType.Multi) as MessageMultiPanel;

		// The two delegate values are copied here, so OnMultiDeletePressed and
		// OnMultiCancelPressed must be assigned before Initialise for the multi panel to receive
		// them.
		if (multiPanel != null)
		{
			multiPanel.OnDeletePressed = OnMultiDeletePressed;
			multiPanel.OnCancelPressed = OnMultiCancelPressed;
		}
		
		// Scroller setup
		m_Scroller.CellHandling = CellHandling;
		
		SetHeaderButtonWidth();
	}

	/// <summary> Fills and reloads the scroller if needed. </summary>
	public void Reload(List<iEnhancedScrollerCellInformation> data)
	{
		// The data is handed to the scroll data first, so that reloading with data.Count creates
		// cells that have information to show.
		m_Scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(data);
		m_Scroller.Reload(data.Count);
	}

	/// <summary> Fills and reloads the scroller at its current position. </summary>
	public void ReloadAtPos(List<iEnhancedScrollerCellInformation> data)
	{
		m_Scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(data);
		// Same as Reload, except the scroll position is kept.
		m_Scroller.ReloadKeepPosition(data.Count);
	}

	/// <summary> Fills and reloads the scroller, then jumps to the given index. </summary>
	public void ReloadToIndex(List<iEnhancedScrollerCellInformation> data, int index)
	{
		m_Scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(data);
		m_Scroller.Reload(data.Count);
		// The jump comes after the reload so that the index refers to the new data.
		m_Scroller.JumpToData(index);
	}

	/// <summary> Handles filling and creating the scrolers cells </summary>
	/// <param name="cell"></param>
	/// <param name="index"></param>
	private void CellHandling(EnhancedScrollerCellView cell, int index)
	{
		// The scroller must produce SelectableMessageCell views; any other view arrives here as
		// null.
		var messageCell = cell as SelectableMessageCell;

		OnCellCreated(messageCell, index);

		// Reused views come back through here, so the Contains check keeps each view in the list
		// only once.
		if (!m_Cells.Contains(messageCell))
		{
			m_Cells.Add(messageCell);
		}
	}

	public T GetCell<T>(string id) where T : SelectableMessageCell
	{
		// Cells are matched by GameObject name, and only the first active match counts. The method
		// returns null when nothing matches or the cell is not of type T.
		var cell = m_Cells.Find(c => c.name == id && c.gameObject.activeInHierarchy);

		if (cell != null)
		{
			return cell as T;
		}

		return default(T);
	}

	public List<T> GetCells<T>() where T : SelectableMessageCell
	{
		var retVal = new List<T>();

		for (int i = 0; i < m_Cells.Count; i++)
		{
			// Skips inactive recycled views and cells of other types.
			if (m_Cells[i] is T && m_Cells[i].gameObject.activeInHierarchy)
			{
				retVal.Add(m_Cells[i] as T);
			}
		}

		return retVal;
	}

	/// <summary> Sets whether or not the report button is displayed </summary>
	/// <param name="state"></param>
	public void SetReport(bool state)
	{
		m_BtnReport.gameObject.SetActive(state);

		// Showing the button also makes it interactable again; hiding it leaves interactable as it
		// was.
		if (state)
		{
			SetReportInteractability(true);
		}
	}

	/// <summary> Sets the interactability for the report button </summary>
	/// <param name="state"></param>
	public void SetReportInteractability(bool state)
	{
		m_BtnReport.interactable = state;
	}

	/// <summary> Sets the state of the select all button based on inputted data </summary>
	/// <param name="state"></param>
	public void SetMultiSelectButtons(bool state)
	{
		m_SelectAllButton.gameObject.SetActive(state);
	}

	/// <summary> Sets the notification state of the given message type </summary>
	/// <param name="type"></param>
	/// <param name="state"></param>
	/// <param name="value"></param>
	public void SetTopNotification(State_Mail.eMessageType type, bool state, string value = "")
	{
		// Any other type, such as Subscription or Multi, leaves all three tab buttons unchanged.
		switch (type)
		{
			case State_Mail.eMessageType.Messages:
				m_BtnMessages.SetNotification(state, value);
				break;
			
			case State_Mail.eMessageType.Gifts:
				m_BtnGifts.SetNotification(state, value);
				break;
			
			case State_Mail.eMessageType.Invites:
				m_BtnInvites.SetNotification(state, value);
				break;
		}
	}

	/// <summary> Sets the state of the buttons based on the selected panel </summary>
	/// <param name="type"></param>
	public void SetButtonHighlight(State_Mail.eMessageType type)
	{
		// At most one tab is highlighted; Subscription, Multi and None highlight none.
		m_BtnMessages.SetHighlight(type == State_Mail.eMessageType.Messages);
		m_BtnGifts.SetHighlight(type == State_Mail.eMessageType.Gifts);
		m_BtnInvites.SetHighlight(type == State_Mail.eMessageType.Invites);
	}

	/// <summary> Sets the specified message panel </summary>
	/// <param name="type"></param>
	/// <param name="data"></param>
	/// <param name="multiData"></param>
	public void ShowPanel(State_Mail.eMessageType type, MessageCellBaseData data, List<MessageCellBaseData> multiData = null)
	{
		// Subscription messages arrive under the Messages tab but use their own sub-panel. For the
		// Messages type, data must not be null.
		if (type == State_Mail.eMessageType.Messages && data.Message.Type == Message.eMessageType.subscription)
		{
			type = State_Mail.eMessageType.Subscription;
		}
		
		// Every panel whose Type matches is activated and then initialised with the data; all
		// others are hidden.
		for (int i = 0; i < m_Panels.Count; i++)
		{
			if (m_Panels[i].Type == type)
			{
				m_Panels[i].gameObject.SetActive(true);
				
				m_Panels[i].Initialise(data, multiData);
			}
			else
			{
				m_Panels[i].gameObject.SetActive(false);
			}
		}

		switch (type)
		{
			case State_Mail.eMessageType.None:
			case State_Mail.eMessageType.Multi:
				m_BtnReply.SetActive(false);
				m_BtnDelete.SetActive(false);
				m_BtnViewInShop.SetActive(false);
				m_BtnProfileEdit.SetActive(false);
				m_BtnCollect.SetActive(false);
				m_BtnAccept.SetActive(false);
				m_BtnDecline.SetActive(false);
				m_BtnSubscription.SetActive(false);
				break;
			
			case State_Mail.eMessageType.Messages:
				// Reply is hidden when the sender is the current user or has ID "2".
				if (data.Message.SenderID != Services.User.SouqaID && data.Message.SenderID != "2")
				{
					m_BtnReply.SetActive(true);
				}
				else
				{
					m_BtnReply.SetActive(false);
				}
				
				// Index 0 is the messages tab.
				m_ToggleGroup.Select(0);
				
				m_BtnDelete.SetActive(true);
				m_BtnViewInShop.SetActive(false);
				m_BtnProfileEdit.SetActive(false);
				m_BtnCollect.SetActive(false);
				m_BtnAccept.SetActive(false);
				m_BtnDecline.SetActive(false);
				m_BtnSubscription.SetActive(false);
				break;

			case State_Mail.eMessageType.Gifts:
				m_ToggleGroup.Select(1);
				
				m_BtnReply.SetActive(false);
				m_BtnCollect.SetActive(false);
				m_BtnDelete.SetActive(true);
				m_BtnSubscription.SetActive(false);
				
				// Gift messages choose between the shop and profile buttons based on their item.
				// Reward messages show Collect in place of Delete.
				var giftMessage = data.Message.Object as GiftMessage;

				if (giftMessage != null)
				{
					if (String.IsNullOrEmpty(giftMessage.ItemId))
					{
						m_BtnViewInShop.SetActive(false);
						m_BtnProfileEdit.SetActive(false);
					}
					else
					{
						var item = Services.Shop.GetItemSync(giftMessage.ItemId);

						// When the item is not found in the shop, this sets Accept and Decline
						// itself, because the break skips the lines after the if/else.
						if (item == null)
						{
							m_BtnViewInShop.SetActive(false);
							m_BtnProfileEdit.SetActive(false);
							m_BtnAccept.SetActive(false);
							m_BtnDecline.SetActive(false);
							break;
						}
						
						// Badge and background items lead to profile editing, and all other items
						// lead to the shop.
						if (item.Category == ShopItemIndex.BadgeCategory.Index() ||
						    item.Category == ShopItemIndex.BackgroundCategory.Index())
						{
							m_BtnViewInShop.SetActive(false);
							m_BtnProfileEdit.SetActive(true);
						}
						else
						{
							m_BtnViewInShop.SetActive(true);
							m_BtnProfileEdit.SetActive(false);
						}
					}
				}
				else
				{
					
					m_BtnViewInShop.SetActive(false);
					m_BtnProfileEdit.SetActive(false);

					// Any other kind of object shows neither the shop nor the profile button.
					if (data.Message.Object is RewardMessage)
					{
						m_BtnCollect.SetActive(true);
						m_BtnDelete.SetActive(false);
					}
				}
				
				m_BtnAccept.SetActive(false);
				m_BtnDecline.SetActive(false);
				break;

			case State_Mail.eMessageType.Subscription:
				m_ToggleGroup.Select(0);
				
				m_BtnReply.SetActive(false);
				m_BtnDelete.SetActive(true);
				m_BtnViewInShop.SetActive(false);
				m_BtnProfileEdit.SetActive(false);
				m_BtnCollect.SetActive(false);
				m_BtnAccept.SetActive(false);
				m_BtnDecline.SetActive(false);
				// The subscription button is shown only when the subscription store is allowed.
				m_BtnSubscription.SetActive(SubscriptionSettings.AllowStore());
				break;

			case State_Mail.eMessageType.Invites:
				// Invites show only Accept and Decline.
				m_ToggleGroup.Select(2);
				
				m_BtnReply.SetActive(false);
				m_BtnDelete.SetActive(false);
				m_BtnViewInShop.SetActive(false);
				m_BtnProfileEdit.SetActive(false);
				m_BtnCollect.SetActive(false);
				m_BtnAccept.SetActive(true);
				m_BtnDecline.SetActive(true);
				m_BtnSubscription.SetActive(false);
				break;
			
			default:
				m_BtnReply.SetActive(false);
				m_BtnDelete.SetActive(false);
				m_BtnViewInShop.SetActive(false);
				m_BtnProfileEdit.SetActive(false);
				m_BtnCollect.SetActive(false);
				m_BtnAccept.SetActive(false);
				m_BtnDecline.SetActive(false);
				m_BtnSubscription.SetActive(false);
				break;
		}
	}

	/// <summary> Sets the submenu tab (used when creating new message or replying) </summary>
	/// <param name="type"></param>
	public void SetTab(State_Mail.eMessageType type)
	{
		// Uses the same tab indices as ShowPanel, and falls back to tab 0 for any other type.
		switch (type)
		{
			case State_Mail.eMessageType.Messages:
			case State_Mail.eMessageType.Subscription:
				m_ToggleGroup.Select(0);
				break;
			
			case State_Mail.eMessageType.Gifts:
				m_ToggleGroup.Select(1);
				break;
			
			case State_Mail.eMessageType.Invites:
				m_ToggleGroup.Select(2);
				break;
			
			default:
				m_ToggleGroup.Select(0);
				break;
		}
	}

	/// <summary> Sets the scrollers empty state text </summary>
	/// <param name="type"></param>
	public void SetEmptyState(State_Mail.eMessageType type)
	{
		// Messages, Subscription and every other type share the general mail text.
		switch (type)
		{
			case State_Mail.eMessageType.Gifts:
				m_EmptyListState.SetText(Localisation.GetText("Mail_NoGiftTitle"), Localisation.GetText("Mail_NoGiftSubTitle"));
				break;
			
			case State_Mail.eMessageType.Invites:
				m_EmptyListState.SetText(Localisation.GetText("Mail_NoInviteTitle"), Localisation.GetText("Mail_NoInviteSubTitle"));
				break;
			
			default:
				m_EmptyListState.SetText(Localisation.GetText("Mail_NoMailTitle"), Localisation.GetText("Mail_NoMailSubTitle"));
				break;
		}
	}

	/// <summary> Sets the state of the select all button </summary>
	/// <param name="state"></param>
	public void SetSelectAll(FriendSelectAllButton.State state)
	{
		m_SelectAllButton.ButtonState = state;
	}

	//--- Button Handling ---//
	public void OnBtnMessages()
	{
		// Each tab button passes its own message type to the one OnTabPressed action.
		OnTabPressed.AttemptInvoke(State_Mail.eMessageType.Messages);
	}

	public void OnBtnGifts()
	{
		OnTabPressed.AttemptInvoke(State_Mail.eMessageType.Gifts);
	}

	public void OnBtnInvites()
	{
		OnTabPressed.AttemptInvoke(State_Mail.eMessageType.Invites);
	}

	public void OnBtnReply()
	{
		OnReplyPressed.AttemptInvoke();
	}

	public void OnBtnDelete()
	{
		OnDeletePressed.AttemptInvoke();
	}

	public void OnBtnViewInShop()
	{
		OnViewInShopPressed.AttemptInvoke();
	}

	public void OnBtnProfileEdit()
	{
		OnProfileEditPressed.AttemptInvoke();
	}

	public void OnBtnAccept()
	{
		OnAcceptPressed.AttemptInvoke();
	}

	public void OnBtnDecline()
	{
		OnDeclinePressed.AttemptInvoke();
	}

	public void OnBtnCollect()
	{
		OnCollectPressed.AttemptInvoke();
	}
	public void OnBtnNew()
	{
		OnNewPressed.AttemptInvoke();
	}

	public void OnBtnSelectAll()
	{
		OnSelectAllPressed.AttemptInvoke();
	}

	public void OnBtnClose()
	{
		OnClosePressed.AttemptInvoke();
	}

	public void OnBtnReport()
	{
		OnReportPressed.AttemptInvoke();
	}

	public void OnBtnProfile()
	{
		OnProfilePressed.AttemptInvoke();
	}

	public void OnBtnSubscription()
	{
		OnSubscriptionPressed.AttemptInvoke();
	}

	/// <summary> Info button to spawn popup to explain mail functionality </summary>
	public void OnBtnInfo()
	{
		// The tooltip is anchored on m_BtnInfoRect and shows the localised mail information text.
		Panel_TextTooltip.Spawn(m_BtnInfoRect, this, null, Localisation.GetText("Mail_Information"));
	}
}
