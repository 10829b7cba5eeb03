using UnityEngine;

namespace GARRAREX.UI
{
	/// <summary>
	/// A button that shows whether it is the selected one of its group (the item window's
	/// details and colour buttons).
	/// </summary>
	public class SelectableButton : MonoBehaviour
	{
		[SerializeField] private GameObject m_Selected;

		private bool m_IsSelected;

		public bool IsSelected => m_IsSelected;

		public void ToggleSelected(bool selected)
		{
			m_IsSelected = selected;
			if (m_Selected != null)
			{
				m_Selected.SetActive(selected);
			}
		}
	}
}
