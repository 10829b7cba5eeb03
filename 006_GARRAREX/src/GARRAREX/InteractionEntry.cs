using System;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX
{
	/// <summary>
	/// An entry of the context menu of an object in the scene.
	/// </summary>
	public partial class InteractionEntry
	{
		private const string SceneRefScheme = "sceneref://";

		/// <summary>
		/// The picture that a "sceneref://Path/To/Object" address names: the texture shown by that
		/// object of the scene (its UI graphic, else its renderer's material); null when the object
		/// or its texture is not there.
		/// </summary>
		public static Texture2D GetTextureFromSceneRef(string sceneRef)
		{
			if (string.IsNullOrEmpty(sceneRef))
			{
				return null;
			}
			string path = sceneRef;
			if (path.StartsWith(SceneRefScheme, StringComparison.OrdinalIgnoreCase))
			{
				path = path.Substring(SceneRefScheme.Length);
			}
			int query = path.IndexOf('?');
			if (query >= 0)
			{
				path = path.Substring(0, query);
			}
			path = Uri.UnescapeDataString(path.Trim('/'));
			if (path.Length == 0)
			{
				return null;
			}

			GameObject target = GameObject.Find(path);
			if (target == null)
			{
				return null;
			}
			Graphic graphic = target.GetComponent<Graphic>();
			if (graphic != null && graphic.mainTexture is Texture2D shown)
			{
				return shown;
			}
			Renderer renderer = target.GetComponent<Renderer>();
			if (renderer != null && renderer.sharedMaterial != null)
			{
				return renderer.sharedMaterial.mainTexture as Texture2D;
			}
			return null;
		}
	}
}
