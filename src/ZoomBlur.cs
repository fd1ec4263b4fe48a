/*
 * Image effect that renders the camera image into a half-resolution texture through the
 * Hidden/ZoomBlur shader, zooming toward zoomWorldPoint by an amount set by intensity, then copies
 * it to the output. ExecuteInEditMode makes it run in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ZoomBlur : MonoBehaviour {

	public Transform zoomTarget;
	public float intensity = 0.0f;
	public Vector3 zoomWorldPoint;
	/// <summary>
	/// Awake replaces this with a new material built from the shader, so a material set in the
	/// inspector is overwritten.
	/// </summary>
	public Material material;

	private Vector4 _madd;

	void Awake()
	{
		Shader shader = Shader.Find ("Hidden/ZoomBlur");
		if (shader == null) {
			Debug.LogError ("No shader found -------------------------------------");
		}
		material = new Material (shader);
	}

	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		// At zero intensity the image is copied unchanged.
		if (intensity == 0) {
			Graphics.Blit (source, destination);

			Debug.Log ("OnRenderImage bliting, please consider disabling this script instead");
			return;
		}

		// Both grow with intensity cubed. At 1, _amp is 10/8 = 1.25 and _white is 1. At 0.5, _amp
		// is about 1.33/8 ≈ 0.17.
		material.SetFloat ("_amp", Mathf.Pow (10f, intensity * intensity * intensity) / 8f);
		material.SetFloat ("_white", intensity * intensity * intensity);

		// Integer halving, so a 1920x1080 source gives 960x540.
		var width = source.width / 2;
		var height = source.height / 2;

		var temporaryTexture = RenderTexture.GetTemporary (width, height);
		// x and y become 0–1 screen fractions, and z stays the depth in front of the camera.
		var position = Camera.main.WorldToScreenPoint (zoomWorldPoint);
		position.x /= Camera.main.pixelWidth;
		position.y /= Camera.main.pixelHeight;
		// The window size is the near plane over depth, made positive and capped at 1. A near
		// plane of 0.3 and a depth of 3 give 0.1, a smaller window and so a stronger zoom.
		var near = Camera.main.nearClipPlane / position.z;
		var nearPos = near < 0 ? -near : near;
		nearPos = Mathf.Min(1, nearPos);
		// When the point is behind the camera (negative z), x and y are mirrored before being
		// clamped to 0–1.
		var w = Mathf.Clamp01(position.z >= 0 ? position.x : (1 - position.x));
		var h = Mathf.Clamp01(position.z >= 0 ? position.y : (1 - position.y));
		// Scales by nearPos and centres the window on the zoom point. With nearPos = 0.5 and
		// w = 0.5, the range 0–1 maps to 0.25–0.75.
		_madd = new Vector4(nearPos, nearPos, w - nearPos / 2, h - nearPos / 2);
		// Both start as identity (1,1,0,0) at intensity 0. Lerp clamps, so multiplyAdd2 reaches _madd at
		// intensity ≈ 0.94.
		Vector4 multiplyAdd = Vector4.Lerp (new Vector4(1, 1, 0, 0), _madd, intensity * intensity);
		Vector4 multiplyAdd2 = Vector4.Lerp (new Vector4(1, 1, 0, 0), _madd, intensity * intensity * intensity * 1.2f);
		material.SetVector ("multiplyAdd", multiplyAdd);
		material.SetVector ("multiplyAdd2", multiplyAdd2);
		// Renders at half resolution, then scales up into the destination.
		Graphics.Blit(source, temporaryTexture, material);
		Graphics.Blit(temporaryTexture, destination);
		RenderTexture.ReleaseTemporary(temporaryTexture);
	}
}
