/*
 * Describes one optional scene decoration: a serialized object, a 0 to 1 chance of appearing and
 * two materials. TryActivate rolls the chance, Disable hides it, and SetHighscoreMarker shows it
 * with the highscore material.
 */
using System;

using UnityEngine;

[Serializable]
public class Prop {
    [SerializeField]
    private GameObject m_GameObject;
    [SerializeField]
    [Range(0, 1)]
    private float m_Rate;
    [SerializeField]
    private Material m_NormalMaterial;
    [SerializeField]
    private Material m_HighscoreMaterial;
    public GameObject gameObject {
        get {
            return m_GameObject;
        }
    }

    public bool TryActivate() {
        // Random.value can return both 0 and 1, so rate 1 always succeeds and rate 0.3 succeeds on
        // rolls of 0.3 or below; it returns true even when no object is set.
        if (UnityEngine.Random.value <= m_Rate) {
            if (m_GameObject) {
                m_GameObject.SetActive(true);
            }
            return true;
        }
        return false;
    }

    public void Disable() {
        if (m_GameObject) {
            Renderer renderer = m_GameObject.GetComponent<Renderer>();
            if (renderer) {
                // The normal material is restored before hiding, so a later TryActivate shows no
                // leftover highscore material.
                renderer.material = m_NormalMaterial;
            }
            m_GameObject.SetActive(false);
        }
    }

    public void SetHighscoreMarker() {
        if (m_GameObject) {
            m_GameObject.SetActive(true);
            Renderer renderer = m_GameObject.GetComponent<Renderer>();
            if (renderer) {
                renderer.material = m_HighscoreMaterial;
            }
        }
    }
}
