/*
 * Reshapes and recolours a UI Graphic's mesh so that it shows a linear gradient with any number of
 * colour stops. ModifyMesh chooses a reference rect: the pixel-adjusted graphic rect, the bounds
 * of the vertices, or another RectTransform mapped into this one's local space. It scales every
 * vertex to 0–1 within that rect and collects the distinct x columns and y rows. It adds extra
 * columns or rows at each colour stop along the gradient axis, then rebuilds the mesh as a grid
 * and colours each vertex by projecting it onto the gradient line. Setters mark the vertices dirty
 * through Refresh, and while a custom bound rect is used in play mode a coroutine polls both
 * transforms every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LinearGradientMeshEffect : BaseMeshEffect
{
    public enum eDirection
    {
        Up,
        Down,
        Left,
        Right,
        TopLeft,
        BottomLeft,
        TopRight,
        BottomRight
    }

    public enum eBoundsOption
    {
        Default,
        Vertices,
        CustomRectTransform
    }

    /// <summary>
    /// Position is the place along the gradient, 0 at its start and 1 at its end; GetColor needs
    /// the stops in ascending order of Position.
    /// </summary>
    [System.Serializable]
    public struct ColourStop
    {
        public float Position;
        public Color Value;

        public ColourStop(float position, Color value)
        {
            Position = position;
            Value = value;
        }
    }

    [SerializeField] private eDirection m_Direction;
    [SerializeField] private ColourStop[] m_ColourStops = new ColourStop[] { new ColourStop(0, Color.black), new ColourStop(1, Color.white) };
    [SerializeField] private RectTransform m_CustomBoundsRT;
    [SerializeField] private eBoundsOption m_BoundsOption = eBoundsOption.Default;

    private RectTransform m_CachedRT;
    /// <summary>
    /// Handle of the polling coroutine; it is non-null only while RectChangeCheck is running.
    /// </summary>
    private Coroutine m_RTCheckCR;

    public eDirection Direction
    {
        get => m_Direction;
        set
        {
            if (m_Direction != value)
            {
                m_Direction = value;
                Refresh();
            }
        }
    }

    public eBoundsOption BoundsOption
    {
        get => m_BoundsOption;
        set
        {
            if (m_BoundsOption != value)
            {
                m_BoundsOption = value;
                Refresh();
                HandleRectChangeCheckCoroutine();
            }
        }
    }

    /// <summary>
    /// Assigning here neither sorts nor refreshes, so the mesh keeps its old colours until Refresh
    /// is called.
    /// </summary>
    public ColourStop[] ColourStops
    {
        get => m_ColourStops;
        set => m_ColourStops = value;
    }

    public RectTransform CustomBoundRect
    {
        get => m_CustomBoundsRT;
        set
        {
            if (m_CustomBoundsRT != value)
            {
                m_CustomBoundsRT = value;
                Refresh();
                HandleRectChangeCheckCoroutine();
            }
        }
    }

    /// <summary>
    /// Fetched from the graphic on first use and then kept.
    /// </summary>
    private RectTransform CachedRT
    {
        get
        {
            if (m_CachedRT == null)
            {
                m_CachedRT = graphic != null ? graphic.rectTransform : null;
            }

            return m_CachedRT;
        }
    }


    protected override void OnEnable()
    {
        base.OnEnable();

        // Polling is needed only for a custom bound rect, because changes to that other transform
        // do not reach OnRectTransformDimensionsChange.
        if (m_BoundsOption == eBoundsOption.CustomRectTransform && m_CustomBoundsRT != null)
        {
            m_RTCheckCR = StartCoroutine(RectChangeCheck());
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        
        if (m_RTCheckCR != null)
        {
            StopCoroutine(m_RTCheckCR);
            m_RTCheckCR = null;
        }
    }
	

    protected override void OnRectTransformDimensionsChange()
    {
        base.OnRectTransformDimensionsChange();

        // Update if resized with custom CustomBoundRect
        if (m_BoundsOption == eBoundsOption.CustomRectTransform && m_CustomBoundsRT != null && graphic != null)
        {
            graphic.SetVerticesDirty();
        }
    }
	
    /// <summary>
    /// Copies the stops into the existing array, reallocating only when the count differs, then
    /// sorts them so GetColor can rely on ascending order.
    /// </summary>
    public void SetColours(IList<ColourStop> colours)
    {
        if (m_ColourStops.Length != colours.Count)
        {
            m_ColourStops = new ColourStop[colours.Count];
        }

        for (int i = 0; i < colours.Count; ++i)
        {
            m_ColourStops[i] = colours[i];
        }

        SortColourStops();

        Refresh();
    }
	public void SetColours(IList<Color> colours)
    {
        if (m_ColourStops.Length != colours.Count)
        {
            m_ColourStops = new ColourStop[colours.Count];
        }

        for (int i = 0; i < colours.Count; ++i)
        {
            // Spreads the colours evenly; three colours get positions 0, 0.5 and 1.
            m_ColourStops[i] = new ColourStop((float)i / (colours.Count - 1), colours[i]);
        }

        SortColourStops();

        Refresh();
    }
	
	/// <summary>
	/// Positions are already ascending, so no sort is needed.
	/// </summary>
	public void SetColours(Color colour1, Color colour2)
    {
        if (m_ColourStops.Length != 2)
        {
            m_ColourStops = new ColourStop[2];
        }

		m_ColourStops[0] = new ColourStop(0, colour1);
		m_ColourStops[1] = new ColourStop(1, colour2);
		
        Refresh();
    }

    public void SetColours(Color colour1, Color colour2, Color colour3)
    {
        if (m_ColourStops.Length != 3)
        {
            m_ColourStops = new ColourStop[3];
        }

		m_ColourStops[0] = new ColourStop(0, colour1);
		m_ColourStops[1] = new ColourStop(0.5f, colour2);
		m_ColourStops[2] = new ColourStop(1, colour3);
		
        Refresh();
    }
	
    /// <summary>
    /// When both strings are empty the defaults are used; otherwise each string is parsed on its
    /// own and falls back to its own default if it cannot be read.
    /// </summary>
    public void SetColours(string htmlColourTop, string htmlColourBottom, Color defaultColourTop, Color defaultColourBottom)
    {
        if (string.IsNullOrEmpty(htmlColourTop) && string.IsNullOrEmpty(htmlColourBottom))
        {
            SetColours(defaultColourTop, defaultColourBottom);
            return;
        }

        Color colourTop = ColorUtility.TryParseHtmlString(htmlColourTop, out Color parsedColourTop) ? parsedColourTop : defaultColourTop;
        Color colourBottom = ColorUtility.TryParseHtmlString(htmlColourBottom, out Color parsedColourBottom) ? parsedColourBottom : defaultColourBottom;
        SetColours(colourTop, colourBottom);
    }

    public void Refresh()
    {
        if (graphic != null)
        {
            graphic.SetVerticesDirty();
        }
    }
	
    public override void ModifyMesh(VertexHelper vh)
    {
        if (!enabled || m_ColourStops == null)
            return;


        UIVertex vert = new UIVertex();

        Rect rect;

        switch (m_BoundsOption)
        {
            // The first vertex starts a zero-size box, so the point (0,0) is not included unless a
            // vertex lies there.
            case eBoundsOption.Vertices:
                Bounds vertBounds = new Bounds();
                for (int i = 0; i < vh.currentVertCount; ++i)
                {
                    vh.PopulateUIVertex(ref vert, i);
                    if (i == 0) vertBounds = new Bounds(vert.position, Vector3.zero);
                    else vertBounds.Encapsulate(vert.position);
                }
                rect = new Rect(vertBounds.min, vertBounds.size);
                break;

            // The other rect's bottom-left corner and size are taken to world space and back into
            // this graphic's local space, so the gradient spans that rect even under different
            // parents or scales.
            case eBoundsOption.CustomRectTransform:
                if (m_CustomBoundsRT != null)
                {
                    rect = m_CustomBoundsRT.rect;
                    Vector3 pointLs = m_CustomBoundsRT.TransformPoint(rect.min);
                    pointLs = CachedRT.InverseTransformPoint(pointLs);

                    Vector3 vectorLs = m_CustomBoundsRT.TransformVector(rect.size);
                    vectorLs = CachedRT.InverseTransformVector(vectorLs);

                    rect = new Rect(pointLs, vectorLs);
                }
                else
                {
                    rect = CachedRT.rect;
                }
                break;

            default:
                rect = graphic.GetPixelAdjustedRect();
                break;
        }


        // The matrix maps a 0–1 point so that its x is 0 at the gradient start and 1 at its end.
        Matrix4x4 matrix = GetLinearGradientMatrix(GetPoint(m_Direction, true), GetPoint(m_Direction, false));

        // The scratch lists are static and shared by all instances, so they must be cleared before
        // each build.
        m_UVx.Clear();
        m_UVy.Clear();
        for (int v = 0; v < vh.currentVertCount; ++v)
        {
            vh.PopulateUIVertex(ref vert, v);
            Vector3 position = vert.position;
            // Example: for a rect starting at x = -50 with width 100, a vertex at x = 0 gets 0.5.
            Vector2 pos = TransformPoint(rect, position);

            // Columns and rows are de-duplicated by scaled coordinate. Each entry keeps the local
            // position, the scaled coordinate and the UV coordinate.
            if (!ContainsPosition(m_UVx, pos.x))
            {
                m_UVx.Add(new VertStop(position.x, pos.x, vert.uv0.x));
            }

            if (!ContainsPosition(m_UVy, pos.y))
            {
                m_UVy.Add(new VertStop(position.y, pos.y, vert.uv0.y));
            }
        }

        // The tint for the whole rebuilt mesh is taken from the last vertex read by the loop
        // above.
        Color32 vertexColor = vert.color;

        for (int i = 0; i < m_ColourStops.Length; i++)
        {
            ColourStop colourStop = m_ColourStops[i];
            
            // Left/right gradients split columns, up/down split rows, and diagonals split both, so
            // each stop gets a grid line where the colour changes slope.
            if (IsHorizontal(m_Direction) || IsDiagonal(m_Direction))
            {
                AddRelativePosition(m_UVx, colourStop.Position);
            }

            if (IsVertical(m_Direction) || IsDiagonal(m_Direction))
            {
                AddRelativePosition(m_UVy, colourStop.Position);
            }
        }

        // The new vertices form a grid in which the vertex for column x and row y has index y *
        // columnCount + x.
        vh.Clear();
        for (int y = 0; y < m_UVy.Count; y++)
        {
            for (int x = 0; x < m_UVx.Count; x++)
            {
                vert.position = new Vector2(m_UVx[x].Position, m_UVy[y].Position);
                vert.color = vertexColor * GetColor(matrix, new Vector2(m_UVx[x].RelativePosition, m_UVy[y].RelativePosition), m_ColourStops);
                vert.uv0 = new Vector2(m_UVx[x].Value, m_UVy[y].Value);
                vh.AddVert(vert);
            }
        }

        // Each cell becomes two triangles; with 3 columns, cell (0,0) uses i = 0, i0 = 3 (row
        // above) and i1 = 4.
        for (int y = 0; y < m_UVy.Count - 1; ++y)
        {
            for (int x = 0; x < m_UVx.Count - 1; ++x)
            {
                int i = y * m_UVx.Count + x;

                int i0 = i + m_UVx.Count;
                int i1 = i + m_UVx.Count + 1;

                // For TopLeft and BottomRight the cell is split along its other diagonal. In both
                // branches, the shared edge runs parallel to the lines of equal colour.
                if(m_Direction == eDirection.TopLeft || m_Direction == eDirection.BottomRight)
                {
                    vh.AddTriangle(i0, i1, i);
                    vh.AddTriangle(i + 1, i, i1);
                }
                else
                {
                    vh.AddTriangle(i, i + 1, i0);
                    vh.AddTriangle(i0, i1, i + 1);
                }
            }
        }
    }

    /// <summary>
    /// Maps a point to 0–1 inside rect on each axis.
    /// </summary>
    private Vector2 TransformPoint(Rect rect, Vector2 point)
    {
        point.x = (point.x - rect.xMin) / rect.width;
        point.y = (point.y - rect.yMin) / rect.height;
        return point;
    }
    public void SortColourStops()
    {
        System.Array.Sort(m_ColourStops, (c1, c2) => c1.Position.CompareTo(c2.Position));
    }
    /// <summary>
    /// Evenly respaces the existing colours, keeping their order; it does not Refresh.
    /// </summary>
    public void ResetColourStops()
    {
        for (int i = 0; i < m_ColourStops.Length; i++)
        {
            m_ColourStops[i] = new ColourStop((float)i / (m_ColourStops.Length - 1), m_ColourStops[i].Value);
        }
    }

    /// <summary>
    /// Projects the point onto the gradient axis and clamps before the first stop and after the
    /// last. Otherwise it finds the first stop at or past the point and blends with the one before.
    /// Example: stops black 0, red 0.5, white 1 and projection 0.75 give i = 2 and lerp 0.5 between
    /// red and white.
    /// </summary>
    private static Color GetColor(Matrix4x4 matrix, Vector2 point, ColourStop[] colorStops)
    {
        float mulPoint = matrix.MultiplyPoint(point).x;

        if (mulPoint <= colorStops[0].Position) return colorStops[0].Value;
        if (mulPoint >= colorStops[colorStops.Length - 1].Position) return colorStops[colorStops.Length - 1].Value;

        int i = 1;
        for (; i < colorStops.Length && colorStops[i].Position < mulPoint; i++) { }

        ColourStop c0 = colorStops[i - 1];
        ColourStop c1 = colorStops[i];

        float lerp = (mulPoint - c0.Position) / (c1.Position - c0.Position);

        return Color.Lerp(c0.Value, c1.Value, lerp);
    }

    /// <summary>
    /// Returns the gradient's start or end in 0–1 rect space; each direction names where the
    /// gradient heads. Up runs (0.5,0) to (0.5,1), and BottomLeft runs (1,1) to (0,0).
    /// </summary>
    private static Vector2 GetPoint(eDirection direction, bool start)
    {
        switch (direction)
        {
            case eDirection.Up:
                return new Vector2(0.5f, start ? 0 : 1);
            case eDirection.Down:
                return new Vector2(0.5f, start ? 1 : 0);
            case eDirection.Left:
                return new Vector2(start ? 1 : 0, 0.5f);
            case eDirection.Right:
                return new Vector2(start ? 0 : 1, 0.5f);

            default:
                bool top = start == (direction == eDirection.BottomLeft || direction == eDirection.BottomRight);
                bool left = start == (direction == eDirection.TopLeft || direction == eDirection.BottomLeft);

                return new Vector2(left ? 1 : 0, top ? 1 : 0);
        }
    }

    /// <summary>
    /// Translates start to the origin, scales by 1/length so end is at distance 1, and rotates the
    /// direction onto +x. Example Up: diff (0,1), theta 90, rotation -90; the end (0.5,1) goes to
    /// (0,1), then to (1,0). A diagonal has length √2, so its scale is about 0.707.
    /// </summary>
    private static Matrix4x4 GetLinearGradientMatrix(Vector2 start, Vector2 end)
    {
        Vector2 diff = end - start;
        float theta = Vector2.Angle(diff, Vector2.right);

        Quaternion rotation = Quaternion.Euler(0, 0, diff.y < 0 ? theta : -theta);
        float localScale = 1 / diff.magnitude;

        return Matrix4x4.Rotate(rotation) * Matrix4x4.Scale(new Vector3(localScale, localScale, 1)) * Matrix4x4.Translate(-start);
    }

    /// <summary>
    /// Compares scaled coordinates with Mathf.Approximately, so near-equal values count as
    /// duplicates.
    /// </summary>
    private static bool ContainsPosition(List<VertStop> list, float position)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (Mathf.Approximately(list[i].RelativePosition, position))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Inserts a new column or row between the two neighbours that bracket relPosition,
    /// interpolating its local position and UV linearly. Nothing is added if the value already
    /// exists or lies outside the list's range. Example: neighbours at 0 and 1 with local x -50 and
    /// 50 and a stop at 0.25 give x = -25.
    /// </summary>
    private static void AddRelativePosition(List<VertStop> list, float relPosition)
    {
        if (ContainsPosition(list, relPosition))
            return;

        for (int i = 0; i < list.Count - 1; i++)
        {
            float relA = list[i].RelativePosition;
            float relB = list[i + 1].RelativePosition;

            if (relA < relPosition && relPosition < relB)
            {
                float t = (relPosition - relA) / (relB - relA);

                float posValue = Mathf.Lerp(list[i].Value, list[i + 1].Value, t);
                float posPosition = Mathf.Lerp(list[i].Position, list[i + 1].Position, t);

                list.Insert(i + 1, new VertStop(posPosition, relPosition, posValue));
                return;
            }
        }
    }

    public static bool IsHorizontal(eDirection direction)
    {
        return direction == eDirection.Left || direction == eDirection.Right;
    }
    public static bool IsVertical(eDirection direction)
    {
        return direction == eDirection.Up || direction == eDirection.Down;
    }
    public static bool IsDiagonal(eDirection direction)
    {
        // Relies on enum order: TopLeft and every value declared after it are diagonal.
        return direction >= eDirection.TopLeft;
    }

    /// <summary>
    /// Only acts in play mode on an active object. It starts polling when a custom bound rect is
    /// set and stops it otherwise.
    /// </summary>
    private void HandleRectChangeCheckCoroutine()
    {
        if (!Application.isPlaying || !gameObject.activeInHierarchy) return;

        if (m_BoundsOption == eBoundsOption.CustomRectTransform && m_CustomBoundsRT != null)
        {
            if(m_RTCheckCR == null)
            {
                m_RTCheckCR = StartCoroutine(RectChangeCheck());
            }
        }
        else
        {
            if (m_RTCheckCR != null)
            {
                StopCoroutine(m_RTCheckCR);
            }
            m_RTCheckCR = null;
        }
    }

    /// <summary>
    /// Runs every frame until stopped. It clears both hasChanged flags after refreshing, so the
    /// next move or resize is detected again.
    /// </summary>
    private IEnumerator RectChangeCheck()
    {
        while (true)
        {
            if(CachedRT.hasChanged || (m_CustomBoundsRT != null && m_CustomBoundsRT.hasChanged))
            {
                Refresh();
                CachedRT.hasChanged = false;
                if (m_CustomBoundsRT != null) m_CustomBoundsRT.hasChanged = false;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Position is the local coordinate, RelativePosition the 0–1 coordinate within the reference
    /// rect, and Value the UV coordinate on that axis.
    /// </summary>
    [System.Serializable]
    private struct VertStop
    {
        public float Position;
        public float RelativePosition;
        public float Value;
            
        public VertStop(float position, float relativePosition, float value)
        {
            Position = position;
            RelativePosition = relativePosition;
            Value = value;
        }
    }

    private static readonly List<VertStop> m_UVx = new List<VertStop>(4);
    private static readonly List<VertStop> m_UVy = new List<VertStop>(4);
}
