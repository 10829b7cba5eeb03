using System;
using System.Collections.Generic;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using Brivator;
using GARRAREX;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;

/// <summary>
/// Message composer. A friend list slides over the compose area, and chosen friends appear as
/// recipient tiles. Input is forwarded to the public Actions.
/// </summary>
public class Panel_MailNewMessage : Panel
{
	//--- Serialized Components ---//
	// Components
	[SerializeField]
	private RectTransform m_FriendList;
	[SerializeField]
	private GameObject m_Overlay;
	[SerializeField]
	private GARRAREXEnhancedScroller m_Scroller;
	
	// Friend selection components
	[SerializeField]
	private LKWDTMPInputField m_InputFilter;
	
	// New message components
	[SerializeField]
	private LKWDTMPInputField m_InputBody;
	[SerializeField]
	private InputValidator m_InputBodyValidator;
	[SerializeField]
	private GARRAREXButton m_BtnAdd;
	[SerializeField]
	private GameObject m_BtnClose;
	[SerializeField]
	private GameObject m_BtnCancel;
	[SerializeField]
	private MessageMessagePanel m_ReplyPanel;
	[SerializeField]
	private GARRAREXButton m_BtnSend;
	[SerializeField]
	private GameObject m_RecipientTile;
	[SerializeField]
	private Transform m_RecipientParent;
	[SerializeField]
	private GameObject m_RecipientTitle;
	
	// Text components
	[SerializeField]
	private GARRAREXTextMeshProUGUI m_TxtEmpty;

	/// <summary>
	/// Includes recycled cell views, and lookups skip the inactive ones.
	/// </summary>
	private List<SelectablePersonCell> m_Cells;
	private List<MessageRecipientTile> m_Recipients;

	//--- Actions ---//
	public Action<State_Mail.eMessageType> OnTabPressed;
	public Action<SelectablePersonCell, int> OnCellCreated;
	public Action<string> OnFilterInputEnded; // Filter input ended
	public Action<string> OnBodyInputValue; // Body input value changed
	public Action<string> OnBodyInputEnded; // Body input deselected
	public Action<SelectablePersonScrollData> OnRecipientPressed;
	public Action OnCancelFriendPressed;
	public Action OnAddFriendsPressed;
	public Action OnMoreFriendsPressed; // More friends button
	public Action OnSendPressed;
	public Action OnClosePressed;

	
	//--- Getters ---//
	public override ePanelLocation PanelLocation
	{
		get { return ePanelLocation.All; }
	}

	/// <summary> Returns whether the friend selection panel is open </summary>
	public bool FriendSelectOpen
	{
		// Stays true while the close tween runs, because the list is deactivated only when the
		// slide-out completes.
		get { return m_FriendList.gameObject.activeInHierarchy; }
	}

	/// <summary> Getter for the unsaved changes state </summary>
	public bool UnsavedChanges
	{
		// Only body text counts as unsaved. Chosen recipients alone do not.
		get { return !string.IsNullOrEmpty(m_InputBody.text); }
	}


	//--- Panel Specific ---//
	/// <summary> Initialisation function </summary>
	public void Initialise()
	{
		m_Cells = new List<SelectablePersonCell>();
		m_Recipients = new List<MessageRecipientTile>();

		// Send starts disabled until the owner enables it.
		SetSendInteractability(false);
		
		// Scroller setup
		m_Scroller.CellHandling = CellHandling;
	}

	/// <summary> Fills and reloads the scroller if needed. </summary>
	public void Reload(List<iEnhancedScrollerCellInformation> data)
	{
		m_Scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(data);
		m_Scroller.Reload(data.Count);
	}

	/// <summary> Handles filling and creating the scrolers cells </summary>
	/// <param name="cell"></param>
	/// <param name="index"></param>
	private void CellHandling(EnhancedScrollerCellView cell, int index)
	{
		var personCell = cell as SelectablePersonCell;

		// Invoked directly, so OnCellCreated must be assigned before the first reload.
		OnCellCreated(personCell, index);

		if (!m_Cells.Contains(personCell))
		{
			m_Cells.Add(personCell);
		}
	}
	
	/// <summary> Retrieves the cell details based on inputted information </summary>
	/// <param name="id"></param>
	/// <typeparam name="T"></typeparam>
	/// <returns></returns>
	public T GetCell<T>(string id) where T : SelectablePersonCell
	{
		// Matches on GameObject name among active cells. Returns null otherwise.
		var cell = m_Cells.Find(c => c.name == id && c.gameObject.activeInHierarchy);

		if (cell != null)
		{
			return cell as T;
		}

		return default(T);
	}

	/// <summary> Returns the text body </summary>
	/// <returns></returns>
	public string GetBodyText()
	{
		return m_InputBody.text;
	}

	/// <summary> Adds the selected recipient to the recipient tile </summary>
	/// <param name="data"></param>
	public void AddRecipient(SelectablePersonScrollData data)
	{
		// Each tile is named with the person's Id, and RemoveRecipient finds it by that name.
		// Adding the same Id twice creates two tiles, and each removal takes one.
		var newTile = Instantiate(m_RecipientTile, m_RecipientParent);

		newTile.transform.localScale = Vector3.one;
		newTile.name = data.Id;

		var recipientTile = newTile.GetComponent<MessageRecipientTile>();

		if (recipientTile != null)
		{
			recipientTile.Initialise(data, OnRecipientPressed);
			m_Recipients.Add(recipientTile);
		}

		// The placeholder title hides once a tile exists and returns in RemoveRecipient when the
		// list empties.
		m_RecipientTitle.SetActive(false);
	}

	/// <summary> Removes the selected recipient from the recipient tile </summary>
	/// <param name="data"></param>
	public void RemoveRecipient(SelectablePersonScrollData data)
	{
		var recipient = m_Recipients.Find(r => r.name == data.Id);

		if (recipient != null)
		{
			m_Recipients.Remove(recipient);
			Destroy(recipient.gameObject);
		}

		if (m_Recipients.Count <= 0)
		{
			m_RecipientTitle.SetActive(true);
		}
	}

	/// <summary> Switches between close and back button </summary>
	/// <param name="showBack"></param>
	public void SetCloseVsBack(bool showBack)
	{
		m_BtnCancel.SetActive(showBack);
		m_BtnClose.SetActive(!showBack);
	}
	
	/// <summary> Shows reply panel </summary>
	/// <param name="data"></param>
	public void ShowReply(MessageCellBaseData data)
	{
		m_ReplyPanel.Initialise(data);
		m_ReplyPanel.gameObject.SetActive(true);
	}

	/// <summary> (Hide)/Show friend panel </summary>
	/// <param name="state"></param>
	public void SetFriendPanel(bool state)
	{
		if (state)
		{
			// Clears the filer input of data when opening
			if (!string.IsNullOrEmpty(m_InputFilter.text))
			{
				OnFilterInputEnded(string.Empty);
				m_InputFilter.text = string.Empty;
			}
			
			m_Overlay.SetActive(true);
			m_FriendList.gameObject.SetActive(true);
			// Opening slides the list to y 0 in 0.25 s. Closing slides it down by its own height,
			// and the list and overlay stay active until that tween completes.
			m_FriendList.DOAnchorPosY(0, 0.25f);
		}
		else
		{
			m_FriendList.DOAnchorPosY(-m_FriendList.rect.height, 0.25f).OnComplete(() =>
			{
				m_FriendList.gameObject.SetActive(false);
				m_Overlay.SetActive(false);
			});
		}
	}

	/// <summary> Sets the empty message text </summary>
	/// <param name="type"></param>
	public void SetEmptyMessage(eEmptyType type)
	{
		switch (type)
		{
			case eEmptyType.NoFriends:
				m_TxtEmpty.text = Localisation.GetText("Mail_NoFriends");
				break;
			case eEmptyType.AllSelected:
				m_TxtEmpty.text = Localisation.GetText("Mail_AllSelected");
				break;

			case eEmptyType.NoSearchResults:
				m_TxtEmpty.text = Localisation.GetText("Mail_NoSearchResults");
				break;
			
			default:
				// Any value outside the three listed throws.
				throw new ArgumentOutOfRangeException("type", type, null);
		}
	}

	/// <summary> Filter input ended </summary>
	public void OnInputFilterEnd()
	{
		OnFilterInputEnded.AttemptInvoke(m_InputFilter.text);
	}

	/// <summary> Add button interactability </summary>
	/// <param name="state"></param>
	public void SetAddInteractability(bool state)
	{
		m_BtnAdd.interactable = state;
	}

	/// <summary> Send button interactability </summary>
	/// <param name="state"></param>
	public void SetSendInteractability(bool state)
	{
		m_BtnSend.interactable = state;
	}

	//--- Button Handling ---//
	public void OnInputBodyInput()
	{
		OnBodyInputValue.AttemptInvoke(m_InputBody.text);
	}

	public void OnInputBodyEnd()
	{
		OnBodyInputEnded.AttemptInvoke(m_InputBody.text);
	}
	
	/// <summary> Toggle friend display button </summary>
	public void OnBtnMoreFriends()
	{
		OnMoreFriendsPressed.AttemptInvoke();
	}

	/// <summary> Add friend button </summary>
	public void OnBtnAdd()
	{
		OnAddFriendsPressed.AttemptInvoke();
	}

	/// <summary> Cancel recipient tile pressed </summary>
	public void OnBtnCancel()
	{
		OnCancelFriendPressed.AttemptInvoke();
	}

	/// <summary> Send button </summary>
	public void OnBtnSend()
	{
		OnSendPressed.AttemptInvoke();
	}

	public void OnBtnClose()
	{
		OnClosePressed.AttemptInvoke();
	}

	/// <summary> Sets whether the panel supports emojis </summary>
	/// <param name="allowEmojis"></param>
	/// <param name="emojiLimit"></param>
	public void SetEmojiSupport(bool allowEmojis, int emojiLimit = 10)
	{
		m_InputBody.AllowEmoji = allowEmojis;
		// The limit is forced to 0 when emojis are disallowed. The default limit is 10.
		m_InputBody.EmojiLimit = allowEmojis ? emojiLimit : 0;
		
		m_InputBodyValidator.AllowEmojis(allowEmojis);
	}
	
		
	//--- Enums ---//
	public enum eEmptyType
	{
		NoFriends,
		AllSelected,
		NoSearchResults,
	}
}
