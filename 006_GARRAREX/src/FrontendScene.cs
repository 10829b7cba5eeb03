using UnityEngine;

/// <summary>
/// The root of a front-end scene (the dressing room the avatars stand in; in SignupNew, the one
/// the new user is made in), attached to FrontendController once loaded.
/// </summary>
public class FrontendScene : MonoBehaviour
{
	/// <summary>
	/// Recomputes the scene's ambient lighting and reflections after its lights or quality
	/// settings change.
	/// </summary>
	public void RefreshLighting()
	{
		DynamicGI.UpdateEnvironment();
	}
}
