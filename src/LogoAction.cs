/*
 * Pushes the rigidbody at the hovered point, along the camera's forward direction with magnitude
 * 2, whenever VRInteractiveItem raises OnOver2.
 */
using UnityEngine;
using VRStandardAssets.Utils;

public class LogoAction : MonoBehaviour {
    Rigidbody _rb;

    void Start() {
        var itemInteractive = GetComponent<VRInteractiveItem>();
        _rb = GetComponent<Rigidbody>();
        itemInteractive.OnOver2 += Poke;
    }

    void Poke(Vector3 localHit) {
        // localHit is in this object's local space, so it is converted to world space before the
        // force is applied.
        _rb.AddForceAtPosition(Camera.main.transform.forward*2, transform.TransformPoint(localHit));
    }
}
