using System;
using System.Collections;
using System.Collections.Generic;
using GARRAREX.UI.Panels;
using GARRAREX.WebService;
using GARRAREX.Utils.Extensions;

namespace GARRAREX
{
	/// <summary>
	/// The offers: what the player sends to others (extension "me", command "is"), the offers
	/// received and not yet answered (by offer id), and the answers ("ir"). The things that can
	/// be offered are the configuration's "InteractionItems" (documents with a "type").
	/// </summary>
	public partial class InteractionManager
	{
		private const string ItemsConfigKey = "InteractionItems";

		private readonly Dictionary<string, LifeClient.InteractionOfferedArgs> m_ReceivedInteractions = new Dictionary<string, LifeClient.InteractionOfferedArgs>();
		/// <summary>The offers answered whose result has not come yet.</summary>
		private readonly HashSet<string> m_AnsweredOffers = new HashSet<string>();
		private List<InteractionDocument> m_Data;

		/// <summary>Raised when an offer comes in or the result of one answered comes.</summary>
		public static event Action InteractionNewEvent;

		public Dictionary<string, LifeClient.InteractionOfferedArgs> ReceivedInteractions => m_ReceivedInteractions;

		/// <summary>What can be offered, read from the configuration once.</summary>
		public List<InteractionDocument> Data
		{
			get
			{
				if (m_Data == null)
				{
					m_Data = new List<InteractionDocument>();
					if (Services.Configuration.GetValue(ItemsConfigKey, out Dictionary<string, object>[] items) && items != null)
					{
						foreach (Dictionary<string, object> item in items)
						{
							item.GetValidEntry("type", out int type, (int)InteractionDocument.Type.Gift);
							m_Data.Add(new InteractionDocument((InteractionDocument.Type)type, item));
						}
					}
				}
				return m_Data;
			}
		}

		/// <summary>The offerable document with this id; null when there is none.</summary>
		public InteractionDocument Get(string id)
		{
			return Data.Find(d => d.id == id);
		}

		/// <summary>Offers the document to the players; wrap sends a gift wrapped.</summary>
		public void Send(List<string> souqaIds, InteractionDocument document, bool wrap)
		{
			if (souqaIds == null || souqaIds.Count == 0 || document == null)
			{
				return;
			}
			foreach (string souqaId in souqaIds)
			{
				OpenInteraction(souqaId, document.type == InteractionDocument.Type.Gift);
			}
			var data = new Hashtable
			{
				{ "u", souqaIds.ToArray() },
				{ "t", (int)document.type },
				{ "d", document.data },
				{ "w", wrap }
			};
			Services.SmartFoxWrapper.SendXt("me", "is", data);
		}

		/// <summary>
		/// Answers a received offer; it leaves the inbox. The update is raised when its result comes
		/// (OnResultReceived): the inbox still reads the offer it answered until then.
		/// </summary>
		public void Respond(LifeClient.InteractionOfferedArgs offer, LifeClient.eInteractionResponse response, LifeClient.eInteractionResponseReason reason)
		{
			if (offer == null)
			{
				return;
			}
			var data = new Hashtable
			{
				{ "o", offer.offerID },
				{ "r", (int)response },
				{ "re", (int)reason }
			};
			Services.SmartFoxWrapper.SendXt("me", "ir", data);
			m_ReceivedInteractions.Remove(offer.offerID);
			m_AnsweredOffers.Add(offer.offerID);
		}

		/// <summary>
		/// The result of an offer ("if", after its listeners heard it): one the player answered, or one
		/// received that ended unanswered (its sender left), updates the inbox; one the player sent is
		/// no longer open, and a gift he sent was paid for by the server, so the balance is read again.
		/// </summary>
		public void OnResultReceived(LifeClient.InteractionFinalisedArgs result)
		{
			if (m_AnsweredOffers.Remove(result.offerID) || (result.offerID != null && m_ReceivedInteractions.Remove(result.offerID)))
			{
				InteractionNewEvent?.Invoke();
				return;
			}
			CloseInteraction(result.otherSouqaID);
			if (result.type == InteractionDocument.Type.Gift)
			{
				WebServices.GetBalance();
			}
		}

		/// <summary>Files an offer that came in; an offer from a blocked player is declined at once.</summary>
		public void OnOfferReceived(LifeClient.InteractionOfferedArgs offer)
		{
			if (offer == null || string.IsNullOrEmpty(offer.offerID))
			{
				return;
			}
			if (IsBlacklisted(offer.senderSouqaID))
			{
				Respond(offer, LifeClient.eInteractionResponse.DECLINE, LifeClient.eInteractionResponseReason.BLOCKED);
				return;
			}
			m_ReceivedInteractions[offer.offerID] = offer;
			InteractionNewEvent?.Invoke();
		}

		/// <summary>Shows the inbox of received offers: the given panel, or a new one.</summary>
		public void ShowInbox(Panel_InteractionInbox panel = null)
		{
			if (panel == null)
			{
				Services.UIManager.Push<Panel_InteractionInbox>();
			}
		}
	}
}
