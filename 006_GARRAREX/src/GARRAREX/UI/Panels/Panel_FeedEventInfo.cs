using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using GARRAREX.Metrics;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Localisation = Brivator.Localisation;

namespace GARRAREX.UI.Panels
{    
    /// <summary>
    /// Pop-up showing a copy of an event cell and its description. The Go button leads to a deep
    /// link or an external URL and shows a bouncing level lock when the user's level is too low.
    /// </summary>
    public class Panel_FeedEventInfo : Panel
    {
        private EventData m_Data; // The data of the even to show
        // Components
        private ScrollRect m_ScrollView;
        private RectTransform m_ScrollRect;
        private RectTransform m_ScrollParentRect;
        private EventFeedElement m_EventElement; // Copy of the event 
        private GARRAREXTextMeshProUGUI m_TxtDescription; // Text of the panel
        private GameObject m_BtnGo; // The go button to go to the event
        
        private RectTransform m_PopOut; // The pop out anchor to mod size
        private RectTransform m_LevelLock; // The level lock object
        private GARRAREXTextMeshProUGUI m_TxtLevel; // level copy
        
        private System.Action m_CloseCallback; // call back to clear to stop close register bug
        
        private Sequence m_LevelBounce; // Tween for the level move
        private Sequence m_LevelNo; // X axis move

        private bool m_HasCheckedScrollPos; // Whether the scroll position has been reset once

        protected override void Awake()
        {
            base.Awake();
            
            m_PopOut = transform.FindComponent<RectTransform>("Panel/PopOut");
            m_ScrollParentRect = m_PopOut.FindComponent<RectTransform>("Scroll");
            m_ScrollView = m_PopOut.FindComponent<ScrollRect>("Scroll/Scroll View");
            m_ScrollRect = m_ScrollView.GetComponent<RectTransform>();
            m_TxtDescription = m_ScrollView.transform.FindComponent<GARRAREXTextMeshProUGUI>("Viewport/Content/TxtDescription");
            m_EventElement = m_PopOut.FindComponent<EventFeedElement>("EventFeedElement");
            
            m_BtnGo = m_PopOut.FindGameObject("BtnGo");
            m_LevelLock = m_BtnGo.transform.FindComponent<RectTransform>("LevelLock");
            m_TxtLevel = m_LevelLock.transform.FindComponent<GARRAREXTextMeshProUGUI>("TxtLevel");
            
            // Hook the bounce
            m_LevelBounce = DOTween.Sequence();
            
            // One bounce cycle is 12 up over 0.5s, back down over 0.5s, then a 0.5s rest, so 1.5s
            // in all. SetLoops(-1) repeats it forever.
            m_LevelBounce.Append(m_LevelLock.DOAnchorPosY(12, 0.5f));
            m_LevelBounce.Append(m_LevelLock.DOAnchorPosY(0, 0.5f));
            m_LevelBounce.AppendInterval(0.5f);
            
            // Targeting the lock transform lets DOTween.Kill(m_LevelLock) in OnDestroy reach this
            // sequence too.
            m_LevelBounce.SetTarget(m_LevelLock);
            m_LevelBounce.SetLoops(-1);
            
            if (Localisation.GetLanguage == Localisation.Language.Arabic)
            {
                m_TxtDescription.color = Color.white;
            }
        }
        
        #region Animation
        private void OnEnable()
        {
            Services.ApplicationBackHandler.RegisterBackDelegate(gameObject, OnBtnBack);

            if (!m_HasCheckedScrollPos)
            {
                StartCoroutine(DelayedScrollReset());
            }
        }

        private void OnDisable()
        {
            Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject);
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Both sequences and any tweens on the two transforms are killed so none keep running
            // after the panel is destroyed.
            DOTween.Kill(m_LevelBounce);
            DOTween.Kill(m_LevelNo);
            DOTween.Kill(m_PopOut);
            DOTween.Kill(m_LevelLock);
        }

        /// <summary>
        /// Do the tween in for the panel
        /// </summary>
        protected override void OnTweenShow(System.Action finishedCallback)
        {
            m_PopOut.localScale = Vector3.zero; // Set to nothing scale

            // tween to full scale over 0.1 seconds, bring back the interaction when done
            m_PopOut.DOScale(Vector3.one, 0.1f)
                .OnComplete(() =>
                {
                    finishedCallback();
                });
        }

        /// <summary>
        /// Reverse tween to scale to nothing out
        /// </summary>
        /// <param name="finishedCallback"></param>
        protected override void OnTweenHide(System.Action finishedCallback)
        {
            // Tween out and destroy when the alpha reaches 0
            m_PopOut.DOScale(Vector3.zero, 0.1f)
                    .OnComplete(()=> 
                    {
                        // Remove from view
                        finishedCallback();
                    });
        }
        #endregion
        /// <summary>
        /// Entry point for the panel once visible, sets the sub components (Element and Txt), sets the go button to go to event, sets the size of the panel to accomodate either a go button or no go button
        /// </summary>
        public void Initialise(EventData data, System.Action callback)
        {
            m_Data = data;
            m_CloseCallback = callback;
            m_EventElement.Initialise(m_Data, 0); // Set the event data for the fake cell
            m_TxtDescription.text = m_Data.Description;

            // The button needs a link to follow and the event open at server time. Otherwise the
            // scroll area grows from 472 to 610 to fill the space.
            if ((m_Data.HasDeepLink || m_Data.HasExternalLink) && m_Data.GetState(WebServices.ServerTime) == EventData.State.InProgress)
            {
                m_BtnGo.SetActive(true);
                m_ScrollParentRect.sizeDelta = new Vector2(m_ScrollParentRect.sizeDelta.x, 472);

                // A MinLevel of zero or less never locks.
                if (m_Data.MinLevel > 0 && Services.User.XPLevel < m_Data.MinLevel)
                {
                    // Turn on the lock and shake it
                    m_LevelLock.gameObject.SetActive(true);
                    m_TxtLevel.text = LocalisationKeys.BuildLevelTitle.LocaliseWithReplacement("<LEVEL>", m_Data.MinLevel.ToString());
                    m_LevelBounce.Play();
                }
                else
                {
                    m_LevelLock.gameObject.SetActive(false);
                }
            }
            else
            {
                m_BtnGo.SetActive(false);
                m_ScrollParentRect.sizeDelta = new Vector2(m_ScrollParentRect.sizeDelta.x, 610);
            }

            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(DelayedScrollReset());
            }
        }

        /// <summary>
        /// Reset the scroll to top
        /// </summary>
        private System.Collections.IEnumerator DelayedScrollReset()
        {
            yield return null;
            m_HasCheckedScrollPos = true;
            m_ScrollView.verticalNormalizedPosition = 1f;
            m_ScrollView.enabled = (m_ScrollView.content.rect.height > m_ScrollRect.rect.height);
        }
        
        #region Button Callbacks
        /// <summary>
        /// Call back from back button, just hides the panel
        /// </summary>
        public void OnBtnBack()
        {
            m_CloseCallback.AttemptInvoke();
            Services.UIManager.Pop(this);
        }

        /// <summary>
        /// Send the metric of going to the deep link and then fires the deep linking call
        /// </summary>
        public void OnBtnGo()
        {
            // A locked press records the attempt with false, then shakes the lock instead of
            // navigating.
            if (Services.User.XPLevel < m_Data.MinLevel)
            {
                // Send the metric to say a user has attempted locked deeplink
                (new FeedEventInfoDeeplink(false, m_Data.Id)).Send();
 
                // already playing a no
                if (m_LevelNo != null)
                {
                    return;
                }
                                
                // Pause the bounce
                m_LevelBounce.Pause();

                // Kill off any tweens targeting this transform
                m_LevelNo.Kill();
                
                // Do movement
                m_LevelNo = DOTween.Sequence();
                // The lock moves between 235 and 207 at 0.05s per leg, and three loops take 0.3s.
                // It then settles at 221, midway between the two.
                m_LevelNo.Append(m_LevelLock.DOAnchorPosX(235, 0.05f));
                m_LevelNo.Append(m_LevelLock.DOAnchorPosX(207, 0.05f));

                // Jump out
                m_LevelNo.SetLoops(3);
                m_LevelNo.SetTarget(m_LevelLock);
                
                // Return to center offset
                m_LevelNo.OnComplete(() =>
                {
                    m_LevelLock.DOAnchorPosX(221, 0.05f).OnComplete(() =>
                    {
                        // Resumes the paused bounce. Clearing m_LevelNo allows the next shake.
                        m_LevelBounce.TogglePause();
                        m_LevelNo = null;
                    });
                });
                
                m_LevelNo.Play();
                
                return;
            }
            
            (new FeedEventInfoDeeplink(true, m_Data.Id)).Send();
            
            // A deep link takes priority when both a deep link and an external link are set.
            if (m_Data.HasDeepLink)
            {
                Services.DeepLinkingService.ProcessDeepLinkAsync(m_Data.DeepLink);
                return;
            }

            if (m_Data.HasExternalLink)
            {
                // The external URL opens only after the user confirms. Choosing No does nothing.
                PopupController.ShowMessage(
                    PopupDataFactory.eButtonType.NoYes, 
                    Localisation.GetText("OpenURL"),
                    Localisation.GetText("NavigateToAdvert"), 
                    () => { Application.OpenURL(m_Data.ExternalURL); }, 
                    null);
            }
        }
        #endregion
    }
}
