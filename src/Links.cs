/*
 * Holds one string field, _VisibleLinkIds, and has no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class Links : MonoBehaviour {
    public string _VisibleLinkIds;
}
