// Stand-in for the headset's OVRManager: the component on the app's OVRManager object. The platform's quit
// confirmation is not rebuilt: asking for it is logged.
using UnityEngine;

public class OVRManager : MonoBehaviour
{
	public static void PlatformUIConfirmQuit()
	{
		Debug.Log("OVRManager: quit confirmation shown");
	}
}
