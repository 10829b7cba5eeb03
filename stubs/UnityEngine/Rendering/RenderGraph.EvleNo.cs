// Stand-in for the render graph of the scriptable render pipeline (UnityEngine.Rendering.RenderGraphModule):
// passes are recorded with their data and render functions, then executed in order; textures are plain
// render textures of the described size.
using System;
using System.Collections.Generic;
using UnityEngine.Experimental.Rendering;

namespace UnityEngine.Rendering.RenderGraphModule
{
    [Flags]
    public enum AccessFlags
    {
        None = 0,
        Read = 1,
        Write = 2,
        Discard = 4,
        WriteAll = Write | Discard,
        ReadWrite = Read | Write,
    }

    public partial struct TextureDesc
    {
        public TextureDesc(int width, int height) : this() { this.width = width; this.height = height; msaaSamples = MSAASamples.None; }
        public int width;
        public int height;
        public GraphicsFormat colorFormat;
        public DepthBits depthBufferBits;
        public MSAASamples msaaSamples;
        public FilterMode filterMode;
        public TextureWrapMode wrapMode;
        public bool clearBuffer;
        public string name;
    }

    public partial struct TextureHandle
    {
        internal RenderGraph graph;
        internal int index;

        public static TextureHandle nullHandle => default(TextureHandle);
        public bool IsValid() => graph != null && index > 0;
        internal RenderTexture texture => IsValid() ? graph.Texture(this) : null;
    }

    public partial struct RendererListHandle
    {
        internal RendererList list;
        internal bool valid;
        public bool IsValid() => valid;
    }

    public delegate void BaseRenderFunc<PassData, ContextType>(PassData data, ContextType renderGraphContext) where PassData : class, new();

    public partial class RasterGraphContext
    {
        public RasterCommandBuffer cmd;
    }

    public partial interface IBaseRenderGraphBuilder : IDisposable
    {
        void UseTexture(ref TextureHandle input, AccessFlags flags = AccessFlags.Read);
        void UseRendererList(ref RendererListHandle input);
        void AllowPassCulling(bool value);
        void AllowGlobalStateModification(bool value);
    }

    public partial interface IRasterRenderGraphBuilder : IBaseRenderGraphBuilder
    {
        void SetRenderAttachment(TextureHandle tex, int index, AccessFlags flags = AccessFlags.Write);
        void SetRenderAttachmentDepth(TextureHandle tex, AccessFlags flags = AccessFlags.Write);
        void SetGlobalTextureAfterPass(ref TextureHandle input, int propertyId);
        void SetRenderFunc<PassData>(BaseRenderFunc<PassData, RasterGraphContext> renderFunc) where PassData : class, new();
    }

    /// <summary>The passes of one frame of one camera.</summary>
    public partial class RenderGraph
    {
        private readonly List<RenderTexture> m_Textures = new List<RenderTexture> { null };
        private readonly List<TextureDesc> m_Descs = new List<TextureDesc> { default(TextureDesc) };
        private readonly List<Pass> m_Passes = new List<Pass>();

        /// <summary>Names of the passes recorded so far, in order.</summary>
        public IEnumerable<string> passNames { get { foreach (Pass pass in m_Passes) yield return pass.name; } }
        public int passCount => m_Passes.Count;

        public TextureHandle CreateTexture(TextureDesc desc)
        {
            // The texture is created at once here, whereas Unity's render graph allocates its
            // textures only when the graph executes.
            RenderTexture texture = new RenderTexture(Mathf.Max(1, desc.width), Mathf.Max(1, desc.height), (int)desc.depthBufferBits) { name = desc.name, filterMode = desc.filterMode, wrapMode = desc.wrapMode };
            return Add(texture, desc);
        }

        public TextureHandle ImportTexture(RTHandle rt)
        {
            return Add(rt.rt, new TextureDesc(rt.rt != null ? rt.rt.width : 0, rt.rt != null ? rt.rt.height : 0) { name = rt.name });
        }

        public TextureDesc GetTextureDesc(TextureHandle texture) => m_Descs[texture.index];

        public RendererListHandle CreateRendererList(ref RendererListParams desc)
        {
            return new RendererListHandle { list = new RendererList { parameters = desc }, valid = true };
        }

        public IRasterRenderGraphBuilder AddRasterRenderPass<PassData>(string passName, out PassData passData, string file = "", int line = 0) where PassData : class, new()
        {
            passData = new PassData();
            return new Builder<PassData>(this, passName, passData);
        }

        /// <summary>Runs every recorded pass in order (a graph is one frame's).</summary>
        public void Execute()
        {
            // Every recorded pass runs in recording order with no culling, unlike Unity's render
            // graph, which can drop passes whose outputs nothing reads.
            foreach (Pass pass in m_Passes)
            {
                RasterGraphContext context = new RasterGraphContext { cmd = new RasterCommandBuffer() };
                pass.run?.Invoke(context);
                foreach (KeyValuePair<int, TextureHandle> global in pass.globals)
                    Shader.SetGlobalTexture(global.Key, global.Value.texture);
            }
        }

        internal RenderTexture Texture(TextureHandle handle) => m_Textures[handle.index];

        private TextureHandle Add(RenderTexture texture, TextureDesc desc)
        {
            m_Textures.Add(texture);
            m_Descs.Add(desc);
            return new TextureHandle { graph = this, index = m_Textures.Count - 1 };
        }

        private sealed class Pass
        {
            public string name;
            public Action<RasterGraphContext> run;
            public readonly Dictionary<int, TextureHandle> globals = new Dictionary<int, TextureHandle>();
        }

        private sealed class Builder<T> : IRasterRenderGraphBuilder where T : class, new()
        {
            private readonly RenderGraph m_Graph;
            private readonly Pass m_Pass;
            private readonly T m_Data;

            public Builder(RenderGraph graph, string name, T data)
            {
                m_Graph = graph;
                m_Data = data;
                m_Pass = new Pass { name = name };
            }

            /// <summary>
            /// The texture, attachment and culling calls are empty here, so no dependencies or
            /// render targets are recorded; Unity's render graph uses them to order, cull and bind
            /// passes.
            /// </summary>
            public void UseTexture(ref TextureHandle input, AccessFlags flags = AccessFlags.Read) { }
            public void UseRendererList(ref RendererListHandle input) { }
            public void AllowPassCulling(bool value) { }
            public void AllowGlobalStateModification(bool value) { }
            public void SetRenderAttachment(TextureHandle tex, int index, AccessFlags flags = AccessFlags.Write) { }
            public void SetRenderAttachmentDepth(TextureHandle tex, AccessFlags flags = AccessFlags.Write) { }
            public void SetGlobalTextureAfterPass(ref TextureHandle input, int propertyId) => m_Pass.globals[propertyId] = input;

            public void SetRenderFunc<PassData>(BaseRenderFunc<PassData, RasterGraphContext> renderFunc) where PassData : class, new()
            {
                PassData data = m_Data as PassData;
                m_Pass.run = context => renderFunc(data, context);
            }

            public void Dispose() => m_Graph.m_Passes.Add(m_Pass);
        }
    }
}
