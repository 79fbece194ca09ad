using System;

using UnityEngine;

/// <summary>
/// Turns the camera's special effect on only for the monsters listed for it.
/// </summary>
public class ActiveFX : MonoBehaviour {

    [SerializeField]
    private GameObject m_Effect;
    [SerializeField]
    private string[] m_Monsters;

    void Start() {
        CheckIfWeNeedToActivateSpecialShader();
    }

    public void CheckIfWeNeedToActivateSpecialShader() {
        m_Effect.SetActive(Array.IndexOf(m_Monsters, PlayerPrefs.GetString("Monster")) >= 0);
    }
}
