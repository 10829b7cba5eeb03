/*
 * Runs a full-screen, protected loading panel that shows a progress slider with percent text, a
 * status line and a themed background with person images. Callers get the panel through GetOrPush,
 * which pushes and initialises a new one only when none exists or the existing one is hiding, and
 * which starts the shared static LoadEvent for the given loading type. Progress comes from three
 * places: UpdatePercent calls, HTTP download callbacks hooked up in OnEnable, and a queue of steps
 * whose futures Update polls each frame. Every progress change is passed on to LoadEvent, and a
 * static live count makes the last destroyed instance finish it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using System.Collections.Generic;
using System;
using UnityEngine.Assertions;
using GARRAREX.UI.Components;
using GARRAREX.UI;
using Brivator;
using GARRAREX.Data.Resources;
using GARRAREX.Metrics;
using GARRAREX.Telemetry;
using System.Linq;
using GARRAREX.Async;
using EvleNo;
using BestHTTP;
using GARRAREX.UI.Elements;
using GARRAREX.Downloading;
using GARRAREX.Downloading.BestHTTP;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using GARRAREX.Containers;
using Cysharp.Text;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// Instances share static state (LoadEvent, m_LiveCount, LoadingScreenHandledExternally), so
	/// overlapping loading screens all report into one load event.
	/// </summary>
	public class Panel_LoadingScreen : Panel
	{
		public float CurrentSliderValue
		{
			get
			{
				return this.m_Slider.value;
			}
		}

		public override bool IsProtected
		{
			get
			{
				return true;
			}
		}

		public override ePanelLocation PanelLocation
		{
			get
			{
				return ePanelLocation.All;
			}
		}

		public override bool IsFullScreen
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// A panel that is mid-hide is treated as gone, and a fresh one is pushed and initialised
		/// in its place. A type of none is passed on only when pushing, where PushLoadingEvent
		/// turns it into unknown. On a reused panel, none leaves the running event untouched.
		/// </summary>
		public static Panel_LoadingScreen GetOrPush(bool pulseText = true, LoadProgress.LoadingType type = LoadProgress.LoadingType.none)
		{
			Panel_LoadingScreen result;
			if ((result = Services.UIManager.Get<Panel_LoadingScreen>()) == null || result.AnimationState == Panel.eAnimationState.Hiding)
			{
				result = Services.UIManager.Push<Panel_LoadingScreen>(null, eShowType.SHOW, eLetterboxStyle.NONE, "", false);
				result.Initialise(pulseText);
				Panel_LoadingScreen.PushLoadingEvent(type);
			}
			else if (type != LoadProgress.LoadingType.none)
			{
				Panel_LoadingScreen.PushLoadingEvent(type);
			}
			return result;
		}

		private void SetDownloadStatCallback()
		{
			DownloadManager downloadManager = ServiceLocator.Instance.GetInstance<DownloadManager>();
			BestHTTPDownloader bestHTTPDownloader;
			if (downloadManager != null && downloadManager.GetDownloader<BestHTTPDownloader>("http", out bestHTTPDownloader))
			{
				bestHTTPDownloader.OnDownloadProgress += this.OnDownloadProgress;
			}
		}

		private void UnSetDownloadStatCallback()
		{
			DownloadManager downloadManager = ServiceLocator.Instance.GetInstance<DownloadManager>();
			BestHTTPDownloader bestHTTPDownloader;
			if (downloadManager != null && downloadManager.GetDownloader<BestHTTPDownloader>("http", out bestHTTPDownloader))
			{
				bestHTTPDownloader.OnDownloadProgress -= this.OnDownloadProgress;
			}
		}

		/// <summary>
		/// Only files larger than 128000 bytes take over the message and the bar. Example: 256000
		/// of 512000 bytes gives a percent of 50 and text such as "Downloading 256 kB - Total 512
		/// kB", with both labels localised. Random messages are switched off first so the 8 s timer
		/// cannot overwrite this text.
		/// </summary>
		private void OnDownloadProgress(string uri, long bytes, long total, float totalKbps)
		{
			if (Panel_LoadingScreen.LoadEvent.Config == null)
			{
				return;
			}
			if (Panel_LoadingScreen.LoadEvent.Config.DisableLoadFileProgress)
			{
				return;
			}
			if (total > 128000L)
			{
				float percent = (float)bytes / total * 100f;
				this.ToggleRandomMessages(false);
				string downloadingLabel = Brivator.Localisation.GetText("Downloading");
				string totalLabel = Brivator.Localisation.GetText("Total");
				this.m_TxtMessage.text = string.Format("{0} {1:0} kB - {2} {3:0} kB", new object[]
				{
					downloadingLabel,
					Math.Round(bytes / 1000.0),
					totalLabel,
					Math.Round(total / 1000.0)
				});
				this.UpdatePercent(percent);
			}
		}

		/// <summary>
		/// Each person child under People is looked up by the name "0", "1" and so on, up to
		/// childCount. The prefab's children must therefore be named by consecutive index, and the
		/// lists keep that order for LoadPerson.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			Panel_LoadingScreen.m_LiveCount++;
			this.m_LoadingQueue = new Queue<Panel_LoadingScreen.LoadingStep>();
			this.m_ImgBg = base.transform.FindComponent<GARRAREXImage>("ImgBg");
			Transform people = base.transform.Find("People");
			int i = 0;
			int childCount = people.childCount;
			while (i < childCount)
			{
				Transform person = people.Find(i.ToString());
				this.m_ImgPerson.Add(person.GetComponent<GARRAREXImage>());
				this.m_RectPerson.Add(person.GetComponent<RectTransform>());
				i++;
			}
			// Notifications stay locked for this panel's lifetime unless
			// LoadingScreenHandledExternally is set. OnDestroy checks the same flag before
			// unlocking, so a change to it between the two calls leaves lock and unlock unpaired.
			if (!Panel_LoadingScreen.LoadingScreenHandledExternally)
			{
				Services.UIManager.NotificationManager.Lock(base.gameObject);
			}
			this.m_Bar.anchoredPosition = Panel_LoadingScreen.m_BarWithoutText;
		}

		private void OnEnable()
		{
			// Back presses go to OnBlock, which does nothing, so back is swallowed while the panel
			// is enabled.
			Services.ApplicationBackHandler.RegisterBackDelegate(base.gameObject, new ApplicationBackHandler.OnBackPressedDelegate(this.OnBlock), true);
			// This telemetry timer covers the span from enable to disable; OnDisable disposes it.
			this.m_Timer = Panel_LoadingScreen.m_Timeline.NewEvent("Panel_LoadingScreen.OnEnable", null, null, null, null, -1);
			this.SetDownloadStatCallback();
			// The argument is "muted", so true mutes ambient audio while the panel is shown;
			// OnDisable and OnDestroy unmute it.
			this.SetAmbientAudio(true);
		}

		private void OnDisable()
		{
			Services.ApplicationBackHandler.DeregisterBackDelegate(base.gameObject, false);
			this.m_Timer.Dispose();
			this.SetAmbientAudio(false);
			this.UnSetDownloadStatCallback();
		}

		private void OnBlock()
		{
		}

		/// <summary>
		/// When the last live loading screen is destroyed, the external-handling flag is reset, so
		/// the next loading screen locks notifications again unless told otherwise, and the shared
		/// load event is finished.
		/// </summary>
		protected override void OnDestroy()
		{
			this.SetAmbientAudio(false);
			base.OnDestroy();
			if (!Panel_LoadingScreen.LoadingScreenHandledExternally && Services.Ref.UIManager.Exists)
			{
				Services.UIManager.NotificationManager.Unlock(base.gameObject);
			}
			// The count is clamped at zero so that extra destroys cannot push it negative.
			// Reaching zero finishes the shared load event and clears the external-handling flag
			// for the next screen.
			Panel_LoadingScreen.m_LiveCount--;
			if (Panel_LoadingScreen.m_LiveCount <= 0)
			{
				Panel_LoadingScreen.m_LiveCount = 0;
				Panel_LoadingScreen.LoadingScreenHandledExternally = false;
				Panel_LoadingScreen.LoadEvent.Finish();
			}
			this.PulseLoadingMessage(false);
		}

		private void OnApplicationFocus(bool hasFocus)
		{
			Panel_LoadingScreen.LoadEvent.OnApplicationFocus(hasFocus);
		}

		private void OnApplicationQuit()
		{
			Panel_LoadingScreen.LoadEvent.OnApplicationQuit();
		}

		private void Update()
		{
			// While random messages are on, the message changes every 8 seconds of frame time.
			if (this.m_ShowRandomMessages)
			{
				this.m_RandomMessageTimer += Time.deltaTime;
				if (this.m_RandomMessageTimer >= 8f)
				{
					this.m_RandomMessageTimer = 0f;
					this.ChangeRandomMessage();
				}
			}
			// Only the head step is tracked. Its futures' average progress is mapped onto the
			// range between m_CurrentProgress and the step's RangeStep, both in 0 to 1.
			if (this.m_LoadingQueue.Count > 0)
			{
				Panel_LoadingScreen.LoadingStep loadingStep = this.m_LoadingQueue.Peek();
				float futureProgress = 0f;
				int doneCount = 0;
				int i = 0;
				while (i < loadingStep.FutureList.Length)
				{
					if (loadingStep.FutureList[i].IsDone)
					{
						doneCount++;
					}
					futureProgress += loadingStep.FutureList[i].Progress;
					i++;
				}
				float progress = 0f;
				if (loadingStep.FutureList != null)
				{
					// Once all futures are done the step is dequeued and progress jumps to its
					// RangeStep, but it never moves backwards.
					if (doneCount == loadingStep.FutureList.Length)
					{
						this.m_LoadingQueue.Dequeue();
						if (loadingStep.RangeStep > this.m_CurrentProgress)
						{
							this.m_CurrentProgress = loadingStep.RangeStep;
						}
						progress = this.m_CurrentProgress;
					}
					else
					{
						// Example: m_CurrentProgress is 0.2, RangeStep is 0.6, and two futures are
						// at 0.5 and 1.0 with one not yet done. The average is 0.75, so progress
						// is 0.2 + 0.75 × 0.4 = 0.5, shown as 50.
						futureProgress /= loadingStep.FutureList.Length;
						progress = this.m_CurrentProgress + futureProgress * (loadingStep.RangeStep - this.m_CurrentProgress);
					}
				}
				if (progress >= 1f)
				{
					progress = 1f;
				}
				this.UpdatePercent((int)(progress * 100f));
			}
			LoadProgressEvent loadEvent = Panel_LoadingScreen.LoadEvent;
			if (loadEvent == null)
			{
				return;
			}
			// The load event receives the slider value every frame, whichever source set it last.
			loadEvent.Update((int)this.CurrentSliderValue);
		}

		/// <summary>
		/// Reloading is skipped when the current data's HashCode matches the custom loading data,
		/// or the current theme's loading data when no custom data exists. Passing force, or having
		/// no current data, always reloads. Clearing m_CurrentData is what lets LoadTheme run
		/// again.
		/// </summary>
		public void RefreshLoadingImages(bool force = false)
		{
			if (!force && this.m_CurrentData != null)
			{
				if (Services.ThemeManager.CustomLoadingData != null)
				{
					if (Services.ThemeManager.CustomLoadingData.HashCode == this.m_CurrentData.HashCode)
					{
						return;
					}
				}
				else if (this.m_CurrentData.HashCode == Services.ThemeManager.CurrentTheme.Loading.HashCode)
				{
					return;
				}
			}
			this.m_CurrentData = null;
			this.LoadTheme();
		}

		/// <summary>
		/// The theme and a random gradient load once per instance. The pulse state is applied on
		/// every call, so a reused panel can switch pulsing on or off.
		/// </summary>
		private void Initialise(bool pulseText)
		{
			if (!this.m_Initialised)
			{
				this.m_Initialised = true;
				this.LoadTheme();
				this.SetLoadingBar(this.m_GradientList);
			}
			this.PulseLoadingMessage(pulseText);
		}

		private void SetLoadingBar(Panel_LoadingScreen.GradientSet gradient)
		{
			this.m_GradientEffect.SetColours(gradient.Colour1, gradient.Colour2);
		}

		/// <summary>
		/// A per-type entry in m_TravelTypeGradients wins; otherwise a random entry of
		/// m_GradientList is used.
		/// </summary>
		private Panel_LoadingScreen.GradientSet GetGradientForLoadingStage(LoadProgress.LoadingType type)
		{
			foreach (Pair<LoadProgress.LoadingType, Panel_LoadingScreen.GradientSet> pair in this.m_TravelTypeGradients)
			{
				if (pair.Item1 == type)
				{
					return pair.Item2;
				}
			}
			return this.m_GradientList[UnityEngine.Random.Range(0, this.m_GradientList.Count)];
		}

		private void SetLoadingBar(LoadProgress.LoadingType type)
		{
			this.SetLoadingBar(this.GetGradientForLoadingStage(type));
		}

		private void SetLoadingBar(List<Panel_LoadingScreen.GradientSet> gradientList)
		{
			if (gradientList == null || gradientList.Count == 0)
			{
				return;
			}
			Panel_LoadingScreen.GradientSet gradient = gradientList[UnityEngine.Random.Range(0, gradientList.Count)];
			this.SetLoadingBar(gradient);
		}

		/// <summary>
		/// Loading data is chosen as custom, then initial, then the current theme's, but only when
		/// a resource manager is registered; otherwise the default theme is used. Person slots
		/// beyond the data's People count are hidden, and a null People list hides them all.
		/// </summary>
		private void LoadTheme()
		{
			if (this.m_CurrentData != null)
			{
				return;
			}
			if (ServiceLocator.Instance.HasService<IResourceManager>())
			{
				this.m_CurrentData = (Services.ThemeManager.CustomLoadingData ?? Services.ThemeManager.InitialLoadingData ?? Services.ThemeManager.CurrentTheme.Loading);
			}
			else
			{
				Debug.LogWarning(string.Concat(new object[]
				{
					"Panel_LoadingScreen: ",
					"ResourceManager service not initialized, falling back to DefaultTheme"
				}));
				this.m_CurrentData = Services.ThemeManager.DefaultTheme.Loading;
			}
			for (int i = 0; i < this.m_RectPerson.Count; i++)
			{
				if (i < (this.m_CurrentData.People?.Count ?? 0))
				{
					this.m_RectPerson[i].gameObject.SetActive(true);
					this.LoadPerson(i, this.m_CurrentData.People[i].Path);
				}
				else
				{
					this.m_RectPerson[i].gameObject.SetActive(false);
				}
			}
			this.LoadBackground(this.m_CurrentData.BackgroundPath);
		}

		/// <summary>
		/// The sibling index is set to the slot index so that draw order follows the data order.
		/// Anchor min and max are set to the same point, so Offset is measured from that single
		/// anchor.
		/// </summary>
		private void LoadPerson(int index, string path)
		{
			this.m_ImgPerson[index].LoadImage(path, null, this.m_ImageSettings);
			this.m_RectPerson[index].SetSiblingIndex(index);
			this.m_RectPerson[index].sizeDelta = this.m_CurrentData.People[index].Scale;
			this.m_RectPerson[index].anchorMin = this.m_CurrentData.People[index].Anchor;
			this.m_RectPerson[index].anchorMax = this.m_CurrentData.People[index].Anchor;
			this.m_RectPerson[index].anchoredPosition = this.m_CurrentData.People[index].Offset;
		}

		/// <summary>
		/// A repeat of the last requested path is skipped. The image is turned black until
		/// OnBackgroundLoaded turns it white, so the unloaded image is not shown.
		/// </summary>
		private void LoadBackground(string path)
		{
			if (this.m_LastLoadedBgPath == path)
			{
				return;
			}
			this.m_LastLoadedBgPath = path;
			this.m_ImgBg.color = Color.black;
			this.m_ImgBg.LoadImage(path, new Action<bool>(this.OnBackgroundLoaded), new GARRAREXImage.ImageSettings(true, false, 0));
		}

		/// <summary>
		/// On failure the remembered path is cleared so the next LoadBackground retries it, and a
		/// built-in backplate is requested instead. The UV rect is then computed from the sprite
		/// size and the image's rect size.
		/// </summary>
		private void OnBackgroundLoaded(bool state)
		{
			if (!state)
			{
				this.m_LastLoadedBgPath = string.Empty;
				this.m_ImgBg.LoadImage("webp://LoadingScreen/backplate", null, null);
			}
			this.m_ImgBg.color = Color.white;
			this.m_ImgBg.type = Image.Type.Tiled;
			this.m_ImgBg.uvRect = GARRAREXImage.GetEnvelopedUVRect(this.m_ImgBg.sprite.rect.size, this.m_ImgBg.rectTransform.rect.size);
			if (!this.m_ImgBg.gameObject.activeSelf)
			{
				this.m_ImgBg.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// One loop fades to half alpha over 0.75 s, fades back over 0.75 s, then holds for 1 s,
		/// and repeats without end. Asking to pulse while a sequence already exists does nothing.
		/// Stopping kills the tween and restores full white so the text is not left half-faded.
		/// </summary>
		private void PulseLoadingMessage(bool pulseText)
		{
			if (pulseText)
			{
				if (this.m_PulseSequence == null)
				{
					this.m_TxtMessage.color = Color.white;
					this.m_PulseSequence = DOTween.Sequence();
					this.m_PulseSequence.Append(this.m_TxtMessage.DOFade(0.5f, 0.75f));
					this.m_PulseSequence.Append(this.m_TxtMessage.DOFade(1f, 0.75f));
					this.m_PulseSequence.AppendInterval(1f);
					this.m_PulseSequence.SetLoops(-1);
					this.m_PulseSequence.Play<Sequence>();
					return;
				}
			}
			else
			{
				this.m_TxtMessage.color = Color.white;
				if (this.m_PulseSequence != null)
				{
					this.m_PulseSequence.Kill(false);
					this.m_PulseSequence = null;
				}
			}
		}

		/// <summary>
		/// Percent is on a 0 to 100 scale. The bar sits at y 30 when the message has text and at y
		/// 0 when it is empty, so the two do not overlap. The load event receives the truncated
		/// integer.
		/// </summary>
		public void UpdatePercent(float percent)
		{
			this.UpdateSlider(percent);
			LogService.Log(ZString.Concat<string, int>("--------- Load progress now ", (int)Math.Round((double)percent)), null, "C:\\Users\\builder\\Perforce\\LifeClient_2_23_0\\Assets\\Scripts\\UI\\Overhaul\\Panel\\Panel_LoadingScreen.cs");
			if (!string.IsNullOrEmpty(this.m_TxtMessage.text))
			{
				this.m_Bar.anchoredPosition = Panel_LoadingScreen.m_BarWithText;
			}
			else
			{
				this.m_Bar.anchoredPosition = Panel_LoadingScreen.m_BarWithoutText;
			}
			LoadProgressEvent loadEvent = Panel_LoadingScreen.LoadEvent;
			if (loadEvent == null)
			{
				return;
			}
			loadEvent.Progress((int)percent);
		}

		/// <summary>
		/// The text is set before progress so that the bar position check sees the new message.
		/// </summary>
		public void UpdatePercent(string locaKey, float percent = 0f)
		{
			this.SetText(Brivator.Localisation.GetText(locaKey));
			this.UpdatePercent(percent);
		}

		public void UpdatePercent(LocalisationKey locaKey, float percent)
		{
			this.SetText(locaKey.Localise());
			this.UpdatePercent(percent);
		}

		public void SetText(string text)
		{
			this.ToggleRandomMessages(false);
			this.m_TxtMessage.text = text;
		}

		/// <summary>
		/// This acts only when the state changes. Turning it off clears the message through
		/// ChangeRandomMessage, and turning it on shows a message at once and restarts the timer.
		/// </summary>
		public void ToggleRandomMessages(bool state)
		{
			if (this.m_ShowRandomMessages != state)
			{
				this.m_RandomMessageTimer = 0f;
				this.m_ShowRandomMessages = state;
				this.ChangeRandomMessage();
			}
		}

		/// <summary>
		/// Half the time a key from LoadingMessage_01 to LoadingMessage_47 is picked, because
		/// Range's upper bound is exclusive; otherwise a key from ToolTip_1 to ToolTip_5. Keys with
		/// no localisation fall back to the localised "Loading" text.
		/// </summary>
		private void ChangeRandomMessage()
		{
			if (this.m_ShowRandomMessages)
			{
				string message = string.Empty;
				if (UnityEngine.Random.Range(0, 2) == 0)
				{
					int messageIndex = UnityEngine.Random.Range(1, 48);
					message = ZString.Format<int>("LoadingMessage_{0:00}", messageIndex);
				}
				else
				{
					int tipIndex = UnityEngine.Random.Range(1, 6);
					message = ZString.Format<int>("ToolTip_{0:0}", tipIndex);
				}
				message = Brivator.Localisation.IsKeyLocalised(message) ? Brivator.Localisation.GetText(message) : string.Empty;
				if (string.IsNullOrEmpty(message))
				{
					message = Brivator.Localisation.GetText("Loading");
				}
				this.m_TxtMessage.text = message;
				this.m_Bar.anchoredPosition = Panel_LoadingScreen.m_BarWithText;
				return;
			}
			this.m_TxtMessage.text = string.Empty;
		}

		/// <summary>
		/// A step whose RangeStep is not above the current progress at enqueue time is dropped,
		/// since it could not move the bar forward. Steps run in the order added, so their
		/// RangeStep values should rise within 0 to 1.
		/// </summary>
		public void AddToLoadingQueue(string loadingStep, float rangeStep, params IFuture[] futureList)
		{
			if (rangeStep > this.m_CurrentProgress)
			{
				this.m_LoadingQueue.Enqueue(new Panel_LoadingScreen.LoadingStep
				{
					Name = loadingStep,
					RangeStep = rangeStep,
					FutureList = futureList
				});
			}
		}

		/// <summary>
		/// Resetting progress to 0 as well as clearing the queue lets later steps with low
		/// RangeStep values be accepted again.
		/// </summary>
		public void ResetQueue()
		{
			this.m_CurrentProgress = 0f;
			this.m_LoadingQueue.Clear();
		}

		private void UpdateSlider(float percent)
		{
			this.m_Slider.value = percent;
			// The slider gets the raw value, while the text is clamped to 0 to 100 and rounded to
			// a whole number.
			this.m_TxtPercent.text = ZString.Format<string>("{0}%", Mathf.Clamp(percent, 0f, 100f).ToString("n0"));
		}

		private void SetAmbientAudio(bool muted)
		{
			if (muted)
			{
				Services.AudioManager?.Mute(base.gameObject, AudioManager.AudioType.Ambient);
				return;
			}
			Services.AudioManager?.UnMute(base.gameObject, AudioManager.AudioType.Ambient);
		}

		/// <summary>
		/// Both none and unknown become unknown after a debug assert, and ignore starts nothing.
		/// Pushing the type that is already running is logged and skipped. Otherwise the shared
		/// event starts and the bar switches to that type's gradient. That last step looks the
		/// panel up through the UI manager, so a panel must already exist.
		/// </summary>
		private static void PushLoadingEvent(LoadProgress.LoadingType type)
		{
			if (type != LoadProgress.LoadingType.none && type != LoadProgress.LoadingType.unknown)
			{
				if (type == LoadProgress.LoadingType.ignore)
				{
					return;
				}
			}
			else
			{
				DebugAssert.Message("Loading type not specified, defaulting to unknown");
				type = LoadProgress.LoadingType.unknown;
			}
			if (type == Panel_LoadingScreen.LoadEvent.Type)
			{
				LogService.LogWarning(string.Format("Loading screen already active with type {0}, try not pushing duplicate event", type), null, "C:\\Users\\builder\\Perforce\\LifeClient_2_23_0\\Assets\\Scripts\\UI\\Overhaul\\Panel\\Panel_LoadingScreen.cs");
				return;
			}
			LogService.Log(ZString.Concat<string, string>("Starting load type ", type.ToString()), null, "C:\\Users\\builder\\Perforce\\LifeClient_2_23_0\\Assets\\Scripts\\UI\\Overhaul\\Panel\\Panel_LoadingScreen.cs");
			Panel_LoadingScreen.LoadEvent.Start(type);
			Services.UIManager.Get<Panel_LoadingScreen>().SetLoadingBar(type);
		}

		private const int LoadingMessageCount = 47;

		private const int HintMessageCount = 5;

		private const float RandomMessageChangeDuration = 8f;

		private static readonly Timeline m_Timeline = TelemetrySystem.Timeline("LoadingScreen");

		private readonly GARRAREXImage.ImageSettings m_ImageSettings = new GARRAREXImage.ImageSettings(true, true, 0);

		/// <summary>
		/// These are the bar's anchored positions with and without message text.
		/// </summary>
		private static Vector2 m_BarWithText = new Vector2(-60f, 30f);

		private static Vector2 m_BarWithoutText = new Vector2(-60f, 0f);

		[Header("Loading Bar")]
		[SerializeField]
		private RectTransform m_Bar;

		[SerializeField]
		private GARRAREXSlider m_Slider;

		[SerializeField]
		private LinearGradientMeshEffect m_GradientEffect;

		[SerializeField]
		private List<Panel_LoadingScreen.GradientSet> m_GradientList;

		[SerializeField]
		private List<Pair<LoadProgress.LoadingType, Panel_LoadingScreen.GradientSet>> m_TravelTypeGradients;

		[Space]
		[SerializeField]
		private GARRAREXTextMeshProUGUI m_TxtMessage;

		[SerializeField]
		private GARRAREXTextMeshProUGUI m_TxtPercent;

		private List<GARRAREXImage> m_ImgPerson = new List<GARRAREXImage>(7);

		private List<RectTransform> m_RectPerson = new List<RectTransform>(7);

		private GARRAREXImage m_ImgBg;

		private Sequence m_PulseSequence;

		private IDisposable m_Timer;

		private bool m_Initialised;

		private Queue<Panel_LoadingScreen.LoadingStep> m_LoadingQueue;

		/// <summary>
		/// This event is shared by every instance and outlives any single panel.
		/// </summary>
		public static LoadProgressEvent LoadEvent { get; } = new LoadProgressEvent();

		private float m_CurrentProgress;

		/// <summary>
		/// Callers that manage notification locking themselves set this flag; it resets to false
		/// when the last panel is destroyed.
		/// </summary>
		public static bool LoadingScreenHandledExternally = false;

		private static int m_LiveCount;

		private bool m_ShowRandomMessages;

		private float m_RandomMessageTimer;

		/// <summary>
		/// Null means the theme is not loaded yet; LoadTheme does work only while it is null.
		/// </summary>
		private Theme.LoadingData m_CurrentData;

		private string m_LastLoadedBgPath = string.Empty;

		[Serializable]
		public struct GradientSet
		{
			public Color Colour1;

			public Color Colour2;
		}

		/// <summary>
		/// RangeStep is the overall progress, from 0 to 1, reached once every entry in FutureList
		/// is done.
		/// </summary>
		private struct LoadingStep
		{
			public string Name;

			public float RangeStep;

			public IFuture[] FutureList;
		}
	}
}
