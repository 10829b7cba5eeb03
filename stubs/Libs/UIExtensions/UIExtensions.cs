// Stand-in for Unity UI Extensions (UnityEngine.UI.Extensions): two files import the namespace and call none of its members.
namespace UnityEngine.UI.Extensions
{
    /// <summary>The package's extension methods class (nothing of it is called).</summary>
    public static partial class UIExtensionMethods
    {
    }
}
