using UnityEngine;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// The room chat's members page. It redraws the chat page it belongs to once it is shown
	/// after the members changed.
	/// </summary>
	public class UIChatMemberPanel : MonoBehaviour
	{
		private bool m_Dirty;

		public UIChatPanel ChatPanel { get; set; }

		public void SetDirty()
		{
			m_Dirty = true;
		}

		private void Update()
		{
			if (m_Dirty && ChatPanel != null)
			{
				m_Dirty = false;
				ChatPanel.RefreshAll();
			}
		}
	}
}
