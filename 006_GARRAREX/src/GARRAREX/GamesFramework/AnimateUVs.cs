using System.Collections.Generic;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.GamesFramework
{
	/// <summary>
	/// Plays a flip-book texture on this object's renderer: the texture holds "columns" by "rows"
	/// frames (left to right, top to bottom), shown at "fps" frames a second, looping. Set up from
	/// a bundle's game_asset_components.json by GFModelLoader.
	/// </summary>
	public class AnimateUVs : MonoBehaviour
	{
		private const string TEXTURE_NAME = "_MainTex";

		private int m_Columns = 1;
		private int m_Rows = 1;
		private float m_FramesPerSecond = 10f;
		private Material m_Material;

		public void Deserialize(Dictionary<string, object> lParams)
		{
			lParams.GetValidEntry("columns", out m_Columns, 1);
			lParams.GetValidEntry("rows", out m_Rows, 1);
			lParams.GetValidEntry("fps", out m_FramesPerSecond, 10f);
			m_Columns = Mathf.Max(1, m_Columns);
			m_Rows = Mathf.Max(1, m_Rows);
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
				m_Material = lRenderer.material;
				m_Material.SetTextureScale(TEXTURE_NAME, new Vector2(1f / m_Columns, 1f / m_Rows));
			}

			int lFrame = (int)(Time.time * m_FramesPerSecond) % (m_Columns * m_Rows);
			int lColumn = lFrame % m_Columns;
			int lRow = lFrame / m_Columns;
			m_Material.SetTextureOffset(TEXTURE_NAME, new Vector2((float)lColumn / m_Columns, 1f - (float)(lRow + 1) / m_Rows));
		}
	}
}
