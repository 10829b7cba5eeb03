using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// A wall or floor model of the item viewer: the texture put on it (a wall or floor mask tinted
	/// with the item's colour) is shown on every material of its renderers.
	/// </summary>
	public class ItemPreviewModel : MonoBehaviour
	{
		private Texture2D m_Texture;

		public Texture2D Texture
		{
			get
			{
				return m_Texture;
			}
			set
			{
				m_Texture = value;
				Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
				for (int i = 0; i < renderers.Length; i++)
				{
					Material[] materials = renderers[i].materials;
					for (int j = 0; j < materials.Length; j++)
					{
						materials[j].mainTexture = value;
					}
				}
			}
		}
	}
}
