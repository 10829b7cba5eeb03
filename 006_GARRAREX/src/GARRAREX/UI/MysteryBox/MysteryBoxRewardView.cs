using System;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.UI.MysteryBox
{
	/// <summary>
	/// Shows the reward the box opened on: the item's name and picture or the coins or gems won,
	/// with a new tag for the box's new items. The panel re-measures itself in OnPrepareShowEvent,
	/// just before the view shows; dismissing hides it and raises OnDismissEvent and the panel's OnPopupDismissEvent.
	/// </summary>
	public class MysteryBoxRewardView : MonoBehaviour
	{
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtName = null;
		[SerializeField] private GARRAREXImage m_ImgItem = null;
		[SerializeField] private GameObject m_NewTag = null;
		[SerializeField] private GARRAREXButton m_BtnDismiss = null;

		public Action OnPrepareShowEvent;
		public Action OnDismissEvent;

		private void Awake()
		{
			m_BtnDismiss.AddPersistentListener(OnDismissPressed);
		}

		public void Setup(MysteryBoxRewardData data, ConfigurationClasses.MysteryBox config)
		{
			if (data == null)
			{
				return;
			}

			if (data.Item != null)
			{
				m_TxtName.text = data.Item.Name;
				m_ImgItem.gameObject.SetActive(true);
				m_ImgItem.LoadImage(data.Item);
			}
			else
			{
				m_TxtName.text = (data.Coins > 0 ? data.Coins : data.Gems).ToString();
				m_ImgItem.gameObject.SetActive(false);
			}

			m_NewTag.SetActive(data.IsNew || (data.Item != null && config.NewItems != null && config.NewItems.ContainsKey(data.Item.ID)));

			OnPrepareShowEvent.AttemptInvoke();
			gameObject.SetActive(true);
		}

		private void OnDismissPressed()
		{
			Panels.Panel_MysteryBox panel = GetComponentInParent<Panels.Panel_MysteryBox>();
			gameObject.SetActive(false);
			OnDismissEvent.AttemptInvoke();
			if (panel != null)
			{
				panel.OnPopupDismissEvent.AttemptInvoke();
			}
		}
	}
}
