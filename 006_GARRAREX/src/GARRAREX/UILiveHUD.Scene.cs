namespace GARRAREX
{
	public partial class UILiveHUD
	{
		/// <summary>Animations are locked while the live avatar's animations are locked.</summary>
		public void UpdateAnimationLock()
		{
			m_AnimationLocked = Services.Ref.LifeClient.Exists && Services.LifeClient.LiveAvatar != null && Services.LifeClient.LiveAvatar.Animation.LockAnims;
		}

		/// <summary>The back key closes the HUD's open drawer page while in a room.</summary>
		public void RegisterBackHandler()
		{
			if (Services.Ref.ApplicationBackHandler.Exists && !Services.ApplicationBackHandler.AlreadyRegistered(gameObject))
			{
				Services.ApplicationBackHandler.RegisterBackDelegate(gameObject, OnBackPressed);
			}
		}

		public void OnSceneRefreshed()
		{
			UpdateAnimationLock();
			UpdateCentreAreaOffset();
		}

		private void OnBackPressed()
		{
			if (Services.Ref.UIInteractionHUD.Exists && Services.UIInteractionHUD.IsOpen)
			{
				Services.UIInteractionHUD.OnBackClick();
			}
		}
	}
}
