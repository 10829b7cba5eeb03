using UnityEngine;

/// <summary>
/// The view of one feed entry in a feed row; each kind of entry has its own.
/// </summary>
public abstract class FeedElement : MonoBehaviour
{
	public BaseFeedData Data { get; private set; }

	/// <summary>The entry's place in the feed.</summary>
	public int Index { get; private set; }

	public virtual void Initialise(BaseFeedData data, int index = 0)
	{
		Data = data;
		Index = index;
	}
}
