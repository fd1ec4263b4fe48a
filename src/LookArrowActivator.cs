/*
 * Slides an arrow along _direction in a loop that restarts each second, turns it toward the camera
 * and fades it in only near the centre of view.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class LookArrowActivator : MonoBehaviour {
    public Vector3 _direction;

    Transform _camera;
    MeshRenderer _renderer;
    Vector3 _startPos;


    void Awake() {
        _camera = Camera.main.transform;
        _renderer = GetComponent<MeshRenderer>();
        _startPos = transform.position;
    }

    void Update() {
        var p = (Time.time % 1f);
        transform.position = _startPos + p* _direction;
        transform.LookAt(_camera, -_direction);
        var localpos = _camera.InverseTransformPoint(transform.position).normalized;
        float normDot = localpos.z;
        // Alpha is 16z-15 clamped, where z is the forward part of the camera-to-arrow direction:
        // it is zero below z of 0.9375, and z of 0.97 gives 0.52.
        var alpha = Mathf.Clamp01(normDot*16f-15f);
        var newCol = _renderer.material.GetColor("_Tint");
        newCol.a = alpha;
        _renderer.material.SetColor("_Tint", newCol);
    }
}
