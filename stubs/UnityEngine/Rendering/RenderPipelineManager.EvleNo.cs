// Stand-in for the engine's scriptable render pipeline core (UnityEngine.Rendering): render pipeline events,
// settings, drawing and filtering settings, render handles, command buffers and blits. No pixels are drawn:
// Render(camera) runs the pipeline's callbacks and passes, and command buffers set the shader globals they name.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering.RenderGraphModule;
using UnityEngine.Rendering.Universal;

namespace UnityEngine.Rendering
{
    public partial struct ScriptableRenderContext
    {
    }

    public static partial class RenderPipelineManager
    {
        public static event Action<ScriptableRenderContext, Camera> beginCameraRendering;
        public static event Action<ScriptableRenderContext, Camera> endCameraRendering;

        /// <summary>Renders one camera as the pipeline does: the begin event, the renderer's features and queued passes, the end event.</summary>
        public static void Render(Camera camera)
        {
            // Unity's pipeline raises beginCameraRendering and endCameraRendering itself each
            // frame; here they fire only when this Render method is called for a camera.
            ScriptableRenderContext context = default(ScriptableRenderContext);
            beginCameraRendering?.Invoke(context, camera);
            UniversalRenderPipelineAsset asset = GraphicsSettings.currentRenderPipeline as UniversalRenderPipelineAsset;
            if (asset != null)
            {
                camera.GetUniversalAdditionalCameraData().scriptableRenderer?.Execute(camera);
            }
            endCameraRendering?.Invoke(context, camera);
        }
    }

    public static partial class GraphicsSettings
    {
        public static RenderPipelineAsset defaultRenderPipeline { get; set; }
        /// <summary>
        /// Here this always equals defaultRenderPipeline; in Unity, a render pipeline asset set on
        /// the current quality level takes precedence over the default one.
        /// </summary>
        public static RenderPipelineAsset currentRenderPipeline => defaultRenderPipeline;
    }

    public partial struct ShaderTagId : IEquatable<ShaderTagId>
    {
        public ShaderTagId(string name) { this.name = name; }
        public string name { get; }
        public bool Equals(ShaderTagId other) => name == other.name;
        public override bool Equals(object obj) => obj is ShaderTagId other && Equals(other);
        public override int GetHashCode() => name?.GetHashCode() ?? 0;
    }

    [Flags]
    public enum SortingCriteria
    {
        None = 0,
        SortingLayer = 1,
        RenderQueue = 2,
        BackToFront = 4,
        QuantizedFrontToBack = 8,
        OptimizeStateChanges = 16,
        CanvasOrder = 32,
        RendererPriority = 64,
    }

    public partial struct DrawingSettings
    {
        public List<ShaderTagId> shaderPassNames;
        public SortingCriteria sortingCriteria;
    }

    public partial struct RenderQueueRange
    {
        public RenderQueueRange(int lowerBound, int upperBound) { this.lowerBound = lowerBound; this.upperBound = upperBound; }
        public int lowerBound;
        public int upperBound;
        public static RenderQueueRange all => new RenderQueueRange(0, 5000);
        public static RenderQueueRange opaque => new RenderQueueRange(0, 2500);
        public static RenderQueueRange transparent => new RenderQueueRange(2501, 5000);
    }

    public partial struct FilteringSettings
    {
        public FilteringSettings(RenderQueueRange? renderQueueRange = null, int layerMask = -1, uint renderingLayerMask = uint.MaxValue)
        {
            this.renderQueueRange = renderQueueRange ?? RenderQueueRange.all;
            this.layerMask = layerMask;
            this.renderingLayerMask = renderingLayerMask;
        }
        public RenderQueueRange renderQueueRange;
        public int layerMask;
        public uint renderingLayerMask;
    }

    public partial struct CullingResults
    {
    }

    public partial struct RendererListParams
    {
        public RendererListParams(CullingResults cullingResults, DrawingSettings drawSettings, FilteringSettings filteringSettings)
        {
            this.cullingResults = cullingResults;
            this.drawSettings = drawSettings;
            this.filteringSettings = filteringSettings;
        }
        public CullingResults cullingResults;
        public DrawingSettings drawSettings;
        public FilteringSettings filteringSettings;
    }

    public partial struct RendererList
    {
        public RendererListParams parameters;
    }

    public enum DepthBits
    {
        None = 0,
        Depth8 = 8,
        Depth16 = 16,
        Depth24 = 24,
        Depth32 = 32,
    }

    public enum MSAASamples
    {
        None = 1,
        MSAA2x = 2,
        MSAA4x = 4,
        MSAA8x = 8,
    }

    /// <summary>A render texture held by handle across frames.</summary>
    public partial class RTHandle
    {
        public RenderTexture rt { get; internal set; }
        public string name { get; internal set; }

        public void Release()
        {
            if (rt != null)
                Object.Destroy(rt);
            rt = null;
        }
    }

    public static partial class RTHandles
    {
        public static RTHandle Alloc(int width, int height, int slices, DepthBits depthBufferBits, Experimental.Rendering.GraphicsFormat colorFormat,
            FilterMode filterMode, TextureWrapMode wrapMode, TextureDimension dimension, bool enableRandomWrite, bool useMipMap, bool autoGenerateMips,
            bool isShadowMap, int anisoLevel, float mipMapBias, MSAASamples msaaSamples, bool bindTextureMS, bool useDynamicScale, bool useDynamicScaleExplicit,
            RenderTextureMemoryless memoryless, VRTextureUsage vrUsage, string name)
        {
            // Only width, height, depth bits, filter mode, wrap mode and name reach the texture
            // here. The other arguments, such as colorFormat, slices, dimension and msaaSamples,
            // are ignored, whereas Unity's RTHandles.Alloc applies them.
            RenderTexture texture = new RenderTexture(width, height, (int)depthBufferBits) { name = name, filterMode = filterMode, wrapMode = wrapMode };
            return new RTHandle { rt = texture, name = name };
        }
    }

    /// <summary>Commands of one raster pass; the global values it sets reach the shaders at once.</summary>
    public partial class RasterCommandBuffer
    {
        public int blits { get; internal set; }
        public int rendererLists { get; internal set; }

        public void SetGlobalVector(int nameID, Vector4 value) => Shader.SetGlobalVector(nameID, value);
        public void SetGlobalFloat(int nameID, float value) => Shader.SetGlobalFloat(nameID, value);
        public void DrawRendererList(RendererList rendererList) => rendererLists++;
        public void DrawRendererList(RendererListHandle rendererList) => rendererLists++;
    }

    public static partial class Blitter
    {
        public static void BlitTexture(RasterCommandBuffer cmd, TextureHandle source, Vector4 scaleBias, float mipLevel, bool bilinear) => cmd.blits++;
        public static void BlitTexture(RasterCommandBuffer cmd, TextureHandle source, Vector4 scaleBias, Material material, int pass) => cmd.blits++;
    }

    /// <summary>Frame data of a pipeline, one item per type.</summary>
    public partial class ContextContainer
    {
        private readonly Dictionary<Type, ContextItem> m_Items = new Dictionary<Type, ContextItem>();

        /// <summary>
        /// A missing item is created here, as GetOrCreate would do. In Unity, Get throws when the
        /// type has not been created yet.
        /// </summary>
        public T Get<T>() where T : ContextItem, new()
        {
            if (!m_Items.TryGetValue(typeof(T), out ContextItem item))
                m_Items.Add(typeof(T), item = new T());
            return (T)item;
        }

        public bool Contains<T>() where T : ContextItem, new() => m_Items.ContainsKey(typeof(T));
    }

    public abstract partial class ContextItem
    {
    }
}
