using UnityEngine;

/// <summary>
/// The animation player of an animated furniture item: the clips its interactions name, loaded
/// from the item's bundle into its Animation component.
/// </summary>
public class AnimatedItem : MonoBehaviour
{
	private Animation m_Animation;

	public AnimatedItemData Data { get; private set; }

	public Animation GetAnimation => m_Animation;

	public bool IsPlaying => m_Animation != null && m_Animation.isPlaying;

	public void Setup(AssetBundle bundle, AnimatedItemData data, bool autoPlay)
	{
		Data = data;
		m_Animation = GetComponentInChildren<Animation>(true);
		if (m_Animation == null)
		{
			m_Animation = gameObject.AddComponent<Animation>();
		}
		foreach (AnimatedItemData.Interaction interaction in data.InteractionData)
		{
			if (string.IsNullOrEmpty(interaction.ItemAnim) || m_Animation.GetClip(interaction.ItemAnim) != null)
			{
				continue;
			}
			AnimationClip clip = bundle != null ? bundle.LoadAsset(interaction.ItemAnim) as AnimationClip : null;
			if (clip != null)
			{
				m_Animation.AddClip(clip, interaction.ItemAnim);
			}
		}
		if (autoPlay && data.InteractionData.Count > 0 && !string.IsNullOrEmpty(data.InteractionData[0].ItemAnim))
		{
			m_Animation.Play(data.InteractionData[0].ItemAnim);
		}
	}
}
