/*
 * Editor-only gizmo that, while this object is selected, draws a line from the parent's position
 * to the View object each child's name points at.
 */
using UnityEngine;

public class DrawLinks : MonoBehaviour {
    void OnDrawGizmosSelected()
    {
        // Get all the children of my transform
        foreach (Transform child in transform)
        {

            Gizmos.color = child.gameObject.activeSelf ? Color.yellow : Color.gray;

            // A child named "Link3" looks up "View3"; no line is drawn for View0.
            var viewChild = GameObject.Find(child.name.Replace("Link", "View"));
            if (viewChild != null && viewChild.name != "View0") Gizmos.DrawLine(transform.parent.position, viewChild.transform.position);

        }
    }
}
