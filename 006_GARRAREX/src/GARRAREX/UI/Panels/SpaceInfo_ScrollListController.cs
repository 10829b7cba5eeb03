/*
 * Fills in and shows the rows of a space's info scroll list. Each setter writes one label or
 * marker and sets a flag, and IsSocialSpotSet and IsOwnedSet combine those flags so a caller can
 * tell when all the data for one view has arrived. SetSettingsItemActive and SetItemActive choose
 * which rows are visible. The arrow, language and verify buttons only pass their presses on to the
 * public actions, leaving any change of value to the subscribers.
 */
using Brivator;
using Cysharp.Text;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// Script for controlling a ScrollList's settings
	/// </summary>
	public class SpaceInfo_ScrollListController : MonoBehaviour
	{
		/// <summary>
		/// Joins a localised label and a count: a label of "Guests" and a count of 3 give "Guests:
		/// 3".
		/// </summary>
		private const string STATS_FORMAT = "{0}: {1}";

		/// <summary>
		/// These are lookup keys for Brivator.Localisation.GetText, not the text that is shown.
		/// </summary>
		private const string LKEY_USER_COUNT = "Users";
		private const string LKEY_VISIT_COUNT = "PublishingVisits";
		private const string LKEY_GUEST_COUNT = "GuestCount";

		// Layout Elements
		[SerializeField] private ScrollRect m_ScrollRect = null;
		[SerializeField] private LoadingThrobber m_LoadingThrobber = null;

		// Country
		[Header("Country")]
		[SerializeField] private GameObject m_Country = null;
		[SerializeField] private FlagButton m_FlagButton = null;

		// Privacy Type
		[Header("Privacy Type")]
		[SerializeField] private GameObject m_PrivacyType = null;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtPrivacyType = null;

		// Category
		[Header("Category")]
		[SerializeField] private GameObject m_CategoryType = null;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtCategory = null;

		// SubCategory
		[Header("Sub Category")]
		[SerializeField] private GameObject m_SubCategoryType = null;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtSubCategory = null;

		// AgeRestriction
		[Header("Age Restriction")]
		[SerializeField] private GameObject m_AgeRestrictionType = null;
		/// <summary>
		/// These show only when the age restriction is verified; SetSettingsItemActive toggles
		/// every element, so the array must be assigned and hold no nulls.
		/// </summary>
		[SerializeField] private GARRAREXButton[] m_AgeRestrictionArrowButtons = null;
		[SerializeField] private GameObject m_AgeVerifyButton = null;
		/// <summary>
		/// FormerlySerializedAs keeps prefab values stored under the key m_TxtAgeRestrictionType.
		/// </summary>
		[FormerlySerializedAs("m_TxtAgeRestrictionType")]
		[SerializeField] private GARRAREXTextMeshProUGUI m_AgeRestrictionTypeText = null;

		// Stats Single
		[Header("Statistics Single")]
		[SerializeField] private GameObject m_StatsSingle = null;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtUserCount = null;
		[SerializeField] private GameObject m_XL = null;

		// Stats Double
		[Header("Statistics Double")]
		[SerializeField] private GameObject m_StatsDouble = null;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtVisitCount = null;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtGuestCount = null;

		// Space actions (the owner's and visitor's rows of the space info panel). Any of these may be
		// left unset on a prefab that has no such row; SetItemActive skips the missing ones.
		[Header("Space Actions")]
		[SerializeField] private GameObject m_LeaveEntry = null;
		[SerializeField] private GameObject m_TeleportEntry = null;
		[SerializeField] private GameObject m_WeatherEntry = null;
		[SerializeField] private GameObject m_FastTrackEntranceEntry = null;
		[SerializeField] private GameObject m_AgeVerificationEntry = null;
		[SerializeField] private GameObject m_AgeVerificationVerifiedMark = null;
		[SerializeField] private GameObject m_AgeVerificationVerifyButton = null;
		[SerializeField] private GameObject m_RatePanelEntry = null;
		[SerializeField] private GameObject m_ReportEntry = null;

		public System.Action OnBtnPressedEvent_Language;
		public System.Action<bool> OnBtnPressedEvent_PrivacyType;
		public System.Action<bool> OnBtnPressedEvent_Category;
		public System.Action<bool> OnBtnPressedEvent_SubCategory;
		public System.Action<bool> OnBtnPressedEvent_AgeRestriction;
		/// <summary>
		/// Raised by OnBtnPressed_StartAgeVerify.
		/// </summary>
		public System.Action OnBtnPressedEvent_AgeVerify;

		// Local vars
		private bool m_CountrySet = false;
		private bool m_PrivacySet = false;
		private bool m_CategorySet = false;
		private bool m_SubCategorySet = false;
		private bool m_AgeRestrictionSet = false;
		private bool m_UserCountSet = false;
		private bool m_GuestsCountSet = false;
		private bool m_VisitsSet = false;
		private bool m_XLSet = false;

		/// <summary>
		/// True once SetUserCount and SetXLActive have both been called, whatever values they got.
		/// </summary>
		public bool IsSocialSpotSet => m_UserCountSet && m_XLSet;
		/// <summary>
		/// Needs seven setters: language, privacy, category, sub category, age restriction, guest
		/// count and visit count. The user count and the XL marker are not part of it.
		/// </summary>
		public bool IsOwnedSet => m_CountrySet && m_PrivacySet && m_CategorySet && m_SubCategorySet && m_AgeRestrictionSet && m_GuestsCountSet && m_VisitsSet;

		#region - Setters -
		public void SetActive(bool active)
		{
			gameObject.SetActive(active);
		}

		public void SetScrollable(bool scroll)
		{
			// Turning the ScrollRect off stops it scrolling the content; the content stays where
			// it is.
			m_ScrollRect.enabled = scroll;
		}

		/// <summary>
		/// Every argument defaults to false, so any row not named in a call is hidden.
		/// </summary>
		public void SetSettingsItemActive(bool language = false, bool privacy = false, bool category = false, bool subCategory = false, bool ageRange = false, bool ageVerified = false, bool statSingle = false, bool statDouble = false)
		{
			m_Country.SetActive(language);
			m_PrivacyType.SetActive(privacy);
			m_CategoryType.SetActive(category);
			m_SubCategoryType.SetActive(subCategory);
			// The age row shows for either flag; which parts of it show depends on ageVerified
			// alone.
			m_AgeRestrictionType.SetActive(ageRange || ageVerified);

			// When verified, the restriction text and the arrow buttons show and the verify button
			// hides; when not, only the verify button shows. For example, ageRange true with
			// ageVerified false gives a row holding just the verify button.
			m_AgeRestrictionTypeText.gameObject.SetActive(ageVerified);

			for (int i = 0; i < m_AgeRestrictionArrowButtons.Length; i++)
			{
				m_AgeRestrictionArrowButtons[i].gameObject.SetActive(ageVerified);
			}
			m_AgeVerifyButton.SetActive(!ageVerified);

			m_StatsSingle.SetActive(statSingle);
			m_StatsDouble.SetActive(statDouble);
		}

		/// <summary>
		/// Shows or hides the space-action rows; the settings rows have SetSettingsItemActive (it had this
		/// name once, but it has no caller and the panel names these rows). When the age verification row shows,
		/// ageVerificationEntryVerified picks between its verified mark and its verify button.
		/// </summary>
		public void SetItemActive(bool leaveEntryActive, bool teleportEntryActive, bool weatherEntryActive, bool fastTrackEntranceEntryActive,
			bool ageVerificationEntryActive, bool ageVerificationEntryVerified, bool ratePanelEntryActive, bool reportEntry)
		{
			SetRowActive(m_LeaveEntry, leaveEntryActive);
			SetRowActive(m_TeleportEntry, teleportEntryActive);
			SetRowActive(m_WeatherEntry, weatherEntryActive);
			SetRowActive(m_FastTrackEntranceEntry, fastTrackEntranceEntryActive);
			SetRowActive(m_AgeVerificationEntry, ageVerificationEntryActive);
			// The mark and the verify button are never both shown, and both hide whenever the age
			// verification row hides.
			SetRowActive(m_AgeVerificationVerifiedMark, ageVerificationEntryActive && ageVerificationEntryVerified);
			SetRowActive(m_AgeVerificationVerifyButton, ageVerificationEntryActive && !ageVerificationEntryVerified);
			SetRowActive(m_RatePanelEntry, ratePanelEntryActive);
			SetRowActive(m_ReportEntry, reportEntry);
		}

		private static void SetRowActive(GameObject row, bool active)
		{
			if (row != null)
			{
				row.SetActive(active);
			}
		}

		public void SetThrobberActive(bool active)
		{
			m_LoadingThrobber.SetActive(active);
		}
		public void SetLanguage(eFlagNames flagName)
		{
			m_FlagButton.Initialise(flagName, null, true);
			m_CountrySet = true;
		}

		public void SetPrivacyType(string text)
		{
			m_TxtPrivacyType.text = text;
			m_PrivacySet = true;
		}

		public void SetCategory(string text)
		{
			m_TxtCategory.text = text;
			m_CategorySet = true;
		}

		public void SetSubCategory(string text)
		{
			m_TxtSubCategory.text = text;
			m_SubCategorySet = true;
		}

		public void SetAgeRestriction(string text)
		{
			m_AgeRestrictionTypeText.text = text;
			m_AgeRestrictionSet = true;
		}

		public void SetUserCount(int count)
		{
			m_TxtUserCount.text = ZString.Format(STATS_FORMAT, Brivator.Localisation.GetText(LKEY_USER_COUNT), count.ToString());
			m_UserCountSet = true;
		}

		public void SetXLActive(bool active)
		{
			// m_XL is already a GameObject, so .gameObject returns the object itself.
			m_XL.gameObject.SetActive(active);
			// Set whether the marker was shown or hidden, so hiding it also counts toward
			// IsSocialSpotSet.
			m_XLSet = true;
		}

		public void SetGuestCount(int count)
		{
			m_TxtGuestCount.text = ZString.Format(STATS_FORMAT, Brivator.Localisation.GetText(LKEY_GUEST_COUNT), count.ToString());
			m_GuestsCountSet = true;
		}

		public void SetVisitCount(int count)
		{
			// Unlike the other stats, visits use a space and no colon: a label and a count of 40
			// give "label 40".
			m_TxtVisitCount.text = ZString.Format("{0} {1}", Brivator.Localisation.GetText(LKEY_VISIT_COUNT), count.ToString());
			m_VisitsSet = true;
		}
		#endregion

		#region - Button Event Handling -
		public void OnBtnPressed_Language()
		{
			OnBtnPressedEvent_Language.AttemptInvoke();
		}

		/// <summary>
		/// The bool comes from the arrow that was pressed and is only passed through; the
		/// subscribers decide what an increment means.
		/// </summary>
		public void OnBtnPressed_PrivacyType(bool increment)
		{
			OnBtnPressedEvent_PrivacyType.AttemptInvoke(increment);
		}

		public void OnBtnPressed_Category(bool increment)
		{
			OnBtnPressedEvent_Category.AttemptInvoke(increment);
		}

		public void OnBtnPressed_SubCategory(bool increment)
		{
			OnBtnPressedEvent_SubCategory.AttemptInvoke(increment);
		}

		public void OnBtnPressed_StartAgeVerify()
		{
			OnBtnPressedEvent_AgeVerify.AttemptInvoke();
		}

		public void OnBtnPressed_AgeRestriction(bool increment)
		{
			OnBtnPressedEvent_AgeRestriction.AttemptInvoke(increment);
		}
		#endregion
	}
}
