using System;
using UnityEngine;

/// <summary>
/// An effect object that lives TimeToLive seconds, then calls OnComplete and destroys itself.
/// </summary>
public class TimedMonoObject : MonoBehaviour
{
	public Action OnComplete;
	public float TimeToLive = 1f;

	private float m_Elapsed;

	private void Update()
	{
		m_Elapsed += Time.deltaTime;
		if (m_Elapsed < TimeToLive)
		{
			return;
		}

		Action complete = OnComplete;
		OnComplete = null;
		complete?.Invoke();
		Destroy(gameObject);
	}
}
