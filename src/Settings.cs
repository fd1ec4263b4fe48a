/*
 * Keeps scene-wide display settings in the static Instance, which Awake assigns. Awake also raises
 * the VR render scale on tall screens, recenters tracking and builds VideoDirectory from the
 * persistent data path and _siteName.
 */
using UnityEngine;

public class Settings : MonoBehaviour {

	public static Settings Instance;
	/// <summary>
	/// Not serialized, so Awake always computes it and never takes it from the inspector.
	/// </summary>
	[System.NonSerialized]
	public string VideoDirectory;
    public Color _markerColor = new Color(0.1f, 0.45f, 1.0f);
    public Color _markerColorHighlite = Color.blue;
    public Color _markerColorVisited = new Color( 0.45f, 0.32f, 0.6f );
	public string _siteName = "no name assigned";
    public float _cameraSphereScale = 0.01f;
        
    void Awake()
	{
		// A second instance logs an error but still replaces Instance, so the last one to wake
		// wins.
		if (Instance != null) {
			Debug.LogError ("Multiple settings scripts found");
		}
		Instance = this;
		// We only do this on larger screens
		if (Screen.height > 1080)
			UnityEngine.VR.VRSettings.renderScale = 1.4f;
		UnityEngine.VR.InputTracking.Recenter ();

		VideoDirectory = "file://" + Application.persistentDataPath + "/" + _siteName + "/";
	}
}
