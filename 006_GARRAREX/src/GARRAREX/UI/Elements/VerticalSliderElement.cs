/*
 * Drives a vertical slider from the inherited m_Value, treated as 0 to 1. UpdateElement places the
 * handle's anchor at that height and sets the bar fill to the same amount. Pointer input goes the
 * other way: a screen position is converted through the UI camera into the bar's local space and
 * back into a value. GetHandleOffset supplies the grab offset that GetValueFromPosition adds, so
 * the handle keeps its distance from the pointer instead of jumping to it.
 */
using GARRAREX.UI.Components;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Acme.UI.Elements;

namespace GARRAREX.UI.Elements
{
	public class VerticalSliderElement : SliderBaseElement
	{
		[SerializeField] RectTransform m_RTHandle;
		[SerializeField] RectTransform m_RTBar;
		[SerializeField] GARRAREXImage m_ImgBarBackground;
		[SerializeField] GARRAREXImage m_ImgBarFill;
		[SerializeField] GARRAREXImage m_ImgHandle;
		[SerializeField] GARRAREXImage m_ImgHandleIcon;
		[SerializeField] GARRAREXTextMeshProUGUI m_TxtHandleLabel;

		public void SetHandleIcon(Sprite sprite)
		{
			m_ImgHandleIcon.sprite = sprite;
		}

		public void SetHandleIcon(string imgUrl)
		{
			m_ImgHandleIcon.LoadImage(imgUrl);
		}
		
		public void SetHandleLabel(string label)
		{
			m_TxtHandleLabel.text = label;
		}
		
		public void SetHandleIconVisibility(bool visible)
		{
			if (m_ImgHandleIcon.gameObject.activeSelf != visible)
			{
				m_ImgHandleIcon.gameObject.SetActive(visible);
			}
		}

		public void SetHandleLabelVisibility(bool visible)
		{
			if (m_TxtHandleLabel.gameObject.activeSelf != visible)
			{
				m_TxtHandleLabel.gameObject.SetActive(visible);
			}
		}

		public override void UpdateElement()
		{
			base.UpdateElement();
			var anchor = new Vector2(0.5f, m_Value);
			m_RTHandle.anchorMin = anchor;
			m_RTHandle.anchorMax = anchor;
			m_ImgBarFill.fillAmount = m_Value;
		}

		protected override void OnRegisterChildrenComponents()
		{
			RegisterChildrenComponent(m_ImgBarBackground);
			RegisterChildrenComponent(m_ImgBarFill);
			RegisterChildrenComponent(m_ImgHandle);
			RegisterChildrenComponent(m_ImgHandleIcon);
			RegisterChildrenComponent(m_TxtHandleLabel);
		}

		protected override void OnDeregisterChildrenComponents()
		{
			DeregisterChildrenComponent(m_ImgBarBackground);
			DeregisterChildrenComponent(m_ImgBarFill);
			DeregisterChildrenComponent(m_ImgHandle);
			DeregisterChildrenComponent(m_ImgHandleIcon);
			DeregisterChildrenComponent(m_TxtHandleLabel);
		}

		protected override float GetValueFromPosition(Vector2 position)
		{
			var rect = m_RTBar.rect;
			if (rect.height <= 0)
			{
				return 0f;
			}
			var pointerWorld = Services.UIManager.UICamera.ScreenToWorldPoint(position);
			var pointerLocal = m_RTBar.InverseTransformVector(pointerWorld);
			float offsetY = pointerLocal.y + m_HandleOffset.y;
			// Pointer positions past either end clamp to 0 or 1, and inside the bar the value is
			// linear. For example, yMin -50, yMax 50 and offsetY 25 give 75 / 100 = 0.75.
			if (offsetY < rect.yMin)
			{
				return 0f;
			}
			else if (offsetY > rect.yMax)
			{
				return 1f;
			}
			else
			{
				return (offsetY - rect.yMin) / (rect.yMax - rect.yMin);
			}
		}

		protected override Vector2 GetHandleOffset(Vector2 screenPosition)
		{
			var mouseWorld = Services.UIManager.UICamera.ScreenToWorldPoint(screenPosition);
			Vector3 handleOffset = m_RTHandle.localPosition - m_RTBar.InverseTransformVector(mouseWorld);
			// Only the vertical offset matters for a vertical bar, so x is zeroed.
			handleOffset.x = 0;
			return handleOffset;
		}
	}
}
