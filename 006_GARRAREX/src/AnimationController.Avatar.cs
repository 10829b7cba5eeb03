using Brivator;
using GARRAREX;
using UnityEngine;

/// <summary>AnimationController's avakin parts: the avakin it animates, its animation component and the config's own animation set.</summary>
public partial class AnimationController
{
	private AvakinController m_AvakinController;

	/// <summary>The avakin on this object (or above or below it) whose clips this controller plays.</summary>
	public AvakinController AvakinController
	{
		get
		{
			if (m_AvakinController == null)
			{
				m_AvakinController = GetComponent<AvakinController>();
				if (m_AvakinController == null)
					m_AvakinController = GetComponentInParent<AvakinController>();
				if (m_AvakinController == null)
					m_AvakinController = GetComponentInChildren<AvakinController>(true);
			}
			return m_AvakinController;
		}
	}

	/// <summary>The animation component the avakin's clips play on.</summary>
	public Animation Animation => AvakinController != null ? AvakinController.GetAnimation : GetComponentInChildren<Animation>();

	/// <summary>
	/// Takes the animation set of the avakin's config ("set" slot) as its standing behaviour, or
	/// the default set when the config has none.
	/// </summary>
	public void UpdateCustomDefaultAnimationsFromConfig()
	{
		AvakinController avakin = AvakinController;
		if (avakin == null)
			return;
		AnimationDetails setAnim = avakin.m_AvakinConfig != null ? avakin.m_AvakinConfig.TryGetAnimation("set") : null;
		avakin.LoadBehaviourBundle(setAnim != null && setAnim.HasAnimation ? setAnim.BundleName : Services.AnimationStore.GetDefaultAnimPath());
		ShowIdleOfSet(avakin);
	}

	/// <summary>Back to the default animation set, whatever the config's set is.</summary>
	public void RemoveCustomDefaultAnimations()
	{
		AvakinController avakin = AvakinController;
		if (avakin == null)
			return;
		avakin.LoadBehaviourBundle(Services.AnimationStore.GetDefaultAnimPath());
		ShowIdleOfSet(avakin);
	}

	/// <summary>A standing avakin shows the new set's idle at once; a moving one takes the set at its next change.</summary>
	private void ShowIdleOfSet(AvakinController avakin)
	{
		if (AnimState == eAnimState.Idle)
			avakin.ChangeBehaviour("idle");
	}
}
