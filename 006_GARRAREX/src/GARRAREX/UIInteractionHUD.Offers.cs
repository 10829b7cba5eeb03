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

		/// <summary>The other player's action controller; null when they are not in the room.</summary>
		public ActionController OtherUserController => string.IsNullOrEmpty(m_OtherUserSouqaId) ? null : Services.LifeClient.GetActionController(m_OtherUserSouqaId);

		/// <summary>Accepts the offer the other player sent, if there is one.</summary>
		public void AcceptInteractionOffer(LifeClient.eInteractionResponseReason reason)
		{
			RespondToOffer(LifeClient.eInteractionResponse.ACCEPT, reason);
		}

		/// <summary>Declines the offer the other player sent, if there is one.</summary>
		public void DeclineInteractionOffer(LifeClient.eInteractionResponseReason reason)
		{
			RespondToOffer(LifeClient.eInteractionResponse.DECLINE, reason);
		}

		private void RespondToOffer(LifeClient.eInteractionResponse response, LifeClient.eInteractionResponseReason reason)
		{
			foreach (LifeClient.InteractionOfferedArgs offer in Services.InteractionManager.ReceivedInteractions.Values)
			{
				if (offer.senderSouqaID == m_OtherUserSouqaId)
				{
					Services.InteractionManager.Respond(offer, response, reason);
					return;
				}
			}
		}
	}
}
