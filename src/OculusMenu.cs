/*
 * Gathers the PaneController components under all "Postcard"-tagged objects at Start. When Escape
 * is released, it asks the Oculus platform UI to confirm quitting, but only if every pane is in
 * Mode.None.
 */
using UnityEngine;
using System.Collections.Generic;

public class OculusMenu : MonoBehaviour
{
	private List<PaneController>	_panes = new List<PaneController>();

	void Start()
	{
		// get all the Postcard prefabs				
		GameObject[] postcards = GameObject.FindGameObjectsWithTag("Postcard");

		// get all the panes associated with all the Postcards
		foreach (GameObject postcard in postcards)
		{
			PaneController[] postcardPanes = postcard.GetComponentsInChildren<PaneController>();
			foreach (PaneController pane in postcardPanes)
			{
				_panes.Add(pane);
			}
		}
	}
	
	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			bool allPanesInactive = true;
			foreach (PaneController controller in _panes)
			{
				// After any pane reports a mode other than None, the result stays false; with no
				// panes, it stays true.
				allPanesInactive &= (controller.GetMode() == PaneController.Mode.None);
			}

			if (allPanesInactive)
			{
				Debug.Log("OVRManager.PlatformUIConfirmQuit()");
				OVRManager.PlatformUIConfirmQuit();
			}
		}
	}
}
