using System.Collections;
using System.Collections.Generic;
using Cysharp.Text;
using DG.Tweening;
using GARRAREX.Contests;
using GARRAREX.Metrics;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Localisation = Brivator.Localisation;

namespace GARRAREX.UI.Panels
{    
    /// <summary>
    /// Pop-up showing a copy of a contest cell and its scrollable description. The Go button
    /// appears only while submissions are open.
    /// </summary>
    public class Panel_FeedContestInfo : Panel
    {
        private ContestGroup m_Data; // The data of the contest to show
        // Components
        private ScrollRect m_ScrollView;
        private RectTransform m_ScrollRect;
        private RectTransform m_ScrollParentRect;
        private ContestFeedElement m_ContestElement; // Copy of the contest 
        private GARRAREXTextMeshProUGUI m_TxtDescription; // Text of the panel
        private GameObject m_BtnGo; // The go button to go to the event
        
        private RectTransform m_PopOut; // The pop out anchor to mod size
        
        private System.Action m_CloseCallback; // call back to clear to stop close register bug 

        private bool m_HasCheckedScrollPos; // Whether the latest scroll reset has run

        protected override void Awake()
        {
            base.Awake();
            
            m_PopOut = transform.FindComponent<RectTransform>("Panel/PopOut");
            m_ScrollParentRect = m_PopOut.FindComponent<RectTransform>("Scroll");
            m_ScrollView = m_PopOut.FindComponent<ScrollRect>("Scroll/Scroll View");
            m_ScrollRect = m_ScrollView.GetComponent<RectTransform>();
            m_TxtDescription = m_ScrollView.transform.FindComponent<GARRAREXTextMeshProUGUI>("Viewport/Content/TxtDescription");
            m_ContestElement = m_PopOut.FindComponent<ContestFeedElement>("ContestFeedElement");
            
            m_BtnGo = m_PopOut.FindGameObject("BtnGo");

            if (Localisation.GetLanguage == Localisation.Language.Arabic)
            {
                m_TxtDescription.color = Color.white;
            }
        }
        
        #region Animation
        private void OnEnable()
        {
            // Registered on enable and removed on disable, so the back button only closes this
            // pop-up while it is active.
            Services.ApplicationBackHandler.RegisterBackDelegate(gameObject, OnBtnBack);

            // Enable schedules the reset here only while one is pending. Other resets come from
            // Initialise.
            if (!m_HasCheckedScrollPos)
            {
                StartCoroutine(DelayedScrollReset());
            }
        }

        private void OnDisable()
        {
            Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject);
        }

        /// <summary>
        /// Do the tween in for the panel
        /// </summary>
        protected override void OnTweenShow(System.Action finishedCallback)
        {
            // Starts at zero scale so the pop-out grows from nothing.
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
        public void Initialise(ContestGroup data, System.Action callback)
        {
            m_Data = data;
            m_CloseCallback = callback;
            m_ContestElement.Initialise(m_Data, 0); // Set the event data for the fake cell
            m_TxtDescription.text = m_Data.Description;

            // The submit window state at server time decides the Go button. The scroll area is 472
            // tall with the button and 610 without it.
            if ((ContestState)m_Data.GetState(ContestGroup.DateType.Submit, WebServices.ServerTime) == ContestState.Open)
            {
                m_BtnGo.SetActive(true);
                m_ScrollParentRect.sizeDelta = new Vector2(m_ScrollParentRect.sizeDelta.x, 472);
            }
            else
            {
                m_BtnGo.SetActive(false);
                m_ScrollParentRect.sizeDelta = new Vector2(m_ScrollParentRect.sizeDelta.x, 610);
            }

            // A coroutine needs an active object. When inactive, the next OnEnable does the reset
            // instead.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(DelayedScrollReset());
            }
            else
            {
                m_HasCheckedScrollPos = false;
            }
        }
        
        /// <summary>
        /// Reset the scroll to top
        /// </summary>
        private System.Collections.IEnumerator DelayedScrollReset()
        {
            // Waits one frame so layout has sized the new description before it is measured.
            yield return null;
            m_HasCheckedScrollPos = true;
            m_ScrollView.verticalNormalizedPosition = 1f;
            // Scrolling is enabled only when the content is taller than the view, so short text
            // stays fixed.
            m_ScrollView.enabled = (m_ScrollView.content.rect.height > m_ScrollRect.rect.height);
        }
        
        #region Button Callbacks
        /// <summary>
        /// Call back from back button, just hides the panel
        /// </summary>
        public void OnBtnBack()
        {
            // The caller's callback runs before the pop.
            m_CloseCallback.AttemptInvoke();
            Services.UIManager.Pop(this);
        }

        /// <summary>
        /// Send the metric of going to the deep link and then fires the deep linking call
        /// </summary>
        public void OnBtnGo()
        {
            (new FeedContestInfoDeeplink(m_Data.Id)).Send();

            Services.DeepLinkingService.ProcessDeepLinkAsync("avakinlife://fashion/group/" + m_Data.GroupId.ToString());
        }
        #endregion
    }
}
