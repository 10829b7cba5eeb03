using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace GARRAREX.Graphics
{
	/// <summary>
	/// The game's shaders by name: those of the shader bundle in StreamingAssets (loaded by
	/// Initialise) first, then any the engine knows. Materials from item bundles carry their own
	/// copies of the shaders; ReplaceShader points them at the library's.
	/// </summary>
	public class ShaderLibrary
	{
		public const string ShaderBundleFile = "shaders.bundle";

		private readonly Dictionary<string, Shader> m_Shaders = new Dictionary<string, Shader>();

		/// <summary>
		/// Loads the shader bundle when the app has one; the enumerator ends once its shaders are
		/// listed.
		/// </summary>
		public IEnumerator Initialise()
		{
			string lPath = Path.Combine(Application.streamingAssetsPath ?? string.Empty, ShaderBundleFile);
			if (!File.Exists(lPath))
			{
				yield break;
			}
			AssetBundleCreateRequest lRequest = AssetBundle.LoadFromFileAsync(lPath);
			yield return lRequest;
			AssetBundle lBundle = lRequest.assetBundle;
			if (lBundle == null)
			{
				LogService.LogError("ShaderLibrary: could not load " + lPath);
				yield break;
			}
			foreach (Shader lShader in lBundle.LoadAllAssets<Shader>())
			{
				if (lShader != null && lShader.isSupported)
				{
					m_Shaders[lShader.name] = lShader;
				}
			}
		}

		public Shader GetShader(string lName)
		{
			if (lName != null && m_Shaders.TryGetValue(lName, out Shader lShader) && lShader != null)
			{
				return lShader;
			}
			return ValmetixFindShader(lName);
		}

		/// <summary>
		/// The engine's shader of that name; a missing one is logged and gives null.
		/// </summary>
		public static Shader ValmetixFindShader(string lName)
		{
			Shader lShader = string.IsNullOrEmpty(lName) ? null : Shader.Find(lName);
			if (lShader == null)
			{
				LogService.LogWarning("ShaderLibrary: no shader named " + lName);
			}
			return lShader;
		}

		/// <summary>
		/// Gives the material the library's shader of the same name, when the library has one.
		/// </summary>
		public void ReplaceShader(ref Material lMaterial)
		{
			if (lMaterial == null || lMaterial.shader == null)
			{
				return;
			}
			if (m_Shaders.TryGetValue(lMaterial.shader.name, out Shader lShader) && lShader != null && lShader != lMaterial.shader)
			{
				lMaterial.shader = lShader;
			}
		}
	}
}
