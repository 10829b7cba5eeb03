using System;
using System.Collections.Generic;
using UnityEngine;

namespace Adverts
{
  /// <summary>
  /// The kinds of full-screen advert.
  /// </summary>
  public enum eAdType
  {
    Rewarded,
    Interstitial
  }

  /// <summary>
  /// Where in the game an advert is offered; the name goes to the ad network as the placement.
  /// </summary>
  public enum ePlacementName
  {
    Interstitial,
    DailyBonus,
    LevelUp,
    MysteryBox,
    RewardSpin,
    EarnCoins,
    BuildMachine,
    GameFramework
  }

  /// <summary>
  /// One ad unit and where its advert is: the manager sets the state as the network reports, and
  /// each change, reward and payment is passed to the observers.
  /// </summary>
  [Serializable]
  public class Advert
  {
    public enum eAdState
    {
      UNLOADED,
      LOADING,
      LOADED,
      PLAYING,
      FINISHED,
      FAILED,
      EXPIRED,
      REWARD,
      PAID,
      PLACEMENT_NOT_AVAILABLE
    }

    /// <summary>Told every state an advert of any kind reaches (the custom adverts pass theirs on here).</summary>
    public static Action<eAdState> GlobalAdvertStateEventHandler = delegate { };

    public eAdType Type;
    public string PlacementID;
    [SerializeField] private eAdState m_State = eAdState.UNLOADED;

    private readonly List<Action<eAdState>> m_Observers = new List<Action<eAdState>>();

    public eAdState State => m_State;

    public Advert(eAdType type, string placementID)
    {
      Type = type;
      PlacementID = placementID;
    }

    public void SetState(eAdState state)
    {
      m_State = state;
      Notify(state);
    }

    /// <summary>
    /// The player earned the reward; the state stays as it is.
    /// </summary>
    public void OnRewarded()
    {
      Notify(eAdState.REWARD);
    }

    /// <summary>
    /// The network reported revenue for the advert; the state stays as it is.
    /// </summary>
    public void OnPaid()
    {
      Notify(eAdState.PAID);
    }

    public void AddObserver(Action<eAdState> callback)
    {
      if (callback != null && !m_Observers.Contains(callback))
      {
        m_Observers.Add(callback);
      }
    }

    public void RemoveObserver(Action<eAdState> callback)
    {
      m_Observers.Remove(callback);
    }

    private void Notify(eAdState state)
    {
      // A copy, so that an observer may remove itself while hearing.
      foreach (Action<eAdState> observer in m_Observers.ToArray())
      {
        observer(state);
      }
    }
  }

  /// <summary>
  /// What the game asks of the advert manager, whichever one is registered.
  /// </summary>
  public interface IAdsManager
  {
    bool IsInitialised { get; }
    Advert.eAdState CurrentState { get; }
    void Initialize();
    void Setup();
    bool IsValidPlatform();
    void Play(string placementName, string jwtToken = null);
    bool ShowConsentDialog(Action callback);
    void AddObserver(Action<Advert.eAdState> callback);
    void RemoveObserver(Action<Advert.eAdState> callback);
    bool IsAdLoaded();
    bool Load();
    void SendTestAdPerformanceMetric();
    string GetAppLovinNetwork();
  }
}
