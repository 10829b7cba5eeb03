// Stand-in for the Unity engine (UnityEngine.CoreModule): the base of engine objects.
namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
    }
}
