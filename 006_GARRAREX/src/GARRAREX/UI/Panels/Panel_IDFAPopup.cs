/*
 * Modal popup whose showing is limited by CanShow: a per-session count capped by a hub value, a
 * hub on/off flag and the user's never-show flag. Each time it is enabled it registers the back
 * button, hides the top bar, locks notifications, listens for maintenance, scales in and bumps the
 * shared counter. OnDisable undoes each of these, apart from the counter and scale. The
 * never-again toggle appears only from the second showing in a session.
 */
using DG.Tweening;
using GARRAREX.Metrics;
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
	public class Panel_IDFAPopup : Panel
	{
		[SerializeField] private GameObject m_Panel;
		[SerializeField] private GameObject m_TickIcon;
		[SerializeField] private GameObject m_NeverAgainOption;

		private bool m_NeverAgain;
		/// <summary>
		/// Static, so the count is shared across every instance of the panel.
		/// </summary>
		private static int m_ShownThisSession;

		public override ePanelLocation PanelLocation => ePanelLocation.All;

		public static bool CanShow()
		{
			if (m_ShownThisSession >= Brivator.Hub.Get_NoIDFA_PopUpMaxCount()
				|| Services.User.Nevershow_IDFA_PopUP
				|| !Brivator.Hub.Get_NoIDFA_PopUpEnabled())
			{
				return false;
			}

			return true;
		}

		void OnEnable()
		{
			Services.ApplicationBackHandler.RegisterBackDelegate(gameObject, OnContinuePressed);

			Services.UIManager.TopBarManager.ToggleVisiblity("IDFA", false);
			// The first showing sends a SettingsNoIdfa metric; later showings offer the
			// never-again option instead, with the tick matching the current choice.
			if (m_ShownThisSession > 0)
			{
				m_NeverAgainOption.SetActive(true);
				m_TickIcon.SetActive(m_NeverAgain);
			}
			else
			{
				new SettingsNoIdfa().Send(); 
			}
			
			// Scales the panel from zero up to full size over a quarter of a second.
			m_Panel.transform.localScale = Vector3.zero;
			m_Panel.transform.DOScale(1f, 0.25f);
			// The count is raised after the check above, so the first showing sees 0.
			m_ShownThisSession++;

			Services.UIManager.NotificationManager.Lock(gameObject);

			MaintenanceMonitor.MaintenanceStatusChangedEventHandler += OnMaintenanceStatusChanged;
		}

		void OnDisable()
		{
			Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject);

			Services.UIManager.TopBarManager.ToggleVisiblity("IDFA", true);
			Services.UIManager.NotificationManager.Unlock(gameObject);

			MaintenanceMonitor.MaintenanceStatusChangedEventHandler -= OnMaintenanceStatusChanged;
		}

		private void OnMaintenanceStatusChanged(bool isInMaintenance)
		{
			if (isInMaintenance)
			{
				// Entering maintenance closes the popup.
				Services.UIManager.Pop<Panel_IDFAPopup>(true);
			}
		}

		public void OnNeverAgainPressed()
		{
			m_NeverAgain = !m_NeverAgain;
			m_TickIcon.SetActive(m_NeverAgain);
			// The user flag that CanShow reads is updated on every toggle.
			Services.User.Nevershow_IDFA_PopUP = m_NeverAgain;
		}

		public void OnContinuePressed()
		{
			Services.UIManager.Pop<Panel_IDFAPopup>(true);

			// The user entry is written only when never-again is ticked at the moment of
			// continuing.
			if (m_NeverAgain)
			{
				Services.UserEntry.Set("IDFA_PopUP", UserEntryService.Options.Default, new Dictionary<string, object>
				{
					{"ShowPopUp", Services.User.Nevershow_IDFA_PopUP}
				});
			}
		}
	}
}
