using UnityEngine;

namespace GARRAREX
{
	public partial class ItemViewer
	{
		/// <summary>As ScaleToFitBoundsGolem; without bounds the item keeps its size.</summary>
		public void ScaleToFitBoundsGolem(Bounds? bounds)
		{
			if (bounds.HasValue)
			{
				ScaleToFitBoundsGolem(bounds.Value);
			}
		}

		/// <summary>As GenerateVertexAlphaFloor; without bounds the floor fits the item's own.</summary>
		public void GenerateVertexAlphaFloor(Bounds? bounds)
		{
			if (bounds.HasValue || m_Item != null)
			{
				GenerateVertexAlphaFloor(bounds ?? GetItemBounds());
			}
		}
	}
}
