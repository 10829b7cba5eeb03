/*
 * Inert IAdsManager registered as a non-primary service implementation. It reports that it is
 * never initialised, has no placement, no loaded ad and an empty network name. Load,
 * ShowConsentDialog and IsValidPlatform return false, and every other call does nothing.
 */
using System;
using GARRAREX;
using Brivator;
using GARRAREX.Ads;
using UnityEngine;

namespace Adverts
{
  [ServiceImplementation(isPrimaryServiceImplementation: false)]
  public class NullAdvertManager : MonoBehaviour, IAdsManager
  {
    public bool IsInitialised => false;
    public Advert.eAdState CurrentState => Advert.eAdState.PLACEMENT_NOT_AVAILABLE;
    public void Start() { }
    public void Initialize()
    {
    }
    public void Setup() {}
    public bool IsValidPlatform() { return false; }
    public void Play(string placementName, string jwtToken = null) {}
    public bool ShowConsentDialog(Action callback) { return false; }
    public void AddObserver(Action<Advert.eAdState> callback)
    {
    }

    public void RemoveObserver(Action<Advert.eAdState> callback)
    {
    }

    public bool IsAdLoaded() { return false; }
    public bool Load() { return false; }
    public void SendTestAdPerformanceMetric() { }
    public string GetAppLovinNetwork()
    {
      return "";
    }

    public void OnApplicationPause( bool pauseStatus )
    {
      
    }
  }
}
