using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using global::DorroDor;
using UnityEngine;
using Xunit;

namespace Tests.DorroDor
{
    // Jobs D1-D3: configuration, planning chains from meshes, simulating them; then the rules they rest on.
    [Collection("Engine")]
    public sealed class ItemPhysicsTests : IDisposable
    {
        public ItemPhysicsTests()
        {
            EngineLoop.Reset();
            ItemPhysics.Restore();
            ItemPhysics.SetLocal(true, 1f, 1f, 1f);
            ItemPhysics.Enabled = true;
        }

        public void Dispose()
        {
            ItemPhysics.Restore();
        }

        // D1: the configuration shipped in streaming assets and the local settings in PlayerPrefs.
        [Fact]
        public void Initialize_ReadsLocalSettingsAndShippedConfiguration()
        {
            string path = Path.Combine(Application.streamingAssetsPath, "DorroDor.configuration.json");
            Directory.CreateDirectory(Application.streamingAssetsPath);
            File.WriteAllText(path, "{\"version\":7,\"styles\":[{\"style\":\"Hair\",\"lengthFraction\":0.5,\"width\":45,\"breeze\":2.5}]}");
            PlayerPrefs.SetInt(ItemPhysics.OnKey, 0);
            PlayerPrefs.SetFloat(ItemPhysics.HairKey, 5f);
            try
            {
                ItemPhysics.Initialize();

                Assert.False(ItemPhysics.LocalOn);
                Assert.Equal(2f, ItemPhysics.Local.x);
                Assert.Equal(2.5f, Style.Hair.Breeze);
                Assert.Equal(8, Style.Hair.Sectors);
                Assert.NotNull(GameObject.Find("DorroDor").GetComponent<ItemPhysicsLink>());
            }
            finally
            {
                File.Delete(path);
                UnityEngine.Object.Destroy(GameObject.Find("DorroDor"));
            }
        }

        // D1 rule: the item-physics link asks through the host's request types, looked up by name at its first poll; where
        // no part holds them (PrivateData, FiniteStateMachine+Run) it sends nothing, warns of nothing and leaves the switch.
        [Fact]
        public void Link_WithoutTheHostsRequestsSendsNothing()
        {
            var lines = new List<string>();
            Application.LogCallback hook = (condition, stackTrace, type) => lines.Add(condition);
            Application.logMessageReceived += hook;
            var holder = new GameObject("DorroDor");
            try
            {
                holder.AddComponent<ItemPhysicsLink>();
                ItemPhysics.Note("hair_test", Style.Hair, 3);
                EngineLoop.Frames(2, 1f / 60f);
                Assert.DoesNotContain(lines, line => line.Contains("[Item Physics]"));
                Assert.True(ItemPhysics.Enabled);
                Assert.Contains("hair_test", ItemPhysics.Unreported().Keys);
            }
            finally
            {
                Application.logMessageReceived -= hook;
                UnityEngine.Object.Destroy(holder);
            }
        }

        // D1 rules: what a delivered configuration must hold, the clamps, and a version applied once.
        [Fact]
        public void Apply_TakesOnlyWholeNewConfigurations()
        {
            Assert.False(ItemPhysics.Apply("not json"));
            Assert.False(ItemPhysics.Apply("{\"version\":0,\"styles\":[]}"));
            Assert.False(ItemPhysics.Apply("{\"version\":2}"));

            string json = "{\"version\":3,\"refresh\":1,\"enabled\":false,\"styles\":[{\"style\":\"Cape\",\"lengthFraction\":2,\"width\":90,\"swing\":120,\"upper\":0}],"
                + "\"items\":[{\"item\":\"cape_a\",\"style\":\"off\",\"softness\":9},{\"item\":\"cape_b\",\"style\":\"Nonsense\"},{\"item\":\"cape_c\",\"style\":\"fixed\"}]}";
            int before = ItemPhysics.TuningVersion;
            Assert.True(ItemPhysics.Apply(json));
            Assert.False(ItemPhysics.Enabled);
            Assert.Equal(2f, ItemPhysics.Refresh);
            Assert.Equal(1f, Style.Cape.Length);
            Assert.Equal(90f, Style.Cape.Swing);
            Assert.Equal(4, Style.Cape.Sectors);
            Assert.Equal(0f, Style.Cape.Upper);
            Assert.Equal("off", ItemPhysics.Choice("cape_a"));
            Assert.Equal(4f, ItemPhysics.Softness("cape_a"));
            Assert.Null(ItemPhysics.Choice("cape_b"));
            Assert.Null(Style.For("cape_a"));
            Assert.Same(Style.Cape, Style.For("cape_c"));
            Assert.Equal(before + 1, ItemPhysics.TuningVersion);

            Assert.True(ItemPhysics.Apply(json));
            Assert.Equal(before + 1, ItemPhysics.TuningVersion);
        }

        // D2: chains are planned down the loose part of a skirt, new nodes are added and the mesh is reskinned onto them.
        [Fact]
        public void Prepare_PlansSkirtChainsAndReskinsTheMesh()
        {
            TestModel model = ItemModel.Skirt();
            TestMesh mesh = model.Bones[0];

            ItemPhysics.Prepare(model);

            List<Chain> chains = ItemPhysics.Planned(model);
            Assert.NotNull(chains);
            Assert.True(chains.Count >= 4);
            int points = chains.Sum(chain => chain.Points.Length);
            Assert.Equal(10 + points, model.Nodes.Length);
            Assert.All(model.Nodes.Skip(10), node =>
            {
                Assert.StartsWith("JB_Physics_skirt_test_", node.name);
                Assert.Equal(1, node.parentIndex);
            });
            Assert.Equal(1 + points, mesh.BoneIndices.Length);
            Assert.Contains(mesh.BoneWeights, weight => weight.boneIndex0 > 0 || weight.boneIndex1 > 0);
            Assert.Equal("Skirt|" + chains.Count, ItemPhysics.Seen("skirt_test"));

            // Derived content is never processed again, and keeps the plan it was extended with.
            ItemPhysics.Prepare(model);
            Assert.Same(chains, ItemPhysics.Planned(model));
            Assert.Equal(10 + points, model.Nodes.Length);
        }

        // D3: a driver on the avatar steps the chains each LateUpdate while its renderers are seen; moving the avatar leaves the hem behind its targets.
        // A head mesh gives the chains a skull collider on the head.
        [Fact]
        public void Driver_SimulatesChainsAsTheAvatarMoves()
        {
            TestModel model = ItemModel.Skirt();
            var head = new TestMesh { name = "head_test_LOD0", Vertices = new[] { new Vector3(-0.1f, 1.6f, -0.1f), new Vector3(0.1f, 1.6f, 0.1f), new Vector3(-0.1f, 1.9f, 0.1f), new Vector3(0.1f, 1.9f, -0.1f) } };
            model.Bones = new[] { model.Bones[0], head };
            ItemPhysics.Prepare(model);
            Transform avatar = ItemModel.Build(model);

            avatar.gameObject.AddComponent<SkinnedMeshRenderer>();
            ItemPhysics.Attach(model, avatar, avatar);
            ItemPhysicsDriver driver = avatar.GetComponent<ItemPhysicsDriver>();
            Assert.NotNull(driver);
            Assert.Equal(ItemPhysics.Planned(model).Count, driver.Chains);
            Assert.Equal(1, driver.Capsules);

            for (int frame = 0; frame < 6; frame++)
            {
                avatar.position += new Vector3(0.03f, 0f, 0f);
                EngineLoop.Frame(1f / 30f);
            }

            Assert.True(driver.Steps >= 12);
            Assert.Equal(1, driver.Resets);
            Assert.True(driver.MaximumMotion > 0.001f);

            // A jump resets the motion instead of flinging the cloth.
            avatar.position += new Vector3(5f, 0f, 0f);
            EngineLoop.Frame(1f / 30f);
            Assert.Equal(2, driver.Resets);
            UnityEngine.Object.Destroy(avatar.gameObject);
        }

        internal static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True(Vector3.Distance(expected, actual) < 1e-4f, expected + " != " + actual);
        }

        static Style Loose(float swing) => new Style { Kind = Kind.Hair, Swing = swing, Bend = 180f, Reach = 10f, Link = 1f };

        // Solver rules: links keep their rest length, the cone holds a node's turn-out, capsules push points out.
        [Fact]
        public void Solver_KeepsLengthsConesAndBodies()
        {
            var style = Loose(30f);
            var solver = new Solver(new[] { true, false }, new[] { style, style }, new List<(int, int, float)> { (0, 1, 1f) }, new[] { -1, 0 });
            solver.Target[0] = Vector3.zero;
            solver.Target[1] = Vector3.down;
            solver.Reset();
            solver.Position[1] = new Vector3(2f, 0f, 0f);

            solver.Step(1f / 90f, new BodyCapsule[0], 1f);

            Assert.Equal(1f, Vector3.Distance(solver.Position[0], solver.Position[1]), 3);
            Assert.True(Vector3.Angle(Vector3.down, solver.Position[1] - solver.Position[0]) <= 30.05f);

            var body = new BodyCapsule { A = Vector3.zero, B = Vector3.up, Radius = 0.2f };
            Near(new Vector3(0.2f, 0.5f, 0f), body.Project(new Vector3(0.05f, 0.5f, 0f), Vector3.zero, 0.2f));
            Near(new Vector3(0f, 0.5f, 0.2f), body.Project(new Vector3(0f, 0.5f, 0f), new Vector3(0f, 0.5f, 1f), 0.2f));
            Near(new Vector3(1f, 0.5f, 0f), body.Project(new Vector3(1f, 0.5f, 0f), Vector3.zero, 0.2f));
            Assert.Equal(0.3f, body.Distance(new Vector3(0f, 1.3f, 0f)), 4);
        }
    }
}
