using System;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.UI
{
	/// <summary>
	/// A search bar that collapses to a button of CollapseSize wide and expands over its parent's
	/// width. Submitting the text (return or the search button) reports it through OnSearchPressed,
	/// as the clear button reports the emptied text.
	/// </summary>
	public class SearchController : MonoBehaviour
	{
		[SerializeField] private RectTransform m_Rect;
		[SerializeField] private LKWDTMPInputField m_Input;
		[SerializeField] private GameObject m_BtnClear;

		public float CollapseSize { get; set; }

		public Action<string> OnSearchPressed;
		public Action OnSearchAreaExpanded;

		public bool IsExpanded { get; private set; }

		/// <summary>
		/// True while the input has the focus.
		/// </summary>
		public bool IsSelected => m_Input != null && m_Input.isFocused;

		private void Awake()
		{
			if (m_Input != null)
			{
				m_Input.onSubmit.AddListener(OnSubmit);
				m_Input.onSelect.AddListener(OnSelected);
			}
		}

		/// <summary>
		/// Expands or collapses the bar; clear empties the text. Instant has no meaning without
		/// animation here: the size changes at once.
		/// </summary>
		public void SetState(bool expanded, bool instant = false, bool clear = false)
		{
			if (clear && m_Input != null)
			{
				m_Input.SetTextWithoutNotify(string.Empty);
			}

			bool wasExpanded = IsExpanded;
			IsExpanded = expanded;
			if (m_Rect != null)
			{
				RectTransform parent = m_Rect.parent as RectTransform;
				float width = expanded && parent != null ? parent.rect.width : CollapseSize;
				m_Rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
			}
			if (m_BtnClear != null)
			{
				m_BtnClear.SetActive(expanded);
			}
			if (expanded && !wasExpanded)
			{
				OnSearchAreaExpanded.AttemptInvoke();
			}
		}

		public void OnBtnSearch()
		{
			if (!IsExpanded)
			{
				SetState(true, false, false);
				return;
			}
			OnSubmit(m_Input != null ? m_Input.text : string.Empty);
		}

		public void OnBtnClear()
		{
			SetState(false, false, true);
			OnSubmit(string.Empty);
		}

		private void OnSelected(string text)
		{
			if (!IsExpanded)
			{
				SetState(true, false, false);
			}
		}

		private void OnSubmit(string text)
		{
			OnSearchPressed.AttemptInvoke(text ?? string.Empty);
		}
	}
}
