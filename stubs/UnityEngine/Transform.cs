// Stand-in for the game engine (Unity 5): the transform hierarchy, with real math.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Transform _parent;
		readonly List<Transform> _children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get { return _parent == null ? this : _parent.root; }
		}

		public int childCount
		{
			get { return _children.Count; }
		}

		public Transform GetChild(int index)
		{
			return _children[index];
		}

		public IEnumerator GetEnumerator()
		{
			return _children.ToArray().GetEnumerator();
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 position = this.position;
			Quaternion rotation = this.rotation;
			Vector3 scale = lossyScale;
			if (_parent != null)
			{
				_parent._children.Remove(this);
			}
			_parent = newParent;
			if (newParent != null)
			{
				newParent._children.Add(this);
			}
			if (worldPositionStays)
			{
				this.position = position;
				this.rotation = rotation;
				Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
				localScale = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, scale.z / parentScale.z);
			}
		}

		/// <summary>Finds a child by name, or by a path of names joined with '/'; inactive children too.</summary>
		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				current = current._children.Find(child => child.name == part);
				if (current == null)
				{
					return null;
				}
			}
			return current;
		}

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			return position + TransformVector(point);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			return InverseTransformVector(point - position);
		}

		public Vector3 TransformVector(Vector3 vector)
		{
			Vector3 local = localRotation * Vector3.Scale(localScale, vector);
			return _parent == null ? local : _parent.TransformVector(local);
		}

		public Vector3 InverseTransformVector(Vector3 vector)
		{
			Vector3 local = _parent == null ? vector : _parent.InverseTransformVector(vector);
			local = Quaternion.Inverse(localRotation) * local;
			return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
		}

		public void LookAt(Transform target)
		{
			LookAt(target, Vector3.up);
		}

		public void LookAt(Transform target, Vector3 worldUp)
		{
			Vector3 direction = target.position - position;
			if (direction.magnitude > 1e-5f)
			{
				rotation = Quaternion.LookRotation(direction, worldUp);
			}
		}

		public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
		{
			Quaternion turn = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self)
			{
				localRotation = localRotation * turn;
			}
			else
			{
				rotation = turn * rotation;
			}
		}
	}
}
