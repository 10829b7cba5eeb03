/*
 * Hides the live scene and freezes the local avatar for as long as at least one owner holds the
 * lock. The owner set works as a reference count: only the first Lock applies the changes, and
 * only the Unlock that removes the last owner restores them, so nested holders can lock and unlock
 * in any order.
 */
using System.Collections.Generic;
using GARRAREX.InputHandler;
using static GARRAREX.Services;

namespace UI.Framework
{
    public class SceneLockManager
    {
        public void Lock(string owner, bool hideLiveAvatar = false)
        {
            // A repeat Lock by the same owner is ignored, as is every Lock after the first, so
            // hideLiveAvatar takes effect only from the first owner.
            if (!_owners.Add(owner)) return;
            if (_owners.Count > 1) return;

            var exceptions = new List<string>();
            if (!hideLiveAvatar)
            {
                //  This is needed because the live avatar isn't registered as an avakin controller
                exceptions.Add(User.SouqaID);
            }
            CameraManager.CameraController.HideAllAvakins(exceptions);

            UILiveHUD.Display(false);
            
            GARRAREX.Services.NodeManager.HideNodes(false);
            GARRAREX.Services.NodeManager.SetAllNodesActive(false);

            GARRAREX.Services.LifeClient.StopAvatar();
            GARRAREX.Services.LifeClient.LiveAvatar.InputHandler.AllowInput(false, eInputLock.Default);
            GARRAREX.Services.LifeClient.PauseDispatch();

            // The returned id is kept so that Unlock releases exactly this interaction lock.
            _interactionsLock = GARRAREX.Services.LifeClient.LiveAvatar.SetLockInteractions();
            GARRAREX.Services.LifeClient.LiveAvatar.UpdateInteractionLock();

            // An interaction in the pathing or waiting views is cancelled rather than left open
            // while the scene is hidden.
            if (Ref.UIInteractionHUD.Exists && (UIInteractionHUD.CurrentContext == GARRAREX.UIInteractionHUD.eContextView.PATHING ||
                                            UIInteractionHUD.CurrentContext == GARRAREX.UIInteractionHUD.eContextView.WAITING_RECEIVER ||
                                            UIInteractionHUD.CurrentContext == GARRAREX.UIInteractionHUD.eContextView.WAITING_SENDER ))
            {
                UIInteractionHUD.OnCancelClick();
            }
        }

        public void Unlock(string owner)
        {
            // Unknown owners are ignored, and the scene is restored only when the set becomes
            // empty.
            if (!_owners.Remove(owner)) return;
            if (_owners.Count > 0) return;
            
            UILiveHUD.Display(true);
            
            GARRAREX.Services.NodeManager.HideNodes(!LifeSettings.ShowSeatingNodes);
            GARRAREX.Services.NodeManager.SetAllNodesActive(true);
            
            GARRAREX.Services.LifeClient.LiveAvatar.InputHandler.AllowInput(true, eInputLock.Default);

            GARRAREX.Services.LifeClient.LiveAvatar.UnsetLockInteractions(_interactionsLock);
            GARRAREX.Services.LifeClient.LiveAvatar.UpdateInteractionLock();
            GARRAREX.Services.LifeClient.ResumeDispatch();

            CameraManager.CameraController.ShowAllAvakins("TempGroup");
        }
        
        private readonly HashSet<string> _owners = new HashSet<string> ();
        private int _interactionsLock;
    }
}
