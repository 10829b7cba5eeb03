using UnityEngine;

/// <summary>
/// A wall or floor of an apartment that the player paints: a brush item's texture, tinted, on the
/// surface's shared material. m_Name keys it in the saved layout ("Floor…" names are floors).
/// </summary>
public class PaintableSurface : MonoBehaviour
{
	public string m_Name;
	public Material m_SharedMaterial;
	public Color m_Tint = Color.white;
	/// <summary>The brush (paint) item on the surface; null while unpainted.</summary>
	public ShopItem m_BrushShopItem;
	[SerializeField] private int m_RoomIndex;

	/// <summary>The apartment room the surface is in.</summary>
	public int RoomIndex => m_RoomIndex;

	/// <summary>Paints the surface with a brush item's texture and a tint.</summary>
	public void Set(ShopItem brushShopItem, Texture2D texture, Color tint)
	{
		m_BrushShopItem = brushShopItem;
		m_Tint = tint;
		if (m_SharedMaterial != null)
		{
			m_SharedMaterial.mainTexture = texture;
			m_SharedMaterial.color = tint;
		}
	}
}
