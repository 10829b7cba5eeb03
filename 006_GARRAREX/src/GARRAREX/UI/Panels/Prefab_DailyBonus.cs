using System;
using System.Collections.Generic;
using GARRAREX.DailyBonus;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// One week's page of the daily bonus: a button per day and the arrows to the weeks either
	/// side. Panel_DailyBonus slides two of these in and out.
	/// </summary>
	public class Prefab_DailyBonus : MonoBehaviour
	{
		[SerializeField] private Button_DailyBonus m_ButtonPrefab;
		[SerializeField] private Transform m_ButtonRoot;
		[SerializeField] private GameObject m_ArrowLeft;
		[SerializeField] private GameObject m_ArrowRight;

		/// <summary>
		/// Heard when an arrow is pressed: true for the left one.
		/// </summary>
		public Action<bool> OnSwipeButtonPressed;

		public List<Button_DailyBonus> BtnList { get; } = new List<Button_DailyBonus>();

		public RectTransform Rect => (RectTransform)transform;

		/// <summary>
		/// Shows the week's days, reusing the buttons already made and hiding the ones left over.
		/// </summary>
		public void Initialise(List<BonusData> bonusData, bool arrowLeft, bool arrowRight, Action<Button_DailyBonus> onClaim, Color tickColour, Color lockerColour, Sprite background)
		{
			m_ArrowLeft.SetActive(arrowLeft);
			m_ArrowRight.SetActive(arrowRight);

			int count = bonusData != null ? bonusData.Count : 0;
			for (int i = 0; i < count; i++)
			{
				if (i >= BtnList.Count)
				{
					BtnList.Add(Instantiate(m_ButtonPrefab, m_ButtonRoot));
				}
				BtnList[i].gameObject.SetActive(true);
				BtnList[i].Setup(bonusData[i], onClaim, tickColour, lockerColour, background);
			}
			for (int i = count; i < BtnList.Count; i++)
			{
				BtnList[i].gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Switches the day buttons off (while the pages slide) or back to what their day allows.
		/// </summary>
		public void ToggleButton(bool enabled)
		{
			foreach (Button_DailyBonus button in BtnList)
			{
				button.LockButton(!enabled || button.Data == null || !button.Data.IsAvailable || button.Data.IsClaimed);
			}
		}

		public void OnBtnLeft()
		{
			OnSwipeButtonPressed?.Invoke(true);
		}

		public void OnBtnRight()
		{
			OnSwipeButtonPressed?.Invoke(false);
		}
	}
}
