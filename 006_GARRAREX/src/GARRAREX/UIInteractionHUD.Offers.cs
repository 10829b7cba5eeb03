namespace GARRAREX
{
	public partial class UIInteractionHUD
	{
		/// <summary>Withdraws what was sent to the other player and not yet answered.</summary>
		public void RevokeSentInteractions()
		{
			if (!string.IsNullOrEmpty(m_OtherUserSouqaId) && Services.Ref.InteractionManager.Exists)
			{
				Services.InteractionManager.CloseInteraction(m_OtherUserSouqaId);
			}
		}

		/// <summary>Gives up the interaction under way and closes the HUD.</summary>
		public void OnCancelClick()
		{
			NopCurrentActionRef();
			RevokeSentInteractions();
			Close();
		}

		/// <summary>
		/// Back from walking over or waiting returns to the choice; from anywhere else it closes.
		/// </summary>
		public void OnBackClick()
		{
			switch (m_CurrentContext)
			{
				case eContextView.PATHING:
				case eContextView.WAITING_SENDER:
					NopCurrentActionRef();
					RevokeSentInteractions();
					SetView(eContextView.INTERACTION_SELECT);
					break;
				default:
					OnCancelClick();
					break;
			}
		}
	}
}
