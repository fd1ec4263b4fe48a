/*
 * Turns Unity's global logger on or off from the _disabled toggle when the object wakes.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

public class LogDisable : MonoBehaviour {
    public bool _disabled;

	// Use this for initialization
	void Awake () {
        Debug.logger.logEnabled = !_disabled;
        Debug.Log("Logging enabled");
	}
   
}
