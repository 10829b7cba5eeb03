/*
 * Saves screenshots of a loaded apartment. Run asks ApartmentHelper for capture points, creates
 * one camera on first use, then renders a 512x512 image at each point. Each image is written as a
 * PNG through the reporter, named by item type, category, bundle name and point index. The
 * returned future is already resolved with the last filename, or an empty string when there are no
 * points.
 */
using Cysharp.Text;
using UnityEngine;

namespace GARRAREX.AssetValidator
{
    public class ApartmentImageCapture : IAssetCapture
    {
        private const int TEXTURE_SIZE = 512;
        /// <summary>
        /// Created on the first Run and reused by later runs.
        /// </summary>
        private Camera m_Camera;

        public string Name => "image_capture";

        public Async.Future<string> Run(IReporter lReporter, ShopItem lDataItem, GameObject lAsset)
        {
            var capturePoints = ApartmentHelper.SelectCapturePoints();
          
            if (m_Camera == null)
            {
                CreateCamera();
            }

            string filename = "";
            for (int idx = 0; idx < capturePoints.Count; idx++)
            {
                var capturePoint = capturePoints[idx];

                m_Camera.transform.position = capturePoint.Position;
                m_Camera.transform.LookAt(capturePoint.Position + capturePoint.LookDirection);
                
                filename = ZString.Format("{0}_{1}_{2}_{3}.png", lDataItem.TypeAsString, lDataItem.CategoryAsString, lDataItem.BundleName, idx);
                Capture(lReporter, filename, capturePoint);
            }

            var future = Async.Future<string>.Create();
            future.Resolve(filename);
            return future;
        }

        public void CreateCamera()
        {
            var camera = new GameObject("Camera").AddComponent<Camera>();
            // Depth 999 orders this camera after any camera with a lower depth.
            camera.gameObject.tag = "MainCamera";
            camera.depth = 999;
            camera.renderingPath = RenderingPath.Forward;

            m_Camera = camera;
        }

        /// <summary>
        /// Renders into a temporary render texture and copies it to a CPU-side Texture2D with
        /// ReadPixels while that texture is active. The camera target and the active texture are
        /// cleared before the temporary texture is released, so nothing keeps drawing into it. The
        /// PNG bytes go to the reporter, and the Texture2D is destroyed afterwards.
        /// </summary>
        private void Capture(IReporter lReporter, string lFilename, ApartmentHelper.CapturePoint lCapturePoint)
        {
            var renderTexture = RenderTexture.GetTemporary(TEXTURE_SIZE, TEXTURE_SIZE, 24);
     
            var camera = m_Camera;
            camera.transform.position = lCapturePoint.Position;
            camera.transform.LookAt(lCapturePoint.Position + lCapturePoint.LookDirection);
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
    }
}
