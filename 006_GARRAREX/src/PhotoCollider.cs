using UnityEngine;

/// <summary>
/// The collider photo mode puts on an avatar so the photo camera can find and frame it; it
/// knows the avatar it stands for.
/// </summary>
public class PhotoCollider : MonoBehaviour
{
	public AvakinController Controller { get; set; }
}
