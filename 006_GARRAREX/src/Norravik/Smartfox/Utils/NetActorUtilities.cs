using System.Collections.Generic;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace Norravik.Smartfox.Utils
{
    /// <summary>
    /// Utility class that builds colliders (box, sphere, capsule) from a net
    /// collider definition describing shapes, sizes and attachment nodes.
    /// </summary>
    public class NetActorUtilities : MonoBehaviour
    {
        /// <summary>
        /// Mapping from net collider layer masks to Unity layer enums,
        /// so colliders created here land on the correct Unity layer.
        /// </summary>
        public static readonly Dictionary<int, eLayer> VolumeLayerMaskBindings = new Dictionary<int, eLayer>
        {
            { (int)VolumeLayer.Int, eLayer.IgnorePathTrigger },
            { (int)(VolumeLayer.Int | VolumeLayer.Nav), eLayer.Trigger },
            { (int)(VolumeLayer.Int | VolumeLayer.Nav | VolumeLayer.Cam), eLayer.TriggerObstacles },
            { (int)(VolumeLayer.Nav | VolumeLayer.Cam | VolumeLayer.NoRay), eLayer.Obstacles },
            { (int)(VolumeLayer.Nav | VolumeLayer.Cam), eLayer.IgnoreRayCastObstacles },
            { (int)VolumeLayer.Nav, eLayer.BlockPath },
        };

        /// <summary>
        /// Collider dictionary key constants.
        /// </summary>
        private const string StrType = "type";
        private const string StrCol = "col";
        private const string StrShape = "shape";
        private const string StrLayerMask = "layer_mask";
        private const string StrNodePath = "node_path";
        private const string StrRadius = "radius";
        private const string StrCenter = "center";
        private const string StrSize = "size";
        private const string StrHeight = "height";
        private const string StrDirection = "direction";
        private const string StrBox = "box";
        private const string StrSph = "sph";
        private const string StrCap = "cap";

        /// <summary>
        /// Name of the intermediate game object created when colliders are
        /// constructed in object (volume-local) space rather than attached to
        /// a named skeleton node.
        /// </summary>
        private const string ColliderNodeName = "Collider Node";

        /// <summary>
        /// Keys used by colliders that are defined in object space (i.e. not
        /// attached to a skeleton bone) via position/rotation/scale entries.
        /// </summary>
        private const string StrObjSpaceRot = "obj_space_rot";
        private const string StrObjSpacePos = "obj_space_pos";
        private const string StrObjSpaceScale = "obj_space_scale";

        /// <summary>
        /// Creates a Unity collider (box, sphere, or capsule) based on the
        /// given net collider definition dictionary and attaches it either to
        /// a named bone on the provided mesh skeleton or to an
        /// intermediate "Collider Node" game object in object space.
        ///
        /// The produced collider layer is resolved from the "layer_mask"
        /// entry via <see cref="VolumeLayerMaskBindings"/>. Entries are read
        /// via DictionaryExtension.GetValidEntry / GetValidVector3; invalid
        /// entries cause the collider to be skipped silently.
        /// </summary>
        /// <param name="volumeEntry">
        /// The per-collider definition dictionary.
        /// Expected keys: "type" ("col"), "layer_mask", "shape" ("box",
        /// "sph" or "cap"), and shape specific parameters (center + size/
        /// radius/height/direction). May also carry either a "node_path"
        /// string for bone attachment, or "obj_space_pos/rot/scale" 3D
        /// vectors for free-space placement.
        /// </param>
        /// <param name="containerTransform">
        /// The parent transform the Collider Node game object should be
        /// attached to when object-space placement is used.
        /// </param>
        /// <param name="meshRoot">
        /// The root transform of the mesh used to resolve
        /// the bone hierarchy path when "node_path" is provided.
        /// Child game object names must be equal to the path parts of the
        /// node_path string.
        /// </param>
        /// <param name="forceObjectSpace">
        /// When true, forces placement in object space even if a node_path
        /// is present in the volume entry.
        /// </param>
        public static void CreateCollider(Dictionary<string, object> volumeEntry, Transform containerTransform, Transform meshRoot, bool forceObjectSpace = false)
        {
            string type;
            int layerMask;
            eLayer layerMaskResult;
            string shape;

            // Type and layer mask are mandatory - without a valid type or
            // mapping, the collider is not created at all.
            if (!volumeEntry.GetValidEntry(StrType, out type)
                || type != StrCol
                || !volumeEntry.GetValidEntry(StrLayerMask, out layerMask)
                || !VolumeLayerMaskBindings.TryGetValue(layerMask, out layerMaskResult)
                || !volumeEntry.GetValidEntry(StrShape, out shape))
            {
                // Nothing is created before this point, so a rejected entry never leaves an empty
                // Collider Node behind.
                return;
            }

            // Ordinal, case-sensitive match against "box", "sph" and "cap"; any other shape string
            // creates nothing.
            if (shape.Equals(StrBox))
            {
                Vector3 center = new Vector3();
                Vector3 size = new Vector3();

                bool hasCenter = volumeEntry.GetValidVector3(StrCenter, ref center);
                bool hasSize = volumeEntry.GetValidVector3(StrSize, ref size);

                // All shape fields are checked before GetColliderGameObject runs, because in
                // object-space mode that call creates a new game object; checking afterwards could
                // leave a node without a collider.
                if (hasCenter && hasSize)
                {
                    GameObject colliderHolder = GetColliderGameObject(volumeEntry, containerTransform, meshRoot, forceObjectSpace);

                    if (colliderHolder)
                    {
                        // In bone mode the collider goes onto the bone's own game object, so it
                        // follows the bone's animation. Several entries with the same node_path
                        // stack several colliders on one bone.
                        BoxCollider boxCollider = colliderHolder.AddComponent<BoxCollider>();
                        boxCollider.size = size;
                        boxCollider.center = center;
                        // Layer belongs to the game object, not the collider: on a bone this
                        // relabels the bone itself, and the last entry written to a shared bone
                        // decides the layer for all its colliders. The eLayer value is used
                        // directly as the Unity layer index.
                        colliderHolder.layer = (int)layerMaskResult;
                    }
                }
            }
            else if (shape.Equals(StrSph))
            {
                Vector3 center = new Vector3();
                float radius;

                bool hasCenter = volumeEntry.GetValidVector3(StrCenter, ref center);
                bool hasRadius = volumeEntry.GetValidEntry(StrRadius, out radius);

                if (hasCenter && hasRadius)
                {
                    GameObject colliderHolder = GetColliderGameObject(volumeEntry, containerTransform, meshRoot, forceObjectSpace);

                    if (colliderHolder)
                    {
                        SphereCollider sphereCollider = colliderHolder.AddComponent<SphereCollider>();
                        sphereCollider.radius = radius;
                        sphereCollider.center = center;
                        colliderHolder.layer = (int)layerMaskResult;
                    }
                }
            }
            else if (shape.Equals(StrCap))
            {
                Vector3 center = new Vector3();
                float radius;
                float height;
                int direction;

                bool hasCenter = volumeEntry.GetValidVector3(StrCenter, ref center);
                bool hasRadius = volumeEntry.GetValidEntry(StrRadius, out radius);
                bool hasHeight = volumeEntry.GetValidEntry(StrHeight, out height);
                bool hasDirection = volumeEntry.GetValidEntry(StrDirection, out direction);

                if (hasCenter && hasRadius && hasHeight && hasDirection)
                {
                    GameObject colliderHolder = GetColliderGameObject(volumeEntry, containerTransform, meshRoot, forceObjectSpace);

                    if (colliderHolder)
                    {
                        CapsuleCollider capsuleCollider = colliderHolder.AddComponent<CapsuleCollider>();
                        capsuleCollider.radius = radius;
                        // Unity measures capsule height end to end, including both caps.
                        capsuleCollider.height = height;
                        // Unity reads direction as an axis index: 0 = X, 1 = Y, 2 = Z. The value
                        // is passed through unchecked.
                        capsuleCollider.direction = direction;
                        capsuleCollider.center = center;
                        colliderHolder.layer = (int)layerMaskResult;
                    }
                }
            }
        }

        /// <summary>
        /// Resolves (and lazily creates) the game object that should receive
        /// the collider. Two placement strategies are supported:
        /// - node_path present (and forceObjectSpace=false): walks the mesh
        ///   skeleton (meshRoot) following the '/' separated path parts and
        ///   uses the deepest matching transform (requires a valid meshRoot).
        /// - obj space given: a new "Collider Node" game object is created
        ///   and attached to the container transform with the given
        ///   position/rotation/scale.
        /// </summary>
        private static GameObject GetColliderGameObject(Dictionary<string, object> volumeEntry, Transform containerTransform, Transform meshRoot, bool forceObjectSpace = false)
        {
            string colliderNodePath;

            // node_path wins over the obj_space values. If the bone lookup fails, null is
            // returned; there is no fallback to object-space placement.
            if (volumeEntry.GetValidEntry(StrNodePath, out colliderNodePath) && !forceObjectSpace)
            {
                // Collider is attached to a bone -> needs a valid mesh skeleton
                if (!meshRoot)
                {
                    return null;
                }

                Transform lastValidNodeTransform = meshRoot;
                // "Hips/Spine/Head" gives three parts matched level by level from meshRoot's
                // children, so the path must not name meshRoot itself. A leading, trailing or
                // doubled '/' yields an empty part that only a child with an empty name can match.
                string[] pathNodes = colliderNodePath.Split('/');
                int pathNodeID = 0;

                // lastValidNodeTransform is moved by ref during the search even when it fails; it
                // is only used on success.
                if (FindColliderNode(ref lastValidNodeTransform, pathNodes, pathNodeID))
                {
                    return lastValidNodeTransform.gameObject;
                }
            }
            else
            {
                Vector3 localPosition = new Vector3();
                Vector3 localRotation = new Vector3();
                Vector3 localScale = new Vector3();

                bool hasPos = volumeEntry.GetValidVector3(StrObjSpacePos, ref localPosition);
                bool hasRot = volumeEntry.GetValidVector3(StrObjSpaceRot, ref localRotation);
                bool hasScale = volumeEntry.GetValidVector3(StrObjSpaceScale, ref localScale);

                // All three values are required; a missing one means no node and no collider.
                if (hasPos && hasRot && hasScale)
                {
                    // Every call creates a fresh node; nothing here reuses or removes earlier
                    // ones, so repeating an entry duplicates it.
                    GameObject colliderNode = new GameObject(ColliderNodeName);
                    Transform colliderNodeTransform = colliderNode.transform;
                    // The parent is set before the local values so they are taken relative to
                    // containerTransform; a null container leaves the node at scene root, where
                    // local equals world.
                    colliderNodeTransform.parent = containerTransform;
                    colliderNodeTransform.localPosition = localPosition;
                    // Rotation is given as Euler angles in degrees.
                    colliderNodeTransform.localEulerAngles = localRotation;
                    colliderNodeTransform.localScale = localScale;

                    return colliderNode;
                }
            }

            return null;
        }

        /// <summary>
        /// Recursive bone lookup: descends the mesh skeleton using the given
        /// path nodes (node names) starting at the given transform. Returns
        /// true once the last path node has been matched - targetTransform
        /// then holds the deepest matching transform.
        /// </summary>
        private static bool FindColliderNode(ref Transform targetTransform, string[] pathNodes, int pathNodeID)
        {
            // End of path reached: every part has matched.
            if (pathNodes.Length == pathNodeID)
            {
                return true;
            }

            int childCount = targetTransform.childCount;

            // The first child with a matching name is taken; if the rest of the path fails under
            // it, same-named siblings are not tried.
            for (int i = 0; i < childCount; i++)
            {
                Transform currentTransform = targetTransform.GetChild(i);

                // Exact, case-sensitive name comparison.
                if (currentTransform.name.Equals(pathNodes[pathNodeID]))
                {
                    targetTransform = currentTransform;
                    pathNodeID++;

                    return FindColliderNode(ref targetTransform, pathNodes, pathNodeID);
                }
            }

            if (pathNodes.Length == pathNodeID)
            {
                return true;
            }

            // No child matched the current part.
            return false;
        }

        /// <summary>
        /// Bit flags combined into "layer_mask". VolumeLayerMaskBindings matches the whole sum, not
        /// single bits: Int|Nav is 1+2=3 (Trigger), Nav|Cam|NoRay is 2+4+8=14 (Obstacles). A
        /// combination with no entry, such as Cam alone (4), creates no collider.
        /// </summary>
        public enum VolumeLayer
        {
            Int = 1 << 0,
            Nav = 1 << 1,
            Cam = 1 << 2,
            NoRay = 1 << 3,
        }

    }    
}
