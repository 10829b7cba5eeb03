using UnityEngine;

/// <summary>What other systems ask an actor before they act on it: its root, and whether it can be interacted with.</summary>
public partial class ActionController
{
	/// <summary>The transform the actor's avatar and attachments hang from (the actor's own).</summary>
	public Transform GetRootTransform()
	{
		return this != null ? transform : null;
	}

	/// <summary>True while interactions are allowed and the actor is not riding.</summary>
	public bool CanInteract => AllowInteractions && !InARide;
}
