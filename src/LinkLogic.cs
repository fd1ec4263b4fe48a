/*
 * Marks link markers as visited or not and animates them as gaze targets. A static list of view
 * ids, shared by every instance, is filled by SetVisited and emptied by ClearMemory. UpdateColor
 * tints a marker by whether its parent's link id is in that list. Touch must be called on each
 * frame the marker is gazed at, because Update grows the child only while that flag is set and
 * then clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

public class LinkLogic : MonoBehaviour {
    public bool _billboard;
    bool _touched = false;
    GameObject _child;

    static List<int> sVisited = new List<int>(128);
    public static void SetVisited(string linkname) {
        var viewId = -1;
        var ok = linkname.StartsWith("view", StringComparison.OrdinalIgnoreCase);
        // For example "View7" is stored as 7, while "viewA" fails the parse and adds nothing.
        ok &= int.TryParse(linkname.Substring("view".Length), out viewId);
        if (ok && !sVisited.Contains(viewId) ) {
            sVisited.Add(viewId);
        }
    }
    public static void ClearMemory() { sVisited.Clear(); }
    
    void OnEnable() {
        _child = transform.GetChild(0).gameObject;
        var viewTransform = transform.parent;
        while (viewTransform != null && !viewTransform.name.StartsWith("View")) {
            viewTransform = viewTransform.parent;
        }
        {
            // 1:1 ratio scale size
            var dir = new Vector3(0.5f, 0, 0);
            // The radius is the local-unit distance from the marker to its projection onto the
            // line from the view's position through a point half a local unit along its x axis,
            // scaled to 90%.
            var a = (transform.position+transform.TransformVector(dir)-viewTransform.transform.position).normalized;
            var nl = Vector3.Dot(transform.position - viewTransform.transform.position, a);
            var pn = (viewTransform.transform.position + a * nl) - transform.position;
            var scale = transform.InverseTransformVector(pn).magnitude;
            GetComponent<SphereCollider>().radius = (scale * 0.9f);
        }
        UpdateColor();
    }

    public void UpdateColor() {
        var viewId = -1;
        // A parent named "link3" matches the id stored from "view3"; other parent names leave the
        // color unchanged.
        var ok = transform.parent.name.StartsWith("link", StringComparison.OrdinalIgnoreCase);
        ok &= int.TryParse(transform.parent.name.Substring("link".Length), out viewId);
        if (ok) {
            if (sVisited.Contains(viewId)) {
                SetColor(Settings.Instance._markerColorVisited);
            }
            else {
                SetColor(Settings.Instance._markerColor);
            }
        }
    }

    void Update() {
        if (!_child.activeSelf) return;
        if (_billboard) {
            transform.LookAt(Camera.main.transform);
            transform.Rotate(Vector3.up, 180, Space.Self);
        }
        // With growth of 0.01 per gazed frame, a child at 0.1 needs 70 frames to reach 0.8.
        if (_touched) {
            if (_child.transform.localScale.x < 1f) {
                _child.transform.localScale += new Vector3(0.01f, 0.01f, 0.01f);
            }
        }
        else {
            if (_child.transform.localScale.x >= 0.1f) {
                _child.transform.localScale -= new Vector3(0.02f, 0.02f, 0.02f);
            }
        }
        _touched = false;
    }

    public void SetColor(Color color) {
        GetComponent<MeshRenderer>().material.SetColor("_Tint", color);
        _child.GetComponent<MeshRenderer>().material.SetColor("_Tint", color);
    }

    public bool Touch() {
        _touched = true;
        if (Input.GetMouseButtonUp(0)) {
            // Snapping to 0.8 on mouse release makes a click count as activation at once.
            _child.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
        if (_child.transform.localScale.x >= 0.8f) return true;
        return false;
    }
}
