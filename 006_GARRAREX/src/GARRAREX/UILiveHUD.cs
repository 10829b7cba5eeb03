using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// The HUD shown over a room: the live drawer, the live indicator, the mini-game holder and the
	/// avatars' name tags, each of which other systems can hide for as long as they hold it.
	/// </summary>
	public partial class UILiveHUD : MonoBehaviour
	{
		/// <summary>The part of the screen left free between the HUD's edges (panels centre themselves in it).</summary>
		[SerializeField] private RectTransform m_CentreArea;
		[SerializeField] private GameObject m_LiveDrawer;
		[SerializeField] private GameObject m_LiveIndicator;
		[SerializeField] private GameObject m_NullIndicator;
		[SerializeField] private LiveDrawerController m_DrawerController;

		private readonly HashSet<object> m_MiniGameHolderHiders = new HashSet<object>();
		private readonly HashSet<object> m_NameTagHiders = new HashSet<object>();
		private readonly HashSet<object> m_LiveIndicatorHiders = new HashSet<object>();
		private readonly HashSet<string> m_LiveDrawerHiders = new HashSet<string>();
		private bool m_Displayed = true;
		private bool m_DrawerOpened;
		private bool m_InScene;
		private bool m_AnimationLocked;
		private bool m_InteractionViewHooked;
		private bool m_InboxHooked;

		/// <summary>Raised with the centre area's lower-left and upper-right offsets when they are recomputed.</summary>
		public event Action<Vector2, Vector2> OnCenterAreaOffsetChanged;

		/// <summary>Raised when the name tags are hidden (true) or shown again (false).</summary>
		public event Action<bool> OnNameTagsHiddenChanged;

		public LiveDrawerController DrawerController => m_DrawerController;
		public bool IsDisplayed => m_Displayed;
		public bool NameTagsHidden => m_NameTagHiders.Count > 0;
		public bool AnimationLocked => m_AnimationLocked;
		public bool InScene => m_InScene;

		/// <summary>The mini-game holder shows while the HUD is displayed and nobody holds it hidden.</summary>
		public bool ShouldMiniGameHolderVisible => m_Displayed && m_MiniGameHolderHiders.Count == 0;

		public void Display(bool show)
		{
			m_Displayed = show;
			m_DrawerOpened = false;
			// Shown again in a room, a drawer left without a page (photo mode closes them all) opens on its front page.
			if (show && m_InScene)
			{
				AttachDrawer();
			}
			RefreshVisibility();
		}

		public void DisplayNullIndicator(bool show)
		{
			if (m_NullIndicator != null)
			{
				m_NullIndicator.SetActive(show);
			}
		}

		public void UpdateCentreAreaOffset()
		{
			Vector2 min = Vector2.zero;
			Vector2 max = Vector2.zero;
			if (m_CentreArea != null)
			{
				min = m_CentreArea.offsetMin;
				max = m_CentreArea.offsetMax;
			}
			OnCenterAreaOffsetChanged?.Invoke(min, max);
		}

		public void ForceHideMiniGameHolder(bool hide, object owner)
		{
			SetHeld(m_MiniGameHolderHiders, owner, hide);
			UpdateCentreAreaOffset();
		}

		public void ForceHideNameTags(bool hide, object owner)
		{
			bool wasHidden = NameTagsHidden;
			SetHeld(m_NameTagHiders, owner, hide);
			if (wasHidden != NameTagsHidden)
			{
				OnNameTagsHiddenChanged?.Invoke(NameTagsHidden);
			}
		}

		/// <summary>The live indicator shows unless some owner holds it hidden.</summary>
		public void OverrideLiveIndicatorVisibility(bool visible, object owner)
		{
			SetHeld(m_LiveIndicatorHiders, owner, !visible);
			RefreshVisibility();
		}

		/// <summary>The live drawer shows unless some lock (by name) holds it hidden.</summary>
		public void OverrideLiveDrawerVisibility(bool visible, string lockName)
		{
			SetHeld(m_LiveDrawerHiders, lockName, !visible);
			RefreshVisibility();
		}

		public void OnSceneEnter()
		{
			m_InScene = true;
			AttachDrawer();
			if (Services.Ref.ContextInteractionManager.Exists)
			{
				Services.ContextInteractionManager.RefreshMenu();
			}
			Display(true);
			UpdateCentreAreaOffset();
			ShowWelcome();
		}

		/// <summary>
		/// A visitor of someone else's space is greeted by its welcome message (Panel_Welcome reads the
		/// apartment's header), unless he turned the apartments' welcome messages off in the settings.
		/// </summary>
		private void ShowWelcome()
		{
			HeaderData header = Services.Apartment.HeaderData;
			if (!LifeSettings.WelcomeMsgOn || header == null || string.IsNullOrEmpty(header.welcomeMessage)
				|| Services.Main.AreaState == Main.eAreaState.Owned)
			{
				return;
			}
			Services.UIManager.Push<GARRAREX.UI.Panels.Panel_Welcome>();
		}

		/// <summary>
		/// The drawer is the one on the live drawer panel (put up as the room loads); it opens on its
		/// front page.
		/// </summary>
		private void AttachDrawer()
		{
			var panel = Services.Ref.UIManager.Exists ? Services.UIManager.Get<Brivator.UI.Panels.Panel_LiveDrawer>() : null;
			LiveDrawerController drawer = panel != null ? panel.GetComponentInChildren<LiveDrawerController>(true) : null;
			if (drawer != null && drawer != m_DrawerController)
			{
				m_DrawerController = drawer;
				m_DrawerController.OnBeginTranslateEvent += OnDrawerTranslate;
				m_LiveDrawer = panel.gameObject;
			}
			if (m_DrawerController != null && m_DrawerController.CurrentPage == LiveDrawerController.ePage.None)
			{
				m_DrawerController.Push(LiveDrawerController.ePage.Front, LiveDrawerController.eExpandState.Hidden, null, false);
			}
			if (!m_InteractionViewHooked && Services.Ref.UIInteractionHUD.Exists)
			{
				Services.UIInteractionHUD.OnViewChanged += OnInteractionViewChanged;
				m_InteractionViewHooked = true;
			}
			if (!m_InboxHooked)
			{
				InteractionManager.InteractionNewEvent += OnReceivedInteractionsChanged;
				m_InboxHooked = true;
			}
			OnReceivedInteractionsChanged();
		}

		/// <summary>
		/// The drawer's front page shows how many offers wait in the inbox (its Gift button, shown
		/// while there are any; pressing it opens the inbox).
		/// </summary>
		private void OnReceivedInteractionsChanged()
		{
			if (m_DrawerController != null && Services.Ref.InteractionManager.Exists)
			{
				m_DrawerController.FrontData.UpdateGiftButton((short)Services.InteractionManager.ReceivedInteractions.Count, null);
			}
		}

		/// <summary>
		/// The interaction view shows on the drawer's interaction page, opened again on each change of
		/// view (its state shows the view it enters on); closing the view closes the page.
		/// </summary>
		private void OnInteractionViewChanged(UIInteractionHUD.eContextView view)
		{
			if (m_DrawerController == null)
			{
				return;
			}
			if (view == UIInteractionHUD.eContextView.NONE || !Services.UIInteractionHUD.IsOpen)
			{
				m_DrawerController.PopExact(LiveDrawerController.ePage.Interaction, LiveDrawerController.eExpandState.Hidden);
				return;
			}
			m_DrawerController.Push(LiveDrawerController.ePage.Interaction, LiveDrawerController.eExpandState.Expanded, () => Services.UIInteractionHUD.OnBackClick(), true);
		}

		/// <summary>
		/// A page opened expanded shows the drawer also while the HUD is hidden (photo mode's mood and pose
		/// pages); moved off screen, it is hidden again.
		/// </summary>
		private void OnDrawerTranslate(LiveDrawerController.eExpandState expandState)
		{
			m_DrawerOpened = expandState == LiveDrawerController.eExpandState.Expanded;
			RefreshVisibility();
		}

		private void RefreshVisibility()
		{
			if (m_LiveDrawer != null)
			{
				m_LiveDrawer.SetActive((m_Displayed || m_DrawerOpened) && m_LiveDrawerHiders.Count == 0);
			}
			if (m_LiveIndicator != null)
			{
				m_LiveIndicator.SetActive(m_Displayed && m_LiveIndicatorHiders.Count == 0);
			}
		}

		private static void SetHeld<T>(HashSet<T> holders, T owner, bool hold)
		{
			if (hold)
			{
				holders.Add(owner);
			}
			else
			{
				holders.Remove(owner);
			}
		}
	}
}
