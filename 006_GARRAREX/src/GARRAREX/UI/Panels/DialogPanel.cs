namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// Base of the dialog panels: a panel over the game that the player answers and closes. While
	/// shown it answers the device back button through OnBackPressed, which by default closes it.
	/// </summary>
	public abstract class DialogPanel : Panel
	{
		protected override void OnBeforeShow(bool showAnimation)
		{
			base.OnBeforeShow(showAnimation);
			Services.ApplicationBackHandler.RegisterBackDelegate(gameObject, OnDeviceBackPressed);
		}

		protected override void OnBeforeHide()
		{
			base.OnBeforeHide();
			Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject);
		}

		private void OnDeviceBackPressed()
		{
			OnBackPressed(gameObject.activeInHierarchy);
		}

		/// <summary>
		/// Back on a visible dialog closes it; subclasses run their decline or finish action first.
		/// </summary>
		protected virtual void OnBackPressed(bool visible)
		{
			if (visible)
			{
				Services.UIManager.Pop(this);
			}
		}
	}
}
