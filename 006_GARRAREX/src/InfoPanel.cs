using System;
using UnityEngine;

/// <summary>
/// An information page over a panel: Toggle opens or closes it and then calls back; its back
/// button tells OnBackPressed.
/// </summary>
public class InfoPanel : MonoBehaviour
{
	public Action OnBackPressed;

	public void Toggle(bool open, Action onComplete)
	{
		gameObject.SetActive(open);
		onComplete?.Invoke();
	}

	/// <summary>The back button's handler.</summary>
	public void OnBtnBack()
	{
		OnBackPressed?.Invoke();
	}
}
