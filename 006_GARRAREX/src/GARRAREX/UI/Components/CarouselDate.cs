/*
 * A scroller cell that shows a ScrollEntry's localised text with the entry's alignment, and fades
 * that text by where the cell sits in the scroller's viewport. Init stores the entry and scroller
 * and moves the scrollerScrolled subscription to the new scroller. After that, each scroll event
 * and each RefreshCellView turns the cell's position into a 0..1 value. The fontCurve maps that
 * value to the text alpha. OnEnable and OnDisable attach and detach the handler, so a disabled
 * cell gets no scroll events.
 */
using Cysharp.Threading.Tasks;
using EnhancedUI.EnhancedScroller;
using TMPro;
using UnityEngine;

namespace GARRAREX.UI.Components
{
public class CarouselDate : EnhancedScrollerCellView
{
	#region Private Fields

	[Header("UI Component")]
	[SerializeField]
	private GARRAREXTextMeshProUGUI text;

	[Header("Used to calculate normalized value")]
	[SerializeField]
	private RectTransform rectTransform;
	[SerializeField]
	private AnimationCurve fontCurve;

	[Header("Do we want to update the alpha (currently has issues)")]
	[SerializeField]
	private bool updateUI = true;

	#endregion
	
	#region Properties

	private ScrollEntry Data { get; set; }
	private EnhancedScroller Scroller { get; set; }

	#endregion
	
	#region Debug Fields

	[Header("Debug output")]
	[SerializeField]
	private float normalized;
	[SerializeField]
	private float normalizedClamped;
	
	#endregion
	
	#region Public Methods

		/// <summary>
		/// With update false only the references are stored and the scroll handler registered; the
		/// first fill waits one frame before refreshing.
		/// </summary>
		public void Init(ScrollEntry entry, EnhancedScroller scroller, bool firstTime, bool update)
		{
			Data = entry;
			// Detaching from the previous Scroller before replacing it keeps a recycled cell from
			// listening to two scrollers at once.
			OnDisable();
			Scroller = scroller;
			// An inactive cell is attached later, when Unity calls OnEnable.
			if (isActiveAndEnabled)
				OnEnable();

			if (!update)
				return;

			if (firstTime)
				DelayRefresh().Forget();
			else
				SetText();
		}
		
		public void OnEnable()
		{
			if (Scroller == null)
				return;
			
			// Removing before adding leaves one subscription even when OnEnable runs from both
			// Init and Unity.
			Scroller.scrollerScrolled -= ScrollerScrolled;
			Scroller.scrollerScrolled += ScrollerScrolled;
		}

		public void OnDisable()
		{
			if (Scroller == null)
				return;
			
			Scroller.scrollerScrolled -= ScrollerScrolled;
		}

		public override void RefreshCellView()
		{
			SetText();

			if (updateUI)
			{
				// This local hides the debug field, but CalculateNormalizedClamp still writes the
				// field.
				float normalizedClamped = CalculateNormalizedClamp(Scroller.ScrollPosition);
				SetAlpha(normalizedClamped);
			}
		}
	#endregion
	
	#region Private Methods

		private void SetText()
		{
			text.text = Data.GetLocalisation();

			// Any other Alignment value keeps the alignment set by an earlier entry.
			switch (Data.Alignment)
			{
				case TextAlignment.Left:
					text.alignment = TextAlignmentOptions.MidlineLeft;
					break;
				
				case TextAlignment.Center:
					text.alignment = TextAlignmentOptions.Center;
					break;
				
				case TextAlignment.Right:
					text.alignment = TextAlignmentOptions.MidlineRight;
					break;
			}
		}

		private async UniTaskVoid DelayRefresh()
		{
			// The refresh waits one frame, so the position read in CalculateNormalizedClamp comes
			// from the next frame.
			await UniTask.Yield();

			RefreshCellView();
		}
		
		private void ScrollerScrolled(EnhancedScroller scroller, Vector2 val, float scrollPosition)
		{
			if (updateUI)
			{
				float normalizedClamped = CalculateNormalizedClamp(scrollPosition);
				SetAlpha(normalizedClamped);
			}
		}
		/// <summary>
		/// The result is the cell's offset below the scroll position in viewport heights, clamped
		/// to 0..1. For example, pos 500, scroll 300 and size 400 give 0.5. Past ±2, whole viewport
		/// sizes are stepped off first. With pos 2000, scroll 0 and size 400, the steps go 1600,
		/// 1200, 800, 400, then stop, giving 1.
		/// </summary>
		private float CalculateNormalizedClamp(float scrollPosition)
		{
			float pos = Mathf.Abs(rectTransform.localPosition.y);

			normalized = (pos - scrollPosition) / Scroller.ScrollRectSize;
			if (normalized > 2f || normalized < -2f)
			{
				if (pos > scrollPosition + Scroller.ScrollRectSize)
				{
					while (pos > scrollPosition + Scroller.ScrollRectSize)
					{
						pos -= Scroller.ScrollRectSize;
					}
				}
				else if (pos < scrollPosition)
				{
					while (pos < scrollPosition)
					{
						pos += Scroller.ScrollRectSize;
					}
				}
				normalized = (pos - scrollPosition) / Scroller.ScrollRectSize;
			}

			normalizedClamped = Mathf.Clamp01(normalized);
           
			return normalizedClamped;
		}

		private void SetAlpha(float normalClamp)
		{
			// The curve's value at the clamped position becomes the text alpha.
			text.alpha = fontCurve.Evaluate(normalClamp);
		}
		
		#endregion
};
}
