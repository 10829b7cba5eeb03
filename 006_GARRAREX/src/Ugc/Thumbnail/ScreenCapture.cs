/*
 * Renders square thumbnails from a hidden copy of the main camera that clears to a transparent
 * colour. Setup must run once with a non-null camera, or Capture returns null. Capture moves the
 * copy, waits for the end of the frame and renders a screen-sized frame into a temporary render
 * texture. It then reads a centred square into a new texture and scales it to the requested size.
 * The caller owns the returned texture and can free it with DestroyTexture.
 */
using System;
using Cysharp.Threading.Tasks;
using GARRAREX;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Ugc.Thumbnail
{
	public class ScreenCapture : MonoBehaviour
	{
		private bool _isSetup;
		private GameObject _cameraGo;
		private Camera _alphaCamera;

		public void Setup(Camera mainCamera)
		{
			if (_isSetup)
				return;

			if (mainCamera == null)
			{
				LogService.LogError("ScreenCapture has no camera to setup.");
				return;
			}

			// The copy shares the main camera's parent, so positions given to PositionCamera are
			// in the same space; it is also pitched 10 degrees about x.
			_cameraGo = new GameObject("Alpha_Camera");
			_cameraGo.transform.SetParent(mainCamera.transform.parent);
			
			_alphaCamera = _cameraGo.AddComponent<Camera>();
			_alphaCamera.CopyFrom(mainCamera);
			_alphaCamera.transform.rotation = Quaternion.Euler(10, 0, 0);
			
			// Clearing to Color.clear gives the background zero alpha, so only the rendered avatar
			// is opaque.
			_alphaCamera.clearFlags = CameraClearFlags.Color;
			_alphaCamera.backgroundColor = Color.clear;
			// Kept inactive so it never renders as part of the normal frame; captures render it on
			// demand.
			_alphaCamera.gameObject.SetActive(false);

			_isSetup = true;
		}

		public void OnDestroy()
		{
			if (_isSetup)
			{
				Destroy(_alphaCamera);
				Destroy(_cameraGo);
			}
		}

		private void PositionCamera(Vector3 cameraPosition)
		{
			_alphaCamera.transform.position = cameraPosition;
			
			// Hack - because we are using the same FE camera as the base for our camera, we need to apply the current camera movement.
			CameraSystem2.CameraMaths.UpdateUnityCameraProjectionMatrix(Vector2.zero, _alphaCamera);
		}

		public async UniTask<Texture2D> Capture(Vector3 cameraPosition, int finalSize)
		{
			if (_isSetup == false)
				return null;

			var captureArea = CalculateCaptureArea(finalSize);

			PositionCamera(cameraPosition);

			await UniTask.WaitForEndOfFrame(this);

			var oldThumbnail = RenderCameraFrameToTexture(_alphaCamera, captureArea, new Texture2D(captureArea.width, captureArea.height));

			TextureScale.Bilinear(oldThumbnail, finalSize, finalSize);

			return oldThumbnail;
		}

		/// <summary>
		/// Centred square no larger than the screen's short side. For example, a 1920x1080 screen
		/// with finalSize 512 gives (704, 284, 512, 512), and finalSize 2048 gives (420, 0, 1080,
		/// 1080), which is later scaled up to 2048.
		/// </summary>
		private static RectInt CalculateCaptureArea(int finalSize)
		{
			int shortSide = Screen.height < Screen.width ? Screen.height : Screen.width;
			int captureSize = shortSide < finalSize ? shortSide : finalSize;

			int sideLength = captureSize / 2;

			return new RectInt(Screen.width / 2 - sideLength, Screen.height / 2 - sideLength, captureSize, captureSize);
		}

		private static Texture2D RenderCameraFrameToTexture(Camera cam, RectInt captureArea, Texture2D texture)
		{
			cam.enabled = true;

			// The render texture has the full screen size, so the capture rect in screen pixels
			// lies inside it; the 24 bits are for the depth buffer.
			var renderTexture = RenderTexture.GetTemporary(Screen.width, Screen.height, 24);
			LogService.Log($"Render Texture for capture: size - {renderTexture.width},{renderTexture.height} format - {renderTexture.format} depth - {renderTexture.depth}");
			cam.targetTexture = renderTexture;
			cam.Render();

			RenderTexture.active = renderTexture;
			texture.ReadPixels(new Rect(captureArea.x, captureArea.y, captureArea.width, captureArea.height), 0, 0);
			// The active render target and the camera's target are cleared before the temporary
			// texture goes back to the pool.
			RenderTexture.active = null;
			cam.targetTexture = null;
			
			RenderTexture.ReleaseTemporary(renderTexture);

			// Apply uploads the pixels read into the texture so it can be used for rendering.
			texture.Apply();

			cam.enabled = false;

			return texture;
		}

		public static void DestroyTexture(Texture2D texture)
		{
			Object.Destroy(texture);
		}
	}
}
