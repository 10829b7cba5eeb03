/*
 * A UI option button that takes its object name, icon sprite, icon size and press callback from a
 * ButtonSetup in Initialise. OnBtnPressed fires the stored callback, which SetPressAction can
 * replace later. SetCount and SetExclamation share one badge, so whichever runs last decides its
 * text and visibility.
 */
using System;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using TMPro;

public class GroupOptionButton : MonoBehaviour
{
    public struct ButtonSetup
    {
        public string Id;
        public string SpriteId;
        public Vector2 SpriteSize;
        public Action OnPressAction;
    }

    #region Serialized Fields
    [Header("Icon")]
    [SerializeField]
    private GARRAREXImage m_IconImg;
    [SerializeField]
    private RectTransform m_IconRect;

    [Header("Highlight")]
    [SerializeField]
    private GARRAREXButton m_Button;
    [SerializeField]
    private GameObject m_Highlight;

    [Header("Count")]
    [SerializeField]
    private GameObject m_CountGo;
    [SerializeField]
    private GARRAREXTextMeshProUGUI m_CountTxt;
    #endregion

    #region Private Members
    private Action OnPressAction;
    #endregion

    public void Initialise(ButtonSetup buttonSetup, SpriteCollection spriteCollection)
    {
        name = buttonSetup.Id;
        // The sprite is looked up by SpriteId in the given collection, so Initialise needs a
        // non-null collection.
        SetIconSprite(spriteCollection.GetSprite(buttonSetup.SpriteId));
        SetIconSize(buttonSetup.SpriteSize);
        OnPressAction = buttonSetup.OnPressAction;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    #region Private Methods
    private void SetIconSprite(Sprite sprite)
    {
        m_IconImg.SetSprite(sprite, "");
    }

    private void SetIconSize(Vector2 size)
    {
        m_IconRect.sizeDelta = size;
    }
    #endregion

    #region Public Methods
    public void SetPressAction(Action onPressed)
    {
        OnPressAction = onPressed;
    }

    public void SetCount(int count)
    {
        // Only positive counts show the badge: 3 shows "3", while 0 or -2 hide it, though the text
        // is still written.
        m_CountGo.SetActive(count > 0);
        m_CountTxt.text = count.ToString();
    }

    public void SetExclamation(bool show)
    {
        m_CountGo.SetActive(show);
        // Passing false hides the badge but still sets "!", which stays until SetCount writes a
        // number.
        m_CountTxt.text = "!";
    }

    public void SetHighlight(bool show)
    {
        // A highlighted option cannot be pressed again until its highlight is cleared.
        m_Button.interactable = !show;
        m_Highlight.SetActive(show);
    }
    #endregion

    #region OnWidgetEvent
    public void OnBtnPressed()
    {
        // Fires whichever action was stored last, by Initialise or SetPressAction.
        OnPressAction.AttemptInvoke();
    }
    #endregion
}
