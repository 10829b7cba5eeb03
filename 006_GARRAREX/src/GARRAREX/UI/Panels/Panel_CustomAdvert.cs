/*
 * Fills a full-screen advert panel from a config object and up to two option views, then lets
 * callers update those views by ID. PushCustomAdvertPanelConfig sets whatever texts are present
 * and starts WebP loads for the footer, background and left images. Each load finishes in its own
 * callback, which shows the image on success or releases the texture on failure.
 * PushCustomAdvertOptions creates the left and right option views once under a holder and
 * reapplies data to them on later calls. The WebPImage fields are kept so that a new config or
 * OnDestroy can release the textures they loaded.
 */
using System;
using States;
using UnityEngine;
using GARRAREX.UI.Components;
using GARRAREX.UI.CustomAdvert;
using DG.Tweening;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.UI.Panels
{
  public class Panel_CustomAdvert : Panel
  {
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtTitle;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtDescription;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtFooter;

    [SerializeField] private GARRAREXImage m_BackgroundImage;
    /// <summary>
    /// Kept next to the texture so the loaded image can be released when it is replaced or when the
    /// panel is destroyed.
    /// </summary>
    private WebPImage m_BackgroundWebP;
    private Texture2D m_BackgroundTexture;

    [SerializeField] private GARRAREXImage m_LeftImage;
    private WebPImage m_LeftWebP;
    private Texture2D m_LeftTexture;

    [SerializeField] private GARRAREXImage m_FooterImage;
    private WebPImage m_FooterWebP;
    private Texture2D m_FooterTexture;

    [Header("Option")]
    [SerializeField] private Transform m_OptionViewHolder;
    [SerializeField] private CustomAdvertOptionView m_OptionViewPrefab;

    [Header("Buttons")]
    [SerializeField] private GARRAREXButton m_BtnBack;

    private CustomAdvertOptionData m_OptionDataLeft;
    private CustomAdvertOptionData m_OptionDataRight;
    private CustomAdvertOptionView m_OptionViewLeft;
    private CustomAdvertOptionView m_OptionViewRight;

    public override bool IsFullScreen => true;
    public override ePanelLocation PanelLocation { get { return ePanelLocation.All; } }

    public Action OnBackPressedEvent;

    /// <summary>
    /// A null config does nothing. A null field leaves its element as it was, so an element already
    /// shown keeps showing its old content. Texts are set and shown at once, while images appear
    /// only later, when their loads succeed.
    /// </summary>
    public void PushCustomAdvertPanelConfig(State_CustomAdvert.CustomAdvertData panelSetupData)
    {
      if (panelSetupData != null)
      {
        if (panelSetupData.TitleText != null)
        {
          m_TxtTitle.text = panelSetupData.TitleText;
          m_TxtTitle.gameObject.SetActive(true);
        }

        if (panelSetupData.DescriptionText != null)
        {
          m_TxtDescription.text = panelSetupData.DescriptionText;
          m_TxtDescription.gameObject.SetActive(true);
        }

        if (panelSetupData.FooterText != null)
        {
          m_TxtFooter.text = panelSetupData.FooterText;
          m_TxtFooter.gameObject.SetActive(true);
        }

        if (panelSetupData.FooterImageURL != null)
        {
          // Releases the texture of an earlier load before the field is overwritten, so pushing a
          // second config does not leave the first texture held.
          m_FooterWebP?.DisposeTexture();
          m_FooterWebP = new WebPImage(panelSetupData.FooterImageURL, false, 2);
          m_FooterWebP.LoadImage(SetFooterImageCallback);
        }

        if (panelSetupData.BackgroundImageURL != null)
        {
          m_BackgroundWebP?.DisposeTexture();
          m_BackgroundWebP = new WebPImage(panelSetupData.BackgroundImageURL, false, 2);
          m_BackgroundWebP.LoadImage(SetImageCallback);
        }

        if (panelSetupData.LeftImageURL != null)
        {
          m_LeftWebP?.DisposeTexture();
          m_LeftWebP = new WebPImage(panelSetupData.LeftImageURL, false, 2);
          m_LeftWebP.LoadImage(SetLeftImageCallback);
        }
      }
    }

    /// <summary>
    /// The first argument feeds the left view and the second the right view. Each view is
    /// instantiated from the prefab only the first time its data is non-null, and is reused after
    /// that. Null data leaves an existing view untouched.
    /// </summary>
    public void PushCustomAdvertOptions(
        CustomAdvertOptionData dataAdvert,
        CustomAdvertOptionData dataPurchase)
    {
      m_OptionDataLeft = dataAdvert;
      m_OptionDataRight = dataPurchase;

      if (m_OptionDataLeft != null)
      {
        if (m_OptionViewLeft == null)
          m_OptionViewLeft = Instantiate(m_OptionViewPrefab, m_OptionViewHolder);
        m_OptionViewLeft.Setup(m_OptionDataLeft);
      }

      if (m_OptionDataRight != null)
      {
        if (m_OptionViewRight == null)
          m_OptionViewRight = Instantiate(m_OptionViewPrefab, m_OptionViewHolder);
        m_OptionViewRight.Setup(m_OptionDataRight);
      }
    }

    #region Public Functions
    /// <summary>
    /// From() makes the title grow from zero scale to its current scale over 0.2 seconds, rather
    /// than shrink to zero.
    /// </summary>
    public void TweenTiltle()
    {
      m_TxtTitle.rectTransform.DOScale(Vector3.zero, 0.2f).From();
    }

    private void TweenOutOptions()
    {
      if (m_OptionViewLeft != null)
      {
        m_OptionViewLeft.SetLockButton(true);
        m_OptionViewLeft.TweenOut();
      }

      if (m_OptionViewRight != null)
      {
        m_OptionViewRight.SetLockButton(true);
        m_OptionViewRight.TweenOut();
      }
    }

    /// <summary>
    /// The left view is tested first, so if both views share an ID only the left one changes. An ID
    /// that matches neither view does nothing. The three methods below use the same lookup.
    /// </summary>
    public void SetOptionViewLocked(string id, bool locked)
    {
      if (m_OptionViewLeft != null && m_OptionViewLeft.ID == id)
        m_OptionViewLeft.SetLockButton(locked);
      else if (m_OptionViewRight != null && m_OptionViewRight.ID == id)
        m_OptionViewRight.SetLockButton(locked);
    }

    public void SetOptionViewLoading(string id, bool loading)
    {
      if (m_OptionViewLeft != null && m_OptionViewLeft.ID == id)
        m_OptionViewLeft.SetLoading(loading);
      else if (m_OptionViewRight != null && m_OptionViewRight.ID == id)
        m_OptionViewRight.SetLoading(loading);
    }

    public void SetOptionViewText(string id, string text)
    {
      if (m_OptionViewLeft != null && m_OptionViewLeft.ID == id)
        m_OptionViewLeft.SetButtonText(text);
      else if (m_OptionViewRight != null && m_OptionViewRight.ID == id)
        m_OptionViewRight.SetButtonText(text);
    }

    public void SetOptionViewPrice(string id, string price)
    {
      if (m_OptionViewLeft != null && m_OptionViewLeft.ID == id)
        m_OptionViewLeft.SetPrice(price);
      else if (m_OptionViewRight != null && m_OptionViewRight.ID == id)
        m_OptionViewRight.SetPrice(price);
    }


    /// <summary>
    /// True disables the back button and false re-enables it.
    /// </summary>
    public void LockBackButton(bool lockButton)
    {
      m_BtnBack.interactable = !lockButton;
    }
    #endregion

    #region Input Events
    /// <summary>
    /// On success the texture is kept, set on the image and the image object is activated. On
    /// failure the texture is released and the image stays as it was. The footer and left callbacks
    /// follow the same pattern.
    /// </summary>
    private void SetImageCallback(bool successful, WebPImage image)
    {
      if (successful)
      {
        m_BackgroundTexture = image.Texture;
        m_BackgroundImage.SetTexture(m_BackgroundTexture);

        m_BackgroundImage.gameObject.SetActive(true);
      }
      else
        image.DisposeTexture();
    }

    /// <summary>
    /// Keeps the footer's current height and sets its width from the texture's aspect ratio. For a
    /// 400x100 texture and a height of 50, the aspect is 4 and the width becomes 200.
    /// </summary>
    private void SetFooterImageCallback(bool successful, WebPImage image)
    {
      if (successful)
      {
        m_FooterTexture = image.Texture;
        float aspect = (float)m_FooterTexture.width / m_FooterTexture.height;
        RectTransform rt = m_FooterImage.GetComponent<RectTransform>();
        Vector2 size = rt.sizeDelta;
        size.x = size.y * aspect;
        rt.sizeDelta = size;

        m_FooterImage.SetTexture(m_FooterTexture);

        m_FooterImage.gameObject.SetActive(true);
      }
      else
        image.DisposeTexture();
    }

    private void SetLeftImageCallback(bool successful, WebPImage image)
    {
      if (successful)
      {
        m_LeftTexture = image.Texture;
        m_LeftImage.SetTexture(m_LeftTexture);

        m_LeftImage.gameObject.SetActive(true);
      }
      else
        image.DisposeTexture();
    }



    protected override void OnDestroy()
    {
      base.OnDestroy();
      // The textures belong to the resource manager's cache, so they are released, not destroyed.
      m_BackgroundWebP?.DisposeTexture();
      m_FooterWebP?.DisposeTexture();
      m_LeftWebP?.DisposeTexture();
    }

    /// <summary>
    /// Only raises OnBackPressedEvent, so closing or navigating is left to whoever subscribes.
    /// </summary>
    public void OnBackPressed()
    {
      OnBackPressedEvent.AttemptInvoke();
    }

    #endregion
  }
}
