/*
 * Holds one url string on a GameObject.
 */
using UnityEngine;

public class VideoSettings : MonoBehaviour
{
    public string url;
}
