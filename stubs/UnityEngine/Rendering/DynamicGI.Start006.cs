// Stand-in for UnityEngine.DynamicGI (the engine's global illumination): there is no lighting here, so it counts the environment refreshes asked for.
namespace UnityEngine
{
    public static partial class DynamicGI
    {
        /// <summary>How many times the ambient and reflection environment was asked to refresh.</summary>
        public static int EnvironmentUpdates { get; private set; }

        public static void UpdateEnvironment() => EnvironmentUpdates++;
    }
}
