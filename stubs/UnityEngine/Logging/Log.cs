// Stand-in for Unity's Logging package (Unity.Logging): the local-notification interface imports the namespace and calls none of its members.
namespace Unity.Logging
{
    /// <summary>The package's static logger (nothing of it is called).</summary>
    public static partial class Log
    {
    }
}
