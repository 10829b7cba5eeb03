/*
 * Loads a 3D model into a UI element and fits it inside that element's RectTransform. The model
 * can come from a Resources prefab, a shop item's asset bundle (or a petkin when the item has
 * petkin parameters), an avatar config, or a net actor built from a bundle URL. Every path except
 * the net actor one ends in FinalizeModel, which parents the object, finds the enclosing Panel and
 * starts GetBoundsCR. GetBoundsCR waits until the model is active, measures it and applies custom
 * lighting. ResizeModel then scales and places the model and can route it through a render texture
 * camera. Enable, disable and panel events drive a shared show/hide event, and ResetComponent
 * marks the component destroyed so late async callbacks throw their results away.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Norravik.Smartfox.Networking;
using Cysharp.Text;
using Homebrew.Elements;
using JsonFx.Json;
using Brivator;
using static Brivator.Petkin;
using Brivator.Utils;
using GARRAREX.Async;
using GARRAREX.Data;
using GARRAREX.Data.Resources;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace GARRAREX.UI.Components
{
	/// <summary>
	/// Expects a RectTransform on the same object: the model, the petkin parent and the render
	/// texture camera are all placed relative to it.
	/// </summary>
	[HelpURL("https://docs.example/wiki/spaces/CODE/pages/3140812966/LKWDUIModel+component")]
	public class LKWDUIModel : MonoBehaviour
	{
		/// <summary>
		/// Picks the branch Load takes: Resource goes to LoadPreset, ShopItem to a shop lookup,
		/// Config to LoadAvakin and BundleAsset to LoadBundleAsset; Load has no case for None, so
		/// it loads nothing.
		/// </summary>
		public enum eModelType
		{
			None,
			Config,
			ShopItem,
			Resource,//If the resource path is an avakin bundle, DO NOT USE THIS, USE A CONFIG, use this for pets and jewellery used in panels
			BundleAsset //This is a game asset that leverages an avakin bundle, DO USE THIS FOR SHOWING HOUSES
		}
		
		/// <summary>
		/// Channel mask handed to the resource manager when LoadShopItem fetches an item bundle.
		/// </summary>
		private const long RESOURCE_CHANNEL	= 1L;

		[SerializeField]
		public eModelType	m_ModelType	= eModelType.None;
		[SerializeField]
		public ConfigData.eConfigType m_ConfigType;
		[SerializeField]
		public string	m_ConfigID;
		[SerializeField]
		public string	m_ShopItemID;
		[SerializeField]
		public string	m_ResourcePath;
		/// <summary>
		/// Set only by SetBundleAsset and read again by Load when the type is BundleAsset.
		/// </summary>
		private string	_bundleAssetURL;
		/// <summary>
		/// Comes from SetHomebrewValues; LoadBundleAsset refuses to run without it, and it prefixes
		/// the net actor id.
		/// </summary>
		private string	_elementID;
		/// <summary>
		/// Net actor spawned by the latest LoadBundleAsset; a new load replaces it and OnDestroy
		/// destroys it.
		/// </summary>
		private NetActor _modelNetActor;

		/// <summary>
		/// Stored by LoadPetkin and invoked from the petkin creation callback once the model is
		/// finalized.
		/// </summary>
		private Action<PetkinController> m_OnLoadFinished;
		[SerializeField]
		public bool		m_DelayedLoad = false;
		[SerializeField]
		public bool		m_SpawnAtOrigin = false;	//Prevents LKWDUIModel from applying an offset to the model's position calculated from model bounds
		[SerializeField]
		public bool		m_IgnoreRectTransform = false;
		/// <summary>
		/// Used as the scale ratio only when m_IgnoreRectTransform is true; otherwise ResizeModel
		/// replaces it with a ratio that fits the rect.
		/// </summary>
		[SerializeField]
		public float	m_Scale;
		[SerializeField]
		private bool	m_UseParentRotation = false;
		[SerializeField]
		private bool	m_UseReflectionProbes = false;

		[SerializeField]
		[Tooltip("Force to Renderer Scale over collider scale")]
		public bool m_UseRendererScale = false;
		[SerializeField]
		[Tooltip("Offset Petkins animation on X-axis")]
		public bool	m_PetkinsAnimOffsetX;
		[SerializeField]
		[Tooltip("Offset Petkins animation on Y-axis")]
		public bool	m_PetkinsAnimOffsetY;
		[SerializeField]
		[Tooltip("Offset Petkins animation on Z-axis")]
		public bool	m_PetkinsAnimOffsetZ;

		[SerializeField]
		[Tooltip("Takes bound z into account when calculating scale ratio for x")]
		public bool	m_ScaleXWithBoundsZ;
		[SerializeField]
		[Tooltip("Takes bound z into account when calculating scale ratio for y")]
		public bool m_ScaleYWithBoundsZ;

		[SerializeField]
		[Tooltip("When enabled, Renders 3D model on Render To Texture and use it as a source for UI raw image.")]
		private bool m_UseRenderTexture = false;
		[SerializeField, ReadOnly]
		[Tooltip("Reference to the Raw image on which render texture output will be displayed.")]
		public RawImage m_RenderTextureTargetImage = null;
		[SerializeField]
		[Tooltip("Size of the Render Texture to use, Bigger size will consume more memory. Default size is the size of RenderTextureTargetImage.")]
		private Vector2Int m_RenderTextureSize;
		[SerializeField]
		[Tooltip("Transform which camera will focus on. Camera will be adjusted to keep this transform at center.")]
		private Transform m_RTCameraFocusTransform = null;

		/// <summary>
		/// Created lazily by SetupRenderTexture and destroyed by ReleaseRenderTexture in OnDestroy.
		/// </summary>
		private RenderTexture m_ModelRenderTexture = null;
		private GameObject m_ModelCameraObject = null;

		/// <summary>
		/// Chosen in GetBoundsCR; when it is present, ResizeModel drops the model to the rect's
		/// bottom instead of centring its pivot, and LateUpdate tracks its bounds.
		/// </summary>
		private SkinnedMeshRenderer		m_SkinnedMeshRenderer;
		private RectTransform			m_CachedTrans;
		private Transform				m_GameObjectCachedTrans;
		private GameObject				m_GameObject;
		/// <summary>
		/// World-space bounds picked in GetBoundsCR and used by ResizeModel for fitting and for the
		/// backward push.
		/// </summary>
		private Bounds					m_Bounds;
		/// <summary>
		/// The model's localScale before ResizeModel multiplies it, so repeated resizes start from
		/// the same base.
		/// </summary>
		private Vector3					m_OriginalScale;
		/// <summary>
		/// Centre of the model's local mesh bounds; ResizeModel shifts non-skinned models by it so
		/// that centre lands on the rect.
		/// </summary>
		private Vector3					m_Pivot;
		/// <summary>
		/// Set only by ResetComponent and never cleared, so after it every pending load callback
		/// and every later FinalizeModel destroys the new object.
		/// </summary>
		private bool					m_Destroyed;
		private AssetBundle				m_AssetBundle;

		public  AvakinController	m_AvakinController;
		private PetkinController	m_PetkinController;
		/// <summary>
		/// Extra parent made for petkins; FinalizeModel parents the model under it instead of the
		/// rect, and OffsetToMeshCenter moves it.
		/// </summary>
		private Transform			m_PetkinParentTransform;

		public AvakinController AvakinController 	{ get { return m_AvakinController; } }
		public PetkinController PetkinController 	{ get { return m_PetkinController ; } }

		public GameObject ModelGameObject => m_GameObject;

		/// <summary>
		/// Nine lighting coefficients, which Awake can override from configuration.
		/// SetCustomSHCoeffs puts index 0 in w and 1 to 3 in xyz of the first vector, 4 to 7 in the
		/// second, and 8 in the third.
		/// </summary>
		private float[] m_SHCoeffs = {
			1.0131f, 0.6005f, -0.1788f, // 0e5be9 (night)
			0.0386f, 0.0629f, -0.1917f, -0.0095f, -0.0480f, -0.2272f,
		};
		/// <summary>
		/// Sent as _LightColor0 to every model renderer: zero colour with alpha 1.
		/// </summary>
		private Vector4 m_LightColor = new Vector4(0, 0, 0, 1);

		/// <summary>
		/// Found lazily by FinalizeModel by walking up the parents; its show and hidden events call
		/// Show and Hide.
		/// </summary>
		private Panel					m_Panel;
		/// <summary>
		/// Guards Show and Hide so the static event fires only when the state actually changes.
		/// </summary>
		private bool					m_Showing;
		/// <summary>
		/// Kept so OnEnable can restart a DelayedShowAvakin run that stopped because this object
		/// was disabled; the same enumerator resumes where it stopped.
		/// </summary>
		private IEnumerator				m_SpawnAvakinRoutine;

		public bool UseParentRotation
		{
			get
			{
				return m_UseParentRotation;
			}
			set
			{
				m_UseParentRotation = value;
			}
		}

		/// <summary>
		/// Static, so every LKWDUIModel instance raises it: true from Show, false from Hide.
		/// modelLoadedCallback fires at the end of each ResizeModel.
		/// </summary>
		public static event Action<bool> modelEnabledCallback;
		public event Action modelLoadedCallback;
	
		private void Awake()
		{
			// Cached before Load because FinalizeModel and ResizeModel position everything
			// relative to this transform.
			m_CachedTrans = GetComponent<RectTransform>();

			if (!m_DelayedLoad)
			{
				Load();
			}

			// Reads keys profile_panel.lighting.sh0 to sh8; a missing key keeps the default
			// coefficient at that index.
			for (int i = 0; i < 9; ++i)
			{
				if (Services.Configuration.GetValue("profile_panel.lighting.sh" + i, out float value))
				{
					m_SHCoeffs[i] = value;
				}
			}
		}

		private void OnDestroy()
		{
			// ResetComponent goes first so any load still in flight sees m_Destroyed and discards
			// its object; then the camera, texture and net actor are released.
			ResetComponent();
			ReleaseRenderTexture();
			DestroyModelNetActor();
		}

		private void OnEnable()
		{
			Show();

			// Set only while an avatar is waiting in DelayedShowAvakin, and cleared when that
			// routine ends.
			if (m_SpawnAvakinRoutine != null)
			{
				StartCoroutine(m_SpawnAvakinRoutine);
			}
		}

		private void OnDisable()
		{
			Hide();
		}

		private void LateUpdate()
		{
			// Runs every frame after animation so the petkin parent keeps the moving mesh centred;
			// nothing happens unless an offset flag is set and both a petkin parent and a skinned
			// mesh exist.
			OffsetToMeshCenter(m_PetkinParentTransform, m_SkinnedMeshRenderer, m_PetkinsAnimOffsetX, m_PetkinsAnimOffsetY, m_PetkinsAnimOffsetZ);
		}

		public void SetHomebrewValues(LKWDUIModelElement homebrewValues)
		{
			m_SpawnAtOrigin = homebrewValues.SpawnAtOrigin;
			m_IgnoreRectTransform = homebrewValues.IgnoreRectTransform;
			m_UseRendererScale = homebrewValues.UseRendererScale;
			m_UseParentRotation = homebrewValues.UseParentRotation;
			// Set before the branch below because LoadBundleAsset needs the element id.
			_elementID = homebrewValues.ElementID;

			// Only the first non-empty source loads, in this order: resource path, shop item,
			// config, then bundle URL; if none is set, nothing loads.
			if (!string.IsNullOrEmpty(homebrewValues.ResourcePath))
				SetResourcePath(homebrewValues.ResourcePath);
			else if (!string.IsNullOrEmpty(homebrewValues.ShopItemID))
				SetShopItem(homebrewValues.ShopItemID);
			else if (homebrewValues.Config != null && homebrewValues.Config.ConfigType != ConfigData.eConfigType.None)
				SetConfig(homebrewValues.Config);
			else if (!string.IsNullOrEmpty(homebrewValues.BundleAssetURL))
				SetBundleAsset(homebrewValues.BundleAssetURL);
		}

		/// <summary>
		/// Each setter overwrites m_ModelType; passing forceLoad false lets a caller set the source
		/// now and call Load later.
		/// </summary>
		public void SetResourcePath(string resourcePath, bool forceLoad = true)
		{
			m_ModelType = eModelType.Resource;
			m_ResourcePath = resourcePath;

			if (forceLoad)
				Load();
		}

		public void SetShopItem(string shopItemID, bool forceLoad = true)
		{
			m_ModelType = eModelType.ShopItem;
			m_ShopItemID = shopItemID;

			if (forceLoad)
				Load();
		}

		public void SetConfig(ConfigData config, bool forceLoad = true)
		{
			m_ModelType = eModelType.Config;
			m_ConfigType = config.ConfigType;
			m_ConfigID = config.ID;

			if (forceLoad)
				Load();
		}

		/// <summary>
		/// Unlike the other setters, this one always loads at once.
		/// </summary>
		public void SetBundleAsset(string bundleAssetURL)
		{
			m_ModelType = eModelType.BundleAsset;
			_bundleAssetURL = bundleAssetURL;
			LoadBundleAsset(bundleAssetURL);
		}

		public void LoadPreset(string path)
		{
			// Synchronous; a path with no asset makes Instantiate throw, and an asset that is not
			// a GameObject fails the cast.
			GameObject pset = (GameObject)Instantiate(Resources.Load(path));
			FinalizeModel(pset);
		}

		public void LoadShopItem(ShopItem item)
		{
			// The bundle URL joins path, name and extension, and the request is versioned with the
			// item's FileVersion. On failure only an error is logged and no model appears.
			Services.ResourceManager.Get<AssetBundle>(Globals.DataURL(item.BundlePathAsString + item.BundleName + item.BundleExtensionAsString,true), ResourceOptions.Default().SetChannelMask(RESOURCE_CHANNEL).SetVersion(item.FileVersion), result =>
																											{
																												if (result.IsSuccess) 
																												{
																													// Kept so ResetComponent can unload the bundle.
																													m_AssetBundle = result.Get();
																													GameObject go = Instantiate(result.Get().LoadAsset<GameObject>("mainAsset"));

																													//fix 1p overrides for DYN Visualiser Mat
																													var render = go.GetComponentsInChildren<Renderer>();
																													// Renderers whose shared material name contains
																													// DYN_Visualiser_Mat get the shared visualiser
																													// material instead.
																													foreach (var r in render)
																													{
																														if (r.sharedMaterial.name.Contains("DYN_Visualiser_Mat"))
																														{
																															r.sharedMaterial = Services.VisualiserManager.visualiseMaterial;
																														}
																													}
																													go.AddComponent<VisualiserRef>();

																													// Register LODs
																													Transform trnsLOD;
																													LodItem lodItem;
																													PlacementObject.RegisterLods(go.transform, out trnsLOD, out lodItem);

																													if (lodItem != null)
																													{
																														// The LOD is forced to the benchmark's current level
																														// when a benchmark exists, otherwise to level 0;
																														// light probes are turned off only when a LOD item
																														// was found.
																														if (lodItem.m_RendererList != null && lodItem.m_RendererList.Count > 0)
																														{
																															if(Services.Ref.Benchmark.Exists)
																																lodItem.ForceLod(Services.Benchmark.m_CurrentLOD);
																															else
																																lodItem.ForceLod(0);
																														}
																														foreach (var rend in render)
																														{
																															rend.lightProbeUsage = LightProbeUsage.Off;
																														}
																													}

																													FinalizeModel(go);
																												} 
																												else 
																													LogService.LogError("Homebrew LKWDUIModel failed to load item resource: " + item.BundleName);
																											});
		}
		public void LoadPetkin(ShopItem item, Action<PetkinController> onFinished = null)
		{
			m_OnLoadFinished = onFinished;

			// Items without a petkin name are rejected before any existing petkin is killed.
			if (item.PetkinParams == null || string.IsNullOrEmpty(item.PetkinParams.Petkin)) {
				LogService.LogError("ERROR: LKWDUIModel requested petkin is either not a petkin or the specific item ID could not be found.");
				return;
			}

			// Only one petkin controller is kept, so the previous one is killed before a new one
			// is requested.
			if (m_PetkinController != null) {
				m_PetkinController.KillMe();
			}
			
			m_PetkinController = Petkin.CreateFromBundleName(item.PetkinParams.Petkin, "default", "default", (petkin, progress, obj) => {
				// Callbacks with other progress states are ignored, except Failed, which is
				// logged.
				if (petkin != null && progress == PetkinController.eStateProgress.Finshed) {
					if (m_Destroyed) {
						Destroy(petkin.gameObject);
						return;
					}

					// The idle state is set only when the current controller still matches this
					// request's bundle name.
					if (m_PetkinController.BundleName == item.PetkinParams.Petkin) {
						m_PetkinController.ChangeAnimationState(Petkin.AnimState.eAnimState.idle);
					}

					// A fresh parent at the rect's origin with unit scale; FinalizeModel parents
					// the petkin under it, and OffsetToMeshCenter later moves it.
					m_PetkinParentTransform = new GameObject("PetkinParent").transform;
					m_PetkinParentTransform.SetParent(m_CachedTrans);
					m_PetkinParentTransform.localPosition = Vector3.zero;
					m_PetkinParentTransform.localScale = Vector3.one;

					petkin.SetActive(true);
					FinalizeModel(petkin);

					m_OnLoadFinished?.AttemptInvoke(m_PetkinController);
				} else if (progress == PetkinController.eStateProgress.Failed) {
					LogService.LogError("ERROR: LKWDUIModel failed to create petkin.");
				}
			}, item);
		}
	
		private void LoadWhoAvakin(bool useSilhouette = false, Action<AvakinController> onFinished = null)
		{
			// Built synchronously with a fixed name and quality settings, so no download callback
			// is involved.
			GameObject _whoModel = Avakin.CreateWho("ShopWho", QualityOptions.FrontEndAvakinSettings, "Default"); 
			_whoModel.ChangeLayerRecursively(LayerMask.NameToLayer("LKWDUIModel"));
			AvakinController controller = _whoModel.GetComponent<AvakinController>();
			if (controller != null)
			{
				m_AvakinController = controller;
				m_AvakinController.ChangeBehaviour("idle", snapIntoPlace: true);
			}
			GameObjectExt.SetParentObject(_whoModel, gameObject);
            if(useSilhouette)
            {
                _whoModel.GetComponentInChildren<SkinnedMeshRenderer>().material = Services.VisualiserManager.WhoSilhouetteMaterial;
            }

            // No animation future is passed, so DelayedShowAvakin finalizes the model on its first
            // step.
            StartCoroutine(DelayedShowAvakin(controller, null, onFinished));
        }

		public void LoadAvakin(ConfigData.eConfigType configType, string configId = null, bool twitchAnimation = true, Action<AvakinController> onFinished = null)
		{
			// Does nothing in edit mode.
			if (Application.isPlaying == false)
				return;

			AvakinConfig config = null;
			switch (configType)
			{
				case ConfigData.eConfigType.User:
					// Loads asynchronously and calls CreateAvakin itself, so config stays null and
					// the check at the end does nothing for this case; a null friend means no
					// model.
					FriendsManager.LoadProfile(configId, (friend) =>
					{
						if (friend != null)
						{
							CreateAvakin(friend.CurrentConfig.Config, configId, twitchAnimation, onFinished);
						}
						
					});
                    break;
				case ConfigData.eConfigType.Self:
				case ConfigData.eConfigType.QuickShop:
					config = Services.User.CurrentConfig.Config;
					break;
				case ConfigData.eConfigType.Preset:
					// Presets come from the "AvakinConfigs" configuration dictionary; the entry
					// for configId is serialized back to JSON before parsing. If the dictionary or
					// the id is missing, the bundled default preset is used.
					Services.Configuration.GetValue("AvakinConfigs", out Dictionary<string, object> avakinConfigs);
					string jsonString;
					if (avakinConfigs == null)
					{
						DebugAssert.Message("LKWDUIModel LoadAvakin: Could not find Restricted Entry for Avakin Preset Configs, loading default preset.");
						jsonString = DefaultPresetJson();
					}
					else
					{
						if (!string.IsNullOrEmpty(configId) && avakinConfigs.TryGetValue(configId, out object avakinConfig))
						{
							jsonString = JsonWriter.Serialize((Dictionary<string, object>)avakinConfig);
						}
						else
						{
							LogService.LogWarning(ZString.Format("LKWDUIModel LoadAvakin: Could not find preset config for ID: {0} loading default preset.", configId));
							jsonString = DefaultPresetJson();
						}
					}

					config = new AvakinConfig(new AvakinConfigJson(jsonString));
					break;
				case ConfigData.eConfigType.Who:
				case ConfigData.eConfigType.QuickShopWho:
					// Always loaded with the silhouette material.
					LoadWhoAvakin(true, onFinished);
					break;
				default:
					break;
			}

			string DefaultPresetJson()
			{
				// Copies the text out before unloading the asset, so the returned string outlives
				// it.
				var asset = Resources.Load<TextAsset>("Configs/rita");
				var jsonStr = asset.text;
				Resources.UnloadAsset(asset);
				return jsonStr;
			}

			if (config != null)
			{
				CreateAvakin(config, configId, twitchAnimation, onFinished);
			}
		}

		public void LoadAvakin(AvakinConfig config, string configId, bool twitchAnimation = true, Action<AvakinController> onFinished = null)
		{
			// A null config is ignored and onFinished is not called.
			if (config != null)
				CreateAvakin(config, configId, twitchAnimation, onFinished);
		}

		void LoadBundleAsset(string bundleAssetURL)
		{
			if (_elementID == null)
			{
				LogService.LogError("LKWDUIModel cannot load bundle asset without element ID being set." + bundleAssetURL);
				return;
			}

			var netActorSystem = Services.LifeClient.NetActorSystem;
			
			// Fixed spawn position and zero rotation for every bundle asset.
			double[] position = new[] { 2d, 0.5, 4d };
			double[] rotation = new double[3];
			var netActorDef = GetNetActorDef(bundleAssetURL, position, rotation);

			// The previous actor is captured before the new one replaces the field, so the new one
			// exists before the old one is destroyed.
			var prevNetAct = _modelNetActor;
			_modelNetActor = netActorSystem.CreateNetActor(netActorDef);
			if (prevNetAct != null)
			{
				netActorSystem.DestroyNetActor(prevNetAct.ID);
			}
			
			
		}

		private Dictionary<string, object> GetNetActorDef(string bundleAssetURL, double[] position, double[] rotation)
		{
			long startTime = DateTime.UtcNow.TotalSeconds();
			//Create a netactordef to pull down and add to homebrew, including the preset the user configured plus the position/rotation
			var netActorDef = new Dictionary<string, object>
			{
				{"actor_id", _elementID + "_BundleAsset"},
				{
					"components", new Dictionary<string, object>[]
					{
						new Dictionary<string, object>
						{
							{"type", "model"},
							{"version", 1},
							{"game_asset_url", "res://target_model"}
						}
					}
				},
				{"preload", new Dictionary<string, object>
				{
					{"resource_bundles", new Dictionary<string, object>
						{
							{
								"target_model", //Unity asset bundle model to spawn, avakin style
								bundleAssetURL
							}
						}
					}
				}},
				{
					"actions", new Dictionary<string, object>[]
					{
						new Dictionary<string, object>
						{
							{"pst", true},
							{"a", "position"},
							{"st", startTime},
							{"r", rotation},
							{"c", false},
							{"t", 0},
							{"o", position}
						},
						new Dictionary<string, object>
						{
							{"pst", true},
							{"p", new Dictionary<string, object>
							{
								{"duration", 0.5},
								{"ease_type", "cubic_out"},
								{"visible", true},
								{"method", "Scale"}
							}
							},
							{"a", "model_set_visible"},
							{"st", startTime},
							{"c", false},
							{"t", 0},
							{"id", 1}
						}
					}
				}
			};
			return netActorDef;
		}

		private void DestroyModelNetActor()
		{
			// Safe to call more than once, because the field is cleared after the actor is
			// destroyed.
			if (_modelNetActor != null)
			{
				Services.LifeClient.NetActorSystem.DestroyNetActor(_modelNetActor.ID);

				_modelNetActor = null;
			}
		}

		public void Load()
		{
			switch (m_ModelType)
			{
				case eModelType.Resource:
					LoadPreset(m_ResourcePath);
					break;
				case eModelType.ShopItem:
					// An empty id loads nothing; a null item from the lookup is ignored.
					if (!string.IsNullOrEmpty(m_ShopItemID))
					{
						Services.Shop.GetItemAsync(m_ShopItemID, future =>
						{
							var item = future.Get();
							if (item != null)
							{
								// Items that carry petkin parameters become animated petkins; all
								// others load their bundle's mainAsset.
								if (item.PetkinParams != null)
								{
									LoadPetkin(item);
								}
								else
								{
									LoadShopItem(item);
								}
							}
						});
					}
					break;
				case eModelType.Config:
					LoadAvakin(m_ConfigType, m_ConfigID);
					break;
				case eModelType.BundleAsset:
					LoadBundleAsset(_bundleAssetURL);
					break;
			}
		}

		private void CreateAvakin(AvakinConfig config, string souqaID, bool twitchAnimation, Action<AvakinController> onFinished)
		{
			//The avakin will set itself to visible once animation has loaded
			config.SetState(AvakinConfig.VisibilityState.Reset);
			// The returned object is moved to layer 24 at once, the only layer the render texture
			// camera draws.
			Avakin.CreateFromConfig(AvakinController.eAvatarType.NonScene, config, souqaID, QualityOptions.LiveAvakinSelf, "Default", 50, (avakinObject, progress) =>
				{
					if (progress == AvakinController.eStateProgress.Finished)
					{
						// A reset during the download destroys the new avatar instead of showing
						// it.
						if (m_Destroyed)
						{
							Destroy(avakinObject);
							return;
						}

						var controller = avakinObject.GetComponent<AvakinController>();
						Future<eAnimationResult> animation = null;
						if (controller != null)
						{
							m_AvakinController = controller;
							// The avatar's own "set" animation bundle is used when it has one,
							// otherwise the store's default bundle.
							var setAnim = controller.m_AvakinConfig.TryGetAnimation("set");
							animation = controller.LoadBehaviourBundle(setAnim.HasAnimation ? setAnim.BundleName : Services.AnimationStore.GetDefaultAnimPath());
							controller.ChangeBehaviour("idle", twitchAnimation);
						}
						
						// Stored so OnEnable can resume the routine if this object is disabled
						// before it ends.
						m_SpawnAvakinRoutine = DelayedShowAvakin(controller, animation, onFinished);
						StartCoroutine(m_SpawnAvakinRoutine);
					}
				}).ChangeLayerRecursively(24);
		}
		
		IEnumerator DelayedShowAvakin(AvakinController controller, Future<eAnimationResult> animation, Action<AvakinController> onFinished)
		{
			// Waits for the animation bundle, then one more frame, before the model is finalized.
			if (animation != null)
			{
				yield return animation;
				yield return null;
			}
			FinalizeModel(controller.gameObject);

			// Runs after FinalizeModel, so the model is already parented; sizing is still pending
			// if the model is inactive.
			onFinished?.AttemptInvoke(controller);
			
			// Cleared so a later OnEnable does not restart a finished routine.
			m_SpawnAvakinRoutine = null;
		}

		private void Show()
		{
			if (m_Showing == false)
			{
				m_Showing = true;
				modelEnabledCallback.AttemptInvoke(true);
			}
		}

		private void Hide()
		{
			if (m_Showing == true)
			{
				m_Showing = false;
				modelEnabledCallback.AttemptInvoke(false);
			}
		}

		private void FinalizeModel(GameObject go)
		{
			// Only one model is shown at a time, so the previous one is destroyed immediately
			// before the new one takes its place.
			if (m_GameObject != null)
				Object.DestroyImmediate(m_GameObject);

			if (m_Destroyed)
			{
				Destroy(go);
				return;
			}

			m_GameObject = go;
			m_GameObjectCachedTrans = go.transform;
			// Petkins go under their own parent, everything else directly under the rect.
			m_GameObjectCachedTrans.SetParent(m_PetkinParentTransform == null ? m_CachedTrans : m_PetkinParentTransform);

			// Find the panel.
			if (m_Panel == null)
			{
				// The search starts at the parent and walks up until a Panel is found or the top is passed.
				Transform node = m_CachedTrans;
				// Walks up from the parent until a Panel is found or the root is passed; if none
				// is found, m_Panel stays null.
				do
				{
					node = node.transform.parent;
					if (node == null)
						break;
					m_Panel = node.GetComponent<Panel>();
				}
				while (node != null && m_Panel == null);
			}

			// Searched from this component, not just the model, so every particle system under it
			// is registered, including inactive ones.
			var particleSystems = GetComponentsInChildren<ParticleSystem>(true);

			if (m_Panel != null)
				foreach (var particleSystem in particleSystems)
					m_Panel.RegisterParticleSystem(particleSystem);

			SetReflectionProbe();
			// Run on the UIManager so it keeps going while this object is inactive, which
			// GetBoundsCR needs in order to wait for activation.
			Services.UIManager.StartCoroutine(GetBoundsCR());
		}

		private void SetReflectionProbe()
		{
			// Uses the avatar controller's renderers and parents the probe prefab to the avatar,
			// not to m_GameObject.
			if (m_UseReflectionProbes)
			{
				var renderers = m_AvakinController.GetComponentsInChildren<Renderer>();

				foreach (var renderer in renderers)
				{
					renderer.reflectionProbeUsage = ReflectionProbeUsage.Simple;
				}

				GameObject reflectionProbe = Object.Instantiate(Resources.Load<GameObject>("UI/Overhaul/Misc/ProfileReflectionProbe"));
				reflectionProbe.SetParentObject(m_AvakinController.gameObject);
			}

		}

		/// <summary>
		/// This method forcefully sets the passed in renderer's Coefficients to remove its default shading.
		/// Currently hardcoded to override default Meadows skybox coefficients.
		/// </summary>
		private void SetCustomSHCoeffs(Renderer r)
		{
			// Reads the existing block first so other per-renderer properties survive. Red, green
			// and blue get the same vectors, so the lighting has no tint. With the default
			// coefficients, ar is (0.6005, -0.1788, 0.0386, 1.0131).
			r.lightProbeUsage = LightProbeUsage.CustomProvided;

			MaterialPropertyBlock properties = new MaterialPropertyBlock();
			r.GetPropertyBlock(properties);

			Vector4 	ar 	= new Vector4(m_SHCoeffs[1], m_SHCoeffs[2], m_SHCoeffs[3], m_SHCoeffs[0]);
			properties.SetVector("unity_SHAr", ar);
			properties.SetVector("unity_SHAg", ar);
			properties.SetVector("unity_SHAb", ar);
			Vector4 	br 	= new Vector4(m_SHCoeffs[4], m_SHCoeffs[5], m_SHCoeffs[6], m_SHCoeffs[7]);
			properties.SetVector("unity_SHBr", br);
			properties.SetVector("unity_SHBg", br);
			properties.SetVector("unity_SHBb", br);
			Vector4 	c 	= new Vector4(m_SHCoeffs[8], m_SHCoeffs[8], m_SHCoeffs[8], 0.0f);
			properties.SetVector("unity_SHC", c);
			properties.SetVector("_LightColor0", m_LightColor);

			r.SetPropertyBlock(properties);
			
		}

		private IEnumerator GetBoundsCR()
		{
			Animation anim = m_GameObject.GetComponentInChildren<Animation>();

			// Any Animation child is reset to its parent's origin before bounds are measured.
			if (anim != null)
				anim.transform.localPosition = Vector3.zero;

			// Waits until the model is active, then stops if ResetComponent ran during the wait.
			while (m_GameObject.activeInHierarchy == false || m_GameObject.activeSelf == false)
			{
				yield return null;
			}

			if (m_Destroyed)
				yield break;

            // Only the two named combined meshes count as a found skinned mesh; the general search
            // after them can still fill the field without setting the flag.
            m_SkinnedMeshRenderer = m_GameObject.transform.FindComponent<SkinnedMeshRenderer>("Mesh/lod0/clothing_lod0_combined");
			if (m_SkinnedMeshRenderer == null)
                m_SkinnedMeshRenderer = m_GameObject.transform.FindComponent<SkinnedMeshRenderer>("Mesh/lod0/skin_lod0_combined");
			bool foundSkinnedMesh = m_SkinnedMeshRenderer != null;
			// Search for any SkinnedMeshRenderer.
			if (m_SkinnedMeshRenderer == null)
                m_SkinnedMeshRenderer = m_GameObject.GetComponentInChildren<SkinnedMeshRenderer>();

			if (m_SkinnedMeshRenderer != null)
				m_SkinnedMeshRenderer.updateWhenOffscreen = true;

			Bounds rendererBounds = new Bounds();
			var renderers = m_GameObject.GetComponentsInChildren<Renderer>(true);
			if (renderers != null && renderers.Length > 0)
			{
				foreach (var r in renderers)
				{
					// Every renderer moves to the UI layer and gets the custom lighting, but names
					// containing "shadow" or "particle" (in any case) are left out of the bounds.
					r.gameObject.layer = LayerMask.NameToLayer("UI");

					SetCustomSHCoeffs(r);

					if (!r.name.ToLower().Contains("shadow") && !r.name.ToLower().Contains("particle"))
					{
						// A new Bounds has zero extents at the origin, so the first renderer
						// replaces it instead of stretching it to include the origin.
						if(rendererBounds.extents.magnitude == 0) 
							rendererBounds = r.bounds;
						else 
							rendererBounds.Encapsulate(r.bounds);
					}
				}

				// Halves only the width for the named avatar meshes: a width of 1.2 becomes 0.6.
				if (foundSkinnedMesh)
					rendererBounds.size = new Vector3(rendererBounds.size.x / 2, rendererBounds.size.y, rendererBounds.size.z);
			}

			var colliderBounds = new Bounds();
			Collider[] colliders = m_GameObject.GetComponentsInChildren<Collider>(true);
			if (colliders != null && colliders.Length > 0)
			{
				foreach (var c in colliders)
				{
					if (colliderBounds.extents.magnitude == 0) 
						colliderBounds = c.bounds;
					else 
						colliderBounds.Encapsulate(c.bounds);
				}
			}
			
			var localBounds = new Bounds();
			if (m_SkinnedMeshRenderer != null)
			{
				localBounds = m_SkinnedMeshRenderer.localBounds;
			}
			else
			{
				MeshFilter[] meshFilters = m_GameObject.GetComponentsInChildren<MeshFilter>(true);
				if (meshFilters != null && meshFilters.Length > 0)
				{
					foreach (var mesh in meshFilters)
					{
						if(localBounds.extents.magnitude == 0) 
							localBounds = mesh.mesh.bounds;
						else 
							localBounds.Encapsulate(mesh.mesh.bounds);
					}
				}
			}
			
			m_Pivot = localBounds.center;
			// The larger diagonal wins unless renderer bounds are forced: a renderer size of 2
			// against a collider size of 3 picks the collider.
			m_Bounds = m_UseRendererScale || rendererBounds.size.magnitude > colliderBounds.size.magnitude ? rendererBounds : colliderBounds;
			m_OriginalScale = m_GameObject.transform.localScale;
			ResizeModel();
			
			if (m_UseParentRotation == false)
			{
				// Without parent rotation the model faces the opposite way to the rect's forward;
				// with it, the model takes the rect's rotation.
				m_GameObjectCachedTrans.forward = -m_CachedTrans.forward;
			}
			else
			{
				m_GameObjectCachedTrans.localRotation = Quaternion.identity;
			}

			if (m_Panel != null)
			{
				// These handlers are added each time this coroutine completes.
				m_Panel.showingEvent += (panel, prefab) =>
				{
					Show();
				};

				m_Panel.hiddenEvent += (panel) =>
				{
					Hide();
				};

				m_Panel.RefreshSizeZ(true);
			}
		}

		private void OffsetToMeshCenter(Transform trans, Renderer renderer, bool offsetX, bool offsetY, bool offsetZ)
		{
			if (offsetX == true || offsetY == true || offsetZ == true)
			{
				if (trans != null && renderer != null)
				{
					var worldCenter = renderer.bounds.center;
					// Where the trans parent would sit if the mesh centre lay on the rect's
					// origin: a parent at (0,0,0) with its mesh centre at (0.3,1,0) gives
					// (-0.3,-1,0). Only the flagged axes are copied, and once the mesh is centred,
					// further calls leave the position unchanged.
					var roomSpaceCenter = trans.localPosition - m_CachedTrans.InverseTransformPoint(worldCenter);
					var localPos = trans.localPosition;
					if (offsetX == true)
						localPos.x = roomSpaceCenter.x;
					if (offsetY == true)
						localPos.y = roomSpaceCenter.y;
					if (offsetZ == true)
						localPos.z = roomSpaceCenter.z;
					trans.localPosition = localPos;
				}
			}
		}

		private void ResizeModel()
		{
			// This happens when the object has been destroyed.
			if (m_GameObjectCachedTrans == null)
				return;

			var rectSize = m_CachedTrans.rect.size;

			float ratio = m_Scale;

			// If the object is using the RectTransform as the contraint
			if (m_IgnoreRectTransform == false)
			{
				var canvasScale = (Vector2)Services.UIManager.CachedTrans.localScale;
				var procSize = new Vector2(rectSize.x * canvasScale.x, rectSize.y * canvasScale.y);

				// Fits the bounds into the rect in world units: a 400x600 rect at canvas scale
				// 0.01 is 4x6, and bounds of 2x4 give min(2, 1.5) = 1.5. A zero bound on one axis
				// gives an infinite quotient, so the other axis decides.
				ratio = Mathf.Min(procSize.x / m_Bounds.size.x, procSize.y / m_Bounds.size.y);

				// What would be nice is to WorldToScreenPoint the extremeties of the bounding box,
				// find the height and width on screen, then get the ratio, however in this scene,
				// Camera.WorldToScreenPoint is screwed.
				if (m_ScaleXWithBoundsZ)
					ratio = Mathf.Min(ratio, procSize.x / m_Bounds.size.z);

				if (m_ScaleYWithBoundsZ)
					ratio = Mathf.Min(ratio, procSize.y / m_Bounds.size.z);
			}

			// Adjusts for any scaling between the canvas and this rect: a rect lossy scale of
			// 0.005 under a canvas scale of 0.01 halves the ratio.
			float absScaleDifference = Mathf.Abs(m_CachedTrans.lossyScale.x / Services.UIManager.CachedTrans.localScale.x);
			ratio *= absScaleDifference;

			// Set object scaling.
			m_GameObjectCachedTrans.localScale = new Vector3(Mathf.Abs(m_OriginalScale.x), Mathf.Abs(m_OriginalScale.y), Mathf.Abs(m_OriginalScale.z)) * ratio;

			// Set its position to be centered of the RectTransform.
			m_GameObjectCachedTrans.position = m_CachedTrans.position;

			// If the object is using the RectTransform as the contraint
			if (m_IgnoreRectTransform == false)
			{
				// Push it down so that it resides at the bottom.
				if (m_SkinnedMeshRenderer != null)
				{
					// Skinned models are lowered by half the rect's world height so their feet
					// rest on the bottom edge.
					m_GameObjectCachedTrans.position += Vector3.down * (rectSize.y * m_CachedTrans.lossyScale.y / 2);

					if (m_UseRendererScale)
					{
						OffsetToMeshCenter(m_PetkinParentTransform, m_SkinnedMeshRenderer, true, true, true);
					}
				}
				else
				{
					// Shifts the model by its scaled pivot so the centre of its local mesh bounds
					// sits on the rect's centre.
					m_GameObjectCachedTrans.localPosition -= new Vector3(m_Pivot.x * m_GameObjectCachedTrans.localScale.x, m_Pivot.y * m_GameObjectCachedTrans.localScale.y, m_Pivot.z * m_GameObjectCachedTrans.localScale.z);
				}
			}

			if (m_SpawnAtOrigin == false)
			{
				// Pushes the model back by half its scaled depth.
				m_GameObjectCachedTrans.position += Vector3.back * (m_Bounds.size.z * ratio / 2);
			}

			// Runs on every resize, so the camera is rebuilt each time the model is refitted.
			SetupRenderTexture();

			modelLoadedCallback.AttemptInvoke();
		}

		private void SetupRenderTexture()
		{
			if (m_UseRenderTexture)
			{
				if (m_RenderTextureTargetImage != null)
				{
					// An unset size takes the target image's size. An existing texture is
					// reused, so later resizes keep the same size and target.
					if (m_RenderTextureSize == Vector2Int.zero)
					{
						// Rounds the target image's size: 256.4 by 128 gives 256 by 128. The
						// texture has a 24-bit depth buffer.
						m_RenderTextureSize = Vector2Int.RoundToInt(m_RenderTextureTargetImage.rectTransform.rect.size);
					}
					m_ModelRenderTexture = m_ModelRenderTexture ?? new RenderTexture(m_RenderTextureSize.x, m_RenderTextureSize.y, 24);
					SetupCameraForModel(m_ModelRenderTexture);
					m_RenderTextureTargetImage.texture = m_ModelRenderTexture;
				}
				else
				{
					LogService.LogError($"Homebrew can't use Render Texture! Render texture target image is not set.");
				}
			}
		}

		private void SetupCameraForModel(RenderTexture targetTexture)
		{
			// A later load or resize replaces the camera made before, so one camera renders into
			// the texture.
			Destroy(m_ModelCameraObject);
			var cameraObject = new GameObject("ModelCamera");
			// The camera becomes a sibling of the target image. m_RTCameraFocusTransform must be
			// assigned, because its position and forward place the camera.
			cameraObject.SetParentObject(m_RenderTextureTargetImage.gameObject.GetParentObject());
			m_ModelCameraObject = cameraObject;
			var camera = cameraObject.AddComponent<Camera>();

			var modelBounds = m_GameObject.GetRendererBounds(false);
			var m = Mathf.Max( modelBounds.extents.x, modelBounds.extents.y, modelBounds.extents.z );
			var focusMarginScale = 1.1f;
			// Backs off far enough for a sphere of the largest extent to fit the field of view,
			// plus 10 percent: at 60 degrees, sin 30 is 0.5, so an extent of 1 gives a distance of
			// 2.2.
			var distance = m / Mathf.Sin( camera.fieldOfView / 2.0f * Mathf.Deg2Rad ) * focusMarginScale;

			cameraObject.transform.position = m_RTCameraFocusTransform.position - m_RTCameraFocusTransform.forward * distance;
			// The far plane reaches just past the far side of the model.
			camera.farClipPlane = distance + m;

			camera.clearFlags = CameraClearFlags.SolidColor;
			camera.allowMSAA = false;
			camera.allowHDR = false;
			// Draws only layer 24; the whole component is moved to that layer, undoing the UI
			// layer GetBoundsCR set on the renderers.
			camera.cullingMask = 1 << 24;

			gameObject.ChangeLayerRecursively(24);

			camera.targetTexture = targetTexture;
		}

		private void ReleaseRenderTexture()
		{
			// Called from OnDestroy after ResetComponent.
			Destroy(m_ModelCameraObject);
			Destroy(m_ModelRenderTexture);
		}

		public void ResetComponent()
		{
			// Public, so calling it outside OnDestroy also stops this component from ever showing
			// another model.
			m_Destroyed = true;

			m_Panel = null;

			// Unloads the shop item bundle kept by LoadShopItem, kills any avatar and petkin
			// controllers, and destroys the model immediately.
			if (m_AssetBundle != null)
				Services.ResourceManager.Unload(m_AssetBundle);

			if (m_AvakinController != null)
				m_AvakinController.KillMe();

			if (m_PetkinController != null)
				m_PetkinController.KillMe();

			DestroyImmediate(m_GameObject);
		}
	}
}
