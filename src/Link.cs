/*
 * On awake, stores the position of the View object whose name matches this Link's name.
 */
using UnityEngine;

public class Link : MonoBehaviour {

    public Vector3 _targetPos;

	void Awake ()
    {
        var newName = transform.name.Replace("Link", "View");
        var target = GameObject.Find(newName);
        

        if (target == null)
        {
            Debug.Log("Coundnt find " + newName);
            // _targetPos is left unchanged.
            return; // failed to find the target view.
        }

        _targetPos = target.transform.position;
    }
}
