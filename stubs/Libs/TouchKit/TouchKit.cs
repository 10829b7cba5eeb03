// Stand-in for TouchKit (prime31's gesture recognizers, global namespace): the swipe recognizer's boundary and the
// direction of its last completed swipe, which the game's drag-press component (UIDragPressTK) reads.
using System;
using UnityEngine;

[Flags]
public enum TKSwipeDirection
{
    Left = 1 << 0,
    Right = 1 << 1,
    Up = 1 << 2,
    Down = 1 << 3,
    UpLeft = 1 << 4,
    DownLeft = 1 << 5,
    UpRight = 1 << 6,
    DownRight = 1 << 7,
    Horizontal = Left | Right,
    Vertical = Up | Down,
    Cardinal = Horizontal | Vertical,
    DiagonalUp = UpLeft | UpRight,
    DiagonalDown = DownLeft | DownRight,
    DiagonalLeft = UpLeft | DownLeft,
    DiagonalRight = UpRight | DownRight,
    Diagonal = DiagonalUp | DiagonalDown,
    RightSide = Right | DiagonalRight,
    LeftSide = Left | DiagonalLeft,
    TopSide = Up | DiagonalUp,
    BottomSide = Down | DiagonalDown,
    All = Horizontal | Vertical | Diagonal
}

/// <summary>A screen rectangle (x, y from the bottom left, in points).</summary>
public struct TKRect
{
    public float x;
    public float y;
    public float width;
    public float height;

    public TKRect(float x, float y, float width, float height)
    {
        this.x = x;
        this.y = y;
        this.width = width;
        this.height = height;
    }

    public bool contains(Vector2 point) => point.x >= x && point.x <= x + width && point.y >= y && point.y <= y + height;
}

/// <summary>Recognizes a swipe: a touch that travels at least the minimum distance within the maximum time, inside the boundary.</summary>
public class TKSwipeRecognizer
{
    public TKRect? boundaryFrame;
    public float timeToSwipe = 0.5f;
    public TKSwipeDirection completedSwipeDirection { get; private set; }
    public Vector2 startPoint { get; private set; }
    public Vector2 endPoint { get; private set; }
    public float swipeVelocity { get; private set; }
    public event Action<TKSwipeRecognizer> gestureRecognizedEvent;

    readonly float m_MinimumDistance;
    readonly TKSwipeDirection m_Directions;

    public TKSwipeRecognizer() : this(TKSwipeDirection.All, 2f) { }

    public TKSwipeRecognizer(float minimumDistanceCm) : this(TKSwipeDirection.All, minimumDistanceCm) { }

    public TKSwipeRecognizer(TKSwipeDirection directions, float minimumDistanceCm = 2f)
    {
        m_Directions = directions;
        m_MinimumDistance = minimumDistanceCm * 40f;
    }

    /// <summary>Judges one touch from start to end over duration seconds; true (and the event) when it is a swipe in an allowed direction.</summary>
    public bool Recognize(Vector2 start, Vector2 end, float duration)
    {
        if (boundaryFrame.HasValue && !boundaryFrame.Value.contains(start)) return false;
        Vector2 d = end - start;
        if (duration > timeToSwipe || d.magnitude < m_MinimumDistance) return false;
        TKSwipeDirection dir = Mathf.Abs(d.x) >= Mathf.Abs(d.y) ? (d.x < 0f ? TKSwipeDirection.Left : TKSwipeDirection.Right) : (d.y < 0f ? TKSwipeDirection.Down : TKSwipeDirection.Up);
        if ((m_Directions & dir) == 0) return false;
        startPoint = start;
        endPoint = end;
        swipeVelocity = duration > 0f ? d.magnitude / duration : 0f;
        completedSwipeDirection = dir;
        gestureRecognizedEvent?.Invoke(this);
        return true;
    }
}
