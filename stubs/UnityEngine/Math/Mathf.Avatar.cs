// Stand-in for Mathf.SmoothDampAngle with a speed limit and an explicit time step: SmoothDamp toward the target's nearest equal angle.
namespace UnityEngine
{
    public partial struct Mathf
    {
        public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
        {
            target = current + DeltaAngle(current, target);
            return SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed, deltaTime);
        }
    }
}
