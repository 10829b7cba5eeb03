/*
 * Exercises the item motion driver and the avatar glow helpers. Rig builds a chain of named bones
 * under a fresh avatar root, records a rest pose for each in a MotionPart and hands it to
 * ItemMotionDriver.Setup. The motion tests then call Step with a time and read the bones' local
 * rotation or position back. The glow tests give a renderer materials or plain uv data, call
 * AvatarGlow.Attach or Prepare, and check what changed; the constructor resets EngineLoop for each
 * test.
 */
using System.Collections.Generic;
using System.IO;
using global::DorroDor;
using UnityEngine;
using Xunit;

namespace Tests.DorroDor
{
    // Jobs D4 (procedural item motion) and D5 (avatar glow); then the motion formulas.
    [Collection("Engine")]
    public sealed class ItemMotionTests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so every test starts from a reset engine loop.
        /// </summary>
        public ItemMotionTests()
        {
            EngineLoop.Reset();
        }

        static (Transform root, ItemMotionDriver driver) Rig(MotionRule rule, float side, params string[] names)
        {
            Transform root = new GameObject("avatar").transform;
            Transform parent = root;
            var positions = new Vector3[names.Length];
            var rotations = new Quaternion[names.Length];
            // Each bone is parented to the previous one, forming a chain; its rest pose (0.1 along
            // x, 10° times its index about y) is stored only in the part, not set on the
            // transform.
            for (int i = 0; i < names.Length; i++)
            {
                Transform bone = new GameObject(names[i]).transform;
                bone.SetParent(parent, false);
                positions[i] = new Vector3(0.1f, 0f, 0f);
                rotations[i] = Quaternion.Euler(0f, 10f * i, 0f);
                parent = bone;
            }
            var part = new MotionPart { Item = "wings_a", Rule = rule, Side = side, Names = names, LocalPosition = positions, LocalRotation = rotations };
            ItemMotionDriver driver = root.gameObject.AddComponent<ItemMotionDriver>();
            driver.Setup(root, new List<MotionPart> { part });
            return (root, driver);
        }

        static Transform Bone(Transform root, string name)
        {
            // Searches the whole hierarchy, inactive included, and returns the first name match or
            // null.
            foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
                if (t.name == name) return t;
            return null;
        }

        // D4: wings flap, the first joint by the full sweep and the trailing ones by less.
        [Fact]
        public void Wings_FlapAroundTheirRestPose()
        {
            MotionRule rule = MotionRule.Wings();
            var (root, driver) = Rig(rule, 1f, "w0", "w1");
            Assert.Equal(2, driver.Bones);

            // A quarter period puts the flap at its peak, so the first joint, whose rest is
            // identity, should turn by the full Sweep about y and -Roll about z, within 0.05°.
            float quarter = rule.Period / 4f;
            driver.Step(quarter);

            Transform first = Bone(root, "w0");
            Quaternion expected = Quaternion.identity * Quaternion.Euler(0f, rule.Sweep, -rule.Roll);
            Assert.True(Quaternion.Angle(expected, first.localRotation) < 0.05f);
            float lead = Quaternion.Angle(Quaternion.identity, first.localRotation);
            // w1's rest pose is 10° about y, so its flap is measured from there and must be
            // nonzero yet smaller than the lead joint's.
            float trail = Quaternion.Angle(Quaternion.Euler(0f, 10f, 0f), Bone(root, "w1").localRotation);
            Assert.True(trail > 0f && trail < lead);
            Assert.Equal(1, driver.Steps);
            UnityEngine.Object.Destroy(root.gameObject);
        }

        // Motion formulas: a spin turns a full circle per period, a sway swings by its sweep, a bob lifts by its height.
        [Fact]
        public void SpinSwayAndBob_FollowTheirFormulas()
        {
            // Period 2 and time 0.5 is a quarter period: 90° about the up axis, compared to one
            // decimal place.
            var (spinRoot, spin) = Rig(new MotionRule { Kind = MotionKind.Spin, Period = 2f, Axis = Vector3.up }, 0f, "s");
            spin.Step(0.5f);
            Assert.Equal(90f, Quaternion.Angle(Quaternion.identity, Bone(spinRoot, "s").localRotation), 1);

            // The same quarter period puts the sway at its peak, so the angle equals the 24°
            // sweep.
            var (swayRoot, sway) = Rig(new MotionRule { Kind = MotionKind.Sway, Period = 2f, Sweep = 24f }, 0f, "s");
            sway.Step(0.5f);
            Assert.Equal(24f, Quaternion.Angle(Quaternion.identity, Bone(swayRoot, "s").localRotation), 1);

            // At the peak the bob adds 0.04 in y to the rest position (0.1, 0, 0).
            var (bobRoot, bob) = Rig(new MotionRule { Kind = MotionKind.Bob, Period = 2f, Bob = 0.04f }, 0f, "s");
            bob.Step(0.5f);
            ItemPhysicsTests.Near(new Vector3(0.1f, 0.04f, 0f), Bone(bobRoot, "s").localPosition);

            foreach (Transform root in new[] { spinRoot, swayRoot, bobRoot })
                UnityEngine.Object.Destroy(root.gameObject);
        }

        // A planned joint the avatar lacks is an error, not a silent skip.
        [Fact]
        public void Setup_RejectsAMissingJoint()
        {
            Transform root = new GameObject("avatar").transform;
            // The name matches no bone under root, so Setup must throw InvalidDataException.
            var part = new MotionPart { Rule = MotionRule.Wings(), Names = new[] { "nowhere" }, LocalPosition = new Vector3[1], LocalRotation = new[] { Quaternion.identity } };
            ItemMotionDriver driver = root.gameObject.AddComponent<ItemMotionDriver>();
            Assert.Throws<InvalidDataException>(() => driver.Setup(root, new List<MotionPart> { part }));
            UnityEngine.Object.Destroy(root.gameObject);
        }

        // D5: the glow layer puts one glow material, carrying the clothing's glow textures, last on each clothing renderer.
        [Fact]
        public void GlowLayer_AddsOneGlowMaterialPerClothingRenderer()
        {
            var avatar = new GameObject("avatar");
            var renderer = avatar.AddComponent<SkinnedMeshRenderer>();
            var clothing = new Material(Shader.Find(Q.s(3229, 188)));
            var flash = new Texture2D(2, 2);
            // The clothing material carries a texture in the first glow slot; the second material
            // is the one the glow is expected to replace.
            clothing.SetTexture(AvatarGlow.Textures[0], flash);
            var stale = new Material(Shader.Find(Q.s(42862, 172)));
            renderer.sharedMaterials = new[] { clothing, stale };

            AvatarGlow.Attach(avatar.transform);
            // Two engine frames run before the materials are read, the second a full second long.
            EngineLoop.Frame(1f / 30f);
            EngineLoop.Frame(1f);

            Material[] materials = renderer.sharedMaterials;
            // Still two materials: the glow takes the last slot rather than being appended, and
            // holds the clothing's very texture object.
            Assert.Equal(2, materials.Length);
            Assert.Same(clothing, materials[0]);
            Assert.Equal(AvatarGlow.GlowShader, materials[1].shader.name);
            Assert.Same(flash, materials[1].GetTexture(AvatarGlow.Textures[0]));
        }

        public sealed class GlowPart
        {
            public string id;
            public Vector2[] uvs;
            public int[] triangles;
        }

        public sealed class GlowModel
        {
            public GlowPart[] parts;
        }

        // D5: glow items are marked in their uvs for the glow shader: rain items whole, scroll items on their last island.
        [Fact]
        public void Prepare_MarksGlowItems()
        {
            // The rain part has no triangles; all three uvs are expected to become (RainMark,
            // RainMark).
            var rain = new GlowPart { id = "wave_rain_p_01_LOD0", uvs = new Vector2[3] };
            // Vertices 0-2 form one triangle and 3-6 a second island of two triangles sharing 4
            // and 5; vertex 6 of that last island is expected to hold its u range, 0.2 to 0.6,
            // each plus ScrollMark.
            var scroll = new GlowPart
            {
                id = "mysts_petals_glow_p",
                uvs = new[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(0.2f, 0f), new Vector2(0.6f, 0f), new Vector2(0.2f, 1f), new Vector2(0.6f, 1f) },
                triangles = new[] { 0, 1, 2, 3, 4, 5, 4, 5, 6 },
            };
            // The plain part's single uv is expected unchanged.
            var plain = new GlowPart { id = "shirt", uvs = new Vector2[] { new Vector2(0.5f, 0.5f) } };

            AvatarGlow.Prepare(new GlowModel { parts = new[] { rain, scroll, plain } });

            Assert.All(rain.uvs, uv => Assert.Equal(new Vector2(AvatarGlow.RainMark, AvatarGlow.RainMark), uv));
            Assert.Equal(new Vector2(0.2f + AvatarGlow.ScrollMark, 0.6f + AvatarGlow.ScrollMark), scroll.uvs[6]);
            Assert.Equal(new Vector2(0.5f, 0.5f), plain.uvs[0]);
        }
    }
}
