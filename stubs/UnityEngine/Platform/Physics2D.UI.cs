// Stand-in for Unity 2D physics (UnityEngine.Physics2D): there are no 2D colliders here, so rays hit nothing.
namespace UnityEngine
{
    public partial struct RaycastHit2D
    {
        public Vector2 point;
        public Vector2 normal;
        public float distance;
        public float fraction;
        public Collider2D collider;

        public Transform transform => collider != null ? collider.transform : null;
    }

    public partial class Collider2D : Behaviour
    {
    }

    public partial class Physics2D
    {
        public const int DefaultRaycastLayers = -5;

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return default(RaycastHit2D);
        }
    }
}
