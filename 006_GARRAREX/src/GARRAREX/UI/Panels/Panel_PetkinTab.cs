/*
 * Drives the pet detail tab. It shows the name, date of birth and mood, four attribute sliders and
 * a spinning model, and it runs cooldown countdowns that lock the water, feed and affection
 * buttons. It also loops a bounce on the info button and steps through a tutorial overlay page by
 * page. Button handlers only forward presses to public Action fields that another class assigns.
 * The view's own state is three coroutine handles, the bounce flag and sequence, and the tutorial
 * index. The tutorial is kept in front of the panel, both in sort order (OnAfterShow) and in depth
 * (RefreshSizeZ).
 */
using DG.Tweening;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using Brivator;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
	public class Panel_PetkinTab : Panel
	{
		[SerializeField]
		private GARRAREXSlider m_SliderThirst;

		[SerializeField]
		private GARRAREXSlider m_SliderHunger;

		[SerializeField]
		private GARRAREXSlider m_SliderAffection;

		[SerializeField]
		private GARRAREXSlider m_SliderAttention;

		[SerializeField]
		private LKWDUIModel m_UIModel;

		[SerializeField]
		private LKWDTMPInputField m_IFName;

		[SerializeField]
		private GARRAREXTextMeshProUGUI m_TxtDOB;

		[SerializeField]
		private GARRAREXTextMeshProUGUI m_TxtMood;

		[SerializeField]
		private RectTransform m_RTBtnInfo;

		[SerializeField]
		private GARRAREXImage m_IconEditName;

		[SerializeField]
		private Sprite m_SpriteError;

		[Header("Btn Water")]
		[SerializeField]
		private GARRAREXButton m_BtnWater;

		[SerializeField]
		private GameObject m_WaterLock;

		[SerializeField]
		private GARRAREXTextMeshProUGUI m_TxtWaterTimer;

		[Header("Btn Feed")]
		[SerializeField]
		private GARRAREXButton m_BtnFeed;

		[SerializeField]
		private GameObject m_FeedLock;

		[SerializeField]
		private GARRAREXTextMeshProUGUI m_TxtFeedTimer;

		[Header("Btn Affection")]
		[SerializeField]
		private GARRAREXButton m_BtnAffection;

		[SerializeField]
		private GameObject m_AffectionLock;

		[SerializeField]
		private GARRAREXTextMeshProUGUI m_TxtAffectionTimer;

		[Header("Tutorial")]
		[SerializeField]
		private RectTransform m_Tutorial;

		[SerializeField]
		private CanvasGroup[] m_TutorialPage;

		[SerializeField]
		private GARRAREXTextMeshProUGUI m_TxtTutorialName;

		[SerializeField]
		private GARRAREXTextMeshProUGUI m_TxtTutorialDOB;

		public Action OnWaterPressedEvent;

		public Action OnFeedPressedEvent;

		public Action OnAffectionPressedEvent;

		public Action OnBackPressedEvent;

		public Action OnInfoPressedEvent;

		public Action<string> OnNameEndEditEvent;

		private Coroutine m_WaterTimerCR;

		private Coroutine m_FeedTimerCR;

		private Coroutine m_AffectionTimerCR;

		/// <summary>
		/// Tint applied to the edit-name icon while a name is flagged as censored.
		/// </summary>
		private readonly Color WarningColor = new Color(1f, 0.848f, 0f);

		/// <summary>
		/// The info sequence's completion callback reads this flag after every cycle. Clearing it
		/// lets the current cycle finish, and then the callback kills the sequence.
		/// </summary>
		private bool m_BtnInfoTweenLoop;

		private Sequence m_BtnInfoSeq;

		/// <summary>
		/// -1 means no page is showing yet. ProgressTutorial increments before it shows a page, so
		/// the first call shows page 0.
		/// </summary>
		private int m_TutorialIndex = -1;

		private void Start()
		{
			// Forwards the name field's end-of-edit to OnNameEndEditEvent; this is skipped when no
			// field is assigned.
			if (m_IFName != null)
			{
				m_IFName.onEndEdit.AddListener(OnNameEndEdit);
			}
		}

		protected override void OnAfterShow(bool showAnimation)
		{
			base.OnAfterShow(showAnimation);
			// Gives the tutorial its own sorting, one above the panel, so it draws on top. For
			// example, a SortingIDX of 10 gives 11.
			Canvas component = m_Tutorial.GetComponent<Canvas>();
			component.overrideSorting = true;
			component.sortingOrder = SortingIDX + 1;
		}

		public override void RefreshSizeZ(bool includeInactive = false, bool refreshRenderers = false)
		{
			base.RefreshSizeZ(includeInactive, refreshRenderers);
			Vector3 localPosition = m_Tutorial.localPosition;
			// Moves the tutorial in front of the panel's depth, dividing by the UI root's z scale
			// to get local units. For example, a SizeZ of 90 with padding 10 at scale 0.5 gives z
			// = -200.
			localPosition.z = (0f - (SizeZ + SizeZPadding)) / Services.UIManager.CachedTrans.localScale.z;
			m_Tutorial.localPosition = localPosition;
		}

		public void LoadPetkinModel(ShopItem shopItem)
		{
			m_UIModel.LoadPetkin(shopItem);
			// Makes a full turn every 5 seconds. Loops of -1 repeat forever, and Linear ease keeps
			// the speed even across the loop boundary.
			m_UIModel.transform.DOLocalRotate(new Vector3(0f, 360f, 0f), 5f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
		}

		public void SetName(string name)
		{
			m_IFName.text = name;
			m_TxtTutorialName.text = name;
		}

		public void SetCensoredName(bool enabled)
		{
			// When enabled, the error sprite and warning colour replace the icon. When disabled,
			// the override is cleared, so the icon's own sprite shows again in white.
			m_IconEditName.overrideSprite = ((!enabled) ? null : m_SpriteError);
			m_IconEditName.color = ((!enabled) ? Color.white : WarningColor);
		}

		public void SetDOB(string dob)
		{
			m_TxtDOB.text = dob;
			m_TxtTutorialDOB.text = dob;
		}

		public void SetMood(PetkinAttributeData.eMood mood)
		{
			// Any mood other than these three leaves the text and colour as they were.
			switch (mood)
			{
			case PetkinAttributeData.eMood.Happy:
				m_TxtMood.text = Localisation.GetText("Happy");
				m_TxtMood.color = Color.green;
				break;
			case PetkinAttributeData.eMood.Content:
				m_TxtMood.text = Localisation.GetText("Content");
				m_TxtMood.color = Color.yellow;
				break;
			case PetkinAttributeData.eMood.Sad:
				m_TxtMood.text = Localisation.GetText("Sad");
				m_TxtMood.color = Color.red;
				break;
			}
		}

		public void SetSlider(PetkinAttributeData.eAttribute attribute, float value, bool immediate)
		{
			GARRAREXSlider garraRexSlider = null;
			// Attributes with no matching slider do nothing. immediate sets the value at once;
			// otherwise the value tweens over 0.5 seconds.
			switch (attribute)
			{
			case PetkinAttributeData.eAttribute.Thirst:
				garraRexSlider = m_SliderThirst;
				break;
			case PetkinAttributeData.eAttribute.Hunger:
				garraRexSlider = m_SliderHunger;
				break;
			case PetkinAttributeData.eAttribute.Affection:
				garraRexSlider = m_SliderAffection;
				break;
			case PetkinAttributeData.eAttribute.Attention:
				garraRexSlider = m_SliderAttention;
				break;
			}
			if (garraRexSlider != null)
			{
				if (immediate)
				{
					garraRexSlider.value = value;
				}
				else
				{
					garraRexSlider.DOValue(value, 0.5f);
				}
			}
		}

		public void SetTimer(PetkinAttributeData.eAttribute attribute, Func<PetkinAttributeData.eAttribute, long> getTime)
		{
			// Only Thirst, Hunger and Affection have a timer; Attention does nothing here. Any
			// countdown already running for the same attribute is stopped first, so only one
			// coroutine ever drives a button. The new coroutine polls getTime every frame.
			switch (attribute)
			{
			case PetkinAttributeData.eAttribute.Thirst:
				if (m_WaterTimerCR != null)
				{
					StopCoroutine(m_WaterTimerCR);
					m_WaterTimerCR = null;
				}
				m_WaterTimerCR = StartCoroutine(UpdateTimer(m_TxtWaterTimer, m_WaterLock, m_BtnWater, () => getTime(attribute)));
				break;
			case PetkinAttributeData.eAttribute.Hunger:
				if (m_FeedTimerCR != null)
				{
					StopCoroutine(m_FeedTimerCR);
					m_FeedTimerCR = null;
				}
				m_FeedTimerCR = StartCoroutine(UpdateTimer(m_TxtFeedTimer, m_FeedLock, m_BtnFeed, () => getTime(attribute)));
				break;
			case PetkinAttributeData.eAttribute.Affection:
				if (m_AffectionTimerCR != null)
				{
					StopCoroutine(m_AffectionTimerCR);
					m_AffectionTimerCR = null;
				}
				m_AffectionTimerCR = StartCoroutine(UpdateTimer(m_TxtAffectionTimer, m_AffectionLock, m_BtnAffection, () => getTime(attribute)));
				break;
			}
		}

		public void TweenBtnInfo(bool tween)
		{
			if (tween)
			{
				// A live sequence is rewound before it is killed, so the button drops back to its
				// resting height. Without that, the y read below could be a raised position, and
				// the bounce would drift upward.
				if (m_BtnInfoSeq != null && m_BtnInfoSeq.IsActive())
				{
					m_BtnInfoSeq.Rewind();
					m_BtnInfoSeq.Kill();
				}
				m_BtnInfoTweenLoop = true;
				// Two hops of 64 units each, 0.25 seconds up and 0.25 seconds down, so 1 second of
				// motion after a 1-second delay.
				float y = m_RTBtnInfo.anchoredPosition.y;
				float raisedY = y + 64f;
				Sequence s = DOTween.Sequence();
				m_BtnInfoSeq = s;
				s.Append(m_RTBtnInfo.DOAnchorPosY(raisedY, 0.25f).SetEase(Ease.OutCubic));
				s.Append(m_RTBtnInfo.DOAnchorPosY(y, 0.25f).SetEase(Ease.InCubic));
				s.Append(m_RTBtnInfo.DOAnchorPosY(raisedY, 0.25f).SetEase(Ease.OutCubic));
				s.Append(m_RTBtnInfo.DOAnchorPosY(y, 0.25f).SetEase(Ease.InCubic));
				s.SetDelay(1f);
				// After each cycle the flag decides whether to restart or kill. Auto-kill is
				// turned off so that the finished sequence is still alive to be restarted.
				s.OnComplete(delegate
				{
					if (m_BtnInfoTweenLoop)
					{
						s.Restart();
					}
					else
					{
						s.Kill();
					}
				});
				s.SetAutoKill(autoKillOnCompletion: false);
				s.Play();
			}
			else
			{
				// Stops nothing at once; the current cycle plays out, and the completion callback
				// then kills the sequence.
				m_BtnInfoTweenLoop = false;
			}
		}

		public void OpenTutorial()
		{
			m_Tutorial.gameObject.SetActive(true);
			// Resetting to -1 makes ProgressTutorial skip the fade-out and show page 0.
			m_TutorialIndex = -1;
			ProgressTutorial();
		}

		private void ProgressTutorial()
		{
			// Each call fades the current page out, advances the index and fades the next page in
			// over 0.2 seconds. Once the index passes the last page, the last page fades and the
			// whole tutorial is hidden. For example, with 3 pages, the first three calls show
			// pages 0, 1 and 2, and the fourth closes the tutorial.
			if (m_TutorialIndex >= 0 && m_TutorialIndex < m_TutorialPage.Length)
			{
				CanvasGroup page3 = m_TutorialPage[m_TutorialIndex];
				page3.DOFade(0f, 0.2f).SetEase(Ease.Linear).OnComplete(delegate
				{
					page3.gameObject.SetActive(value: false);
				});
			}
			m_TutorialIndex++;
			if (m_TutorialIndex < m_TutorialPage.Length)
			{
				CanvasGroup page = m_TutorialPage[m_TutorialIndex];
				// The page is activated before the fade starts so the fade-in can be seen.
				page.gameObject.SetActive(value: true);
				page.DOFade(1f, 0.2f).SetEase(Ease.Linear).OnComplete(delegate
				{
					page.gameObject.SetActive(value: true);
				});
			}
			else
			{
				CanvasGroup page2 = m_TutorialPage[m_TutorialPage.Length - 1];
				page2.DOFade(0f, 0.2f).SetEase(Ease.Linear).OnComplete(delegate
				{
					page2.gameObject.SetActive(value: false);
					m_Tutorial.gameObject.SetActive(value: false);
				});
			}
		}

		/// <summary>
		/// The press handlers below are UI event targets that only forward to the matching Action
		/// field.
		/// </summary>
		public void OnWaterPressed()
		{
			OnWaterPressedEvent.AttemptInvoke();
		}

		public void OnFeedPressed()
		{
			OnFeedPressedEvent.AttemptInvoke();
		}

		public void OnAffectionPressed()
		{
			OnAffectionPressedEvent.AttemptInvoke();
		}

		public void OnBackPressed()
		{
			OnBackPressedEvent.AttemptInvoke();
		}

		public void OnInfoPressed()
		{
			OnInfoPressedEvent.AttemptInvoke();
		}

		public void OnNameEndEdit(string value)
		{
			OnNameEndEditEvent.AttemptInvoke(value);
		}

		/// <summary>
		/// Each tap on the tutorial background advances one page.
		/// </summary>
		public void OnTutorialBackgroundPressed()
		{
			ProgressTutorial();
		}

		/// <summary>
		/// Loops while getTime reports more than zero seconds. Each frame it shows the timer and
		/// lock, disables the button, writes the remaining time, and then reads getTime again. When
		/// the time reaches zero or below, it hides the timer and lock and re-enables the button. A
		/// first read of 0 skips the loop and unlocks at once.
		/// </summary>
		private IEnumerator UpdateTimer(GARRAREXTextMeshProUGUI txtTimer, GameObject imgLock, GARRAREXButton btn, Func<long> getTime)
		{
			TimeSpan timespan = TimeSpan.FromSeconds(getTime());
			while (timespan.TotalSeconds > 0.0)
			{
				// Checked every frame, so the locked state is applied again if something else
				// changes it mid-countdown.
				if (!txtTimer.gameObject.activeSelf)
				{
					txtTimer.gameObject.SetActive(value: true);
				}
				if (!imgLock.gameObject.activeSelf)
				{
					imgLock.gameObject.SetActive(value: true);
				}
				if (btn.interactable)
				{
					btn.interactable = false;
				}
				txtTimer.text = Generic.GetTimeRemainingText((long)timespan.TotalSeconds);
				yield return null;
				timespan = TimeSpan.FromSeconds(getTime());
			}
			txtTimer.gameObject.SetActive(value: false);
			imgLock.gameObject.SetActive(value: false);
			btn.interactable = true;
		}
	}
}
