/*
 * Shows one option of a sorting panel. Initialise stores the option and its icon, SetText and
 * SetSelected change how it looks, and a press passes the stored option on through OnPressed.
 */
using GARRAREX.Utils.Extensions;
using UnityEngine;

/// <summary>
/// One sort option of the sorting panel. Holds a SortType and reports it through OnPressed when the
/// button is pressed.
/// </summary>
public class SortingCell : MonoBehaviour
{
	private static Color LightGrey = new Color(0.24f, 0.24f, 0.24f);
	private static Color DarkGrey = new Color(0.19f, 0.19f, 0.19f);

	[SerializeField] private GARRAREX.UI.Components.GARRAREXTextMeshProUGUI m_Txt;
	[SerializeField] private GARRAREX.UI.Components.GARRAREXImage m_ImgBg;
	[SerializeField] private GARRAREX.UI.Components.GARRAREXImage m_ImgIcon;
	[SerializeField] private GameObject m_Tick;

	public SortingData.SortType SortType { get; private set; }
	public System.Action<SortingData.SortType> OnPressed;

	public void Initialise(SortingData.SortType sortType, Sprite icon)
	{
		SortType = sortType;
		m_ImgIcon.SetSprite(icon);
		// A null icon hides the icon image rather than leaving it showing empty.
		m_ImgIcon.gameObject.SetActive(icon != null);
	}

	public void OnBtnPressed()
	{
		OnPressed.AttemptInvoke(SortType);
	}

	public void SetText(string text)
	{
		m_Txt.text = text;
	}

	public void SetSelected(bool state)
	{
		m_Tick.SetActive(state);
		// Selected cells get the lighter grey background and unselected ones the darker; the text
		// stays white either way.
		m_ImgBg.color = state ? LightGrey : DarkGrey;
		m_Txt.color = Color.white;
	}
}
