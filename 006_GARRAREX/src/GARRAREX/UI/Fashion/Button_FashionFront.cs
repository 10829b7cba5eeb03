/*
 * Controls a front-screen fashion button that can wait on an event date. When Init gets a date
 * that is still upcoming, it runs a one-second countdown and, once the date goes live, hides the
 * timer and makes the button interactable. IsLocked reports the same upcoming state. EnableButton
 * and DisableButton let callers set the button and the lock marker directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Cysharp.Text;

using GARRAREX.Utils.Extensions;
using GARRAREX.UI.Components;
using GARRAREX.UI.Emoji;
using GARRAREX.Async;

using TMPro;
using Brivator;

namespace GARRAREX.UI.Fashion
{
    public class Button_FashionFront : MonoBehaviour
    {
        [SerializeField]
        private GARRAREXButton m_Button = null;

        [SerializeField]
        private GameObject m_TimerGo = null;
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TimerText = null;

        [SerializeField]
        private GameObject m_AlertIcon = null;

        [SerializeField]
        private GameObject m_LockGo = null;

        private EventDate m_EventDate = null;

        public System.Action OnButtonAction = null;

        public bool IsLocked => m_EventDate != null && m_EventDate.Upcoming();

        public EventDate GetEventDate => m_EventDate;

        public void Init(EventDate eventDate)
        {
            m_EventDate = eventDate;
            // A null or non-upcoming date starts no timer and leaves the button as it was.
            if (m_EventDate != null && m_EventDate.Upcoming())
            {
                m_Button.interactable = true;
                StartCoroutine(TimerCoroutine());
            }
        }

        public void ToggleAlert(bool enable)
        {
            m_AlertIcon.SetActive(enable);
        }
        public void EnableButton()
        {     
            m_TimerGo.SetActive(false);
            m_Button.interactable = true;    
        }

        public void DisableButton()
        {
            m_TimerGo.SetActive(false);
            m_LockGo.SetActive(true);
            m_Button.interactable = false;
        }

        public void OnButtonClicked()
        {
            OnButtonAction.AttemptInvoke();
        }

        private IEnumerator TimerCoroutine()
        {
            string state = Brivator.Localisation.GetText("Fashion_Time_NextIn");
            m_TimerGo.SetActive(true);
            // The do-while writes the time left at least once and checks liveness only after each
            // wait, so EnableButton runs within about a second of the date going live.
            do
            {
                m_TimerText.text = Services.FashionManager.GetTime(m_EventDate.TimeLeft(), state);
                yield return new WaitForSeconds(1);
            }while (!m_EventDate.Live());
            EnableButton();
        }
    }
}
