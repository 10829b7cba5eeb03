/*
 * Acquires a mesh for a networked actor from a URL whose scheme picks the source: a scene child to
 * clone or to use directly, a Resources prefab, a primitive, or a model loaded through
 * GFModelLoader. It then drives that mesh from network actions: animations, show/hide effects and
 * particles. The Initialize coroutine must finish first, because the action processors read the
 * mesh and Animation fields it sets. ActionAnimation records the last clip, wrap mode, speed and
 * start time. RevertAnimation later uses them, on re-enable or on leaving photo mode, to resume
 * the clip where elapsed time says it should be.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Effects;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.Containers;
using GARRAREX.GamesFramework;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace Norravik.Smartfox.Networking.Components
{
	[NetActorComponent("model", 2)]
	public class ModelComponent : NetActorComponent
	{
		/// <summary>
		/// Values match Unity's WrapMode numerically, so a plain cast converts between them. Once
		/// and Clamp share 1, so a switch case for Once also covers Clamp. LastFrame (0x10) has no
		/// Unity counterpart; ConvertWrapMode maps it to WrapMode.Once, and RevertAnimation treats
		/// it as holding the clip's end.
		/// </summary>
		public enum LockwoodWrapMode
		{
			Default = 0,
			Once = 1,
			Clamp = 1,
			Loop = 2,
			PingPong = 4,
			ClampForever = 8,
			LastFrame = 0x10
		}

		public const string ACTION_SET_VISIBLE = "model_set_visible";

		public const string ACTION_ANIMATION = "model_animation";

		public const string ACTION_ANIMATION_STOP = "model_animation_stop";

		public const string ACTION_ANIMATION_RESET = "model_animation_reset";

		public const string ACTION_ATTACH_READY = "model_attach_ready";

		public const string ACTION_PLAY_PARTICLE = "model_play_particle";

		private GameObject m_MeshGo;

		private Transform m_MeshTransform;

		private Animation m_Animation;

		private AnimationState m_AnimationState;

		private string m_LastAnimationName;

		private float m_LastAnimationStartTime;

		private LockwoodWrapMode m_LastAnimationWrapMode;

		private float m_LastAnimationSpeed;

		private string m_IdleAnimationName;

		private LockwoodWrapMode m_IdleAnimationWrapMode;

		private bool m_HideInPhotoMode;

		private int m_CurrentActionID = -1;

		private Effects.VisualEffects _visualEffects = new Effects.VisualEffects();

		private Future<GFModel> m_GFModelLoadRequest;

		public GameObject MeshGo => m_MeshGo;

		public string IdleAnimationName => m_IdleAnimationName;

		/// <summary>
		/// Before initialization the animation fields are unset, so nothing is restored.
		/// Afterwards, the last or idle clip is replayed at the position implied by the time
		/// elapsed since it started.
		/// </summary>
		private void OnEnable()
		{
			if (IsInitialized)
			{
				RevertAnimation();
			}
		}

		private void OnDestroy()
		{
			if (m_AnimationState != null)
			{
				m_AnimationState.wrapMode = WrapMode.Once;
			}
			if (m_GFModelLoadRequest != null)
			{
				// A finished load with a model means this component owns a GFModel parented under
				// it, so it is destroyed. Any other case, including a finished load that failed,
				// falls through to AttemptCancel.
				if (m_GFModelLoadRequest.TryGet(out var result) && result != null)
				{
					UnityEngine.Object.Destroy(result.gameObject);
				}
				else
				{
					m_GFModelLoadRequest.AttemptCancel();
				}
			}
			// Removing a handler that was never added is a no-op for C# events. This runs even
			// when hide_in_photo_mode was off.
			PhotoModeHelper.OnPhotoModeStateChange -= OnPhotoModeStateChanged;
			DOTween.Kill(m_MeshTransform);
		}

		protected override IEnumerator Initialize(Dictionary<string, object> lJsonData, ExecutionContext context)
		{
			lJsonData.GetValidEntry("game_asset_url", out string assetUrl);
			if (string.IsNullOrEmpty(assetUrl))
			{
				LogService.LogError(ZString.Format("Could not initialise model component for '{0}' as the asset url '{1}' was not valid", base.name, assetUrl));
				yield break;
			}
			string assetPath = assetUrl;
			int schemeIndex = assetUrl.IndexOf("://");
			if (schemeIndex > 0)
			{
				assetPath = assetUrl.Substring(schemeIndex + 3);
			}
			bool instantiateModel = true;
			GameObject model = null;
			if (assetUrl.CustomStartsWith("scene://"))
			{
				while (Services.Apartment == null || Services.Apartment.State != Apartment.eApartmentState.Idle)
				{
					yield return null;
				}
				GameObject sceneRoot = Services.Apartment.sceneRoot;
				if (sceneRoot == null)
				{
					LogService.LogError(ZString.Format("Could not initialise model component for '{0}' as the apartment scene was null", base.name));
					yield break;
				}
				Transform sceneChild = sceneRoot.transform.Find(assetPath);
				if (sceneChild != null)
				{
					model = sceneChild.gameObject;
				}
			}
			else if (assetUrl.CustomStartsWith("sceneref://"))
			{
				while (Services.Apartment == null || Services.Apartment.State != Apartment.eApartmentState.Idle)
				{
					yield return null;
				}
				GameObject sceneRoot = Services.Apartment.sceneRoot;
				if (sceneRoot == null)
				{
					LogService.LogError(ZString.Format("Could not initialise model component for '{0}' as the apartment scene was null", base.name));
					yield break;
				}
				Transform sceneChild = sceneRoot.transform.Find(assetPath);
				if (sceneChild != null)
				{
					model = sceneChild.gameObject;
				}
				instantiateModel = false;
			}
			else if (assetUrl.CustomStartsWith("app://"))
			{
				ResourceRequest resourceRequest = Resources.LoadAsync<GameObject>(assetPath);
				yield return resourceRequest;
				model = resourceRequest.asset as GameObject;
			}
			else if (assetUrl.CustomStartsWith("primitive://"))
			{
				// The primitive helper receives the full URL, scheme included, rather than the
				// stripped path.
				model = base.gameObject.CreatePrimitive(assetUrl);
				instantiateModel = false;
			}
			else if (assetUrl.CustomStartsWith("res://"))
			{
				Pair<string, string> pair = GFModelLoader.ParseResURL(assetUrl);
				assetPath = pair.Item1;
				string modelName = pair.Item2;
				if (string.IsNullOrEmpty(assetPath))
				{
					LogService.LogError(ZString.Format("Could not initialise model component for '{0}' as the asset path '{1}' was not valid from url '{2}'", base.name, assetPath, assetUrl));
					yield break;
				}
				if (ParentActor == null)
				{
					LogService.LogError(ZString.Format("Could not initialise model component for '{0}' as the parent actor was null", base.name));
					yield break;
				}
				string resourceURL = ParentActor.GetResourceURL(assetPath);
				if (resourceURL != null)
				{
					m_GFModelLoadRequest = Services.GFModelLoader.LoadFromURL(modelName, resourceURL, null);
					while (!m_GFModelLoadRequest.IsDone)
					{
						yield return null;
					}
					if (m_GFModelLoadRequest.IsSuccess)
					{
						GFModel gfModel = m_GFModelLoadRequest.Get();
						if (gfModel == null)
						{
							LogService.LogError(ZString.Format("Could not initialise model component for '{0}' as the game asset was null for resource '{1}' with model '{2}'", base.name, resourceURL, modelName));
							yield break;
						}
						// The loaded model is parented and reset here and not cloned later, which
						// is why instantiateModel becomes false.
						gfModel.transform.parent = base.transform;
						gfModel.transform.LocalReset();
						model = gfModel.gameObject;
					}
					else
					{
						LogService.LogWarning(ZString.Format("NetActor Model Component failed to load GF Model {0} : {1} - {2}", resourceURL, m_GFModelLoadRequest.GetFailure().GetType().Name, m_GFModelLoadRequest.GetFailure().Message));
					}
					instantiateModel = false;
				}
			}
			if (model != null)
			{
				if (instantiateModel)
				{
					m_MeshGo = base.gameObject.InstantiateAsChild(model, model.name);
					if (m_MeshGo == null)
					{
						LogService.LogError(ZString.Format("Could not initialise model component for '{0}' as mesh game object was null for model '{1}'", base.name, model.name));
						yield break;
					}
				}
				else
				{
					m_MeshGo = model;
				}
				// The mesh starts at zero scale, so it is active but not seen until a show effect
				// rescales it. The set-visible action passes Vector3.one as that scale.
				m_MeshGo.transform.localScale = Vector3.zero;
				m_MeshGo.SetActive(value: true);
				m_MeshTransform = m_MeshGo.transform;
				// The Animation component may sit on the root or on any child, inactive ones
				// included.
				m_Animation = m_MeshGo.GetComponent<Animation>();
				if (m_Animation == null)
				{
					m_Animation = m_MeshGo.GetComponentInChildren<Animation>(includeInactive: true);
				}
				if (lJsonData.GetValidEntry("edit_apartment_animation", out string editApartmentAnimation))
				{
					m_MeshGo.GetOrAddComponent<EditApartmentAnimationPlayer>().Initialise(m_Animation, editApartmentAnimation);
				}
				lJsonData.GetValidEntry("idle_animation", out m_IdleAnimationName);
				lJsonData.GetValidEntry("idle_wrap_mode", out string wrapMode);
				// A missing or unrecognised idle_wrap_mode gives Default, which later leaves the
				// idle state's wrap mode unchanged and makes RevertAnimation skip the time
				// adjustment.
				m_IdleAnimationWrapMode = ParseWrapMode(wrapMode);
				// Only the first MeshRenderer found is moved to another layer; other renderers
				// keep theirs.
				MeshRenderer componentInChildren = m_MeshGo.GetComponentInChildren<MeshRenderer>();
				if (lJsonData.GetValidEntry("layer_name", out string layerName))
				{
					// NameToLayer returns -1 for an unknown name, so an unknown layer_name is
					// ignored.
					int layer = LayerMask.NameToLayer(layerName);
					if (componentInChildren != null && layer > -1)
					{
						componentInChildren.gameObject.layer = layer;
					}
				}
				lJsonData.GetValidEntry("hide_in_photo_mode", out m_HideInPhotoMode);
				if (m_HideInPhotoMode)
				{
					PhotoModeHelper.OnPhotoModeStateChange += OnPhotoModeStateChanged;
					// Only a renderer still on the Default layer is moved to SceneNodes; a layer
					// chosen through layer_name is kept.
					if (componentInChildren != null && componentInChildren.gameObject.layer == LayerMask.NameToLayer("Default"))
					{
						componentInChildren.gameObject.layer = LayerMask.NameToLayer("SceneNodes");
					}
				}
				ResetAnimation();
			}
			else
			{
				LogService.LogWarning(ZString.Format("NetActor Model Component failed to acquire mesh {0}", assetUrl));
			}
		}

		[NetActionProcessor(ACTION_ANIMATION)]
		private IEnumerator ActionAnimation(ExecutionContext context, LifeAction lAction)
		{
			// The action ends silently when there is no Animation, no name, an empty "random"
			// request without random_anims, or no matching clip.
			if (m_Animation == null || !lAction.m_Params.GetValidEntry("name", out string animationName))
			{
				yield break;
			}
			if (animationName == "random")
			{
				if (!lAction.m_Params.GetValidEntry("random_anims", out string[] randomAnimations))
				{
					yield break;
				}
				int index = UnityEngine.Random.Range(0, randomAnimations.Length);
				animationName = randomAnimations[index];
			}
			if (m_Animation.GetClip(animationName) == null)
			{
				yield break;
			}
			m_CurrentActionID = lAction.m_ID;
			// A paused state (speed 0) is pushed to its end so it does not stay frozen mid-clip
			// once the new clip is queued.
			if (m_AnimationState != null && m_AnimationState.speed == 0f)
			{
				m_AnimationState.normalizedTime = 1f;
			}
			// The default "queue" method marks the current state Once so that it finishes, then
			// queues the new clip after all others complete. "immediate" starts it now. "blend"
			// cross-fades over blend_time, default 0.3 seconds.
			lAction.m_Params.GetValidEntry("switch_method", out string queue, "queue");
			switch (queue)
			{
			case "immediate":
				m_AnimationState = m_Animation.PlayQueued(animationName, QueueMode.PlayNow);
				break;
			case "blend":
				lAction.m_Params.GetValidEntry("blend_time", out float fadeLength, 0.3f);
				m_AnimationState = m_Animation.CrossFadeQueued(animationName, fadeLength, QueueMode.PlayNow);
				break;
			default:
				if (m_AnimationState != null)
				{
					m_AnimationState.wrapMode = WrapMode.Once;
				}
				m_AnimationState = m_Animation.PlayQueued(animationName, QueueMode.CompleteOthers);
				break;
			}
			lAction.m_Params.GetValidEntry("speed", out float speed, 1f);
			m_AnimationState.speed = speed;
			// A negative speed plays backwards from the end. For example, speed -1 on a 2-second
			// clip starts at time 2.
			m_AnimationState.time = ((speed >= 0f) ? 0f : m_AnimationState.length);
			m_LastAnimationWrapMode = LockwoodWrapMode.Default;
			m_LastAnimationSpeed = speed;
			if (lAction.m_Params.GetValidEntry("wrap_mode", out string wrapMode))
			{
				m_LastAnimationWrapMode = ParseWrapMode(wrapMode);
				m_AnimationState.wrapMode = ConvertWrapMode(m_LastAnimationWrapMode);
			}
			m_LastAnimationName = animationName;
			m_LastAnimationStartTime = Time.time;
			// With no wrap_mode given, the Animation component's own mode is recorded, and Once is
			// used if that is Default too. So after an action the stored mode is never Default,
			// and RevertAnimation always restores its time.
			if (m_LastAnimationWrapMode == LockwoodWrapMode.Default)
			{
				m_LastAnimationWrapMode = (LockwoodWrapMode)m_Animation.wrapMode;
				if (m_LastAnimationWrapMode == LockwoodWrapMode.Default)
				{
					m_LastAnimationWrapMode = LockwoodWrapMode.Once;
				}
			}
			// Replayed actions jump straight to where the clip would be now. For example, 1.5 s
			// elapsed on a 3 s clip gives normalizedTime 0.5, and Sample applies that pose at
			// once. A zero-length clip goes straight to its end.
			if (context.Mode.Value == eNetActionExecutionMode.FASTFORWARD)
			{
				float normalizedTime = 1f;
				if (m_AnimationState.length > 0f)
				{
					normalizedTime = lAction.GetElapsedTime() / m_AnimationState.length;
				}
				m_AnimationState.normalizedTime = normalizedTime;
				m_Animation.Sample();
			}
			else
			{
				// With the default "once", the coroutine waits for playback to begin, since a
				// queued clip may wait behind others. It then waits until playback stops, pauses
				// or reaches normalized time 1. Any other wait_method returns at once.
				lAction.m_Params.GetValidEntry("wait_method", out string wait, "once");
				if (wait == "once")
				{
					while (!m_Animation.isPlaying)
					{
						yield return null;
					}
					while (m_Animation.isPlaying && m_AnimationState != null && m_AnimationState.speed != 0f && m_AnimationState.normalizedTime < 1f)
					{
						yield return null;
					}
				}
			}
		}

		[NetActionProcessor(ACTION_ANIMATION_STOP)]
		private IEnumerator ActionAnimationStop(ExecutionContext context, LifeAction action)
		{
			if (!(m_Animation == null))
			{
				m_Animation.Stop();
				// Clearing the state keeps later actions from pausing or re-wrapping a state that
				// has been stopped.
				m_AnimationState = null;
			}
			yield break;
		}

		[NetActionProcessor(ACTION_ANIMATION_RESET)]
		private IEnumerator ActionAnimationReset(ExecutionContext context, LifeAction action)
		{
			ResetAnimation();
			yield break;
		}

		[NetActionProcessor(ACTION_SET_VISIBLE)]
		private IEnumerator ActionSetVisible(ExecutionContext context, LifeAction lAction)
		{
			// Adapts the shared async helper to the coroutine-based action system and shows at
			// unit scale.
			return ModelSetVisible(context, lAction.m_Params, m_MeshGo, Vector3.one, _visualEffects, ACTION_SET_VISIBLE).ToCoroutine();
		}

		/// <summary>
		/// Shared, static show/hide routine. visible defaults to true, the effect to "Scale"
		/// (overridden by "method"), duration to 1 and delay to 0. Invalid particle data aborts the
		/// whole change. Fast-forward forces an instant change with no delay and no particle.
		/// </summary>
		public static async UniTask ModelSetVisible(ExecutionContext context, Dictionary<string, object> visibleDef, GameObject modelRootGo, Vector3 defaultScale, Effects.VisualEffects visualEffects, string logSource)
		{
			if (modelRootGo == null || visualEffects == null)
			{
				LogService.LogError(logSource + " requires 'modelRootGo' and 'visualEffects'");
			}
			else
			{
				visibleDef.GetValidEntry("visible", out bool visible, true);
				visibleDef.GetValidEntry("effect", out string effect, "Scale");
				if (visibleDef.GetValidEntry("method", out string value))
				{
					effect = value;
				}
				visibleDef.GetValidEntry("ease_type", out string easeType);
				visibleDef.GetValidEntry("duration", out float duration, 1f);
				visibleDef.GetValidEntry("delay", out float delay, 0f);
				ParticleManager.ParticleSpawnParams particleSpawnParams = null;
				if (visibleDef.GetValidEntry("particle", out Dictionary<string, object> particleData))
				{
					particleSpawnParams = ParticleManager.CreateParticleSpawnParams(modelRootGo.transform, particleData);
					if (particleSpawnParams == null)
					{
						LogService.LogError(logSource + " invalid particle data");
						return;
					}
				}
				if (context.Mode.Value == eNetActionExecutionMode.FASTFORWARD)
				{
					delay = 0f;
					effect = "Instant";
					particleSpawnParams = null;
				}
				if (delay > 0f)
				{
					// The delay counts scaled delta time on the Update loop, so it stretches or
					// shrinks with the game's time scale.
					await UniTask.Delay(TimeSpan.FromSeconds(delay), DelayType.DeltaTime, PlayerLoopTiming.Update);
				}
				HideShowEffectParams showHideParams = visualEffects.CreateHideShowEffectParams(effect, duration, easeType);
				// An unknown effect name yields null params, and visibility is then left unchanged
				// apart from the warning.
				if (showHideParams == null)
				{
					LogService.LogWarning(logSource + " effect params were null: " + effect);
				}
				else if (visible)
				{
					await visualEffects.Show(modelRootGo.transform, showHideParams, defaultScale, particleSpawnParams);
				}
				else
				{
					await visualEffects.Hide(modelRootGo.transform, showHideParams, particleSpawnParams);
				}
			}
		}

		[NetActionProcessor(ACTION_ATTACH_READY)]
		private IEnumerator ActionAttachReady(ExecutionContext context, LifeAction action)
		{
			// Accepts the action and completes immediately with no effect.
			yield break;
		}

		[NetActionProcessor(ACTION_PLAY_PARTICLE)]
		private IEnumerator ActionPlayParticle(ExecutionContext context, LifeAction lAction)
		{
			if (m_MeshGo == null)
			{
				yield break;
			}
			if (lAction.m_Params.GetValidEntry("particle", out Dictionary<string, object> particleData))
			{
				ModelPlayParticle(context, particleData, m_MeshGo.transform, ACTION_PLAY_PARTICLE);
			}
			else
			{
				LogService.LogError("Model Component play particle has invalid particle definition.");
			}
			yield break;
		}

		public static void ModelPlayParticle(ExecutionContext context, Dictionary<string, object> particleData, Transform parentTransform, string logSource)
		{
			// Particles are skipped entirely in fast-forward, so replayed actions do not spawn
			// visual effects.
			if (context.Mode.Value != eNetActionExecutionMode.FASTFORWARD)
			{
				ParticleManager.ParticleSpawnParams particleSpawnParams = ParticleManager.CreateParticleSpawnParams(parentTransform, particleData);
				if (particleSpawnParams == null)
				{
					LogService.LogError(logSource + " client particle effect missing or invalid particle data");
					return;
				}
				ParticleManager.Spawn(particleSpawnParams);
				LogService.Log(logSource + " has played client particle effect: " + particleSpawnParams.PrefabName);
			}
		}

		public GARRAREX.Async.IFuture WaitForAnimation(string animationName)
		{
			// Built from two predicates: the named animation is playing, and the parent actor is
			// marked for destroy, which carries the given message.
			return FutureMonitor.WaitFor(() => IsPlayingAnimation(animationName), () => ParentActor.MarkedForDestroy, "marked for destroy");
		}

		public float? GetAnimationTime(string animationName)
		{
			if (IsPlayingAnimation(animationName))
			{
				// PlayQueued creates separate state copies, so the tracked state is used when it
				// is enabled and plays the same clip. Otherwise the named state from the Animation
				// component is read.
				AnimationState state = (m_AnimationState != null && m_AnimationState.enabled && m_AnimationState.clip == m_Animation.GetClip(animationName)) ? m_AnimationState : m_Animation[animationName];
				return state.time;
			}
			return null;
		}

		public bool IsPlayingAnimation(string animationName)
		{
			if (m_Animation != null)
			{
				return m_Animation.IsPlaying(animationName);
			}
			return false;
		}

		/// <summary>
		/// Rewind followed by Sample snaps the pose back to the first frame before Stop. Then
		/// either the idle clip plays with its configured wrap mode, or the component's default
		/// clip plays if it plays automatically.
		/// </summary>
		private void ResetAnimation()
		{
			if (m_Animation == null)
			{
				return;
			}
			m_Animation.Rewind();
			m_Animation.Sample();
			m_Animation.Stop();
			m_AnimationState = null;
			if (!string.IsNullOrEmpty(m_IdleAnimationName))
			{
				m_AnimationState = m_Animation.PlayQueued(m_IdleAnimationName, QueueMode.PlayNow);
				if (m_AnimationState == null)
				{
					LogService.LogError(ZString.Format("Could not set the idle animation '{0}' for actor '{1}' as the animation state was null", m_IdleAnimationName, name));
				}
				else
				{
					m_AnimationState.wrapMode = ConvertWrapMode(m_IdleAnimationWrapMode);
				}
			}
			else if (m_Animation.playAutomatically)
			{
				m_Animation.Play();
			}
		}

		/// <summary>
		/// Replays the last action clip, or else the idle clip. It then sets the state's time from
		/// Time.time minus the last start time. If no action has run, that start time is zero, so
		/// an idle clip is positioned by time since startup.
		/// </summary>
		private void RevertAnimation()
		{
			if (!(m_Animation != null))
			{
				return;
			}
			LockwoodWrapMode lockwoodWrapMode = LockwoodWrapMode.Default;
			float speed = 1f;
			if (!string.IsNullOrEmpty(m_LastAnimationName))
			{
				m_AnimationState = m_Animation.PlayQueued(m_LastAnimationName, QueueMode.PlayNow);
				lockwoodWrapMode = m_LastAnimationWrapMode;
				speed = m_LastAnimationSpeed;
			}
			else if (!string.IsNullOrEmpty(m_IdleAnimationName))
			{
				m_AnimationState = m_Animation.PlayQueued(m_IdleAnimationName, QueueMode.PlayNow);
				lockwoodWrapMode = m_IdleAnimationWrapMode;
			}
			// A Default mode, which occurs only for an idle clip without a recognised wrap mode or
			// when no clip is known, leaves playback at its start.
			if (lockwoodWrapMode == LockwoodWrapMode.Default)
			{
				return;
			}
			if (m_AnimationState == null)
			{
				LogService.LogError(ZString.Format("Could not revert animation for '{0}' as the animation state was null", name));
				return;
			}
			if (m_AnimationState.clip == null)
			{
				LogService.LogError(ZString.Format("Could not revert animation for '{0}' as the animation state '{1}' clip was null", name, m_AnimationState.name));
				return;
			}
			m_AnimationState.speed = speed;
			m_AnimationState.wrapMode = ConvertWrapMode(lockwoodWrapMode);
			switch (lockwoodWrapMode)
			{
			case LockwoodWrapMode.Once:
			case LockwoodWrapMode.ClampForever:
				// Once and ClampForever clamp elapsed time to the clip length. For example, 5 s
				// elapsed on a 2 s clip gives time 2.
				m_AnimationState.time = Mathf.Min(Time.time - m_LastAnimationStartTime, m_AnimationState.clip.length);
				break;
			case LockwoodWrapMode.Loop:
				if (m_AnimationState.clip.length > 0f)
				{
					// Loop wraps elapsed time: 5 s elapsed on a 2 s clip gives 1.
					m_AnimationState.time = Mathf.Repeat(Time.time - m_LastAnimationStartTime, m_AnimationState.clip.length);
				}
				else
				{
					m_AnimationState.time = Time.time - m_LastAnimationStartTime;
				}
				break;
			case LockwoodWrapMode.PingPong:
				if (m_AnimationState.clip.length > 0f)
				{
					// PingPong bounces within the clip: 5 s elapsed on a 2 s clip gives 1, on the
					// way back.
					m_AnimationState.time = Mathf.PingPong(Time.time - m_LastAnimationStartTime, m_AnimationState.clip.length);
				}
				else
				{
					m_AnimationState.time = Time.time - m_LastAnimationStartTime;
				}
				break;
			case LockwoodWrapMode.LastFrame:
				m_AnimationState.time = m_AnimationState.clip.length;
				break;
			}
			// Sample applies the restored pose in this frame rather than waiting for the next
			// animation update.
			m_Animation.Sample();
		}

		/// <summary>
		/// Only "once", "loop" and "last_frame" are recognised. Anything else, null included, gives
		/// Default, meaning no mode was specified.
		/// </summary>
		private LockwoodWrapMode ParseWrapMode(string wrapMode)
		{
			LockwoodWrapMode lockwoodWrapMode;
			switch (wrapMode)
			{
			case "once":
				lockwoodWrapMode = LockwoodWrapMode.Once;
				break;
			case "loop":
				lockwoodWrapMode = LockwoodWrapMode.Loop;
				break;
			case "last_frame":
				lockwoodWrapMode = LockwoodWrapMode.LastFrame;
				break;
			default:
				lockwoodWrapMode = LockwoodWrapMode.Default;
				break;
			}
			return lockwoodWrapMode;
		}

		/// <summary>
		/// Every value other than LastFrame casts directly because the enum values match Unity's
		/// WrapMode.
		/// </summary>
		private WrapMode ConvertWrapMode(LockwoodWrapMode wrapMode)
		{
			if (wrapMode == LockwoodWrapMode.LastFrame)
			{
				return WrapMode.Once;
			}
			return (WrapMode)wrapMode;
		}

		/// <summary>
		/// Subscribed only when hide_in_photo_mode is set. Photo mode deactivates the whole mesh
		/// object; leaving it restores the clip at the position elapsed time implies.
		/// </summary>
		private void OnPhotoModeStateChanged(bool inPhotoMode)
		{
			m_MeshGo.SetActive(!inPhotoMode);
			if (!inPhotoMode)
			{
				RevertAnimation();
			}
		}

		/// <summary>
		/// Instant show or hide with no particles, and no effect when no mesh was acquired.
		/// </summary>
		public async UniTask SetModelVisibility(bool visible)
		{
			if (m_MeshGo != null)
			{
				if (visible)
				{
					await _visualEffects.Show(m_MeshGo.transform, _visualEffects.CreateHideShowEffectParams("Instant", 1f, null), Vector3.one, null);
				}
				else
				{
					await _visualEffects.Hide(m_MeshGo.transform, _visualEffects.CreateHideShowEffectParams("Instant", 1f, null), null);
				}
			}
		}
	}
}
