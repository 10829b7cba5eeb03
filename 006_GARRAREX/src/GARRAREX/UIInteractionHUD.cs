using System;
using UnityEngine;
using Inventory.Interfaces;

namespace GARRAREX
{
	/// <summary>
	/// The interaction view of the live HUD: which player the interaction is with, and where it stands
	/// (choosing, walking over, waiting for an answer, performing, answering an offer).
	/// </summary>
	public partial class UIInteractionHUD : MonoBehaviour
	{
		public enum eContextView
		{
			/// <summary>The HUD is closed.</summary>
			NONE,
			/// <summary>The other player has left or is unknown.</summary>
			NULLUSER,
			INTERACTION_SELECT,
			PATHING,
			WAITING_SENDER,
			WAITING_RECEIVER,
			PERFORMING_SENDER,
			PERFORMING_RECEIVER,
			RESPONDING,
			ACCEPTORDECLINE,
			BUSYUSER,
		}

		private eContextView m_CurrentContext = eContextView.NONE;
		private string m_OtherUserSouqaId;
		private string m_OtherUserName;
		private string m_OtherUserProcessedName;
		private bool m_Open;
		private Action m_CurrentActionRef;
		private IAnimationItem m_ChosenInteraction;

		/// <summary>Raised when the view changes or the HUD opens or closes; the live drawer redraws from it.</summary>
		public event Action<eContextView> OnViewChanged;

		public eContextView CurrentContext => m_CurrentContext;
		public bool IsOpen => m_Open;
		public string OtherUserSouqaId => m_OtherUserSouqaId;

		public string OtherUserName
		{
			get { return m_OtherUserName; }
			set { m_OtherUserName = value; }
		}

		/// <summary>The other player's display name as processed for the screen; null until known.</summary>
		public string OtherUserProcessedName
		{
			get { return m_OtherUserProcessedName; }
			set { m_OtherUserProcessedName = value; }
		}

		/// <summary>The paired animation chosen to perform with the other player.</summary>
		public IAnimationItem ChosenInteraction
		{
			get { return m_ChosenInteraction; }
			set { m_ChosenInteraction = value; }
		}

		/// <summary>What runs when the current action (walking over, the animation) completes.</summary>
		public Action CurrentActionRef
		{
			get { return m_CurrentActionRef; }
			set { m_CurrentActionRef = value; }
		}

		public void SetView(eContextView view)
		{
			m_CurrentContext = view;
			OnViewChanged?.Invoke(view);
		}

		/// <summary>Opens the HUD to choose an interaction with another player (or on another view of it, as an offer's answer).</summary>
		public void OpenAsSender(string souqaId, eContextView view = eContextView.INTERACTION_SELECT)
		{
			if (m_OtherUserSouqaId != souqaId)
			{
				m_OtherUserName = null;
				m_OtherUserProcessedName = null;
			}
			m_OtherUserSouqaId = souqaId;
			m_Receiving = false;
			if (m_OtherUserName == null && !string.IsNullOrEmpty(souqaId) && Services.Ref.LifeClient.Exists)
			{
				// The name the room knows the other player by.
				m_OtherUserName = Services.LifeClient.GetUserData(souqaId)?.DisplayName;
			}
			m_Open = true;
			ListenForResults();
			SetView(string.IsNullOrEmpty(souqaId) ? eContextView.NULLUSER : view);
		}

		/// <summary>Opens the HUD again on the interaction under way, if there is one.</summary>
		public void OpenCurrent()
		{
			if (m_CurrentContext == eContextView.NONE)
			{
				return;
			}
			m_Open = true;
			OnViewChanged?.Invoke(m_CurrentContext);
		}

		public void Close()
		{
			m_Open = false;
			m_Receiving = false;
			m_OtherUserSouqaId = null;
			m_OtherUserName = null;
			m_OtherUserProcessedName = null;
			SetView(eContextView.NONE);
		}

		/// <summary>The current action no longer calls back (its interaction was given up).</summary>
		public void NopCurrentActionRef()
		{
			m_CurrentActionRef = null;
		}

		/// <summary>The live drawer's front page asks for the interaction view again when it refreshes.</summary>
		public void UpdateLiveDrawerFront()
		{
			if (m_Open)
			{
				OnViewChanged?.Invoke(m_CurrentContext);
			}
		}
	}
}
