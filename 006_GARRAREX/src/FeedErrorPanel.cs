using System.Collections;
using GARRAREX.UI.Components;
using UnityEngine;

/// <summary>
/// A message shown over the bottom of the feed for a few seconds (a failed request, a sent
/// comment).
/// </summary>
public class FeedErrorPanel : MonoBehaviour
{
	private const float ShowTime = 3f;

	[SerializeField] private RectTransform m_Rect = null;
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtMessage = null;
	[SerializeField] private GameObject m_Content = null;

	private Coroutine m_Routine;

	/// <summary>Keeps the message above the feed's bottom inset.</summary>
	public void SetOnScreenOffset(float bottomOffset)
	{
		if (m_Rect != null)
		{
			m_Rect.anchoredPosition = new Vector2(m_Rect.anchoredPosition.x, bottomOffset);
		}
	}

	public void Show(string message)
	{
		if (m_TxtMessage != null)
		{
			m_TxtMessage.text = message ?? string.Empty;
		}
		if (m_Routine != null)
		{
			StopCoroutine(m_Routine);
		}
		SetVisible(true);
		m_Routine = StartCoroutine(HideLater());
	}

	private IEnumerator HideLater()
	{
		yield return new WaitForSeconds(ShowTime);
		SetVisible(false);
		m_Routine = null;
	}

	private void SetVisible(bool visible)
	{
		(m_Content != null ? m_Content : gameObject).SetActive(visible);
	}
}
