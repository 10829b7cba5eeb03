using System.Collections;
using GARRAREX.Async;

namespace GARRAREX
{
	public partial class UIInteractionHUD
	{
		private bool m_ListeningForOffers;
		/// <summary>Whether the interaction under way was offered to the player (he performs its receiving side).</summary>
		private bool m_Receiving;

		/// <summary>Hears the paired animations offered to the player while the HUD lives.</summary>
		private void ListenForOffers()
		{
			if (!m_ListeningForOffers && Services.Ref.LifeClient.Exists)
			{
				Services.LifeClient.OnInteractionOffered += OnInteractionOffered;
				m_ListeningForOffers = true;
			}
		}

		private void StopListeningForOffers()
		{
			if (m_ListeningForOffers && Services.Ref.LifeClient.Exists)
			{
				Services.LifeClient.OnInteractionOffered -= OnInteractionOffered;
			}
			m_ListeningForOffers = false;
		}

		/// <summary>A paired animation offered while the HUD is free opens it on the offer, to accept or decline.</summary>
		private void OnInteractionOffered(object sender, LifeClient.InteractionOfferedArgs offer)
		{
			if (offer.type != InteractionDocument.Type.Animation || m_CurrentContext != eContextView.NONE || offer.interactionDoc == null)
			{
				return;
			}
			StartCoroutine(OpenAsReceiver(offer));
		}

		private IEnumerator OpenAsReceiver(LifeClient.InteractionOfferedArgs offer)
		{
			Future<ShopItem> item = Services.Shop.GetItemAsync(offer.interactionDoc.id);
			yield return item;
			if (item.Get() == null || m_CurrentContext != eContextView.NONE)
			{
				yield break;
			}
			// Straight to the answer: the choice (and its tutorial) is not shown to the one offered.
			m_ChosenInteraction = item.Get();
			OpenAsSender(offer.senderSouqaID, eContextView.ACCEPTORDECLINE);
			m_Receiving = true;
		}
	}
}
