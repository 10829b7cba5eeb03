using Brivator;
using System;
using UnityEngine;
using static GARRAREX.Services;

namespace GARRAREX.Advertising
{
    /// <summary>
    /// One advertising screen of a scene: the market feed screen's renderer, the item interaction
    /// next to it (its sidebar action opens the shown feed item's deep link) and, where one stands
    /// next to it, the Gadsme placement that takes the screen over while it has an ad to show.
    /// </summary>
    public class AdvertisingScreenSetup
    {
        private const string OPEN_FEED_ITEM_ICON = "icon_marketfeed";

        private Renderer m_MarketFeedMeshRenderer;
        private ItemInteraction m_ItemInteraction;
        private Gadsme.GadsmePlacement m_GadsmeScreen;
        private bool m_GadsmeHasAd;
        private FeedItem m_FeedItem;
        private OpenFeedItemInteractionEvent m_FeedMarketEvent;

        public Renderer MarketFeedMeshRenderer => m_MarketFeedMeshRenderer;

        public void SetMarketFeedScreen(Renderer renderer)
        {
            m_MarketFeedMeshRenderer = renderer;
        }

        public void SetItemInteraction(ItemInteraction itemInteraction)
        {
            m_ItemInteraction = itemInteraction;
        }

        public void SetGadsmeScreen(Gadsme.GadsmePlacement gadsmeScreen)
        {
            m_GadsmeScreen = gadsmeScreen;
        }

        /// <summary>The interaction beside the screen gets an action that opens the shown feed item.</summary>
        public void SetupFeedMarketInteractionEvent()
        {
            if (m_ItemInteraction == null || m_FeedMarketEvent != null)
                return;

            m_FeedMarketEvent = new OpenFeedItemInteractionEvent(this, m_ItemInteraction);
            m_FeedMarketEvent.SetActive(m_FeedItem != null);
            m_ItemInteraction.Events.Add(m_FeedMarketEvent);
        }

        /// <summary>The Gadsme placement reports whether it has an ad; without one the screen shows market feed.</summary>
        public void SetupGadsmeInteractionEvent()
        {
            if (m_GadsmeScreen == null)
                return;

            m_GadsmeScreen.clickInteraction = true;
            Gadsme.GadsmeEvents.PlacementLoadedEvent += OnGadsmePlacementLoaded;
            Gadsme.GadsmeEvents.PlacementNoAdEvent += OnGadsmePlacementNoAd;
            Gadsme.GadsmeEvents.PlacementFailedEvent += OnGadsmePlacementNoAd;
        }

        /// <summary>A screen shows market feed unless its Gadsme placement has an ad.</summary>
        public bool CanShowMarketFeedItem()
        {
            return m_MarketFeedMeshRenderer != null && (m_GadsmeScreen == null || !m_GadsmeHasAd);
        }

        /// <summary>While its placement has an ad, the Gadsme screen is shown in place of the market feed one.</summary>
        public void SetGadsmeFeedItem()
        {
            if (m_GadsmeScreen == null)
                return;

            m_GadsmeScreen.gameObject.SetActive(m_GadsmeHasAd);
            if (m_MarketFeedMeshRenderer != null)
                m_MarketFeedMeshRenderer.enabled = !m_GadsmeHasAd;
            if (m_FeedMarketEvent != null)
                m_FeedMarketEvent.SetActive(!m_GadsmeHasAd && m_FeedItem != null);
        }

        public void SetMarketFeedItem(FeedItem feedItem)
        {
            if (m_FeedItem != null && m_FeedItem != feedItem)
                m_FeedItem.ReleaseImageLock(this);

            m_FeedItem = feedItem;
            if (m_FeedMarketEvent != null)
            {
                m_FeedMarketEvent.LocalisedText = feedItem?.Title;
                m_FeedMarketEvent.SetActive(feedItem != null);
            }
            if (feedItem == null || m_MarketFeedMeshRenderer == null)
                return;

            m_MarketFeedMeshRenderer.enabled = true;
            feedItem.RegisterImageLock(this);
            feedItem.LoadImage(OnFeedItemImageLoaded);
        }

        public void Cleanup()
        {
            if (m_GadsmeScreen != null)
            {
                Gadsme.GadsmeEvents.PlacementLoadedEvent -= OnGadsmePlacementLoaded;
                Gadsme.GadsmeEvents.PlacementNoAdEvent -= OnGadsmePlacementNoAd;
                Gadsme.GadsmeEvents.PlacementFailedEvent -= OnGadsmePlacementNoAd;
            }

            if (m_ItemInteraction != null && m_FeedMarketEvent != null)
                m_ItemInteraction.Events.Remove(m_FeedMarketEvent);

            if (m_FeedItem != null)
                m_FeedItem.ReleaseImageLock(this);

            m_FeedMarketEvent = null;
            m_FeedItem = null;
            m_ItemInteraction = null;
            m_GadsmeScreen = null;
            m_MarketFeedMeshRenderer = null;
        }

        private void OnFeedItemImageLoaded(FeedItem feedItem)
        {
            // A newer item may have replaced this one while its image loaded.
            if (feedItem != m_FeedItem || m_MarketFeedMeshRenderer == null || feedItem.Image == null)
                return;

            m_MarketFeedMeshRenderer.material.mainTexture = feedItem.Image;
        }

        private void OnGadsmePlacementLoaded(Gadsme.GadsmePlacement placement)
        {
            if (placement == m_GadsmeScreen)
                m_GadsmeHasAd = true;
        }

        private void OnGadsmePlacementNoAd(Gadsme.GadsmePlacement placement)
        {
            if (placement == m_GadsmeScreen)
                m_GadsmeHasAd = false;
        }

        private void OpenFeedItem()
        {
            if (m_FeedItem == null || string.IsNullOrEmpty(m_FeedItem.DeepLinkURL))
                return;

            DeepLinkingService.ProcessDeepLinkAsync(m_FeedItem.DeepLinkURL, true, DeepLinking.Service.eOrigin.MarketingFeed);
        }

        /// <summary>The sidebar action of the interaction beside a market feed screen.</summary>
        private class OpenFeedItemInteractionEvent : BaseInteractionEvent
        {
            private readonly AdvertisingScreenSetup m_Setup;

            public OpenFeedItemInteractionEvent(AdvertisingScreenSetup setup, ItemInteraction parent)
                : base(setup.m_FeedItem?.Title, OPEN_FEED_ITEM_ICON, parent)
            {
                m_Setup = setup;
            }

            public override void Execute()
            {
                m_Setup.OpenFeedItem();
            }
        }
    }
}
