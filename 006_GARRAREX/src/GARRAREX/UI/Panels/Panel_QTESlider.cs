using System;
using System.Collections.Generic;
using GARRAREX.UI.Components;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// Quick time event: a pointer sweeps to and fro along a slider until the player presses Stop
	/// (or the timer runs out). The pointer's place at the press is what the net actor scores.
	/// </summary>
	public class Panel_QTESlider : Panel_BaseMiniGame
	{
		/// <summary>
		/// Passed as the first SetupPanel parameter. PointerSpeed is in slider lengths per second;
		/// a TimerDuration of zero or less means no time limit. State "stop" shows the pointer
		/// still.
		/// </summary>
		public class QteSliderSettings
		{
			public string InfoText;
			public string StopButtonText;
			public string StopButtonIconUrl;
			public float TimerDuration;
			public float PointerSpeed;
			public string SliderPointerUrl;
			public string SliderBackgroundUrl;
			public bool AutoClose;
			public bool ApplyControlLocks;
			public string State;
		}

		private const string PanelID = "qte_slider";
		private const string StateStop = "stop";
		private const float DefaultPointerSpeed = 1f;

		[SerializeField] private GARRAREXTextMeshProUGUI m_InfoText;
		[SerializeField] private GARRAREXTextMeshProUGUI m_StopButtonText;
		[SerializeField] private GARRAREXButton m_StopButton;
		[SerializeField] private RawImage m_StopButtonIcon;
		[SerializeField] private RawImage m_SliderBackground;
		[SerializeField] private RawImage m_SliderPointer;

		private readonly List<WebPImage> m_Images = new List<WebPImage>();
		private float m_PointerSpeed;
		private float m_Sweep;
		private float m_TimeLeft;
		private bool m_Running;
		private bool m_AutoClose;
		private bool m_ApplyControlLocks;

		/// <summary>Told when the player presses Stop, before any auto close.</summary>
		public Action OnStopPressed { get; set; }

		/// <summary>The pointer's place along the slider, in the slider's local units from its left edge.</summary>
		public float pointerPosition => normalisedPointerPosition * SliderWidth;

		/// <summary>The pointer's place along the slider, 0 at the left edge and 1 at the right.</summary>
		public float normalisedPointerPosition { get; private set; }

		private float SliderWidth => m_SliderBackground != null ? m_SliderBackground.rectTransform.rect.width : 0f;

		protected override void Awake()
		{
			base.Awake();
			if (m_StopButton != null)
			{
				m_StopButton.onClick.AddListener(OnStopButtonClicked);
			}
		}

		public override bool SetupPanel(string panelID, int openedActionID, params object[] parameters)
		{
			base.SetupPanel(panelID, openedActionID, parameters);

			// Setup fails unless the first parameter is a QteSliderSettings.
			if (parameters is not { Length: > 0 } || parameters[0] is not QteSliderSettings settings)
			{
				return false;
			}

			if (m_InfoText != null)
			{
				m_InfoText.text = settings.InfoText;
			}
			if (m_StopButtonText != null)
			{
				m_StopButtonText.text = settings.StopButtonText;
			}
			LoadInto(settings.SliderBackgroundUrl, m_SliderBackground);
			LoadInto(settings.SliderPointerUrl, m_SliderPointer);
			LoadInto(settings.StopButtonIconUrl, m_StopButtonIcon);

			m_PointerSpeed = settings.PointerSpeed > 0f ? settings.PointerSpeed : DefaultPointerSpeed;
			m_TimeLeft = settings.TimerDuration;
			m_AutoClose = settings.AutoClose;
			m_ApplyControlLocks = settings.ApplyControlLocks;
			m_Running = settings.State != StateStop;
			m_Sweep = 0f;
			normalisedPointerPosition = 0f;
			PlacePointer();

			// Locks are keyed by PanelID and released when the panel goes.
			if (m_ApplyControlLocks)
			{
				Services.UIManager.ControlLockManager.SetLocks(m_ControlLocks, PanelID);
			}
			return true;
		}

		private void Update()
		{
			if (!m_Running)
			{
				return;
			}

			// The pointer runs 0 to 1 and back: PingPong over a 2-length cycle.
			m_Sweep += Time.deltaTime * m_PointerSpeed;
			normalisedPointerPosition = Mathf.PingPong(m_Sweep, 1f);
			PlacePointer();

			if (m_TimeLeft > 0f)
			{
				m_TimeLeft -= Time.deltaTime;
				if (m_TimeLeft <= 0f)
				{
					// Out of time counts as a press where the pointer stands.
					OnStopButtonClicked();
				}
			}
		}

		private void PlacePointer()
		{
			if (m_SliderPointer == null)
			{
				return;
			}
			RectTransform pointer = m_SliderPointer.rectTransform;
			Vector2 position = pointer.anchoredPosition;
			position.x = (normalisedPointerPosition - 0.5f) * SliderWidth;
			pointer.anchoredPosition = position;
		}

		private void OnStopButtonClicked()
		{
			if (!m_Running)
			{
				return;
			}
			m_Running = false;
			if (m_StopButton != null)
			{
				m_StopButton.interactable = false;
			}

			OnStopPressed?.Invoke();

			if (m_AutoClose)
			{
				Services.UIManager.Pop(this);
			}
		}

		private void LoadInto(string url, RawImage target)
		{
			if (string.IsNullOrEmpty(url) || target == null)
			{
				return;
			}
			WebPImage image = new WebPImage(url, false, 2);
			m_Images.Add(image);
			image.LoadImage((success, loaded) =>
			{
				if (success && target != null)
				{
					target.texture = loaded.Texture;
				}
			});
		}

		protected override void OnDestroy()
		{
			if (m_ApplyControlLocks && Services.Ref.UIManager.Exists)
			{
				Services.UIManager.ControlLockManager.UnsetLocks(m_ControlLocks, PanelID);
			}
			foreach (WebPImage image in m_Images)
			{
				image.AttemptDisposeTexture();
			}
			m_Images.Clear();
			base.OnDestroy();
		}

		private readonly IEnumerable<string> m_ControlLocks = new List<string>()
		{
			"movement",
			"hud_side_buttons",
			"hud_top_buttons",
			"hud_minigame",
			"context_menu",
		};
	}
}
