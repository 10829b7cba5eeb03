/*
 * Tracks a character for the camera system. On Awake it registers with the camera manager and
 * caches an optional MimicTransform. Each LateUpdate copies the target's local rotation, works out
 * a smoothed neck-height offset, writes that into the mimic's translation offset, and refreshes
 * the in-motion and running flags. Other camera code reads these flags and latches through the
 * getters, and sets swimming, diving, collision and navigation state through the setters.
 * SetMimicLookAt must supply a look-at and neck transform before neck tracking runs. Several calls
 * set a snap flag so the next LateUpdate jumps straight to the target offset instead of smoothing.
 */
using static GARRAREX.Services;
using UnityEngine;

namespace CameraSystem2
{
	[KInsert]
	public class CameraAnchor : MonoBehaviour
	{	
		public static uint sk() { return 2287676728u; }
		
		public string Name => m_name;
		[SerializeField] private string m_name = default;

		private MimicTransform m_mimicTransform = default;
		/// <summary>
		/// Cached once in Awake, and the setup methods test this flag rather than the component, so
		/// a mimic added later is not picked up by them.
		/// </summary>
		private bool m_hasMimic = default;

		// Calculating if the anchoring character is in motion
		private const float m_anchorMotionThreshold = 0.02f;
		private bool m_anchorInMotion = default;
		/// <summary>
		/// Stored with y flattened to zero by UpdateAnchorInMotionFlag; it starts at the origin, so
		/// the first check compares against that point.
		/// </summary>
		private Vector3 m_anchorLastPosition = Vector3.zero;

		// Current state of the character for the character control input workaround
		private bool m_latchCharacterStartingNavigation = default;

		// Current state of the character for the camera element handling
		private bool m_avatarIsSwimming = default;
		private bool m_avatarIsDiving = default;
		private bool m_avatarIsRunning = default;

		// Neck tracking stuff
		private const float FLOOR_HEIGHT_MIN = 0.5f;
		private const float DEFAULT_NECK_HEIGHT = 1.5f;

		private const float XZ_SHIFT_BEFORE_NECK_TRACK = 1.1f; // How much the the horizontal look at needs to move before the neck height is tracked
		
		Vector3 m_currentNeckOffset = Vector3.zero;
		/// <summary>
		/// Target is recomputed every LateUpdate in the anchor's yaw-free frame, and current chases
		/// it with SmoothDamp using the velocity below unless a snap is pending.
		/// </summary>
		Vector3 m_targetNeckOffset = Vector3.zero;
		Vector3 m_velocityNeckOffset = Vector3.zero;

		private Transform m_neckTransform;

		private float m_smoothTimeNeckOffset = 1.0f;
		private float m_maxSpeedNeckOffset = 3.0f;

		/// <summary>
		/// Set by SetMimicLookAt, SetMimicForceImmediate, unlocking the offset and leaving a dive;
		/// consumed by the next LateUpdate that has a neck transform.
		/// </summary>
		private bool m_snapNeckOffset = false; 
		private bool m_disableNeckSmoothing = default;

		private bool m_cameraCollision = default;

		public bool translationOffsetLocked;


		private void Awake()
		{
			m_mimicTransform = GetComponent< MimicTransform >();
			m_hasMimic = m_mimicTransform != null;

			GARRAREX.Services.CameraManager.RegisterCameraAnchor( this );
		}

		private void OnDestroy()
		{
			// The manager may already be gone during teardown, so unregistering only happens while
			// it still exists.
			if( Ref.CameraManager.Exists )
			{
				GARRAREX.Services.CameraManager.UnregisterCameraAnchor( this );
			}
		}

		private void OnEnable()
		{
			// Re-enabling snaps the mimic and neck offset rather than smoothing from stale values,
			// and clears the collision and neck-smoothing overrides.
			SetMimicForceImmediate();
			m_cameraCollision = false;
			m_disableNeckSmoothing = false;
		}

		private void LateUpdate()
		{
			if( m_mimicTransform && m_mimicTransform.m_Target )
			{
				transform.localRotation = m_mimicTransform.m_Target.localRotation;

				if( m_neckTransform )
				{
					// World-space vector from the look-at target to the neck; the branches below
					// decide whether its horizontal part is kept.
					m_targetNeckOffset = m_neckTransform.position - m_mimicTransform.m_Target.position;
					// With smoothing disabled the offset is fixed at the default neck height.
					// Otherwise, when the neck is within 1.1 of the target horizontally or the
					// camera is colliding, only the vertical difference is kept. Example: offset
					// (0.5, 1.6, 0.3) has an XZ squared length of 0.34, below 1.21, so it becomes
					// (0, 1.6, 0).
					if( m_disableNeckSmoothing)
					{
						m_targetNeckOffset = new Vector3( 0.0f, DEFAULT_NECK_HEIGHT, 0.0f);
					}
					else if( new Vector2( m_targetNeckOffset.x, m_targetNeckOffset.z ).sqrMagnitude < XZ_SHIFT_BEFORE_NECK_TRACK * XZ_SHIFT_BEFORE_NECK_TRACK || m_cameraCollision )
					{
						// not looking significantly up or down, its looking level ahead.
						m_targetNeckOffset = new Vector3( 0.0f, m_neckTransform.position.y - m_mimicTransform.m_Target.position.y, 0.0f );
					}

					// Remove the existing character facing rotation from the neck offset so that the offset remains aligned to the character root translation
					m_targetNeckOffset = Quaternion.AngleAxis( 0.0f - transform.eulerAngles.y, Vector3.up ) * m_targetNeckOffset;
					
					// clamp to minimum floor height, even if its usually 1.0
					m_targetNeckOffset.y = Mathf.Max( FLOOR_HEIGHT_MIN, m_targetNeckOffset.y );
					
					// shift default offsets up or down when character sits or stands.
					if ( GARRAREX.Services.LifeClient.LiveAvatar.IsReallySitting )
					{
						// To sort pil-2260
						if( Mathf.Abs( FLOOR_HEIGHT_MIN - m_targetNeckOffset.y ) < 0.1f )
						{
							// While sitting, heights within 0.1 of the 0.5 floor collapse onto it.
							m_targetNeckOffset.y = FLOOR_HEIGHT_MIN;
						}
					}
					else 
					{
						if( Mathf.Abs( DEFAULT_NECK_HEIGHT - m_targetNeckOffset.y ) < 0.5f )
						{
							// Standing heights within 0.5 of 1.5 snap to 1.5, so the example's 1.6
							// becomes 1.5, while 0.9 stays as it is.
							m_targetNeckOffset.y = DEFAULT_NECK_HEIGHT;
						}
					}

					if( m_snapNeckOffset )
					{
						// Zeroing the velocity stops SmoothDamp from carrying momentum from before
						// the snap.
						m_velocityNeckOffset = Vector3.zero;
						m_currentNeckOffset = m_targetNeckOffset;
						m_snapNeckOffset = false;
					}
					else
					{
						// Moves at most 3 units per second, takes roughly the 1 second smooth time
						// to settle, and stays frame-rate independent through deltaTime.
						m_currentNeckOffset = Vector3.SmoothDamp
						( 
							m_currentNeckOffset,
							m_targetNeckOffset,
							ref m_velocityNeckOffset,
							m_smoothTimeNeckOffset, 
							m_maxSpeedNeckOffset, 
							Time.deltaTime
						);
					}

					if( !translationOffsetLocked )
					{
						// While locked, smoothing still runs but the mimic keeps its last offset;
						// unlocking sets a snap so the next frame jumps to the current target.
						m_mimicTransform.m_TranslationOffset = m_currentNeckOffset;
					}
				}
			}

			UpdateAnchorInMotionFlag();

			// running state. used externally to prevent snapping of camera while running
			if ( Ref.LifeClient.Exists && GARRAREX.Services.LifeClient.LiveAvatar && GARRAREX.Services.LifeClient.LiveAvatar.IsRunning )
			{
				// Needs LifeClient to exist and a live avatar; otherwise it reads as not running.
				m_avatarIsRunning = true;
			}
			else 
			{
				m_avatarIsRunning = false;
			}
		}

		public void SetCameraHitStatus( bool yes )
		{
			// Collision forces the vertical-only neck offset in LateUpdate.
			m_cameraCollision = yes;
		}

		public MimicTransform GetMimicTransform()
		{
			return m_mimicTransform;
		}
		
		public bool HasMimicTransform()
		{
			// Uses Unity's object-to-bool conversion, so a destroyed component reads false even
			// while m_hasMimic is still true.
			return m_mimicTransform;
		}

		public bool SetMimicLookAt( Transform lookAtTransform, Transform neckTransform, bool forceImmediateIfEnabled = false )
		{
			if( !m_hasMimic )
			{
				return false;
			}

			// Both transforms are dereferenced below, so they must be non-null. The offset starts
			// vertical-only and current equals target, so nothing smooths over from a previous
			// look-at.
			m_neckTransform = neckTransform;
			m_mimicTransform.m_Target = lookAtTransform;
			m_mimicTransform.m_TranslationOffset = new Vector3( 0.0f, neckTransform.position.y - lookAtTransform.position.y, 0.0f );
			m_currentNeckOffset = m_targetNeckOffset = m_mimicTransform.m_TranslationOffset;
			if( forceImmediateIfEnabled && m_mimicTransform.enabled )
			{
				m_mimicTransform.ForceImmediate();
			}

			m_snapNeckOffset = true;
			
			return true;
		}

		public void SetMimicForceImmediate()
		{
			if( m_hasMimic )
			{
				if( m_mimicTransform.enabled )
				{
					m_mimicTransform.ForceImmediate();
				}

				m_snapNeckOffset = true;
			}
		}



		public void LockTranslationOffset( bool locked )
		{
			if( m_hasMimic )
			{
				translationOffsetLocked = locked;
				if( !locked )
				{
					m_snapNeckOffset = true;
				}
			}
		}

		public Vector3 GetPosition()
		{
			return transform.position;
		}

		public Quaternion GetRotation()
		{
			return transform.rotation;
		}

		public bool GetAnchorInMotion()
		{
			return m_anchorInMotion;
		}

		private void UpdateAnchorInMotionFlag()
		{
		    Vector3 currentPos = transform.position;
		    // Hack to make calculating the anchor no longer in motion easier
		    currentPos.y = 0.0f;
		    // Vertical movement is ignored. A horizontal step above 0.02 in one frame (0.0004
		    // squared) counts as motion, so 0.03 does and 0.01 does not.
		    m_anchorInMotion = Vector3.SqrMagnitude( currentPos - m_anchorLastPosition ) > ( m_anchorMotionThreshold * m_anchorMotionThreshold );
		    m_anchorLastPosition = currentPos;
		}

		// Core signals from anchor thats read by the camera system2
		public void SignalAvatarStartingToNavigate()
		{
			// Stays set until ClearAvatarStartingToNavigate, so a reader still sees it even if it
			// polls later than the signal.
			m_latchCharacterStartingNavigation = true;
		}

		public bool GetAvatarStartingToNavigate()
		{
			return m_latchCharacterStartingNavigation;
		}

		public void ClearAvatarStartingToNavigate()
		{
			m_latchCharacterStartingNavigation = false;
		}

		// Swimming
		public void SetAvatarIsSwimming( bool yes )
		{
			m_avatarIsSwimming = yes;
		}

		public bool GetAvatarIsSwimming()
		{
			return m_avatarIsSwimming;
		}

		public void SetAvatarIsDiving( bool yes )
		{
			// Only the transition out of a dive requests a snap of the neck offset.
			if( m_avatarIsDiving != yes )
			{
				if( yes == false )
				{
					m_snapNeckOffset = true;
				}
			}

			m_avatarIsDiving = yes;
		}

		public bool GetAvatarIsDiving()
		{
			return m_avatarIsDiving;
		}

		// Helpers to avoid getting the transform twice
		public float GetYaw()
		{
			return transform.eulerAngles.y;
		}

		public float GetCharacterFacing()
		{
			return CameraMaths.AngleNormalise( transform.eulerAngles.y );
		}

		public float GetCharacterFacingSigned()
		{
			return CameraMaths.AngleNormaliseSigned( transform.eulerAngles.y );
		}


		public void DisableNeckSmoothing( bool yes )
		{
			m_disableNeckSmoothing = yes;
		}

		public bool GetAvatarIsRunning()
		{
			return m_avatarIsRunning;
		}
	

		private void OnDrawGizmos()
		{
			if( m_mimicTransform && m_mimicTransform.m_Target )
			{
				Gizmos.color = Color.magenta;
				
				// Draws the target neck point, applying the same yaw removal as LateUpdate again
				// to the stored offset.
				var offset = Quaternion.AngleAxis( 0.0f - transform.eulerAngles.y, Vector3.up ) * m_targetNeckOffset;
				Gizmos.DrawSphere( m_mimicTransform.m_Target.position + offset, 0.1f );
			}
			
			// The magenta line shows facing from the normalised yaw; the blue, red and green lines
			// are the anchor's own forward, right and up axes.
			var pointDir = CameraMaths.VectorXZFromAngle( GetCharacterFacingSigned() );
			Gizmos.color = Color.magenta;
			Gizmos.DrawLine( transform.position, transform.position + pointDir * 1.25f );

			Gizmos.color = Color.blue;
			Gizmos.DrawLine( transform.position, transform.position + transform.forward * 1.0f );
			Gizmos.color = Color.red;
			Gizmos.DrawLine( transform.position, transform.position + transform.right * 1.0f );
			Gizmos.color = Color.green;
			Gizmos.DrawLine( transform.position, transform.position + transform.up * 1.0f );
		}
	}
}
