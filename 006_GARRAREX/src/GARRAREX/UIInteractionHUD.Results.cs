using System.Collections;
using GARRAREX.Async;

namespace GARRAREX
{
	public partial class UIInteractionHUD
	{
		private bool m_ListeningForResults;

		/// <summary>The HUD (on the live drawer's panel) is the game's UIInteractionHUD service while it lives.</summary>
		private void Awake()
		{
			ServiceLocator.Instance.RegisterInstance(this);
			ListenForOffers();
			ListenForResults();
		}

		private void OnDestroy()
		{
			if (m_ListeningForResults && Services.Ref.LifeClient.Exists)
			{
				Services.LifeClient.OnInteractionFinalised -= OnInteractionFinalised;
			}
			StopListeningForOffers();
			ServiceLocator.Instance.UnregisterInstance(this);
		}

		/// <summary>Hears how the offers the player sends end (once, from the first one on).</summary>
		private void ListenForResults()
		{
			if (!m_ListeningForResults && Services.Ref.LifeClient.Exists)
			{
				Services.LifeClient.OnInteractionFinalised += OnInteractionFinalised;
				m_ListeningForResults = true;
			}
		}

		/// <summary>
		/// A paired animation offered to the other player ended: accepted, the player performs its
		/// initiating part (the room sees it played); refused or failed, the choice opens again. One
		/// offered to the player and accepted: he performs its receiving part; failed, the HUD closes.
		/// </summary>
		private void OnInteractionFinalised(object sender, LifeClient.InteractionFinalisedArgs result)
		{
			if (!m_Open || result.type != InteractionDocument.Type.Animation || ChosenInteraction == null)
			{
				return;
			}
			if (result.result != LifeClient.eInteractionResult.SUCCESS)
			{
				if (m_Receiving)
				{
					Close();
					return;
				}
				SetView(eContextView.INTERACTION_SELECT);
				return;
			}
			SetView(m_Receiving ? eContextView.PERFORMING_RECEIVER : eContextView.PERFORMING_SENDER);
			StartCoroutine(PerformChosenInteraction());
		}

		private IEnumerator PerformChosenInteraction()
		{
			Future<AnimationItem> animation = Services.Shop.GetAnimationItemAsync(ChosenInteraction.ID, m_Receiving ? "_receive" : "_initiate");
			yield return animation;
			if (animation.Get() != null && Services.LifeClient.LiveAvatar != null)
			{
				Services.LifeClient.LiveAvatar.PlayAnimationImmediate(animation.Get().BundleName, true);
			}
		}
	}
}
