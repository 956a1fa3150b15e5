// Stand-in for the camera's full-screen fade overlay (a MonoBehaviour on the camera): the overlay
// colour goes from its current colour to the new one over the duration, frame by frame.
using UnityEngine;

public class CameraFade : MonoBehaviour {
	public Color color = Color.clear;
	private Color from = Color.clear;
	private Color to = Color.clear;
	private float duration;
	private float time;

	public void StartFade (Color newColor, float duration) {
		from = color;
		to = newColor;
		this.duration = duration;
		time = 0;
	}

	void Update () {
		time += Time.deltaTime;
		float t = duration > 0 ? Mathf.Clamp (time / duration, 0, 1) : 1;
		color = new Color (from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
	}
}
