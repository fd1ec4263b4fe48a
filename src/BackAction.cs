/*
 * Switches the pane controller to the configured pane when this item is clicked in VR or Escape is
 * released.
 */
using VRStandardAssets.Utils;

using UnityEngine;

public class BackAction: MonoBehaviour {
	public PaneController _paneController;
	public PaneController.Mode _pane;

	void Start () {
		VRInteractiveItem interactiveItem = GetComponent<VRInteractiveItem>();
		interactiveItem.OnClick += Click;
	}

	void Update() {
		if (Input.GetKeyUp(KeyCode.Escape)) {
			Click();
		}
	}

	void Click() {
		_paneController.SetMode(_pane);
	}
}
