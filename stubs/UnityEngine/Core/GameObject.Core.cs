// Stand-in for GameObject.CreatePrimitive: a named object with a MeshFilter and a MeshRenderer (its mesh blank), as the engine's primitives have.
namespace UnityEngine
{
    public sealed partial class GameObject
    {
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var primitive = new GameObject(type.ToString());
            primitive.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = type.ToString() };
            primitive.AddComponent<MeshRenderer>();
            return primitive;
        }
    }
}
