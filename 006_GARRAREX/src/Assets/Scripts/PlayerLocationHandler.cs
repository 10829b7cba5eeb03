/*
 * Keeps the player controller in the dressing room while any dressing-room state is active and
 * moves it back afterwards. It also tells the live avatar whether it is in the game world. Awake
 * starts a coroutine that waits until the game state manager and Main exist, then polls once per
 * frame for the whole life of the component. Awake also subscribes to top-bar changes, and
 * OnDestroy removes that subscription. Pausing the application marks the avatar as out of the
 * world. Resuming marks it in the world only when no top bar is open.
 */
namespace Assets.Scripts
{
  using System.Collections;
  using GARRAREX;
  using GARRAREX.UI;
  using UnityEngine;
  using System;
  using static GARRAREX.Services;
using Main = GARRAREX.Main;

  public class PlayerLocationHandler : MonoBehaviour
  {
    AnimationController.eAnimState m_AnimState = new AnimationController.eAnimState();
    /// <summary>
    /// Setting this to true forces one dressing-room pass on the next poll even when no
    /// dressing-room state is active. The coroutine clears it both when the pass starts and when it
    /// ends.
    /// </summary>
    public static bool WiggleLiveState = false;
    private void OnApplicationPause(bool pause)
    {
      if (Services.Ref.LifeClient.Exists && null != Services.LifeClient.LiveAvatar)
      {
        if (pause)
        {
          Services.LifeClient.LiveAvatar.SetInGameWorldState(false);
        }
        else if (Services.Ref.UIManager.Exists && null != UIManager.TopBarManager)
        {
          Services.LifeClient.LiveAvatar.SetInGameWorldState(UIManager.TopBarManager.Current == TopBarManager.Type.None);
        }
      }
    }

    protected void Awake()
    {
      StartCoroutine(HandlePlayerControllerLocation());
      TopBarManager.StateChangedEvent += HandlePlayerMenuLocation;
    }

    protected void OnDestroy()
    {
      TopBarManager.StateChangedEvent -= HandlePlayerMenuLocation;
    }

    /// <summary>
    /// Gates the coroutine, because every later step dereferences GameStateManager and Main.
    /// </summary>
    private static bool IsInValidState()
    {
      return null != Services.GameStateManager && Services.Ref.Main.Exists;
    }

    // This is used for more than just the player location:
    // it also covers the states that hide other wigglers off the player,
    // so any new state that needs the dressing room must be added here.
    public static bool IsInDressingRoom()
    {
      return Services.GameStateManager.HasState<State_EditAvakin>()
         || Services.GameStateManager.HasState<State_ShopMaster>()
         || State_ItemPicker.RequiresDressingRoom
         || State_Store.RequiresDressingRoom;
    }

    /// <summary>
    /// Acts only in the Edit app state, where it suspends or resumes the current
    /// State_EditApartment so that it pauses while the player is in the dressing room.
    /// </summary>
    private void UpdateAppStateUI(bool enable)
    {
      if (Services.Main.AppState == Main.eAppState.Edit)
      {
        var currentState = Services.GameStateManager.GetCurrentState<State_EditApartment>();
        if (null != currentState)
        {
          if (enable)
          {
            currentState.Resume();
          }
          else
          {
            currentState.Suspend();
          }
        }
      }
    }

    private IEnumerator HandlePlayerControllerLocation()
    {
      while (!IsInValidState())
      {
        yield return null;
      }
      while (true)
      {
        if (IsInDressingRoom() || WiggleLiveState)
        {
          WiggleLiveState = false;
          Services.Main.MovePlayerControllerToDressingRoom(false);
          UpdateAppStateUI(false);
          // Stays here until every dressing-room state has ended, and then waits for loading to
          // finish, so the destination is chosen from a settled AppState.
          while (IsInDressingRoom())
          {
            yield return null;
          }
          while (Services.Main.AppState == Main.eAppState.Loading)
          {
            yield return null;
          }
          // Cleared again so that a request raised during the wait does not start a second pass on
          // the next frame.
          WiggleLiveState = false;
          // Live, Edit and PhotoMode return the controller to the scene. Any other state keeps it
          // in the dressing room, this time passing true.
          switch (Services.Main.AppState)
          {
            case Main.eAppState.Live:
            case Main.eAppState.Edit:
            case Main.eAppState.PhotoMode:
              Services.Main.MovePlayerControllerBackToScene();
              break;
            default:
              Services.Main.MovePlayerControllerToDressingRoom(true);
              break;
          }
          UpdateAppStateUI(true);
        }

        yield return null;
      }
    }

    /// <summary>
    /// Reacts only in Live, and only when a top bar opens from None or closes to None. For example,
    /// None→X sets the avatar out of the world, X→None sets it back in, and X→Y changes nothing.
    /// </summary>
    private void HandlePlayerMenuLocation(TopBarManager.Type state, TopBarManager.Type previousState)
    {
      if (Services.Main.AppState == Main.eAppState.Live
          && (TopBarManager.Type.None == state || TopBarManager.Type.None == previousState))
      {
        Services.LifeClient.LiveAvatar.SetInGameWorldState(state == TopBarManager.Type.None);
      }
    }
  }
}
