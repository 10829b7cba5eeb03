using EnhancedUI.EnhancedScroller;
using UnityEngine;

namespace GARRAREX.UI.Components
{
	/// <summary>
	/// Scroller cell that shows one chunk of a long text, such as a legal document.
	/// </summary>
	public class TextCell : EnhancedScrollerCellView
	{
		[SerializeField] private GARRAREXTextMeshProUGUI m_Text = null;

		/// <summary>
		/// The text component, also read on the template to measure chunks.
		/// </summary>
		public GARRAREXTextMeshProUGUI Text => m_Text;

		public void Setup(string text)
		{
			m_Text.text = text;
		}
	}
}
