using System.Collections.Generic;
using GARRAREX.Utils.Extensions;
using JsonFx.Json;
using Temp;
using UnityEngine;

/// <summary>
/// The interactions of an animated furniture item, read from its bundle's "animationData" text
/// asset: {"interactions": [{"avatar_anim": path, "item_anim": clip name}, …]}. Each pairs the
/// animation an avatar plays on the item with the clip the item plays meanwhile.
/// </summary>
public class AnimatedItemData
{
	public class Interaction
	{
		public string AvatarAnim;
		public string ItemAnim;
	}

	private const string ASSET_NAME = "animationData";

	public List<Interaction> InteractionData = new List<Interaction>();

	/// <summary>The bundle's interactions; null when the item is not animated.</summary>
	public static AnimatedItemData GetItemAnimationData(AssetBundle bundle)
	{
		TextAsset asset = bundle != null ? bundle.LoadAsset(ASSET_NAME) as TextAsset : null;
		if (asset == null || string.IsNullOrEmpty(asset.text))
		{
			return null;
		}

		Dictionary<string, object> json = JsonReader.Deserialize<Dictionary<string, object>>(asset.text);
		if (json == null || !json.GetValidEntry("interactions", out Dictionary<string, object>[] interactions) || interactions.Length == 0)
		{
			return null;
		}

		AnimatedItemData data = new AnimatedItemData();
		foreach (Dictionary<string, object> entry in interactions)
		{
			entry.GetValidEntry("avatar_anim", out string avatarAnim, string.Empty);
			entry.GetValidEntry("item_anim", out string itemAnim, string.Empty);
			data.InteractionData.Add(new Interaction { AvatarAnim = avatarAnim, ItemAnim = itemAnim });
		}
		return data;
	}

	/// <summary>
	/// Gives an animated item's object its AnimatedItem (the item's clips from the bundle, its
	/// audio muted or not) and finalises its information.
	/// </summary>
	public static void SetupAnimatedItemComponent(ItemInformation information, AssetBundle bundle, AnimatedItemData data, bool autoPlay, bool muteAudio)
	{
		GameObject target = information.GetGameObject();
		AudioSource[] sources = target.GetComponentsInChildren<AudioSource>(true);
		foreach (AudioSource source in sources)
		{
			source.mute = muteAudio;
		}
		information.Finalise(sources.Length > 0);

		if (data == null)
		{
			return;
		}

		AnimatedItem item = target.GetComponent<AnimatedItem>();
		if (item == null)
		{
			item = target.AddComponent<AnimatedItem>();
		}
		item.Setup(bundle, data, autoPlay);
	}
}
