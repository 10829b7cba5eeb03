/*
 * Reshapes a LockwoodModel's hand meshes according to a HandPlan. The constructor indexes the node
 * names and tags each node as left hand, right hand or other by its name prefix. It also finds the
 * skin material, records one bindpose per node and measures an avatar box that is widened by its
 * own mirror in x. Run gives each mesh a slot by name, judges which side each hand set is weighted
 * to, then cuts those meshes and mirrors them where needed onto the wanted side. It poses each
 * slot with its adjustment and hands the new mesh list back to the model. The side, pivot and
 * posing steps all read bone weights through the dominant-bone and per-node weight helpers, and
 * every edited mesh gets bounds that contain the whole avatar.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Valmetix
{
    /// <summary>
    /// Run writes into the vertex data of the meshes it poses and replaces the model's mesh list,
    /// so all later reads of the model see the edited result.
    /// </summary>
    internal sealed class HandSurgery
    {
        /// <summary>
        /// Pairs a mesh bound for the new list with the slot it was given, so the posing passes can
        /// pick meshes by slot.
        /// </summary>
        private struct Part
        {
            public LockwoodModel.LockwoodMesh Mesh;
            public int Slot;
        }
        private readonly LockwoodModel m_Model;
        private readonly HandPlan m_Plan;
        private readonly string[] m_NodeNames;
        /// <summary>
        /// Indexed by node number, the same numbering DominantBone returns: 'L' for names beginning
        /// CharacterLeftHand, 'R' for CharacterRightHand, 'C' for every other node.
        /// </summary>
        private readonly char[] m_NodeSides;
        /// <summary>
        /// Maps each name to its first node index; a later node with the same name is never
        /// entered.
        /// </summary>
        private readonly Dictionary<string, int> m_NodeIndex = new Dictionary<string, int>();
        /// <summary>
        /// Node index to the first bindpose any mesh gives for it; Mirror uses this to add a bone
        /// that a cut mesh did not already reference.
        /// </summary>
        private readonly Dictionary<int, Matrix4x4> m_Bindposes = new Dictionary<int, Matrix4x4>();
        /// <summary>
        /// Measured once in the constructor, before any mesh is changed, and used as the floor for
        /// every bounds this class writes.
        /// </summary>
        private readonly Bounds m_AvatarBounds;
        /// <summary>
        /// Index of the first material named Valmetix_Player_Arms, or -1; meshes with this material
        /// count as skin and are skipped by most side, tint and posing passes.
        /// </summary>
        private readonly int m_SkinMaterial = -1;
        private readonly int m_LeftHand = -1;
        private readonly int m_RightHand = -1;
        /// <summary>
        /// A set lies on one side when more than 95% of its sampled vertices are dominated by that
        /// side's hand nodes; the 5% complement is the bar for 'B'.
        /// </summary>
        private const float OneSided = 0.95f;
        /// <summary>
        /// Column used for right-hand UVs when no left-hand mesh supplies one.
        /// </summary>
        private const int HandsTint = 7;
        public HandSurgery(LockwoodModel model, HandPlan plan)
        {
            m_Model = model;
            m_Plan = plan;
            int count = model.ValmetixNodeCount;
            m_NodeNames = new string[count];
            m_NodeSides = new char[count];
            for (int i = 0; i < count; i++)
            {
                // Null names become empty, so neither the prefix tests nor the dictionary ever
                // receive null.
                string name = model.ValmetixNodeName(i) ?? string.Empty;
                m_NodeNames[i] = name;
                m_NodeSides[i] = name.StartsWith("CharacterLeftHand", StringComparison.Ordinal) ? 'L'
                    : name.StartsWith("CharacterRightHand", StringComparison.Ordinal) ? 'R'
                    : 'C';
                if (!m_NodeIndex.ContainsKey(name))
                {
                    m_NodeIndex.Add(name, i);
                }
            }
            // TryGetValue writes 0 when the key is missing, so the check after it puts back -1,
            // which Run reads as an absent hand.
            m_NodeIndex.TryGetValue("CharacterLeftHand", out m_LeftHand);
            if (!m_NodeIndex.ContainsKey("CharacterLeftHand"))
            {
                m_LeftHand = -1;
            }
            m_NodeIndex.TryGetValue("CharacterRightHand", out m_RightHand);
            if (!m_NodeIndex.ContainsKey("CharacterRightHand"))
            {
                m_RightHand = -1;
            }
            var materials = model.Materials;
            for (int i = 0; i < materials.Length; i++)
            {
                if (materials[i] != null && materials[i].name == "Valmetix_Player_Arms")
                {
                    m_SkinMaterial = i;
                    break;
                }
            }
            var meshes = model.Meshes;
            m_AvatarBounds = AvatarBounds(meshes);
            foreach (var mesh in meshes)
            {
                if (mesh.meshBones == null || mesh.bindposes == null)
                {
                    continue;
                }
                // Only indices present in both arrays are read; the first mesh that lists a node
                // supplies its bindpose.
                int count2 = Math.Min(mesh.meshBones.Length, mesh.bindposes.Length);
                for (int j = 0; j < count2; j++)
                {
                    if (!m_Bindposes.ContainsKey(mesh.meshBones[j]))
                    {
                        m_Bindposes.Add(mesh.meshBones[j], mesh.bindposes[j]);
                    }
                }
            }
        }
        /// <summary>
        /// Returns without touching the model unless both hand nodes exist. Slots and sides are
        /// measured on the original meshes before any cutting.
        /// </summary>
        public void Run()
        {
            if (m_LeftHand < 0 || m_RightHand < 0)
            {
                return;
            }
            var meshes = m_Model.Meshes;
            var slots = AssignSlots(meshes);
            // Each verdict is 'L', 'R', 'B' (both sides), 'C' (neither side dominant) or 'N' (no
            // usable vertex); slot2 only matters when a right hand is planned.
            char slot1 = OneSideOf(meshes, slots, 1);
            char slot2 = OneSideOf(meshes, slots, 2);
            var kept = new List<LockwoodModel.LockwoodMesh>(meshes.Length);
            var parts = new List<Part>();
            for (int i = 0; i < meshes.Length; i++)
            {
                var mesh = meshes[i];
                int slot = slots[i];
                // Unselected meshes pass straight through and are never posed.
                if (slot == 0)
                {
                    kept.Add(mesh);
                    continue;
                }
                LockwoodModel.LockwoodMesh signet;
                // Accessories keep their original mesh objects, so posing them later edits those
                // objects in place.
                if (slot >= 3)
                {
                    kept.Add(mesh);
                    parts.Add(new Part { Mesh = mesh, Slot = slot });
                    continue;
                }
                // With only a left hand planned, slot 1 and slot 2 meshes stay whole and
                // unmirrored; only slot 1 becomes a part, so slot 2 meshes are kept but never
                // moved.
                if (!m_Plan.Right)
                {
                    kept.Add(mesh);
                    if (slot == 1)
                    {
                        parts.Add(new Part { Mesh = mesh, Slot = 1 });
                    }
                    continue;
                }
                // Slot 1 becomes the left hand: a set lying on the right keeps only its right-side
                // vertices and is mirrored across, otherwise its right-side vertices are dropped
                // and the rest stays where it is.
                if (slot == 1)
                {
                    signet = slot1 == 'R' ? Mirror(HandOnSide(mesh, 'R', true)) : HandOnSide(mesh, 'R', false);
                }
                else if (slot2 == 'C')
                {
                    // Slot 2 becomes the right hand: a set judged 'C' just loses its left-side
                    // vertices.
                    signet = HandOnSide(mesh, 'L', false);
                }
                else
                {
                    // A left-lying set keeps its left side and is mirrored; any other verdict,
                    // including 'B' and 'N', keeps only its right-side vertices.
                    signet = slot2 == 'L' ? Mirror(HandOnSide(mesh, 'L', true)) : HandOnSide(mesh, 'R', true);
                }
                // When the cut leaves no vertex or no whole triangle, the source mesh leaves the
                // output entirely and is neither kept nor posed.
                if (signet == null || signet.triangles == null || signet.triangles.Length == 0)
                {
                    continue;
                }
                kept.Add(signet);
                parts.Add(new Part { Mesh = signet, Slot = slot });
            }
            Debug.Log("Valmetix vrchat hand surgery: slot1=" + slot1 + " slot2=" +
                (m_Plan.Right ? slot2.ToString() : "-") + " hands=" + parts.Count);
            var materials = m_Model.Materials;
            foreach (var part in parts)
            {
                var mesh = part.Mesh;
                // The material lookup guards against an index outside the material array.
                var material = mesh.materialIndex >= 0 && mesh.materialIndex < materials.Length
                    ? materials[mesh.materialIndex] : null;
                Debug.Log("Valmetix hand part slot=" + part.Slot + " name=" + mesh.name + " lod=" + mesh.lodLevel +
                    " mat=" + mesh.materialIndex + " name=" + (material != null ? material.name : null) +
                    " " + (material != null ? material.shaderName : null) + " " +
                    (material != null ? material.diffuseTextureName : null) + " uvcol=" +
                    (mesh.uv != null && mesh.uv.Length > 0 ? TileColumn(mesh.uv).ToString() : "-") +
                    " uv=" + Range(mesh.uv) + " uv2=" + Range(mesh.uv2) + " uv3=" + Range(mesh.uv3) +
                    " c0=" + (mesh.colors32 != null && mesh.colors32.Length > 0 ? mesh.colors32[0].ToString() : "-"));
            }
            // With only a left hand planned and that set lying on the right, the unmirrored set is
            // posed about the right-hand node, and Transform then flips its side sign as well.
            int leftHand = !m_Plan.Right && slot1 == 'R' ? m_RightHand : m_LeftHand;
            Transform(parts, 1, leftHand, m_Plan.LeftAdjust);
            if (m_Plan.Right)
            {
                Transform(parts, 2, m_RightHand, m_Plan.RightAdjust);
                // The UV column is read from the original slot 1 meshes; NormaliseHands only
                // shifts uv, so the poses just applied are unaffected.
                NormaliseHands(parts, HandTintColumn(meshes, slots));
            }
            for (int i = 0; i < m_Plan.Accessories.Count; i++)
            {
                // Accessory i was given slot 3 + i by AssignSlots, which adds candidates in the
                // plan's order.
                Transform(parts, 3 + i, m_Plan.Accessories[i].Adjust);
            }
            // Cut slot 1 and slot 2 sources are replaced here by their cut versions, while
            // accessories and unselected meshes keep their original objects.
            m_Model.ValmetixSetMeshes(kept.ToArray());
        }
        // The column the right hands are moved to: a left-hand set's own
        // tile when it has one, otherwise tile 7.
        private int HandTintColumn(LockwoodModel.LockwoodMesh[] meshes, int[] slots)
        {
            // Slot 1 meshes are scanned in model order, and the first non-skin one with UVs
            // decides.
            for (int i = 0; i < meshes.Length; i++)
            {
                var mesh = meshes[i];
                if (slots[i] != 1 || IsSkin(mesh) || mesh.uv == null || mesh.uv.Length == 0)
                {
                    continue;
                }
                return TileColumn(mesh.uv);
            }
            return HandsTint;
        }
        /// <summary>
        /// Moves each non-skin right-hand part's UVs by whole tiles in u so that the part starts in
        /// the given column. For example, column 7 and a lowest u of 3.2 give a delta of 4 and a
        /// new lowest u of 7.2. Parts using the Lockwood/TextureCycleOpaque shader and parts
        /// already in the column are left alone.
        /// </summary>
        private void NormaliseHands(List<Part> parts, int column)
        {
            foreach (var part in parts)
            {
                var mesh = part.Mesh;
                if (part.Slot != 2 || IsSkin(mesh) || mesh.uv == null || mesh.uv.Length == 0)
                {
                    continue;
                }
                var material = mesh.materialIndex >= 0 && mesh.materialIndex < m_Model.Materials.Length
                    ? m_Model.Materials[mesh.materialIndex] : null;
                if (material != null && material.shaderName == "Lockwood/TextureCycleOpaque")
                {
                    continue;
                }
                int delta = column - TileColumn(mesh.uv);
                if (delta == 0)
                {
                    continue;
                }
                for (int v = 0; v < mesh.uv.Length; v++)
                {
                    mesh.uv[v].x += delta;
                }
            }
        }
        /// <summary>
        /// Returns the integer tile that holds the smallest u. The small bias keeps a minimum of
        /// 2.99995 in tile 3, because floor(3.00005) is 3. The caller must pass a non-empty array.
        /// </summary>
        private static int TileColumn(Vector2[] uv)
        {
            float min = uv[0].x;
            for (int v = 1; v < uv.Length; v++)
            {
                if (uv[v].x < min)
                {
                    min = uv[v].x;
                }
            }
            return (int)Math.Floor(min + 0.0001f);
        }
        // Counts, not distinct names, so a set may repeat a mesh. Slot 0 is
        // unselected, 1 the left hand, 2 the right hand, 3 onwards the
        // accessories.
        private int[] AssignSlots(LockwoodModel.LockwoodMesh[] meshes)
        {
            // Candidates are tried in the order left, right, accessories, and each match uses up
            // one count. If the left list names Glove twice and the model has three meshes called
            // Glove, the first two in model order get slot 1 and the third falls to a later
            // candidate or stays 0.
            var slots = new int[meshes.Length];
            var left = Counts(m_Plan.LeftMeshes);
            // Without a right hand an empty dictionary still fills index 1, so accessories keep
            // slots 3 onward and no mesh can get slot 2.
            var right = m_Plan.Right ? Counts(m_Plan.RightMeshes) : new Dictionary<string, int>();
            var candidates = new List<Dictionary<string, int>> { left, right };
            foreach (var accessory in m_Plan.Accessories)
            {
                candidates.Add(Counts(accessory.Meshes));
            }
            for (int i = 0; i < meshes.Length; i++)
            {
                string name = meshes[i].name ?? string.Empty;
                for (int c = 0; c < candidates.Count; c++)
                {
                    if (candidates[c].TryGetValue(name, out int count) && count > 0)
                    {
                        candidates[c][name] = count - 1;
                        slots[i] = c + 1;
                        break;
                    }
                }
            }
            return slots;
        }
        /// <summary>
        /// A null list gives no counts; null entries are counted under the empty string, the same
        /// key AssignSlots uses for an unnamed mesh.
        /// </summary>
        private static Dictionary<string, int> Counts(List<string> names)
        {
            var counts = new Dictionary<string, int>();
            if (names == null)
            {
                return counts;
            }
            foreach (string name in names)
            {
                counts.TryGetValue(name ?? string.Empty, out int count);
                counts[name ?? string.Empty] = count + 1;
            }
            return counts;
        }
        /// <summary>
        /// When no skin material was found the field is -1, so only a mesh whose own material index
        /// is -1 counts as skin.
        /// </summary>
        private bool IsSkin(LockwoodModel.LockwoodMesh mesh)
        {
            return mesh.materialIndex == m_SkinMaterial;
        }
        /// <summary>
        /// Counts vertices over LOD 0, non-skin meshes of the slot that have vertices and bone
        /// weights. For example, 100 samples with 96 on the left give 0.96 &gt; 0.95 and so 'L'.
        /// Forty left and fifty right both exceed 0.05, giving 'B'. Three left and two right give
        /// 'C'. With no samples it returns 'N'.
        /// </summary>
        private char OneSideOf(LockwoodModel.LockwoodMesh[] meshes, int[] slots, int slot)
        {
            int samples = 0;
            int left = 0;
            int right = 0;
            for (int i = 0; i < meshes.Length; i++)
            {
                var mesh = meshes[i];
                if (slots[i] != slot || mesh.lodLevel != 0 || IsSkin(mesh) || mesh.vertices == null || mesh.boneWeights == null)
                {
                    continue;
                }
                for (int v = 0; v < mesh.vertices.Length; v++)
                {
                    char side = SideOf(mesh, v);
                    samples++;
                    if (side == 'L')
                    {
                        left++;
                    }
                    else if (side == 'R')
                    {
                        right++;
                    }
                }
            }
            if (samples == 0)
            {
                return 'N';
            }
            float leftFraction = (float)left / samples;
            float rightFraction = (float)right / samples;
            if (leftFraction > OneSided)
            {
                return 'L';
            }
            if (rightFraction > OneSided)
            {
                return 'R';
            }
            return leftFraction > 1f - OneSided && rightFraction > 1f - OneSided ? 'B' : 'C';
        }
        /// <summary>
        /// Takes the channel with the largest weight, keeping the earlier channel on a tie, and
        /// turns its mesh-local bone index into a model node through meshBones. Returns -1 for
        /// missing weights or bones, a vertex past the weight array, or a bone index outside
        /// meshBones.
        /// </summary>
        private int DominantBone(LockwoodModel.LockwoodMesh mesh, int vertex)
        {
            if (mesh.boneWeights == null || vertex >= mesh.boneWeights.Length || mesh.meshBones == null)
            {
                return -1;
            }
            var bw = mesh.boneWeights[vertex];
            int bone = bw.boneIndex0;
            float weight = bw.weight0;
            if (bw.weight1 > weight)
            {
                weight = bw.weight1;
                bone = bw.boneIndex1;
            }
            if (bw.weight2 > weight)
            {
                weight = bw.weight2;
                bone = bw.boneIndex2;
            }
            if (bw.weight3 > weight)
            {
                bone = bw.boneIndex3;
            }
            if (bone < 0 || bone >= mesh.meshBones.Length)
            {
                return -1;
            }
            return mesh.meshBones[bone];
        }
        /// <summary>
        /// A vertex with no resolvable dominant node, or one outside the node table, counts as 'C'.
        /// </summary>
        private char SideOf(LockwoodModel.LockwoodMesh mesh, int vertex)
        {
            int node = DominantBone(mesh, vertex);
            return node >= 0 && node < m_NodeSides.Length ? m_NodeSides[node] : 'C';
        }
        // The share of one vertex's weights that ride a named node.
        private static float Weight(LockwoodModel.LockwoodMesh mesh, int vertex, int node)
        {
            if (mesh.boneWeights == null || vertex >= mesh.boneWeights.Length || mesh.meshBones == null)
            {
                return 0f;
            }
            var bw = mesh.boneWeights[vertex];
            float total = 0f;
            total += WeightOf(mesh, bw.boneIndex0, bw.weight0, node);
            total += WeightOf(mesh, bw.boneIndex1, bw.weight1, node);
            total += WeightOf(mesh, bw.boneIndex2, bw.weight2, node);
            total += WeightOf(mesh, bw.boneIndex3, bw.weight3, node);
            return total;
        }
        /// <summary>
        /// Non-positive weights and bone indices outside meshBones add nothing.
        /// </summary>
        private static float WeightOf(LockwoodModel.LockwoodMesh mesh, int bone, float weight, int node)
        {
            if (weight <= 0f || bone < 0 || bone >= mesh.meshBones.Length || mesh.meshBones[bone] != node)
            {
                return 0f;
            }
            return weight;
        }
        /// <summary>
        /// Builds a new mesh from the vertices whose side equals side when keep is true, or differs
        /// from it when keep is false. The remap array gives each kept vertex its compact new index
        /// and -1 otherwise, so sides L, R, L with side 'L' and keep true give 0, -1, 1 and n = 2.
        /// A triangle survives only if all three corners do, so triangles spanning both groups are
        /// dropped. Returns null when nothing is kept.
        /// </summary>
        private LockwoodModel.LockwoodMesh HandOnSide(LockwoodModel.LockwoodMesh mesh, char side, bool keep)
        {
            if (mesh.vertices == null || mesh.triangles == null)
            {
                return null;
            }
            int count = mesh.vertices.Length;
            var remap = new int[count];
            int n = 0;
            for (int i = 0; i < count; i++)
            {
                remap[i] = (SideOf(mesh, i) == side) == keep ? n++ : -1;
            }
            if (n == 0)
            {
                return null;
            }
            var triangles = new List<int>(mesh.triangles.Length);
            for (int i = 0; i + 2 < mesh.triangles.Length; i += 3)
            {
                int a = remap[mesh.triangles[i]];
                int b = remap[mesh.triangles[i + 1]];
                int c = remap[mesh.triangles[i + 2]];
                if (a >= 0 && b >= 0 && c >= 0)
                {
                    triangles.Add(a);
                    triangles.Add(b);
                    triangles.Add(c);
                }
            }
            var signet = new LockwoodModel.LockwoodMesh
            {
                name = mesh.name,
                nodeIndex = mesh.nodeIndex,
                materialIndex = mesh.materialIndex,
                lodLevel = mesh.lodLevel,
                vertices = Pick(mesh.vertices, remap, n),
                normals = Pick(mesh.normals, remap, n),
                colors32 = Pick(mesh.colors32, remap, n),
                uv = Pick(mesh.uv, remap, n),
                uv2 = Pick(mesh.uv2, remap, n),
                uv3 = Pick(mesh.uv3, remap, n),
                uv4 = Pick(mesh.uv4, remap, n),
                tangents = Pick(mesh.tangents, remap, n),
                boneWeights = Pick(mesh.boneWeights, remap, n),
                bindposes = mesh.bindposes != null ? (Matrix4x4[])mesh.bindposes.Clone() : null,
                meshBones = mesh.meshBones != null ? (int[])mesh.meshBones.Clone() : new int[0],
                triangles = triangles.ToArray(),
            };
            // The bounds come from MeshBounds, so they hold the avatar box as well as the cut
            // vertices.
            signet.bounds = MeshBounds(signet.vertices);
            return signet;
        }
        /// <summary>
        /// Returns null for a missing channel or one whose length differs from the vertex count;
        /// otherwise each kept element lands at its remapped index.
        /// </summary>
        private static T[] Pick<T>(T[] source, int[] remap, int count)
        {
            if (source == null || source.Length != remap.Length)
            {
                return null;
            }
            var result = new T[count];
            for (int i = 0; i < remap.Length; i++)
            {
                if (remap[i] >= 0)
                {
                    result[remap[i]] = source[i];
                }
            }
            return result;
        }
        // Reflection through the avatar's own YZ plane. The triangles are
        // unwound, because a mirroring with a negative determinant would
        // otherwise be culled from every angle.
        private LockwoodModel.LockwoodMesh Mirror(LockwoodModel.LockwoodMesh mesh)
        {
            if (mesh == null)
            {
                return null;
            }
            for (int i = 0; i < mesh.vertices.Length; i++)
            {
                var v = mesh.vertices[i];
                mesh.vertices[i] = new Vector3(-v.x, v.y, v.z);
            }
            if (mesh.normals != null)
            {
                for (int i = 0; i < mesh.normals.Length; i++)
                {
                    var n = mesh.normals[i];
                    mesh.normals[i] = new Vector3(-n.x, n.y, n.z);
                }
            }
            if (mesh.tangents != null)
            {
                for (int i = 0; i < mesh.tangents.Length; i++)
                {
                    var t = mesh.tangents[i];
                    // The tangent's handedness sign is negated along with x, because a reflection
                    // reverses the orientation of the tangent frame.
                    mesh.tangents[i] = new Vector4(-t.x, t.y, t.z, -t.w);
                }
            }
            for (int i = 0; i + 2 < mesh.triangles.Length; i += 3)
            {
                int tmp = mesh.triangles[i + 1];
                mesh.triangles[i + 1] = mesh.triangles[i + 2];
                mesh.triangles[i + 2] = tmp;
            }
            // Each bone slot whose node is a left-hand node is redirected to its right-hand twin,
            // and the reverse, so the reflected vertices follow the opposite hand; other slots
            // keep their index.
            if (mesh.boneWeights != null && mesh.meshBones != null && mesh.bindposes != null)
            {
                var meshBones = new List<int>(mesh.meshBones);
                var bindposes = new List<Matrix4x4>(mesh.bindposes);
                // The count is taken before mapping because MirroredBone may append nodes, and
                // those appended entries need no mapping of their own.
                int count = meshBones.Count;
                var map = new int[count];
                for (int j = 0; j < count; j++)
                {
                    map[j] = MirroredBone(meshBones, bindposes, j);
                }
                for (int v = 0; v < mesh.boneWeights.Length; v++)
                {
                    var bw = mesh.boneWeights[v];
                    bw.boneIndex0 = MapIndex(map, bw.boneIndex0);
                    bw.boneIndex1 = MapIndex(map, bw.boneIndex1);
                    bw.boneIndex2 = MapIndex(map, bw.boneIndex2);
                    bw.boneIndex3 = MapIndex(map, bw.boneIndex3);
                    mesh.boneWeights[v] = bw;
                }
                mesh.meshBones = meshBones.ToArray();
                mesh.bindposes = bindposes.ToArray();
            }
            // Cleared because the triangle order these accompany has just been rewound.
            mesh.sortedTriangles = null;
            mesh.viewDirections = null;
            mesh.bounds = MeshBounds(mesh.vertices);
            return mesh;
        }
        /// <summary>
        /// Indices outside the map pass through unchanged.
        /// </summary>
        private static int MapIndex(int[] map, int index)
        {
            return index >= 0 && index < map.Length ? map[index] : index;
        }
        /// <summary>
        /// For example, a slot for CharacterLeftHandIndex1 looks up CharacterRightHandIndex1. If
        /// that node is already in the mesh's bone list its slot is reused; otherwise it is
        /// appended with the bindpose gathered in the constructor. The original slot comes back
        /// when the name has no hand prefix, the twin node does not exist, or no mesh gave it a
        /// bindpose.
        /// </summary>
        private int MirroredBone(List<int> meshBones, List<Matrix4x4> bindposes, int bone)
        {
            int node = meshBones[bone];
            if (node < 0 || node >= m_NodeNames.Length)
            {
                return bone;
            }
            string name = m_NodeNames[node];
            string mirrored;
            if (name.StartsWith("CharacterLeftHand", StringComparison.Ordinal))
            {
                mirrored = "CharacterRightHand" + name.Substring("CharacterLeftHand".Length);
            }
            else if (name.StartsWith("CharacterRightHand", StringComparison.Ordinal))
            {
                mirrored = "CharacterLeftHand" + name.Substring("CharacterRightHand".Length);
            }
            else
            {
                return bone;
            }
            if (!m_NodeIndex.TryGetValue(mirrored, out int node2))
            {
                return bone;
            }
            int twin = meshBones.IndexOf(node2);
            if (twin >= 0)
            {
                return twin;
            }
            if (!m_Bindposes.TryGetValue(node2, out Matrix4x4 bindpose))
            {
                return bone;
            }
            meshBones.Add(node2);
            bindposes.Add(bindpose);
            return meshBones.Count - 1;
        }
        /// <summary>
        /// Poses one hand slot about its pivot. Each non-skin vertex moves toward its fully
        /// adjusted position in proportion to its weight on the hand node, so a weight of 0.5 moves
        /// it halfway. The full position scales the vertex's offset from the pivot by 2 to the
        /// power Details.z, turns it by Details.w degrees about the y axis and adds the offset.
        /// Skin meshes only supply the pivot and are not moved.
        /// </summary>
        private void Transform(List<Part> parts, int slot, int handNode, HandAdjust adjust)
        {
            if (adjust == null || adjust.IsNeutral || handNode < 0)
            {
                return;
            }
            if (!Pivot(parts, slot, handNode, out Vector3 pivot))
            {
                return;
            }
            // A right-hand node flips the sign of both the sideways offset and the angle, so equal
            // settings move the two hands as mirror images.
            float sideSign = handNode == m_LeftHand ? 1f : -1f;
            // Details.x feeds y, Details.y feeds the sideways x, and Depth feeds z; Details.z of 1
            // doubles the size and -1 halves it.
            var offset = new Vector3(sideSign * adjust.Details.y, adjust.Details.x, adjust.Depth);
            float scale = Mathf.Pow(2f, adjust.Details.z);
            float radians = sideSign * adjust.Details.w * 0.017453292f;
            float cos = (float)Math.Cos(radians);
            float sin = (float)Math.Sin(radians);
            foreach (var part in parts)
            {
                var mesh = part.Mesh;
                if (part.Slot != slot || IsSkin(mesh) || mesh.vertices == null)
                {
                    continue;
                }
                for (int v = 0; v < mesh.vertices.Length; v++)
                {
                    float weight = Weight(mesh, v, handNode);
                    if (weight <= 0f)
                    {
                        continue;
                    }
                    var v0 = mesh.vertices[v];
                    var v1 = pivot + offset + Rotate((v0 - pivot) * scale, cos, sin);
                    mesh.vertices[v] = v0 + (v1 - v0) * weight;
                    if (mesh.normals != null && v < mesh.normals.Length)
                    {
                        var n0 = mesh.normals[v];
                        // Normals and tangents are turned but not scaled, blended by the same
                        // weight; a normal that blends to near zero length keeps its old value.
                        var n1 = n0 + (Rotate(n0, cos, sin) - n0) * weight;
                        float length = n1.magnitude;
                        mesh.normals[v] = length > 0.000001f ? n1 / length : n0;
                    }
                    if (mesh.tangents != null && v < mesh.tangents.Length)
                    {
                        var t = mesh.tangents[v];
                        var xyz = new Vector3(t.x, t.y, t.z);
                        var r = xyz + (Rotate(xyz, cos, sin) - xyz) * weight;
                        mesh.tangents[v] = new Vector4(r.x, r.y, r.z, t.w);
                    }
                }
                // The bounds are refreshed after every vertex of the mesh has moved.
                mesh.bounds = MeshBounds(mesh.vertices);
            }
        }
        // An accessory is posed as one rigid body about the centre of its
        // own bounds.
        private void Transform(List<Part> parts, int slot, HandAdjust adjust)
        {
            if (adjust == null || adjust.IsNeutral)
            {
                return;
            }
            // The centre comes only from LOD 0, non-skin meshes, but every LOD of the slot is then
            // moved about it, so the levels stay aligned.
            bool any = false;
            var lo = Vector3.zero;
            var hi = Vector3.zero;
            foreach (var part in parts)
            {
                var mesh = part.Mesh;
                if (part.Slot != slot || mesh.lodLevel != 0 || IsSkin(mesh) || mesh.vertices == null)
                {
                    continue;
                }
                foreach (var v in mesh.vertices)
                {
                    if (!any)
                    {
                        lo = v;
                        hi = v;
                        any = true;
                        continue;
                    }
                    lo = new Vector3(Math.Min(lo.x, v.x), Math.Min(lo.y, v.y), Math.Min(lo.z, v.z));
                    hi = new Vector3(Math.Max(hi.x, v.x), Math.Max(hi.y, v.y), Math.Max(hi.z, v.z));
                }
            }
            if (!any)
            {
                return;
            }
            var pivot = (lo + hi) * 0.5f;
            // Unlike the hand pose, x takes -Details.x and y takes Details.y, the turn is about
            // the x axis, and bone weights play no part.
            var offset = new Vector3(-adjust.Details.x, adjust.Details.y, adjust.Depth);
            float scale = Mathf.Pow(2f, adjust.Details.z);
            float radians = adjust.Details.w * 0.017453292f;
            float cos = (float)Math.Cos(radians);
            float sin = (float)Math.Sin(radians);
            foreach (var part in parts)
            {
                var mesh = part.Mesh;
                if (part.Slot != slot || IsSkin(mesh) || mesh.vertices == null)
                {
                    continue;
                }
                for (int v = 0; v < mesh.vertices.Length; v++)
                {
                    // Every vertex moves fully, so the accessory keeps its shape apart from the
                    // uniform scale.
                    mesh.vertices[v] = pivot + offset + RotateX(((mesh.vertices[v] - pivot) * scale), cos, sin);
                }
                if (mesh.normals != null)
                {
                    for (int n = 0; n < mesh.normals.Length; n++)
                    {
                        mesh.normals[n] = RotateX(mesh.normals[n], cos, sin);
                    }
                }
                if (mesh.tangents != null)
                {
                    for (int t = 0; t < mesh.tangents.Length; t++)
                    {
                        var r = mesh.tangents[t];
                        var rotated = RotateX(new Vector3(r.x, r.y, r.z), cos, sin);
                        mesh.tangents[t] = new Vector4(rotated.x, rotated.y, rotated.z, r.w);
                    }
                }
                mesh.bounds = MeshBounds(mesh.vertices);
            }
        }
        /// <summary>
        /// Prefers the mean position of the slot's LOD 0 skin vertices whose dominant bone is the
        /// hand node. Returns false only when the weighted fallback also finds nothing, and
        /// Transform then leaves the slot unposed.
        /// </summary>
        private bool Pivot(List<Part> parts, int slot, int handNode, out Vector3 pivot)
        {
            var sum = Vector3.zero;
            int n = 0;
            foreach (var part in parts)
            {
                var mesh = part.Mesh;
                if (part.Slot != slot || mesh.lodLevel != 0 || !IsSkin(mesh) || mesh.vertices == null)
                {
                    continue;
                }
                for (int v = 0; v < mesh.vertices.Length; v++)
                {
                    if (DominantBone(mesh, v) == handNode)
                    {
                        sum += mesh.vertices[v];
                        n++;
                    }
                }
            }
            if (n == 0)
            {
                // With no skin in this slot, the selection's own meshes are
                // averaged by their weight on the hand instead.
                float total = 0f;
                foreach (var part in parts)
                {
                    var mesh = part.Mesh;
                    if (part.Slot != slot || mesh.lodLevel != 0 || IsSkin(mesh) || mesh.vertices == null)
                    {
                        continue;
                    }
                    for (int v = 0; v < mesh.vertices.Length; v++)
                    {
                        float weight = Weight(mesh, v, handNode);
                        sum += mesh.vertices[v] * weight;
                        total += weight;
                    }
                }
                if (total <= 0f)
                {
                    pivot = Vector3.zero;
                    return false;
                }
                pivot = sum / total;
                return true;
            }
            pivot = sum / n;
            return true;
        }
        /// <summary>
        /// Turns about the y axis and leaves y as it is; at 90 degrees (cos 0, sin 1), (1,0,0) goes
        /// to (0,0,-1).
        /// </summary>
        private static Vector3 Rotate(Vector3 vector, float cos, float sin)
        {
            return new Vector3(cos * vector.x + sin * vector.z, vector.y, -sin * vector.x + cos * vector.z);
        }
        /// <summary>
        /// Turns about the x axis and leaves x as it is; at 90 degrees, (0,1,0) goes to (0,0,1).
        /// </summary>
        private static Vector3 RotateX(Vector3 vector, float cos, float sin)
        {
            return new Vector3(vector.x, cos * vector.y - sin * vector.z, sin * vector.y + cos * vector.z);
        }
        // The renderers cull against this, so a mesh that has moved out of it
        // would simply not draw.
        private Bounds MeshBounds(Vector3[] vertices)
        {
            // Starting from the avatar box means the result is never smaller than it, and vertices
            // moved beyond it widen it further.
            var bounds = m_AvatarBounds;
            if (vertices != null && vertices.Length > 0)
            {
                bounds.Encapsulate(Bounds(vertices));
            }
            return bounds;
        }
        private static Bounds AvatarBounds(LockwoodModel.LockwoodMesh[] meshes)
        {
            // If every mesh is null the result stays a zero-size box at the origin.
            var bounds = new Bounds();
            bool any = false;
            foreach (var mesh in meshes)
            {
                if (mesh == null)
                {
                    continue;
                }
                // A mesh whose stored bounds have zero size gets a box computed from its vertices
                // instead.
                var b = mesh.bounds.size != Vector3.zero ? mesh.bounds : Bounds(mesh.vertices);
                if (any)
                {
                    bounds.Encapsulate(b);
                }
                else
                {
                    bounds = b;
                    any = true;
                }
            }
            // The mirrored skin must still fit, so the box is taken both ways.
            bounds.Encapsulate(new Bounds(new Vector3(-bounds.center.x, bounds.center.y, bounds.center.z), bounds.size));
            return bounds;
        }
        /// <summary>
        /// Formats the per-component minimum and maximum as lo..hi with up to three decimals, or
        /// "-" for a missing or empty channel; only Run's log uses it.
        /// </summary>
        private static string Range(Vector2[] values)
        {
            if (values == null || values.Length == 0)
            {
                return "-";
            }
            var lo = values[0];
            var hi = values[0];
            foreach (var v in values)
            {
                lo = Vector2.Min(lo, v);
                hi = Vector2.Max(hi, v);
            }
            return lo.ToString("0.###") + ".." + hi.ToString("0.###");
        }
        /// <summary>
        /// Builds an axis-aligned box from the per-axis minimum and maximum; null or empty input
        /// gives a zero-size box at the origin.
        /// </summary>
        private static Bounds Bounds(Vector3[] vertices)
        {
            if (vertices == null || vertices.Length == 0)
            {
                return new Bounds();
            }
            var lo = vertices[0];
            var hi = vertices[0];
            for (int i = 1; i < vertices.Length; i++)
            {
                var v = vertices[i];
                lo = new Vector3(Math.Min(lo.x, v.x), Math.Min(lo.y, v.y), Math.Min(lo.z, v.z));
                hi = new Vector3(Math.Max(hi.x, v.x), Math.Max(hi.y, v.y), Math.Max(hi.z, v.z));
            }
            return new Bounds((lo + hi) * 0.5f, hi - lo);
        }
    }
}
