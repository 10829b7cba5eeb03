/*
 * Switch-style toggle drawn from the button's toggle state. RefreshUI reads ToggleActive, colours
 * the background and outline, and moves the pin to the right edge when on or the left edge when
 * off, inset by m_PinOffset. Start, Init and OnPressed all refresh the display. OnPressed also
 * reports the current value through OnPressedEvent.
 */
using GARRAREX.Utils.Extensions;
using GARRAREX.UI.Components;
using System;
using UnityEngine;

public class GARRAREXToggleWidget : MonoBehaviour
{
    public static readonly Color s_ColourOn = new Color(0f, 0.843f, 0.498f);
    public static readonly Color s_ColourOff = new Color((float)(51.0 / 255.0), (float)(51.0 / 255.0), (float)(51.0 / 255.0));
    public static readonly Color s_ColorOutline = new Color(1.0f, 1.0f, 1.0f);

    [SerializeField] private GARRAREXButton         m_Button        = null;
    [SerializeField] private GARRAREXImage          m_ImgBackground = null;
    [SerializeField] private GARRAREXImage          m_ImgOutline    = null;
    [SerializeField] private RectTransform      m_RTPin         = null;
    /// <summary>
    /// Inset from the edge: when on, the pin sits at anchor (1, 0.5) with x = -3; when off, at (0,
    /// 0.5) with x = 3.
    /// </summary>
    [SerializeField] private int                m_PinOffset     = 3;

    public Action<bool>                         OnPressedEvent  = null;

    public bool Value
    {
        get
        {
            return m_Button.ToggleActive;
        }
    }

    public bool interactable
    {
        get
        {
            return m_Button.interactable;
        }
        set
        {
            m_Button.interactable = value;
        }
    }

    private void Start()
    {
        RefreshUI();
    }

    public void Init( bool value )
    {
        m_Button.SetToggle( value, false );
        RefreshUI();
    }

    public void OnPressed()
    {
        RefreshUI();
        OnPressedEvent.AttemptInvoke(Value);
    }

    private void RefreshUI()
    {
        // Without a button nothing is drawn; the images and pin are not checked here.
        if (m_Button == null)
        {
            return;
        }

        bool value = m_Button.ToggleActive;

        m_ImgBackground.color = value ? s_ColourOn : s_ColourOff;
        m_ImgOutline.color = value ? s_ColourOn : s_ColorOutline;
        
        Vector2 anchor = new Vector2(value == true ? 1.0f : 0.0f, 0.5f);

        m_RTPin.anchorMin = anchor;
        m_RTPin.anchorMax = anchor;
        // Pivot equals anchor, so the pin's own edge lines up with the track edge before the inset
        // is applied.
        m_RTPin.pivot = anchor;
        m_RTPin.anchoredPosition = new Vector2(value == true ? -m_PinOffset : m_PinOffset, 0.0f);
    }
}
