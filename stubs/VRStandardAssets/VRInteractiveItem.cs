// Stand-in for the VR sample utilities: an object that the gaze can be over and that can be clicked.
using System;
using UnityEngine;

namespace VRStandardAssets.Utils
{
	public class VRInteractiveItem : MonoBehaviour
	{
		public event Action OnClick;
		/// <summary>The gaze is over the item, at this point in the item's local space.</summary>
		public event Action<Vector3> OnOver2;

		public void Click()
		{
			if (OnClick != null)
			{
				OnClick();
			}
		}

		public void Over2(Vector3 localHit)
		{
			if (OnOver2 != null)
			{
				OnOver2(localHit);
			}
		}
	}
}
