using UnityEngine;

namespace GARRAREX.UI.Experimental
{
	/// <summary>
	/// Lays its active children out in a row or a column, each at its own size, spacing apart and
	/// inside the padding. Calculate places them; it also runs when the group is enabled.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public class GARRAREXLayoutGroup : MonoBehaviour
	{
		public enum eLayoutType
		{
			Horizontal,
			Vertical,
		}

		[SerializeField] private eLayoutType m_LayoutType = eLayoutType.Horizontal;
		[SerializeField] private float m_Spacing;
		[SerializeField] private RectOffset m_Padding = new RectOffset();
		[SerializeField] private bool m_FitSize;

		public eLayoutType LayoutType
		{
			get => m_LayoutType;
			set => m_LayoutType = value;
		}

		private void OnEnable()
		{
			Calculate();
		}

		/// <summary>
		/// Places the active children one after another from the start edge; with fit size the group
		/// grows to hold them.
		/// </summary>
		public void Calculate()
		{
			bool horizontal = m_LayoutType == eLayoutType.Horizontal;
			float position = horizontal ? m_Padding.left : m_Padding.top;
			bool first = true;
			foreach (Transform child in transform)
			{
				RectTransform rect = child as RectTransform;
				if (rect == null || !child.gameObject.activeSelf)
				{
					continue;
				}

				if (!first)
				{
					position += m_Spacing;
				}

				first = false;
				Vector2 size = rect.rect.size;
				if (horizontal)
				{
					rect.anchorMin = rect.anchorMax = new Vector2(0f, 0.5f);
					rect.pivot = new Vector2(0f, 0.5f);
					rect.anchoredPosition = new Vector2(position, (m_Padding.bottom - m_Padding.top) * 0.5f);
					position += size.x;
				}
				else
				{
					rect.anchorMin = rect.anchorMax = new Vector2(0.5f, 1f);
					rect.pivot = new Vector2(0.5f, 1f);
					rect.anchoredPosition = new Vector2((m_Padding.left - m_Padding.right) * 0.5f, -position);
					position += size.y;
				}
			}

			if (m_FitSize)
			{
				RectTransform own = (RectTransform)transform;
				Vector2 size = own.sizeDelta;
				if (horizontal)
				{
					size.x = position + m_Padding.right;
				}
				else
				{
					size.y = position + m_Padding.bottom;
				}

				own.sizeDelta = size;
			}
		}
	}
}
