/*
 * Handles profile portrait shots as a child of photo mode. OnEnter hides the parent panel carried
 * in PhotoModeData, pushes its own panel and remembers the rotate-user flag. It then sets the
 * Portrait camera state and portrait camera. OnExit reverses each step and shows the parent panel
 * again. Taking a photo pushes the snapshot state with Profile as its data.
 */
using UnityEngine;
using GARRAREX;
using GARRAREX.UI.Panels;
using Cysharp.Text;

public class State_PhotoMode_Portrait : State {
    const string IdKey = "State_PhotoMode_Portrait";

    Panel_PhotoMode_Portrait m_Panel;
    PhotoModeData m_Data;

    /// <summary>
    /// Saved on entry and restored on exit, because OnEnter forces rotate-user mode off.
    /// </summary>
    bool m_IsRotateUserMode;

    public State_PhotoMode_Portrait() { Id = IdKey;}

    public override void AttachData(object obj) {
        if (obj is PhotoModeData) {
            m_Data = obj as PhotoModeData;
        }
    }

    protected override void OnEnter() {
        if (m_Data != null) {
            m_Data.HidePanel();
        }

        m_Panel = Services.UIManager.Push<Panel_PhotoMode_Portrait>();
        m_Panel.OnBackPressed = OnBackPressed;
        m_Panel.OnTakePhotoPressed = OnTakePhotoPressed;


        m_IsRotateUserMode = PhotoModeHelper.Instance.IsRotateUserMode;

        PhotoModeHelper.Instance.SetCameraState(PhotoModeHelper.eCameraState.Portrait);
        PhotoModeHelper.Instance.SetAllAnimation(false, false);
        // Camera clicks are blocked but drag input stays allowed while framing the portrait.
        PhotoModeHelper.Instance.AllowCameraClick = false;
        PhotoModeHelper.Instance.AllowCameraInput = true;
        PhotoModeHelper.Instance.IsRotateUserMode = false;

        Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnBackPressed, false);

        Services.CameraManager.SetLivePhotoPortraitCamera();
    }

    protected override void OnExit() {
        Services.CameraManager.PopLiveMode();
        // Undoes the SetCameraState(Portrait) call made in OnEnter.
        PhotoModeHelper.Instance.RevertCameraState();
        PhotoModeHelper.Instance.AllowCameraClick = true;
        PhotoModeHelper.Instance.IsRotateUserMode = m_IsRotateUserMode;

        Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject, false);

        Services.UIManager.Pop<Panel_PhotoMode_Portrait>();
        m_Panel = null;

        if (m_Data != null) {
            m_Data.ShowPanel();
        }
    }

    protected override void OnSuspend() {
        m_Panel.Hide(false, false);
    }

    /// <summary>
    /// Turns camera input back on, reversing OnTakePhotoPressed after the snapshot state is popped.
    /// </summary>
    protected override void OnResume() {
        PhotoModeHelper.Instance.AllowCameraInput = true;
        m_Panel.Show(false);
    }

    void OnBackPressed() {
        m_OwningManager.Pop();
    }

    void OnTakePhotoPressed() {
        PhotoModeHelper.Instance.AllowCameraInput = false;
        Services.PhotoServiceManager.IncrementScreenshotsTakenCount(State_PhotoSnapshot.ePhotoState.Profile);
        // The snapshot receives the bare Profile value, not a PhotoModeData.
        m_OwningManager.Push<State_PhotoSnapshot>(State_PhotoSnapshot.ePhotoState.Profile);
    }
}
