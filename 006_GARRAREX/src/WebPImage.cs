using System;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.Containers;
using GARRAREX.Data.Resources;
using GARRAREX.Graphics.Decoding;
using Unity.Collections;
using UnityEngine;
using Image = GARRAREX.Graphics.WebP.Image;

/// <summary>
/// One WebP image for the UI, by URL (fetched through the resource manager, which decodes it into
/// a texture) or from a packaged WebPImageSO (decoded here). LoadImage starts the load and calls
/// back with the outcome; Texture and Sprite are set once the state is READY.
/// </summary>
public class WebPImage
{
	public enum eState
	{
		NONE,
		LOADING,
		READY,
		FAILED
	}

	private readonly WebPImageSO m_LocalFile;
	private Future<Texture2D> m_Request;
	private Sprite m_Sprite;

	public WebPImage(string lUrl, bool lPreCache = false, int lVersion = ResourceOptions.ANY_VERSION)
	{
		URL = lUrl;
		Options = ImageOptions.Default();
		Options.SetVersion(lVersion);
		Options.SetPreCache(lPreCache);
	}

	/// <summary>
	/// By URL, decoded no larger than lMaxSize allows.
	/// </summary>
	public WebPImage(string lUrl, bool lPreCache, WebPImageManager.MaxWebPSize lMaxSize)
		: this(lUrl, lPreCache)
	{
		Options.SetScaleHint(WebPImageManager.GetScaleHint(lMaxSize));
	}

	public WebPImage(WebPImageSO lLocalFile)
	{
		m_LocalFile = lLocalFile;
		URL = lLocalFile != null ? lLocalFile.name : string.Empty;
		Options = ImageOptions.Default();
	}

	public string URL { get; }

	public ImageOptions Options { get; }

	/// <summary>
	/// The packaged image this one decodes, or null for one loaded by URL.
	/// </summary>
	public WebPImageSO LocalFile => m_LocalFile;

	public eState State { get; private set; } = eState.NONE;

	public Texture2D Texture { get; private set; }

	public Sprite Sprite
	{
		get
		{
			if (m_Sprite == null && Texture != null)
			{
				m_Sprite = Sprite.Create(Texture, new Rect(0, 0, Texture.width, Texture.height), new Vector2(0.5f, 0.5f), 100, 0, SpriteMeshType.FullRect);
			}
			return m_Sprite;
		}
	}

	/// <summary>
	/// Loads the image: a packaged one at once, one by URL through the resource manager. The callback
	/// gets true and this image once it is READY, false once it FAILED.
	/// </summary>
	public void LoadImage(Action<bool, WebPImage> lCallback = null)
	{
		if (m_LocalFile != null)
		{
			bool lLoaded = LoadLocal();
			lCallback?.Invoke(lLoaded, this);
			return;
		}

		IResourceManager lResources = ServiceLocator.Instance != null && ServiceLocator.Instance.HasService<IResourceManager>() ? ServiceLocator.Instance.GetInstance<IResourceManager>() : null;
		if (string.IsNullOrEmpty(URL) || lResources == null)
		{
			State = eState.FAILED;
			lCallback?.Invoke(false, this);
			return;
		}

		State = eState.LOADING;
		string lUrl = Globals.EvaluateCDNUrl(URL);
		// An image the manager holds already answers inside Get, before its request is kept here.
		m_Request = null;
		m_Request = lResources.Get<Texture2D>(lUrl, Options, lFuture =>
		{
			if (m_Request != null && m_Request != lFuture)
			{
				return;
			}
			if (lFuture.IsSuccess && lFuture.Get() != null)
			{
				Texture = lFuture.Get();
				m_Sprite = null;
				State = eState.READY;
				lCallback?.Invoke(true, this);
			}
			else
			{
				State = eState.FAILED;
				lCallback?.Invoke(false, this);
			}
		});
	}

	/// <summary>
	/// Decodes the packaged image now; false (and FAILED) when there is none or it is not WebP.
	/// </summary>
	public bool LoadLocal()
	{
		if (m_LocalFile == null || m_LocalFile.Bytes == null || m_LocalFile.Bytes.Length == 0)
		{
			State = eState.FAILED;
			return false;
		}

		using (var lInput = new NativeBuffer(m_LocalFile.Bytes, Allocator.Persistent))
		{
			var lDecode = new WebPDecodeTask(lInput, new WebPDecodeTask.Options
			{
				m_ReducedColorRange = Options.ColorRangeHint == ImageOptions.ColorRange.REDUCED,
				m_ReducedScale = Options.ScaleHint != ImageOptions.Scale.FULL,
				m_FlipVertical = true,
			}, URL);
			lDecode.Execute();
			if (!lDecode.IsSuccess || lDecode.Get() == null)
			{
				State = eState.FAILED;
				return false;
			}

			using (Image lImage = lDecode.Get())
			{
				var lTexture = new Texture2D(lImage.m_Width, lImage.m_Height, lImage.m_Format, false);
				lTexture.LoadRawTextureData(lImage.m_Data.GetPtr(), lImage.m_Data.GetCapcity());
				lTexture.Apply(false, true);
				lTexture.name = URL;
				Texture = lTexture;
			}
		}
		m_Sprite = null;
		State = eState.READY;
		return true;
	}

	/// <summary>
	/// Lets go of the texture: one from the resource manager goes back to it, a decoded one is
	/// destroyed. The image can be loaded again.
	/// </summary>
	public void DisposeTexture()
	{
		AttemptDisposeTexture();
	}

	/// <summary>
	/// DisposeTexture; false when there was no texture.
	/// </summary>
	public bool AttemptDisposeTexture()
	{
		m_Request = null;
		if (Texture == null)
		{
			State = eState.NONE;
			return false;
		}

		if (m_LocalFile == null && ServiceLocator.Instance != null && ServiceLocator.Instance.HasService<IResourceManager>())
		{
			ServiceLocator.Instance.GetInstance<IResourceManager>().Release(Texture);
		}
		else
		{
			UnityEngine.Object.Destroy(Texture);
		}
		if (m_Sprite != null)
		{
			UnityEngine.Object.Destroy(m_Sprite);
		}
		Texture = null;
		m_Sprite = null;
		State = eState.NONE;
		return true;
	}
}
