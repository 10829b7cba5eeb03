// Stand-in for UnityEngine.Camera's physical properties: focal length and field of view convert through the sensor height (default 24 mm), as the engine does.
namespace UnityEngine
{
    public partial class Camera
    {
        public bool usePhysicalProperties { get; set; }

        public Vector2 sensorSize { get; set; } = new Vector2(36f, 24f);

        /// <summary>Millimetres; setting it sets fieldOfView for the sensor's height.</summary>
        public float focalLength
        {
            get { return sensorSize.y / (2f * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad)); }
            set { if (value > 0f) fieldOfView = 2f * Mathf.Atan(sensorSize.y / (2f * value)) * Mathf.Rad2Deg; }
        }
    }
}
