/*
 * Animation adaptor with no visible animation: each Play override only records the target speed
 * with easing and logs the call. The base class still smooths the speed and tracks the state, so
 * callers reading GetCurrentSpeed or GetState work unchanged.
 */
namespace MovementSystem
{
    using UnityEngine;

    public class MovementAnimationAdaptorNull : MovementAnimationAdaptor
    {
        public override void PlayIdleAnimation(float targetSpeed)
        {
            base.PlayIdleAnimation(targetSpeed);

            // Idle eases here too, unlike the avatar adaptor, which snaps on idle.
            SetTargetSpeed(targetSpeed, snap:false);
            Debug.Log("PlayIdleAnimation");
        }

        public override void PlayWalkAnimation(float targetSpeed)
        {
            base.PlayWalkAnimation(targetSpeed);

            SetTargetSpeed(targetSpeed, snap: false);
            Debug.Log("PlayWalkAnimation");
        }

        public override void PlayRunAnimation(float targetSpeed)
        {
            base.PlayRunAnimation(targetSpeed);

            SetTargetSpeed(targetSpeed, snap: false);
            Debug.Log("PlayRunAnimation");
        }
    }
}
