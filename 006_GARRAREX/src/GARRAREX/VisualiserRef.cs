using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// Marks a loaded model whose renderers were switched to the shared visualiser material
	/// (see VisualiserManager) and keeps those renderers.
	/// </summary>
	public class VisualiserRef : MonoBehaviour
	{
		private const string VISUALISER_MATERIAL = "DYN_Visualiser_Mat";

		private readonly List<Renderer> m_Renderers = new List<Renderer>();

		public List<Renderer> Renderers => m_Renderers;

		private void Awake()
		{
			m_Renderers.Clear();
			foreach (Renderer r in GetComponentsInChildren<Renderer>())
			{
				if (r.sharedMaterial != null && r.sharedMaterial.name.Contains(VISUALISER_MATERIAL))
					m_Renderers.Add(r);
			}
		}
	}
}
