// Stand-in for the InputTouches gesture library: the IT_Gesture events a script listens to and the
// methods the gesture detector (here: a host or test) calls to raise them.
using UnityEngine;

public class IT_Gesture
{
    public delegate void MultiTapHandler(Tap tap);
    public delegate void SwipeHandler(SwipeInfo sw);
    public delegate void DraggingStartHandler(DragInfo dragInfo);
    public delegate void DraggingHandler(DragInfo dragInfo);

    public static event MultiTapHandler onMultiTapE;
    public static event SwipeHandler onSwipeE;
    public static event DraggingStartHandler onDraggingStartE;
    public static event DraggingHandler onDraggingE;

    /// <summary>Raises onMultiTapE (a tap repeated tap.count times).</summary>
    public static void MultiTap(Tap tap) { onMultiTapE?.Invoke(tap); }

    public static void Swipe(SwipeInfo sw) { onSwipeE?.Invoke(sw); }

    public static void DraggingStart(DragInfo dragInfo) { onDraggingStartE?.Invoke(dragInfo); }

    public static void Dragging(DragInfo dragInfo) { onDraggingE?.Invoke(dragInfo); }
}

/// <summary>A tap gesture: where it was and how many taps in a row.</summary>
public class Tap
{
    public Vector2 pos;
    public int count = 1;

    public Tap() { }
    public Tap(Vector2 pos, int count) { this.pos = pos; this.count = count; }
}

/// <summary>A swipe gesture; angle in degrees, counter-clockwise from right (90 is up).</summary>
public class SwipeInfo
{
    public float angle;

    public SwipeInfo() { }
    public SwipeInfo(float angle) { this.angle = angle; }
}

/// <summary>A drag gesture at screen position pos.</summary>
public class DragInfo
{
    public Vector2 pos;

    public DragInfo() { }
    public DragInfo(Vector2 pos) { this.pos = pos; }
}
