using GARRAREX.UI.Components;
using UnityEngine;

/// <summary>
/// One option of the option tooltip: its text, icon and colour; pressing it runs the option's
/// callback.
/// </summary>
public class ToolTipButton : MonoBehaviour
{
	[SerializeField] private GARRAREXTextMeshProUGUI m_Text = null;
	[SerializeField] private GARRAREXImage m_Icon = null;
	[SerializeField] private GARRAREXImage m_Background = null;

	private Panel_OptionToolTip.ToolTipButtonData m_Data;

	public void Initialise(Panel_OptionToolTip.ToolTipButtonData data)
	{
		m_Data = data;
		m_Text.text = data.Text;
		if (m_Icon != null)
		{
			bool hasIcon = !string.IsNullOrEmpty(data.Sprite);
			m_Icon.gameObject.SetActive(hasIcon);
			if (hasIcon)
			{
				m_Icon.LoadImage(data.Sprite);
			}
		}

		if (m_Background != null)
		{
			m_Background.color = data.Colour;
		}
	}

	/// <summary>
	/// Hooked to the button in the prefab.
	/// </summary>
	public void OnPressed()
	{
		m_Data?.Callback?.Invoke();
	}
}
