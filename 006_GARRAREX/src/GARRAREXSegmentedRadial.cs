/*
 * Builds a radial meter from a filled image plus a ring of segment markers rotated evenly around
 * it. Initialise destroys the markers from any earlier call, then clones segmentCount copies of
 * the prefab under m_Parent. Each copy is turned by an equal share of 360 degrees, starting from
 * an angle that matches the fill image's origin corner. UpdateFill only changes the fill amount,
 * so the markers stay fixed while the fill moves.
 */
using System.Collections.Generic;
using GARRAREX.UI.Components;
using UnityEngine;
using UnityEngine.UI;

public class GARRAREXSegmentedRadial : MonoBehaviour
{
    [SerializeField] private RectTransform m_Rect = default;
    [SerializeField] private GARRAREXImage m_ImgFill = default;
    [SerializeField] private RectTransform m_SegmentPrefab = default;
    [SerializeField] private RectTransform m_Parent = default;

    /// <summary>
    /// Markers from the last Initialise, kept so the next call can destroy them before it builds
    /// new ones.
    /// </summary>
    private readonly List<RectTransform> m_Segments = new List<RectTransform>(8);

    public RectTransform Rect => m_Rect;

    /// <summary>
    /// Create all the segments and position them accordingly
    /// </summary>
    public void Initialise(int segmentCount)
    {
        // Old markers are destroyed first so that calling Initialise again rebuilds the ring
        // instead of adding to it.
        for (int i = 0; i < m_Segments.Count; ++i)
        {
            Destroy(m_Segments[i].gameObject);
        }
        m_Segments.Clear();

        // A count of zero or less leaves the ring empty.
        if (segmentCount > 0)
        {
            //  The m_ImgFill must have:
            //     Image Type: Filled
            //     Fill Method: Radial 90
            float angle = m_ImgFill.fillOrigin switch
            {
                (int)Image.Origin90.BottomRight => 0.0f,
                (int)Image.Origin90.BottomLeft => 90.0f,
                (int)Image.Origin90.TopLeft => 180.0f,
                (int)Image.Origin90.TopRight => 270.0f,
                _ => 0.0f
            };

            // Each marker gets an equal share of the circle. With 4 segments and a BottomLeft
            // origin (start 90), the rotations are 90, 180, 270 and 360 degrees; an origin not
            // matched above starts at 0.
            float segmentDivision = 360.0f / segmentCount;

            for (int i = 0; i < segmentCount; ++i)
            {
                RectTransform segment = Instantiate(m_SegmentPrefab, m_Parent);
                segment.anchoredPosition = Vector2.zero;
                segment.localScale = Vector3.one;
                segment.gameObject.SetActive(true);
                // Rotation is only about Z, so each marker turns in the UI plane around its own
                // pivot.
                segment.localRotation = Quaternion.Euler(0, 0, angle + (segmentDivision * i));
                m_Segments.Add(segment);
            }
        }        
    }

    /// <summary>
    /// Which zero to one percent to be filled
    /// </summary>
    public void UpdateFill( float percent )
    {
        // The value is passed straight to the fill image; this method does no clamping of its own.
        m_ImgFill.fillAmount = percent;
    }
}
