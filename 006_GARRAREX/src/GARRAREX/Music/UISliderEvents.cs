/*
 * Forwards pointer down and pointer up on this object to two callbacks supplied in Initialise.
 * This tells UITrackScrubber when a press on the slider starts and ends.
 */
using GARRAREX.Utils.Extensions;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GARRAREX.Music
{
    public class UISliderEvents : MonoBehaviour,
                              IPointerUpHandler,
                              IPointerDownHandler
    {
        private Action OnPointerUpActon;
        private Action OnPointerDownActon;

        public void Initialise(Action onPointerUp, Action onPointerDown)
        {
            OnPointerUpActon = onPointerUp;
            OnPointerDownActon = onPointerDown;
        }

        /// <summary>
        /// Unity sends pointer up to the object that received the pointer down, even if the pointer
        /// was lifted elsewhere. A drag therefore always ends with this callback.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            OnPointerUpActon.AttemptInvoke();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            OnPointerDownActon.AttemptInvoke();
        }
    }
}
