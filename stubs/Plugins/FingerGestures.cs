// Stand-in for the FingerGestures plug-in: a recognizer component turns Input touches into
// "OnTap" and "OnSwipe" messages to its own GameObject, after the GlobalTouchFilter lets them in.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class FingerGestures
{
    public enum SwipeDirection
    {
        Right, Left, Up, Down, UpperLeftDiagonal, UpperRightDiagonal, LowerRightDiagonal, LowerLeftDiagonal
    }

    public delegate bool GlobalTouchFilterDelegate(int fingerIndex, Vector2 position);

    public static event GlobalTouchFilterDelegate GlobalTouchFilter;

    /// True when every subscriber accepts the touch.
    internal static bool Accepts(int fingerIndex, Vector2 position)
    {
        if (GlobalTouchFilter == null) return true;
        foreach (GlobalTouchFilterDelegate filter in GlobalTouchFilter.GetInvocationList())
        {
            if (!filter(fingerIndex, position)) return false;
        }
        return true;
    }
}

public class TapGesture
{
}

public class SwipeGesture
{
    public FingerGestures.SwipeDirection Direction;
}

public class GestureRecognizer : MonoBehaviour
{
    /// A touch that ends closer than this to where it began is a tap, otherwise a swipe.
    public float swipeDistance = 50f;

    private readonly Dictionary<int, Vector2> starts = new Dictionary<int, Vector2>();

    void Update()
    {
        foreach (Touch touch in Input.touches)
        {
            int id = touch.fingerId;
            if (touch.phase == TouchPhase.Began)
            {
                // A refused touch is not remembered, so it is ignored until it ends.
                starts.Remove(id);
                if (FingerGestures.Accepts(id, touch.position)) starts[id] = touch.position;
            }
            else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                if (!starts.TryGetValue(id, out Vector2 start)) continue;
                starts.Remove(id);
                if (touch.phase == TouchPhase.Canceled) continue;

                Vector2 move = touch.position - start;
                if (move.magnitude < swipeDistance)
                {
                    gameObject.SendMessage("OnTap", new TapGesture(), SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    gameObject.SendMessage("OnSwipe", new SwipeGesture { Direction = DirectionOf(move) }, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    /// The 8-way direction of a move: 45° sectors centred on each direction, y grows upwards.
    public static FingerGestures.SwipeDirection DirectionOf(Vector2 move)
    {
        double angle = Math.Atan2(move.y, move.x) * 180.0 / Math.PI; // -180..180, 0 = right
        int sector = (int)Math.Floor(angle / 45.0 + 0.5);               // -4..4
        switch ((sector + 8) % 8)
        {
            case 0: return FingerGestures.SwipeDirection.Right;
            case 1: return FingerGestures.SwipeDirection.UpperRightDiagonal;
            case 2: return FingerGestures.SwipeDirection.Up;
            case 3: return FingerGestures.SwipeDirection.UpperLeftDiagonal;
            case 4: return FingerGestures.SwipeDirection.Left;
            case 5: return FingerGestures.SwipeDirection.LowerLeftDiagonal;
            case 6: return FingerGestures.SwipeDirection.Down;
            default: return FingerGestures.SwipeDirection.LowerRightDiagonal;
        }
    }
}
