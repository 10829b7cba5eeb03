// Stand-in for the engine's camera kind (UnityEngine.Camera.cameraType, UnityEngine.CameraType): a camera renders as Game unless set otherwise.
namespace UnityEngine
{
    [System.Flags]
    public enum CameraType
    {
        Game = 1,
        SceneView = 2,
        Preview = 4,
        VR = 8,
        Reflection = 16,
    }

    public partial class Camera
    {
        public CameraType cameraType { get; set; } = CameraType.Game;
    }
}
