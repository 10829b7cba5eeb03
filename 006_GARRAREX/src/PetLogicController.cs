using UnityEngine;

/// <summary>
/// The petkin's own behaviour while it idles: every few seconds (a random wait between
/// m_MinWait and m_MaxWait) it twitches. PauseLogic holds it still (photo mode).
/// </summary>
public class PetLogicController : MonoBehaviour
{
	[SerializeField] private float m_MinWait = 3f;
	[SerializeField] private float m_MaxWait = 8f;

	private PetkinController m_Controller;
	private float m_NextTwitch;

	public bool PauseLogic { get; set; }

	private void Start()
	{
		m_Controller = GetComponent<PetkinController>();
		m_NextTwitch = Time.time + Random.Range(m_MinWait, m_MaxWait);
	}

	private void Update()
	{
		if (PauseLogic || m_Controller == null || Time.time < m_NextTwitch)
		{
			return;
		}
		m_Controller.PlayTwitch();
		m_NextTwitch = Time.time + Random.Range(m_MinWait, m_MaxWait);
	}
}
