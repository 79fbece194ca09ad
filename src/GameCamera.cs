/*
 * Exposes the scene's camera and passes a shake lasting m_ShakeTime seconds to the wired
 * ShakeBehaviour.
 */
using UnityEngine;

public class GameCamera : Singleton<GameCamera> {

    [SerializeField]
    internal Camera m_Camera;
    [SerializeField]
    private ShakeBehaviour m_ShakeBehaviour;
    [SerializeField]
    private float m_ShakeTime = 0.2f;

    public void Shake() {
        m_ShakeBehaviour.SetShake(m_ShakeTime);
    }
}
