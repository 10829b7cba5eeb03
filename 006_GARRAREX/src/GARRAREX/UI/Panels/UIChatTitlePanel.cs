using GARRAREX.UI.Components;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// The room chat's title bar: the open page's title and icon, and the minimise/maximise toggle.
	/// </summary>
	public class UIChatTitlePanel : MonoBehaviour
	{
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtTitle;
		[SerializeField] private Image m_Icon;
		[SerializeField] private Button m_BtnMinMax;
		[SerializeField] private GameObject m_MaximiseIcon;
		[SerializeField] private GameObject m_MinimiseIcon;

		public string textTitle
		{
			get { return m_TxtTitle.text; }
			set { m_TxtTitle.text = value; }
		}

		public Sprite imageIcon
		{
			get { return m_Icon.sprite; }
			set { m_Icon.sprite = value; }
		}

		public void SetMinMaxButtonInteractible(bool interactable)
		{
			m_BtnMinMax.interactable = interactable;
		}

		/// <summary>
		/// A minimised chat offers to maximise and the other way round.
		/// </summary>
		public void SetFullscreenToggle(Panel_Chat.eChatMode mode)
		{
			bool minimised = mode == Panel_Chat.eChatMode.Minimise;
			m_MaximiseIcon.SetActive(minimised);
			m_MinimiseIcon.SetActive(!minimised);
		}
	}
}
