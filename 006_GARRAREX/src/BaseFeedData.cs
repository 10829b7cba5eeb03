using UnityEngine;

/// <summary>
/// One entry of the feed (a news post, a comment, an event, a contest): its id, and the height
/// its row takes.
/// </summary>
public abstract class BaseFeedData
{
	public string Id { get; protected set; } = string.Empty;

	/// <summary>The row's height: the template cell's own height unless the entry needs more.</summary>
	public virtual float GetSize(GameObject prefab)
	{
		RectTransform rect = prefab != null ? prefab.GetComponent<RectTransform>() : null;
		return rect != null ? rect.rect.height : 0f;
	}
}
