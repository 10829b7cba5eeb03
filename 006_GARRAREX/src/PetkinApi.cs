using GARRAREX;
using UnityEngine;

/// <summary>
/// The pets' service. Set up once per login, after the configuration is applied; until then no
/// pet calls go out.
/// </summary>
public class PetkinApi : MonoBehaviour
{
	public bool IsInitialized { get; private set; }

	void Awake()
	{
		ServiceLocator.Instance.RegisterInstance(this);
	}

	void OnDestroy()
	{
		ServiceLocator.Instance.UnregisterInstance(this);
	}

	public void Initialize()
	{
		IsInitialized = true;
	}
}
