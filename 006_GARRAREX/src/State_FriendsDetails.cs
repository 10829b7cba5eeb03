using System.Collections.Generic;
using Brivator;
using GARRAREX;
using GARRAREX.UI;
using GARRAREX.UI.Data;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using static GARRAREX.Services;

/// <summary>
/// The friend details popup for one person or several selected ones. The attached
/// FriendsDetailData decides the buttons and runs their actions; this state shows the panel,
/// redraws it when the data turns dirty, and shows the tooltips and feedback the actions ask for.
/// </summary>
public class State_FriendsDetails : GameState
{
	private FriendsDetailData m_Data;
	private Panel_FriendsDetail m_Panel;

	public State_FriendsDetails()
	{
		Id = "State_FriendsDetails";
		IsUnique = false;
	}

	public override void AttachData(object obj)
	{
		if (obj is FriendsDetailData data)
		{
			m_Data = data;
		}
	}

	protected override void OnEnter()
	{
		// Without valid data (no friend, empty selection) there is nothing to show.
		if (m_Data == null || !m_Data.Validate())
		{
			m_OwningManager.PopExact<State_FriendsDetails>();
			return;
		}

		m_Panel = Services.UIManager.Push<Panel_FriendsDetail>();
		m_Panel.OnBackPressed = OnBackPressed;
		m_Panel.OnFavouritePressed = OnFavouritePressed;

		m_Data.SetupData(this, m_Panel);
		m_Data.AttachListener();
		InitialisePanel();

		Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnBackPressed);
	}

	protected override void OnExit()
	{
		if (m_Data != null)
		{
			m_Data.DetachListener();
		}

		if (m_Panel != null)
		{
			Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
			Services.UIManager.Pop(m_Panel, true);
			m_Panel = null;
		}
	}

	protected override void OnSuspend()
	{
		if (m_Panel != null)
		{
			m_Panel.Hide(false, false);
		}
	}

	protected override void OnResume()
	{
		if (m_Panel != null)
		{
			m_Panel.Show(false);
		}
	}

	protected override void ActiveUpdate()
	{
		if (m_Data == null || !m_Data.IsDirty)
		{
			return;
		}

		m_Data.IsDirty = false;
		// The friendship changed; a selection that lost everyone closes.
		if (!m_Data.Validate())
		{
			OnBackPressed();
			return;
		}
		InitialisePanel();
	}

	private void InitialisePanel()
	{
		List<FriendCellButton.Data> buttons = m_Data.GenerateButtonData();
		if (m_Data.Friend != null)
		{
			m_Panel.Initialise(m_Data.Friend, buttons, m_Data.AllowResizePanel);
			m_Panel.AllowFavouriteOption(m_Data.AllowFavouriteSelection);
		}
		else
		{
			m_Panel.Initialise(m_Data.FriendList, buttons);
		}
	}

	public void OnBackPressed()
	{
		m_OwningManager.PopExact<State_FriendsDetails>();
	}

	private void OnFavouritePressed()
	{
		if (m_Data.Friend == null)
		{
			return;
		}

		switch (FriendShared.SetFavourite(m_Data.Friend))
		{
			case FriendShared.eActionState.Success:
				m_Panel.SetFavourite(true);
				break;
			case FriendShared.eActionState.LimitHit:
				Panel_TextTooltip.Spawn(m_Panel.GetFavouriteRect(), m_Panel, string.Empty, Localisation.GetText("Friends_FavouriteLimit"));
				break;
		}
	}

	/// <summary>
	/// A tooltip on the action's button with a localised text.
	/// </summary>
	public void DisplayToolTip(FriendCellButton.Data.eAction action, LocalisationKey key)
	{
		DisplayToolTip(action, key.Localise());
	}

	/// <summary>
	/// A tooltip on the action's button; a localisation key is shown localised, any other text as
	/// it is.
	/// </summary>
	public void DisplayToolTip(FriendCellButton.Data.eAction action, string text)
	{
		FriendCellButton button = m_Panel != null ? m_Panel.GetButton(action) : null;
		if (button == null)
		{
			return;
		}
		string body = Localisation.IsKeyLocalised(text) ? Localisation.GetText(text) : text;
		Panel_TextTooltip.Spawn(button.Rect, m_Panel, string.Empty, body);
	}

	/// <summary>
	/// A tooltip with a localised text whose &lt;LIMIT&gt; is the given limit.
	/// </summary>
	public void DisplayToolTip(FriendCellButton.Data.eAction action, string key, int limit)
	{
		Localisation.AddReplacement("<LIMIT>", limit.ToString());
		DisplayToolTip(action, Localisation.GetText(key));
		Localisation.RemoveReplacement("<LIMIT>");
	}

	public void HandleInviteResponse(FriendCellButton.Data.eAction action, FriendShared.eActionState state, int limit, bool multipleInvites)
	{
		FriendCellButton button = m_Panel != null ? m_Panel.GetButton(action) : null;
		FriendShared.HandleInviteFriendsResponse(state, m_Panel, limit, button, multipleInvites);
		if (state == FriendShared.eActionState.Success)
		{
			m_Panel.Refresh();
		}
	}
}
