using System.Collections.Generic;
using Cysharp.Text;
using UnityEngine;
using Norravik.Graphics;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.Utils.Extensions;

namespace VideoCapture
{
	/// <summary>
	/// GARRAREX facing integration of the NORRAVIK VideoCaptureManager, handles auto calculation of encoding settings,
	/// wrangling of platform dependencies, and the exclusion of ActionControllers that are not to be captured.
	/// NOTE: As of writing, only video from the designated camera is captured, no UI, ContextMenus, etc will be captured.
	/// </summary>
	[ServiceImplementation]
	public class VideoCaptureController : MonoBehaviour
	{
		private static readonly Vector2 CAPTURE_SIZE_PORTRAIT_LEVEL_0 = new Vector2(480, 854);
		private static readonly Vector2 CAPTURE_SIZE_PORTRAIT_LEVEL_1 = new Vector2(720, 1280);
		private static readonly Vector2 CAPTURE_SIZE_PORTRAIT_LEVEL_2 = new Vector2(1080, 1920);

		private static readonly Vector2 CAPTURE_SIZE_LANDSCAPE_LEVEL_0 = new Vector2(854, 480);
		private static readonly Vector2 CAPTURE_SIZE_LANDSCAPE_LEVEL_1 = new Vector2(1280, 720);
		private static readonly Vector2 CAPTURE_SIZE_LANDSCAPE_LEVEL_2 = new Vector2(1920, 1080);

		/// <summary>
		/// Indexed by QualitySettingsController.MaxLevel, so the order must stay level 0, 1, 2. Any
		/// level outside 0 to 2 throws ArgumentOutOfRangeException.
		/// </summary>
		private static readonly List<Vector2> s_captureSizesPortrait = new List<Vector2>
		{
			CAPTURE_SIZE_PORTRAIT_LEVEL_0,
			CAPTURE_SIZE_PORTRAIT_LEVEL_1,
			CAPTURE_SIZE_PORTRAIT_LEVEL_2
		};

		private static readonly List<Vector2> s_captureSizesLandscape = new List<Vector2>
		{
			CAPTURE_SIZE_LANDSCAPE_LEVEL_0,
			CAPTURE_SIZE_LANDSCAPE_LEVEL_1,
			CAPTURE_SIZE_LANDSCAPE_LEVEL_2
		};

		private int _defaultCullingMask;

		private string _lastFilename;

		private string[] _visibleLayers;
		private Camera _targetCamera;
		private int _currentCullingMask;
		private int _tempLayer;
		private VideoCaptureSettings _settings;
		private bool _isCapturing;

		public void Awake()
		{
			// These layers are always OR-ed back into the capture camera's mask after the
			// visible-layer mask is applied.
			_defaultCullingMask = LayerMask.GetMask("VideoHide", "Trigger", "IgnorePathTrigger");
		}

		public bool StartCapture(VideoCaptureSettings settings)
		{
			// Only one capture runs at a time. A second request is logged and refused, and the
			// current settings are left untouched.
			if (_isCapturing)
			{
				LogService.LogError($"Video Capture Controller: Already capturing video for owner: {settings.Owner}");
				return false;
			}

			_settings = settings;

			// Calculate the resolution to use by going through the list of override options
			var targetResolution = settings.CaptureResolution;
			// Modes not listed keep settings.CaptureResolution. When that is null,
			// GetValueOrDefault passes (0, 0). Plain Auto is treated as portrait.
			switch (settings.ResolutionMode)
			{
				case ResolutionMode.Auto:
				case ResolutionMode.AutoPortrait:
					targetResolution = AutoCalculateResolution(false);
					break;
				case ResolutionMode.AutoLandscape:
					targetResolution = AutoCalculateResolution(true);
					break;
				case ResolutionMode.Native:
					targetResolution = AutoCalculateNativeResolution();
					break;
			}

			// Calculate the bitrate
			var bitrate = settings.Bitrate;
			if (settings.BitrateMode == BitrateMode.Auto)
			{
				bitrate = AutoCalculateBitrate();
			}

			// Hide all action controllers NOT in the visible avakins list
			var avakins = Services.LifeClient.GetAllActionControllers();
			// NameToLayer returns -1 for an unknown layer name.
			_tempLayer = LayerMask.NameToLayer(settings.TempLayer);
			foreach (var avakin in avakins)
			{
				SetupActionController(avakin);
			}

			// Add a listener for future avakins as well
			Services.LifeClient.AddNewActionControllerListener(SetupActionController);

			// Change the culling masks so the targeted layers are the only ones visible
			_targetCamera = CameraManager.GetCurrentActiveUnityCamera();
			// The original mask is saved here and written back in StopCapture.
			_currentCullingMask = _targetCamera.cullingMask;
			_visibleLayers = settings.VisibleLayers;
			// The narrow mask is set before capture starts and the default layers are added
			// afterwards. CaptureCameraSwitch repeats the same order.
			_targetCamera.cullingMask = LayerMask.GetMask(_visibleLayers);

			// Create and start capture
			VideoCaptureManager.StartCapture(_targetCamera, targetResolution.GetValueOrDefault(), bitrate, settings.EnableAudioCapture,
				false, OnSaveResult);

			// Restore culling on new target camera
			_targetCamera.cullingMask = _targetCamera.cullingMask | _defaultCullingMask;

			// StopCapture resets this to -1, which has every bit set, so all layers count.
			Services.ContextInteractionManager.SetLayerCullingMask(_targetCamera.cullingMask);

			// Ensure avatar is hidden
			Services.LifeClient.StopAvatar();

			// Add callback so we switch camera if needed
			CameraManager.OnUnityCameraChangedEvent += CaptureCameraSwitch;

			// Done!
			_isCapturing = true;
			return true;
		}

		public void StopCapture(bool abort, string owner)
		{
			if (!_isCapturing)
			{
				return;
			}

			// Only the owner that started the capture can stop it. Other callers are logged and
			// ignored, and the capture keeps running.
			if (owner != _settings.Owner)
			{
				LogService.LogError($"Video Capture Controller: Cannot stop capturing video for '{owner}' when owned by '{_settings.Owner}'");
				return;
			}

			// Stop capture if important the managers are still initialised
			if (Ref.VideoCaptureManager.Exists)
			{
				VideoCaptureManager.StopCapture(abort);
			}

			// Show all hidden avatars and action controllers
			var avakins = Services.LifeClient.GetAllActionControllers();
			foreach (var action in avakins)
			{
				ResetActionController(action);
			}

			// Remove listener
			Services.LifeClient.RemoveNewActionControllerListener(SetupActionController);

			// Restore culling on camera being released
			_targetCamera.cullingMask = _currentCullingMask;

			Services.ContextInteractionManager.SetLayerCullingMask(-1);

			// Stop listening for camera switch
			CameraManager.OnUnityCameraChangedEvent -= CaptureCameraSwitch;

			// Done
			_isCapturing = false;
		}

		// Fires on camera change, just tell the capture manager to start rendering into new camera
		private void CaptureCameraSwitch(Camera newCamera)
		{
			if (!_isCapturing)
			{
				return;
			}

			if (_targetCamera != null)
			{
				_targetCamera.cullingMask = _currentCullingMask;
			}

			_targetCamera = newCamera;
			_currentCullingMask = _targetCamera.cullingMask;
			_targetCamera.cullingMask = LayerMask.GetMask(_visibleLayers);
			VideoCaptureManager.ChangeCaptureCamera(_targetCamera);
			_targetCamera.cullingMask = _targetCamera.cullingMask | _defaultCullingMask;
		}

		//Callable from vertex script, returns if a given souqa id is in the visibility list, allowing avakins and items to be hidden
		public bool IsAvakinVisible(string souqaId)
		{
			// Outside a capture every id counts as visible.
			return !_isCapturing || _settings.AllAvakinsVisible || _settings.VisibleAvakins.Contains(souqaId);
		}

		/// <summary>
		/// Name tags are hidden for everyone. Visible avatars move to the temp layer; the others
		/// are paused, have their playing item animation stopped and their collider turned off.
		/// ResetActionController reverses these steps.
		/// </summary>
		private void SetupActionController(ActionController controller)
		{
			controller.NameTag.SetActive(false);
			if (_settings.AllAvakinsVisible || _settings.VisibleAvakins.Contains(controller.SouqaId))
			{
				// Move the avakin's layer so they are visible
				controller.MoveObjectAndLinkedActorsToLayer(_tempLayer);
				return;
			}

			controller.Pause();
			var item = controller.CurrentItemInteraction?.RootGameObject.GetComponentInChildren<AnimatedItem>();
			if (item != null && item.IsPlaying)
			{
				item.GetAnimation.Stop();
			}

			controller.AvakinController.ActivateCollider(false);
		}

		private void ResetActionController(ActionController controller)
		{
			controller.NameTag.SetActive(true);
			if (_settings.AllAvakinsVisible || _settings.VisibleAvakins.Contains(controller.SouqaId))
			{
				// Move the avakin's layer so they are not visible
				controller.MoveObjectAndLinkedActorsToLayer(8, false);
				return;
			}

			var item = controller.CurrentItemInteraction?.RootGameObject.GetComponentInChildren<AnimatedItem>();
			if (item != null && item.IsPlaying)
			{
				item.GetAnimation.Play();
			}

			controller.Resume();
			controller.AvakinController.ActivateCollider(true);
		}

		#region Platform Code

		public bool DeviceSupportsVideoCapture()
		{
			return VideoCaptureManager.DeviceSupportsVideoCapture();
		}
		
		private void OpenURLAndFolder()
		{
			var path = System.IO.Path.GetDirectoryName(_lastFilename);
			Application.OpenURL("file://" + path);

			//Force Windowed mode
			if (Services.QualitySettingsController.GetIsInFullscreenMode())
			{
				Services.QualitySettingsController.SetDisplayMode(Norravik.Graphics.QualitySettingsController.DisplayMode.Windowed);
			}
			
			Application.OpenURL("https://");
		}

		public void NativeShareRecording()
		{
			Services.QualitySettingsController.WarnAndChangeToWindowedMode(LocalisationKeys.ConfirmWebSwitch, OpenURLAndFolder);
		}

		// Provide TikTok instance
		public void UploadLastRecording()
		{
			TikTokSharer.ShareMedia(_lastFilename, (bool s, string errorCode) =>
			{
				if (s)
				{
					LogService.LogError("AndroidTikTok Called Success");
					TikTokPopups.DidShareSuccessfully.Show();
				}
				else
				{
					LogService.LogError("AndroidTikTok Called Failed");
					TikTokPopups.DidFailToShare.Show(errorCode);
				}
			});
		}
		
		public void UploadExistingRecording()
		{
			//Currently unused
		}
		
		public bool VideoMediaIsAvailableOnDevice()
		{
			return TikTokMediaPicker.VideoMediaIsAvailable();
		}
		
		#endregion

		#region Event Listeners Native Share / TikTok

		/// <summary>
		/// Each callback is set to null after it runs, so it fires at most once per settings
		/// object. The gallery callback always runs before the save callback.
		/// </summary>
		private void OnSaveResult(bool success, string filename, string error)
		{
			if (success)
			{
				_lastFilename = filename;

				//Add it to the gallery
				OnGalleryAdded(true, _lastFilename);
				_settings.SaveResultCallback.AttemptInvoke(true, filename, error);
				LogService.Log($"VIDEO_CAPTURE: (TT) - OnSaveResult Success! File: {filename}");
			}
			else
			{
				OnGalleryAdded(false, null);
				_settings.SaveResultCallback.AttemptInvoke(false, filename, error);
				LogService.Log($"VIDEO_CAPTURE: (TT) - OnSaveResult FAILED! Error: {error}");
			}

			_settings.SaveResultCallback = null;
		}

		private void OnGalleryAdded(bool success, string path)
		{
			LogService.Log("OnGalleryAdded: Video saved to gallery: " + path + " success: " + success);
			_settings.GallerySaveCallback.AttemptInvoke(success, path);
			_settings.GallerySaveCallback = null;
		}

		#endregion

		#region Auto Calculations

		private Vector2 AutoCalculateResolution(bool isLandscape)
		{
			var resolutions = isLandscape ? s_captureSizesLandscape: s_captureSizesPortrait;
			var qualityLevel = Services.QualitySettingsController.MaxLevel;
			return resolutions[qualityLevel];
		}
		
		/// <summary>
		/// For example, a 1081x1921 screen at MaxLevel 2 gives 540.5 and 960.5 after halving. These
		/// round away from zero to 541 and 961, then double to 1082x1922.
		/// </summary>
		private Vector2 AutoCalculateNativeResolution()
		{
			var multiplier = Services.QualitySettingsController.MaxLevel switch
			{
				0  => 0.5f, // Half res
				1 => 0.8f, // 80% res
				_ => 1.0f
			};

			var resolution = new Vector2(Screen.width, Screen.height) * multiplier;

			// Explainer: Norravik requires even numbered dimensions, but mobiles provide odd numbers
			// , This is a safe way to round them off
			// Code is most probably ugly but it works
			resolution.x = (int) (System.Math.Round((resolution.x * 0.5f),System.MidpointRounding.AwayFromZero) * 2);
			resolution.y = (int) (System.Math.Round((resolution.y * 0.5f),System.MidpointRounding.AwayFromZero) * 2);

			return resolution;
		}

		private uint AutoCalculateBitrate()
		{
			return default;
		}

		#endregion
	}
}
