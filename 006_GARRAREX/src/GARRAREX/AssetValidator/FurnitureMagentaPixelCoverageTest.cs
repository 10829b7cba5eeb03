/*
 * Measures how much of a rendered view of an asset is pure magenta and reports it as a
 * whole-number percentage. The first call builds a private camera rig and changes the scene's
 * global render settings. Each run moves the asset to layer 31 and scales and centres it into
 * view. It renders one 512x512 frame into a texture, counts pixels exactly equal to magenta, and
 * then resets the asset's transform. The future always resolves with the percentage.
 */
using GARRAREX.Async;
using GARRAREX.Utils.Extensions;
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Rendering;

namespace GARRAREX.AssetValidator
{
    public class FurnitureMagentaPixelCoverageTest : IAssetTest
    {
        /// <summary>
        /// This is the width and height in pixels of both the temporary render target and the
        /// texture read back from it.
        /// </summary>
        private const int TEXTURE_SIZE = 512;

        private readonly StringBuilder m_FailureString = new StringBuilder();
        /// <summary>
        /// The camera and its anchor are created once and reused across runs; a null camera
        /// triggers creation.
        /// </summary>
        private Camera m_Camera;
        private GameObject m_CameraAnchor;

        public string Name { get { return "MagentaPixelCoverage"; } }

        public Future<string> Run(GameObject lAsset)
        {
            var op = Future<string>.Create();
            var lResult = true;
            m_FailureString.Clear();

            if (m_Camera == null)
            {
                CreateCamera();
            }

            // Layer 31 is the only layer the test camera renders, so moving the whole hierarchy
            // there makes the asset visible to it.
            lAsset.ChangeLayerRecursively(31);
            ScaleToFit(lAsset);
            var lTexture = Capture(lAsset);

            Color32[] pixels = lTexture.GetPixels32();
            int numOfPixelsInPurple = 0;
            for (int i = 0; i < pixels.Length; ++i)
            {
                // The comparison is exact against (1, 0, 1, 1), so near-magenta pixels are not
                // counted. RGB24 readback always gives an alpha of 255.
                if ((Color)pixels[i] == Color.magenta)
                {
                    numOfPixelsInPurple++;
                }
            }
            // The value is truncated, not rounded: 26214 magenta pixels out of 262144 gives
            // 9.9998, reported as "9%".
            var percentage = (int)(((float)numOfPixelsInPurple / pixels.Length) * 100.0f);

            ResetScale(lAsset);
            // The captured texture belongs to this method and is destroyed once counted.
            GameObject.Destroy(lTexture);

            if (lResult)
                op.Resolve(percentage + "%");
            else
                op.Reject(new Exception(m_FailureString.ToString()));

            return op;
        }

        /// <summary>
        /// Changes the global RenderSettings (no skybox, white trilight ambient, no fog), so these
        /// settings stay in effect for the whole scene after the first run.
        /// </summary>
        void CreateCamera()
        {
            RenderSettings.skybox = null;
            RenderSettings.ambientMode = AmbientMode.Trilight;
            RenderSettings.ambientLight = Color.white;
            RenderSettings.fog = false;

            m_CameraAnchor = new GameObject("CameraAnchor");
            // Rotating the anchor orbits the camera, which sits 3 units behind the anchor's
            // origin, so the asset is seen from above at an angle.
            m_CameraAnchor.transform.localEulerAngles = new Vector3(20.0f, 150.0f, 0.0f);

            var cameraGO = new GameObject("Camera");
            cameraGO.transform.parent = m_CameraAnchor.transform;
            cameraGO.transform.localEulerAngles = Vector3.zero;
            cameraGO.transform.localPosition = Vector3.forward * -3.0f;
            var camera = cameraGO.AddComponent<Camera>();
            camera.gameObject.tag = "MainCamera";
            // int.MinValue has only bit 31 set, so the camera culls every layer except layer 31.
            camera.cullingMask = int.MinValue;

            var areaGO = GameObject.CreatePrimitive(PrimitiveType.Plane);
            areaGO.transform.parent = cameraGO.transform;
            // The plane is a child of the camera, 10 units ahead and scaled by 100. It is on layer
            // 31 with an unlit black material, so the camera renders it alongside the asset.
            areaGO.transform.localPosition = Vector3.forward * 10.0f;
            areaGO.transform.localEulerAngles = Vector3.zero;
            areaGO.transform.localScale = Vector3.one * 100.0f;
            areaGO.layer = 31;

            var areaGORenderer = areaGO.GetComponent<Renderer>();
            areaGORenderer.shadowCastingMode = ShadowCastingMode.Off;
            areaGORenderer.sharedMaterial = new Material(Shader.Find("Unlit/Color")) { color = Color.black };

            m_Camera = camera;
        }

        /// <summary>
        /// Renders one frame into a temporary 24-bit-depth render texture. It makes that texture
        /// active so ReadPixels copies from it, then clears the active texture and the camera
        /// target before releasing it. The caller owns the returned Texture2D.
        /// </summary>
        Texture2D Capture(GameObject lAsset)
        {
            var tempTexture = RenderTexture.GetTemporary(TEXTURE_SIZE, TEXTURE_SIZE, 24);
            var camera = m_Camera;
            camera.targetTexture = tempTexture;
            camera.Render();
            RenderTexture.active = tempTexture;

            var newTexture = new Texture2D(TEXTURE_SIZE, TEXTURE_SIZE, TextureFormat.RGB24, false);
            newTexture.ReadPixels(new Rect(0, 0, TEXTURE_SIZE, TEXTURE_SIZE), 0, 0);

            RenderTexture.active = null;
            camera.targetTexture = null;
            RenderTexture.ReleaseTemporary(tempTexture);

            ResetScale(lAsset);

            return newTexture;
        }

        /// <summary>
        /// Scales the asset uniformly so its largest renderer-bounds side becomes 2.2 units, then
        /// shifts it so the scaled bounds centre sits 0.2 units above the origin. For example,
        /// bounds of size (4.4, 1, 2) centred at (0, 0.5, 0) give a scale of 0.5 and a position of
        /// (0, -0.05, 0).
        /// </summary>
        static void ScaleToFit(GameObject lAsset)
        {
            var bounds = lAsset.GetRendererBounds();
            float size = Mathf.Max(bounds.size.x, bounds.size.y, bounds.size.z);
            float scale = 2.2f / size;
            lAsset.transform.localScale = Vector3.one * scale;
            lAsset.transform.localPosition = Vector3.Scale(lAsset.transform.localScale, -bounds.center) + (Vector3.up * 0.2f); //center and raise by 0.2
        }

        /// <summary>
        /// Restores the unit scale and zero local position, which drops the offset ScaleToFit
        /// applied.
        /// </summary>
        static void ResetScale(GameObject lAsset)
        {
            lAsset.transform.localScale = Vector3.one;
            lAsset.transform.localPosition = Vector3.zero;
        }
    }
}
