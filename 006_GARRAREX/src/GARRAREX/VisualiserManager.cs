using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// Holds the shared materials of the music visualiser: the one renderers named
	/// DYN_Visualiser_Mat are switched to, and the silhouette shown for an unknown ("who") model.
	/// </summary>
	[ServiceImplementation]
	public class VisualiserManager : MonoBehaviour
	{
		public Material visualiseMaterial;
		public Material WhoSilhouetteMaterial;
	}
}
