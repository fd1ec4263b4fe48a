using UnityEngine;
using UnityEngine.VR;

namespace VRStandardAssets.Utils
{
	public class VRDeviceManager : MonoBehaviour
	{
		// This class is a singleton, need to make sure there is only one in the scene
		private static VRDeviceManager s_Instance;

		[SerializeField]
		private float m_RenderScale = 1.4f;  // Improves quality of render


		public static VRDeviceManager Instance
		{
			get
			{
				// Found lazily. With none in the scene, Find returns null and the next line
				// throws.
				if (s_Instance == null)
				{
					s_Instance = FindObjectOfType<VRDeviceManager>();
					DontDestroyOnLoad (s_Instance.gameObject);
				}
				return s_Instance;
			}
		}

		private void Awake()
		{
			if (s_Instance == null) {
				s_Instance = this;
				// Keeping the component keeps its root GameObject alive across scene loads.
				DontDestroyOnLoad (this);
			} else {
				if (this != s_Instance) {
					// A duplicate destroys its whole object, but SetupVR still runs for this call.
					Destroy (this.gameObject);
				}
			}
			SetupVR ();
		}

		// Default VR specific settings
		private void SetupVR()
		{
			VRSettings.enabled = true;
		}
	}
}
