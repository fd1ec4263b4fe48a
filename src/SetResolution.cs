using UnityEngine;
using UnityEngine.VR;

/// <summary>
/// Set resolution of eye buffer if device is so capable (Samsung S7, S6, Note5)
/// </summary>

public class SetResolution : MonoBehaviour 
{
	// Use this for initialization
	void Awake()
	{
		// Only screens taller than 1080 pixels get a larger eye buffer.
		if (Screen.height > 1080)
		{
			VRSettings.renderScale = 1.4f;
		}
	}
}
