using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.FTUE
{
	/// <summary>
	/// An FTUE step's "camera_setup" entry: where it stands the avatar ("position" [x, y, z] and
	/// "rotation", a yaw in degrees) and the cameras it looks through, by name: the tripod camera
	/// ("tripod_camera") and the camera of the item picker ("item_picker_camera").
	/// </summary>
	public class CameraSetup
	{
		public Vector3 Position { get; }
		public float Rotation { get; }
		public string TripodCamera { get; }
		public string ItemPickerCamera { get; }

		public CameraSetup(Dictionary<string, object> parameters)
		{
			parameters.GetValidEntry("camera_setup", out Dictionary<string, object> setup, new Dictionary<string, object>());
			setup.GetValidEntry("position", out Vector3 position, Vector3.zero);
			setup.GetValidEntry("rotation", out float rotation, 0f);
			setup.GetValidEntry("tripod_camera", out string tripodCamera, null);
			setup.GetValidEntry("item_picker_camera", out string itemPickerCamera, null);
			Position = position;
			Rotation = rotation;
			TripodCamera = tripodCamera;
			ItemPickerCamera = itemPickerCamera;
		}

		/// <summary>
		/// Makes the tripod camera the only one on, and waits a frame for it to take over.
		/// </summary>
		public async UniTask PushTripodCamera()
		{
			if (!PushCamera(TripodCamera))
			{
				return;
			}
			await UniTask.Yield();
		}

		public void PushItemPickerCamera()
		{
			PushCamera(ItemPickerCamera);
		}

		private static bool PushCamera(string cameraName)
		{
			if (string.IsNullOrEmpty(cameraName))
			{
				return false;
			}
			if (!Services.CameraManager.EnableExclusiveCamera(cameraName))
			{
				LogService.LogError("FTUE camera not found: " + cameraName);
				return false;
			}
			return true;
		}
	}
}
