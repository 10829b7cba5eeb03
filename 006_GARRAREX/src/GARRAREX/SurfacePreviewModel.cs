using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// A wall or floor of the item viewer that a wallpaper or floor item is shown on: its texture
	/// goes on the renderers of the model.
	/// </summary>
	public class SurfacePreviewModel : MonoBehaviour
	{
		private Texture m_Texture;

		/// <summary>The texture shown on the model's renderers.</summary>
		public Texture Texture
		{
			get { return m_Texture; }
			set
			{
				m_Texture = value;
				foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
				{
					if (renderer.material != null)
					{
						renderer.material.mainTexture = value;
					}
				}
			}
		}
	}
}
