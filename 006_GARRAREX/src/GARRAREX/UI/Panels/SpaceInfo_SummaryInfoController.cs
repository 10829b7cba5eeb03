/*
 * Shows a space's summary as plain texts. Each setter writes one label and marks it as set, and
 * IsAllSet turns true once all five setters have run; nothing in this class resets the flags.
 */
using GARRAREX.UI.Components;
using GARRAREX.WebService;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// Script for controlling a SummaryInfo
	/// </summary>
	public class SpaceInfo_SummaryInfoController : MonoBehaviour
	{
		[SerializeField] private LoadingThrobber m_LoadingThrobber = null;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtCategory = null;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtSubCategory = null;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtAgeRestricted = null;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtCountry = null;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtVisits = null;

		// Local vars
		private bool m_CategorySet = false;
		private bool m_SubCategorySet = false;
		private bool m_AgeRestrictedSet = false;
		private bool m_CountrySet = false;
		private bool m_VisitsSet = false;

		/// <summary>
		/// Calling the same setter twice does not change the result; only the five distinct setters
		/// count.
		/// </summary>
		public bool IsAllSet => m_CategorySet && m_SubCategorySet && m_AgeRestrictedSet && m_CountrySet && m_VisitsSet;

		#region - Setters -
		public void SetActive(bool active)
		{
			gameObject.SetActive(active);
		}

		public void SetThrobberActive(bool active)
		{
			// The throbber is optional here, so a missing reference is skipped.
			if (m_LoadingThrobber != null)
			{
				m_LoadingThrobber.SetActive(active);
			}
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

		public void SetAgeRestricted(WebServices.eAgeRestrictionTier tier)
		{
			// Shows the enum member's name as it is, with no localisation.
			m_TxtAgeRestricted.text = tier.ToString();
			m_AgeRestrictedSet = true;
		}

		public void SetCountry(string text)
		{
			m_TxtCountry.text = text;
			m_CountrySet = true;
		}

		public void SetVisitCount(int val)
		{
			// A plain number with no label: 40 shows as "40".
			m_TxtVisits.text = val.ToString();
			m_VisitsSet = true;
		}
		#endregion
	}
}
