// Stand-in for the Universal Render Pipeline (UnityEngine.Rendering.Universal): a camera's URP data (base or overlay,
// its overlay stack, the renderer index), kept on the camera's object; nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine.Rendering.Universal
{
    public enum CameraRenderType { Base, Overlay }

    /// <summary>The URP settings of one camera (added beside it on first use).</summary>
    [DisallowMultipleComponent]
    public partial class UniversalAdditionalCameraData : MonoBehaviour
    {
        [SerializeField] CameraRenderType m_CameraType = CameraRenderType.Base;
        [SerializeField] List<Camera> m_Cameras = new List<Camera>();
        [SerializeField] int m_RendererIndex = -1;

        public CameraRenderType renderType { get { return m_CameraType; } set { m_CameraType = value; } }

        /// <summary>The overlay cameras drawn over this base camera, in order.</summary>
        public List<Camera> cameraStack => m_CameraType == CameraRenderType.Base ? m_Cameras : null;

        public int rendererIndex => m_RendererIndex;

        public void SetRenderer(int index) => m_RendererIndex = index;
    }

    /// <summary>URP's forward renderer.</summary>
    public partial class UniversalRenderer
    {
    }

    public static partial class CameraExtensions
    {
        public static UniversalAdditionalCameraData GetUniversalAdditionalCameraData(this Camera camera)
        {
            var data = camera.GetComponent<UniversalAdditionalCameraData>();
            return data != null ? data : camera.gameObject.AddComponent<UniversalAdditionalCameraData>();
        }
    }
}
