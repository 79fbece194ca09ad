/*
 * Jitters the object around the local position it had when enabled while shake counts down, then
 * puts it back.
 */
using UnityEngine;

public class ShakeBehaviour : MonoBehaviour
{
	private Transform m_Transform;

	public float shake = 0;
	public float shakeAmount = 0.7f; 
	public float decreaseFactor = 1.0f; 

	private Vector3 originalPos;

	void Awake()
	{ 
		if(m_Transform == null)
		{
			m_Transform = GetComponent<Transform>();
		}			
	}

	void OnEnable()
	{
		// Captured on every enable, so the rest position is wherever the object sits at that
		// moment.
		originalPos = m_Transform.localPosition;
	}

	public void SetShake(float newShake)
	{
		shake = newShake;
	}

	void Update()
	{
		if (shake > 0)
		{
			m_Transform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
			// Shake 0.5 with decreaseFactor 1 lasts about half a second, each frame offset by up
			// to shakeAmount; once idle, the position is pinned to originalPos every frame.
			shake -= Time.deltaTime * decreaseFactor;
		}
		else
		{
			shake = 0.0f;
			m_Transform.localPosition = originalPos;
		}

	}
}
