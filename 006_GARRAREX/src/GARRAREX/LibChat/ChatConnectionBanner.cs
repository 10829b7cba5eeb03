/*
 * Shows a banner for the chat web socket state, listening to LibChatManager.OnWebSocketConnection
 * from Awake until OnDestroy. Idle and downtime show the banner and an input blocker, connecting
 * states show the spinner, and connected removes the blocker and hides the banner two seconds
 * later if it was visible. The delayed hide is a tween sequence that both banner-raising states
 * kill first, so a pending hide cannot close a newly raised banner.
 */
using DG.Tweening;
using GARRAREX.UI.Components;
using GARRAREX.WebService;
using Brivator;
using UnityEngine;

namespace GARRAREX.LibChat
{
	public class ChatConnectionBanner : MonoBehaviour
	{
		[SerializeField]
		private GARRAREXImage m_Banner = null;
		[SerializeField]
		private GameObject m_Blocker = null;
		[SerializeField]
		private GARRAREXImage m_ImgSpinner = null;
		[SerializeField]
		private GARRAREXTextMeshProUGUI m_TextDisconnect = null;
		[SerializeField]
		private Color m_ColorDisconnected;
		[SerializeField]
		private Color m_ColorConnected;

		/// <summary>
		/// Holds the pending delayed hide, or null when none is queued.
		/// </summary>
		private Sequence m_SequenceHide;

		private void Awake()
		{
			m_Blocker.SetActive(false);
			m_Banner.gameObject.SetActive(false);

			//Make sure we loop our loading spinner
			m_ImgSpinner.rectTransform.DOLocalRotate(new Vector3(0.0f, 0.0f, -360), 0.5f, RotateMode.FastBeyond360)
				.SetEase(Ease.Linear)
				.SetLoops(-1);

			//Set and Listen for connection states
			LibChatManager.OnWebSocketConnection += OnWebSocketConnectionChange;
			// The handler is only called at start when not connected, so an already-connected chat
			// never shows the banner.
			if (Services.LibChatManager.WebSocketState != WebConnectionState.CONNECTED)
				OnWebSocketConnectionChange(Services.LibChatManager.WebSocketState);
		}

		private void OnDestroy()
		{
			// The spinner tween loops without end, so it must be killed explicitly.
			m_ImgSpinner.rectTransform.DOKill();
			StopHideSequence();
			LibChatManager.OnWebSocketConnection -= OnWebSocketConnectionChange;
		}

		private void OnWebSocketConnectionChange(WebConnectionState state)
		{
			switch (state)
			{
				case WebConnectionState.IDLE:
					StopHideSequence();
					m_Blocker.SetActive(true);
					m_Banner.gameObject.SetActive(true);
					m_Banner.color = m_ColorDisconnected;
					m_ImgSpinner.gameObject.SetActive(false);
					m_TextDisconnect.text = Localisation.GetText("Chat_SocketDisconnected");
					break;
				// Connecting states change only the spinner and text; the banner's visibility and
				// the blocker are left as they were.
				case WebConnectionState.BEGIN_CONNECTING:
				case WebConnectionState.CONNECTING:
					m_ImgSpinner.gameObject.SetActive(true);
					m_TextDisconnect.text = Localisation.GetText("Chat_SocketConnecting");
					break;
				case WebConnectionState.CONNECTED:
					m_Blocker.SetActive(false);
					m_Banner.color = m_ColorConnected;
					m_ImgSpinner.gameObject.SetActive(false);
					m_TextDisconnect.text = Localisation.GetText("Chat_SocketConnected");

					//Hide the banner
					if (m_Banner.gameObject.activeInHierarchy)
					{
						//Show the connected banner for 2 seconds
						m_SequenceHide = DOTween.Sequence().AppendInterval(2.0f).AppendCallback(HideBanner).Play();
					}
					break;
				// Inactive changes only the colour and text, keeping the current visibility and
				// blocker.
				case WebConnectionState.CONNECTEDINACTIVE:
					m_Banner.color = m_ColorDisconnected;
					m_TextDisconnect.text = Localisation.GetText("Chat_SocketInactive");
					break;
				case WebConnectionState.DOWNTIME:
					StopHideSequence();
					m_Blocker.SetActive(true);
					m_Banner.gameObject.SetActive(true);
					m_Banner.color = m_ColorDisconnected;
					m_ImgSpinner.gameObject.SetActive(true);
					m_TextDisconnect.text = Localisation.GetText("Chat_SocketReconnecting");
					break;
			}
		}

		private void StopHideSequence()
		{
			//Kill and nullify the sequence
			m_SequenceHide?.Kill();
			m_SequenceHide = null;
		}

		private void HideBanner()
		{
			// The blocker was already cleared when the connection was made; this only hides the
			// banner and drops the finished sequence.
			m_Banner.gameObject.SetActive(false);
			StopHideSequence();
		}
	}
}
