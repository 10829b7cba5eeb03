/*
 * Shows a banner for the group chat channel's connection state. Awake hides everything, starts an
 * endless spinner and subscribes to the chat client's status changes; OnDestroy kills the tweens
 * and unsubscribes. Shutdown shows the banner and an input blocker in the disconnected colour.
 * Connecting only swaps the spinner and text. Connected lifts the blocker, switches colour and
 * hides a visible banner after two seconds. OnShowAction is raised for Connecting and Shutdown.
 */
using ChatClient;
using DG.Tweening;
using JetBrains.Annotations;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.Groups.Chat
{
    public class GroupChatConnectionBanner : MonoBehaviour
    {
        // Inspector Fields //
        [SerializeField] private GARRAREXImage m_Banner;
        [SerializeField] private GameObject m_Blocker;
        [SerializeField] private GARRAREXImage m_ImgSpinner;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TextDisconnect;

        [SerializeField] private Color m_ColorDisconnected;
        [SerializeField] private Color m_ColorConnected;
        
        // Variables //
        private GroupChatClient Client { get; set; }
        [CanBeNull] public System.Action OnShowAction { get; set; }
        
        private Sequence m_SequenceHide;
        
        private void Awake()
        {
            m_Blocker.SetActive(false);
            m_Banner.gameObject.SetActive(false);
            // One full turn every half second, looping forever; killed in OnDestroy.
            m_ImgSpinner.rectTransform.DOLocalRotate(new Vector3(0f, 0f, -360), 0.5f,RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);

            Client = Services.GroupManager.ChatClient;
            if (Client != null)
            {
                Client.OnChannelStatusChange += OnChannelStatusChange;
                // An already connected client needs nothing. Otherwise the current status is
                // applied at once so the banner matches it before any change arrives.
                if(!Client.IsAvailable)
                    OnChannelStatusChange(Services.GroupManager.ChatClient.ChannelStatus);
            }
            else
            {
                LogService.LogError("Error : ChatClient not available");
            } 
        }
        
        private void OnDestroy()
        {
            m_ImgSpinner.DOKill();
            DOTween.Kill(m_SequenceHide);
            if (Client != null)
                Client.OnChannelStatusChange -= OnChannelStatusChange;
        }
        
        private void OnChannelStatusChange(ChannelStatus state)
        {
            switch (state)
            {
                // Does not show the banner or change its colour; it only updates what is already
                // shown.
                case ChannelStatus.Connecting:
                    m_ImgSpinner.gameObject.SetActive(true);
                    m_TextDisconnect.text = Brivator.Localisation.GetText("Chat_SocketConnecting");
                    OnShowAction.AttemptInvoke();
                    break;
                
                case ChannelStatus.Connected:
                    m_Blocker.SetActive(false);
                    m_Banner.color = m_ColorConnected;
                    m_ImgSpinner.gameObject.SetActive(false);
                    m_TextDisconnect.text = Brivator.Localisation.GetText("Chat_SocketConnected");
                
                    // Hide
                    if (m_Banner.gameObject.activeInHierarchy)
                        m_SequenceHide = DOTween.Sequence().AppendInterval(2f).AppendCallback(HideBanner).Play();
                    break;
                
                case ChannelStatus.Shutdown:
                    StopHideSequence();
                    m_Blocker.SetActive(true);
                    m_Banner.gameObject.SetActive(true);
                    m_Banner.color = m_ColorDisconnected;
                    m_ImgSpinner.gameObject.SetActive(true);
                    m_TextDisconnect.text = Brivator.Localisation.GetText("Chat_SocketDisconnected");
                    OnShowAction.AttemptInvoke();
                    break;
                
                default:
                    // Any status other than these three throws.
                    throw new System.ArgumentOutOfRangeException(nameof(state), state, null);
            }
        }
        
        /// <summary>
        /// Nulled after killing so later calls see no pending hide.
        /// </summary>
        private void StopHideSequence()
        {
            if (m_SequenceHide != null)
                m_SequenceHide.Kill();

            m_SequenceHide = null;
        }
        
        /// <summary>
        /// Runs as the sequence's final callback; it hides the banner and drops the sequence
        /// reference.
        /// </summary>
        private void HideBanner()
        {
            m_Banner.gameObject.SetActive(false);
            StopHideSequence();
        }
    }
}
