/*
 * Finds the scene's screen renderers by tag, places a Gadsme placement prefab over each one on
 * supported platforms, and gives every tagged interaction point a small sphere collider and an
 * ItemInteraction. The constructor then builds one AdvertisingScreenSetup per renderer, linking it
 * to the nearest interaction point and the nearest placement, so gathering must run before
 * SetupScreens or those links come out empty. Afterwards UpdateTvScreenMaterialsWithFeedItem
 * pushes Gadsme content and a feed item to the setups, and Cleanup releases the setups and empties
 * every list.
 */
using Gadsme;
using Brivator;
using GARRAREX.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;

namespace GARRAREX.Advertising
{
    public class GadsmeItems<T> where T : Gadsme.GadsmePlacement
    {
        private const string INTERACTION_TAG = "AdInteraction";
        private const float SPHERE_COLLIDER_RADIUS = 0.3f;
        
        private string m_RendererTag;
        /// <summary>
        /// Renderers carrying the tag, each held at most once; their order here also decides which
        /// channel number each placement gets in CreateGadsmeItems.
        /// </summary>
        private List<Renderer> m_ActiveRenderers = new List<Renderer>();
        private List<AdvertisingScreenSetup> m_screensSetup = new List<AdvertisingScreenSetup>();
        private List<ItemInteraction> m_InteractionPoints = new List<ItemInteraction>();
        
        private float m_AspectRatio;
        private GameObject m_Prefab;
        
        private float screenDistance = 32;
        
        /// <summary>
        /// Channel number that the next created placement will receive.
        /// </summary>
        private int m_CurrentPlacementID;
        private int m_MaxPlacements = 1;
        
        private List<T> m_ActiveGadsmeItems = new List<T>();
        /// <summary>
        /// Maps each renderer to the placement instantiated over it.
        /// </summary>
        private Dictionary<Renderer, Gadsme.GadsmePlacement> m_activeScreenToGadsmeScreen = new Dictionary<Renderer, Gadsme.GadsmePlacement>();
        private FeedItem m_currentDisplayingItem;

        private CancellationTokenSource m_CancellationTokenSource;
        
        public GadsmeItems(string rendererTag, float aspectRatio, GameObject prefab, int maxPlacements)
        {
            m_RendererTag = rendererTag;
            m_AspectRatio = aspectRatio;
            m_Prefab = prefab;
            m_MaxPlacements = maxPlacements;

            // Renderers are collected first because both placement creation and screen setup
            // iterate over them.
            GatherSceneRenderers();
            if (Services.AdvertManager.IsValidPlatform())
            {
                CreateGadsmeItems();
            }
            
            GatherInteractionColliders();
            
            // Runs last so the nearest-match searches can see the interaction points and
            // placements gathered above.
            SetupScreens();
        }

        public void Cleanup()
        {
            // Each setup is cleaned up before the lists are emptied, since clearing m_screensSetup
            // first would drop the only references to them.
            for (int i = 0; i < m_screensSetup.Count; i++)
            {
                m_screensSetup[i].Cleanup();
            }
            
            m_ActiveGadsmeItems.Clear();
            m_screensSetup.Clear();
            m_ActiveRenderers.Clear();
            m_InteractionPoints.Clear();
            m_activeScreenToGadsmeScreen.Clear();
        }

        /// <summary>
        /// Returns false when no screens were set up.
        /// </summary>
        public bool AnyScreenCanDisplayMarketFeed()
        {
            for (int i = 0; i < m_screensSetup.Count; i++)
            {
                if(m_screensSetup[i].CanShowMarketFeedItem())
                    return true;
            }
            return false;
        }
        
        public void GatherSceneRenderers()
        {
            var renderers = GameObject.FindGameObjectsWithTag(m_RendererTag);
            if (renderers == null || renderers.Length == 0)
                return; // Nothing to do
            
            for (int i = 0; i < renderers.Length; i++)
            {
                var renderer = renderers[i].GetComponent<Renderer>();
                if(renderer == null)
                    // The game object has no renderer assigned, next iteration
                    continue;

                // A renderer already in the list is skipped, so calling this again only appends
                // newly tagged renderers.
                if (m_ActiveRenderers.Contains(renderer))
                    continue;

                m_ActiveRenderers.Add(renderer);
            }
        }
        
        private void SetupScreens()
        {
            for (int i = 0; i < m_ActiveRenderers.Count; i++)
            {
                var renderer = m_ActiveRenderers[i];
                // Matching is done on MarketFeedMeshRenderer, so a renderer that already has a
                // setup is not given a second one.
                if (IsAlreadyAValidAdvertisingScreen(renderer))
                    // Skip it if is already a registered screen
                    continue;

                AdvertisingScreenSetup newSetup = new AdvertisingScreenSetup();
                // Every renderer becomes a market feed screen; the interaction and Gadsme links
                // below are optional.
                newSetup.SetMarketFeedScreen(renderer);

                // Check for any item interaction close to the screen
                if (TryGetClosestInteractionToScreen(renderer, out ItemInteraction closestInteraction))
                {
                    // Add the setup of the interaction
                    newSetup.SetItemInteraction(closestInteraction);
                    newSetup.SetupFeedMarketInteractionEvent();
                }

                // Do we have a GadsmeScreen next to this MarketFeed screen?
                if (Services.AdvertManager.IsValidPlatform() && TryGetClosestGadsmeScreenToScreen(renderer, out Gadsme.GadsmePlacement closestGadsmeScreen))
                {
                    // Off supported platforms CreateGadsmeItems never ran and the placement list
                    // is empty, so the platform test just skips a search that could find nothing.
                    newSetup.SetGadsmeScreen(closestGadsmeScreen);
                    newSetup.SetupGadsmeInteractionEvent();
                }

                // The setup is added even when neither an interaction nor a placement was found.
                m_screensSetup.Add(newSetup);
            }
        }

        private bool IsAlreadyAValidAdvertisingScreen(Renderer targetRenderer)
        {
            for (int i = 0; i < m_screensSetup.Count; i++)
            {
                if (m_screensSetup[i].MarketFeedMeshRenderer == targetRenderer)
                    return true;
            }
            return false;
        }

        private bool TryGetClosestInteractionToScreen(Renderer feedScreen, out ItemInteraction resultItemInteraction)
        {
            resultItemInteraction = null;
            // Starting at float.MaxValue lets any point win the first comparison, and there is no
            // distance limit. Matched points are not removed, so one interaction point can serve
            // several screens. Ties keep the earlier entry because the test is strict.
            float closestCurrentDistance = float.MaxValue;
            for(int i = 0; i < m_InteractionPoints.Count; i++)
            {
                var itemInteraction = m_InteractionPoints[i];
                var distance = Vector3.Distance(feedScreen.transform.position, itemInteraction.transform.position);
                if (distance < closestCurrentDistance)
                {
                    closestCurrentDistance = distance;
                    resultItemInteraction = itemInteraction;
                }
            }

            // False only when there are no interaction points at all.
            return resultItemInteraction != null;
        }

        private void GatherInteractionColliders()
        {
            var renderers = GameObject.FindGameObjectsWithTag(INTERACTION_TAG);
            if (renderers == null || renderers.Length == 0)
                return; // Nothing to do
            
            foreach(var interactionPoint in renderers)
            {
                if(AlreadyRegisteredItemInteraction(interactionPoint))
                    continue;
                
                // Existing components are reused, so running this twice does not stack colliders.
                var sphereCollider = interactionPoint.GetOrAddComponent<SphereCollider>();
                // Resetting the object's local scale to one keeps the 0.3 radius from being
                // stretched by the object's own scale.
                sphereCollider.transform.localScale = Vector3.one;
                sphereCollider.radius = SPHERE_COLLIDER_RADIUS;
                
                var itemInteraction = interactionPoint.GetOrAddComponent<ItemInteraction>();
                // Only interactions with no events yet are tracked. Ones that already have events
                // still get the collider but are left out of matching.
                if(itemInteraction.Events.Count <= 0)
                    m_InteractionPoints.Add(itemInteraction);
            }
        }

        private bool AlreadyRegisteredItemInteraction(GameObject targetInteractionPointGameObject)
        {
            for (int i = 0; i < m_InteractionPoints.Count; i++)
            {
                if (m_InteractionPoints[i].gameObject == targetInteractionPointGameObject)
                    return true;
            }

            return false;
        }

        private bool TryGetClosestGadsmeScreenToScreen(Renderer feedScreen, out Gadsme.GadsmePlacement gadsmePlacement)
        {
            gadsmePlacement = null;
            // Same nearest-match rule as for interaction points: there is no distance limit, ties
            // keep the earlier entry, and a placement may pair with several screens.
            float closestCurrentDistance = float.MaxValue;
            for(int i = 0; i < m_ActiveGadsmeItems.Count; i++)
            {
                var gadsmeScreen = m_ActiveGadsmeItems[i];
                var distance = Vector3.Distance(feedScreen.transform.position, gadsmeScreen.transform.position);
                if (distance < closestCurrentDistance)
                {
                    closestCurrentDistance = distance;
                    gadsmePlacement = gadsmeScreen;
                }
            }

            return gadsmePlacement != null;
        }
        
        private void CreateGadsmeItems()
        {
            for (int i = 0; i < m_ActiveRenderers.Count; i++)
            {
                var renderer = m_ActiveRenderers[i];
                // It is parented under the renderer's parent, so copying the local position and
                // rotation puts the placement exactly where the renderer is.
                var instantiatedPrefab = GameObject.Instantiate(m_Prefab, renderer.transform.parent);
                instantiatedPrefab.transform.localPosition = renderer.transform.localPosition;
                instantiatedPrefab.transform.localRotation = renderer.transform.localRotation;
                // Width is height times aspect ratio, ignoring the renderer's own x scale. For
                // example, a y scale of 2 with aspect 1.5 gives an x scale of 3.
                instantiatedPrefab.transform.localScale =
                    new Vector3(renderer.transform.localScale.y * m_AspectRatio,
                        renderer.transform.localScale.y, renderer.transform.localScale.z);

                var t = instantiatedPrefab.GetComponent<T>();
                t.adChannelNumber = m_CurrentPlacementID;
                // Channel numbers rise by one per renderer and then stop at m_MaxPlacements - 1.
                // With 3 placements and 5 renderers they run 0, 1, 2, 2, 2.
                m_CurrentPlacementID = System.Math.Clamp(m_CurrentPlacementID + 1, 0, m_MaxPlacements - 1);
                m_ActiveGadsmeItems.Add(t);
                // Dictionary.Add would throw on a repeated renderer, which the deduplication in
                // GatherSceneRenderers prevents.
                m_activeScreenToGadsmeScreen.Add(renderer, t);
            }
        }
        
        private void UpdateGadsmeItem()
        {
            // Nothing is pushed unless Gadsme is both available and running.
            if(!Services.SceneAdvertisement.IsGadsmeAvailable ||
               !Services.SceneAdvertisement.IsGadsmeRunning)
                return;

            for (int i = 0; i < m_screensSetup.Count; i++)
            {
                m_screensSetup[i].SetGadsmeFeedItem();
            }
        }
        
        public void UpdateTvScreenMaterialsWithFeedItem(FeedItem feedItem)
        {
            // Gadsme content goes out first, then the feed item reaches only the screens whose
            // CanShowMarketFeedItem allows it.
            UpdateGadsmeItem();
            for (int i = 0; i < m_screensSetup.Count; i++)
            {
                if (m_screensSetup[i].CanShowMarketFeedItem())
                {
                    m_screensSetup[i].SetMarketFeedItem(feedItem);
                }
            }
            LogService.Log("UpdateTvScreenMaterialsWithFeedItem called **** ");
        }
    }
}
