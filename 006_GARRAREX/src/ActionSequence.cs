using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

/// <summary>
/// One step of an action sequence: its kind ("animation", …) and its data (for an animation
/// its item "id", "clip" index, or the clip's "bundle", and its "length" and "loop").
/// </summary>
public class ActionSequenceClip
{
	public const string ANIMATION = "animation";

	public string ActionType { get; private set; }
	public Dictionary<string, object> Data { get; private set; }

	public ActionSequenceClip(string actionType, Dictionary<string, object> data)
	{
		ActionType = actionType;
		Data = data ?? new Dictionary<string, object>();
	}

	/// <summary>A step playing an animation bundle for length seconds (looping it if loop).</summary>
	public static ActionSequenceClip Animation(string bundleName, float length, bool loop)
	{
		return new ActionSequenceClip(ANIMATION, new Dictionary<string, object>
		{
			{ "bundle", bundleName },
			{ "length", length },
			{ "loop", loop }
		});
	}
}

/// <summary>
/// A dance routine: steps played one after another. A saved one carries its uuid and save date
/// (Unix seconds) and is read from {"clips": [{"type", "data"}, …]}.
/// </summary>
public class ActionSequence
{
	public string Uuid { get; private set; } = string.Empty;
	public int Date { get; private set; }
	public List<ActionSequenceClip> Clips { get; } = new List<ActionSequenceClip>();

	public int Count => Clips.Count;

	public ActionSequenceClip this[int index] => Clips[index];

	public ActionSequence()
	{
	}

	public ActionSequence(string uuid, int date)
	{
		Uuid = uuid;
		Date = date;
	}

	/// <summary>A copy with the same uuid, date and steps.</summary>
	public ActionSequence(ActionSequence other) : this(other.Uuid, other.Date)
	{
		Clips.AddRange(other.Clips);
	}

	public void Add(ActionSequenceClip clip)
	{
		Clips.Add(clip);
	}

	public void Load(Dictionary<string, object> data)
	{
		Clips.Clear();
		if (data == null || !data.GetValidEntry("clips", out Dictionary<string, object>[] clips))
		{
			return;
		}
		foreach (Dictionary<string, object> clip in clips)
		{
			clip.GetValidEntry("type", out string type, string.Empty);
			clip.GetValidEntry("data", out Dictionary<string, object> clipData);
			Clips.Add(new ActionSequenceClip(type, clipData));
		}
	}

	/// <summary>Whether a step plays the animation item itemId.</summary>
	public bool Contains(string itemId)
	{
		foreach (ActionSequenceClip clip in Clips)
		{
			if (clip.Data.GetValidEntry("id", out string id) && id == itemId)
			{
				return true;
			}
		}
		return false;
	}
}
