using System;
using Brivator;
using GARRAREX.DailyBonus;
using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// One day of the daily bonus page: its day name, its picture (or first reward's icon), a tick
	/// once claimed and a lock while it is still to come. Pressing it asks to claim the day.
	/// </summary>
	public class Button_DailyBonus : MonoBehaviour
	{
		[SerializeField] private GARRAREXButton m_Button;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtDay;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtValue;
		[SerializeField] private GARRAREXImage m_ImgReward;
		[SerializeField] private GARRAREXImage m_ImgBackground;
		[SerializeField] private GARRAREXImage m_ImgTick;
		[SerializeField] private GARRAREXImage m_ImgLock;
		[SerializeField] private GameObject m_Exclusive;

		private Action<Button_DailyBonus> m_OnClaim;

		public BonusData Data { get; private set; }

		public void Setup(BonusData data, Action<Button_DailyBonus> onClaim, Color tickColour, Color lockerColour, Sprite background)
		{
			Data = data;
			m_OnClaim = onClaim;

			m_TxtDay.text = string.IsNullOrEmpty(data.IndexName) ? Localisation.ConvertNumber(data.Index) : Localisation.GetText(data.IndexName);
			bool hasCoins = data.HasMonetary && data.Monetary.Coins > 0;
			m_TxtValue.gameObject.SetActive(hasCoins);
			if (hasCoins)
			{
				m_TxtValue.text = Localisation.ConvertNumber(data.Monetary.Coins);
			}
			if (!string.IsNullOrEmpty(data.ImageURL))
			{
				m_ImgReward.LoadImage(data.ImageURL);
			}
			if (background != null)
			{
				m_ImgBackground.overrideSprite = background;
			}

			m_ImgTick.color = tickColour;
			m_ImgLock.color = lockerColour;
			m_ImgTick.gameObject.SetActive(data.IsClaimed);
			m_ImgLock.gameObject.SetActive(data.Status == BonusData.eStatus.Locked || data.Status == BonusData.eStatus.LockedRaised);
			m_Exclusive.SetActive(data.IsExclusive);
			LockButton(!data.IsAvailable || data.IsClaimed);
		}

		/// <summary>
		/// A locked button takes no presses (while its claim is on its way, or once claimed).
		/// </summary>
		public void LockButton(bool locked)
		{
			m_Button.interactable = !locked;
		}

		public void OnBtnPressed()
		{
			m_OnClaim?.Invoke(this);
		}
	}
}
