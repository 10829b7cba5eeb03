// Stand-in for the Universal Render Pipeline (UnityEngine.Rendering.Universal): its asset, renderer, renderer
// features and passes, per-camera data and frame data. A renderer's Execute asks its features for passes and
// records and runs them on a render graph; the frame's color target is a render texture of the camera's size.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering.RenderGraphModule;

namespace UnityEngine.Rendering.Universal
{
    public enum RenderPassEvent
    {
        BeforeRendering = 0,
        BeforeRenderingShadows = 50,
        AfterRenderingShadows = 100,
        BeforeRenderingPrePasses = 150,
        AfterRenderingPrePasses = 200,
        BeforeRenderingGbuffer = 210,
        AfterRenderingGbuffer = 220,
        BeforeRenderingDeferredLights = 230,
        AfterRenderingDeferredLights = 240,
        BeforeRenderingOpaques = 250,
        AfterRenderingOpaques = 300,
        BeforeRenderingSkybox = 350,
        AfterRenderingSkybox = 400,
        BeforeRenderingTransparents = 450,
        AfterRenderingTransparents = 500,
        BeforeRenderingPostProcessing = 550,
        AfterRenderingPostProcessing = 600,
        AfterRendering = 1000,
    }

    public enum CameraRenderType
    {
        Base,
        Overlay,
    }

    public partial struct RenderingData
    {
        public Camera camera;
    }

    public abstract partial class ScriptableRenderPass
    {
        public RenderPassEvent renderPassEvent { get; set; } = RenderPassEvent.AfterRenderingOpaques;

        public virtual void RecordRenderGraph(RenderGraph renderGraph, ContextContainer frameData)
        {
        }
    }

    public abstract partial class ScriptableRendererFeature : ScriptableObject
    {
        public bool isActive { get; private set; } = true;

        public abstract void Create();
        public abstract void AddRenderPasses(ScriptableRenderer renderer, ref RenderingData renderingData);
        public void SetActive(bool active) => isActive = active;
    }

    /// <summary>Draws a camera: its features' passes and the passes queued for this frame, in event order.</summary>
    public partial class ScriptableRenderer
    {
        private List<ScriptableRendererFeature> m_RendererFeatures = new List<ScriptableRendererFeature>();
        private readonly List<ScriptableRenderPass> m_ActiveRenderPassQueue = new List<ScriptableRenderPass>();

        /// <summary>The graph of the last frame drawn, for looking at what it ran.</summary>
        public RenderGraph lastGraph { get; private set; }

        public List<ScriptableRendererFeature> rendererFeatures => m_RendererFeatures;

        public void EnqueuePass(ScriptableRenderPass pass) => m_ActiveRenderPassQueue.Add(pass);

        internal void Execute(Camera camera)
        {
            RenderingData renderingData = new RenderingData { camera = camera };
            foreach (ScriptableRendererFeature feature in m_RendererFeatures)
                if (feature != null && feature.isActive)
                    feature.AddRenderPasses(this, ref renderingData);

            RenderGraph graph = new RenderGraph();
            ContextContainer frame = new ContextContainer();
            UniversalCameraData cameraData = frame.Get<UniversalCameraData>();
            cameraData.camera = camera;
            // The descriptor and both attachments below take the camera's pixel size as it is. The
            // asset's renderScale is not applied, whereas URP scales the camera target by it.
            cameraData.cameraTargetDescriptor = new RenderTextureDescriptor(camera.pixelWidth, camera.pixelHeight);
            UniversalResourceData resources = frame.Get<UniversalResourceData>();
            resources.activeColorTexture = graph.CreateTexture(new TextureDesc(camera.pixelWidth, camera.pixelHeight) { name = "_CameraColorAttachment" });
            resources.activeDepthTexture = graph.CreateTexture(new TextureDesc(camera.pixelWidth, camera.pixelHeight) { name = "_CameraDepthAttachment", depthBufferBits = DepthBits.Depth24 });

            List<ScriptableRenderPass> passes = new List<ScriptableRenderPass>(m_ActiveRenderPassQueue);
            m_ActiveRenderPassQueue.Clear();
            // List.Sort is not stable, so passes with the same event may run in any order here.
            // URP sorts its pass queue stably, which keeps passes with equal events in the order
            // they were enqueued.
            passes.Sort((a, b) => a.renderPassEvent.CompareTo(b.renderPassEvent));
            foreach (ScriptableRenderPass pass in passes)
                pass.RecordRenderGraph(graph, frame);
            lastGraph = graph;
            graph.Execute();
        }
    }

    public partial class UniversalRenderPipelineAsset : RenderPipelineAsset
    {
        public float renderScale { get; set; } = 1f;
        public ScriptableRenderer scriptableRenderer { get; set; } = new ScriptableRenderer();
    }

    public partial class UniversalAdditionalCameraData : MonoBehaviour
    {
        private ScriptableRenderer m_Renderer;

        public CameraRenderType renderType { get; set; }

        /// <summary>The camera's own renderer, else the active pipeline asset's.</summary>
        public ScriptableRenderer scriptableRenderer
        {
            get { return m_Renderer ?? (GraphicsSettings.currentRenderPipeline as UniversalRenderPipelineAsset)?.scriptableRenderer; }
            set { m_Renderer = value; }
        }
    }

    public static partial class CameraExtensions
    {
        public static UniversalAdditionalCameraData GetUniversalAdditionalCameraData(this Camera camera)
        {
            UniversalAdditionalCameraData data = camera.GetComponent<UniversalAdditionalCameraData>();
            return data != null ? data : camera.gameObject.AddComponent<UniversalAdditionalCameraData>();
        }
    }

    public partial class UniversalResourceData : ContextItem
    {
        public TextureHandle activeColorTexture { get; set; }
        public TextureHandle activeDepthTexture { get; set; }
        public bool isActiveTargetBackBuffer { get; set; }
    }

    public partial class UniversalCameraData : ContextItem
    {
        public Camera camera;
        public RenderTextureDescriptor cameraTargetDescriptor;
    }

    public partial class UniversalRenderingData : ContextItem
    {
        public CullingResults cullResults;
    }

    public partial class UniversalLightData : ContextItem
    {
    }

    public static partial class RenderingUtils
    {
        public static DrawingSettings CreateDrawingSettings(List<ShaderTagId> shaderTagIdList, UniversalRenderingData renderingData,
            UniversalCameraData cameraData, UniversalLightData lightData, SortingCriteria sortingCriteria)
        {
            return new DrawingSettings { shaderPassNames = new List<ShaderTagId>(shaderTagIdList), sortingCriteria = sortingCriteria };
        }
    }
}
