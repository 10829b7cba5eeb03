/*
 * Abstract volume shape for physics overlap queries, point containment tests and gizmo drawing at
 * a world position, with a scale factor for the queries.
 */
namespace Smartfox.Networking.Components
{
    using Norravik.Smartfox;
    using Norravik.Smartfox.Networking;
    using GARRAREX.Utils.Extensions;
    using UnityEngine;

    public abstract class Volume
    {
        public abstract int Overlap(Vector3    lPosition, float     lScaleFactor, Collider[] lCollisionResults, int  lCollisionMask);
        public abstract void DrawGizmo(Vector3 lPosition, Color     lColor);
        public abstract bool Contains(Vector3  lPosition, float     lScaleFactor = 1.0f);
    }
}
