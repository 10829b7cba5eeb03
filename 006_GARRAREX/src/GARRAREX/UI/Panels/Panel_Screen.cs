/*
 * Shows a generic screen whose body comes from a prefab chosen by the runtime type of the
 * ScreenData given to Setup. The screen can also show a logo, a dismiss button and left and right
 * buttons. Button presses, including the device back button while the panel is shown, go to the
 * matching callback in the data and pop the panel when AutoDismiss is set. The data's dismiss
 * callback runs when the panel is destroyed.
 */
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
public class Panel_Screen : Panel
{
    #region Init

    /// <summary>
    /// Body prefabs; GetViewPrefab picks the one whose exact type matches the data.
    /// </summary>
    [SerializeField] List<ScreenBodyBase> m_Prefabs = new List<ScreenBodyBase>();
    [SerializeField] RectTransform m_Logo = null;
    [SerializeField] RectTransform m_ContentParent = null;
    [SerializeField] GameObject m_BtnLeft = null;
    [SerializeField] GARRAREXTextMeshProUGUI m_TxtBtnLeft = null;
    [SerializeField] GARRAREXImage m_ImgBtnLeft = null;
    [SerializeField] SpriteSwitcherNew m_SpriteSwitcherBtnLeft = null;

    [SerializeField] GameObject m_BtnRight = null;
    [SerializeField] GARRAREXTextMeshProUGUI m_TxtBtnRight = null;
    [SerializeField] GARRAREXImage m_ImgBtnRight = null;
    [SerializeField] SpriteSwitcherNew m_SpriteSwitcherBtnRight = null;
    
    [SerializeField] GameObject m_BtnDismiss = null;
    #endregion

    #region Getters
    public ScreenData Data { get { return m_Data; } }
    public ScreenBodyBase View { get { return m_View; } }
    #endregion

    #region Variables
    ScreenData m_Data;
    ScreenBodyBase m_View;
    #endregion

    #region Interfaces
    public override ePanelLocation PanelLocation => ePanelLocation.All;
    public override bool IsUnique => false;
    #endregion

    #region Hooks
    protected override void OnBeforeShow(bool showAnimation)
    {
        // The back delegate is keyed by this game object and removed again in OnBeforeHide.
        Services.ApplicationBackHandler.RegisterBackDelegate(gameObject, OnDeviceBackPressed);
    }

    protected override void OnBeforeHide()
    {
        base.OnBeforeHide();
        Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject);
    }
    protected override void OnBeforeDestroy()
    {
        base.OnBeforeDestroy();

        if (m_Data != null)
        {
            // Runs on destruction, whichever button or action closed the screen.
            m_Data.OnDismissCallback.AttemptInvoke();
        }
    }
    #endregion

    public void Setup(ScreenData data)
    {
        m_Data = data;

        m_Logo.gameObject.SetActive(data.ShowLogo);
        m_BtnDismiss.gameObject.SetActive(data.ShowExitButton);
        // Pulls the content's top edge down 260 units below the top when the logo shows and 100
        // otherwise.
        m_ContentParent.offsetMax = new Vector2(0, data.ShowLogo ? -260 : -100);

        // A button is hidden only when both its icon key and its label are empty.
        if (string.IsNullOrEmpty(data.LeftIconKey) && string.IsNullOrEmpty(data.LeftButtonLabel))
        {
            m_BtnLeft.SetActive(false);
        }
        else
        {
            m_BtnLeft.SetActive(true);
            m_TxtBtnLeft.text = data.LeftButtonLabel;
            // The icon image is shown only when the sprite switcher reports that the key was
            // applied.
            m_ImgBtnLeft.gameObject.SetActive(m_SpriteSwitcherBtnLeft.Change(data.LeftIconKey, true, true, true));
        }

        if (string.IsNullOrEmpty(data.RightIconKey) && string.IsNullOrEmpty(data.RightButtonLabel))
        {
            m_BtnRight.SetActive(false);
        }
        else
        {
            m_BtnRight.SetActive(true);
            m_TxtBtnRight.text = data.RightButtonLabel;
            m_ImgBtnRight.gameObject.SetActive(m_SpriteSwitcherBtnRight.Change(data.RightIconKey, true, true, true));
        }

        SetupBody(data);
    }
    private void SetupBody(ScreenData data)
    {
        // Each child is detached before Destroy because Unity destroys objects later in the frame;
        // without detaching, childCount would not drop and the loop would not end.
        while (m_ContentParent.childCount > 0)
        {
            var child = m_ContentParent.GetChild(0);
            child.SetParent(null, false);
            Destroy(child.gameObject);
        }

        var prefab = GetViewPrefab(data);
        // With no matching prefab the content area is left empty.
        if (prefab == null)
            return;

        m_View = Instantiate(prefab, m_ContentParent);

        var trans = m_View.GetComponent<RectTransform>();
        if (trans != null)
        {
            trans.localPosition = Vector3.zero;
            trans.localScale = Vector3.one;
        }

        m_View.Setup(data);
    }

    private ScreenBodyBase GetViewPrefab(ScreenData data)
    {
        Type type = null;

        if (data is ScreenData_Message)
        {
            type = typeof(ScreenBody_Message);
        }
        else if (data is ScreenData_BranchReferral)
        {
            type = typeof(ScreenBody_BranchReferral); 
        }

        // Matches the exact runtime type, so a subclass of a body type is not found; data of any
        // other type gives a null type and no prefab.
        return m_Prefabs.Find(x => x.GetType() == type);
    }

    #region Callbacks
    public void OnDismissPressed()
    {
        if (m_Data != null)
        {
            OnButtonPressed(m_Data.OnBtnDismissPressedCallback);
        }
    }
    public void OnLeftButtonPressed()
    {
        if (m_Data != null)
        {
            OnButtonPressed(m_Data.OnBtnLeftPressedCallback);
        }
    }
    public void OnRightButtonPressed()
    {
        if (m_Data != null)
        {
            OnButtonPressed(m_Data.OnBtnRightPressedCallback);
        }
    }

    private void OnDeviceBackPressed()
    {
        if (m_Data != null)
        {
            OnButtonPressed(m_Data.OnDeviceBackButtonPressedCallback);
        }
    }

    private void OnButtonPressed(Action callback)
    {
        if (m_Data != null)
        {
            // The callback always runs before the panel is popped, so it sees the panel still on
            // the stack.
            if (m_Data.AutoDismiss)
            {
                callback.AttemptInvoke();
                Services.UIManager.Pop(this, true);
            }
            else
            {
                callback.AttemptInvoke();
            }
        }
    }
    #endregion
}
}
