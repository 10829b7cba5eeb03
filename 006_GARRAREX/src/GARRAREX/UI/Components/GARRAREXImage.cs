/*
 * A Unity UI Image subclass that can show a sprite, a texture, a WebP or SVG asset, a
 * dynamic-atlas sprite, or an image named by an address string such as a web URL, shop item, brand
 * item or profile image, and that builds its own mesh. Public LoadImage and Set methods forward to
 * Internal variants. These first call Dispose to release the previous source, then store the new
 * one and call RefreshRenderType. Several asynchronous callbacks drop late results by checking
 * that the field they loaded into still holds the same object, which Dispose clears.
 * OnPopulateMesh then picks the sprite, SVG or raw-texture generator, which share static scratch
 * arrays and UV matrices.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cysharp.Text;
using DG.Tweening;
using Inventory.Interfaces;
using GARRAREX.Async;
using GARRAREX.Data.Resources;
using GARRAREX.UI.DynamicAtlas;
using GARRAREX.Testing;
using GARRAREX.Utils.Extensions;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Sprites;
using UnityEngine.UI;

namespace GARRAREX.UI.Components
{
	[Serializable]
	public class GARRAREXImage : UnityEngine.UI.Image, IOwnableComponent, IRemoteTestableComponent
	{
		/// <summary>
		/// Snapshot of the image's display state, copied field by field when constructed, so later
		/// changes to the component do not alter it. PopulateFields adds these values to the
		/// dictionary after the base class has added its own.
		/// </summary>
		public class Status : MaskableGraphicComponentStatus
		{
			public Sprite Sprite;
			public string Uri;
			public string WebPImageUrl;
			public string ShopItemID;
			public string BrandItemID;
			public string ProfileImageID;
			public string PackingTag;
			public bool IsLoading;
			public eRenderType RenderType;
			public eSlicedFillMethod SlicedFillMethod;
			public bool TextureUVFlipX;
			public bool TextureUVFlipY;
			public bool ReleaseDynamicSpriteOnDisable;
			public bool PreserveSliceAspect;
			public Rect UVRect;

			public Status(GARRAREXImage component) : base(component)
			{
				Sprite = component.sprite;
				Uri = component.Uri;
				WebPImageUrl = component.WebPImageUrl;
				ShopItemID = component.ShopItemID;
				BrandItemID = component.BrandItemID;
				ProfileImageID = component.ProfileImageID;
				PackingTag = component.PackingTag;
				IsLoading = component.IsLoading;
				RenderType = component.RenderType;
				SlicedFillMethod = component.SlicedFillMethod;
				TextureUVFlipX = component.TextureUVFlipX;
				TextureUVFlipY = component.TextureUVFlipY;
				ReleaseDynamicSpriteOnDisable = component.ReleaseDynamicSpriteOnDisable;
				PreserveSliceAspect = component.PreserveSliceAspect;
				UVRect = component.uvRect;
			}

			/// <summary>
			/// Unity types and enums are stored as their ToString text and a missing sprite as
			/// null, so this level adds only strings, booleans and nulls, which Json.NET can
			/// serialise directly in PrintComponentStatus.
			/// </summary>
			protected override void PopulateFields(System.Collections.Generic.IDictionary<string, object> dict, bool detailed)
			{
				base.PopulateFields(dict, detailed);
				
				dict["Sprite"] = Sprite?.ToString();
				dict["Uri"] = Uri;
				dict["WebPImageUrl"] = WebPImageUrl;
				dict["ShopItemID"] = ShopItemID;
				dict["BrandItemID"] = BrandItemID;
				dict["ProfileImageID"] = ProfileImageID;
				dict["PackingTag"] = PackingTag;
				dict["IsLoading"] = IsLoading;
				dict["RenderType"] = RenderType.ToString();
				dict["SlicedFillMethod"] = SlicedFillMethod.ToString();
				dict["TextureUVFlipX"] = TextureUVFlipX;
				dict["TextureUVFlipY"] = TextureUVFlipY;
				dict["ReleaseDynamicSpriteOnDisable"] = ReleaseDynamicSpriteOnDisable;
				dict["PreserveSliceAspect"] = PreserveSliceAspect;
				dict["UVRect"] = UVRect.ToString();
			}
		}

		#region Utility Classes

		/// <summary>
		/// Plain holder for the references GetStabilityTestData returns. It shares the objects
		/// rather than copying them, so a later Dispose nulls the component's fields but not these.
		/// </summary>
		public class StabilityTestData
		{
			public Sprite SetSprite;
			public Texture SetTexture;
			public WebPImageSO SetWebP;
			public SVGSO SetSVG;
			public IThumbnailItem Item;
			public BrandItem BrandItem;
			public WebPImage WebPImage;
			public SVGHandler SVGHandler;
		}

		/// <summary>
		/// Options for one LoadImage call. A null settings argument falls back to the shared
		/// DefaultImageSettings in the string and thumbnail overloads, and to a fresh instance in
		/// the brand item overload.
		/// </summary>
		public class ImageSettings
		{
			public bool HideWhenLoading = true;
			public bool HideIfInvalid = false; // !! This needs to be true for negative caching to work properly
			public bool FadeIn = false;
			/// <summary>
			/// Forwarded to the SVGHandler and WebPImage constructors on web loads.
			/// </summary>
			public int FileVersion = 0;
			/// <summary>
			/// When non-empty, web WebP, thumbnail and brand item loads go through a dynamic atlas
			/// handler with this id instead of loading a standalone image. The string overload
			/// fills it from an atlas query parameter when it is empty.
			/// </summary>
			public string DynamicAtlasId = null;

			public ShopItem.ThumbnailSize ShopItemThumbnailSize = ShopItem.ThumbnailSize.REGULAR;
			/// <summary>
			/// Passed as scale and colour range hints, only on the non-atlas WebP path.
			/// </summary>
			public ImageOptions.Scale WebPScale;
			public ImageOptions.ColorRange WebPColorRange;
			/// <summary>
			/// Size requested from the profile image manager for profile image addresses.
			/// </summary>
			public ProfileImgData.eSize ProfileImageSize = ProfileImgData.eSize.x64;

			public ImageSettings()
			{
			}

			/// <summary>
			/// Calling new ImageSettings() with no arguments binds to the parameterless
			/// constructor, which keeps the field initialisers; the defaults here give the same
			/// values anyway.
			/// </summary>
			public ImageSettings(bool hideIfInvalid = false, bool hideWhenLoading = true, int fileVersion = 0)
			{
				HideIfInvalid = hideIfInvalid;
				HideWhenLoading = hideWhenLoading;
				FileVersion = fileVersion;
			}

			/// <summary>
			/// Chains to the three-argument constructor first, so the shared flags are set before
			/// the WebP hints.
			/// </summary>
			public ImageSettings(ImageOptions.Scale webPScale, ImageOptions.ColorRange webPColorRange = ImageOptions.ColorRange.FULL, bool hideIfInvalid = false, bool hideWhenLoading = true, int fileVersion = 0) : this(hideIfInvalid, hideWhenLoading, fileVersion)
			{
				WebPScale = webPScale;
				WebPColorRange = webPColorRange;
			}

			public ImageSettings(ShopItem.ThumbnailSize thumbnailSize, bool hideIfInvalid = false, bool hideWhenLoading = true, int fileVersion = 0) : this(hideIfInvalid, hideWhenLoading, fileVersion)
			{
				ShopItemThumbnailSize = thumbnailSize;
			}
		}

		/// <summary>
		/// Kind of source last applied. RefreshRenderType reads it, together with whether
		/// m_SetTexture is a Texture2D, to choose the eRenderType.
		/// </summary>
		public enum eType
		{
			Sprite,
			Texture,
			WebPImage,
			SVG,
			Uri,
		}

		/// <summary>
		/// Selects which generator OnPopulateMesh runs: the sprite generators, the SVG handler's
		/// mesh or the raw texture path.
		/// </summary>
		public enum eRenderType
		{
			Sprite,
			SVG,
			RawTexture,
			// The render type an image starts with.
			Default = Sprite,
		}

		/// <summary>
		/// Only read in the sliced path. Horizontal and Vertical clip the nine-slice mesh at
		/// fillAmount. On a sliced image whose sprite has no border, any value other than None
		/// switches to GenerateFilledSprite, which uses the base Image fill settings instead.
		/// </summary>
		public enum eSlicedFillMethod
		{
			None = -1,
			Horizontal = 0,
			Vertical = 1
		}

		/// <summary>
		/// Quarter turns applied to texture coordinates. GetUVMatrix and GetSliceIndexMatrix turn
		/// the value into 90, 180 or 270 degrees, and None leaves the UVs untouched.
		/// </summary>
		public enum eTextureUVRotation
		{
			None = 0,
			Clockwise90 = 1,
			Clockwise180 = 2,
			Clockwise270 = 3,
		}

		/// <summary>
		/// Parsed image address. CheckFixUrl rewrites the string before System.Uri parses it, and
		/// the constructor maps the resulting scheme to an eSchemeType and, where the scheme says
		/// so, an eImageType. System.Uri throws on strings it cannot parse, and LoadImageInternal
		/// catches that.
		/// </summary>
		private class ImageUri : Uri
		{
			public enum eImageType
			{
				NULL = -1,
				Sprite,
				WebPImage,
				SVG,
			}

			public enum eSchemeType
			{
				NULL = -1,
				Web,
				Local,
				Resources,
				Avacraft,
				ShopItem,
				BrandItem,
				ProfileImage,
				SceneRef,
			}

			private const string HTTPPrefix = "http";
			private const string HTTPSPrefix = "https";
			private const string CDNPrefix = "cdn";
			private const string ResourcesPrefix = "res";
			private const string ShopItemPrefix = "shopitem";
			private const string BrandItemPrefix = "branditem";
			private const string ProfileImagePrefix = "profileimg";
			private const string SceneRefPrefix = "sceneref";
			private const string LocalPrefix = "local";
			private const string AvacraftPrefix = "avacraft";

			private const string LocalSpritePrefix = "sprite";
			private const string LocalWebPImagePrefix = "webp";
			private const string LocalSVGPrefix = "svg";

			/// <summary>
			/// SVGSuffix is matched against the end of a web address's absolute path to tell SVG
			/// bundles from WebP images.
			/// </summary>
			private const string WebPImageSuffix = ".webp";
			private const string SVGSuffix = ".lkwdbundle";

			// Backwards compat
			private const string ProfileImagePrefixOld = "profile_image";

			/// <summary>
			/// Schemes accepted by CanLoad, copied into the UrlPrefixes hash set.
			/// </summary>
			public static readonly string[] Prefixes = new[]
			{
				HTTPPrefix,
				HTTPSPrefix,
				CDNPrefix,
				ResourcesPrefix,
				ShopItemPrefix,
				BrandItemPrefix,
				ProfileImagePrefix,
				SceneRefPrefix,
				LocalPrefix,
				AvacraftPrefix,
				LocalSpritePrefix,
				LocalWebPImagePrefix,
				LocalSVGPrefix,
			};

			/// <summary>
			/// The atlas id is parsed from the query on first read and cached. m_QueryParsed stays
			/// true afterwards even when no atlas parameter is found, so a null result is cached
			/// too.
			/// </summary>
			private string m_AtlasId;
			private bool m_QueryParsed;
			public string AtlasId
			{
				get
				{
					if (!m_QueryParsed)
					{
						ParseQuery();
					}

					return m_AtlasId;
				}
			}

			/// <summary>
			/// Set only in the constructor. For SchemeType, NULL means an unknown scheme. For
			/// ImageType, it means the scheme does not fix the kind, as with local, shopitem or
			/// avacraft.
			/// </summary>
			public readonly eSchemeType SchemeType = eSchemeType.NULL;
			public readonly eImageType ImageType = eImageType.NULL;

			public ImageUri(string url) : base(CheckFixUrl(url))
			{
				switch (Scheme)
				{
					case HTTPPrefix:
					case HTTPSPrefix:
					case CDNPrefix:
					{
						SchemeType = eSchemeType.Web;
						ImageType = AbsolutePath.EndsWith(SVGSuffix) ? eImageType.SVG : eImageType.WebPImage;
						break;
					}

					case ShopItemPrefix:
						SchemeType = eSchemeType.ShopItem;
						break;

					case BrandItemPrefix:
						SchemeType = eSchemeType.BrandItem;
						break;

					case ProfileImagePrefix:
						SchemeType = eSchemeType.ProfileImage;
						break;

					case SceneRefPrefix:
						SchemeType = eSchemeType.SceneRef;
						break;

					case ResourcesPrefix:
						SchemeType = eSchemeType.Resources;
						break;

					case LocalPrefix:
						SchemeType = eSchemeType.Local;
						ImageType = eImageType.NULL;
						break;

					case LocalSpritePrefix:
						SchemeType = eSchemeType.Local;
						ImageType = eImageType.Sprite;
						break;

					case LocalWebPImagePrefix:
						SchemeType = eSchemeType.Local;
						ImageType = eImageType.WebPImage;
						break;

					case LocalSVGPrefix:
						SchemeType = eSchemeType.Local;
						ImageType = eImageType.SVG;
						break;

					case AvacraftPrefix:
						SchemeType = eSchemeType.Avacraft;
						ImageType = eImageType.NULL;
						break;

					default:
						SchemeType = eSchemeType.NULL;
						LogService.Log(ZString.Format("Unknown scheme for {0}", url));
						break;
				}
			}

			/// <summary>
			/// Sets the flag before parsing, so a missing query or missing key is not looked up
			/// again. For example, a query of ?atlas=icons gives AtlasId icons; other keys are
			/// ignored.
			/// </summary>
			private void ParseQuery()
			{
				m_QueryParsed = true;

				if (!string.IsNullOrEmpty(Query))
				{
					var queryString = GARRAREX.Automation.Runtime.Utils.Extensions.UriExtensions.ParseQueryString(this);
					if (queryString.TryGetValue("atlas", out var atlasId))
					{
						m_AtlasId = atlasId;
					}
				}
			}

			public static bool FuzzyEquals(ImageUri x, ImageUri y)
			{
				if (x.SchemeType != y.SchemeType)
				{
					return false;
				}

				if (x.ImageType != y.ImageType && x.ImageType != eImageType.NULL && y.ImageType != eImageType.NULL)
				{
					return false;
				}

				// Check host, path and query
				return UriExtensions.SegmentsEqual(x, y, UriExtensions.eSegmentType.Host | UriExtensions.eSegmentType.Path | UriExtensions.eSegmentType.Query);
			}

			private static string CheckFixUrl(string url)
			{
				if (string.IsNullOrEmpty(url))
				{
					return url;
				}

				var protocolIndex = url.IndexOf("://");
				if (protocolIndex < 0)
				{
					url = UriExtensions.CheckAddProtocol(url, LocalPrefix);
				}
				else
				{
					var protocol = url.Substring(0, protocolIndex);
					switch (protocol)
					{
						// Map old prefix to new
						case ProfileImagePrefixOld:
							url = ZString.Format("{0}://{1}", ProfileImagePrefix, url.Substring(protocolIndex + 3));
							break;

						case CDNPrefix:
							url = Globals.EvaluateCDNUrl(url);
							break;
					}
				}

				return url;
			}
		}

		#endregion

		/// <summary>
		/// Used only by the sliced path; see eSlicedFillMethod.
		/// </summary>
		[SerializeField]
		private eSlicedFillMethod m_SlicedFillMethod = eSlicedFillMethod.None;

		/// <summary>
		/// Normalised portion of the texture to show, read only by the tiled generators. A width or
		/// height above 1 repeats the sprite, and x and y offset where tiling starts; the default
		/// of 0, 0, 1, 1 shows one copy.
		/// </summary>
		[SerializeField]
		private Rect m_UVRect = new Rect(0.0f, 0.0f, 1f, 1f);

		/// <summary>
		/// When true, OnDisable releases this image's lock on its dynamic sprite. OnEnable takes
		/// the lock again whatever this is set to.
		/// </summary>
		[SerializeField]
		private bool m_ReleaseDynamicSpriteOnDisable = true;

		/// <summary>
		/// Seconds per full turn of the loading spinner, used with s_Rotation in SetLoadingState.
		/// </summary>
		private const float SPINNER_ROTATION_PERIOD = 1f;

		private static readonly Vector3 s_Rotation = new Vector3(0, 0, -360);
		/// <summary>
		/// Scratch buffers shared by all instances. Each generator fills them right before reading
		/// them, so their contents carry no meaning between calls.
		/// </summary>
		private static readonly Vector3[] s_Xy = new Vector3[4];
		private static readonly Vector3[] s_Uv = new Vector3[4];
		private static readonly Vector2[] s_VertScratch = new Vector2[4];
		private static readonly Vector2[] s_UVScratch = new Vector2[4];

		/// <summary>
		/// Shared fallback settings. LoadImageInternal replaces it with a new instance before
		/// writing DynamicAtlasId, so this class never writes to the shared default.
		/// </summary>
		private static readonly ImageSettings DefaultImageSettings = new ImageSettings();

		/// <summary>
		/// Set only by OnPopulateSprite and OnPopulateRawTexture, before any generator calls
		/// TransformUVPoint. s_SliceUVIndexMatrix is set only on the bordered sliced path, before
		/// GenerateSlicedSprite reads it. Because both are static, a generator reads whatever the
		/// latest populate call stored.
		/// </summary>
		private static Matrix4x4 s_UVTransformMatrix = Matrix4x4.identity;
		private static Matrix4x4 s_SliceUVIndexMatrix = Matrix4x4.identity;

		private static Sprite s_NotFoundSprite = null;
		/// <summary>
		/// Loaded on first use, and again whenever Unity reports the cached sprite as destroyed,
		/// since its == null check also covers destroyed objects. Shown after a failed local load.
		/// </summary>
		private static Sprite NotFoundSprite
		{
			get
			{
				if (s_NotFoundSprite == null)
				{
					s_NotFoundSprite = Homebrew.Core.ResourceController.GetSpriteFromPath("local://Common/SpriteNotFound", out _);
				}

				return s_NotFoundSprite;
			}
		}

		private static readonly HashSet<string> UrlPrefixes = new HashSet<string>(ImageUri.Prefixes);

		/// <summary>
		/// Write-only shortcuts for LoadImage with no callback and default settings.
		/// </summary>
		public string ImagePath
		{
			set { LoadImage(value); }
		}

		public string URL
		{
			set { LoadImage(value); }
		}

		/// <summary>
		/// Unlike assigning color directly, this setter also copies the alpha to the spinner image.
		/// </summary>
		public Color Color
		{
			get { return color; }
			set { color = value; SyncSpinnerOpacity(); }
		}

		/// <summary>
		/// Read-only; it changes only through RefreshRenderType.
		/// </summary>
		public eRenderType RenderType
		{
			get { return m_RenderType; }
		}

		public eSlicedFillMethod SlicedFillMethod
		{
			get { return m_SlicedFillMethod; }
			// These setters mark vertices dirty, so the mesh is rebuilt with the new setting on
			// the next canvas update.
			set { m_SlicedFillMethod = value; SetVerticesDirty(); }
		}

		public bool PreserveSliceAspect
		{
			get { return m_PreserveSliceAspect; }
			set { m_PreserveSliceAspect = value; SetVerticesDirty(); }
		}

		public Rect uvRect
		{
			get { return m_UVRect; }
			// Only a real change dirties the mesh, so assigning the same rect every frame triggers
			// no rebuild.
			set
			{
				if (m_UVRect != value)
				{
					m_UVRect = value;
					SetVerticesDirty();
				}
			}
		}

		public eTextureUVRotation TextureUVRotation
		{
			get { return m_TextureUVRotation; }
			set { m_TextureUVRotation = value; SetVerticesDirty(); }
		}

		public bool TextureUVFlipX
		{
			get { return m_TextureUVFlipX; }
			set { m_TextureUVFlipX = value; SetVerticesDirty(); }
		}

		public bool TextureUVFlipY
		{
			get { return m_TextureUVFlipY; }
			set { m_TextureUVFlipY = value; SetVerticesDirty(); }
		}

		public bool ReleaseDynamicSpriteOnDisable
		{
			get { return m_ReleaseDynamicSpriteOnDisable; }
			// Takes effect at the next OnDisable; it does not touch a lock already held.
			set { m_ReleaseDynamicSpriteOnDisable = value; }
		}

		public string PackingTag
		{
			get { return m_PackingTag; }
			// Assigned as given. Dispose clears it, SetSpriteInternal replaces it, and a failed
			// local load sets it to Common.
			set { m_PackingTag = value; }
		}

		/// <summary>
		/// Hides Image.sprite rather than overriding it. Assigning through a GARRAREXImage
		/// reference calls SetSprite, which disposes the previous source; code holding the object
		/// as an Image sets the base property directly and skips that. Internal code writes
		/// base.sprite to swap sprites without disposing.
		/// </summary>
		public new Sprite sprite
		{
			get { return base.sprite; }
			set { SetSprite(value, null); }
		}

		/// <summary>
		/// Returns the set texture only in RawTexture mode; otherwise the Image logic applies and
		/// uses the sprite's texture. A Texture2D set through SetTexture is wrapped in a sprite, so
		/// it reaches here through base.mainTexture.
		/// </summary>
		public override Texture mainTexture
		{
			get
			{
				if (m_RenderType != eRenderType.RawTexture || m_SetTexture == null)
				{
					return base.mainTexture;
				}

				return m_SetTexture;
			}
		}

		public bool IsLoading
		{
			get { return m_IsLoading; }
		}

		public string Uri
		{
			get { return m_Uri != null ? m_Uri.OriginalString : string.Empty; }
		}

		public string WebPImageUrl
		{
			get { return m_WebPImage != null ? m_WebPImage.URL : string.Empty; }
		}

		public string ShopItemID
		{
			get { return _item != null ? _item.ID : string.Empty; }
		}

		public string BrandItemID
		{
			get { return m_BrandItem != null ? m_BrandItem.ID : string.Empty; }
		}

		/// <summary>
		/// Filled only after a profile image load completes, and empty while one is pending.
		/// </summary>
		public string ProfileImageID
		{
			get { return m_ProfileUserId ?? string.Empty; }
		}

		public Component OwnerComponent
		{
			get { return m_OwnerComponent; }
			set { m_OwnerComponent = value; }
		}

		/// <summary>
		/// Serialized source. SetSerializedSourceImage applies the first non-null of sprite,
		/// texture, WebP asset, SVG asset and address, in that order. Each public Set method clears
		/// the others through Dispose.
		/// </summary>
		[SerializeField] private eType m_GARRAREXImageType;
		[SerializeField] private string m_PackingTag;
		[SerializeField] private Sprite m_SetSprite;
		[SerializeField] private Texture m_SetTexture;
		[SerializeField] private WebPImageSO m_SetWebPImageSO;
		[SerializeField] private SVGSO m_SetSVGSO;
		[SerializeField] private string m_SetUri;
		[SerializeField] private bool m_PreserveSliceAspect = false;
		[SerializeField] private eTextureUVRotation m_TextureUVRotation = eTextureUVRotation.None;
		[SerializeField] private bool m_TextureUVFlipX = false;
		[SerializeField] private bool m_TextureUVFlipY = false;

		/// <summary>
		/// Current mesh mode, recomputed by RefreshRenderType; a change marks vertices and material
		/// dirty.
		/// </summary>
		private eRenderType m_RenderType = eRenderType.Sprite;
		private CanvasRenderer m_CachedRenderer;
		private ImageUri m_Uri;
		/// <summary>
		/// Per-source runtime objects. Dispose unloads or releases each one and then nulls it, so
		/// callbacks that compare against these fields can tell a load has been replaced.
		/// </summary>
		private SVGHandler m_SVGHandler;
		private WebPImage m_WebPImage;
		private BrandItem m_BrandItem;
		private IThumbnailItem _item;
		/// <summary>
		/// Sprite from a shared dynamic atlas. This image holds a lock on it while it is assigned
		/// and enabled, and listens for its refreshes and load state changes.
		/// </summary>
		private DynamicSprite m_DynamicSprite;
		/// <summary>
		/// Pending atlas load. Thumbnail callbacks compare the finished task with this field and
		/// ignore any other task.
		/// </summary>
		private DynamicAtlasHandler<DynamicSprite>.ImageLoadTask m_DynamicSpriteLoadTask;
		private bool m_IsLoading;
		/// <summary>
		/// True while loading has hidden the renderer. It makes OnCullingChanged keep the renderer
		/// culled, and tells SetLoadingState(false) to unhide it.
		/// </summary>
		private bool m_Cull;
		/// <summary>
		/// m_ProfileLoadId names the profile request in flight; m_ProfileUserId names the profile
		/// image currently held, which Dispose unloads.
		/// </summary>
		private string m_ProfileLoadId;
		private string m_ProfileUserId;
		/// <summary>
		/// Set by Dispose so that a source assigned before Awake runs is not replaced by the
		/// serialized one; Awake clears it afterwards.
		/// </summary>
		private bool m_SkipAwakeSetup;

		/// <summary>
		/// Optional child named ImgSpinner, found in Awake or created by AddWebSpinner.
		/// </summary>
		private RectTransform m_WebPSpinner;
		private float m_CachedAlpha;
		/// <summary>
		/// Fade-in tween from CheckFade, killed in OnDestroy.
		/// </summary>
		private Tweener m_fadeTween;

		/// <summary>
		/// Pending shop lookup. Dispose cancels it, and its callback acts only while this field
		/// still holds that future.
		/// </summary>
		private Future<ShopItem> m_FindShopItemFuture;

		public GARRAREXImage() { }

		/// <summary>
		/// Raised from ImageLoaded on both success and failure, and from SVGLoaded only on success.
		/// </summary>
		public Action<GARRAREXImage> OnLoaded;

		[SerializeField] private Component m_OwnerComponent;

		#region Component Status

		public IComponentStatus GetComponentStatus()
		{
			return new Status(this);
		}

		/// <summary>
		/// Serialises the detailed status with Json.NET and logs it; in the editor it is also
		/// reachable from the component's context menu.
		/// </summary>
		[ContextMenu("Print Component Status")]
		public void PrintComponentStatus()
		{
			var componentStatus = GetComponentStatus();
			var dictionary = componentStatus.ToDictionary(detailed: true);
			var json = JsonConvert.SerializeObject(dictionary);
			LogService.Log(json);
		}

		#endregion

		public override void OnCullingChanged()
		{
			// UI element always gets culled when it's disabled
			// This forces the element to still be drawn even when disabled
			if (m_Cull)
			{
				CachedRenderer.cull = true; 
			}

			base.OnCullingChanged();
		}

		/// <summary>
		/// Applies the serialized source unless Dispose already ran, which happens when code sets a
		/// source before Awake. The flag is cleared afterwards, so it only suppresses this one
		/// setup.
		/// </summary>
		protected override void Awake()
		{
			if (!m_SkipAwakeSetup)
			{
				SetSerializedSourceImage();
			}

			m_SkipAwakeSetup = false;
			InitSpinner();
		}

		/// <summary>
		/// Takes back the dynamic sprite lock that OnDisable may have released.
		/// </summary>
		protected override void OnEnable()
		{
			base.OnEnable();

			if (m_DynamicSprite != null)
			{
				m_DynamicSprite.Lock(this);
			}
		}

		protected override void OnDisable()
		{
			base.OnDisable();

			// A handle left set would stop OnPopulateSprite from starting a new wait, so it is
			// stopped and cleared here. Disabling a component alone does not stop its coroutines.
			if (m_WaitForSpriteTextureCR != null)
			{
				StopCoroutine(m_WaitForSpriteTextureCR);
				m_WaitForSpriteTextureCR = null;
			}

			if (m_ReleaseDynamicSpriteOnDisable)
			{
				if (m_DynamicSprite != null)
				{
					m_DynamicSprite.ReleaseLock(this);
				}
			}
		}

		/// <summary>
		/// Looks for a child named ImgSpinner, the same name AddWebSpinner uses, and starts it
		/// hidden.
		/// </summary>
		private void InitSpinner()
		{
			if (transform != null)
			{
				var spinnerTransform = transform.Find("ImgSpinner");
				if (spinnerTransform != null)
				{
					m_WebPSpinner = spinnerTransform as RectTransform;
					spinnerTransform.gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Copies this image's alpha to the spinner's GARRAREXImage through its Color setter, which
		/// repeats the sync for that spinner's own spinner if it has one.
		/// </summary>
		private void SyncSpinnerOpacity()
		{
			if (m_WebPSpinner != null)
			{
				var garrarexImage = m_WebPSpinner.gameObject.GetComponent<GARRAREXImage>();
				if (garrarexImage != null)
				{
					garrarexImage.Color = garrarexImage.Color.SetAlpha(Color.a);
				}
			}
		}

		/// <summary>
		/// The spinner is itself a GARRAREXImage, so its alpha follows this image through
		/// SyncSpinnerOpacity.
		/// </summary>
		public void AddWebSpinner()
		{
			// Creates the spinner only once. It is parented under this image, anchored to the
			// middle, kept hidden until SetLoadingState(true), and given a Rotate component
			// targeting 360 degrees about z.
			if (m_WebPSpinner == null)
			{
				var spinnerGameObject = new GameObject("ImgSpinner");
				
				var image = spinnerGameObject.AddComponent<GARRAREXImage>();
				image.Color = image.Color.SetAlpha(Color.a);
				// Goes through the sprite setter, so the new image's SetSprite runs and clears any
				// source it had.
				image.sprite = Services.UIManager.GetSprite("Common/Loading");
				
				m_WebPSpinner = spinnerGameObject.transform as RectTransform;
				if (m_WebPSpinner != null)
				{
					m_WebPSpinner.SetParent(transform);
					m_WebPSpinner.SetAnchor(AnchorPresets.MiddleCenter);
					
					m_WebPSpinner.gameObject.transform.localScale = Vector3.one;
					m_WebPSpinner.gameObject.SetActive(false);
					m_WebPSpinner.gameObject.AddComponent<Rotate>().m_To = (Vector3.forward * 360f);
				}
			}
		}

		/// <summary>
		/// Stops and hides the spinner without changing IsLoading or the cull flag.
		/// </summary>
		public void ResetWebSpinner()
		{
			if (m_WebPSpinner != null)
			{
				DOTween.Kill(m_WebPSpinner.transform);
				m_WebPSpinner.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Kills the spinner and fade tweens, then Dispose releases locks, thumbnails, profile
		/// images and pending loads.
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();

			if (m_WebPSpinner != null)
			{
				DOTween.Kill(m_WebPSpinner.transform);
			}

			DOTween.Kill(m_fadeTween);

			Dispose();
		}

		/// <summary>
		/// Clears first so each branch starts from an empty buffer; a render type with no case
		/// leaves the mesh empty.
		/// </summary>
		protected override void OnPopulateMesh(VertexHelper vh)
		{
			vh.Clear();

			switch (m_RenderType)
			{
				case eRenderType.Sprite:
					OnPopulateSprite(vh);
					break;

				case eRenderType.SVG:
					OnPopulateSVG(vh);
					break;

				case eRenderType.RawTexture:
					OnPopulateRawTexture(vh);
					break;
			}
		}

		/// <summary>
		/// Swaps min and max on each flipped axis of an (xMin, yMin, xMax, yMax) vector. Example:
		/// (0.1, 0.2, 0.5, 0.6) with flipX gives (0.5, 0.2, 0.1, 0.6), so vertices built left to
		/// right sample the texture right to left.
		/// </summary>
		private static Vector4 FlipUV(Vector4 uv, bool flipX, bool flipY)
		{
			if (!flipX && !flipY)
			{
				return uv;
			}

			if (flipX)
			{
				var temp = uv.x;
				uv.x = uv.z;
				uv.z = temp;
			}

			if (flipY)
			{
				var temp = uv.y;
				uv.y = uv.w;
				uv.w = temp;
			}

			return uv;
		}

		public static bool CanLoad(string url)
		{
			if (string.IsNullOrEmpty(url))
			{
				return false;
			}

			var parts = url.Split(new[] { "://" }, System.StringSplitOptions.None);
			if (parts.Length > 1) // Detect prefix
			{
				var prefixPart = parts[0];
				return UrlPrefixes.Contains(prefixPart);
			}

			return false;
		}

		/// <summary>
		/// The public load and set methods pass true for every dispose flag, so the previous
		/// source, serialized fields included, is cleared. The Internal variants take flags so
		/// Awake and nested loads can keep the field or address they are applying.
		/// </summary>
		public void LoadImage(IThumbnailItem item, Action<bool> callback = null, ImageSettings settings = null)
		{
			LoadImageInternal(item, callback, settings, true);
		}

		public void LoadImage(BrandItem item, Action<bool> callback = null, ImageSettings settings = null)
		{
			LoadImageInternal(item, callback, settings, true);
		}

		public void LoadImage(string path, Action<bool> callback = null, ImageSettings settings = null)
		{
			LoadImageInternal(path, callback, settings, true);
		}

		public void SetSprite(Sprite sprite, string packingTag = "")
		{
			SetSpriteInternal(sprite, packingTag, true, true);
		}

		public void SetTexture(Texture texture, Rect? spriteUvRect = null, bool fadeIn = false)
		{
			SetTextureInternal(texture, spriteUvRect, fadeIn, true, true);
		}

		public void SetLocalWebPImage(WebPImageSO webPImageSO, Action<bool, WebPImage> callback = null)
		{
			SetLocalWebPImageInternal(webPImageSO, callback, true, true);
		}

		public void SetLocalSVG(SVGSO svgSO)
		{
			SetLocalSVGInternal(svgSO, true, true);
		}

		public void SetDynamicSprite(DynamicSprite dynamicSprite)
		{
			SetDynamicSpriteInternal(dynamicSprite, true);
		}

		/// <summary>
		/// Destroys the texture object but leaves the field pointing at it; Unity's null checks
		/// then treat that field as null.
		/// </summary>
		public void DestroySetTexture()
		{
			if (m_SetTexture != null)
			{
				Destroy(m_SetTexture);
			}
		}

		/// <summary>
		/// With state true, autohide culls the renderer and a present spinner spins endlessly at a
		/// linear rate. With false, the cull is lifted only if loading set it, and autohide is
		/// ignored.
		/// </summary>
		public void SetLoadingState(bool state, bool autohide = true)
		{
			m_IsLoading = state;
			if (state)
			{
				if (autohide)
				{
					SetCull(true);
				}

				if (m_WebPSpinner != null)
				{
					m_WebPSpinner.transform.localScale = Vector3.one;
					m_WebPSpinner.gameObject.SetActive(true);
					// One turn of -360 degrees about z per period. FastBeyond360 keeps the full
					// turn instead of reducing it to the equivalent zero angle.
					m_WebPSpinner.transform.DOLocalRotate(s_Rotation, SPINNER_ROTATION_PERIOD, RotateMode.FastBeyond360)
						.SetEase(Ease.Linear)
						.SetLoops(-1);
				}
			}
			else
			{
				if (m_Cull)
				{
					SetCull(false);
				}

				if (m_WebPSpinner != null)
				{
					DOTween.Kill(m_WebPSpinner.transform);
					m_WebPSpinner.gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Example: #FF0000 sets red, while an empty or unparsable string sets defaultColour. It
		/// writes color directly, so the spinner alpha is not synced.
		/// </summary>
		public void SetColour(string htmlColour, Color defaultColour)
		{
			if (string.IsNullOrEmpty(htmlColour))
			{
				color = defaultColour;
			}
			else
			{
				Color newColour;
				color = ColorUtility.TryParseHtmlString(htmlColour, out newColour) ? newColour : defaultColour;
			}
		}

		/// <summary>
		/// Each call passes false for the flag that would clear the field being applied, so the
		/// Dispose inside the setter keeps it serialized. Addresses load only in play mode.
		/// </summary>
		private void SetSerializedSourceImage()
		{
			if (m_SetSprite != null)
			{
				SetSpriteInternal(m_SetSprite, "", false, true);
			}
			else if (m_SetTexture != null)
			{
				SetTextureInternal(m_SetTexture, null, false, false, true);
			}
			else if (m_SetWebPImageSO != null)
			{
				SetLocalWebPImageInternal(m_SetWebPImageSO, null, false, true);
			}
			else if (m_SetSVGSO != null)
			{
				SetLocalSVGInternal(m_SetSVGSO, false, true);
			}
			else if (!string.IsNullOrEmpty(m_SetUri) && Application.isPlaying)
			{
				LoadImageInternal(m_SetUri, null, null, false);
			}
		}

		/// <summary>
		/// Dispose runs first, so the packing tag, loads and locks of the previous source are gone
		/// before the new sprite and tag are stored.
		/// </summary>
		private void SetSpriteInternal(Sprite sprite, string packingTag, bool disposeSetSprite, bool disposeUri)
		{
			Dispose(disposeSetSprite, true, true, true, true, disposeUri);
			m_SetSprite = sprite;
			m_PackingTag = packingTag;
			base.sprite = sprite;
			m_GARRAREXImageType = eType.Sprite;

			RefreshRenderType();
		}

		/// <summary>
		/// A Texture2D becomes a centred sprite at 100 pixels per unit. spriteUvRect is a
		/// normalised rect scaled to pixels, so a 256x128 texture with (0, 0, 0.5, 1) gives a
		/// 128x128 sprite of its left half. Other texture types get no sprite and render through
		/// RawTexture. A null texture only clears the previous source.
		/// </summary>
		private void SetTextureInternal(Texture texture, Rect? spriteUvRect, bool fadeIn, bool disposeSetTexture, bool disposeUri)
		{
			Dispose(true, disposeSetTexture, true, true, true, disposeUri);
			m_SetTexture = texture;

			if (texture != null)
			{
				if (texture is Texture2D texture2D)
				{
					var rect = spriteUvRect ?? new Rect(Vector2.zero, Vector2.one);
					rect.x *= texture.width;
					rect.y *= texture.height;
					rect.width *= texture.width;
					rect.height *= texture.height;
					base.sprite = Sprite.Create(texture2D, rect, new Vector2(0.5f, 0.5f), 100, 0, SpriteMeshType.FullRect);
				}

				m_GARRAREXImageType = eType.Texture;
				CheckFade(fadeIn);

				RefreshRenderType();
			}
		}

		/// <summary>
		/// The WebP image loads from the asset. If a texture exists right after LoadImage returns,
		/// its sprite is shown and the type set; otherwise the image stays empty. The callback is
		/// handed to WebPImage.LoadImage.
		/// </summary>
		private void SetLocalWebPImageInternal(WebPImageSO webPImageSO, Action<bool, WebPImage> callback, bool disposeSetWebP, bool disposeUri)
		{
			Dispose(true, true, disposeSetWebP, true, true, disposeUri);
			m_SetWebPImageSO = webPImageSO;
			if (webPImageSO != null)
			{
				if (m_WebPImage != null)
				{
					m_WebPImage.DisposeTexture();
					m_WebPImage = null;
				}

				m_WebPImage = new WebPImage(webPImageSO);
				m_WebPImage.LoadImage(callback);
				if (m_WebPImage.Texture != null)
				{
					base.sprite = m_WebPImage.Sprite;
					m_GARRAREXImageType = eType.WebPImage;

					RefreshRenderType();
				}
			}
		}

		/// <summary>
		/// Creates and loads a handler for the asset and switches to SVG rendering; the mesh comes
		/// from the handler when OnPopulateSVG runs.
		/// </summary>
		private void SetLocalSVGInternal(SVGSO svgSO, bool disposeSetSvg, bool disposeUri)
		{
			Dispose(true, true, true, disposeSetSvg, true, disposeUri);
			m_SetSVGSO = svgSO;

			if (svgSO != null)
			{
				m_SVGHandler = new SVGHandler(svgSO);
				m_SVGHandler.Load();
				m_GARRAREXImageType = eType.SVG;

				RefreshRenderType();
			}
		}

		/// <summary>
		/// Locks the sprite and subscribes before showing it. m_SetSprite records the shown sprite
		/// as the serialized source, and the last call sets the loading state from whether the
		/// atlas sprite exists yet.
		/// </summary>
		private void SetDynamicSpriteInternal(DynamicSprite dynamicSprite, bool disposeUri)
		{
			Dispose(true, true, true, true, true, disposeUri);
			m_DynamicSprite = dynamicSprite;

			if (m_DynamicSprite != null)
			{
				m_DynamicSprite.Lock(this);
				m_DynamicSprite.SpriteRefreshedEventHandler += OnDynamicSpriteRefreshed;
				m_DynamicSprite.SpriteLoadStateChangedEventHandler += OnDynamicSpriteLoadStateChanged;

				base.sprite = m_DynamicSprite.Sprite;
				m_SetSprite = sprite;
				m_GARRAREXImageType = eType.Sprite;

				RefreshRenderType();
				OnDynamicSpriteLoadStateChanged(m_DynamicSprite);
			}
		}

		/// <summary>
		/// Goes through four stages: an empty path, a parse failure, the same address as now, then
		/// a fresh load chosen by scheme. Finished loads report through ImageLoaded or SVGLoaded,
		/// which call the callback.
		/// </summary>
		private void LoadImageInternal(string path, Action<bool> callback, ImageSettings settings, bool disposeUri)
		{
			if (settings == null)
			{
				settings = DefaultImageSettings;
			}

			// An empty path reports failure and may disable the component, but leaves whatever is
			// currently shown.
			if (string.IsNullOrEmpty(path))
			{
				callback.AttemptInvoke(false);
				if (settings.HideIfInvalid)
				{
					enabled = false;
				}

				return;
			}

			path = path.CheckAddProtocol("local://");

			ImageUri imageUri = null;
			// A string that System.Uri rejects is logged and reported as a failure, without
			// disposing the current image.
			try
			{
				imageUri = new ImageUri(path);
			}
			catch (Exception e)
			{
				LogService.LogError(ZString.Format("GARRAREXImage.LoadImageInternal - Failed to parse image url ({0}) - {1}", path, e.Message));
				callback.AttemptInvoke(false);
				return;
			}

			// An address that FuzzyEquals matches to the current one is not reloaded; the callback
			// reports the current state instead.
			var isUriEqual = m_Uri != null && ImageUri.FuzzyEquals(m_Uri, imageUri);
			if (isUriEqual)
			{
				var scheme = m_Uri.SchemeType;
				if (scheme == ImageUri.eSchemeType.Local || scheme == ImageUri.eSchemeType.Resources)
				{
					// Local and resource images load synchronously, so a present sprite or dynamic
					// sprite means success.
					callback.AttemptInvoke(sprite != null || m_DynamicSprite != null);
				}
				else // From CDN or shop manager
				{
					switch (m_Uri.ImageType)
					{
						case ImageUri.eImageType.WebPImage:
						{
							// While a WebP load is still running, neither state matches and no
							// dynamic sprite is set, so this call gets no callback.
							if (m_DynamicSprite != null)
							{
								callback.AttemptInvoke(true);
							}

							if (m_WebPImage != null)
							{
								if (m_WebPImage.State == WebPImage.eState.READY)
								{
									callback.AttemptInvoke(true);
								}
								else if (m_WebPImage.State == WebPImage.eState.FAILED)
								{
									callback.AttemptInvoke(false);
								}
							}
							break;
						}

						case ImageUri.eImageType.SVG:
							callback.AttemptInvoke(m_SVGHandler != null && m_SVGHandler.State == SVGHandler.eState.READY);
							break;

						case ImageUri.eImageType.Sprite:
						case ImageUri.eImageType.NULL:
							callback.AttemptInvoke(sprite != null || m_DynamicSprite != null);
							break;
					}
				}
			}
			else
			{
				if (!string.IsNullOrEmpty(imageUri.Query))
				{
					if (settings == DefaultImageSettings)
					{
						settings = new ImageSettings();
					}

					if (string.IsNullOrEmpty(settings.DynamicAtlasId))
					{
						settings.DynamicAtlasId = imageUri.AtlasId;
					}
				}

				// Reenable to check to see if it's valid
				if (settings.HideIfInvalid)
				{
					enabled = true;
				}

				// The fifth argument is disposeSetUri, so a load of the serialized address
				// (disposeUri false) keeps m_SetUri; m_Uri is overwritten on the next line either
				// way.
				Dispose(true, true, true, true, disposeUri);
				m_Uri = imageUri;
				switch (m_Uri.SchemeType)
				{
					// SVG bundles load in edit mode too. WebP loads run only in play mode, and
					// outside it nothing further happens.
					case ImageUri.eSchemeType.Web:
					{
						if (m_Uri.ImageType == ImageUri.eImageType.SVG)
						{
							SetLoadingState(true, settings.HideWhenLoading);

							m_SVGHandler = new SVGHandler(m_Uri.OriginalString, settings.FileVersion);
							// The result is judged by the handler's READY state; SVGLoaded
							// switches the render type only on success.
							m_SVGHandler.Load(svg => { SVGLoaded(svg.State == SVGHandler.eState.READY, callback, settings.HideWhenLoading); });
						}
						else if (Application.isPlaying)
						{
							SetLoadingState(true, settings.HideWhenLoading);

							if (!string.IsNullOrEmpty(settings.DynamicAtlasId))
							{
								// Atlas handlers are fetched or created by id, so images naming
								// the same atlas share one.
								var atlasHandler = Services.UIManager.DynamicSpriteAtlasManager.GetOrCreateAtlasHandler(settings.DynamicAtlasId, (Vector2?)null);
								m_DynamicSpriteLoadTask = atlasHandler.LoadUrl(m_Uri.OriginalString, task =>
								{
									if (task.Success)
									{
										// Update texture
										SetDynamicSpriteInternal(task.Get(), false);
									}

									// On success, SetDynamicSpriteInternal's load-state handler
									// drives the spinner, so ImageLoaded is told not to change the
									// loading state.
									ImageLoaded(task.Success, callback, settings, setLoadingState: false);
								});
							}
							else // Old way of loading the image
							{
								m_WebPImage = new WebPImage(m_Uri.OriginalString, false, settings.FileVersion);
								m_WebPImage.Options.SetScaleHint(settings.WebPScale);
								m_WebPImage.Options.SetColorRangeHint(settings.WebPColorRange);
								m_WebPImage.LoadImage((flag, img) =>
								{
									// Ignores a result once Dispose or a newer load has replaced
									// m_WebPImage.
									if (m_WebPImage != null && m_WebPImage == img)
									{
										if (flag)
										{
											base.sprite = img.Sprite;
										}

										ImageLoaded(flag, callback, settings);
									}
								});
							}
						}

						break;
					}

					// The host and path form the Resources path. Only Texture2D assets succeed,
					// and they are wrapped in a sprite covering the whole texture.
					case ImageUri.eSchemeType.Resources:
					{
						if (!string.IsNullOrEmpty(settings.DynamicAtlasId))
						{
							LogService.LogWarning(ZString.Format("GARRAREXImage.LoadImageInternal - DynamicAtlas is not supported when loading image from this scheme ({0})", m_Uri.SchemeType.ToString()));
						}

						var texture = Resources.Load(m_Uri.OriginalHostAndAbsolutePath()) as Texture2D;
						if (texture != null)
						{
							base.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100, 0, SpriteMeshType.FullRect);
						}

						ImageLoaded(texture != null, callback, settings);
						break;
					}

					case ImageUri.eSchemeType.Local:
					{
						if (!string.IsNullOrEmpty(settings.DynamicAtlasId))
						{
							LogService.LogWarning(ZString.Format("GARRAREXImage.LoadImageInternal - DynamicAtlas is not supported when loading image from this scheme ({0})", m_Uri.SchemeType.ToString()));
						}

						bool success = LoadLocalImage();
						// A failed local lookup reports false yet shows the not-found sprite.
						// Assigning it through the sprite property runs SetSprite, whose Dispose
						// clears m_Uri, so the same address is tried again next time instead of
						// matching in FuzzyEquals. The packing tag is set afterwards because that
						// Dispose resets it.
						if (!success)
						{
							sprite = NotFoundSprite;
							m_PackingTag = "Common";
						}

						ImageLoaded(success, callback, settings);
						break;
					}

					// The host is the item id. The lookup is asynchronous, and its callback
					// continues only while this future is current and uncancelled. It then hands
					// off to the thumbnail overload with disposeUri false so m_Uri survives; that
					// overload returns without calling back for a null item.
					case ImageUri.eSchemeType.ShopItem:
					{
						var itemId = m_Uri.OriginalHost();
						m_FindShopItemFuture = Services.Shop.GetItemAsync(itemId, future =>
						{
							if (m_FindShopItemFuture != null && m_FindShopItemFuture == future && !m_FindShopItemFuture.IsCancelled)
							{
								m_FindShopItemFuture = null;
								var item = future.Get();
								LoadImageInternal(item, callback, settings, false);
							}
						});
						break;
					}

					case ImageUri.eSchemeType.BrandItem:
					{
						// A synchronous lookup; the brand item overload also returns without
						// calling back for a null item.
						var brandItemId = m_Uri.OriginalHost();
						var item = Services.Shop.GetBrandItem(brandItemId);
						LoadImageInternal(item, callback, settings, false);
						break;
					}

					// Without a profile manager nothing loads and the callback is not called. Each
					// request records its id, so a late reply for an older request is unloaded
					// instead of shown.
					case ImageUri.eSchemeType.ProfileImage:
					{
						var profileImgManager = Services.ProfileImgManager;
						if (profileImgManager != null)
						{
							m_ProfileLoadId = m_Uri.OriginalHostAndAbsolutePath();
							profileImgManager.Load(this, m_ProfileLoadId, (userId, texture2D) =>
							{
								if (userId != m_ProfileLoadId)
								{
									// A newer request replaced this one. Unload the image just so that memory doesn't leak
									UnloadProfileImage(userId);
									return;
								}

								if (texture2D != null)
								{
									// SetTexture disposes, which clears m_Uri and m_ProfileLoadId,
									// so the user id is recorded only after it. If the id were set
									// earlier, that Dispose would unload the image just shown.
									SetTexture(texture2D);
								}

								m_ProfileUserId = userId;
								m_ProfileLoadId = string.Empty;

								// Success is judged by the sprite, which SetTexture creates only
								// for a Texture2D.
								ImageLoaded(sprite != null, callback, settings);
							}, settings.ProfileImageSize);
						}

						break;
					}

					// The scene reference is resolved from the full address string, and the
					// texture goes through SetTexture as profile images do.
					case ImageUri.eSchemeType.SceneRef:
					{
						var texture = InteractionEntry.GetTextureFromSceneRef(m_Uri.OriginalString);
						if (texture != null)
						{
							SetTexture(texture);
						}

						ImageLoaded(sprite != null, callback, settings);
						break;
					}

					case ImageUri.eSchemeType.Avacraft:
					{
						// Works like the Resources case, but the texture comes from the avacraft
						// utility, keyed by the full address.
						var texture = Ugc.Core.Utils.GetAvacraftTexture(m_Uri.OriginalString);
						if (texture != null)
						{
							base.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100, 0, SpriteMeshType.FullRect);
						}

						ImageLoaded(texture != null, callback, settings);
						break;
					}
				}
			}
		}

		private bool LoadLocalImage()
		{
			// Try as a sprite
			if (m_Uri.ImageType == ImageUri.eImageType.Sprite || m_Uri.ImageType == ImageUri.eImageType.NULL)
			{
				var sprite = Homebrew.Core.ResourceController.GetSpriteFromPath(m_Uri, out var packingTag);
				if (sprite != null)
				{
					SetSpriteInternal(sprite, packingTag, true, false);
					// Images loaded by uri have no type associated with them, so a sprite with a border
					// is switched from simple to sliced.
					if (sprite.border != Vector4.zero && type == Type.Simple)
					{
						type = Type.Sliced;
					}

					return true;
				}
			}

			if (m_Uri.ImageType == ImageUri.eImageType.WebPImage || m_Uri.ImageType == ImageUri.eImageType.NULL)
			{
				var webpImageSO = Homebrew.Core.ResourceController.GetWebPImageSOFromPath(m_Uri);
				if (webpImageSO != null)
				{
					SetLocalWebPImageInternal(webpImageSO, null, true, false);
					return this.sprite != null;
				}
			}

			if (m_Uri.ImageType == ImageUri.eImageType.SVG || m_Uri.ImageType == ImageUri.eImageType.NULL)
			{
				var svgSO = Homebrew.Core.ResourceController.GetSVGSOFromPath(m_Uri);
				if (svgSO != null)
				{
					SetLocalSVGInternal(svgSO, true, false);
					return (m_SVGHandler != null && m_SVGHandler.State == SVGHandler.eState.READY);
				}
			}

			return false;
		}

		/// <summary>
		/// Outside play mode or given null, it returns without calling back. The same item as now
		/// calls back true only when its thumbnail or dynamic sprite is ready, and otherwise waits
		/// on the load already running. A new item disposes the old source, shows the loading
		/// state, and loads through the atlas or directly.
		/// </summary>
		private void LoadImageInternal(IThumbnailItem item, Action<bool> callback, ImageSettings settings, bool disposeUri)
		{
			if (item == null || !Application.isPlaying)
			{
				return;
			}

			if (settings == null)
			{
				settings = DefaultImageSettings;
			}

			if (item == _item)
			{
				if (item.IsThumbnailLoaded || m_DynamicSprite != null)
				{
					callback.AttemptInvoke(true);
				}
			}
			else
			{
				Dispose(true, true, true, true, true, disposeUri);
				SetLoadingState(true, settings.HideWhenLoading);

				_item = item;
				if (!string.IsNullOrEmpty(settings.DynamicAtlasId))
				{
					var atlasHandler = Services.UIManager.DynamicSpriteAtlasManager.GetOrCreateAtlasHandler(settings.DynamicAtlasId, (Vector2?)null);
					m_DynamicSpriteLoadTask = atlasHandler.LoadItemThumbnail(_item, task =>
					{
						// Applies only the task this image is still waiting on.
						if (m_DynamicSpriteLoadTask != null && m_DynamicSpriteLoadTask == task)
						{
							if (task.Success)
							{
								SetDynamicSpriteInternal(task.Get(), false);
							}

							ImageLoaded(task.Success, callback, settings, setLoadingState: false);
						}
					}, settings.ShopItemThumbnailSize);
				}
				else
				{
					// This image is passed as the owner; Dispose releases it with
					// ReleaseThumbnailLock.
					_item.GetThumbnail(this, resultItem =>
					{
						if (_item != null && _item == resultItem)
						{
							var success = resultItem.Thumbnail != null;
							if (success)
							{
								// A new sprite is made from the whole thumbnail texture, at 100
								// pixels per unit with a centred pivot.
								base.sprite = Sprite.Create(resultItem.Thumbnail, new Rect(0, 0, resultItem.Thumbnail.width, resultItem.Thumbnail.height), new Vector2(0.5f, 0.5f), 100, 0, SpriteMeshType.FullRect);
							}

							ImageLoaded(success, callback, settings);
						}
					}, settings.ShopItemThumbnailSize);
				}
			}
		}

		/// <summary>
		/// Follows the same flow as the thumbnail overload for brand items. Null settings become a
		/// fresh ImageSettings, and the direct path calls CheckFade itself before ImageLoaded.
		/// </summary>
		private void LoadImageInternal(BrandItem item, Action<bool> callback, ImageSettings settings, bool disposeUri)
		{
			if (item == null || !Application.isPlaying)
			{
				return;
			}

			if (settings == null)
			{
				settings = new ImageSettings();
			}

			if (item == m_BrandItem)
			{
				if (item.Thumbnail != null || m_DynamicSprite != null)
				{
					callback.AttemptInvoke(true);
				}
			}
			else
			{
				Dispose(true, true, true, true, true, disposeUri);
				SetLoadingState(true, settings.HideWhenLoading);

				m_BrandItem = item;
				if (!string.IsNullOrEmpty(settings.DynamicAtlasId))
				{
					var atlasHandler = Services.UIManager.DynamicSpriteAtlasManager.GetOrCreateAtlasHandler(settings.DynamicAtlasId, (Vector2?)null);
					m_DynamicSpriteLoadTask = atlasHandler.LoadItemThumbnail(m_BrandItem, task =>
					{
						if (m_DynamicSpriteLoadTask != null && m_DynamicSpriteLoadTask == task)
						{
							if (task.Success)
							{
								SetDynamicSpriteInternal(task.Get(), false);
							}

							ImageLoaded(task.Success, callback, settings, setLoadingState: false);
						}
					});
				}
				else
				{
					m_BrandItem.LoadThumbnail(resultItem =>
					{
						if (m_BrandItem != null && m_BrandItem == resultItem)
						{
							var success = resultItem.Thumbnail != null;
							if (success)
							{
								base.sprite = Sprite.Create(resultItem.Thumbnail, new Rect(0, 0, resultItem.Thumbnail.width, resultItem.Thumbnail.height), new Vector2(0.5f, 0.5f), 100, 0, SpriteMeshType.FullRect);
							}

							CheckFade(settings.FadeIn);

							ImageLoaded(success, callback, settings);
						}
					}, this);
				}
			}
		}

		/// <summary>
		/// Releases everything tied to the current source: it stops the texture wait, clears the
		/// packing tag and frees the WebP texture. It also cancels the shop lookup, releases
		/// thumbnail, brand, SVG, profile and dynamic sprite holds, stops the loading state and
		/// blanks the sprite. The flags only choose which serialized fields, and whether m_Uri, are
		/// cleared. m_SkipAwakeSetup keeps a later Awake from reapplying the serialized source.
		/// </summary>
		public void Dispose(bool disposeSetSprite = true, bool disposeSetTexture = true, bool disposeSetWebP = true, bool disposeSetSVG = true, bool disposeSetUri = true, bool disposeUri = true)
		{
			m_SkipAwakeSetup = true;

			if (m_WaitForSpriteTextureCR != null)
			{
				StopCoroutine(m_WaitForSpriteTextureCR);
				m_WaitForSpriteTextureCR = null;
			}

			if (!string.IsNullOrEmpty(m_PackingTag))
			{
				m_PackingTag = "";
			}

			if (m_WebPImage != null && m_WebPImage.Texture != null)
			{
				m_WebPImage.DisposeTexture();
			}

			// Cancelling and nulling the future make its pending callback fail the identity check.
			if (m_FindShopItemFuture != null)
			{
				if (!m_FindShopItemFuture.IsCancelled)
				{
					m_FindShopItemFuture.AttemptCancel();
				}

				m_FindShopItemFuture = null;
			}

			if (_item != null)
			{
				_item.ReleaseThumbnailLock(this);
			}

			if (m_BrandItem != null)
			{
				m_BrandItem.UnloadThumbnail(this);
			}

			if (m_SVGHandler != null)
			{
				m_SVGHandler.Unload();
			}

			if (disposeSetSprite)
			{
				m_SetSprite = null;
			}

			if (disposeSetTexture)
			{
				m_SetTexture = null;
			}

			if (disposeSetWebP)
			{
				m_SetWebPImageSO = null;
			}

			if (disposeSetSVG)
			{
				m_SetSVGSO = null;
			}

			if (disposeSetUri)
			{
				m_SetUri = null;
			}

			SetLoadingState(false);

			if (disposeUri)
			{
				m_Uri = null;
			}

			_item = null;
			m_BrandItem = null;
			m_WebPImage = null;
			m_SVGHandler = null;

			// A held profile image is unloaded from the manager before its id is forgotten.
			if (!string.IsNullOrEmpty(m_ProfileUserId))
			{
				UnloadProfileImage(m_ProfileUserId);
				m_ProfileUserId = null;
			}

			m_ProfileLoadId = string.Empty;

			if (m_DynamicSpriteLoadTask != null)
			{
				m_DynamicSpriteLoadTask.Dispose();
			}

			// Unsubscribing here means later refreshes of the shared sprite no longer reach this
			// image.
			if (m_DynamicSprite != null)
			{
				m_DynamicSprite.ReleaseLock(this);
				m_DynamicSprite.SpriteRefreshedEventHandler -= OnDynamicSpriteRefreshed;
				m_DynamicSprite.SpriteLoadStateChangedEventHandler -= OnDynamicSpriteLoadStateChanged;
				m_DynamicSprite = null;
			}

			// Force update
			base.sprite = null;
			if (gameObject != null)
			{
				SetVerticesDirty();
			}
		}

		/// <summary>
		/// Calls the manager only when the service reference reports that it exists.
		/// </summary>
		private void UnloadProfileImage(string userId)
		{
			if (Services.Ref.ProfileImgManager.Exists)
			{
				Services.ProfileImgManager.Unload(this, userId);
			}
		}

		/// <summary>
		/// Starts from zero alpha and tweens to full over 0.25 seconds; the tween is kept so
		/// OnDestroy can kill it.
		/// </summary>
		private void CheckFade(bool fadeIn)
		{
			if (fadeIn)
			{
				color = new Color(color.r, color.g, color.b, 0f);
				m_fadeTween = this.DOFade(1f, .25f);
			}
		}

		/// <summary>
		/// Example: a RenderTexture set through SetTexture gives RawTexture, a Texture2D gives
		/// Sprite because it was wrapped in one, and an SVG gives SVG. Vertices and material are
		/// dirtied only when the mode changes.
		/// </summary>
		private void RefreshRenderType()
		{
			var newRenderType = m_GARRAREXImageType == eType.SVG
				? eRenderType.SVG
				: (m_GARRAREXImageType == eType.Texture && (!(m_SetTexture is Texture2D))
					? eRenderType.RawTexture
					: eRenderType.Sprite);

			if (m_RenderType != newRenderType)
			{
				m_RenderType = newRenderType;
				SetVerticesDirty();
				SetMaterialDirty();
			}
		}

		/// <summary>
		/// Returns (xMin, yMin, xMax, yMax) for the SVG mesh. x runs from the handler's Padding.x
		/// to 1 minus Padding.z of the width, and y from Padding.w to 1 minus Padding.y of the
		/// height. Example: rect x -50, width 100, Padding.x 0.1 and Padding.z 0.2 give x from -40
		/// to 30.
		/// </summary>
		private Vector4 GetSVGDrawingDimensions(bool shouldPreserveAspect = false)
		{
			var pixelAdjustedRect = GetPixelAdjustedRect();
			var padding = new Vector4(0, 0, 1, 1);
			var scale = rectTransform != null ? rectTransform.pivot : Vector2.zero;

			if (m_SVGHandler != null)
			{
				var paddingLeft = m_SVGHandler.Padding.x;
				var paddingRight = m_SVGHandler.Padding.y; // This is passed in as the complement -- lower-right corner as fraction from upper-right-corner of sprite rect
				var paddingTop = m_SVGHandler.Padding.w;
				var paddingBottom = m_SVGHandler.Padding.z; // This is passed in as the complement -- lower-right corner as fraction from upper-right-corner of sprite rect

				padding.x = paddingLeft;
				padding.y = paddingTop;
				padding.w = 1 - paddingRight;
				padding.z = 1 - paddingBottom;

				// Aspect is preserved using the handler's source aspect, and only when it is
				// non-zero.
				if (shouldPreserveAspect)
				{
					if (m_SVGHandler.SourceAspect.sqrMagnitude > 0.0f)
					{
						PreserveSpriteAspectRatio(ref pixelAdjustedRect, m_SVGHandler.SourceAspect);
					}
				}
			}

			// The height times pivot.y minus height times (1 - pivot.y) term equals height times
			// (2 pivot.y - 1): 0 at pivot 0.5, plus the height at 1, and minus the height at 0.
			return new Vector4(
				pixelAdjustedRect.x + pixelAdjustedRect.width * padding.x,
				(pixelAdjustedRect.height * scale.y + (-pixelAdjustedRect.height) * (1 - scale.y)) + pixelAdjustedRect.y + pixelAdjustedRect.height * padding.y,
				pixelAdjustedRect.x + pixelAdjustedRect.width * padding.z,
				(pixelAdjustedRect.height * scale.y + (-pixelAdjustedRect.height) * (1 - scale.y)) + pixelAdjustedRect.y + pixelAdjustedRect.height * padding.w);
		}

		private void SetCull(bool cull)
		{
			m_Cull = cull;
			CachedRenderer.cull = cull;
		}

		private CanvasRenderer CachedRenderer
		{
			get
			{
				if (m_CachedRenderer == null)
				{
					m_CachedRenderer = canvasRenderer;
				}

				return m_CachedRenderer;
			}
		}

		private Coroutine m_WaitForSpriteTextureCR;

		/// <summary>
		/// Polls once per frame until the sprite has a texture or has itself been destroyed. It
		/// then clears its handle and dirties the vertices so OnPopulateSprite runs again.
		/// </summary>
		private IEnumerator WaitForSpriteTexture(Sprite sprite)
		{
			while (sprite != null && sprite.texture == null)
			{
				yield return null;
			}

			m_WaitForSpriteTextureCR = null;
			SetVerticesDirty();
		}

		/// <summary>
		/// The fade, OnLoaded, the HideIfInvalid enable, the wrap mode, recording the sprite as
		/// serialized source and refreshing the render type all happen before the callback. The
		/// loading state is cleared after it, so IsLoading is still true inside the callback when
		/// setLoadingState is true.
		/// </summary>
		private void ImageLoaded(bool success, Action<bool> imageLoadedCallback, ImageSettings settings, bool setLoadingState = true)
		{
			CheckFade(settings.FadeIn);

			OnLoaded.AttemptInvoke(this);

			if (settings.HideIfInvalid)
			{
				enabled = success;
			}

			if (mainTexture != null)
			{
				// Clamp keeps a non-tiled image's edges from sampling the opposite side;
				// OnPopulateSprite sets Repeat again for tiled images.
				mainTexture.wrapMode = TextureWrapMode.Clamp;
			}

			if (sprite != null)
			{
				m_GARRAREXImageType = eType.Sprite;
				m_SetSprite = sprite;

				RefreshRenderType();
			}

			imageLoadedCallback.AttemptInvoke(success);

			if (setLoadingState)
			{
				SetLoadingState(false, settings.HideWhenLoading);
			}
		}

		/// <summary>
		/// m_SetSVGSO is cleared because the source is the web address, not an asset. SetAllDirty
		/// rebuilds layout, vertices and material for the new mesh.
		/// </summary>
		private void SVGLoaded(bool success, Action<bool> imageLoadedCallback = null, bool autohide = true)
		{
			if (success)
			{
				OnLoaded.AttemptInvoke(this);
				m_GARRAREXImageType = eType.SVG;
				m_SetSVGSO = null;

				RefreshRenderType();

				SetAllDirty();
			}

			imageLoadedCallback.AttemptInvoke(success);
			SetLoadingState(false, autohide);
		}

		/// <summary>
		/// Swaps in the atlas's new sprite without disposing, so the lock and subscriptions stay in
		/// place.
		/// </summary>
		private void OnDynamicSpriteRefreshed(DynamicSprite dynamicSprite)
		{
			base.sprite = dynamicSprite.Sprite;
			m_SetSprite = sprite;
		}

		private void OnDynamicSpriteLoadStateChanged(DynamicSprite dynamicSprite)
		{
			// Assume we're loading if there's no texture available
			SetLoadingState(dynamicSprite.Sprite == null, autohide: true);
		}

		#region Stability Test

		public StabilityTestData GetStabilityTestData()
		{
			var testData = new StabilityTestData
			{
				SetSprite = m_SetSprite,
				SetTexture = m_SetTexture,
				SetWebP = m_SetWebPImageSO,
				SetSVG = m_SetSVGSO,
				Item = _item,
				BrandItem = m_BrandItem,
				WebPImage = m_WebPImage,
				SVGHandler = m_SVGHandler
			};

			return testData;
		}

		/// <summary>
		/// Returns whether the WebP texture could be disposed, or false when no WebP image is held.
		/// </summary>
		public bool STABILISATION_TEST_DisposeWebP()
		{
			return m_WebPImage != null && m_WebPImage.AttemptDisposeTexture();
		}

		/// <summary>
		/// Runs a full Dispose, then returns true only if no WebP texture, item thumbnail or sprite
		/// remains.
		/// </summary>
		public bool STABILISATION_TEST_Dispose()
		{
			Dispose();

			if (m_WebPImage != null && m_WebPImage.Texture != null)
			{
				return false;
			}

			if (_item != null && _item.Thumbnail != null)
			{
				return false;
			}

			if (sprite != null)
			{
				return false;
			}

			return true;
		}

		#endregion
		
		#region Populate Mesh

		/// <summary>
		/// Prefers overrideSprite. With no sprite, the base Image mesh is used. A sprite whose
		/// texture is missing, such as one in an atlas not yet loaded, gets an empty mesh and a
		/// single wait coroutine that dirties the mesh once the texture appears.
		/// </summary>
		private void OnPopulateSprite(VertexHelper vh)
		{
			Sprite activeSprite = overrideSprite;
			if (activeSprite == null)
			{
				activeSprite = sprite;
			}

			if (activeSprite == null)
			{
				base.OnPopulateMesh(vh);
				return;
			}

			if (activeSprite.texture == null)
			{
				LogService.LogWarning(ZString.Format("The texture of the active sprite ({0}) is null! Possibly atlas have not loaded successfully.", activeSprite.name));
				if (m_WaitForSpriteTextureCR == null)
				{
					m_WaitForSpriteTextureCR = StartCoroutine(WaitForSpriteTexture(activeSprite));
				}

				vh.Clear();
				return;
			}

			// Fix texture wrap mode
			var expectedMode = type == Type.Tiled ? TextureWrapMode.Repeat : TextureWrapMode.Clamp;
			// Tiled images sample beyond 0..1 when uvRect repeats, which needs Repeat; every other
			// type uses Clamp.
			if (activeSprite.texture.wrapMode != expectedMode)
			{
				activeSprite.texture.wrapMode = expectedMode;
			}

			// The flip is applied before the rotation matrix is built, and that matrix turns UVs
			// about the centre of this rect.
			Vector4 uv = FlipUV(DataUtility.GetOuterUV(activeSprite), m_TextureUVFlipX, m_TextureUVFlipY);

			// Update Transform Matrix
			s_UVTransformMatrix = GetUVMatrix(m_TextureUVRotation, uv);

			switch (type)
			{
				case Type.Simple:

					if (!useSpriteMesh)
					{
						GenerateSimpleSprite(vh, uv, preserveAspect);
					}
					else
					{
						GenerateSprite(vh, activeSprite, preserveAspect);
					}

					break;

				case Type.Sliced:

					// Without a border, sliced draws like simple unless m_SlicedFillMethod is set;
					// in that case the base Image fillMethod and fillAmount decide the shape.
					if (!hasBorder)
					{
						if (m_SlicedFillMethod == eSlicedFillMethod.None)
						{
							if (!useSpriteMesh)
							{
								GenerateSimpleSprite(vh, uv, preserveAspect);
							}
							else
							{
								GenerateSprite(vh, activeSprite, preserveAspect);
							}
						}
						else
						{
							GenerateFilledSprite(vh, uv, preserveAspect);
						}

						break;
					}

					// Update Transform Matrix
					s_SliceUVIndexMatrix = GetSliceIndexMatrix(m_TextureUVRotation);

					// Inner UV, padding and border are flipped like the outer UV, so the slices
					// line up with the flipped texture.
					Vector4 innerUV = FlipUV(DataUtility.GetInnerUV(activeSprite), m_TextureUVFlipX, m_TextureUVFlipY);
					Vector4 padding = FlipUV(DataUtility.GetPadding(activeSprite), m_TextureUVFlipX, m_TextureUVFlipY);
					Vector4 border = FlipUV(activeSprite.border, m_TextureUVFlipX, m_TextureUVFlipY);

					// For display purposes only, fit the border so that it preserves the aspect ratio.
					// Based on smallest scaling factor.
					if (m_PreserveSliceAspect)
					{
						// Example: a 100x100 sprite shown 50 wide by 200 tall gives factors 2 and
						// 0.5, so the border is halved.
						var adjustedRect = GetPixelAdjustedRect();
						var scaleX = adjustedRect.height / activeSprite.rect.height;
						var scaleY = adjustedRect.width / activeSprite.rect.width;
						var smallestScalingFactor = Mathf.Min(scaleX, scaleY);
						border *= smallestScalingFactor;
					}

					var scratchPadding = padding;
					var scratchBorder = border;
					// Rotation moves each side's padding and border to the side the texture now
					// faces; Clockwise90 turns (x, y, z, w) into (y, z, w, x).
					switch (m_TextureUVRotation)
					{
						case eTextureUVRotation.Clockwise90:
							scratchPadding = new Vector4(padding.y, padding.z, padding.w, padding.x);
							scratchBorder = new Vector4(border.y, border.z, border.w, border.x);
							break;

						case eTextureUVRotation.Clockwise180:
							scratchPadding = new Vector4(padding.z, padding.w, padding.x, padding.y);
							scratchBorder = new Vector4(border.z, border.w, border.x, border.y);
							break;

						case eTextureUVRotation.Clockwise270:
							scratchPadding = new Vector4(padding.w, padding.x, padding.y, padding.z);
							scratchBorder = new Vector4(border.w, border.x, border.y, border.z);
							break;
					}

					GenerateSlicedSprite(vh, uv, innerUV, scratchPadding, scratchBorder);
					break;

				case Type.Tiled:

					GenerateTiledSprite(vh, activeSprite, preserveAspect);
					break;

				case Type.Filled:

					GenerateFilledSprite(vh, uv, preserveAspect);
					break;
			}
		}

		/// <summary>
		/// Scales the handler's mesh to the drawing rect; with no mesh, the cleared buffer stays
		/// empty.
		/// </summary>
		private void OnPopulateSVG(VertexHelper vh)
		{
			if (m_SVGHandler?.Mesh != null)
			{
				Vector4 drawingDimensions = GetSVGDrawingDimensions(preserveAspect);
				Vector3 scale = new Vector3(drawingDimensions.z - drawingDimensions.x, drawingDimensions.w - drawingDimensions.y, 1);
				m_SVGHandler.Mesh.PopulateVertexHelper(vh, scale, drawingDimensions, color);
			}
		}

		/// <summary>
		/// Draws m_SetTexture without a sprite. Tiled repeats the whole texture. Simple draws one
		/// quad with flipped UVs, and every other type does the same after a warning.
		/// </summary>
		private void OnPopulateRawTexture(VertexHelper vh)
		{
			var texture = mainTexture;

			if (texture == null)
			{
				base.OnPopulateMesh(vh);
				return;
			}

			// Fix texture wrap mode
			var expectedMode = type == Type.Tiled ? TextureWrapMode.Repeat : TextureWrapMode.Clamp;
			if (texture.wrapMode != expectedMode)
			{
				texture.wrapMode = expectedMode;
			}

			// The rotation centre is the middle of the full 0..1 range.
			s_UVTransformMatrix = GetUVMatrix(m_TextureUVRotation, new Vector4(0, 0, 1, 1));

			switch (type)
			{
				case Type.Simple:
					break;

				case Type.Sliced:
				default:
					LogService.LogWarning(ZString.Format("Unsupported Image Type {0} for RawTexture. Rendering as Type.Simple", type));
					break;

				case Type.Tiled:
					texture.wrapMode = TextureWrapMode.Repeat;
					GenerateTiledTexture(vh, texture, new Rect(0, 0, texture.width, texture.height), preserveAspect);
					return;
			}

			// Clamp by default
			texture.wrapMode = TextureWrapMode.Clamp;

			// Only non-tiled types reach here, and each draws one clamped quad.
			Vector4 drawingUv = FlipUV(new Vector4(0, 0, 1, 1), m_TextureUVFlipX, m_TextureUVFlipY);
			GenerateSimpleSprite(vh, drawingUv, preserveAspect);
		}

		/// <summary>
		/// Vertices go bottom-left, top-left, top-right, bottom-right; triangles (0, 1, 2) and (2,
		/// 3, 0) cover the quad, and UVs pass through the rotation matrix.
		/// </summary>
		private void GenerateSimpleSprite(VertexHelper vh, Vector4 outer, bool lPreserveAspect)
		{
			Vector4 v = GetDrawingDimensions(lPreserveAspect);
			var color32 = color;

			vh.Clear();
			vh.AddVert(new Vector3(v.x, v.y), color32, TransformUVPoint(new Vector2(outer.x, outer.y)));
			vh.AddVert(new Vector3(v.x, v.w), color32, TransformUVPoint(new Vector2(outer.x, outer.w)));
			vh.AddVert(new Vector3(v.z, v.w), color32, TransformUVPoint(new Vector2(outer.z, outer.w)));
			vh.AddVert(new Vector3(v.z, v.y), color32, TransformUVPoint(new Vector2(outer.z, outer.y)));

			vh.AddTriangle(0, 1, 2);
			vh.AddTriangle(2, 3, 0);
		}

		/// <summary>
		/// Uses the sprite's own tight mesh. Each vertex, in sprite units, is scaled by rect size
		/// over sprite bounds and shifted by the pivot difference. Example: bounds 2 units wide on
		/// a 200 pixel rect turn x 0.5 into 50 pixels before the shift.
		/// </summary>
		private void GenerateSprite(VertexHelper vh, Sprite activeSprite, bool lPreserveAspect)
		{
			var spriteImageSize = new Vector2(activeSprite.rect.width, activeSprite.rect.height);
			var spritePivot = activeSprite.pivot / spriteImageSize;
			var rectTransformPivot = rectTransform.pivot;

			var pixelAdjustedRect = GetPixelAdjustedRect();
			if (lPreserveAspect & spriteImageSize.sqrMagnitude > 0.0f)
			{
				PreserveSpriteAspectRatio(ref pixelAdjustedRect, spriteImageSize);
			}

			var rectTransformSize = new Vector2(pixelAdjustedRect.width, pixelAdjustedRect.height);
			var spriteBoundsSize = activeSprite.bounds.size;
			var offsetDelta = (rectTransformPivot - spritePivot) * rectTransformSize;

			//-- Create Sprite Quad from sprite mesh data -------------------------------------

			var color32 = color;

			vh.Clear();

			var vertices = activeSprite.vertices;
			var uvs = activeSprite.uv;
			for (int i = 0; i < vertices.Length; ++i)
			{
				var x = vertices[i].x / spriteBoundsSize.x * rectTransformSize.x - offsetDelta.x;
				var y = vertices[i].y / spriteBoundsSize.y * rectTransformSize.y - offsetDelta.y;
				vh.AddVert(new Vector3(x, y), color32, TransformUVPoint(new Vector2(uvs[i].x, uvs[i].y)));
			}

			var triangles = activeSprite.triangles;
			for (int i = 0; i < triangles.Length; i += 3)
			{
				vh.AddTriangle(triangles[i + 0], triangles[i + 1], triangles[i + 2]);
			}
		}

		/// <summary>
		/// Implements the base Image fill modes. Horizontal and Vertical shrink the quad and its
		/// UVs together, and the radial modes cut quads with RadialCut. Example: Horizontal, origin
		/// 0 and fillAmount 0.25 keep the left quarter, moving v.z a quarter of the way across and
		/// tx1 a quarter of the UV span.
		/// </summary>
		private void GenerateFilledSprite(VertexHelper toFill, Vector4 outer, bool preserveAspect)
		{
			// TransformUVPoint is applied in place on the shared s_Uv, so each quad must pass
			// through this exactly once.
			void AddRotatedQuad()
			{
				for (int i = 0; i < s_Uv.Length; i++)
				{
					s_Uv[i] = TransformUVPoint(s_Uv[i]);
				}

				AddQuad(toFill, s_Xy, color, s_Uv);
			}

			toFill.Clear();
			// Below 0.001, nothing is drawn.
			if (fillAmount < 0.001f)
			{
				return;
			}

			Vector4 v = GetDrawingDimensions(preserveAspect);
			UIVertex uiv = UIVertex.simpleVert;
			uiv.color = color;

			float tx0 = outer.x;
			float ty0 = outer.y;
			float tx1 = outer.z;
			float ty1 = outer.w;

			if (fillMethod == FillMethod.Horizontal || fillMethod == FillMethod.Vertical)
			{
				if (fillMethod == FillMethod.Horizontal)
				{
					float fill = (tx1 - tx0) * fillAmount;

					if (fillOrigin == 1)
					{
						v.x = v.z - (v.z - v.x) * fillAmount;
						tx0 = tx1 - fill;
					}
					else
					{
						v.z = v.x + (v.z - v.x) * fillAmount;
						tx1 = tx0 + fill;
					}
				}
				else if (fillMethod == FillMethod.Vertical)
				{
					float fill = (ty1 - ty0) * fillAmount;

					if (fillOrigin == 1)
					{
						v.y = v.w - (v.w - v.y) * fillAmount;
						ty0 = ty1 - fill;
					}
					else
					{
						v.w = v.y + (v.w - v.y) * fillAmount;
						ty1 = ty0 + fill;
					}
				}
			}

			s_Xy[0] = new Vector2(v.x, v.y);
			s_Xy[1] = new Vector2(v.x, v.w);
			s_Xy[2] = new Vector2(v.z, v.w);
			s_Xy[3] = new Vector2(v.z, v.y);

			s_Uv[0] = new Vector2(tx0, ty0);
			s_Uv[1] = new Vector2(tx0, ty1);
			s_Uv[2] = new Vector2(tx1, ty1);
			s_Uv[3] = new Vector2(tx1, ty0);

			// Radial modes apply only below full fill; at 1, the single quad at the end is used.
			if (fillAmount < 1f && fillMethod != FillMethod.Horizontal && fillMethod != FillMethod.Vertical)
			{
				if (fillMethod == FillMethod.Radial90)
				{
					if (RadialCut(s_Xy, s_Uv, fillAmount, fillClockwise, fillOrigin))
					{
						AddRotatedQuad();
						return;
					}
				}
				else if (fillMethod == FillMethod.Radial180)
				{
					// Radial180 draws two half quads. Origins 0 and 2 split left and right,
					// origins 1 and 3 split top and bottom, and each half gets its own share of
					// the fill. Example: clockwise with fillAmount 0.75 gives side 0 a share of
					// 1.5, clamped to 1, and side 1 a share of 0.5.
					for (int side = 0; side < 2; ++side)
					{
						int i = (fillOrigin > 1) ? 1 : 0;

						float ta0, ta1, ba0, ba1;

						if (fillOrigin == 0 || fillOrigin == 2)
						{
							ta0 = 0f;
							ta1 = 1f;
							if (side == i)
							{
								ba0 = 0f;
								ba1 = 0.5f;
							}
							else
							{
								ba0 = 0.5f;
								ba1 = 1f;
							}
						}
						else
						{
							ba0 = 0f;
							ba1 = 1f;
							if (side == i)
							{
								ta0 = 0.5f;
								ta1 = 1f;
							}
							else
							{
								ta0 = 0f;
								ta1 = 0.5f;
							}
						}

						s_Xy[0].x = Mathf.Lerp(v.x, v.z, ba0);
						s_Xy[1].x = s_Xy[0].x;
						s_Xy[2].x = Mathf.Lerp(v.x, v.z, ba1);
						s_Xy[3].x = s_Xy[2].x;

						s_Xy[0].y = Mathf.Lerp(v.y, v.w, ta0);
						s_Xy[1].y = Mathf.Lerp(v.y, v.w, ta1);
						s_Xy[2].y = s_Xy[1].y;
						s_Xy[3].y = s_Xy[0].y;

						s_Uv[0].x = Mathf.Lerp(tx0, tx1, ba0);
						s_Uv[1].x = s_Uv[0].x;
						s_Uv[2].x = Mathf.Lerp(tx0, tx1, ba1);
						s_Uv[3].x = s_Uv[2].x;

						s_Uv[0].y = Mathf.Lerp(ty0, ty1, ta0);
						s_Uv[1].y = Mathf.Lerp(ty0, ty1, ta1);
						s_Uv[2].y = s_Uv[1].y;
						s_Uv[3].y = s_Uv[0].y;

						float f = fillClockwise ? (fillAmount * 2f - side) : (fillAmount * 2f - (1 - side));

						if (RadialCut(s_Xy, s_Uv, Mathf.Clamp01(f), fillClockwise, ((side + fillOrigin + 3) % 4)))
						{
							AddRotatedQuad();
						}
					}

					return;
				}
				else if (fillMethod == FillMethod.Radial360)
				{
					// Radial360 draws four quarter quads: corner 0 bottom-left, 1 top-left, 2
					// top-right, 3 bottom-right. Each takes a quarter of the fill, offset by its
					// index from the origin. Example: clockwise, origin 0 and fillAmount 0.6 give
					// shares 2.4, 1.4, 0.4 and -0.6, clamped to 1, 1, 0.4 and 0, so the last
					// quarter is skipped.
					for (int corner = 0; corner < 4; ++corner)
					{
						float ta0, ta1, ba0, ba1;

						if (corner < 2)
						{
							ba0 = 0f;
							ba1 = 0.5f;
						}
						else
						{
							ba0 = 0.5f;
							ba1 = 1f;
						}

						if (corner == 0 || corner == 3)
						{
							ta0 = 0f;
							ta1 = 0.5f;
						}
						else
						{
							ta0 = 0.5f;
							ta1 = 1f;
						}

						s_Xy[0].x = Mathf.Lerp(v.x, v.z, ba0);
						s_Xy[1].x = s_Xy[0].x;
						s_Xy[2].x = Mathf.Lerp(v.x, v.z, ba1);
						s_Xy[3].x = s_Xy[2].x;

						s_Xy[0].y = Mathf.Lerp(v.y, v.w, ta0);
						s_Xy[1].y = Mathf.Lerp(v.y, v.w, ta1);
						s_Xy[2].y = s_Xy[1].y;
						s_Xy[3].y = s_Xy[0].y;

						s_Uv[0].x = Mathf.Lerp(tx0, tx1, ba0);
						s_Uv[1].x = s_Uv[0].x;
						s_Uv[2].x = Mathf.Lerp(tx0, tx1, ba1);
						s_Uv[3].x = s_Uv[2].x;

						s_Uv[0].y = Mathf.Lerp(ty0, ty1, ta0);
						s_Uv[1].y = Mathf.Lerp(ty0, ty1, ta1);
						s_Uv[2].y = s_Uv[1].y;
						s_Uv[3].y = s_Uv[0].y;

						float f = fillClockwise ? (fillAmount * 4f - ((corner + fillOrigin) % 4)) : (fillAmount * 4f - (3 - ((corner + fillOrigin) % 4)));
						if (RadialCut(s_Xy, s_Uv, Mathf.Clamp01(f), fillClockwise, ((corner + 2) % 4)))
						{
							AddRotatedQuad();
						}
					}

					return;
				}

				return;
			}

			// Full fill, Horizontal and Vertical end here with one quad.
			AddRotatedQuad();
		}

		/// <summary>
		/// Builds the nine-slice grid. s_VertScratch holds the padded outer edges and the border
		/// lines in x and y, s_UVScratch holds the matching outer and inner UVs, and each of the
		/// nine cells becomes a quad. Borders and padding are divided by pixelsPerUnit first. As in
		/// the filled path, a fillAmount below 0.001 draws nothing.
		/// </summary>
		private void GenerateSlicedSprite(VertexHelper vh, Vector4 outer, Vector4 inner, Vector4 padding, Vector4 border)
		{
			vh.Clear();
			if (fillAmount < 0.001f)
			{
				return;
			}

			Rect adjustedRect = GetPixelAdjustedRect();
			Vector4 adjustedBorders = GetAdjustedBorders(border / pixelsPerUnit, adjustedRect);
			padding = padding / pixelsPerUnit;

			s_VertScratch[0] = new Vector2(adjustedRect.x + padding.x, adjustedRect.y + padding.y);
			s_VertScratch[3] = new Vector2(adjustedRect.x + adjustedRect.width - padding.z, adjustedRect.y + adjustedRect.height - padding.w);

			s_VertScratch[1].x = adjustedRect.x + adjustedBorders.x;
			s_VertScratch[1].y = adjustedRect.y + adjustedBorders.y;

			s_VertScratch[2].x = adjustedRect.x + adjustedRect.width - adjustedBorders.z;
			s_VertScratch[2].y = adjustedRect.y + adjustedRect.height - adjustedBorders.w;

			s_UVScratch[0] = new Vector2(outer.x, outer.y);
			s_UVScratch[1] = new Vector2(inner.x, inner.y);
			s_UVScratch[2] = new Vector2(inner.z, inner.w);
			s_UVScratch[3] = new Vector2(outer.z, outer.w);

			// Despite its name, splitX is an x coordinate for Horizontal and a y coordinate for
			// Vertical. Example: origin 0, fillAmount 0.3 and edges at 0 and 100 give 30; origin 1
			// gives 70 and keeps the right side.
			float? splitX = null;
			switch (m_SlicedFillMethod)
			{
				case eSlicedFillMethod.Horizontal:
				{
					var fillOriginX = (fillOrigin == 0 ? fillAmount : (1 - fillAmount));
					splitX = fillOriginX * (s_VertScratch[3].x - s_VertScratch[0].x) + s_VertScratch[0].x;
					break;
				}

				case eSlicedFillMethod.Vertical:
				{
					var fillOriginY = (fillOrigin == 0 ? fillAmount : (1 - fillAmount));
					splitX = fillOriginY * (s_VertScratch[3].y - s_VertScratch[0].y) + s_VertScratch[0].y;
					break;
				}
			}

			for (int x = 0; x < 3; ++x)
			{
				int x2 = x + 1;

				for (int y = 0; y < 3; ++y)
				{
					int y2 = y + 1;

					// When fillCenter is off, the centre cell is skipped and a hollow frame is
					// drawn.
					if (!fillCenter && y == 1 && x == 1)
					{
						continue;
					}

					// Cells wholly on the empty side of the split are skipped; a cell crossing it
					// is clipped further down.
					if (splitX.HasValue)
					{
						switch (m_SlicedFillMethod)
						{
							case eSlicedFillMethod.Horizontal:
							{
								if (fillOrigin == 0 && s_VertScratch[x].x > splitX.Value)
								{
									continue;
								}

								if (fillOrigin == 1 && s_VertScratch[x2].x < splitX.Value)
								{
									continue;
								}
								break;
							}

							case eSlicedFillMethod.Vertical:
							{
								if (fillOrigin == 0 && s_VertScratch[y].y > splitX.Value)
								{
									continue;
								}

								if (fillOrigin == 1 && s_VertScratch[y2].y < splitX.Value)
								{
									continue;
								}
								break;
							}
						}
					}

					s_Xy[0] = new Vector2(s_VertScratch[x].x, s_VertScratch[y].y);
					s_Xy[1] = new Vector2(s_VertScratch[x].x, s_VertScratch[y2].y);
					s_Xy[2] = new Vector2(s_VertScratch[x2].x, s_VertScratch[y2].y);
					s_Xy[3] = new Vector2(s_VertScratch[x2].x, s_VertScratch[y].y);

					var uvX = x;
					var uvY = y;
					var uvX2 = x2;
					var uvY2 = y2;
					// For rotated UVs, the cell corner indices are rotated about (1.5, 1.5), the
					// centre of the 0..3 index grid, then rounded to remove float error. Example:
					// 90 degrees maps index (0, 0) to (3, 0).
					if (!s_SliceUVIndexMatrix.isIdentity)
					{
						var uv1 = s_SliceUVIndexMatrix.MultiplyPoint(new Vector2(x, y));
						var uv2 = s_SliceUVIndexMatrix.MultiplyPoint(new Vector2(x2, y2));
						uvX = Mathf.RoundToInt(uv1.x);
						uvY = Mathf.RoundToInt(uv1.y);
						uvX2 = Mathf.RoundToInt(uv2.x);
						uvY2 = Mathf.RoundToInt(uv2.y);
					}

					// For quarter turns the UV corners run in the other order, so the texture axes
					// swap relative to the vertex axes.
					switch (m_TextureUVRotation)
					{
						case eTextureUVRotation.Clockwise90:
						case eTextureUVRotation.Clockwise270:
							s_Uv[0] = new Vector2(s_UVScratch[uvX].x, s_UVScratch[uvY].y);
							s_Uv[1] = new Vector2(s_UVScratch[uvX2].x, s_UVScratch[uvY].y);
							s_Uv[2] = new Vector2(s_UVScratch[uvX2].x, s_UVScratch[uvY2].y);
							s_Uv[3] = new Vector2(s_UVScratch[uvX].x, s_UVScratch[uvY2].y);
							break;
						
						default:
							s_Uv[0] = new Vector2(s_UVScratch[uvX].x, s_UVScratch[uvY].y);
							s_Uv[1] = new Vector2(s_UVScratch[uvX].x, s_UVScratch[uvY2].y);
							s_Uv[2] = new Vector2(s_UVScratch[uvX2].x, s_UVScratch[uvY2].y);
							s_Uv[3] = new Vector2(s_UVScratch[uvX2].x, s_UVScratch[uvY].y);
							break;
					}

					if (splitX.HasValue)
					{
						switch (m_SlicedFillMethod)
						{
							case eSlicedFillMethod.Horizontal:
							{
								// Clip the quad at the fill split
								int outsideXIdx, outsideYIdx;
								// Example: a cell from x 20 to 40 with the split at 30 gives t
								// 0.5. The outside edge moves to 30, and its UV moves halfway
								// across the cell's UV span. With quarter turns, the UV axis that
								// varies along x is y, so y is interpolated instead.
								if (fillOrigin == 0)
								{
									if (s_VertScratch[x2].x <= splitX.Value)
									{
										break;
									}

									outsideXIdx = 2;
									outsideYIdx = 3;
								}
								else
								{
									if (s_VertScratch[x].x >= splitX.Value)
									{
										break;
									}

									outsideXIdx = 0;
									outsideYIdx = 1;
								}

								s_Xy[outsideXIdx].x = splitX.Value;
								s_Xy[outsideYIdx].x = splitX.Value;
								var t = (splitX.Value - s_VertScratch[x].x) / (s_VertScratch[x2].x - s_VertScratch[x].x);
								switch (m_TextureUVRotation)
								{
									case eTextureUVRotation.Clockwise90:
									case eTextureUVRotation.Clockwise270:
										s_Uv[outsideXIdx].y = s_Uv[0].y + (s_Uv[2].y - s_Uv[0].y) * t;
										s_Uv[outsideYIdx].y = s_Uv[outsideXIdx].y;
										break;

									default:
										s_Uv[outsideXIdx].x = s_Uv[0].x + (s_Uv[2].x - s_Uv[0].x) * t;
										s_Uv[outsideYIdx].x = s_Uv[outsideXIdx].x;
										break;
								}

								break;
							}

							case eSlicedFillMethod.Vertical:
							{
								// Clip the quad at the fill split
								int outsideXIdx, outsideYIdx;
								// Clips the same way along y; with quarter turns, the x UV is
								// interpolated instead.
								if (fillOrigin == 0)
								{
									if (s_VertScratch[y2].y <= splitX.Value)
									{
										break;
									}

									outsideXIdx = 1;
									outsideYIdx = 2;
								}
								else
								{
									if (s_VertScratch[y].y >= splitX.Value)
									{
										break;
									}

									outsideXIdx = 0;
									outsideYIdx = 3;
								}

								s_Xy[outsideXIdx].y = splitX.Value;
								s_Xy[outsideYIdx].y = splitX.Value;
								var t = (splitX.Value - s_VertScratch[y].y) / (s_VertScratch[y2].y - s_VertScratch[y].y);
								switch (m_TextureUVRotation)
								{
									case eTextureUVRotation.Clockwise90:
									case eTextureUVRotation.Clockwise270:
										s_Uv[outsideXIdx].x = s_Uv[0].x + (s_Uv[2].x - s_Uv[0].x) * t;
										s_Uv[outsideYIdx].x = s_Uv[outsideXIdx].x;
										break;

									default:
										s_Uv[outsideXIdx].y = s_Uv[0].y + (s_Uv[2].y - s_Uv[0].y) * t;
										s_Uv[outsideYIdx].y = s_Uv[outsideXIdx].y;
										break;
								}

								break;
							}
						}
					}

					// Sliced quads skip TransformUVPoint; their rotation comes from the index
					// matrix and the corner order.
					AddQuad(vh, s_Xy, color, s_Uv);
				}
			}
		}

		/// <summary>
		/// An empty uvRect or a missing texture leaves the mesh empty; otherwise the sprite's pixel
		/// rect within its texture is tiled.
		/// </summary>
		private void GenerateTiledSprite(VertexHelper vh, Sprite activeSprite, bool preserveAspect)
		{
			vh.Clear();
			if (m_UVRect.width <= 0.0f || m_UVRect.height <= 0.0f)
			{
				// Empty UV space
				return;
			}

			Texture tex = activeSprite.texture;
			if (tex == null)
			{
				// Empty texture
				return;
			}

			Rect spriteRect = activeSprite.rect;
			GenerateTiledTexture(vh, tex, spriteRect, preserveAspect);
		}

		/// <summary>
		/// Tiles the sprite's rect across the drawing rect as uvRect describes. A sprite covering
		/// its whole texture, with no flip or rotation, gets one quad with uvRect as its UVs and
		/// relies on Repeat wrap. Otherwise each tile is its own clipped quad.
		/// </summary>
		private void GenerateTiledTexture(VertexHelper vh, Texture texture, Rect spriteRect, bool preserveAspect)
		{
			vh.Clear();

			Rect adjustedRect = GetPixelAdjustedRect();
			if (preserveAspect)
			{
				PreserveSpriteAspectRatio(ref adjustedRect, new Vector2(spriteRect.width * m_UVRect.width, spriteRect.height * m_UVRect.height));
			}

			float invSpriteTexWidth = texture.texelSize.x;
			float invSpriteTexHeight = texture.texelSize.y;

			// Texture size times texel size, which equals 1 up to float rounding.
			float texUvWidth = texture.width * invSpriteTexWidth;
			float texUvHeight = texture.height * invSpriteTexHeight;

			if (spriteRect.x == 0.0f && spriteRect.y == 0.0f
				&& Mathf.Approximately(spriteRect.width, texture.width)
				&& Mathf.Approximately(spriteRect.height, texture.height)
				&& !m_TextureUVFlipX && !m_TextureUVFlipY
				&& m_TextureUVRotation == eTextureUVRotation.None)
			{
				Vector4 rV2 = new Vector4(adjustedRect.x, adjustedRect.y, adjustedRect.x + adjustedRect.width, adjustedRect.y + adjustedRect.height);
				Vector4 rV4 = FlipUV(new Vector4(m_UVRect.xMin, m_UVRect.yMin, m_UVRect.xMax, m_UVRect.yMax), m_TextureUVFlipX, m_TextureUVFlipY);
				vh.AddVert(new Vector3(rV2.x, rV2.y), color, TransformUVPoint(new Vector2(rV4.x * texUvWidth, rV4.y * texUvHeight)));
				vh.AddVert(new Vector3(rV2.x, rV2.w), color, TransformUVPoint(new Vector2(rV4.x * texUvWidth, rV4.w * texUvHeight)));
				vh.AddVert(new Vector3(rV2.z, rV2.w), color, TransformUVPoint(new Vector2(rV4.z * texUvWidth, rV4.w * texUvHeight)));
				vh.AddVert(new Vector3(rV2.z, rV2.y), color, TransformUVPoint(new Vector2(rV4.z * texUvWidth, rV4.y * texUvHeight)));
				vh.AddTriangle(0, 1, 2);
				vh.AddTriangle(2, 3, 0);
			}
			else
			{
				// Work in terms of normalized UV coordinates.
				Vector4 normalizedUvSpriteRect = new Vector4(
					spriteRect.x * invSpriteTexWidth,
					spriteRect.y * invSpriteTexHeight,
					spriteRect.xMax * invSpriteTexWidth,
					spriteRect.yMax * invSpriteTexHeight);

				// Pixels per repeat. Example: a 300 pixel wide rect with uvRect width 3 gives 100
				// pixel tiles.
				float repeatUnitWidth = adjustedRect.width / m_UVRect.width;
				float repeatUnitHeight = adjustedRect.height / m_UVRect.height;

				// Fractional start within a tile. Example: uvRect x 1.25 gives 0.25, and -0.25
				// becomes 0.75 below.
				var uvMinSprite = new Vector2(m_UVRect.x % 1.0f, m_UVRect.y % 1.0f);
				// Negative value in the modulo returns negative values, so just add 1 to wrap around, >= 0 will just follow standard modulo behavior.
				if (uvMinSprite.x < 0.0f)
				{
					uvMinSprite.x = 1.0f + uvMinSprite.x;
				}

				if (uvMinSprite.y < 0.0f)
				{
					uvMinSprite.y = 1.0f + uvMinSprite.y;
				}

				// Tiles start this far before the rect edge; the Max and Min clamps below trim the
				// first and last tile to the rect.
				Vector2 repeatOffset = new Vector2(repeatUnitWidth * uvMinSprite.x, repeatUnitHeight * uvMinSprite.y);

				Vector2 tileScale = new Vector2(
					normalizedUvSpriteRect.x + (normalizedUvSpriteRect.z - normalizedUvSpriteRect.x) * uvMinSprite.x,
					normalizedUvSpriteRect.y + (normalizedUvSpriteRect.w - normalizedUvSpriteRect.y) * uvMinSprite.y);

				normalizedUvSpriteRect = FlipUV(normalizedUvSpriteRect, m_TextureUVFlipX, m_TextureUVFlipY);

				int vCount = 0;
				// Rows needed to cover the height plus the start offset. Example: height 2.5 and
				// offset 0 give 3 rows. The last row's ratio of 0.5 then lerps its top UV halfway,
				// so only half the sprite shows there.
				for (int y = 0; y < Mathf.CeilToInt(m_UVRect.height + uvMinSprite.y); ++y)
				{
					Vector4 adjustedUvRect = new Vector4();

					var tilePos = adjustedRect.y - repeatOffset.y + repeatUnitHeight * y;
					adjustedUvRect.y = Mathf.Max(tilePos, adjustedRect.yMin);
					adjustedUvRect.w = Mathf.Min(tilePos + repeatUnitHeight, adjustedRect.yMax);

					var textCoordSW = normalizedUvSpriteRect;
					if (y == 0 && uvMinSprite.y > 0.0f)
					{
						textCoordSW.y += tileScale.y * (!m_TextureUVFlipY ? 1 : -1);
					}

					if (y == Mathf.CeilToInt(m_UVRect.height + uvMinSprite.y) - 1)
					{
						var tileYRatio = (m_UVRect.height % 1.0f + (uvMinSprite.y % 1.0f)) % 1.0f; // Handle negative values
						if (tileYRatio - 0.0001f > 0.0f)
						{
							textCoordSW.w = Mathf.Lerp(textCoordSW.y, textCoordSW.w, tileYRatio);
						}
					}

					for (int x = 0; x < Mathf.CeilToInt(m_UVRect.width + uvMinSprite.x); ++x)
					{
						var tilePos2 = adjustedRect.x - repeatOffset.x + repeatUnitWidth * x;
						adjustedUvRect.x = Mathf.Max(tilePos2, adjustedRect.xMin);
						adjustedUvRect.z = Mathf.Min(tilePos2 + repeatUnitWidth, adjustedRect.xMax);

						textCoordSW.x = normalizedUvSpriteRect.x;
						if (x == 0 && uvMinSprite.x > 0.0f)
						{
							textCoordSW.x += tileScale.x * (!m_TextureUVFlipX ? 1 : -1);
						}

						if (x == Mathf.CeilToInt(m_UVRect.width + uvMinSprite.x) - 1)
						{
							var tileXRatio = (m_UVRect.width % 1.0f + (uvMinSprite.x % 1.0f)) % 1.0f; // Handle negative values
							if (tileXRatio - 0.0001f > 0.0f)
							{
								textCoordSW.z = Mathf.Lerp(textCoordSW.x, textCoordSW.z, tileXRatio);
							}
						}

						vh.AddVert(new Vector3(adjustedUvRect.x, adjustedUvRect.y), color, TransformUVPoint(new Vector2(textCoordSW.x * texUvWidth, textCoordSW.y * texUvHeight)));
						vh.AddVert(new Vector3(adjustedUvRect.x, adjustedUvRect.w), color, TransformUVPoint(new Vector2(textCoordSW.x * texUvWidth, textCoordSW.w * texUvHeight)));
						vh.AddVert(new Vector3(adjustedUvRect.z, adjustedUvRect.w), color, TransformUVPoint(new Vector2(textCoordSW.z * texUvWidth, textCoordSW.w * texUvHeight)));
						vh.AddVert(new Vector3(adjustedUvRect.z, adjustedUvRect.y), color, TransformUVPoint(new Vector2(textCoordSW.z * texUvWidth, textCoordSW.y * texUvHeight)));

						// Each tile adds four vertices, so vCount is the base index for the
						// current tile's triangles.
						vh.AddTriangle(vCount, vCount + 1, vCount + 2);
						vh.AddTriangle(vCount + 2, vCount + 3, vCount);

						vCount = vCount + 4;
					}
				}
			}
		}

		/// <summary>
		/// Adds the four vertices as given, plus two triangles based on the vertex count before the
		/// call, so it appends to whatever the helper already holds.
		/// </summary>
		static void AddQuad(VertexHelper vertexHelper, Vector3[] quadPositions, Color32 color, Vector3[] quadUVs)
		{
			int startIndex = vertexHelper.currentVertCount;

			for (int i = 0; i < 4; ++i)
			{
				vertexHelper.AddVert(quadPositions[i], color, quadUVs[i]);
			}

			vertexHelper.AddTriangle(startIndex, startIndex + 1, startIndex + 2);
			vertexHelper.AddTriangle(startIndex + 2, startIndex + 3, startIndex + 0);
		}

		/// <summary>
		/// Cuts one quad down to a quarter-circle sector for radial fills, editing xy and uv by the
		/// same factors so the texture follows the shape. fill maps to 0..90 degrees; for example,
		/// 0.5 gives 45 degrees, where cos equals sin. Returns false when nothing should be drawn,
		/// and true when the quad, cut or whole, should be added.
		/// </summary>
		static bool RadialCut(Vector3[] xy, Vector3[] uv, float fill, bool invert, int corner)
		{
			// Nothing to fill
			if (fill < 0.001f)
			{
				return false;
			}

			// Even corners invert the fill direction
			if ((corner & 1) == 1)
			{
				invert = !invert;
			}

			// Nothing to adjust
			if (!invert && fill > 0.999f)
			{
				return true;
			}

			// Convert 0-1 value into 0 to 90 degrees angle in radians
			float angle = Mathf.Clamp01(fill);
			if (invert)
			{
				angle = 1f - angle;
			}

			angle *= Mathf.PI * 0.5f;

			// Calculate the effective X and Y factors
			float cos = Mathf.Cos(angle);
			float sin = Mathf.Sin(angle);

			RadialCut(xy, cos, sin, invert, corner);
			RadialCut(uv, cos, sin, invert, corner);
			return true;
		}

		/// <summary>
		/// ni, oi and pi are the quad corners after, opposite and before corner. Dividing the
		/// smaller of cos and sin by the larger slides one vertex along an edge onto the sector's
		/// line, and the final assignment moves the neighbouring vertex to match.
		/// </summary>
		static void RadialCut(Vector3[] xy, float cos, float sin, bool invert, int corner)
		{
			int ni = (corner + 1) % 4;
			int oi = (corner + 2) % 4;
			int pi = (corner + 3) % 4;

			// Even corners are invisible if too far in one direction or the other
			if ((corner & 1) == 1)
			{
				if (sin > cos)
				{
					cos /= sin;
					sin = 1f;
					if (invert)
					{
						xy[ni].x = Mathf.Lerp(xy[corner].x, xy[oi].x, cos);
						xy[oi].x = xy[ni].x;
					}
				}
				else if (cos > sin)
				{
					sin /= cos;
					cos = 1f;
					if (!invert)
					{
						xy[oi].y = Mathf.Lerp(xy[corner].y, xy[oi].y, sin);
						xy[pi].y = xy[oi].y;
					}
				}
				else
				{
					cos = 1f;
					sin = 1f;
				}

				if (!invert)
				{
					xy[pi].x = Mathf.Lerp(xy[corner].x, xy[oi].x, cos);
				}
				else
				{
					xy[ni].y = Mathf.Lerp(xy[corner].y, xy[oi].y, sin);
				}
			}
			// Odd corners are invisible if not far enough over on the y-axis
			else
			{
				if (cos > sin)
				{
					sin /= cos;
					cos = 1f;
					if (!invert)
					{
						xy[ni].y = Mathf.Lerp(xy[corner].y, xy[oi].y, sin);
						xy[oi].y = xy[ni].y;
					}
				}
				else if (sin > cos)
				{
					cos /= sin;
					sin = 1f;
					if (invert)
					{
						xy[oi].x = Mathf.Lerp(xy[corner].x, xy[oi].x, cos);
						xy[pi].x = xy[oi].x;
					}
				}
				else
				{
					cos = 1f;
					sin = 1f;
				}

				if (invert)
				{
					xy[pi].y = Mathf.Lerp(xy[corner].y, xy[oi].y, sin);
				}
				else
				{
					xy[ni].x = Mathf.Lerp(xy[corner].x, xy[oi].x, cos);
				}
			}
		}

		/// <summary>
		/// Fits borders to the drawn rect. On each axis it first scales them by adjusted size over
		/// RectTransform size, then shrinks the pair proportionally if together they exceed the
		/// size. Example: width 50 with borders 40 and 40 gives ratio 0.625 and borders of 25 and
		/// 25.
		/// </summary>
		private Vector4 GetAdjustedBorders(Vector4 border, Rect adjustedRect)
		{
			var originalRect = rectTransform.rect;

			for (int i = 0; i <= 1; i++)
			{
				if (originalRect.size[i] != 0)
				{
					float borderScaleRatio = adjustedRect.size[i] / originalRect.size[i];
					border[i] *= borderScaleRatio;
					border[i + 2] *= borderScaleRatio;
				}

				float combinedBorders = border[i] + border[i + 2];
				if (adjustedRect.size[i] < combinedBorders && combinedBorders != 0)
				{
					float borderScaleRatio = adjustedRect.size[i] / combinedBorders;
					border[i] *= borderScaleRatio;
					border[i + 2] *= borderScaleRatio;
				}
			}

			return border;
		}

		/// <summary>
		/// Returns the drawing rect as (xMin, yMin, xMax, yMax), inset by the sprite's padding as a
		/// fraction of its pixel size. Example: a 100x100 sprite with left padding 10 moves xMin a
		/// tenth of the rect width inward. Without a sprite, the main texture's size is used.
		/// </summary>
		private Vector4 GetDrawingDimensions(bool shouldPreserveAspect)
		{
			var activeSprite = overrideSprite != null ? overrideSprite : sprite;
			var padding = activeSprite == null ? Vector4.zero : DataUtility.GetPadding(activeSprite);

			var spriteSize = activeSprite == null
				? new Vector2(mainTexture.width, mainTexture.height)
				: activeSprite.rect.size;

			var pixelAdjustedRect = GetPixelAdjustedRect();
			var w = Mathf.RoundToInt(spriteSize.x);
			var h = Mathf.RoundToInt(spriteSize.y);

			var r = new Vector4(padding.x / w, padding.y / h, (w - padding.z) / w, (h - padding.w) / h);

			if (shouldPreserveAspect && spriteSize.sqrMagnitude > 0.0f)
			{
				PreserveSpriteAspectRatio(ref pixelAdjustedRect, spriteSize);
			}

			return new Vector4(
				pixelAdjustedRect.x + pixelAdjustedRect.width * r.x,
				pixelAdjustedRect.y + pixelAdjustedRect.height * r.y,
				pixelAdjustedRect.x + pixelAdjustedRect.width * r.z,
				pixelAdjustedRect.y + pixelAdjustedRect.height * r.w
			);
		}

		/// <summary>
		/// Shrinks the rect along one axis to the sprite's ratio, sliding it by the pivot. Example:
		/// a 200x100 sprite in a 100x100 rect with pivot y 0.5 gets height 50 and y raised by 25.
		/// </summary>
		private void PreserveSpriteAspectRatio(ref Rect rect, Vector2 spriteSize)
		{
			var spriteRatio = spriteSize.x / spriteSize.y;
			var rectRatio = rect.width / rect.height;

			if (spriteRatio > rectRatio)
			{
				var oldHeight = rect.height;
				rect.height = rect.width * (1.0f / spriteRatio);
				rect.y += (oldHeight - rect.height) * rectTransform.pivot.y;
			}
			else
			{
				var oldWidth = rect.width;
				rect.width = rect.height * spriteRatio;
				rect.x += (oldWidth - rect.width) * rectTransform.pivot.x;
			}
		}

		/// <summary>
		/// Returns the centred UV window that crops a source to the target's aspect. Example: a
		/// 200x100 source in a 100x100 target gives scale 0.5, width 0.5 and x 0.25; in a 400x100
		/// target it gives scale 2, height 0.5 and y 0.25. Ratios within 0.001 of each other return
		/// the full rect.
		/// </summary>
		public static Rect GetEnvelopedUVRect(Vector2 sourceSize, Vector2 targetSize)
		{
			// This is aspect ratio of sprite we are rendering into this control (including any repeats).
			Rect uvRect = new Rect(0, 0, 1, 1);
			float sourceRatio = sourceSize.x / sourceSize.y;
			float destinationRatio = targetSize.x / targetSize.y;
			if (Mathf.Abs(sourceRatio - destinationRatio) < 0.001f)
			{
				return uvRect;
			}

			float scale = destinationRatio / sourceRatio;
			if (scale > 1)
			{
				uvRect.height = 1.0f / scale;
				uvRect.y = (1.0f - uvRect.height) / 2.0f;
			}
			else
			{
				uvRect.width = 1.0f * scale;
				uvRect.x = (1.0f - uvRect.width) / 2.0f;
			}

			return uvRect;
		}

		/// <summary>
		/// Builds a matrix that rotates UVs about the centre of the uv rect. Read right to left, it
		/// moves the centre to the origin, divides by the rect's normalised size, rotates,
		/// multiplies back and moves back, so the turn happens where the rect is square. For a full
		/// 0..1 square the scales cancel, leaving a plain rotation about (0.5, 0.5).
		/// </summary>
		private static Matrix4x4 GetUVMatrix(eTextureUVRotation rotation, Vector4 uv)
		{
			// Compute Texture Rotation
			int rotationAmount = 0;
			switch (rotation)
			{
				default:
					return Matrix4x4.identity;

				case eTextureUVRotation.Clockwise90:
					rotationAmount = 90;
					break;

				case eTextureUVRotation.Clockwise180:
					rotationAmount = 180;
					break;

				case eTextureUVRotation.Clockwise270:
					rotationAmount = 270;
					break;
			}

			Vector2 rotationCenter = new Vector2(uv.x + (uv.z - uv.x) / 2.0f, uv.y + (uv.w - uv.y) / 2.0f);
			var normalizedScale = new Vector2(uv.z - uv.x, uv.w - uv.y).normalized;

			return (Matrix4x4.Translate(rotationCenter) * Matrix4x4.Scale(normalizedScale) * Matrix4x4.Rotate(Quaternion.Euler(0, 0, rotationAmount)) * Matrix4x4.Scale(new Vector2(1.0f / normalizedScale.x, 1.0f / normalizedScale.y)) * Matrix4x4.Translate(-rotationCenter));
		}

		/// <summary>
		/// Rotates nine-slice cell indices about the middle of the 0..3 grid. None returns
		/// identity, which GenerateSlicedSprite checks to skip the remapping.
		/// </summary>
		private static Matrix4x4 GetSliceIndexMatrix(eTextureUVRotation rotation)
		{
			// Compute Texture Rotation
			int rotationAmount = 0;
			switch (rotation)
			{
				default:
					return Matrix4x4.identity;

				case eTextureUVRotation.Clockwise90:
					rotationAmount = 90;
					break;

				case eTextureUVRotation.Clockwise180:
					rotationAmount = 180;
					break;

				case eTextureUVRotation.Clockwise270:
					rotationAmount = 270;
					break;
			}

			Vector2 rotationCenter = new Vector2(1.5f, 1.5f);

			return (Matrix4x4.Translate(rotationCenter) * Matrix4x4.Rotate(Quaternion.Euler(0, 0, rotationAmount)) * Matrix4x4.Translate(-rotationCenter));
		}

		/// <summary>
		/// Applies the rotation matrix last stored by a populate call; the identity matrix returns
		/// the point unchanged.
		/// </summary>
		private static Vector2 TransformUVPoint(Vector2 point)
		{
			if (s_UVTransformMatrix.isIdentity)
			{
				return point;
			}

			return s_UVTransformMatrix.MultiplyPoint(point);
		}

		#endregion
	}
}
