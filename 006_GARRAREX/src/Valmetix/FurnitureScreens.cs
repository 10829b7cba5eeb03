using System;

namespace Valmetix
{
    /// <summary>
    /// Meeting point between the scene's own video screens (VideoManager) and furniture that
    /// carries a screen (FurnitureScreenShape / FurnitureScreenList in FurnitureTools). Every
    /// VideoManager.PlayVideo call reports here first, blocked or not, so furniture screens can
    /// react (for instance pause or mute themselves) while a scene screen plays.
    /// </summary>
    public static class FurnitureScreens
    {
        /// <summary>Raised on each OnSceneScreen call, on the caller's (main) thread.</summary>
        public static event Action SceneScreenStarted;

        /// <summary>How many scene screen starts have been reported since launch.</summary>
        public static int SceneScreenStarts { get; private set; }

        /// <summary>Called by VideoManager.PlayVideo before anything else.</summary>
        public static void OnSceneScreen()
        {
            SceneScreenStarts++;
            SceneScreenStarted?.Invoke();
        }
    }
}
