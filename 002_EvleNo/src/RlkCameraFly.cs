using UnityEngine;

namespace EvleNo
{
    // The free-fly camera FreeCam puts on the game camera: W, A, S, D move along the view,
    // Q and E down and up, the arrow keys turn it; Shift multiplies the speed by fastMul.
    public sealed class RlkCameraFly : MonoBehaviour
    {
        public float speed = 5f;
        public float fastMul = 4f;
        public float turnSpeed = 90f;

        private float yaw;
        private float pitch;

        private void OnEnable()
        {
            Vector3 angles = transform.eulerAngles;
            yaw = angles.y;
            pitch = Mathf.DeltaAngle(0f, angles.x);
        }

        private void Update()
        {
            float dt = Time.unscaledDeltaTime;
            yaw += Axis(KeyCode.RightArrow, KeyCode.LeftArrow) * turnSpeed * dt;
            pitch = Mathf.Clamp(pitch + Axis(KeyCode.DownArrow, KeyCode.UpArrow) * turnSpeed * dt, -89f, 89f);
            transform.rotation = Quaternion.Euler(pitch, yaw, 0f);

            Vector3 move = new Vector3(Axis(KeyCode.D, KeyCode.A), Axis(KeyCode.E, KeyCode.Q), Axis(KeyCode.W, KeyCode.S));
            float rate = speed * (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift) ? fastMul : 1f);
            transform.position += transform.rotation * move * (rate * dt);
        }

        private static float Axis(KeyCode positive, KeyCode negative)
        {
            return (Input.GetKey(positive) ? 1f : 0f) - (Input.GetKey(negative) ? 1f : 0f);
        }
    }
}
