/*
 * Spins the object about the world vertical axis through its own position at speed degrees per
 * second on physics steps.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
	public float speed;

	private Transform m_Transform;

	//---------------------
	void Awake()
	{
		m_Transform  = GetComponent<Transform>();
	}

	void FixedUpdate()
	{
		m_Transform.RotateAround(m_Transform.position, Vector3.up, speed * Time.fixedDeltaTime);
	}
}
