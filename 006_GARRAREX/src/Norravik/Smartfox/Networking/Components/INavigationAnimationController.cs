namespace Norravik.Smartfox.Networking.Components
{
	/// <summary>What animates an actor that walks about: it is told each time the actor starts walking, running or stops.</summary>
	public interface INavigationAnimationController
	{
		void OnNavigationStateChanged(global::Smartfox.Networking.Components.NavigationComponent.EState state);
	}
}
