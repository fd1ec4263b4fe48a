/*
 * Animates shader parameters on every child MeshRenderer over _duration seconds. Each value is
 * eased with SmoothStep, and renderers are staggered by their index. The cycle restarts once twice
 * the duration has passed.
 */
using UnityEngine;

public class SplashAnimate : MonoBehaviour {

	MeshRenderer[] _renderer;
	float _startTime;
	public float _duration = 4.0f;

	void Awake ()
	{
		_renderer = transform.GetComponentsInChildren<MeshRenderer> ();
		_startTime = Time.time;
	}

	// Update is called once per frame
	void Update () 
	{
		// percent runs past 1. SmoothStep clamps it, so values hold their end state while percent
		// is between 1 and 2.
		float percent = (Time.time - _startTime) / _duration;
		float smoothPercent = Mathf.SmoothStep (0, 1, percent);
		// Scaling by 0.8 makes the phase finish later, at percent 1.25.
		float phasePercent = Mathf.SmoothStep (0, 1, percent*0.8f);

		for (int i = 0; i < _renderer.Length; i++) {
			// Later renderers start further back. Renderer 2, for example, starts at -30 and moves
			// to 0.
			_renderer [i].material.SetFloat ("_Pos", Mathf.Lerp (-20f - (i*5), 0, smoothPercent));
			_renderer [i].material.SetFloat ("_Length", Mathf.Lerp (5f, 2, smoothPercent));
			_renderer [i].material.SetFloat ("_Screw", Mathf.Lerp(0, 0.4f, smoothPercent));
			_renderer [i].material.SetFloat ("_Radius", Mathf.Lerp(4f, 4f, smoothPercent + 0.1f * i));
			_renderer [i].material.SetFloat ("_Bend", Mathf.Lerp(0.5f, 3.7f, smoothPercent));
			// Every renderer's phase moves forward by PI/2. Renderer 0 goes from -3PI/8 to PI/8.
			_renderer [i].material.SetFloat ("_Phase", Mathf.Lerp (Mathf.PI/8 + ( Mathf.PI/4 * (i-2)), Mathf.PI/8 + Mathf.PI / 4 * i, phasePercent));
		}

		// Resetting the start time replays the animation from its first state.
		if (percent >= 2)
			_startTime = Time.time;
	}
}
