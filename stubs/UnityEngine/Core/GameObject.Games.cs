// Stand-in for UnityEngine.GameObject.CreatePrimitive (UnityEngine.CoreModule): a named object with a mesh filter, renderer and collider.
namespace UnityEngine
{
    public partial class GameObject
    {
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject lObject = new GameObject(type.ToString());
            lObject.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = type.ToString() };
            lObject.AddComponent<MeshRenderer>();
            switch (type)
            {
                case PrimitiveType.Sphere:
                    lObject.AddComponent<SphereCollider>();
                    break;
                case PrimitiveType.Capsule:
                    lObject.AddComponent<CapsuleCollider>();
                    break;
                case PrimitiveType.Cylinder:
                case PrimitiveType.Plane:
                case PrimitiveType.Quad:
                    lObject.AddComponent<MeshCollider>();
                    break;
                default:
                    lObject.AddComponent<BoxCollider>();
                    break;
            }
            return lObject;
        }
    }
}
