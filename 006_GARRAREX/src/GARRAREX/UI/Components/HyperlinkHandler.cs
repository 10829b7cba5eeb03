using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GARRAREX.UI.Components
{
	/// <summary>
	/// Reports presses on the links of a rich text ("&lt;link=id&gt;...&lt;/link&gt;") by their id,
	/// for the panel to act on, instead of opening them as addresses.
	/// </summary>
	public class HyperlinkHandler : MonoBehaviour, IPointerClickHandler
	{
		[SerializeField] private TMP_Text m_Text = null;

		public event Action<string> OnHyperlinkPressed;

		private void Awake()
		{
			if (m_Text == null)
			{
				m_Text = GetComponent<TMP_Text>();
			}
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (m_Text == null)
			{
				return;
			}

			Camera camera = Services.Ref.UIManager.Exists ? Services.UIManager.Canvas.worldCamera : null;
			int linkIndex = TMP_TextUtilities.FindIntersectingLink(m_Text, eventData.position, camera);
			if (linkIndex >= 0 && linkIndex < m_Text.textInfo.linkInfo.Length)
			{
				OnHyperlinkPressed?.Invoke(m_Text.textInfo.linkInfo[linkIndex].GetLinkID());
			}
		}
	}
}
