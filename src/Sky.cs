/*
 * Moves the camera background and fog colour along a gradient as the monster climbs, easing toward
 * the target each frame; the colour stops changing once the monster is dead or missing.
 */
using UnityEngine;

public class Sky : MonoBehaviour {

	public Camera gameCamera;
	public int maxFloor;
	public Gradient gradient;

	private float current = 0.0f;

    void LateUpdate()
    {
		if (!Monster.instance)
        {
            return;
        }

		if (!Monster.instance.m_Dead)
        {
			// Floor 25 with maxFloor 100 samples the gradient at 0.25; floors above maxFloor clamp
			// to 1.
			current = Mathf.Clamp01( (float) Monster.instance.currentFloor / maxFloor);
            // Only a small fraction of the gap is closed each frame, so colour changes fade in
            // gradually.
            Color color = Color.Lerp(gameCamera.backgroundColor, gradient.Evaluate(current), 0.1f * Time.smoothDeltaTime);
            gameCamera.backgroundColor = color;
            RenderSettings.fogColor = color;
        }        
    }
}
