// Stand-in for MyBox (MyBox): the game's two stabilisation panels import the namespace and call none of its members.
namespace MyBox
{
    /// <summary>MyBox's inspector separator attribute (nothing at run time).</summary>
    public sealed class SeparatorAttribute : UnityEngine.PropertyAttribute
    {
    }
}
