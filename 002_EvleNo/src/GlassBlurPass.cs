/*
 * Blurs the camera's color target for glass panels inside URP's RenderGraph. RecordRenderGraph
 * first checks that an intermediate color texture exists and can draw backdrop-layer transparents
 * into it. It then chains halving down-sample blits and doubling up-sample blits through temporary
 * textures, sized from a per-level table. The final blit publishes its output as a global shader
 * texture, and Keep copies that same output into a persistent RTHandle. Every call rewrites the
 * status string to record which path it took.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.RenderGraphModule;
using UnityEngine.Rendering.Universal;

namespace EvleNo
{
    // RenderGraph pass that blurs the camera color with a Kawase down/up chain
    // for the glass panels. The last pass publishes the result as a global
    // texture, and a copy is kept so later cameras can sample it.
    internal sealed class GlassBlurPass : ScriptableRenderPass
    {
        /// <summary>
        /// The property IDs are resolved once. The render functions set the texel, target and
        /// validity globals through them, and the last pass binds the blurred texture by
        /// GlassTexId.
        /// </summary>
        static readonly int GlassTexId = Shader.PropertyToID(__jb_protection._d("", 29212, 549));
        static readonly int TargetId = Shader.PropertyToID(__jb_protection._d("", 57313, 565));
        static readonly int TexelId = Shader.PropertyToID(__jb_protection._d("", 58348, 566));
        static readonly int ValidId = Shader.PropertyToID(__jb_protection._d("", 34211, 548));
        /// <summary>
        /// Indexed by shader pass, 0 for down-sample and 1 for up-sample, and used both as the
        /// texture name and as the pass name.
        /// </summary>
        static readonly string[] Names = { __jb_protection._d("", 20703, 567), __jb_protection._d("", 11035, 568) };
        /// <summary>
        /// Shader tag IDs that decide which material passes the backdrop renderer list draws.
        /// </summary>
        static readonly List<ShaderTagId> Tags = new List<ShaderTagId>
        {
            new ShaderTagId(__jb_protection._d("", 29096, 569)),
            new ShaderTagId(__jb_protection._d("", 51850, 570)),
            new ShaderTagId(__jb_protection._d("", 65034, 571))
        };

        /// <summary>
        /// Shader pass 0 of this material down-samples and pass 1 up-samples.
        /// </summary>
        readonly Material material;
        /// <summary>
        /// Keep allocates this the first time it is needed and reallocates it only when the kept
        /// level's size changes.
        /// </summary>
        RTHandle kept;

        // Copy of the last blurred chain that survives the frame, plus a note of
        // why there is none. The frame's own handles are not valid afterwards.
        internal RTHandle Kept { get => kept; }
        internal string status = __jb_protection._d("", 38355, 555);

        public GlassBlurPass(Material material)
        {
            this.material = material;
            renderPassEvent = RenderPassEvent.BeforeRenderingTransparents; // well before any Overlay camera
        }

        class ListData { public RendererListHandle list; }

        // Draws the transparent renderers of the backdrop layer into the camera color.
        static void DrawBackdropItems(RenderGraph renderGraph, ContextContainer frameData, UniversalResourceData resources, TextureHandle target)
        {
            UniversalRenderingData rendering = frameData.Get<UniversalRenderingData>();
            UniversalCameraData camera = frameData.Get<UniversalCameraData>();
            UniversalLightData lights = frameData.Get<UniversalLightData>();
            DrawingSettings settings = RenderingUtils.CreateDrawingSettings(Tags, rendering, camera, lights,
                SortingCriteria.SortingLayer | SortingCriteria.RenderQueue | SortingCriteria.BackToFront
                | SortingCriteria.OptimizeStateChanges | SortingCriteria.CanvasOrder | SortingCriteria.RendererPriority);
            // Mask 8 is bit 3 alone, the range admits only transparent queues, and uint.MaxValue
            // admits every rendering layer.
            FilteringSettings filtering = new FilteringSettings(RenderQueueRange.transparent, 8, uint.MaxValue); // layer 3
            RendererListParams parms = new RendererListParams(rendering.cullResults, settings, filtering);

            using (IRasterRenderGraphBuilder builder = renderGraph.AddRasterRenderPass<ListData>(__jb_protection._d("", 5357, 564), out ListData data, __jb_protection._d("", 53625, 563), 1009))
            {
                data.list = renderGraph.CreateRendererList(ref parms);
                builder.UseRendererList(ref data.list);
                builder.SetRenderAttachment(target, 0, AccessFlags.Write);
                // Depth is attached only when the frame has one, so the backdrop items can
                // depth-test against the scene.
                if (resources.activeDepthTexture.IsValid())
                    builder.SetRenderAttachmentDepth(resources.activeDepthTexture, AccessFlags.Write);
                // Kept unculled so the draw into the camera color always runs.
                builder.AllowPassCulling(false);
                builder.SetRenderFunc((ListData d, RasterGraphContext context) =>
                {
                    context.cmd.DrawRendererList(d.list);
                });
            }
        }

        class KeepData { public TextureHandle source; }

        public override void RecordRenderGraph(RenderGraph renderGraph, ContextContainer frameData)
        {
            UniversalResourceData resources = frameData.Get<UniversalResourceData>();
            // Both early exits publish nothing this frame and leave Kept holding whatever an
            // earlier frame copied.
            if (resources.isActiveTargetBackBuffer)
            {
                status = __jb_protection._d("", 55101, 556);
                return; // no intermediate target to sample
            }

            TextureHandle source = resources.activeColorTexture;
            if (!source.IsValid())
            {
                status = __jb_protection._d("", 32506, 557);
                return;
            }

            if (GlassUI.BackdropActive)
            { // backdrop items are drawn into the color before the chain, so they get blurred too
                DrawBackdropItems(renderGraph, frameData, resources, source);
            }

            // The chain textures reuse the source format but drop MSAA and depth, and use bilinear
            // clamped sampling so the offset taps blend neighbours without wrapping at the edges.
            TextureDesc desc = renderGraph.GetTextureDesc(source);
            int width = desc.width;
            int height = desc.height;
            desc.msaaSamples = MSAASamples.None;
            desc.depthBufferBits = DepthBits.None;
            desc.clearBuffer = false;
            desc.filterMode = FilterMode.Bilinear;
            desc.wrapMode = TextureWrapMode.Clamp;

            // Iterations is the whole number of halvings that bring the width down to about
            // MinWidth, clamped to 1..8; a width of 16 times MinWidth gives log2 of 4. Spread
            // grows only when the clamp stops short of MinWidth: with 4 iterations MinWidth << 4
            // equals the width, so the factor is 1.
            int iterations = Mathf.Clamp(Mathf.FloorToInt(Mathf.Log((float)width / GlassUI.MinWidth, 2f)), 1, 8);
            float spread = GlassUI.Spread * Mathf.Max(1f, (float)width / (GlassUI.MinWidth << iterations));
            // With 4 iterations keep is 2; with 1 or 2 iterations it is 1.
            int keep = Mathf.Max(1, Mathf.Min(2, iterations - 1)); // level at which the up chain stops

            Vector4 target = new Vector4(width, height, 1f / width, 1f / height);
            // Count is the total number of blits and is used to flag the final one. With 4
            // iterations and keep 2 there are 4 down blits plus up blits at levels 3 and 2, so
            // count is 6. With 1 iteration count is 1, and the single blit is both first and last.
            int count = iterations + (iterations - keep);
            int done = 0;

            // sizes[i] holds the dimensions of level i, and level 0 is full size.
            Vector2Int[] sizes = new Vector2Int[iterations + 1];
            sizes[0] = new Vector2Int(width, height);

            TextureHandle current = source;
            for (int i = 1; i <= iterations; i++)
            {
                // Each level halves by integer division but never drops below 1 pixel, so odd
                // sizes round down.
                sizes[i] = new Vector2Int(Mathf.Max(1, sizes[i - 1].x / 2), Mathf.Max(1, sizes[i - 1].y / 2));
                // First is evaluated before ++done, so only the very first blit has it set; last
                // compares the incremented count.
                current = Blit(renderGraph, desc, current, sizes[i - 1], sizes[i], 0, spread, target, first: done == 0, last: ++done == count);
            }
            for (int i = iterations - 1; i >= keep; i--)
            {
                // Up-sampling goes from level i+1 back to level i and stops at keep, so the result
                // stays at sizes[keep] rather than full size.
                current = Blit(renderGraph, desc, current, sizes[i + 1], sizes[i], 1, spread, target, false, ++done == count);
            }

            // Keep receives the same handle that the last blit publishes globally.
            Keep(renderGraph, current, sizes[keep], desc); // kept at level `keep`
            // The status records the source size, iteration count, kept size and spread.
            status = __jb_protection._d("", 24092, 558) + width + __jb_protection._d("", 27175, 20) + height + __jb_protection._d("", 13729, 559) + iterations + __jb_protection._d("", 17164, 560)
             + sizes[keep].x + __jb_protection._d("", 27175, 20) + sizes[keep].y + __jb_protection._d("", 18836, 503) + spread.ToString(__jb_protection._d("", 31106, 65));
        }

        // Copies the blurred chain to a persistent target (imported by handle)
        // so it can be read after the frame. One extra blit per frame.
        void Keep(RenderGraph renderGraph, TextureHandle source, Vector2Int size, TextureDesc desc)
        {
            // Reallocation happens on first use, when the handle's texture is gone, or when the
            // kept size changes; otherwise the handle is reused across frames.
            if (kept == null || kept.rt == null || kept.rt.width != size.x || kept.rt.height != size.y)
            {
                // The old handle is released before it is replaced so its texture is not left
                // allocated.
                kept?.Release();
                kept = RTHandles.Alloc(size.x, size.y, 1, DepthBits.None, desc.colorFormat, FilterMode.Bilinear, TextureWrapMode.Clamp,
                    TextureDimension.Tex2D, false, false, true, false, 1, 0f, MSAASamples.None, false, false, false, RenderTextureMemoryless.None,
                    VRTextureUsage.None, __jb_protection._d("", 52257, 561));
            }
            // Importing each frame lets the graph write into the persistent handle, whose contents
            // remain after the graph releases its own textures.
            TextureHandle target = renderGraph.ImportTexture(kept);
            using (IRasterRenderGraphBuilder builder = renderGraph.AddRasterRenderPass<KeepData>(__jb_protection._d("", 25850, 562), out KeepData data, __jb_protection._d("", 53625, 563), 991))
            {
                data.source = source;
                builder.UseTexture(ref source);
                builder.SetRenderAttachment(target, 0, AccessFlags.Write);
                builder.AllowPassCulling(false); // nothing in the graph reads it: it would be culled otherwise
                builder.SetRenderFunc((KeepData d, RasterGraphContext context) =>
                {
                    // Copies at scale 1 with no offset, using bilinear filtering.
                    Blitter.BlitTexture(context.cmd, d.source, new Vector4(1, 1, 0, 0), 0, true);
                });
            }
        }

        /// <summary>
        /// Per-pass values are captured at record time because the render function runs later, when
        /// the graph executes.
        /// </summary>
        class PassData
        {
            public TextureHandle source;
            public Material material;
            public int shaderPass;
            public Vector4 texel;
            public Vector4 target;
            public bool first;
        }

        TextureHandle Blit(RenderGraph renderGraph, TextureDesc desc, TextureHandle source, Vector2Int from, Vector2Int to,
            int shaderPass, float spread, Vector4 target, bool first, bool last)
        {
            // TextureDesc is a struct passed by value, so resizing it here leaves the caller's
            // copy unchanged.
            desc.width = to.x;
            desc.height = to.y;
            desc.name = Names[shaderPass];
            TextureHandle destination = renderGraph.CreateTexture(desc);

            using (IRasterRenderGraphBuilder builder = renderGraph.AddRasterRenderPass<PassData>(Names[shaderPass], out PassData data, __jb_protection._d("", 53625, 563), 1025))
            {
                data.source = source;
                data.material = material;
                data.shaderPass = shaderPass;
                // For example, spread 2 and a 960-wide source give an x offset of 0.5 * 2 / 960 =
                // 1/960. The z and w components carry the source size.
                data.texel = new Vector4(0.5f * spread / from.x, 0.5f * spread / from.y, from.x, from.y); // half a texel of the source, scaled by spread
                data.target = target;
                data.first = first;

                builder.UseTexture(ref source);
                builder.SetRenderAttachment(destination, 0, AccessFlags.Write);
                // Required because the render function sets global shader values.
                builder.AllowGlobalStateModification(true);
                builder.AllowPassCulling(false);
                if (last)
                {
                    // Only the final blit binds its destination as the global glass texture, once
                    // the pass has written it.
                    builder.SetGlobalTextureAfterPass(ref destination, GlassTexId);
                }

                builder.SetRenderFunc((PassData d, RasterGraphContext context) =>
                {
                    // The target size and validity flag are set once, on the first blit of the
                    // chain. The texel offset changes per level, so it is set on every blit.
                    if (d.first)
                    {
                        context.cmd.SetGlobalVector(TargetId, d.target);
                        context.cmd.SetGlobalFloat(ValidId, 1f);
                    }
                    context.cmd.SetGlobalVector(TexelId, d.texel);
                    Blitter.BlitTexture(context.cmd, d.source, new Vector4(1, 1, 0, 0), d.material, d.shaderPass);
                });

                return destination;
            }
        }
    }
}
