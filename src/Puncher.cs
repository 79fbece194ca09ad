/*
 * Breaks objects within reach: Punch overlaps one sphere per serialized collider against the punch
 * mask and sends Break to each hit.
 */
using UnityEngine;

public class Puncher : MonoBehaviour {

    [SerializeField]
    internal SphereCollider[] m_Colliders;
    [SerializeField]
    private LayerMask m_PunchMask;
    [SerializeField]
    private AudioSource m_PunchSource;

    public void Punch() {

        bool punched = false;

        for (int i = 0; i < m_Colliders.Length; i++) {
            // The collider centre is added to its world position without rotation or scale, and
            // the radius is used unscaled.
            Collider[] targets = Physics.OverlapSphere(m_Colliders[i].center + m_Colliders[i].transform.position, m_Colliders[i].radius, m_PunchMask.value);

            for (int j = 0; j < targets.Length; j++) {
                punched = true;
                targets[j].gameObject.SendMessage("Break", SendMessageOptions.DontRequireReceiver);
            }
        }

        // Sound and camera shake play once per punch, however many targets were hit.
        if (punched) {
            m_PunchSource.Play();
            GameCamera.instance.Shake();
        }
    }
}
