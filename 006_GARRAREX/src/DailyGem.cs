using UnityEngine;

/// <summary>
/// A daily gem placed in a scene. Gems wait switched off until the scene has finished loading,
/// when SpawnAllDailyGems shows them all at once (showing them during the load slows it).
/// </summary>
public class DailyGem : MonoBehaviour
{
	public static void SpawnAllDailyGems()
	{
		foreach (DailyGem gem in FindObjectsOfType<DailyGem>(true))
		{
			gem.gameObject.SetActive(true);
		}
	}
}
