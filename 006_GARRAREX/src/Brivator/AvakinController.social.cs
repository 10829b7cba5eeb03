namespace Brivator
{
	public partial class AvakinController
	{
		/// <summary>
		/// Readies a built avakin as the player's own in the scene, once its live container is in
		/// place: it is the local scene player, its collider is on and it casts its shadow.
		/// </summary>
		public void InitPostAvakin()
		{
			SetControllerType(eAvatarType.LocalScenePlayer);
			ActivateCollider(true);
			ShadowVisibility = true;
		}
	}
}
