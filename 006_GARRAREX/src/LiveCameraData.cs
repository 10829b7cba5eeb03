/// <summary>
/// The live (third person) camera's set-up. The player picks a State in the settings
/// (LifeSettings.CameraMode); a scene may set OverrideData to impose its own, which the next
/// travel clears, and while it does the player has no choice.
/// </summary>
public class LiveCameraData
{
	/// <summary>The modes the settings offer: how the camera turns with the avatar.</summary>
	public enum State
	{
		Default,
		DefaultNewRot,
		DefaultNoRot
	}

	/// <summary>The scene's own camera set-up; null when the player's choice applies.</summary>
	public static LiveCameraData OverrideData;

	/// <summary>Whether the settings let the player choose a mode now.</summary>
	public static bool Selectable => OverrideData == null;

	public State Mode;
}
