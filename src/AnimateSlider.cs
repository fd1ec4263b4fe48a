/*
 * Drives a progress bar shader from a Downloader's progress, smoothing the shown value and hiding
 * the renderer when idle or complete.
 */
using UnityEngine;

public class AnimateSlider: MonoBehaviour {
	public Downloader _downloader;

	private float _oldValue = 0f;
	private MeshRenderer _renderer;

	void Awake() {
		_renderer = GetComponent<MeshRenderer>();
	}

	void Update() {
		float v = _downloader.GetProgress();

		_renderer.material.SetFloat("_WorkingFade", _downloader.IsDownloading() ? 1f : 0f);

		if (v <= 0f) {
			_oldValue = 0f;
		}

		if (v > 0 || _downloader.IsDownloading()) {
			if (v < 1f) {
				_renderer.enabled = true;

				// Closes 2% of the gap to real progress each frame, so from 0 toward 0.5 it shows
				// 0.01.
				float newValue = _oldValue + (v - _oldValue) * 0.02f;
				_renderer.material.SetFloat("_SliderValue", Mathf.Pow(newValue * 0.95f, 0.9f));
				_oldValue = newValue;

				return;
			}
		}

		_renderer.enabled = false;
	}
}
