/*
 * Places a screen-space name tag over each tracked target in every LateUpdate while the panel is
 * shown. A tag is hidden when Drive.HideTag flags it, when it has no target, when it lies outside
 * the distance range, or when it falls outside the viewport. Visible tags are insertion-sorted by
 * camera distance so nearer ones draw on top and the nearest few get the large size. Disposed tags
 * go to a recycle list that CreateNameTag draws from before it instantiates. The local user's tag
 * follows badge changes from the badges manager.
 */
using System;
using System.Collections.Generic;
using Valmetix;
using GARRAREX.Containers;
using GARRAREX.UI.Views;
using UnityEngine;
using GARRAREX.Utils.Extensions;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
    public class Panel_NameTags : Panel, IOnLateUpdateListener
    {
        /// <summary>
        /// The local player's tag always uses this distance, so it passes the range check and sorts
        /// nearest.
        /// </summary>
        private const float MIN_CULL_DIST = 0.6f;
        private const float SMALL_TAG_CULL_DIST = 8;
        private const float MAX_CULL_DIST = 14;
        private const float OFFSCREEN_DIST = 28;
        private const float NEAR_PLANE_CULLER_DIST = 0.25f;
        private const int TOTAL_LARGE_TAGS = 6;
        private const float ON_SCREEN_OFFSET_Y = 10;
        /// <summary>
        /// Lifts the anchor point 0.2 units above the target.
        /// </summary>
        private static readonly Vector3 m_TargetWorldOffset = Vector3.up * 0.2f;
        
        [SerializeField] private RectTransform m_CachedRT;
        [SerializeField] private NameTag m_NameTagPrefab;
        public Action<string> OnUserNameTagRemovedEvent;
        
        public override ePanelLocation PanelLocation => ePanelLocation.Game;

        private List<NameTag> m_NameTags = new List<NameTag>(10);
        private List<NameTag> m_RecycledNameTags = new List<NameTag>(3);

        /// <summary>
        /// Pairs of index into m_NameTags and camera distance, rebuilt during each update and
        /// cleared at its end.
        /// </summary>
        private List<Pair<int, float>> m_DistanceSortList = new List<Pair<int, float>>(10);

        private void Start()
        {
            Services.BadgesManager.OnSelectedBadgeChangedEvent += OnLocalSelectedBadgeChanged;
        }

        protected override void OnAfterShow(bool showAnimation)
        {
            base.OnAfterShow(showAnimation);
            // Tags are only repositioned while the panel is shown; hiding it unsubscribes again.
            Services.MonoBehaviourEvents.SubscribeToLateUpdateLoop(this);
        }

        protected override void OnAfterHide()
        {
            base.OnAfterHide();
            Services.MonoBehaviourEvents.UnsubscribeFromLateUpdateLoop(this);
        }

        void IOnLateUpdateListener.OnLateUpdate()
        {
            UpdateNameTagPosition();
        }

        protected override void OnBeforeDestroy()
        {
            base.OnBeforeDestroy();
            Services.BadgesManager.OnSelectedBadgeChangedEvent -= OnLocalSelectedBadgeChanged;
            DisposeAllNameTags();
        }
        
        /// <summary>
        /// Returns the first tag with that id, or null.
        /// </summary>
        public NameTag GetNameTag(string lSouqaId)
        {
            return m_NameTags.Find(x => x.UserId == lSouqaId);
        }

        /// <summary>
        /// There is no check for an existing tag with the same id, and GetNameTag or DisposeNameTag
        /// only reach the first such tag. A recycled tag is set up again by Setup before reuse.
        /// </summary>
        public NameTag CreateNameTag(string lSouqaId, string lName, Transform lTarget, bool lIsPetkin, string lProcessedName = null)
        {
            NameTag lNameTag = null;
            if(m_RecycledNameTags.Count > 0)
            {
                lNameTag = m_RecycledNameTags[0];
                m_RecycledNameTags.Remove(lNameTag);
            }
            else
            {
                lNameTag = Instantiate(m_NameTagPrefab, m_CachedRT);
            }
            lNameTag.Setup(lSouqaId, lName, lTarget, lIsPetkin, lProcessedName);
            lNameTag.SetActive(true);
            m_NameTags.Add(lNameTag);
            return lNameTag;
        }
        
        private void UpdateNameTagPosition()
        {
            Camera lCamera = Services.CameraManager.GetCurrentActiveUnityCamera();
            if(lCamera == null)
            {
                // Without a camera every tag keeps its previous visibility and position.
                return;
            }
            
            for(int i = 0; i < m_NameTags.Count; i++)
            {
                NameTag iNameTag = m_NameTags[i];
                if (iNameTag == null)
                {
                    continue;
                }

                if (iNameTag.Target != null && !Drive.HideTag(iNameTag.UserId))
                {
                    Vector3 lPosition = iNameTag.Target.position + m_TargetWorldOffset;

                    float lDistanceFromCamera = MIN_CULL_DIST;
                    if(!iNameTag.IsLocalPlayer)
                    {
                        lDistanceFromCamera = Vector3.Distance(lCamera.transform.position, lPosition);
                    }

                    if (lDistanceFromCamera >= MIN_CULL_DIST &&
                        lDistanceFromCamera <= MAX_CULL_DIST)
                    {
                        Vector3 lScreenSpace = lCamera.WorldToViewportPoint(lPosition);
                        // Inside the 0–1 viewport on both axes, and z at or above 0 keeps points
                        // behind the camera out.
                        if (lScreenSpace.x >= 0f && lScreenSpace.x <= 1.0f && lScreenSpace.y >= 0f && lScreenSpace.y <= 1.0f && lScreenSpace.z >= 0)
                        {
                            iNameTag.SetInShowDistance(true);
                            // Maps the viewport point to an offset from the rect's centre. For
                            // example, x 0.75 on a width of 1080 gives 270, and y gets 10 added.
                            float lX = (lScreenSpace.x - 0.5f) * m_CachedRT.rect.width;
                            float lY = ((lScreenSpace.y - 0.5f) * m_CachedRT.rect.height) + ON_SCREEN_OFFSET_Y;
                            
                            VoiceChat.Decorate(iNameTag);
                            iNameTag.UpdatePosition(new Vector2(lX, lY));
                            
                            // With a single tag nothing is queued, so the list stays empty and
                            // sizing is skipped.
                            if (m_NameTags.Count <= 1)
                            {
                                continue;
                            }
                            
                            //Put each element by their distance to the camera on a sorted list, that way we will know which one is the closest.
                            Pair<int, float> lPair = new Pair<int, float>(i, lDistanceFromCamera);
                            bool lAdd = false;
                            for (int j = 0; j < m_DistanceSortList.Count; j++)
                            {
                                // A strict comparison puts a tag with an equal distance after the
                                // entries already there.
                                if (lDistanceFromCamera < m_DistanceSortList[j].Item2)
                                {
                                    m_DistanceSortList.Insert(j, lPair);
                                    lAdd = true;
                                    break;
                                }
                            }
                            if (lAdd)
                            {
                                continue;
                            }

                            m_DistanceSortList.Add(lPair);
                            continue;
                        }
                    }
                }

                // Reached whenever any visibility check fails.
                iNameTag.SetInShowDistance(false);
            }
            
            if(m_DistanceSortList.Count == 0)
            {
                return;
            }

            // Walking nearest first and moving each tag to first sibling leaves the nearest tag
            // last, so it draws on top. A tag is large only if it is within 8 units and at most 6
            // large tags came before it, which allows up to seven.
            int lNumberOfLargeNameTags = 0;
            for (int i = 0; i < m_DistanceSortList.Count; i++)
            {
                int lIndex = m_DistanceSortList[i].Item1;
                m_NameTags[lIndex].transform.SetAsFirstSibling();
                if (lNumberOfLargeNameTags > TOTAL_LARGE_TAGS || m_DistanceSortList[i].Item2 > SMALL_TAG_CULL_DIST)
                {
                    m_NameTags[lIndex].SetTagSize(false);
                }
                else
                {
                    m_NameTags[lIndex].SetTagSize(true);
                    lNumberOfLargeNameTags++;
                }
            }
            m_DistanceSortList.Clear();
        }

        public void DisposeNameTag(string lSouqaId)
        {
            NameTag lNameTag = GetNameTag(lSouqaId);
            DisposeNameTag(lNameTag);
        }
        
         /// <summary>
         /// The id is read before Dispose, and the removal event fires only for a non-empty id.
         /// </summary>
         private void DisposeNameTag(NameTag nameTag)
         {
             if (nameTag != null)
             {
                 string lSouqaId = nameTag.UserId;
                 nameTag.Dispose();
                 m_RecycledNameTags.Add(nameTag);
                 m_NameTags.Remove(nameTag);
                 
                 if (!string.IsNullOrEmpty(lSouqaId))
                 {
                     OnUserNameTagRemovedEvent?.AttemptInvoke(lSouqaId);
                 }
             }
         }

        public void DisposeAllNameTags()
        {
            // Runs backwards because each disposal removes its tag from m_NameTags.
            for (int i = m_NameTags.Count - 1; i >= 0; i--)
            {
                DisposeNameTag(m_NameTags[i]);
            }
        }

        private void OnLocalSelectedBadgeChanged()
        {
            // The local tag is found through the user's own id and gets the newly selected badge.
            NameTag lNameTag = GetNameTag(Services.User.SouqaID);
            if (lNameTag != null)
            {
                lNameTag.SetSelectedBadgeID(Services.User.SelectedBadgeId);
                lNameTag.UpdateBadge();
            }
        }
    }
}
