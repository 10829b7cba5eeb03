using System.Collections.Generic;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.GamesFramework
{
	/// <summary>
	/// Scrolls a texture of this object's renderer: each frame its offset moves by "speed" ([x, y]
	/// in UV units a second). "texture" names the texture property (_MainTex when not given) and
	/// "material_index" the material (the first when not given). Set up from a bundle's
	/// game_asset_components.json by GFModelLoader.
	/// </summary>
	public class MaterialScroller : MonoBehaviour
	{
		private Vector2 m_Speed;
		private string m_TextureName = "_MainTex";
		private int m_MaterialIndex;
		private Material m_Material;

		public void Deserialize(Dictionary<string, object> lParams)
		{
			lParams.GetValidEntry("speed", out m_Speed, Vector2.zero);
			lParams.GetValidEntry("texture", out m_TextureName, "_MainTex");
			lParams.GetValidEntry("material_index", out m_MaterialIndex, 0);
			m_Material = null;
		}

		private void Update()
		{
			if (m_Material == null)
			{
				Renderer lRenderer = GetComponent<Renderer>();
				if (lRenderer == null)
				{
					return;
				}
				Material[] lMaterials = lRenderer.materials;
				if (m_MaterialIndex < 0 || m_MaterialIndex >= lMaterials.Length)
				{
					return;
				}
				m_Material = lMaterials[m_MaterialIndex];
			}

			Vector2 lOffset = m_Material.GetTextureOffset(m_TextureName) + m_Speed * Time.deltaTime;
			lOffset.x %= 1f;
			lOffset.y %= 1f;
			m_Material.SetTextureOffset(m_TextureName, lOffset);
		}
	}
}
