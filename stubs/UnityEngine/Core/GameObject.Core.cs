// Stand-in for GameObject.CreatePrimitive: a named object with a MeshFilter, a MeshRenderer (its mesh blank) and the collider the engine gives that primitive.
namespace UnityEngine
{
    public sealed partial class GameObject
    {
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var primitive = new GameObject(type.ToString());
            primitive.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = type.ToString() };
            primitive.AddComponent<MeshRenderer>();
            switch (type)
            {
                case PrimitiveType.Sphere:
                    primitive.AddComponent<SphereCollider>();
                    break;
                case PrimitiveType.Capsule:
                    primitive.AddComponent<CapsuleCollider>();
                    break;
                case PrimitiveType.Cylinder:
                case PrimitiveType.Plane:
                case PrimitiveType.Quad:
                    primitive.AddComponent<MeshCollider>();
                    break;
                default:
                    primitive.AddComponent<BoxCollider>();
                    break;
            }
            return primitive;
        }
    }
}
