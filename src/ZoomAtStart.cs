/*
 * On start, turns on the main camera's ZoomBlur, aimed at a point given in camera space. It holds
 * full intensity for _preDuration seconds, fades linearly to zero over _duration seconds, then
 * disables the blur.
 */
using UnityEngine;
using System.Collections;

public class ZoomAtStart : MonoBehaviour {

	private ZoomBlur _zoomBlur;
	public float _preDuration;
	public float _duration;
	public Vector3 _zoomPointInCam;

	// Use this for initialization
	void Start() 
	{
		_zoomBlur = Camera.main.GetComponent<ZoomBlur> ();
		StartCoroutine (ZoomOut (_preDuration, _duration, _zoomPointInCam));
	}

	IEnumerator ZoomOut(float preDuration, float duration, Vector3 zoomPointInCam)
	{
		// Converts the camera-local point to world space, where ZoomBlur projects it back to the
		// screen.
		_zoomBlur.zoomWorldPoint = Camera.main.transform.TransformPoint (zoomPointInCam);
		_zoomBlur.enabled = true;

		// t grows by frame time over the duration. A duration of 2 at 60 fps takes about 120
		// frames.
		for( var t = 0.0f; t <= 1.0; t += Time.deltaTime / preDuration) {
			_zoomBlur.intensity = 1.0f;
			yield return null;
		}

		for( var t = 0.0f; t <= 1.0; t += Time.deltaTime / duration) {
			float inverseT = 1.0f - t;
			_zoomBlur.intensity = inverseT;
			yield return null;
		}

		// The last loop step can leave a small positive intensity, so it is set to exactly zero
		// before disabling.
		_zoomBlur.intensity = 0.0f;
		_zoomBlur.enabled = false;		
	}
}
