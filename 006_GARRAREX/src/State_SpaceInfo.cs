using System.Collections.Generic;
using Brivator;
using GARRAREX;
using GARRAREX.UI.Panels;
using GARRAREX.UserReporting;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using static GARRAREX.Services;

/// <summary>
/// The space info screen for the space the player is in: laid out for its owner, a public
/// space or a private one (Panel_SpaceInfo.Setup), with its title, description and welcome
/// message, and the summary filled from the space's header; dismiss or back closes it.
/// The owner edits the texts and steps the privacy between public and private; Save sends the
/// header (AreaSave), keeps it as the apartment's and tells the zone (RequestSceneUpdate).
/// Both see the space's rating; a visitor also sees his own, and rates a public space with its stars; in another player's
/// home he may report it (Report, when UserReporting_UGC enables homes).
/// </summary>
public class State_SpaceInfo : GameState
{
	private Panel_SpaceInfo m_Panel;

	/// <summary>The access level the owner has picked, saved with Save.</summary>
	private WebServices.eAreaAccessLevel m_AccessLevel;

	/// <summary>The space a visitor rates.</summary>
	private int m_AreaId;

	public State_SpaceInfo()
	{
		Id = GetType().Name;
	}

	protected override void OnEnter()
	{
		HeaderData header = Services.Ref.Apartment.Exists ? Services.Apartment.HeaderData : null;
		if (header == null)
		{
			Close();
			return;
		}

		m_Panel = UIManager.Push<Panel_SpaceInfo>();
		m_Panel.OnBtnPressedEvent_Dismiss = Close;
		// The owner's thumbnail (the panel enables it for him) takes the apartment's picture in photo mode, handed back through AttachData.
		m_Panel.OnBtnPressedEvent_ApartmentThumbnail = () => Services.GameStateManager.Push<State_PhotoMode>(State_PhotoSnapshot.ePhotoState.Apartment);
		m_Panel.Setup(Services.Main.AreaState);

		m_Panel.TitleController.Text = header.shopItem != null ? header.Title : header.nameOverride;
		m_Panel.TopInputFieldController.Text = header.Description;
		m_Panel.BottomInputFieldController.Text = header.welcomeMessage;

		SpaceInfo_SummaryInfoController summary = m_Panel.SummaryInfoController;
		summary.SetCategory(header.category ?? string.Empty);
		summary.SetSubCategory(header.subCategory ?? string.Empty);
		summary.SetAgeRestricted(header.MinAgeRestriction);
		summary.SetCountry(header.languagePref ?? string.Empty);
		summary.SetVisitCount(header.visits);
		// The space's rating shows to its owner as to a visitor.
		m_AreaId = header.areaInstanceId;
		ShowRatings();

		if (Services.Main.AreaState == GARRAREX.Main.eAreaState.Owned)
		{
			m_AccessLevel = header.accessLevel;
			m_Panel.ScrollListController.SetSettingsItemActive(privacy: true, statDouble: true);
			m_Panel.ScrollListController.SetVisitCount(header.visits);
			m_Panel.ScrollListController.OnBtnPressedEvent_PrivacyType = OnPrivacyTypePressed;
			ShowAccessLevel();
			m_Panel.SetButtons(Localisation.GetText("Cancel"), Close, Localisation.GetText("Save"), Save);
		}
		else
		{
			m_Panel.ScrollListController.SetSettingsItemActive();
			m_Panel.SetButtons(null, null, null, null);
			// A visitor also sees his own rating; a star he presses rates it (a public space's rate entry).
			m_Panel.UserRatingStarBar.OnStarPressedEvent = OnStarPressed;
			m_Panel.UserRatingStarBar.SetInteractable(Services.Main.AreaState == GARRAREX.Main.eAreaState.Public);
			Services.Configuration.GetValue(DataReport.ConfigurationKey, out GARRAREX.ConfigurationClasses.UserReporting reportConfig);
			m_Panel.SetReportButton(!string.IsNullOrEmpty(header.ownerId) && reportConfig != null && reportConfig.EnabledApartment, OnReportPressed);
		}

		Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, Close);
	}

	/// <summary>The apartment's picture from photo mode's apartment snapshot (its "use" pops photo mode with it) shows as the thumbnail.</summary>
	public override void AttachData(object obj)
	{
		if (obj is UnityEngine.Texture2D texture && m_Panel != null)
		{
			m_Panel.SetApartmentThumbnail(texture);
		}
	}

	protected override void OnExit()
	{
		if (m_Panel != null)
		{
			Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject, false);
			UIManager.Pop(m_Panel, true);
			m_Panel = null;
		}
	}

	/// <summary>The space's rating over all players (ApartmentRating.LookUp) and the visitor's own (GetOwnRating).</summary>
	private void ShowRatings()
	{
		Services.ApartmentRating.LookUp(m_AreaId, result =>
		{
			if (m_Panel != null && result.IsSuccess)
			{
				m_Panel.GlobalRatingStarBar.SetScore(result.Get().Rating);
				m_Panel.SetGlobalRatingCount(result.Get().Count);
			}
		});
		WebServices.GetOwnRating(m_AreaId.ToString()).OnFinished += request =>
		{
			if (m_Panel != null && request.ResponseStatus == eResponseStatus.Successful)
			{
				request.ResponseData.GetValidEntry("rating", out int rating, 0);
				m_Panel.UserRatingStarBar.SetScore(rating);
			}
		};
	}

	private void OnStarPressed(int rating)
	{
		Services.ApartmentRating.RateApartment(m_AreaId, rating, ShowRatings);
	}

	/// <summary>The home's report (its name, image, welcome, description or other): the report flow opens over this screen.</summary>
	private void OnReportPressed()
	{
		var context = new Dictionary<string, object>
		{
			["log"] = Services.Main.ReportEventLogCallback(),
			["sfs_language"] = Services.LifeClient.LanguageSelection.Selection
		};
		new Data_ApartmentReporting(Services.Apartment.HeaderData, DataReport.eReportLocation.space_info, context, data => Services.GameStateManager.Push<State_UserReporting>(data));
	}

	/// <summary>Either arrow switches between public and private.</summary>
	private void OnPrivacyTypePressed(bool increment)
	{
		m_AccessLevel = m_AccessLevel == WebServices.eAreaAccessLevel.Public ? WebServices.eAreaAccessLevel.Private : WebServices.eAreaAccessLevel.Public;
		ShowAccessLevel();
	}

	private void ShowAccessLevel()
	{
		LocalisationKey key = m_AccessLevel == WebServices.eAreaAccessLevel.Public ? LocalisationKeys.ApartmentStatePublic : LocalisationKeys.ApartmentStatePrivate;
		m_Panel.ScrollListController.SetPrivacyType(key.Localise());
	}

	/// <summary>Saves the owner's texts and access level; a refusal keeps the screen open and shows the error.</summary>
	private void Save()
	{
		var header = new HeaderData(Services.Apartment.HeaderData);
		header.Title = m_Panel.TitleController.Text;
		header.Description = m_Panel.TopInputFieldController.Text;
		header.welcomeMessage = m_Panel.BottomInputFieldController.Text;
		header.accessLevel = m_AccessLevel;

		UIManager.PushSpinner(Id, LocalisationKeys.PleaseWait.Localise());
		WebServices.AreaSave(header).OnFinished = request =>
		{
			UIManager.PopSpinner(Id);
			if (request.ResponseStatus != eResponseStatus.Successful)
			{
				PopupController.ShowMessage(PopupDataFactory.eButtonType.Confirm, null, Localisation.GetText("GenericError"), null, null, true);
				return;
			}
			Services.Apartment.HeaderData = header;
			if (Services.LifeClient.m_CurrentArea != null)
			{
				Services.LifeClient.m_CurrentArea.header = header;
			}
			OwnedApartments.UpdateOwnedApartmentHeaderData(header);
			Services.LifeClient.RequestSceneUpdate(header.areaInstanceId, header.accessLevel, -1, header.ownerId);
			Close();
		};
	}

	private void Close()
	{
		m_OwningManager.PopExact<State_SpaceInfo>(null);
	}
}
