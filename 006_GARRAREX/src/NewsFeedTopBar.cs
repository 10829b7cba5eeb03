/*
 * Shows the server time as "HH:MM UTC", refreshed every five seconds. It also enables a
 * scroll-to-top button only when the list is scrolled down and taller than its viewport.
 */
using System.Collections;
using System.Text;
using GARRAREX.UI.Components;
using GARRAREX.WebService;
using UnityEngine;
using UnityEngine.UI;

public class NewsFeedTopBar : MonoBehaviour
{
	[SerializeField] private ScrollRect          m_ScrollRect = null;
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtTime    = null;
	[SerializeField] private GARRAREXButton          m_BtnTop     = null;

	private StringBuilder           m_Builder = new StringBuilder();
	private IEnumerator             m_TimeRoutine;
	private RectTransform           m_rectTransform;

	private void Awake()
	{
		m_BtnTop.interactable = false;

		m_ScrollRect.onValueChanged.AddListener(OnScrollValueChanged);
		m_rectTransform = (RectTransform)m_ScrollRect.transform;
	}

	/// <summary>
	/// Unity calls OnEnable before the first Start, so the routine is created and started only
	/// here. After a disable, OnEnable resumes the same enumerator.
	/// </summary>
	private void Start()
	{
		if (m_TimeRoutine == null)
		{
			m_TimeRoutine = UpdateTimeCoroutine();
			StartCoroutine(m_TimeRoutine);
		}
	}

	protected void OnEnable()
	{
		if (m_TimeRoutine != null)
		{
			StartCoroutine(m_TimeRoutine);
		}
	}

	private void OnDisable()
	{
		if (m_TimeRoutine != null)
		{
			StopCoroutine(m_TimeRoutine);
		}
	}

	private void OnDestroy()
	{
		m_ScrollRect.onValueChanged.RemoveListener(OnScrollValueChanged);
	}

	private IEnumerator UpdateTimeCoroutine()
	{
		var updateDelay = new WaitForSeconds(5);

		while (true)
		{
			if (m_TxtTime != null)
			{
				// Reuses one builder each tick instead of allocating a new one.
				m_Builder.Length = 0;
				m_Builder.Append(WebServices.ServerTime.Hour.ToString("00"));
				m_Builder.Append(":");
				m_Builder.Append(WebServices.ServerTime.Minute.ToString("00"));
				m_Builder.Append(" UTC");

				m_TxtTime.text = m_Builder.ToString();
			}

			yield return updateDelay;
		}
	}

	public void OnBtnTop()
	{
		m_ScrollRect.verticalNormalizedPosition = 1;
	}

	private void OnScrollValueChanged(Vector2 pos)
	{
		// y = 1 is the top of the list. At y = 0.996 the gap is 0.004, under the 0.005 threshold,
		// so the button stays off.
		m_BtnTop.interactable = m_rectTransform.rect.height < m_ScrollRect.content.rect.height && (1 - pos.y) > 0.005f;
	}
}
