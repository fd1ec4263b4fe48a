/*
 * Hides the target's MeshRenderer while this component is enabled, and turns it back on when the
 * component is disabled, whatever its earlier state was.
 */
using UnityEngine;

public class MeshRendererToggler : MonoBehaviour {
    public GameObject _target = null;
    void OnEnable()
    {
        if (_target != null)
        {
            var renderer = _target.GetComponent<MeshRenderer>();
            if (renderer != null)
            {
                renderer.enabled = false;
            }
        }
    }

    void OnDisable()
    {
        if (_target != null)
        {
            var renderer = _target.GetComponent<MeshRenderer>();
            if (renderer != null)
            {
                renderer.enabled = true;
            }
        }
    }
}
