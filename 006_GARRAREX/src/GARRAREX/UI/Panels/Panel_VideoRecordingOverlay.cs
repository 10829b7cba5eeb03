/*
 * Shows a floating set of record, stop, spin-wait and play buttons and forwards each press to the
 * scene's ScreenRecorderiOS as a command string. Only one of the four buttons is visible at a
 * time; SetButtonState picks it, and the spin-wait state switches itself to play after three
 * seconds. Dragging the overlay reveals a close button, and dropping the pointer close enough to
 * that button closes the overlay. The button references are looked up again on every enable, and
 * the panel then resets to the record state with the close button hidden.
 */
using Brivator;
using GARRAREX.UI.Emoji;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
    public class Panel_VideoRecordingOverlay : Panel
    {

        /// <summary>
        /// Each state names the single button that SetButtonState leaves visible.
        /// </summary>
        public enum VideoRecordButtonState
        {
            Record,
            Stop,
            PlaySpinWait,
            Play
        }

        /// <summary>
        /// Compared against a squared distance, so no square root is needed; 14400 is 120 squared,
        /// so a drop up to 120 units from the close button's centre closes the overlay.
        /// </summary>
        const float CLOSE_THRESHOLD = 14400f;

        /// <summary>
        /// Its worldCamera is used to turn pointer screen positions into world space in
        /// GetSqrPointerDistanceFromCloseButton.
        /// </summary>
        Canvas rootCavas;
        GameObject m_VideoRecCloseButton;
        GameObject m_RecButton;
        GameObject m_StopButton;
        GameObject m_PlayButton;
        GameObject m_PlaySpinWaitButton;
        ScreenRecorderiOS m_ScreenRecorderiOS;

        public override bool IsProtected
        {
            get
            {
                return true;
            }
        }

        public override ePanelLocation PanelLocation
        {
            get
            {
                return ePanelLocation.All;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            rootCavas = GetComponent<Canvas>();
        }

        /// <summary>
        /// The lookups run on every enable, so a hierarchy changed while the panel was disabled is
        /// picked up again.
        /// </summary>
        void OnEnable()
        {
            m_VideoRecCloseButton = gameObject.transform.FindGameObject("ButtonCenter");
            // Get all RecordButtons
            m_RecButton = gameObject.transform.FindGameObject("ButtonRoot/ButtonRecord");
            m_StopButton = gameObject.transform.FindGameObject("ButtonRoot/ButtonStop");
            m_PlayButton = gameObject.transform.FindGameObject("ButtonRoot/ButtonPlay");
            // Searches the whole scene and keeps the first instance found; if there is none, the
            // click handlers log an error instead of sending commands.
            m_ScreenRecorderiOS = (ScreenRecorderiOS)FindObjectOfType(typeof(ScreenRecorderiOS));
            if (!m_ScreenRecorderiOS)
            {
                LogService.LogError("ScreenRecorderiOS is not found!");
            }

            m_PlaySpinWaitButton = gameObject.transform.FindGameObject("ButtonRoot/ButtonPlaySpinWait");

            SetButtonState(VideoRecordButtonState.Record);
            m_VideoRecCloseButton.SetActive(false);
        }

        /// <summary>
        /// Nothing changes unless the record, stop and play buttons were all found; each case shows
        /// one button and hides the other three.
        /// </summary>
        public void SetButtonState(VideoRecordButtonState state)
        {
            if (m_RecButton && m_StopButton && m_PlayButton)
            {
                switch (state)
                {
                    case VideoRecordButtonState.Record:
                        m_RecButton.SetActive(true);
                        m_StopButton.SetActive(false);
                        m_PlaySpinWaitButton.SetActive(false);
                        m_PlayButton.SetActive(false);
                        break;
                    case VideoRecordButtonState.Stop:
                        m_RecButton.SetActive(false);
                        m_StopButton.SetActive(true);
                        m_PlaySpinWaitButton.SetActive(false);
                        m_PlayButton.SetActive(false);
                        break;
                    case VideoRecordButtonState.PlaySpinWait:
                        m_RecButton.SetActive(false);
                        m_StopButton.SetActive(false);
                        m_PlaySpinWaitButton.SetActive(true);
                        m_PlayButton.SetActive(false);
                        // Each entry into this state starts a new three-second timer.
                        StartCoroutine(SetPlayInSeconds(this, 3));
                        break;
                    case VideoRecordButtonState.Play:
                        m_RecButton.SetActive(false);
                        m_StopButton.SetActive(false);
                        m_PlaySpinWaitButton.SetActive(false);
                        m_PlayButton.SetActive(true);
                        break;
                }
            }

        }

        /// <summary>
        /// Waits the given number of seconds on scaled game time, then moves the panel to the play
        /// state.
        /// </summary>
        IEnumerator SetPlayInSeconds(Panel_VideoRecordingOverlay lInstance, int lSeconds)
        {
            yield return new WaitForSeconds(lSeconds);
            lInstance.SetButtonState(VideoRecordButtonState.Play);
        }

        public void OnRecordClick()
        {
            Services.SFXManager.PlaySound(SFXManager.eButtonType.Select);

            // The command goes through a static method; the found instance only decides whether it
            // is sent or an error is logged.
            if ((bool)m_ScreenRecorderiOS)
                ScreenRecorderiOS.RecordOverlayCallback("record");
            else
                LogService.LogError("ScreenRecorderiOS is not found (RECORD)!!");
        }

        public void OnStopClick()
        {
            Services.SFXManager.PlaySound(SFXManager.eButtonType.Select);

            if ((bool)m_ScreenRecorderiOS)
                ScreenRecorderiOS.RecordOverlayCallback("stop");
            else
                LogService.LogError("ScreenRecorderiOS is not found (STOP)!!");
        }

        public void OnPlayClick()
        {
            Services.SFXManager.PlaySound(SFXManager.eButtonType.Select);

            if ((bool)m_ScreenRecorderiOS)
                ScreenRecorderiOS.RecordOverlayCallback("play");
            else
                LogService.LogError("ScreenRecorderiOS is not found (PLAY)!!");
        }

        /// <summary>
        /// The close button appears as soon as any drag begins and stays visible until the drop.
        /// </summary>
        public void OnDrag(BaseEventData eventData)
        {
            m_VideoRecCloseButton.SetActive(true);
        }

        public void OnDrop(BaseEventData eventData)
        {
            // A drop with no earlier drag finds the close button inactive and does nothing.
            if (m_VideoRecCloseButton.activeInHierarchy)
            {
                m_VideoRecCloseButton.SetActive(false);

                if (eventData is PointerEventData pointerData)
                {
                    // Only pointer events have a screen position, so other event data hides the
                    // button without closing the overlay.
                    if (GetSqrPointerDistanceFromCloseButton(pointerData) < CLOSE_THRESHOLD)
                    {
                        Services.ScreenRecording.CloseOverlay();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the squared distance, in this panel's local units, between the pointer and the
        /// close button's localPosition.
        /// </summary>
        private float GetSqrPointerDistanceFromCloseButton(PointerEventData pointerData)
        {
            // Converts screen to world with the canvas camera, then world to this transform's
            // local space; the assignment to Vector2 drops z. For example, a pointer 90 units
            // right and 90 units up from the button gives 8100 + 8100 = 16200, which is above
            // 14400, so the overlay stays open.
            Vector2 localPointerPosition = transform.InverseTransformPoint(
                rootCavas.worldCamera.ScreenToWorldPoint(pointerData.position)
            );
            localPointerPosition.x -= m_VideoRecCloseButton.transform.localPosition.x;
            localPointerPosition.y -= m_VideoRecCloseButton.transform.localPosition.y;
            return localPointerPosition.sqrMagnitude;
        }

    }

}
