using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.Containers;
using Inventory;
using Inventory.Interfaces;
using UnityEngine;
using UnityEngine.Rendering;

namespace Brivator
{
	/// <summary>
	/// The component on an avakin's root object: it builds the avakin from its config and reports
	/// how far the build got.
	/// </summary>
	public partial class AvakinController : MonoBehaviour
	{
		public enum eAvatarType
		{
			Undefined,
			LocalScenePlayer,
			RemoteNonPlayer,
			NonScene
		}

		public enum eStateProgress
		{
			None,
			Finished
		}

		public enum eAvakinState
		{
			/// <summary>Shows its config; nothing is being built.</summary>
			Normal,
			/// <summary>A build is queued or running.</summary>
			Generating,
			/// <summary>Being destroyed (KillMe).</summary>
			Dying
		}

		/// <summary>Called with the avakin's object once its build ends, and how far it got.</summary>
		public delegate void FinishedCallback(GameObject avakin, eStateProgress progress);

		/// <summary>The config the avakin is built from (its own, before pushed outfits).</summary>
		public AvakinConfig m_AvakinConfig;

		/// <summary>The config JSON of the last build; empty makes the next build rebuild everything.</summary>
		public string m_PrevAvakinJson = string.Empty;

		public eAvakinState m_AvakinState = eAvakinState.Normal;

		/// <summary>Called after each build the avakin shows.</summary>
		public event Action OnAvakinGenerateCallback;

		private eAvatarType m_AvatarType = eAvatarType.Undefined;
		private Avakin.AvakinSetting m_Settings = Avakin.GetSettings(Avakin.DEFAULT_SETTINGS);
		private string m_Effect = "Default";
		private int m_GeneratePriority;
		private bool m_DebugMode;
		private AvakinIntegrationData m_IntegrationData = new AvakinIntegrationData();
		private Future<AvakinIntegrationData> m_Generation;
		private readonly List<OutfitStackItem> m_OutfitStack = new List<OutfitStackItem>();
		private string m_TransitionAnimation;
		private bool m_HiddenUnderwear;
		private int m_ReducedTextureLimit;

		// Animation state.
		private string m_ActionAnimationPath;
		private bool m_ActionAnimationLoop;
		private string m_BehaviourBundle;
		private string m_Behaviour;
		private float m_BehaviourBlendTime;
		private bool m_BehaviourTwitch = true;
		private bool m_TwitchPlaying = true;
		private bool m_ExpressionsEnabled = true;
		private bool m_InteractableItemActionPlaying;
		private eMood m_Mood = eMood.None;

		// Colliders.
		private Collider m_Collider;
		private Collider m_PhotoCollider;
		private float m_ColliderRadius;

		/// <summary>The user the avakin belongs to (empty for previews).</summary>
		public string DratavanID { get; private set; } = string.Empty;

		public bool Hidden { get; private set; }

		public bool BlinkEnabled { get; set; } = true;

		public bool ShadowVisibility { get; set; } = true;

		/// <summary>The avakin may drop its textures to a smaller size while a photo is taken.</summary>
		public bool EnableReduceTexture { get; set; }

		/// <summary>The animation component the avakin's actions play on.</summary>
		public Animation GetAnimation => GetComponentInChildren<Animation>();

		public AvakinController SetControllerType(eAvatarType type)
		{
			m_AvatarType = type;
			return this;
		}

		/// <summary>Who the avakin is and how it is built (see Avakin.CreateFromConfig).</summary>
		public void Initialise(string dratavanId, Avakin.AvakinSetting settings, string effect, int generatePriority, bool debugMode)
		{
			DratavanID = dratavanId ?? string.Empty;
			m_Settings = settings ?? Avakin.GetSettings(Avakin.DEFAULT_SETTINGS);
			m_Effect = effect;
			m_GeneratePriority = generatePriority;
			m_DebugMode = debugMode;
		}

		public AvakinGraphicsManager.ResolutionType GetResolutionType()
		{
			return m_IntegrationData.m_ResolutionType;
		}

		/// <summary>Takes config; regenerate builds it at once.</summary>
		public void SetConfig(AvakinConfig config, bool regenerate)
		{
			m_AvakinConfig = config;
			if (regenerate)
			{
				RegenerateNoWait();
			}
		}

		/// <summary>Takes config, shown at the next build.</summary>
		public void ChangeConfig(AvakinConfig config)
		{
			m_AvakinConfig = config;
		}

		/// <summary>Takes config and builds it with the given transition effect.</summary>
		public void AvakinChange(AvakinConfig config, string effect, FinishedCallback finishedCallback = null)
		{
			m_Effect = effect;
			m_AvakinConfig = config;
			Regenerate(finishedCallback).Forget();
		}

		/// <summary>The next build rebuilds everything, not only what changed.</summary>
		public void ConfigChanged()
		{
			m_PrevAvakinJson = string.Empty;
		}

		/// <summary>
		/// The config that is built: the avakin's own with each pushed outfit over it, lowest
		/// priority first. applyExclusions also empties the slots an outfit leaves out.
		/// </summary>
		private AvakinConfig BuildConfig(bool applyExclusions)
		{
			AvakinConfig config = m_AvakinConfig.Clone();
			foreach (OutfitStackItem item in m_OutfitStack.OrderBy(x => x.Priority))
			{
				OutfitConfig outfit = item.GetConfig(config.IsFemale);
				if (outfit == null)
				{
					continue;
				}
				IEnumerable<string> slots = outfit.Items.Select(x => x.SlotName);
				if (applyExclusions)
				{
					slots = slots.Concat(outfit.ExcludedSlots);
				}
				config.ApplyBaseConfig(outfit, slots.Distinct().ToList());
			}
			if (m_HiddenUnderwear)
			{
				config.Json.HiddenUnderwear = true;
			}
			return config;
		}

		/// <summary>Builds the avakin from its config and pushed outfits; finishes when it shows them.</summary>
		public UniTask Regenerate(FinishedCallback finishedCallback = null, bool applyExclusions = true)
		{
			var completion = new UniTaskCompletionSource();
			Generate(applyExclusions, progress =>
			{
				finishedCallback?.Invoke(gameObject, progress);
				completion.TrySetResult();
			});
			return completion.Task;
		}

		public void RegenerateNoWait(Action onFinished = null, bool applyExclusions = true)
		{
			Generate(applyExclusions, progress => onFinished?.Invoke());
		}

		private void Generate(bool applyExclusions, Action<eStateProgress> onDone)
		{
			IAvatarGenerator generator = Services.AvakinApi != null ? Services.AvakinApi.AvakinGenerator : null;
			if (m_AvakinConfig == null || generator == null || m_AvakinState == eAvakinState.Dying)
			{
				onDone(eStateProgress.None);
				return;
			}
			AvakinConfig config = BuildConfig(applyExclusions);
			IAvatarGenerator.GenerationFlags flags = IAvatarGenerator.GenerationFlags.BodyMorphs;
			if (m_Settings.m_UseFullPbrTextureSize)
			{
				flags |= IAvatarGenerator.GenerationFlags.UseFullPbrTextureSize;
			}
			if (m_AvatarType == eAvatarType.LocalScenePlayer)
			{
				flags |= IAvatarGenerator.GenerationFlags.PrimaryAvatar;
			}
			m_AvakinState = eAvakinState.Generating;
			m_Generation = generator.Generate(DratavanID, gameObject, m_GeneratePriority, m_PrevAvakinJson, config, m_Settings.m_TextureResolution,
				m_Settings.m_DynamicTextureScale, m_Settings.m_MipmapBias, generator.DetermineWhatResolutionIsNeeded(DratavanID), m_IntegrationData,
				future => OnGenerated(future, config, onDone), LightProbeUsage.BlendProbes, m_Settings.m_ForceShininessLevel, flags);
		}

		private void OnGenerated(Future<AvakinIntegrationData> future, AvakinConfig config, Action<eStateProgress> onDone)
		{
			if (m_Generation == future)
			{
				m_Generation = null;
				if (m_AvakinState == eAvakinState.Generating)
				{
					m_AvakinState = eAvakinState.Normal;
				}
			}
			if (!future.IsSuccess || this == null)
			{
				onDone(eStateProgress.None);
				return;
			}
			m_IntegrationData = future.Get();
			m_PrevAvakinJson = config.CreateJsonAvakin(true, true);
			if (m_IntegrationData.m_HeadScale.HasValue)
			{
				Transform head = Avakin.FindChildRecursive(transform, "head");
				if (head != null)
				{
					head.localScale = Vector3.one * m_IntegrationData.m_HeadScale.Value;
				}
			}
			m_TransitionAnimation = null;
			onDone(eStateProgress.Finished);
			OnAvakinGenerateCallback?.Invoke();
		}

		/// <summary>The plain who mannequin instead of a built avakin.</summary>
		public void ActivateWho()
		{
			Services.AvakinApi.AvakinGenerator.LoadWho(gameObject);
		}

		/// <summary>Stops building and destroys the avakin with what it built.</summary>
		public void KillMe()
		{
			m_AvakinState = eAvakinState.Dying;
			Services.AvakinApi?.AvakinGenerator?.CancelRequest(gameObject);
			m_IntegrationData.Destroy();
			Destroy(gameObject);
		}

		// Outfits pushed over the avakin's own (attachments, area outfits, UGC looks).

		private async UniTask<OutfitStackItem> Push(OutfitStackItem item, bool regenerate, bool applyExclusions)
		{
			m_OutfitStack.RemoveAll(x => x.Id == item.Id);
			m_OutfitStack.Add(item);
			if (regenerate)
			{
				await Regenerate(null, applyExclusions);
			}
			return item;
		}

		public UniTask<OutfitStackItem> PushOutfit(string id, OutfitStackItem outfit, bool regenerate = false, bool applyExclusions = true)
		{
			return Push(outfit, regenerate, applyExclusions);
		}

		public async UniTask<OutfitStackItem> PushOutfit(string id, IEnumerable<string> female, IEnumerable<string> male, int priority, bool regenerate = false)
		{
			OutfitStackItem item = await OutfitStackItem.FromItemIds(id, female ?? Enumerable.Empty<string>(), male ?? Enumerable.Empty<string>(), priority);
			return await Push(item, regenerate, true);
		}

		public async UniTask<OutfitStackItem> PushOutfit(string id, IEnumerable<string> femaleItems, IEnumerable<Dictionary<string, object>> femaleItemDefs, IEnumerable<string> maleItems, IEnumerable<Dictionary<string, object>> maleItemDefs, int priority, bool regenerate = false)
		{
			OutfitStackItem item = await OutfitStackItem.FromItemIds(id, femaleItems ?? Enumerable.Empty<string>(), femaleItemDefs, maleItems ?? Enumerable.Empty<string>(), maleItemDefs, priority);
			return await Push(item, regenerate, true);
		}

		public UniTask<OutfitStackItem> PushOutfit(string id, IEnumerable<IEquipmentItem> female, IEnumerable<IEquipmentItem> male, int priority, bool regenerate = false)
		{
			return Push(OutfitStackItem.FromItems(id, female ?? Enumerable.Empty<IEquipmentItem>(), male ?? Enumerable.Empty<IEquipmentItem>(), priority), regenerate, true);
		}

		/// <summary>An outfit given as config JSON per gender.</summary>
		public UniTask<OutfitStackItem> PushOutfit(string id, Dictionary<string, object> female, Dictionary<string, object> male, int priority, bool regenerate = false)
		{
			return Push(new OutfitStackItem(id, female ?? new Dictionary<string, object>(), male ?? new Dictionary<string, object>(), priority), regenerate, true);
		}

		/// <summary>An outfit given as a stored outfit's token per gender.</summary>
		public UniTask<OutfitStackItem> PushOutfit(string id, string female, string male, int priority, bool regenerate = false)
		{
			return Push(new OutfitStackItem(id, female, male, priority), regenerate, true);
		}

		/// <summary>Takes the outfit off; regenerate shows it.</summary>
		public async UniTask PopOutfit(string id, bool regenerate = false)
		{
			if (m_OutfitStack.RemoveAll(x => x.Id == id) > 0 && regenerate)
			{
				await Regenerate();
			}
		}

		public void PopOutfits(IEnumerable<string> ids, bool regenerate = false, Action onFinished = null)
		{
			var remove = new HashSet<string>(ids);
			bool removed = m_OutfitStack.RemoveAll(x => remove.Contains(x.Id)) > 0;
			if (removed && regenerate)
			{
				RegenerateNoWait(onFinished);
				return;
			}
			onFinished?.Invoke();
		}

		/// <summary>In the pushed outfit, the item prevItemId becomes newItemId (same slot).</summary>
		public async UniTask ReplaceOutfitItem(string outfitId, string prevItemId, string newItemId, bool regenerate, bool applyExclusions)
		{
			OutfitStackItem item = m_OutfitStack.Find(x => x.Id == outfitId);
			if (item == null)
			{
				return;
			}
			IEquipmentItem newItem = await ItemManager.GetEquipmentItem(newItemId);
			foreach (OutfitConfig outfit in new[] { item.GetConfig(true), item.GetConfig(false) })
			{
				ItemDetails details = outfit?.Items.Find(x => x.ItemId == prevItemId);
				if (details != null)
				{
					details.ItemId = newItemId;
					details.BundleName = newItem != null ? newItem.BundleName : details.BundleName;
				}
			}
			if (regenerate)
			{
				await Regenerate(null, applyExclusions);
			}
		}

		public void HideUnderwear(bool hide)
		{
			if (m_HiddenUnderwear != hide)
			{
				m_HiddenUnderwear = hide;
				RegenerateNoWait();
			}
		}

		/// <summary>The animation played while the next build is made (cleared after it).</summary>
		public void SetGenerateTransitionAnimation(string animation)
		{
			m_TransitionAnimation = animation;
			if (!string.IsNullOrEmpty(animation))
			{
				PlayAction(animation, true);
			}
		}

		public void ClearGenerateTransitionAnimation()
		{
			m_TransitionAnimation = null;
		}

		// Showing and hiding.

		private async UniTask ScaleTo(float target, string effect, float duration)
		{
			Vector3 from = transform.localScale;
			Vector3 to = Vector3.one * target;
			if (effect == "Instant" || duration <= 0f)
			{
				transform.localScale = to;
				return;
			}
			for (float time = 0f; time < duration && this != null; time += Time.deltaTime)
			{
				transform.localScale = Vector3.Lerp(from, to, time / duration);
				await UniTask.Yield();
			}
			if (this != null)
			{
				transform.localScale = to;
			}
		}

		/// <summary>Hides the avakin (force: even when already hidden), shrinking it with the effect over duration.</summary>
		public async UniTask Hide(bool force, string effect = "Scale", float duration = 1f, string easeType = null, ParticleManager.ParticleSpawnParams particlePoofParams = null, bool hideNameTag = true, bool giveControlBack = false)
		{
			if (Hidden && !force)
			{
				return;
			}
			Hidden = true;
			await ScaleTo(0f, effect, duration);
		}

		/// <summary>Shows the avakin again, growing it with the effect; finalAngle turns it to that yaw. hideNameTag: the name tag follows the avakin, as in Hide.</summary>
		public async UniTask Show(string effect = "Scale", float duration = 1f, string easeType = null, ParticleManager.ParticleSpawnParams particleParams = null, float? finalAngle = null, bool hideNameTag = true, bool giveControlBack = false)
		{
			Hidden = false;
			if (finalAngle.HasValue)
			{
				transform.rotation = Quaternion.Euler(0f, finalAngle.Value, 0f);
			}
			await ScaleTo(1f, effect, duration);
		}

		// Colliders.

		public void ActivateCollider(bool active)
		{
			if (m_Collider == null)
			{
				m_Collider = GetComponent<Collider>();
			}
			if (m_Collider != null)
			{
				m_Collider.enabled = active;
			}
		}

		/// <summary>A capsule for photo mode, around the avakin; off until activated.</summary>
		public Collider CreatePhotoModeCollider()
		{
			if (m_PhotoCollider == null)
			{
				var photo = new GameObject("PhotoModeCollider");
				photo.transform.SetParent(transform, false);
				CapsuleCollider capsule = photo.AddComponent<CapsuleCollider>();
				capsule.height = 2f;
				capsule.radius = 0.4f;
				capsule.center = new Vector3(0f, 1f, 0f);
				capsule.enabled = false;
				m_PhotoCollider = capsule;
			}
			return m_PhotoCollider;
		}

		public void ActivatePhotoCollider(bool active)
		{
			if (m_PhotoCollider != null)
			{
				m_PhotoCollider.enabled = active;
			}
		}

		/// <summary>While disabled the avakin's capsule shrinks to nothing, so others can pass through.</summary>
		public void DisableColliderRadius(bool disable)
		{
			if (!(GetComponent<Collider>() is CapsuleCollider capsule))
			{
				return;
			}
			if (disable && capsule.radius > 0f)
			{
				m_ColliderRadius = capsule.radius;
				capsule.radius = 0f;
			}
			else if (!disable && m_ColliderRadius > 0f)
			{
				capsule.radius = m_ColliderRadius;
			}
		}

		// Textures.

		/// <summary>Builds again at half the texture size (for a photo), until RestoreTextures.</summary>
		public void ReduceTextures()
		{
			if (m_ReducedTextureLimit == 0)
			{
				m_ReducedTextureLimit = m_Settings.m_TextureResolution;
				m_Settings = new Avakin.AvakinSetting(m_Settings.m_Name, m_Settings.m_TextureResolution / 2)
				{
					m_ForceShininessLevel = m_Settings.m_ForceShininessLevel,
					m_DynamicTextureScale = m_Settings.m_DynamicTextureScale,
					m_MipmapBias = m_Settings.m_MipmapBias
				};
				ConfigChanged();
				RegenerateNoWait();
			}
		}

		public void RestoreTextures()
		{
			if (m_ReducedTextureLimit != 0)
			{
				m_Settings = Avakin.GetSettings(m_Settings.m_Name);
				m_ReducedTextureLimit = 0;
				ConfigChanged();
				RegenerateNoWait();
			}
		}

		// Animation.

		/// <summary>
		/// Plays an action (a clip of the animation component named by its path); loop repeats
		/// it; idleAction marks it as the avakin's standing pose. The state follows the clip:
		/// PENDING until the avakin has an animation component, then Idle or FINISHED.
		/// </summary>
		public Boxed<eAnimationPlayState> PlayAction(string animationPath, bool loop = false, bool idleAction = false, eAnimationType type = eAnimationType.Full)
		{
			var state = new Boxed<eAnimationPlayState>();
			state.BoxedValue = eAnimationPlayState.PENDING;
			m_ActionAnimationPath = animationPath;
			m_ActionAnimationLoop = loop;
			Animation animation = GetAnimation;
			if (animation == null)
			{
				return state;
			}
			AnimationState clip = animation[animationPath];
			if (clip == null)
			{
				state.BoxedValue = eAnimationPlayState.FINISHED;
				return state;
			}
			clip.wrapMode = loop ? WrapMode.Loop : WrapMode.ClampForever;
			animation.CrossFade(animationPath, m_BehaviourBlendTime);
			state.BoxedValue = eAnimationPlayState.Idle;
			return state;
		}

		/// <summary>Playing while the current action's clip runs.</summary>
		public eAnimationPlayerState GetActionAnimationState()
		{
			Animation animation = GetAnimation;
			return animation != null && !string.IsNullOrEmpty(m_ActionAnimationPath) && animation.IsPlaying(m_ActionAnimationPath)
				? eAnimationPlayerState.Playing
				: eAnimationPlayerState.Stopped;
		}

		public void StopActionAnimation()
		{
			Animation animation = GetAnimation;
			if (animation != null && !string.IsNullOrEmpty(m_ActionAnimationPath))
			{
				animation.Stop(m_ActionAnimationPath);
			}
			m_ActionAnimationPath = null;
		}

		public string GetActionAnimationPath()
		{
			return m_ActionAnimationPath;
		}

		public bool GetActionAnimationLoop()
		{
			return m_ActionAnimationLoop;
		}

		/// <summary>The clip's length in seconds; null when the avakin has no such clip.</summary>
		public float? GetActionAnimationLength(string animationPath)
		{
			AnimationState clip = GetAnimation?[animationPath];
			return clip != null ? clip.length : null;
		}

		public float GetActionAnimationTime()
		{
			AnimationState clip = string.IsNullOrEmpty(m_ActionAnimationPath) ? null : GetAnimation?[m_ActionAnimationPath];
			return clip != null ? clip.time : 0f;
		}

		public void UpdateActionAnimationTime(string animationPath, float time)
		{
			AnimationState clip = GetAnimation?[animationPath];
			if (clip != null)
			{
				clip.time = time;
			}
		}

		public void SetAnimationTime(float time)
		{
			if (!string.IsNullOrEmpty(m_ActionAnimationPath))
			{
				UpdateActionAnimationTime(m_ActionAnimationPath, time);
			}
		}

		public void SetAnimationSpeed(float speed)
		{
			AnimationState clip = string.IsNullOrEmpty(m_ActionAnimationPath) ? null : GetAnimation?[m_ActionAnimationPath];
			if (clip != null)
			{
				clip.speed = speed;
			}
		}

		/// <summary>Plays or pauses the current action; returns whether it plays.</summary>
		public bool ToggleAnimationPlaying(bool playing)
		{
			AnimationState clip = string.IsNullOrEmpty(m_ActionAnimationPath) ? null : GetAnimation?[m_ActionAnimationPath];
			if (clip == null)
			{
				return false;
			}
			clip.speed = playing ? 1f : 0f;
			return playing;
		}

		public bool FlipAnimationPlaying()
		{
			AnimationState clip = string.IsNullOrEmpty(m_ActionAnimationPath) ? null : GetAnimation?[m_ActionAnimationPath];
			return clip != null && ToggleAnimationPlaying(clip.speed == 0f);
		}

		public void ToggleTwitchPlaying(bool playing)
		{
			m_TwitchPlaying = playing;
		}

		/// <summary>Plays or stops the action of the item the avakin holds.</summary>
		public void TriggerInteractableItemAction(bool playing)
		{
			m_InteractableItemActionPlaying = playing;
		}

		/// <summary>Turns the face's expressions on or off; resetExpression also puts the mood back to none.</summary>
		public void SetEnableExpressions(bool enabled, bool resetExpression = false)
		{
			m_ExpressionsEnabled = enabled;
			if (resetExpression)
			{
				ChangeMood(eMood.None);
			}
		}

		public eMood Mood => m_Mood;

		/// <summary>Heard with the new mood each time ChangeMood changes it.</summary>
		public event Action<eMood> OnMoodChanged;

		public void ChangeMood(eMood mood)
		{
			bool changed = m_Mood != mood;
			m_Mood = mood;
			if (changed)
			{
				OnMoodChanged?.Invoke(mood);
			}
		}

		/// <summary>Takes the behaviour set (idle, walk, ...) of the animation bundle at path.</summary>
		public Future<eAnimationResult> LoadBehaviourBundle(string path)
		{
			Future<eAnimationResult> result = Future<eAnimationResult>.Create();
			if (string.IsNullOrEmpty(path))
			{
				result.Resolve(eAnimationResult.Failed);
				return result;
			}
			m_BehaviourBundle = path;
			result.Resolve(eAnimationResult.Success);
			return result;
		}

		/// <summary>
		/// Switches the standing behaviour (idle, walk, ...); snapIntoPlace skips the blend. A
		/// blendTime of zero or more is this change's blend time, whatever snapIntoPlace says.
		/// </summary>
		public void ChangeBehaviour(string behaviour, bool snapIntoPlace = false, float blendTime = -1f)
		{
			m_Behaviour = behaviour;
			string clipName = string.IsNullOrEmpty(m_BehaviourBundle) ? behaviour : m_BehaviourBundle + "/" + behaviour;
			Animation animation = GetAnimation;
			if (animation != null && animation[clipName] != null)
			{
				animation.CrossFade(clipName, blendTime >= 0f ? blendTime : snapIntoPlace ? 0f : m_BehaviourBlendTime);
			}
		}

		/// <summary>Back to the behaviour set's idle, with the action stopped.</summary>
		public void ResetBehaviour()
		{
			StopActionAnimation();
			ChangeBehaviour("idle", true);
		}

		public void SetBehaviourBlendTime(float blendTime)
		{
			m_BehaviourBlendTime = blendTime;
		}

		public void SetBehaviourTwitchEnable(bool enable)
		{
			m_BehaviourTwitch = enable;
		}

		private void OnDestroy()
		{
			if (m_AvakinState != eAvakinState.Dying)
			{
				Services.AvakinApi?.AvakinGenerator?.CancelRequest(gameObject);
			}
		}
	}

	/// <summary>How loading an animation bundle ended.</summary>
	public enum eAnimationResult
	{
		Success,
		Failed
	}
}
