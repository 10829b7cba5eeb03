using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.GamesFramework
{
	/// <summary>
	/// The root of a model built by GFModelLoader. It keeps the shared resources (textures,
	/// materials, meshes, clips) registered with it while it was built and releases each of them
	/// once when it is destroyed, so GFModelLoader.UnloadUnused can free what no model uses.
	/// </summary>
	public class GFModel : MonoBehaviour
	{
		private readonly List<IGFResourceReference> m_RetainedResources = new List<IGFResourceReference>();

		/// <summary>
		/// The URL of the bundle the model was built from.
		/// </summary>
		public string URL { get; private set; }

		public void Initialise(string lURL)
		{
			URL = lURL;
		}

		public void RetainGFResource(IGFResourceReference lResource)
		{
			m_RetainedResources.Add(lResource);
		}

		public bool IsGFReferenceRetained(IGFResourceReference lResource)
		{
			return m_RetainedResources.Contains(lResource);
		}

		private void OnDestroy()
		{
			for (int i = 0; i < m_RetainedResources.Count; i++)
			{
				m_RetainedResources[i].Release();
			}
			m_RetainedResources.Clear();
		}
	}
}
