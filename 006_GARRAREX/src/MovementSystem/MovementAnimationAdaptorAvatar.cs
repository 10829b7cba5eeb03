/*
 * Drives an avatar's legacy Animation through an AnimationController and an AvakinController found
 * on the parent transform. Initialise, which runs from the base Start, caches both and sets a slow
 * blend time. Each Play override records the target speed, starts its clip with a fast blend,
 * pushes the speed to every AnimationState and turns twitch behaviour on for idle only. Update
 * runs the base smoothing and then copies the eased speed onto every AnimationState, so playback
 * rate follows movement speed. OnEnable and OnDisable reset the blend time and playback speed.
 */
namespace MovementSystem
{
    using GARRAREX;
    using Brivator;
    using UnityEngine;

    public class MovementAnimationAdaptorAvatar : MovementAnimationAdaptor
    {
        public override void Initialise()
        {
            // Looked up on the parent, so this component must sit on a child of the object that
            // holds both controllers.
            m_animationController = transform.parent.GetComponent<AnimationController>();
            DebugAssert.Assert(m_animationController != null);

            m_avakinController = transform.parent.GetComponent<AvakinController>();
            DebugAssert.Assert(m_avakinController != null);
            m_avakinController.SetBehaviourBlendTime(BlendSpeedSlow);
        }

        //------------------------------------------------------------------------------------

        void OnEnable()
        {
            // Unity calls OnEnable before Start, so on first enable the controllers are still null
            // and this block is skipped; it acts only on later re-enables.
            if (m_avakinController != null)
            {
                m_avakinController.SetBehaviourBlendTime(BlendSpeedSlow);
                // Speed 0 freezes every clip until Update pushes the eased speed again.
                UpdateAnimationSpeed(0.0f);
            }
        }

        void OnDisable()
        {
            if (m_avakinController != null)
            {
                m_avakinController.SetBehaviourBlendTime(BlendSpeedFast);
                // Restores normal playback rate, since Update no longer drives the clip speed
                // while the component is disabled.
                UpdateAnimationSpeed(1.0f);
            }
        }

        //------------------------------------------------------------------------------------

        protected void Update()
        {
            DebugAssert.Assert(m_animationController != null);

            // Smoothing runs first so the speed copied to the clips is this frame's value.
            base.Update();
            UpdateAnimationSpeed();
        }

        public override void PlayIdleAnimation(float targetSpeed)
        {
            base.PlayIdleAnimation(targetSpeed);

            DebugAssert.Assert(m_animationController != null, "Missing animation controller");
            DebugAssert.Assert(m_avakinController != null, "Missing avakin controller");

            // Idle snaps the speed so playback rate changes at once, while walk and run ease
            // toward their target.
            SetTargetSpeed(targetSpeed, snap:true);
            m_animationController.IdleAnimation(BlendSpeedFast, IdleOffsetTime);
            SetAnimationSpeedAndBlend(BlendSpeedFast);
            // Twitch behaviour is enabled only here and disabled by both walk and run.
            m_avakinController.SetBehaviourTwitchEnable(true);
            Debug.Log("PlayIdleAnimation");
        }

        public override void PlayWalkAnimation(float targetSpeed)
        {
            base.PlayWalkAnimation(targetSpeed);

            DebugAssert.Assert(m_animationController != null);

            SetTargetSpeed(targetSpeed, snap:false);
            m_animationController.WalkAnimation(BlendSpeedFast, WalkOffsetTime);
            SetAnimationSpeedAndBlend(BlendSpeedFast);
            m_avakinController.SetBehaviourTwitchEnable(false);
            Debug.Log("PlayWalkAnimation");
        }

        //------------------------------------------------------------------------------------
        public override void PlayRunAnimation(float targetSpeed)
        {
            base.PlayRunAnimation(targetSpeed);

            DebugAssert.Assert(m_animationController != null);

            SetTargetSpeed(targetSpeed, snap: false);
            m_animationController.RunAnimation(BlendSpeedFast, RunOffsetTime);
            SetAnimationSpeedAndBlend(BlendSpeedFast);
            m_avakinController.SetBehaviourTwitchEnable(false);
            Debug.Log("PlayRunAnimation");
        }

        //------------------------------------------------------------------------------------

        void SetAnimationSpeedAndBlend(float blendSpeed)
        {
            // Applies the eased speed to the clips before the blend time is changed.
            UpdateAnimationSpeed();
            m_avakinController.SetBehaviourBlendTime(blendSpeed);
        }

        void UpdateAnimationSpeed()
        {
            var newSpeed = GetCurrentSpeed();
            UpdateAnimationSpeed(newSpeed);
        }

        void UpdateAnimationSpeed(float currentSpeed)
        {
            var animationComponent = m_avakinController.GetAnimation;
            // With no Animation component there are no clips to update, so nothing happens.
            if (animationComponent == null)
            {
                return;
            }

            // Iterating an Animation yields one AnimationState per clip, and every one gets the
            // same speed.
            foreach (AnimationState state in animationComponent)
            {
                if (state == null)
                {
                    continue;
                }

                state.speed = currentSpeed;
            }
        }

        //------------------------------------------------------------------------------------

        [Range(0.0f, 1.0f)]
        public float IdleOffsetTime;
        [Range(0.0f, 1.0f)]
        public float WalkOffsetTime;
        [Range(0.0f, 1.0f)]
        public float RunOffsetTime;

        AnimationController m_animationController;
        AvakinController m_avakinController;
        /// <summary>
        /// Slow blend is used at setup and on enable; fast blend is used on every Play call and on
        /// disable.
        /// </summary>
        const float BlendSpeedSlow = 1.0f;
        const float BlendSpeedFast = 0.2f;
    }
}
