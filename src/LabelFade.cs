/*
 * Fades the label as its first child moves away from the camera's forward axis.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class LabelFade : MonoBehaviour {

    public float _angleVisible;
    public float _angleInvisible;

    private TextMesh _textMesh;
    private MeshRenderer _renderer;
    private Color _color;

    void Start ()
    {
        _textMesh = GetComponent<TextMesh>();
        _renderer = GetComponent<MeshRenderer>();
        _color = _textMesh.color;
    }
	
	void Update () {
        Transform cameraT = Camera.main.transform;
        Transform objT = transform.GetChild(0);

        if (cameraT==null||objT==null)
            return;

        Vector3 dirToCam = cameraT.InverseTransformPoint(objT.position);
        // The z of the normalised camera-space direction is the cosine of the off-axis angle.
        float angle = Mathf.Acos(dirToCam.normalized.z) * Mathf.Rad2Deg;
        // Alpha is 1 up to _angleVisible and 0 from _angleInvisible on; with 10 and 30, an angle
        // of 20 gives 0.5.
        float alpha = Mathf.SmoothStep(1, 0, (angle - _angleVisible) / (_angleInvisible - _angleVisible));


        // At zero alpha, the renderer is switched off.
        if (alpha > 0)
        {
            _renderer.enabled = true;
            _color.a = alpha;
            _textMesh.color = _color;
        }
        else _renderer.enabled = false;

    }
}
