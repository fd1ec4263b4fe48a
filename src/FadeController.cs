/*
 * Holds one fade value that other components read as an alpha.
 */
using UnityEngine;

public class FadeController : MonoBehaviour {

	public float value;

}
