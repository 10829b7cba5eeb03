using UnityEngine;

/// <summary>
/// Flies an effect object home: it leaves with the velocity it was given, then turns towards its
/// target (in its parent's space) and stops there.
/// </summary>
public class TweenVelocity : MonoBehaviour
{
	private const float Steering = 4000f;
	private const float ArriveDistance = 10f;

	private Vector3 m_Target;
	private Vector3 m_Velocity;
	private float m_Speed;

	public bool Arrived { get; private set; }

	public static TweenVelocity Begin(GameObject go, Vector3 target, Vector3 velocity)
	{
		TweenVelocity tween = go.GetComponent<TweenVelocity>() ?? go.AddComponent<TweenVelocity>();
		tween.m_Target = target;
		tween.m_Velocity = velocity;
		tween.m_Speed = Mathf.Max(velocity.magnitude, 1f);
		tween.Arrived = false;
		tween.enabled = true;
		return tween;
	}

	private void Update()
	{
		Vector3 toTarget = m_Target - transform.localPosition;
		float step = m_Speed * Time.deltaTime;
		if (toTarget.magnitude <= Mathf.Max(ArriveDistance, step))
		{
			transform.localPosition = m_Target;
			Arrived = true;
			enabled = false;
			return;
		}

		Vector3 desired = toTarget.normalized * m_Speed;
		m_Velocity = Vector3.MoveTowards(m_Velocity, desired, Steering * Time.deltaTime);
		transform.localPosition += m_Velocity * Time.deltaTime;
	}
}
