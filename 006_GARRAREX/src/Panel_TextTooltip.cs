/*
 * Builds tooltips that are pushed as owned children of a parent panel. A static Spawn variant sets
 * title and body text and an optional deep-link, callback or Discord/status button, then sizes the
 * tooltip to its content and positions it over a target rect. The interaction and Discord buttons
 * share one click handler, which follows the stored deep link when one is set and otherwise
 * invokes the stored callback. For that reason each Show method resets the field it does not use.
 * Closing pops the tooltip and then runs the caller's close action, while Flip and SetPosition
 * keep the arrows matched to the target.
 */
using GARRAREX;
using static GARRAREX.RestrictedEntries;
using static GARRAREX.Services;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using System;
using static DeepLinking.Service;
using RectTransformExtensions = GARRAREX.Utils.Extensions.RectTransformExtensions;
using UnityEngine;

public class Panel_TextTooltip : Tooltip
{
    private const float ArrowSize       = 29.0f;
    private const float Padding         = 16.0f;
    private const float TitleSize       = 48.0f;
    private const float Spacing         = 8.0f;
    private const float LineSize        = 3.0f;
    /// <summary>
    /// Added together with Padding to the measured body height in GetHeight.
    /// </summary>
    private const float RandomBuffer    = 76.0f;

    [SerializeField]
    private GARRAREXTextMeshProUGUI m_TxtTitle = null;
    [SerializeField]
    private GARRAREXTextMeshProUGUI m_TxtBody = null;

    [SerializeField]
    private GameObject m_ImgLine = null;

    [SerializeField]
    private GameObject m_ArrowUp = null;
    [SerializeField]
    private GameObject m_ArrowDown = null;

    [SerializeField]
    private RectTransform m_ImgArrowUp = null;
    [SerializeField]
    private RectTransform m_ImgArrowDown = null;

    [SerializeField]
    private GameObject m_buttonDivisionLine = null;

    [SerializeField]
    private GARRAREXTextMeshProUGUI m_buttonLabel = null;
    [SerializeField]
    private GARRAREXButton m_interactionButton = null;
    [SerializeField]
    private GARRAREXButton m_StatusButton = null;
    [SerializeField] 
    private GARRAREXButton m_DiscordButton = null;
    
    /// <summary>
    /// Deep link for the interaction button; an empty value makes the button invoke
    /// m_interactionButtonCallback instead.
    /// </summary>
    private string m_interactionButtonDeepLink = null;
    private Action m_interactionButtonCallback = null;
    private Action m_StatusButtonCallback;

    #region Mono Behaviours

    /// <summary>
    /// Both action buttons are wired to the same handler. Optional elements start hidden and are
    /// enabled by Initialise or the Show methods, while the status button is only turned on by
    /// ShowStatus.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        m_interactionButton.onClick.AddListener(OnClickInteractionButton);

        m_DiscordButton.onClick.AddListener(OnClickInteractionButton);

        m_StatusButton.onClick.AddListener(OnClickStatusButton);

        m_ImgLine.SetActive(false);
        m_TxtTitle.gameObject.SetActive(false);

        m_buttonDivisionLine.SetActive(false);

        m_interactionButton.gameObject.SetActive(false);

        m_DiscordButton.gameObject.SetActive(false);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        m_interactionButton.onClick.RemoveListener(OnClickInteractionButton);

        m_DiscordButton.onClick.RemoveListener(OnClickInteractionButton);

        m_StatusButton.onClick.RemoveListener(OnClickStatusButton);
    }

    #endregion

    #region Initialise Methods

    /// <summary>
    /// Title-and-body layout: the divider line appears only when there is body text, and an empty
    /// body also hides the body text.
    /// </summary>
    private void Initialise(string title, string body)
    {
        m_TxtTitle.text = title;
        m_TxtTitle.gameObject.SetActive(true);

        if(string.IsNullOrEmpty(body))
        {
            m_TxtBody.gameObject.SetActive(false);
            m_ImgLine.SetActive(false);

            return;
        }

        m_TxtBody.text = body;
        m_TxtBody.gameObject.SetActive(true);

        m_ImgLine.SetActive(true);
    }

    /// <summary>
    /// Body-only layout hides the title and divider; the body object's active state isn't changed
    /// here.
    /// </summary>
    private void Initialise(string body)
    {
        m_TxtBody.text = body;

        m_TxtTitle.gameObject.SetActive(false);
        m_ImgLine.SetActive(false);
    }

    /// <summary>
    /// Raises each canvas under the tooltip by the panel canvas's sorting order; for example, a
    /// child at 5 under an order of 100 ends at 105, so nested canvases keep their relative order.
    /// </summary>
    private void ProcessSortingOrder()
    {
        var returnedCanvases = GetComponentsInChildren<Canvas>();

        if (returnedCanvases == null || returnedCanvases.Length == 0)
        {
            LogService.LogWarning("No canvas found in children to adjust sorting order.");
            return;
        }

        foreach (var current in returnedCanvases)
        {
            current.sortingOrder += Canvas.sortingOrder;
        }
    }

    private void ShowDeepLinkButton(string label, string deepLink)
    {
        m_buttonLabel.text = label;

        m_interactionButtonDeepLink = deepLink;
        // Clearing the callback here, and the link in ShowButton, keeps the shared click handler
        // on a single path.
        m_interactionButtonCallback = null;

        m_buttonDivisionLine.SetActive(true);

        m_interactionButton.gameObject.SetActive(true);
    }

    private void ShowButton(string label, Action callback)
    {
        m_buttonLabel.text = label;

        m_interactionButtonDeepLink = string.Empty;
        m_interactionButtonCallback = callback;

        m_buttonDivisionLine.SetActive(true);
        
        m_interactionButton.gameObject.SetActive(true);
    }

    private void ShowDiscord(Action callback)
    {
        // The Discord button shares the interaction handler, so the link is emptied to make its
        // clicks reach this callback.
        m_interactionButtonDeepLink = string.Empty;
        m_interactionButtonCallback = callback;

        m_DiscordButton.gameObject.SetActive(true);
    }

    private void ShowStatus(Action callback)
    {
        m_StatusButtonCallback = callback;
        m_StatusButton.gameObject.SetActive(true);
    }

    public override void SetPosition(RectTransform rect)
    {
        base.SetPosition(rect);

        // Moves both arrows horizontally to the target's x measured from the tooltip's anchored x,
        // keeping their y; for example, a target at 300 and a tooltip at 200 put the arrows at
        // 100.
        m_ImgArrowUp.anchoredPosition = new Vector2(m_TargetPos.x - m_Rect.anchoredPosition.x,
            m_ImgArrowUp.anchoredPosition.y);

        m_ImgArrowDown.anchoredPosition = new Vector2(m_TargetPos.x - m_Rect.anchoredPosition.x,
            m_ImgArrowDown.anchoredPosition.y);
    }

    #endregion

    #region Static Methods

    /// <summary>
    /// Resolves the localised body, then defers to the string overload.
    /// </summary>
    public static Panel_TextTooltip Spawn(RectTransform buttonRect, Panel parent,
        string title, LocalisationKey localisationKey, Action closeAction = null,
        string buttonLabel = "", string deepLink = "")
    {
        var body = localisationKey.Localise();

        return Spawn(buttonRect, parent, title, body, closeAction, buttonLabel, deepLink);
    }

    public static Panel_TextTooltip Spawn(RectTransform rect, Panel parent,
        string title, string body, Action closeAction = null, string buttonLabel = "",
        string deepLink = "", float? tooltipWidth = null)
    {
        // Without a target rect nothing is pushed and null is returned.
        if(rect == null) return null;

        var t = SpawnToolTip(parent);

        // The closure captures the new tooltip so closing pops this exact instance.
        t.OnClose = () => OnTriggerClose(t, closeAction);

        if (string.IsNullOrEmpty(title))
        {
            t.Initialise(body);
        }
        else
        {
            t.Initialise(title, body);
        }

        t.SetDeeplinkButton(buttonLabel, deepLink);

        // Text and button are set before sizing because GetHeight measures the body text, and
        // positioning comes after the final size. An explicit width replaces the current width;
        // otherwise the current width is kept.
        t.m_Rect.sizeDelta = new Vector2(tooltipWidth ?? t.m_Rect.sizeDelta.x, t.GetHeight());
        t.SetPosition(rect);

        return t;
    }

    public static Panel_TextTooltip Spawn(RectTransform rect, Panel parent,
        string title, string body, string buttonLabel, Action buttonAction, Action closeAction)
    {
        if (rect == null) return null;

        var t = SpawnToolTip(parent);

        t.OnClose = () => OnTriggerClose(t, closeAction);

        if (string.IsNullOrEmpty(title))
        {
            t.Initialise(body);
        }
        else
        {
            t.Initialise(title, body);
        }

        t.SetButton(buttonLabel, buttonAction);

        t.m_Rect.sizeDelta = new Vector2(t.m_Rect.sizeDelta.x, t.GetHeight());
        
        t.SetPosition(rect);

        return t;
    }
    
    public static void SpawnDiscord(RectTransform rect, Panel parent,
        string body, Action buttonAction, Action statusButtonAction)
    {
        if (rect == null) return;

        var t = SpawnToolTip(parent);

        t.OnClose = () => OnTriggerClose(t, null);

        t.Initialise(body);
        t.ShowDiscord(buttonAction);
        t.ShowStatus(statusButtonAction);

        t.m_Rect.sizeDelta = new Vector2(t.m_Rect.sizeDelta.x, t.GetHeight());

        t.SetPosition(rect);
    }
    
    /// <summary>
    /// Makes the parent both owner and reference of the new tooltip, then fixes child canvas order
    /// right after the push.
    /// </summary>
    private static Panel_TextTooltip SpawnToolTip(Panel parent)
    {
        var relationships = new PanelRelationships();
        relationships.AddOwners(parent);
        relationships.AddReference(parent);

        var t = UIManager.Push<Panel_TextTooltip>(relationships);
        t.ProcessSortingOrder();

        return t;
    }

    private void SetDeeplinkButton(string buttonLabel, string deepLink)
    {
        var validButtonLabel = string.IsNullOrEmpty(buttonLabel) == false;
        // The button is shown only if the label is non-empty and the deep-linking service accepts
        // the link. Links containing the subscription store path additionally need the store to be
        // allowed.
        var validDeeplink = string.IsNullOrEmpty(deepLink) == false &&
                            DeepLinkingService.IsValidDeepLink(deepLink);

        if (validButtonLabel == false || validDeeplink == false)
        {
            return;
        }

        if (deepLink.Contains("iapstore/subscription") == true)
        {
            var allowStore = SubscriptionSettings.AllowStore();
            
            if (allowStore == false)
            {
                return;
            }
        }

        ShowDeepLinkButton(buttonLabel, deepLink);
    }

    private void SetButton(string buttonLabel, Action onAction)
    {
        // A missing label or action leaves the button hidden.
        if (string.IsNullOrEmpty(buttonLabel) || onAction == null)
        {
            return;
        }

        ShowButton(buttonLabel, onAction);
    }

    /// <summary>
    /// Pops the tooltip before invoking the caller's action; with a null tooltip only the action
    /// runs.
    /// </summary>
    private static void OnTriggerClose(Panel_TextTooltip tooltip, Action callback)
    {
        if(tooltip != null)
        {
            Services.UIManager.Pop(tooltip);
        }

        callback.AttemptInvoke();
    }

    #endregion

    #region GetHeight Methods

    /// <summary>
    /// With a measured body rect, the height is 112 plus the text height plus Padding and
    /// RandomBuffer; for example, a 100-unit text gives 112+100+16+76 = 304. A zero-size rect falls
    /// back to 204.
    /// </summary>
    protected override float GetHeight()
    {
        if(m_TxtBody.rectTransform.rect.size != Vector2.zero)
        {
            float textHeight = m_TxtBody.GetPreferredHeight(m_TxtBody.rectTransform.rect.size, m_TxtBody.text);

            return 112.0f + textHeight + Padding + RandomBuffer;
        }

        return 204.0f;
    }

    protected override void Flip(eDirection direction)
    {
        base.Flip(direction);

        // Only Up and Down switch the arrows; other directions leave them as they were.
        switch (direction)
        {
            case eDirection.Up:
                m_ArrowUp.gameObject.SetActive(true);
                m_ArrowDown.gameObject.SetActive(false);
                break;
            case eDirection.Down:
                m_ArrowUp.gameObject.SetActive(false);
                m_ArrowDown.gameObject.SetActive(true);
                break;
        }
    }

    #endregion

    #region On Click Methods

    private void OnClickInteractionButton()
    {
        // An empty link means a callback button, as set by ShowButton or ShowDiscord; otherwise
        // the link is processed asynchronously and the callback is not used.
        if (string.IsNullOrEmpty(m_interactionButtonDeepLink))
        {
            m_interactionButtonCallback.AttemptInvoke();
        }
        else
        {
            DeepLinkingService.ProcessDeepLinkAsync(m_interactionButtonDeepLink);
        }
    }

    private void OnClickStatusButton()
    {
        m_StatusButtonCallback.AttemptInvoke();
    }

    #endregion
}
