// Stand-in for the Universal Render Pipeline (UnityEngine.Rendering.Universal): what the game adds to a camera's URP
// data beside 002's (Rendering/UniversalRenderPipelineAsset.EvleNo.cs): its overlay stack and renderer index.
using System.Collections.Generic;

namespace UnityEngine.Rendering.Universal
{
    public partial class UniversalAdditionalCameraData
    {
        [SerializeField] List<Camera> m_Cameras = new List<Camera>();
        [SerializeField] int m_RendererIndex = -1;

        /// <summary>The overlay cameras drawn over this base camera, in order.</summary>
        public List<Camera> cameraStack => renderType == CameraRenderType.Base ? m_Cameras : null;

        public int rendererIndex => m_RendererIndex;

        public void SetRenderer(int index) => m_RendererIndex = index;
    }

    /// <summary>URP's forward renderer.</summary>
    public partial class UniversalRenderer
    {
    }
}
