/*
 * Drives one slot in a dance routine list. Setup or UpdateItem binds a shop item (or an empty slot
 * when it is null), requests its thumbnail, and sets the remove marker, placeholder background,
 * tint and button state from whether an item is present and owned. The thumbnail arrives later in
 * OnThumbnailLoadedCallback, which applies the image and the final tint only if the slot still
 * holds that same item. StartTimer subscribes to the countdown's time-up event and stores a
 * callback, and OnTimerUp or ResetTimer unsubscribes it. Clicks are forwarded to
 * OnButtonClickedEvent with the slot itself as the argument.
 */
using System;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

public class DanceRoutineItem : MonoBehaviour
{
    [SerializeField] private GARRAREX.UI.Components.GARRAREXButton m_Button = default;
    [SerializeField] private GARRAREX.UI.Components.GARRAREXImage m_Background = default;
    [SerializeField] private GARRAREX.UI.Components.GARRAREXImage m_BackgroundImage = default;
    [SerializeField] private GARRAREX.UI.Components.GARRAREXImage m_Image = default;
    [SerializeField] private GARRAREX.UI.Components.GARRAREXImage m_GenderMask = default;
    [SerializeField] private GARRAREX.UI.Components.GARRAREXImage m_SelectedImage = default;
    [SerializeField] private GARRAREX.UI.Components.GARRAREXImage m_SelectedImagePlus = default;
    [SerializeField] private GARRAREX.UI.Components.GARRAREXImage m_RemoveImage = default;
    [SerializeField] private GARRAREX.UI.Components.GARRAREXImage m_RemoveImageCross = default;

    [SerializeField] private GARRAREX.UI.Panels.TimerCountdownUI m_Timer = default;

    /// <summary>
    /// Tint restored by Reset; a bound item replaces it with white, yellow or gray.
    /// </summary>
    [SerializeField] private Color m_DefaultBackgroundColor = default;

    public System.Action<DanceRoutineItem> OnButtonClickedEvent;

    public string OptionId { get; private set; }

    private ShopItem m_AssociatedItem = null;
    private Action m_OnTimerEndCallback;

    public ShopItem AssociatedItem => m_AssociatedItem;
    /// <summary>
    /// An empty slot counts as owned, so it never gets the unowned yellow tint.
    /// </summary>
    public bool IsOwned => m_AssociatedItem == null || GARRAREX.Services.User.IsItemOwned(m_AssociatedItem);

    private bool m_Disabled = false;
    public bool IsDisabled => m_Disabled;

    private int m_SequenceIndex = 0;
    public int SequenceIndex => m_SequenceIndex;

    public bool Selectable { get; set; } = false;

    /// <summary>
    /// Returns the slot to its empty look. The button is marked interactable but its component is
    /// then disabled, so clicks work again only after Setup or UpdateItem enables it for a present
    /// item. ResetTimer also drops any pending timer callback.
    /// </summary>
    public void Reset()
    {
        m_AssociatedItem = null;
        SetSelectedVisibility(false);
        SetRemoveVisibility(false);
        m_Button.SetInteractable(true);
        SetButtonInteractible(false);
        SetBackgroundImageVisibility(true);
        SetBackgroundColour(m_DefaultBackgroundColor);

        SetImage(null);
        ResetTimer();
    }

    public void SetButtonInteractible(bool interactible)
    {
        if (m_Button != null)
        {
            m_Button.enabled = interactible;
        }
    }

    /// <summary>
    /// Always starts from Reset, so nothing from the previous item survives. With an item, the tint
    /// is first set from ownership alone (white or yellow); gray for a disabled owned item is
    /// applied only when the thumbnail loads. Selectable ends false whatever state the slot was in
    /// before.
    /// </summary>
    public void Setup(ShopItem lItem, bool lDisabled = false)
    {
        Reset();
        m_Disabled = lDisabled;
        m_AssociatedItem = lItem;

        if (m_AssociatedItem != null)
        {
            OptionId = lItem.ID;
            lItem.GetThumbnail(this, OnThumbnailLoadedCallback, ShopItem.ThumbnailSize.REGULAR);
            SetBackgroundColour(IsOwned ? Color.white : Color.yellow);
        }

        SetRemoveVisibility(m_AssociatedItem != null);
        SetBackgroundImageVisibility(m_AssociatedItem == null);
        SetButtonInteractible(m_AssociatedItem != null);

        Selectable = false;
    }

    /// <summary>
    /// Negative indices are ignored, so SequenceIndex keeps its last accepted value.
    /// </summary>
    public void SetupIndex(int lIndex)
    {
        if (lIndex >= 0)
        {
            m_SequenceIndex = lIndex;
        }
    }

    /// <summary>
    /// Unlike Setup, skips Reset and does nothing when the same instance is passed again, so
    /// selection state and a running timer are kept. lItem is dereferenced, so it must be non-null;
    /// with it the remove marker shows, the placeholder hides and the button component is enabled.
    /// </summary>
    public void UpdateItem(ShopItem lItem, bool lDisabled = false)
    {
        if (m_AssociatedItem != lItem)
        {
            m_AssociatedItem = lItem;
            OptionId = lItem.ID;
            lItem.GetThumbnail(this, OnThumbnailLoadedCallback, ShopItem.ThumbnailSize.REGULAR);
            m_Disabled = lDisabled;

            SetRemoveVisibility(m_AssociatedItem != null);
            SetBackgroundImageVisibility(m_AssociatedItem == null);
            SetBackgroundColour(IsOwned ? Color.white : Color.yellow);
            SetButtonInteractible(true);
        }
    }

    public void ResetTimer()
    {
        if (m_Timer != null)
        {
            m_Timer.SetVisibility(false);
            m_Timer.OnTimeIsUpEvent -= OnTimerUp;
            m_OnTimerEndCallback = null;
        }
    }

    public void SetBackgroundImageVisibility(bool lVisible)
    {
        if (m_BackgroundImage != null)
        {
            m_BackgroundImage.gameObject.SetActive(lVisible);
        }
    }

    public void SetSelectedVisibility(bool lVisible)
    {
        // Keeps the Selectable flag in step with the selection markers.
        Selectable = lVisible;
        if (m_SelectedImage != null)
        {
            m_SelectedImage.gameObject.SetActive(lVisible);
            m_SelectedImagePlus.gameObject.SetActive(lVisible);
        }
    }

    public void SetRemoveVisibility(bool lVisible)
    {
        if (m_RemoveImage != null)
        {
            m_RemoveImage.gameObject.SetActive(lVisible);
            m_RemoveImageCross.gameObject.SetActive(lVisible);
        }
    }

    public void SetBackgroundColour(Color lColor)
    {
        if (m_Background != null)
        {
            m_Background.color = lColor;
        }
    }

    public void SetImage(Texture lTexture)
    {
        if (m_Image != null)
        {
            m_Image.SetTexture(lTexture);
            // A null texture hides both the image and the gender mask, which is how Reset clears
            // the slot.
            m_Image.gameObject.SetActive(lTexture != null);
            m_GenderMask.gameObject.SetActive(lTexture != null);
        }
    }

    private void OnThumbnailLoadedCallback(Inventory.Interfaces.IThumbnailItem item)
    {
        // Drops late thumbnails: if the slot was rebound before the load finished, item is no
        // longer the same instance as m_AssociatedItem.
        if (item == null || item.Thumbnail == null || !ReferenceEquals(item, m_AssociatedItem))
        {
            return;
        }

        SetImage(item.Thumbnail);

        // Example: owned and disabled gives gray, owned and enabled gives white, and unowned gives
        // yellow whatever m_Disabled is.
        Color bgColour = m_Disabled ? Color.gray : Color.white;
        SetBackgroundColour(IsOwned ? bgColour : Color.yellow);
    }

    public bool StartTimer(float lTimeSpan, float lTotalTime, Action lOnTimeEndCallback)
    {
        if (m_Timer == null)
        {
            return false;
        }

        // Remaining time in milliseconds. Example: lTotalTime 30 and lTimeSpan 12.5 give 17500; a
        // span of 30 or more gives zero or less, so the timer is hidden and false is returned
        // without storing the callback.
        long remaining = (long)((lTotalTime - lTimeSpan) * 1000);

        if (remaining <= 0)
        {
            m_Timer.SetVisibility(false);
            return false;
        }

        m_OnTimerEndCallback = lOnTimeEndCallback;
        // Undone by OnTimerUp or ResetTimer.
        m_Timer.OnTimeIsUpEvent += OnTimerUp;
        m_Timer.gameObject.SetActive(true);
        m_Timer.StartTimer(remaining, lTotalTime);

        return true;
    }

    public void OnButtonClick()
    {
        OnButtonClickedEvent.AttemptInvoke(this);
    }

    private void OnTimerUp()
    {
        // Unsubscribes before invoking, so the stored callback runs once for this StartTimer.
        m_Timer.OnTimeIsUpEvent -= OnTimerUp;
        m_Timer.gameObject.SetActive(false);
        m_OnTimerEndCallback.AttemptInvoke();
    }
}
