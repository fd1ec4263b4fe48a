/*
 * When its VRInteractiveItem is clicked, logs a "WorldPlay" analytics event with the parent
 * Downloader's world directory, if one is found. It then zooms the camera blur toward the gaze
 * direction over 2 seconds and loads the scene named in _loadScene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayAction : MonoBehaviour 
{
	public string _loadScene;
	ZoomBlur		_zoomBlur;

	// Use this for initialization
	void Start()
	{
		_zoomBlur = Camera.main.GetComponent<ZoomBlur>();

		VRStandardAssets.Utils.VRInteractiveItem inter = GetComponent<VRStandardAssets.Utils.VRInteractiveItem>();
		inter.OnClick += LoadScene;


	}

	void LoadScene()
	{
		// log event of selecting World
		Downloader downloader = GetComponentInParent<Downloader>();
		if (downloader != null)
		{
			string eventName = "WorldPlay";
			Dictionary <string, object> parameters = new Dictionary <string, object> ();
			parameters.Add ("World", downloader._worldDirectory);
	        UnityEngine.Analytics.Analytics.CustomEvent(eventName, parameters);
		}

		StartCoroutine(ZoomLoadScene(2.0f));
	}

	IEnumerator ZoomLoadScene(float duration)
	{
		Vector3 zoomPoint = Camera.main.transform.forward;
		_zoomBlur.zoomWorldPoint = Camera.main.transform.position + zoomPoint;
		_zoomBlur.enabled = true;

		// t goes from 0 to 1 over duration seconds, so the blur intensity rises in a straight line
		// and reaches 1 just before the scene loads.
		for (float t = 0; t < 1.0f; t += Time.deltaTime / duration)
		{
			_zoomBlur.intensity = t;
			yield return null;
		}
		
		_zoomBlur.intensity = 1;

		UnityEngine.SceneManagement.SceneManager.LoadScene(_loadScene);
	}
}
