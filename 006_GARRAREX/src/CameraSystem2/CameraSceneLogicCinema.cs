/*
 * Switches the live camera into a cinema seating view while the local avatar sits, in scenes whose
 * video channel asks for the seating camera. OnEnterScene decides whether the scene supports this,
 * and Conditions is true only with a live avatar and the live exclusive camera in ThirdPerson or
 * SimpleCinema mode. Process creates a screen target object, enters seating mode, hides name tags
 * and listens for a camera press that cancels. Standing up or pressing reverses those steps, and
 * OnLeaveScene undoes them if cinema is still on.
 */
using GARRAREX;
using UnityEngine;

namespace CameraSystem2
{
	internal class CameraSceneLogicCinema : CameraSceneLogic
	{
		private bool m_sceneSupportsCinemaCamera = false;
		private bool m_previousSitting = false;

		private GameObject m_screenObject = null;

		// config
		private float m_distanceBehindSeat = 5f;		// how far back should the camera be in local space froom the current bean
		private Vector3 m_screenPosition = new Vector3(0f, 0.2f, 20f);
		private Vector3 m_tripodPosition = new Vector3(0f, 2f, 4f);

		//control
		private bool m_cancelCinemaCamera = false;
		private bool m_cinemaIsOn = false;

		// CameraSceneLogic methods

		public override void OnEnterScene()
		{
			if (VideoSupport.DeviceSupportsVideoPlayback())
			{
				// Support needs both a video channel URL and the seating-camera flag, and it stays
				// false on devices without video playback.
				m_sceneSupportsCinemaCamera = (Services.VideoSystem.GetVideoChannelURL() != null && Services.VideoSystem.GetVideoUseSeatingCamera());
			}
		}

		public override void OnLeaveScene()
		{
			if (m_cinemaIsOn)
			{
				if (Services.Ref.UIManager.Exists)
				{
					Services.UIManager.CameraEvents.OnPressEvent -= CancelCinemaCamera;
				}
				// show the floating name tags
				Services.UILiveHUD.ForceHideNameTags(false, this);

				Services.CameraManager.LeaveCinemaSeatingMode();

				GameObject.Destroy(m_screenObject);

				m_previousSitting = false;
				m_cancelCinemaCamera = false;
				m_cinemaIsOn = false;
			}
			m_sceneSupportsCinemaCamera = false;
		}

		public override bool Conditions()
		{
			if (!m_sceneSupportsCinemaCamera)
			{
				return false;
			}

			if (Services.Ref.LifeClient.Exists && !(Services.LifeClient.LiveAvatar == null))
			{
				CameraManager cameraManager = Services.CameraManager;

				if (cameraManager.GetActiveExclusiveCameraType() != eCameraType.Live)
				{
					return false;
				}

				eCameraModes mode = cameraManager.GetActiveExclusiveCamera().GetCurrentModeType();
				return (mode == eCameraModes.ThirdPerson || mode == eCameraModes.SimpleCinema);
			}

			return false;
		}

		public override void Process(float dt)
		{
			CameraManager cameraManager = Services.CameraManager;
			var liveAvatar = Services.LifeClient.LiveAvatar;

			bool sitting = liveAvatar.IsReallySitting;

			// if were not sitting and want to cancel the cinema camera then we reset it
			if(!sitting && m_cancelCinemaCamera)
			{
				m_cancelCinemaCamera = false;
				m_previousSitting = false;
			}

			// see state transitions
			
			// camera initialised
			if (!m_cinemaIsOn)
			{
				// Entry needs a change from not sitting to sitting, tracked by m_previousSitting.
				if (sitting && !m_previousSitting && !m_cancelCinemaCamera)
				{
					m_screenObject = new GameObject("CinemaScreen");
					m_screenObject.transform.parent = cameraManager.gameObject.transform;
					m_screenObject.transform.position = m_screenPosition;

					//activate new camera
					cameraManager.EnterCinemaSeatingMode(m_screenObject.transform, m_tripodPosition, m_distanceBehindSeat);

					// hide the floating name tags
					Services.UILiveHUD.ForceHideNameTags(true, this);
					Services.UIManager.CameraEvents.OnPressEvent += CancelCinemaCamera;

					m_previousSitting = true;
					m_cancelCinemaCamera = false;

					m_cinemaIsOn = true;
				}
			}
			else if(m_cancelCinemaCamera || (!sitting && m_previousSitting))
			{
				if(Services.Ref.UIManager.Exists)
				{
					Services.UIManager.CameraEvents.OnPressEvent -= CancelCinemaCamera;
				}
				// show the floating name tags
				Services.UILiveHUD.ForceHideNameTags(false, this);

				cameraManager.LeaveCinemaSeatingMode();

				// The cancelling press is passed on to the restored camera as a mouse press.
				if (m_cancelCinemaCamera)
				{
					cameraManager.GetActiveExclusiveCamera().OnMousePress(true);
				}

				//event to reset
				GameObject.Destroy(m_screenObject);

				// restore
				m_previousSitting = sitting;
				m_cinemaIsOn = false;
			}
		}

		private void CancelCinemaCamera(bool press)
		{
			if (Services.CameraManager.GetActiveExclusiveCameraType() == eCameraType.Live)
			{
				m_cancelCinemaCamera = true;
			}
		}
	}
}
