/*
 * Front HUD for photo mode. Its setters toggle buttons, icons, canvas groups, the viewport and the
 * animation slider for whatever drives the panel, and each button press is forwarded to a public
 * Action. Each LateUpdate it decides whether camera input may pass to PhotoModeHelper: input is
 * blocked while the info panel is active, or when the pointer is over a UI object that is not in
 * the ignore list.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using static GARRAREX.WebService.WebServices;
using Brivator;
using TMPro;
using Unity;
using GARRAREX.Utils;
using UnityEngine;
using UnityEngine.Events;

public class Panel_PhotoMode_Front : Panel
{
    /// <summary>
    /// Recomputed on each LateUpdate; the field only keeps the latest result.
    /// </summary>
    private bool m_AllowCameraInput = true;

    /// <summary>
    /// Keys looked up in m_SpriteCollection for the camera icon.
    /// </summary>
    private const string SPRITE_ORBIT_ID = "camera_rotate_icon";
    private const string SPRITE_PAN_ID = "camera_pan_icon";

    [SerializeField] private CanvasGroup m_CanvasGroupBL = null;
    [SerializeField] private CanvasGroup m_CanvasGroupBR = null;

    [Space]
    [SerializeField] private GameObject m_ApartmentViewport = null;

    [Space]
    [SerializeField] private GARRAREXButton m_BtnDance = null;
    [SerializeField] private GARRAREXButton m_BtnPortrait = null;
    [SerializeField] private GARRAREXButton m_BtnHideAvakin = null;
    [SerializeField] private GARRAREXButton m_BtnRotateUser = null;
    [SerializeField] private GARRAREXButton m_BtnRecord = null;

    [Space]
    [SerializeField] private AnimationSlider m_AnimationSlider = null;

    [Space]
    [SerializeField] private InfoPanel m_InfoPanel = null;

    [Space]
    [SerializeField] private GARRAREXColorSwitch m_BtnRotateCS = null;
    [SerializeField] private GARRAREXColorSwitch m_BtnStyleCS = null;

    [Space]
    [SerializeField] private GARRAREXImage m_IconCamera = null;
    [SerializeField] private GARRAREXImage m_IconMood = null;
    [SerializeField] private SpriteCollection m_SpriteCollection = null;

    /// <summary>
    /// UI objects that may be under the pointer without blocking camera input.
    /// </summary>
    [Space]
    [SerializeField] private List<GameObject> m_UIIgnoreList = null;

    public Action OnMoodPressed;
    public Action OnPosePressed;
    public Action OnBackPressed;
    public Action OnProfilePressed;
    public Action OnInfoPressed;
    public Action OnStylePressed;
    public Action OnRotateUserPressed;
    public Action OnTakePhotoPressed;
    public Action OnRecordPressed;
    public Action OnHideAvakinPressed;

    public override ePanelLocation PanelLocation => ePanelLocation.Game;

    public InfoPanel InfoPanel => m_InfoPanel;

    public AnimationSlider AnimationSlider => m_AnimationSlider;

    public GARRAREXButton HideAvakinButton => m_BtnHideAvakin;

    /// <summary>
    /// Changes only for Pan or Orbit; an unsupported state keeps the previous value.
    /// </summary>
    public PhotoModeHelper.eCameraState CameraIconState { get; private set;}

    /// <summary>
    /// Unsupported states are logged and leave the icon unchanged, but rotate mode is switched off
    /// in every case.
    /// </summary>
    public void SetCameraIcon(PhotoModeHelper.eCameraState state)
    {
        switch (state)
        {
            case PhotoModeHelper.eCameraState.Pan:
                m_IconCamera.SetSprite(m_SpriteCollection.GetSprite(SPRITE_PAN_ID));
                CameraIconState = state; 
                break;
            case PhotoModeHelper.eCameraState.Orbit:
                m_IconCamera.SetSprite(m_SpriteCollection.GetSprite(SPRITE_ORBIT_ID));
                CameraIconState = state; 
                break;
            default:
                LogService.LogError(ZString.Format("Error: SetCameraIcon does not support : {0}", state));
                break;
        }

        SetUserRotateMode(false);
    }

    public void SetMood(eMood mood)
    {
        // The sprite key is the enum name, so eMood.Happy looks up "Happy".
        m_IconMood.SetSprite(m_SpriteCollection.GetSprite(mood.ToString()));
    }

    public void DisplayBottomLeft(bool enabled)
    {
        // Shows or hides the whole bottom-left group, unlike SetCanvasState, which only changes
        // interactivity.
        m_CanvasGroupBL.gameObject.SetActive(enabled);
    }

    public void SetDanceButton(bool enabled)
    {
        m_BtnDance.interactable = enabled;
    }

    public void SetRotateUserButton(bool interactable)
    {
        m_BtnRotateUser.interactable = interactable;
    }

    public void SetPortraitButton(bool enabled)
    {
        m_BtnPortrait.gameObject.SetActive(enabled);
    }

    public void SetApartmentViewport(bool enabled)
    {
        m_ApartmentViewport.SetActive(enabled);
    }

    public void SetUserRotateMode(bool active)
    {
        // The two switches always get opposite values: active true gives rotate false and style
        // true.
        m_BtnRotateCS.SetColor(active == false);
        m_BtnStyleCS.SetColor(active);
    }

    public void SetCanvasState(bool interactable)
    {
        m_CanvasGroupBL.interactable = interactable;
        m_CanvasGroupBR.interactable = interactable;
    }

    public void ShowRecordButton(bool state)
    {
        m_BtnRecord.gameObject.SetActive(state);
    }

    public void SetAnimationSlider(Animation animation, string animName)
    {
        m_AnimationSlider.SetAnimationState(animation, animName);
    }

    public void DisableHideAvakinButton()
    {
        m_BtnHideAvakin.interactable = false;
    }

    private void LateUpdate()
    {
        // Skips the frame while the helper or the UI manager is missing, leaving the helper's last
        // value in place.
        if (PhotoModeHelper.HasInstance == false || Ref.UIManager.Exists == false)
            return;

        m_AllowCameraInput = m_InfoPanel.isActiveAndEnabled == false;

        // Over UI, input is only checked against raycast hits when an ignore list is present; with
        // a null or empty list, being over UI does not block input.
        if (m_AllowCameraInput && UIManager.IsOverUI && m_UIIgnoreList != null && m_UIIgnoreList.Count > 0)
        {
            m_AllowCameraInput = true;

            // Null hits and ignored objects are skipped, and the first other hit blocks input,
            // e.g. hits [ignored object, button] block because of the button.
            for (var i = 0; i < UIManager.RaycastResults.Count; i++)
            {
                if (UIManager.RaycastResults[i] == null || m_UIIgnoreList.Contains(UIManager.RaycastResults[i].gameObject) == true)
                    continue;
                        
                m_AllowCameraInput = false;
                break;
            }
        }

        PhotoModeHelper.Instance.AllowCameraInput = m_AllowCameraInput;
    }

    /// <summary>
    /// The button entry points below each forward to their public action through AttemptInvoke.
    /// </summary>
    public void OnBtnMood()
    {
        OnMoodPressed.AttemptInvoke();
    }

    public void OnBtnPose()
    {
        OnPosePressed.AttemptInvoke();
    }

    public void OnBtnBack()
    {
        OnBackPressed.AttemptInvoke();
    }

    public void OnBtnProfile()
    {
        OnProfilePressed.AttemptInvoke();
    }

    public void OnBtnInfo()
    {
        OnInfoPressed.AttemptInvoke();
    }

    public void OnBtnStyle()
    {
        OnStylePressed.AttemptInvoke();
    }

    public void OnBtnTakePhoto()
    {
        OnTakePhotoPressed.AttemptInvoke();
    }

    public void OnBtnRecord()
    {
        OnRecordPressed.AttemptInvoke();
    }

    public void OnBtnHideAvakin()
    {
        OnHideAvakinPressed.AttemptInvoke();
    }

    public void OnBtnRotateUserPressed()
    {
        OnRotateUserPressed.AttemptInvoke();
    }
}
