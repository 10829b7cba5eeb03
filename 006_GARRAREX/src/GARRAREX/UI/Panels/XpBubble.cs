using System;
using DG.Tweening;
using GARRAREX.UI.Components;
using UnityEngine;

/// <summary>
/// The "+N XP" bubble of the effects panel: it shows the amount, flies from its start to the XP
/// anchor and then calls back once (ForceCallback ends it at once, as when the panel closes).
/// </summary>
public class XpBubble : MonoBehaviour
{
	private const float FlightDuration = 0.8f;

	[SerializeField] private GARRAREXTextMeshProUGUI m_AmountText = null;

	private Action m_Callback;
	private Tween m_Tween;

	public int Amount { get; private set; }

	public void Initialise(int amount, Vector2 start, Vector2 target, Action callback)
	{
		Amount = amount;
		m_Callback = callback;
		if (m_AmountText != null)
		{
			m_AmountText.text = "+" + amount;
		}

		transform.localPosition = start;
		m_Tween = transform.DOLocalMove(target, FlightDuration).SetEase(Ease.InQuad).OnComplete(ForceCallback);
	}

	/// <summary>
	/// Ends the flight and calls back, once.
	/// </summary>
	public void ForceCallback()
	{
		m_Tween?.Kill();
		m_Tween = null;

		Action callback = m_Callback;
		m_Callback = null;
		callback?.Invoke();
	}
}
