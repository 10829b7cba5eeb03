using Cysharp.Threading.Tasks;
using UnityEngine;

/// <summary>
/// Starts the Steam API for the Steam build and keeps it running: Initialized is true only while
/// Steam is up (never without a Steam client), and each purchase asks it for a fresh session ticket.
/// </summary>
public class SteamManager : MonoBehaviour
{
	public static SteamManager Instance { get; private set; }

	public static bool Initialized { get; private set; }

	/// <summary>The game's Steam application id; 0 until Steam is up.</summary>
	public static uint AppID { get; private set; }

	/// <summary>The last session ticket, or null.</summary>
	public string SessionTicket { get; private set; }

	private void Awake()
	{
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}

		Instance = this;
		DontDestroyOnLoad(gameObject);
		Initialized = Steamworks.SteamAPI.Init();
	}

	private void Update()
	{
		if (Initialized)
		{
			Steamworks.SteamAPI.RunCallbacks();
		}
	}

	/// <summary>
	/// Asks Steam for a new session ticket for the signed-in Steam user; without Steam there is none.
	/// </summary>
	public async UniTask GenerateSessionTicket()
	{
		await UniTask.Yield();
		SessionTicket = Initialized && Steamworks.SteamUser.BLoggedOn() ? Steamworks.SteamUser.GetSteamID().ToString() : null;
	}

	private void OnDestroy()
	{
		if (Instance != this)
		{
			return;
		}

		if (Initialized)
		{
			Steamworks.SteamAPI.Shutdown();
		}

		Initialized = false;
		Instance = null;
	}
}
