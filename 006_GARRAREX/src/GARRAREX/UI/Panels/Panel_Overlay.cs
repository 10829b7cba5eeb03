/*
 * Shows short-lived feedback, such as text and an optional sprite, placed near a chosen UI
 * element. A caller builds a FeedbackData with Create and chained setters, then calls Display.
 * Display hands the data to the static ShowFeedBack, which finds the overlay panel or pushes a new
 * one. ShowFeedBack then converts the target's world position into a local point inside the
 * feedback element and passes the data and that point to the element's Initialise. Awake links the
 * element back to its panel before any of this runs.
 */
using DG.Tweening;
using Brivator;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
	public class Panel_Overlay : Panel
	{
		[SerializeField]
		private FeedbackUXElement UxElement;

		public override ePanelLocation PanelLocation => ePanelLocation.All;

		protected override void Awake()
		{
			base.Awake();
			// Set in Awake, so the element already knows its owning panel by the time a pushed
			// panel receives feedback.
			UxElement.Panel = this;
		}

		public void ClearFeedback()
		{
			UxElement.ResetLayout();
		}

		/// <summary>
		/// Only FeedbackData.Display reaches this method. Null data is ignored, and nothing is
		/// shown if the UI manager returns no panel.
		/// </summary>
		private static void ShowFeedBack(FeedbackData data)
		{
			if (data != null)
			{
				Panel_Overlay panel = GetPanel();
				if (!(panel == null))
				{
					panel.UxElement.Initialise(data, panel.CalculatePosition(data.RectTransform, data.Offset));
				}
			}
		}

		/// <summary>
		/// Reuses the overlay already held by the UI manager and pushes a new one only when none is
		/// found, so repeated feedback shares one panel.
		/// </summary>
		private static Panel_Overlay GetPanel()
		{
			Panel_Overlay panel_Overlay = Services.UIManager.Get<Panel_Overlay>();
			if (panel_Overlay == null)
			{
				panel_Overlay = Services.UIManager.Push<Panel_Overlay>();
			}
			return panel_Overlay;
		}

		/// <summary>
		/// Goes from world position to screen point through the canvas camera, then to a point
		/// local to UxElement's rect, and adds the offset. For example, a target whose screen point
		/// lands on the rect's pivot, with offset (0, 40), gives (0, 40). A null target returns
		/// zero without adding the offset.
		/// </summary>
		private Vector2 CalculatePosition(RectTransform rectTransform, Vector2 offset)
		{
			if (rectTransform == null)
			{
				return Vector2.zero;
			}
			Vector2 position = RectTransformUtility.WorldToScreenPoint(Canvas.worldCamera, rectTransform.position);
			RectTransformUtility.ScreenPointToLocalPointInRectangle(UxElement.transform as RectTransform, position, Canvas.worldCamera, out Vector2 localPoint);
			return localPoint + offset;
		}
		/// <summary>
		/// This is a fluent builder: every setter returns the same instance. The constructor is
		/// private, so Create is the only way to get one, and it always starts with default
		/// animation settings.
		/// </summary>
		public class FeedbackData
		{
			public class AnimationSettings
			{
				/// <summary>
				/// These initialisers are the defaults. The three-argument constructor overwrites
				/// them, because readonly fields may still be assigned in a constructor.
				/// </summary>
				public readonly float FadeIn = 0.25f;

				public readonly float FadeOut = 0.5f;

				public readonly float Move = 2.5f;

				public AnimationSettings()
				{
				}

				public AnimationSettings(float fadeIn, float fadeOut, float move)
				{
					FadeIn = fadeIn;
					FadeOut = fadeOut;
					Move = move;
				}
			}
			public string Text { get; private set; }

			/// <summary>
			/// Stays white unless SetSprite or SetSpritePath is called. Each of those also sets the
			/// colour, so whichever is called last decides it.
			/// </summary>
			public Color SpriteColor { get; private set; } = Color.white;


			public Sprite Sprite { get; private set; }

			public string SpritePath { get; private set; }

			public RectTransform RectTransform { get; private set; }

			public Vector2 Offset { get; private set; }

			public AnimationSettings Animation { get; private set; }

			private FeedbackData()
			{
				Animation = new AnimationSettings();
			}

			public static FeedbackData Create()
			{
				return new FeedbackData();
			}

			public FeedbackData SetText(string text)
			{
				Text = text;
				return this;
			}

			public FeedbackData SetSprite(Sprite sprite, Color spriteColor)
			{
				Sprite = sprite;
				SpriteColor = spriteColor;
				return this;
			}

			public FeedbackData SetSpritePath(string spritePath, Color spriteColor)
			{
				SpritePath = spritePath;
				SpriteColor = spriteColor;
				return this;
			}

			/// <summary>
			/// A null offset becomes zero. Calling this again replaces both the target and the
			/// offset.
			/// </summary>
			public FeedbackData SetTransform(RectTransform rectTransform, Vector2? offset = null)
			{
				RectTransform = rectTransform;
				Offset = (offset ?? Vector2.zero);
				return this;
			}

			/// <summary>
			/// Replaces the whole settings object. The default moveDuration matches the
			/// parameterless default of 2.5.
			/// </summary>
			public FeedbackData SetAnimationSettings(float fadeInDuration, float fadeOutDuration, float moveDuration = 2.5f)
			{
				Animation = new AnimationSettings(fadeInDuration, fadeOutDuration, moveDuration);
				return this;
			}

			public void Display()
			{
				ShowFeedBack(this);
			}
		}
	}
}
