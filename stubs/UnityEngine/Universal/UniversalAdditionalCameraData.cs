// Stand-in for the Universal Render Pipeline (UnityEngine.Rendering.Universal): a camera's URP data (base or overlay,
// its overlay stack, the renderer index), kept on the camera's object; nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine.Rendering.Universal
{
    /// <summary>The URP settings of one camera (added beside it on first use).</summary>
    [DisallowMultipleComponent]
    public partial class UniversalAdditionalCameraData : MonoBehaviour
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
