using System;
using System.Collections.Generic;
using GARRAREX;

/// <summary>
/// The extra images of an item (an apartment's or a bundle's pictures), by URL: each loads once as a
/// WebPImage for the owners that ask for it, and the textures go when the last owner unloads them.
/// </summary>
public class AdditionalImageData
{
	private readonly HashSet<object> m_Owners = new HashSet<object>();

	/// <summary>The images' addresses; the first is the main image.</summary>
	public List<string> ImageURLList { get; } = new List<string>();

	/// <summary>One image per address, in the same order.</summary>
	public List<WebPImage> ImageList { get; } = new List<WebPImage>();

	/// <summary>Content paths become CDN addresses; full addresses are kept as they are.</summary>
	public AdditionalImageData(IEnumerable<string> images)
	{
		foreach (string image in images)
		{
			ImageURLList.Add(ToURL(image));
			ImageList.Add(new WebPImage(ImageURLList[ImageURLList.Count - 1]));
		}
	}

	public void LoadMainImage(Action<bool, WebPImage> callback, object owner = null)
	{
		LoadImage(0, callback, owner);
	}

	/// <summary>Loads the image at the index; an index out of range calls back false.</summary>
	public void LoadImage(int index, Action<bool, WebPImage> callback, object owner = null)
	{
		if (index < 0 || index >= ImageList.Count)
		{
			callback?.Invoke(false, null);
			return;
		}

		AddOwner(owner);
		Load(ImageList[index], callback);
	}

	/// <summary>Loads every image, calling back once for each.</summary>
	public void LoadAllImages(Action<bool, WebPImage> callback, object owner = null)
	{
		AddOwner(owner);
		foreach (WebPImage image in ImageList)
		{
			Load(image, callback);
		}
	}

	/// <summary>Loads an image from another address, one not kept in the list.</summary>
	public void LoadOverrideImage(Action<bool, WebPImage> callback, string path, object owner = null)
	{
		if (string.IsNullOrEmpty(path))
		{
			callback?.Invoke(false, null);
			return;
		}

		AddOwner(owner);
		new WebPImage(ToURL(path)).LoadImage(callback);
	}

	/// <summary>Makes the address the main image, in place of the first.</summary>
	public void ReplaceFirstImageURL(string url)
	{
		if (ImageList.Count > 0)
		{
			ImageList[0].AttemptDisposeTexture();
			ImageURLList[0] = ToURL(url);
			ImageList[0] = new WebPImage(ImageURLList[0]);
		}
		else
		{
			ImageURLList.Add(ToURL(url));
			ImageList.Add(new WebPImage(ImageURLList[0]));
		}
	}

	/// <summary>
	/// The owner lets go; the textures go once no owner is left. A null owner lets them go at once.
	/// </summary>
	internal void Unload(object owner)
	{
		if (owner != null)
		{
			m_Owners.Remove(owner);
			if (m_Owners.Count > 0)
			{
				return;
			}
		}
		else
		{
			m_Owners.Clear();
		}

		foreach (WebPImage image in ImageList)
		{
			image.AttemptDisposeTexture();
		}
	}

	private void AddOwner(object owner)
	{
		if (owner != null)
		{
			m_Owners.Add(owner);
		}
	}

	private static void Load(WebPImage image, Action<bool, WebPImage> callback)
	{
		if (image.State == WebPImage.eState.READY)
		{
			callback?.Invoke(true, image);
			return;
		}

		image.LoadImage(callback);
	}

	private static string ToURL(string image)
	{
		return image.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || image.StartsWith("https://", StringComparison.OrdinalIgnoreCase)
			? image
			: Globals.ContentDataURL(image);
	}
}

/// <summary>
/// Unloading is asked of an item's image data whether or not the item has any (a shop cell lets go of the item it
/// showed before taking the next): an item without images (null data) has nothing to let go.
/// </summary>
public static class AdditionalImageDataExtensions
{
	/// <summary>The owner lets go of the images; the textures go once no owner is left (a null owner: at once).</summary>
	public static void UnloadImages(this AdditionalImageData data, object owner = null)
	{
		data?.Unload(owner);
	}
}
