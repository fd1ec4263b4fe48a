using UnityEngine;

public class Rotate : MonoBehaviour
{
	public Vector3 axis;
	public float speed;

	// Update is called once per frame
	void Update()
	{
		// Speed is in degrees per frame, so the spin rate depends on frame rate.
		this.transform.Rotate(axis, speed);
	}
}
