/*
 * An error panel for startup failures. Callers set the body text and choose which of the four
 * buttons are visible, and each press is passed on to the matching public Action. It reports
 * itself as protected.
 */
using UnityEngine;

using GARRAREX.UI.Panels;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;

public class Panel_BootupError : Panel
{
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtBody;

	[Header("Buttons")]
	[SerializeField] private GARRAREXButton m_BtnRetry;
	[SerializeField] private GARRAREXButton m_BtnExit;
	[SerializeField] private GARRAREXButton m_BtnDiscord;
	[SerializeField] private GARRAREXButton m_BtnAvakinStatus;

	public System.Action OnRetryPressed;
	public System.Action OnExitPressed;
	public System.Action OnDiscordPressed;
	public System.Action OnAvakinStatusPressed;

	public override bool IsProtected => true;

	#region Public API
	public void SetText(string value)
	{
		m_TxtBody.text = value;
	}

	public void SetRetry(bool state)
	{
		m_BtnRetry.gameObject.SetActive(state);
	}

	public void SetExit(bool state)
	{
		m_BtnExit.gameObject.SetActive(state);
	}

	public void SetDiscordButton(bool displayDiscord)
	{
		m_BtnDiscord.gameObject.SetActive(displayDiscord);
	}

	public void SetStatusButton(bool displayStatus)
	{
		m_BtnAvakinStatus.gameObject.SetActive(displayStatus);
	}

	/// <summary>
	/// Only the retry button's interactability changes; the other buttons stay as they are.
	/// </summary>
	public void SetButtonInteractability(bool state)
	{
		m_BtnRetry.interactable = state;
	}
	#endregion

	#region Callbacks
	/// <summary>
	/// These are bound to the UI buttons, and each forwards to the Action assigned by the owner
	/// through AttemptInvoke.
	/// </summary>
	public void OnBtnRetry()
	{
		OnRetryPressed.AttemptInvoke();
	}

	public void OnBtnExit()
	{
		OnExitPressed.AttemptInvoke();
	}

	public void OnBtnDiscord()
	{
		OnDiscordPressed.AttemptInvoke();
	}

	public void OnBtnAvakinStatus()
	{
		OnAvakinStatusPressed.AttemptInvoke();
	}
	#endregion
}
