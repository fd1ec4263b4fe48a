/*
 * A click on this item hides the PhotoSphere and shows the return menu.
 */
using UnityEngine;
using VRStandardAssets.Utils;

public class ExitSphere : MonoBehaviour
{
	/// <summary>
	/// Hidden from the Inspector, so it must be set from code before a click.
	/// </summary>
	[HideInInspector]
	public GameObject ReturnMenu;

	GameObject Sphere;

	void Start()
	{
		Sphere = GameObject.Find("PhotoSphere");

		VRInteractiveItem interactionItem = GetComponent<VRInteractiveItem>();
		interactionItem.OnClick += HideSphere;
	}

	void HideSphere()
	{
		Sphere.gameObject.SetActive( false );
		ReturnMenu.gameObject.SetActive(true);
	}
}
