/*
 * Displays an unknown shop item by loading the item's thumbnail and pulling the body's right edge
 * inward by the given offset.
 */
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using UnityEngine;

public class Panel_ShopUnknownItem : Panel
{
    [SerializeField] private GARRAREXImage m_ImgThumbnail;
    [SerializeField] private RectTransform m_BodyRect;

    public void Initialise(ShopItem item, float rightOffset)
    {
        m_ImgThumbnail.LoadImage(item);
        m_BodyRect.offsetMax = new Vector2(-rightOffset, m_BodyRect.offsetMax.y);
    }
}
