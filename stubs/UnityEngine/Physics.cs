// Stand-in for the game engine (Unity 5): a ray test against sphere colliders; forces are kept, not simulated.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
	}

	public static class Physics
	{
		/// <summary>The nearest active sphere collider in front of the origin along the direction.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			direction = direction.normalized;
			bool hit = false;
			foreach (GameObject go in Host.Objects())
			{
				SphereCollider sphere = go.GetComponent<SphereCollider>();
				if (sphere == null || !sphere.enabled || !go.activeInHierarchy)
				{
					continue;
				}
				Vector3 scale = go.transform.lossyScale;
				float radius = sphere.radius * Mathf.Max(System.Math.Abs(scale.x), Mathf.Max(System.Math.Abs(scale.y), System.Math.Abs(scale.z)));
				Vector3 toCentre = go.transform.position - origin;
				float along = Vector3.Dot(toCentre, direction);
				float missSquared = Vector3.Dot(toCentre, toCentre) - along * along;
				if (missSquared > radius * radius)
				{
					continue;
				}
				float distance = along - (float)System.Math.Sqrt(radius * radius - missSquared);
				if (distance >= 0f && (!hit || distance < hitInfo.distance))
				{
					hit = true;
					hitInfo = new RaycastHit { collider = sphere, point = origin + direction * distance, distance = distance };
				}
			}
			return hit;
		}
	}

	/// <summary>Physics is not rebuilt: the force and torque given are kept.</summary>
	public class Rigidbody : Component
	{
		public Vector3 force;
		public Vector3 torque;

		public void AddForceAtPosition(Vector3 force, Vector3 position)
		{
			this.force += force;
			torque += Vector3.Cross(position - transform.position, force);
		}
	}
}
