/*
 * Handles gameplay input and pausing: a global touch filter ignores touches over UI, taps make the
 * monster punch, and left or right swipes, diagonals included, move it to that side. Setting
 * m_Paused freezes time and mutes audio on the next Update.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class Settings : MonoBehaviour
{
    internal static Settings s_Instance;

    internal bool m_Paused;
    private bool m_LastPaused;

    //-------------------------------
    void Awake()
    {
        s_Instance = this;
        Application.targetFrameRate = 60;
    }

    void OnEnable()
    {
        // Added while enabled and removed in OnDisable, so the static event never calls a disabled
        // component.
        FingerGestures.GlobalTouchFilter += GlobalTouchFilter;
    }

    void OnDisable()
    {
        FingerGestures.GlobalTouchFilter -= GlobalTouchFilter;
    }

    bool GlobalTouchFilter(int fingerIndex, Vector2 position)
    {
        // Returns false, rejecting the touch, when it lands over a UI element.
        return !(EventSystem.current && EventSystem.current.IsPointerOverGameObject(fingerIndex));
    }

    void OnTap(TapGesture gesture)
    {
        // Unlike swipes, taps are not blocked by m_Paused.
        Monster.instance.Punch();
    }

    void OnSwipe(SwipeGesture gesture)
    {
        ProcessMove(gesture.Direction);
    }

    void ProcessMove(FingerGestures.SwipeDirection direction)
    {

        if (m_Paused)
        {
            return;
        }

        // Up and down swipes match neither branch and are ignored.
        if (direction == FingerGestures.SwipeDirection.Left || direction == FingerGestures.SwipeDirection.LowerLeftDiagonal || direction == FingerGestures.SwipeDirection.UpperLeftDiagonal)
        {
            Monster.instance.Swap(Side.Left);

        }
        else if (direction == FingerGestures.SwipeDirection.Right || direction == FingerGestures.SwipeDirection.LowerRightDiagonal || direction == FingerGestures.SwipeDirection.UpperRightDiagonal)
        {
            Monster.instance.Swap(Side.Right);

        }

    }

    void Update()
    {
        // Time scale and volume are written only when the pause state changes, not every frame.
        if (m_LastPaused != m_Paused)
        {
            Time.timeScale = (m_Paused) ? 0.0f : 1.0f;
            AudioListener.volume = (m_Paused) ? 0.0f : 1.0f;
            m_LastPaused = m_Paused;
        }

        if (m_Paused)
        {
            return;
        }

    }
}
