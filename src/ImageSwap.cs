/*
 * Adds each frame's time and, once the total reaches the interval, moves to the next sprite and
 * wraps back to the first after the last. The interval is subtracted instead of the total being
 * zeroed, so leftover time carries over and the swaps keep a steady beat. ResetTime restarts at
 * the first sprite.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Cycles its Image through the sprites, one every m_Interval seconds.
/// </summary>
public class ImageSwap : MonoBehaviour {

    [SerializeField]
    private Sprite[] m_Sprites;
    [SerializeField]
    private float m_Interval = 0.5f;

    private Image m_Image;
    private int m_Index;
    private float m_Time;

    void Awake() {
        m_Image = GetComponent<Image>();
    }

    void Update() {
        m_Time += Time.deltaTime;

        if (m_Time >= m_Interval) {
            m_Time -= m_Interval;
            m_Index = (m_Index + 1) % m_Sprites.Length;
            m_Image.sprite = m_Sprites[m_Index];
        }
    }

    public void ResetTime() {
        m_Time = 0.0f;
        m_Index = 0;
        m_Image.sprite = m_Sprites[0];
    }
}
