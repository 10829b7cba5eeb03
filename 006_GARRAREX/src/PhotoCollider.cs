using Brivator;
using UnityEngine;

/// <summary>
/// The collider photo mode puts on an avatar so the photo camera can find and frame it; it
/// knows the avatar it stands for.
/// </summary>
public class PhotoCollider : MonoBehaviour
{
	public AvakinController Controller { get; set; }

	/// <summary>The photo collider of an avatar's photo-mode capsule (made on first use).</summary>
	public static PhotoCollider Of(Collider collider, AvakinController controller)
	{
		PhotoCollider photoCollider = collider.GetComponent<PhotoCollider>();
		if (photoCollider == null)
		{
			photoCollider = collider.gameObject.AddComponent<PhotoCollider>();
		}
		photoCollider.Controller = controller;
		return photoCollider;
	}
}
