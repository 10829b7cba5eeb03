namespace GARRAREX.Permission
{
	/// <summary>The UI side of permission requests. No caller uses its members yet (PermissionProvider asks).</summary>
	[ServiceImplementation]
	public class UIPermissionRequest
	{
	}
}
