using UnityEngine;

namespace Valmetix
{
    // Touch camera helpers for phones.
    public static class TouchCamera
    {
        private const string ResetKey = "valmetix_touch_camera_1";

        public static bool On
        {
            get { return StreamingFiles.OnMobile; }
        }

        // Orbit sensitivity setting scaled by the server's touch factor.
        public static float Scale
        {
            get
            {
                return (LifeSettings.MouseOrbitSensitivity + 1) / 6f
                    * ServerTuning.Camera.touch_scale;
            }
        }

        // Runs once per install: a stored orbit sensitivity is reset to 5.
        public static void ResetOnce()
        {
            if (!On || PlayerPrefs.HasKey(ResetKey))
                return;
            PlayerPrefs.SetInt(ResetKey, 1);
            if (PlayerPrefs.HasKey(PlayerPrefKeys.MouseOrbitSensitivity))
                PlayerPrefs.SetInt(PlayerPrefKeys.MouseOrbitSensitivity, 5);
            PlayerPrefs.Save();
        }

        // The first touch's delta as a fraction of the screen's width and
        // height.
        public static Vector2 PanDelta(float speed)
        {
            if (Input.touchCount == 0)
                return Vector2.zero;
            var d = OrbitCameraPhotoMode.FixTouchDelta(Input.GetTouch(0));
            return new Vector2(
                d.x * speed / Mathf.Max(1, Screen.width),
                d.y * speed / Mathf.Max(1, Screen.height));
        }
    }
}
