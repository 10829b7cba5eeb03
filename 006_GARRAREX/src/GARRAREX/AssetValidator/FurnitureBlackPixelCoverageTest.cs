/*
 * Measures how much of a framed render of a furniture asset is pure black. The asset is moved to
 * layer 31 and scaled into a 2.2-unit box in front of a camera that sees only that layer, against
 * a black backdrop quad. The 512x512 render's share of exactly black pixels is returned as a
 * whole-number percentage string. Because the backdrop is black, empty space counts as well, so a
 * small or thin asset scores high, just like a dark one. The camera, anchor and render settings
 * are created on the first Run and kept.
 */
using System.Text;
using GARRAREX.Async;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.Rendering;

namespace GARRAREX.AssetValidator
{
    public class FurnitureBlackPixelCoverageTest : IAssetTest
    {
        private const int TEXTURE_SIZE = 512;
        private Camera m_Camera;
        private GameObject m_CameraAnchor;

        public string Name => "BlackPixelCoverage";

        /// <summary>
        /// Cleared at the start of each Run; it only feeds the rejection message.
        /// </summary>
        private StringBuilder m_FailureString = new StringBuilder();
        public Future<string> Run(GameObject lAsset)
        {
            Future<string> future = Future<string>.Create();
            bool passValidation = true;

            m_FailureString.Clear();
            if (m_Camera == null)
            {
                CreateCamera();
            }

            // Layer 31 is the only layer in the camera's culling mask, so the render holds just
            // the asset and the backdrop; the asset stays on that layer after Run.
            lAsset.ChangeLayerRecursively(31);
            ScaleToFit(lAsset);

            var capturedTexture = Capture(lAsset);
            var colors = capturedTexture.GetPixels32();
            int blackTotal = 0;
            for (int jdx = 0; jdx < colors.Length; jdx++)
            {
                if (colors[jdx] == Color.black)
                {
                    blackTotal++;
                }
            }

            // The result is truncated to an int: 100,000 black pixels out of 262,144 is 38.1
            // percent, reported as "38%".
            var percentage = (int)(((float)blackTotal / colors.Length) * 100);

            ResetScale(lAsset);
            Object.Destroy(capturedTexture);

            if (passValidation)
            {
                future.Resolve(percentage.ToString() + "%");
            }
            else
            {
                future.Reject(new System.Exception(m_FailureString.ToString()));
            }
            return future;
        }

        /// <summary>
        /// These global RenderSettings stay changed for everything rendered afterwards: no skybox,
        /// flat white ambient light and no fog.
        /// </summary>
        private void CreateCamera()
        {
            RenderSettings.skybox = null;
            RenderSettings.ambientMode = AmbientMode.Flat;
            RenderSettings.ambientLight = Color.white;
            RenderSettings.fog = false;

            m_CameraAnchor = new GameObject("CameraAnchor");
            // The anchor sits at the origin, pitched 20 degrees and turned 150. The camera sits 3
            // units back along the anchor's local -Z and looks at the origin, where ScaleToFit
            // places the asset.
            m_CameraAnchor.transform.localEulerAngles = new Vector3(20, 150, 0);

            var cameraObject = new GameObject("Camera");
            cameraObject.transform.parent = m_CameraAnchor.transform;
            cameraObject.transform.localEulerAngles = Vector3.zero;
            cameraObject.transform.localPosition = Vector3.forward * -3f; //camera vendors at very close range

            var camera = cameraObject.AddComponent<Camera>();
            camera.gameObject.tag = "MainCamera";
            camera.cullingMask = 1 << 31;

            // A 100-unit black unlit quad on layer 31, parented to the camera 10 units ahead,
            // fills the whole background behind the asset.
            var plane = GameObject.CreatePrimitive(PrimitiveType.Quad);
            plane.transform.parent = cameraObject.transform;
            plane.transform.localPosition = Vector3.forward * 10;
            plane.transform.localEulerAngles = Vector3.zero;
            plane.transform.localScale = Vector3.one * 100;
            plane.layer = 31;
            var planeRenderer = plane.GetComponent<MeshRenderer>();
            planeRenderer.shadowCastingMode = ShadowCastingMode.Off;
            planeRenderer.sharedMaterial = new Material(Shader.Find("Unlit/Color")) { color = Color.black };

            m_Camera = camera;
        }

        /// <summary>
        /// Renders into a temporary texture with a 24-bit depth buffer and copies it with
        /// ReadPixels while it is active, then clears the active texture and camera target before
        /// release. The caller must destroy the returned Texture2D. ResetScale also runs here, so
        /// the asset is back at unit scale before Run reads the pixels.
        /// </summary>
        private Texture2D Capture(GameObject lAsset)
        {
            var renderTexture = RenderTexture.GetTemporary(TEXTURE_SIZE, TEXTURE_SIZE, 24);

            var camera = m_Camera;
            camera.targetTexture = renderTexture;
            camera.Render();
            RenderTexture.active = renderTexture;
            var capturedTexture = new Texture2D(TEXTURE_SIZE, TEXTURE_SIZE, TextureFormat.RGB24, false);
            capturedTexture.ReadPixels(new Rect(0, 0, TEXTURE_SIZE, TEXTURE_SIZE), 0, 0);
            RenderTexture.active = null;
            camera.targetTexture = null;
            RenderTexture.ReleaseTemporary(renderTexture);
            ResetScale(lAsset);
            return capturedTexture;
        }

        /// <summary>
        /// Scales the asset uniformly so its largest bounds side becomes 2.2, then shifts it so the
        /// bounds centre lands 0.2 above the origin. Example: bounds 4x1x2 centred at (0,0.5,0)
        /// give scale 0.55 and position (0,-0.075,0). Bounds are read at the current transform, so
        /// the asset needs to start at unit scale; zero-size bounds give an infinite scale.
        /// </summary>
        private static void ScaleToFit(GameObject lAsset)
        {
            Bounds bounds = lAsset.GetRendererBounds();
            float max = Mathf.Max(bounds.size.x, bounds.size.y, bounds.size.z);
            float adjust = 2.2f / max;
            lAsset.transform.localScale = Vector3.one * adjust;
            lAsset.transform.localPosition = Vector3.Scale(lAsset.transform.localScale, -bounds.center) + (Vector3.up * 0.2f);
        }

        /// <summary>
        /// Puts the asset at unit scale at its local origin, not back at whatever transform it had
        /// before ScaleToFit.
        /// </summary>
        private static void ResetScale(GameObject lAsset)
        {
            lAsset.transform.localScale = Vector3.one;
            lAsset.transform.localPosition = Vector3.zero;
        }
    }
}
