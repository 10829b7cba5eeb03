/*
 * Shows the group search filter and lets the user change it. SetFilterSettings copies a
 * GroupSearchFilter into the name field, the language and location flags, the interest label and
 * the option ticks. Each button or name edit only raises one of the public actions. The panel
 * stores no filter of its own, so the ticks and labels change only when a setter is called again.
 * SetApplyIndicator turns the active filter count into the badge and into the Clear and Apply
 * button states.
 */
using System;
using Cysharp.Text;
using DG.Tweening;
using GARRAREX;
using GARRAREX.Groups;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using Brivator;

//  CLASSES ---------------------------------------------------------- //
public class Panel_GroupSearchFilter : Panel
{
	/// <summary>
	/// A blurred backdrop is shown behind this popup.
	/// </summary>
	public override eBackgroundFaderType BackgroundFaderType { get { return eBackgroundFaderType.Blur; } }
	
	/// <summary>
	/// Read-only access to the same flag asset that SetLanguage and SetLocation use to look up
	/// flags.
	/// </summary>
	public FlagGraphicsSO FlagData { get { return m_FlagGraphics; } }

	//  CONSTANTS ------------------------------------------------------ //
	private const float PANEL_ANIMATE_IN = 0.25f;
	private const float PANEL_ANIMATE_OUT = 0.25f;

	//  INSPECTOR ------------------------------------------------------ //
    
	[Header("Name")]
	[SerializeField] private GroupInputField m_InputName;

	[Header("Language")]
	[SerializeField] private GARRAREXImage m_ImgLanguage;
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtLanguage;
	
	[Header("Location")]
	[SerializeField] private GARRAREXImage m_ImgLocation;
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtLocation;
	[Space]
	[SerializeField] private FlagGraphicsSO m_FlagGraphics;
	
	[Header("Interests")]
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtInterests;

	[Header("Age Verified")]
	[SerializeField] private GameObject m_AgeVerified;
	[SerializeField] private GameObject m_AgeVerifiedTick;

	[Header("Options (additional)")]
	[SerializeField] private GameObject m_OpenGroupTick;
	[SerializeField] private GameObject m_FriendsOnlyTick;

	[Header("Bottom Buttons")]
	[SerializeField] private GARRAREXButton m_BtnClear;
	[SerializeField] private GARRAREXButton m_BtnApply;

	[Header("Filter Indicator")]
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtFiltersCount;
	[SerializeField] private GameObject m_ObjFiltersCount;
	
	[Header("Animations")]
	[SerializeField] private Transform AnimateTransform;
	[SerializeField] private CanvasGroup AnimateCanvas;

	//  PUBLIC VARIABLES ----------------------------------------------- //
	public Action OnSearchAction;
	/// <summary>
	/// Each action is raised only by its matching handler at the end of the class. The panel keeps
	/// no filter values, so a subscriber must push the updated filter back through the setters for
	/// the display to change.
	/// </summary>
	public Action OnClearAction;
	public Action OnBackAction;
	public Action<string> OnNameAction;
	public Action OnLanguageAction;
	public Action OnLocationAction;
	public Action OnInterestAction;
	public Action OnOpenInviteAction;
	public Action OnAgeVerifiedAction;
	public Action OnFriendsOnlyAction;

	//  Panel ---------------------------------------------------------- //

	protected override void OnBeforeShow(bool showAnimation)
	{
		// Scales up from zero with an OutBack overshoot while fading in from alpha 0, both over
		// PANEL_ANIMATE_IN seconds. Without showAnimation, the current scale and alpha are kept.
		if (showAnimation)
		{
			AnimateTransform.localScale = Vector3.zero;
			AnimateTransform.DOScale(Vector3.one, PANEL_ANIMATE_IN)
				.SetEase(Ease.OutBack);

			AnimateCanvas.alpha = 0.0f;
			AnimateCanvas.DOFade(1.0f, PANEL_ANIMATE_IN);
		}
	}

	public void Initialise(GARRAREX.ConfigurationClasses.GroupsConfig config)
	{
		// The age-verified row is visible only when the user has claimed to be age appropriate.
		// SetAgeVerified still sets the tick while the row is hidden.
		m_AgeVerified.SetActive(Services.User.UserClaimedAgeAppropriate);

		// Name edits are forwarded only after Initialise has set this callback.
		m_InputName.SetCallback(OnNameEndEdit);
		// The maximum name length comes from the groups config.
		m_InputName.SetInputLimits(config.NameLimits.MaxCount, 0);
		m_InputName.SiftErrorKey = LocalisationKeys.ChatGroupNameValidation;
	}

	/// <summary>
	/// Pushes every filter field into the view in one call. Apart from SetName, these setters
	/// change only visuals and raise none of the panel's actions.
	/// </summary>
	public void SetFilterSettings(GroupSearchFilter filter)
	{
		SetName(filter.Query);
		SetLanguage(filter.Language);
		SetLocation(filter.Location);
		SetInterest(filter.Interest);
		SetOpenInvite(filter.Privacy);
		SetAgeVerified(filter.AgeVerified);
		SetFriendsOnly(filter.FriendsOnly);
	}

	private void SetName(string filterName)
	{
		m_InputName.SetInputValue(filterName);
	}

	public void SetLanguage(Brivator.Localisation.Language language)
	{
		// None hides the flag image, but the label below is still set from the native-name lookup
		// for None.
		if (language == Brivator.Localisation.Language.None)
		{
			m_ImgLanguage.gameObject.SetActive(false);
		}
		else
		{
			// The language is mapped to a flag name and then to an entry. The raster sprite is
			// used when present, otherwise the SVG.
			FlagGraphicsSO.Entry entry = m_FlagGraphics.Get(Brivator.Localisation.GetLanguageFlag(language));
			
			if (entry.m_Raster != null)
			{
				m_ImgLanguage.SetSprite(entry.m_Raster);
			}
			else
			{
				m_ImgLanguage.SetLocalSVG(entry.m_SVG);
			}

			m_ImgLanguage.gameObject.SetActive(true);
		}

		m_TxtLanguage.text = Brivator.Localisation.GetLocalisationLanguageNativeName(language);
	}

	public void SetLocation(eFlagNames location)
	{
		// NONE hides the flag image, but the country label below is still filled in.
		if (location == eFlagNames.NONE)
		{
			m_ImgLocation.gameObject.SetActive(false);
		}
		else
		{
			FlagGraphicsSO.Entry entry = m_FlagGraphics.Get(location);
			
			if (entry.m_Raster != null)
			{
				m_ImgLocation.SetSprite(entry.m_Raster);
			}
			else
			{
				m_ImgLocation.SetLocalSVG(entry.m_SVG);
			}

			m_ImgLocation.gameObject.SetActive(true);
		}

		// The localisation key is built from the enum member name. For example, eFlagNames.NONE
		// gives "Country_NONE".
		m_TxtLocation.text = Brivator.Localisation.GetText(ZString.Format("Country_{0}", location));
	}

	public void SetInterest(eInterests interests)
	{
		m_TxtInterests.text = GroupData.GetInterestName(interests);
	}

	public void SetOpenInvite(GroupData.PrivacyState privacyState)
	{
		// Only the OPEN privacy state shows the tick. Every other state clears it.
		m_OpenGroupTick.SetActive(privacyState == GroupData.PrivacyState.OPEN);
	}

	public void SetAgeVerified(GroupData.AgeVerifiedState ageVerifiedState)
	{
		// The tick shows only for RESTRICTED. Any other age state clears it.
		m_AgeVerifiedTick.SetActive(ageVerifiedState == GroupData.AgeVerifiedState.RESTRICTED);
	}

	public void SetFriendsOnly(bool active)
	{
		m_FriendsOnlyTick.SetActive(active);
	}

	/// <summary>
	/// With count 0, the badge is hidden and both buttons are disabled whatever interactable says.
	/// With count 3 and interactable false, the badge reads "3", Clear is enabled and Apply stays
	/// disabled.
	/// </summary>
	public void SetApplyIndicator(int count, bool interactable)
	{
		m_ObjFiltersCount.SetActive(count > 0);
		m_TxtFiltersCount.text = count.ToString();
		m_BtnClear.SetInteractable(count > 0);
		m_BtnApply.SetInteractable(interactable && count > 0);
	}

	/// <summary>
	/// Receives the finished text from the name field and passes it on unchanged.
	/// </summary>
	private void OnNameEndEdit(string value)
	{
		OnNameAction.AttemptInvoke(value);
	}

	/// <summary>
	/// Each button handler from here on only forwards its press to the matching action.
	/// </summary>
	public void OnLanguagePressed()
	{
		OnLanguageAction.AttemptInvoke();
	}

	public void OnLocationPressed()
	{
		OnLocationAction.AttemptInvoke();
	}

	public void OnInterestPressed()
	{
		OnInterestAction.AttemptInvoke();
	}

	public void OnOpenInvitePressed()
	{
		OnOpenInviteAction.AttemptInvoke();
	}

	public void OnAgeVerifiedPressed()
	{
		OnAgeVerifiedAction.AttemptInvoke();
	}

	public void OnFriendsOnlyPressed()
	{
		OnFriendsOnlyAction.AttemptInvoke();
	}

	public void OnApplyPressed()
	{
		OnSearchAction.AttemptInvoke();
	}

	public void OnClearPressed()
	{
		OnClearAction.AttemptInvoke();
	}

	public void OnBackPressed()
	{
		OnBackAction.AttemptInvoke();
	}
}
