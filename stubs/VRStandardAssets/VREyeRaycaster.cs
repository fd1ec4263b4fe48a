// Stand-in for the VR sample utilities: the gaze raycaster on a camera. Each frame it casts a ray along the
// camera's forward; the VRInteractiveItem hit is told the gaze is over it, and a tap (mouse button 0 released) clicks it.
using UnityEngine;

namespace VRStandardAssets.Utils
{
	public class VREyeRaycaster : MonoBehaviour
	{
		void Update()
		{
			RaycastHit hit;
			if (!Physics.Raycast(transform.position, transform.forward, out hit))
			{
				return;
			}
			VRInteractiveItem item = hit.collider.GetComponent<VRInteractiveItem>();
			if (item == null)
			{
				return;
			}
			item.Over2(hit.collider.transform.InverseTransformPoint(hit.point));
			if (Input.GetMouseButtonUp(0))
			{
				item.Click();
			}
		}
	}
}
