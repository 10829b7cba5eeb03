/*
 * Saves two PNG screenshots of a furniture asset through a reporter, one per anchor rotation. It
 * uses the same layer-31 camera rig with a black backdrop as the black-pixel test. For each view
 * it turns the anchor, fits the asset into a 2.2-unit box at the origin, renders a 512x512 image,
 * hands the PNG to the reporter and resets the asset's scale and position. The returned future is
 * already resolved with the last filename written.
 */
using Cysharp.Text;
using GARRAREX.Async;
using GARRAREX.Async.Tasks;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.Rendering;

namespace GARRAREX.AssetValidator
{
    public class FurnitureImageCapture : IAssetCapture
    {
        private const int TEXTURE_SIZE = 512;
        /// <summary>
        /// Anchor angles in degrees, one capture each. The yaws differ by 180, so the second view
        /// shows the opposite side of the asset at the same 20-degree pitch.
        /// </summary>
        private static readonly Vector3[] m_CameraAnchorRotations = new Vector3[]
        {
            new Vector3(20, 150, 0),
            new Vector3(20, 330, 0),
        };
        private Camera m_Camera;
        private GameObject m_CameraAnchor;

        public string Name => "image_capture";

        public Future<string> Run(IReporter lReporter, ShopItem lDataItem, GameObject lAsset)
        {
            if (m_Camera == null)
            {
                CreateCamera();
            }

            // Layer 31 is the only layer the camera renders; the asset stays on it after Run.
            lAsset.ChangeLayerRecursively(31);
            string filename = "";
            for (int idx = 0; idx < m_CameraAnchorRotations.Length; idx++)
            {
                PositionCamera(idx);
                // Files are named type_category_bundle_index.png, so running again for the same
                // item reuses the same names.
                filename = ZString.Format("{0}_{1}_{2}_{3}.png", lDataItem.TypeAsString, lDataItem.CategoryAsString, lDataItem.BundleName, idx);
                // Fitting is repeated inside the loop because ResetScale runs after every capture.
                ScaleToFit(lAsset);
                Capture(lReporter, filename);
                ResetScale(lAsset);
            }

            var future = Future<string>.Create();
            future.Resolve(filename);
            return future;
        }

        private void CreateCamera()
        {
            RenderSettings.skybox = null;
            RenderSettings.ambientMode = AmbientMode.Flat;
            RenderSettings.ambientLight = Color.white;
            RenderSettings.fog = false;

            m_CameraAnchor = new GameObject("CameraAnchor");
            // Sets the anchor to the first view before the camera is parented to it; Run sets the
            // rotation again for every view.
            PositionCamera(0);
            var cameraObject = new GameObject("Camera");
            cameraObject.transform.parent = m_CameraAnchor.transform;
            cameraObject.transform.localEulerAngles = Vector3.zero;
            cameraObject.transform.localPosition = Vector3.forward * -3f; //camera vendors at very close range

            var camera = cameraObject.AddComponent<Camera>();
            camera.gameObject.tag = "MainCamera";
            camera.cullingMask = 1 << 31;

            // The black unlit quad is parented to the camera, so it stays behind the asset from
            // either anchor rotation.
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
        /// Valid indices are 0 and 1; any other index throws from the array lookup.
        /// </summary>
        private void PositionCamera(int lIdx)
        {
            m_CameraAnchor.transform.localEulerAngles = m_CameraAnchorRotations[lIdx];
        }

        /// <summary>
        /// Reads back through a temporary render texture and clears the camera target and active
        /// texture before releasing it. The Texture2D is destroyed after its PNG bytes are handed
        /// to the reporter.
        /// </summary>
        private void Capture(IReporter lReporter, string lFilename)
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

            lReporter.WriteFile(lFilename, capturedTexture.EncodeToPNG());
            Object.Destroy(capturedTexture);
        }

        /// <summary>
        /// Example: a 1x2x0.5 asset centred at (0,1,0) gets scale 1.1 and position (0,-0.9,0).
        /// Bounds are read at the current transform, so the asset needs to start at unit scale, as
        /// ResetScale leaves it.
        /// </summary>
        private static void ScaleToFit(GameObject lInstantiatedAsset)
        {
            Bounds bounds = lInstantiatedAsset.GetRendererBounds();
            float max = Mathf.Max(bounds.size.x, bounds.size.y, bounds.size.z);
            float adjust = 2.2f / max;
            lInstantiatedAsset.transform.localScale = Vector3.one * adjust;
            lInstantiatedAsset.transform.localPosition = Vector3.Scale(lInstantiatedAsset.transform.localScale, -bounds.center) + (Vector3.up * 0.2f);
        }

        /// <summary>
        /// Restores unit scale at the local origin after each capture, whatever transform the asset
        /// had before.
        /// </summary>
        private static void ResetScale(GameObject lAsset)
        {
            lAsset.transform.localScale = Vector3.one;
            lAsset.transform.localPosition = Vector3.zero;
        }
    }
}
