/*
 * Create checks both materials and their shaders, builds the pass only when they work, and records
 * the feature as the live one that Active consults. AddRenderPasses queues that pass for each
 * camera while Enabled holds. The pass records two render-graph blits over a transient texture
 * shaped like the camera color: the first draws from the color into it with the light direction
 * set globally, and the second blits it back onto the color with the shadow parameters.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.RenderGraphModule;
using UnityEngine.Rendering.Universal;

namespace EvleNo
{
    // Screen-space avatar shadows: a depth pass seen from the light, then a composite
    // that darkens the camera color where the avatars block it. The settings (on/off,
    // length, direction, softness, picture) are static so the settings page reads and
    // sets them; SettingsMenu keeps them in PlayerPrefs and ValmetixReadPreferences
    // reads them back.
    internal sealed class EvtelixShadowFeature : ScriptableRendererFeature
    {
        /// <summary>
        /// Saved preference keys; renaming one makes ValmetixReadPreferences fall back to the value
        /// already in memory.
        /// </summary>
        const string EnabledKey = "AvakinShadow_Enabled";
        const string LengthKey = "AvakinShadow_Length";
        const string DirectionKey = "AvakinShadow_Direction";
        const string SoftKey = "AvakinShadow_Softness";
        const string PictureKey = "AvakinShadow_Picture";

        // Number of shadow pictures after Off: Sharp, Short, Supporter.
        const int Pictures = 3;

        /// <summary>
        /// Global shader property IDs, resolved once; the shaders must read vectors of these names.
        /// </summary>
        static readonly int LightId = Shader.PropertyToID("_EvtelixLightDirection");
        static readonly int ParamsId = Shader.PropertyToID("_EvtelixShadowParams");
        static readonly int FlagsId = Shader.PropertyToID("_EvtelixShadowFlags");

        /// <summary>
        /// The last feature whose Create succeeded; a failed Create does not change it.
        /// </summary>
        static EvtelixShadowFeature live;

        internal static bool Enabled { get; set; } = true;

        // On, and a feature with working shaders is drawing.
        internal static bool Active => Enabled && live != null && live.pass != null;

        // x, z, w unused; y is 1 where render targets start at the top (v flip).
        internal static Vector4 Flags { get; set; }

        // Shadow length over avatar height.
        internal static float Length { get; private set; } = 1.8f;

        // Where the shadow falls, clockwise from the avatar's front-right.
        internal static float AzimuthDegrees { get; private set; } = 90f;

        // Blur radius of the shadow's edge, in pixels.
        internal static float Softness { get; set; } = 3f;

        /// <summary>
        /// Kept in 0 to Pictures by ApplyPicture and sent to the composite as the z of the shadow
        /// parameters.
        /// </summary>
        internal static int Picture { get; private set; }

        // The direction the light travels: down, and across the ground by the shadow length toward the azimuth.
        internal static Vector3 LightDirection
        {
            get
            {
                // The 45° offset turns the azimuth into a world angle; with azimuth 90 and length
                // 1.8 the angle is 135°, giving (1.27, -1, -1.27) before normalizing and about
                // (0.62, -0.49, -0.62) after.
                float angle = (AzimuthDegrees + 45f) * Mathf.Deg2Rad;
                return new Vector3(Mathf.Sin(angle) * Length, -1f, Mathf.Cos(angle) * Length).normalized;
            }
        }

        internal Material depthMaterial;
        internal Material compositeMaterial;
        internal string status = "not created";

        ShadowPass pass;

        internal static void SetLength(float length, float azimuth)
        {
            // Length has a floor of 0.05; the azimuth wraps into 0 to 360, so -30 becomes 330 and
            // 725 becomes 5.
            Length = Mathf.Max(0.05f, length);
            AzimuthDegrees = Mathf.Repeat(azimuth, 360f);
        }

        internal static void ApplyPicture(int picture)
        {
            // Out-of-range numbers clamp, so 7 becomes 3 and -1 becomes 0.
            Picture = Mathf.Clamp(picture, 0, Pictures);
        }

        internal static void ValmetixReadPreferences()
        {
            // A missing enabled key reads as on; the other keys default to the current values, so
            // missing ones keep what is in memory, and a negative softness becomes 0.
            Enabled = PlayerPrefs.GetInt(EnabledKey, 1) != 0;
            SetLength(PlayerPrefs.GetFloat(LengthKey, Length), PlayerPrefs.GetFloat(DirectionKey, AzimuthDegrees));
            Softness = Mathf.Max(0f, PlayerPrefs.GetFloat(SoftKey, Softness));
            ApplyPicture(PlayerPrefs.GetInt(PictureKey, Picture));
        }

        public override void Create()
        {
            // Any missing material or unsupported shader leaves no pass, so AddRenderPasses queues
            // nothing and Active is false.
            if (depthMaterial == null || compositeMaterial == null || !depthMaterial.shader.isSupported || !compositeMaterial.shader.isSupported)
            {
                pass = null;
                status = "shaders unsupported";
                return;
            }
            // Queued after opaque geometry, so the darkening lands before transparent objects
            // draw.
            pass = new ShadowPass(this) { renderPassEvent = RenderPassEvent.AfterRenderingOpaques };
            live = this;
            status = "created";
        }

        public override void AddRenderPasses(ScriptableRenderer renderer, ref RenderingData renderingData)
        {
            // Checked on every call, so toggling Enabled applies on the next frame without
            // recreating the feature.
            if (!Enabled || pass == null)
                return;
            renderer.EnqueuePass(pass);
        }

        sealed class ShadowPass : ScriptableRenderPass
        {
            readonly EvtelixShadowFeature feature;

            internal ShadowPass(EvtelixShadowFeature feature)
            {
                this.feature = feature;
            }

            /// <summary>
            /// Values are copied here at record time; the render functions read only this snapshot.
            /// </summary>
            class PassData
            {
                public TextureHandle source;
                public Material depth;
                public Material composite;
                public Vector4 light;
                public Vector4 shadow;
                public Vector4 flags;
            }

            public override void RecordRenderGraph(RenderGraph renderGraph, ContextContainer frameData)
            {
                UniversalResourceData resources = frameData.Get<UniversalResourceData>();
                // The depth pass samples the color texture and the composite writes back onto it,
                // so a camera drawing straight to the back buffer, or one without a valid color
                // texture, is skipped.
                if (resources.isActiveTargetBackBuffer || !resources.activeColorTexture.IsValid())
                {
                    feature.status = "no color target";
                    return;
                }

                TextureHandle source = resources.activeColorTexture;
                TextureDesc desc = renderGraph.GetTextureDesc(source);
                desc.name = "EvtelixShadowDepth";
                // Same size and format as the color target, but without depth bits or MSAA, and
                // cleared when first written.
                desc.depthBufferBits = DepthBits.None;
                desc.msaaSamples = MSAASamples.None;
                desc.clearBuffer = true;
                TextureHandle depth = renderGraph.CreateTexture(desc);

                Vector3 light = LightDirection;
                using (IRasterRenderGraphBuilder builder = renderGraph.AddRasterRenderPass<PassData>("EvtelixShadowDepth", out PassData data))
                {
                    data.source = source;
                    data.depth = feature.depthMaterial;
                    data.light = new Vector4(light.x, light.y, light.z, 0f);
                    builder.UseTexture(ref source);
                    builder.SetRenderAttachment(depth, 0, AccessFlags.Write);
                    // Global state changes must be allowed because the render function sets a
                    // global vector; culling is turned off so the graph keeps the pass.
                    builder.AllowGlobalStateModification(true);
                    builder.AllowPassCulling(false);
                    builder.SetRenderFunc((PassData d, RasterGraphContext context) =>
                    {
                        context.cmd.SetGlobalVector(LightId, d.light);
                        // A scale of (1, 1) with zero offset blits the whole source through pass 0
                        // of the depth material.
                        Blitter.BlitTexture(context.cmd, d.source, new Vector4(1, 1, 0, 0), d.depth, 0);
                    });
                }

                using (IRasterRenderGraphBuilder builder = renderGraph.AddRasterRenderPass<PassData>("EvtelixShadowComposite", out PassData data))
                {
                    data.source = depth;
                    data.composite = feature.compositeMaterial;
                    // x is the length, y the softness, z the picture, and w is 1 when Enabled is
                    // on at record time.
                    data.shadow = new Vector4(Length, Softness, Picture, Enabled ? 1f : 0f);
                    data.flags = Flags;
                    builder.UseTexture(ref depth);
                    builder.SetRenderAttachment(source, 0, AccessFlags.ReadWrite);
                    builder.AllowGlobalStateModification(true);
                    builder.AllowPassCulling(false);
                    builder.SetRenderFunc((PassData d, RasterGraphContext context) =>
                    {
                        context.cmd.SetGlobalVector(ParamsId, d.shadow);
                        context.cmd.SetGlobalVector(FlagsId, d.flags);
                        Blitter.BlitTexture(context.cmd, d.source, new Vector4(1, 1, 0, 0), d.composite, 0);
                    });
                }
                feature.status = "drawn " + desc.width + "x" + desc.height;
            }
        }
    }
}
