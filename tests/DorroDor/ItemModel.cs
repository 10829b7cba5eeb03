/*
 * Builds in-memory model data for tests and turns its node list into a Unity transform hierarchy.
 * Skirt fills a fixed ten-node skeleton and one ring-shaped skirt mesh whose vertices all follow
 * the pelvis. Build creates one GameObject per node, then parents and poses them in a second pass,
 * so a node may name any index as its parent.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Tests.DorroDor
{
    // The shape of the game's model data that item physics reflects over: a model holds its
    // meshes ("Bones") and its node hierarchy ("Nodes").
    public sealed class TestNode
    {
        public string name;
        /// <summary>
        /// Index into the same Nodes array; -1 marks the root, which Build leaves unparented.
        /// </summary>
        public int parentIndex;
        public Vector3 pos;
        public Quaternion rot;
        /// <summary>
        /// Build sets local position and rotation only; scl is not read there.
        /// </summary>
        public Vector3 scl;
    }

    public sealed class TestMesh
    {
        public string name;
        public Vector3[] Vertices;
        /// <summary>
        /// One weight per vertex; in Skirt, boneIndex0 of 0 selects BoneIndices[0], node 1
        /// (pelvis), whose bind pose is Bindposes[0].
        /// </summary>
        public BoneWeight[] BoneWeights;
        public int[] BoneIndices;
        public Matrix4x4[] Bindposes;
        public int UvSet;
        public Bounds Bounds;
    }

    public sealed class TestModel
    {
        public TestMesh[] Bones;
        public TestNode[] Nodes;
    }

    public static class ItemModel
    {
        /// <summary>A small skeleton (pelvis at 1 m, thighs, calves, spine, arms, head) wearing a skirt skinned to the pelvis.</summary>
        public static TestModel Skirt()
        {
            var nodes = new List<TestNode>();
            // Positions lie in the x-y plane relative to the parent, with identity rotation and
            // unit scale.
            void Add(string name, int parent, float x, float y) => nodes.Add(new TestNode { name = name, parentIndex = parent, pos = new Vector3(x, y, 0f), rot = Quaternion.identity, scl = Vector3.one });
            Add("root", -1, 0f, 0f);
            Add("pelvis", 0, 0f, 1f);
            Add("spine", 1, 0f, 0.2f);
            Add("head", 2, 0f, 0.5f);
            Add("l_upperarm", 2, 0.2f, 0.3f);
            Add("r_upperarm", 2, -0.2f, 0.3f);
            Add("l_thigh", 1, 0.1f, -0.05f);
            Add("r_thigh", 1, -0.1f, -0.05f);
            // Parents 6 and 7 are the thighs, so each calf sits at height 1 - 0.05 - 0.45 = 0.5 m.
            Add("l_calf", 6, 0f, -0.45f);
            Add("r_calf", 7, 0f, -0.45f);

            var vertices = new List<Vector3>();
            // 9 rings of 16 vertices (144), radius 0.2, from y = 1.0 down to y = 0.6 at ring 8,
            // which the Bounds (centre 0.8, size 0.4) enclose.
            for (int ring = 0; ring < 9; ring++)
                for (int around = 0; around < 16; around++)
                {
                    float angle = around * Mathf.PI * 2f / 16f;
                    vertices.Add(new Vector3(0.2f * Mathf.Sin(angle), 1f - ring * 0.05f, 0.2f * Mathf.Cos(angle)));
                }
            var weights = new BoneWeight[vertices.Count];
            for (int i = 0; i < weights.Length; i++)
                weights[i] = new BoneWeight { boneIndex0 = 0, weight0 = 1f };
            var mesh = new TestMesh
            {
                name = "skirt_test_LOD0",
                Vertices = vertices.ToArray(),
                BoneWeights = weights,
                BoneIndices = new[] { 1 },
                Bindposes = new[] { Matrix4x4.Translate(new Vector3(0f, -1f, 0f)) },
                Bounds = new Bounds(new Vector3(0f, 0.8f, 0f), new Vector3(0.4f, 0.4f, 0.4f)),
            };
            return new TestModel { Bones = new[] { mesh }, Nodes = nodes.ToArray() };
        }

        /// <summary>The model's nodes as a transform hierarchy; returns the root.</summary>
        public static Transform Build(TestModel model)
        {
            var made = new Transform[model.Nodes.Length];
            for (int i = 0; i < made.Length; i++)
                made[i] = new GameObject(model.Nodes[i].name).transform;
            for (int i = 0; i < made.Length; i++)
            {
                TestNode node = model.Nodes[i];
                if (node.parentIndex >= 0)
                    made[i].SetParent(made[node.parentIndex], false);
                made[i].localPosition = node.pos;
                made[i].localRotation = node.rot;
            }
            // Node 0 is returned as the root; a node with a negative parent index stays at top
            // level.
            return made[0];
        }
    }
}
