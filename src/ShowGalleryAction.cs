/*
 * Swaps one object for another when the attached VRInteractiveItem is clicked. It hides Hide, puts
 * SphericalTexture on Show's material if one is set, and tells Show's ExitSphere to return to
 * Hide.
 */
using UnityEngine;
using VRStandardAssets.Utils;

public class ShowGalleryAction : MonoBehaviour {
    
	public GameObject Show;
	public GameObject Hide;
	public Texture2D SphericalTexture;

	// Use this for initialization
	void Start () 
	{
		// Without both targets no click handler is registered, so clicking does nothing.
		if (Show == null || Hide == null)
			return;
		VRInteractiveItem vrItem = GetComponent<VRInteractiveItem> ();
		vrItem.OnClick += ShowSphere;
	}

	void ShowSphere()
	{
		Hide.gameObject.SetActive (false);
		if (SphericalTexture != null) {
			Show.gameObject.GetComponent<Renderer> ().material.SetTexture ("_MainTex", SphericalTexture);
		}

		// Passing true also searches inactive children, which matters because Show is still
		// inactive here.
		ExitSphere exitSphere = Show.GetComponentInChildren<ExitSphere> (true);
		exitSphere.ReturnMenu = Hide;

		Show.gameObject.SetActive (true);
	}

}
