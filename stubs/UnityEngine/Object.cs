// Stand-in for the game engine (Unity 5): objects, components and behaviours, written from the scripts' calls.
// The engine's messages, coroutines and frame loop live in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int sNextId;
		readonly int _id = ++sNextId;
		internal bool _destroyed;
		string _name;

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		public int GetInstanceID()
		{
			return _id;
		}

		public static void Destroy(Object obj)
		{
			Host.DestroyAtEndOfFrame(obj);
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null)
			{
				go.transform.root.gameObject._keepOnLoad = true;
			}
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in Host.Objects())
			{
				// Only components attached to active GameObjects are searched here, so
				// FindObjectOfType for GameObject itself or for non-component types such as
				// Material gives null in this stub, unlike Unity, which finds those objects too.
				if (go.activeInHierarchy && go.GetComponent<T>() is T found)
				{
					return found;
				}
			}
			return null;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a._destroyed;
			bool bNull = (object)b == null || b._destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object obj)
		{
			return obj != null;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		internal bool _keepOnLoad;
		readonly Transform _transform;

		/// <summary>
		/// Any string can be set as a tag in this stub, and FindGameObjectsWithTag then gives an
		/// empty array for a tag no object has, unlike Unity, which throws a UnityException for a
		/// tag that is not defined.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			_transform = new Transform();
			_transform._gameObject = this;
			_components.Add(_transform);
			Host.Register(this);
		}

		public Transform transform
		{
			get { return _transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return _activeSelf; }
		}

		public bool activeInHierarchy
		{
			get { return _activeSelf && !_destroyed && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (value == _activeSelf)
			{
				return;
			}
			bool parentActive = _transform.parent == null || _transform.parent.gameObject.activeInHierarchy;
			if (!value && parentActive)
			{
				Host.Deactivate(this);
			}
			_activeSelf = value;
			if (value && parentActive)
			{
				Host.Activate(this);
			}
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component._gameObject = this;
			_components.Add(component);
			if (activeInHierarchy)
			{
				Host.Wake(component);
			}
			return component;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in _components)
			{
				if (c is T found && !c._destroyed)
				{
					return found;
				}
			}
			return default(T);
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !go.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in go._components)
			{
				if (c is T t && !c._destroyed)
				{
					found.Add(t);
				}
			}
			foreach (Transform child in go.transform)
			{
				Collect(child.gameObject, includeInactive, found);
			}
		}

		public void SendMessage(string methodName)
		{
			foreach (Component c in _components.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					Host.Call(mb, methodName);
				}
			}
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Host.Objects())
			{
				// The name is matched as a whole in this stub, so a '/' is not read as a path,
				// unlike Unity, where GameObject.Find walks a hierarchy path of names joined with
				// '/'.
				if (go.name == name && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Host.Objects())
			{
				if (go.tag == tag && go.activeInHierarchy)
				{
					found.Add(go);
				}
			}
			return found.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject _gameObject;

		public GameObject gameObject
		{
			get { return _gameObject; }
		}

		public Transform transform
		{
			get { return _gameObject.transform; }
		}

		public string tag
		{
			get { return _gameObject.tag; }
		}

		public override string name
		{
			get { return _gameObject.name; }
			set { _gameObject.name = value; }
		}

		public T GetComponent<T>()
		{
			return _gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return _gameObject.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return _gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T found = t.gameObject.GetComponent<T>();
				if (found != null)
				{
					return found;
				}
			}
			return default(T);
		}

		public void SendMessage(string methodName)
		{
			_gameObject.SendMessage(methodName);
		}
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		internal bool _awoken;
		internal bool _onEnableCalled;
		internal bool _started;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (value == _enabled)
				{
					return;
				}
				_enabled = value;
				if (_awoken && gameObject.activeInHierarchy)
				{
					Host.Wake(this);
					if (!value)
					{
						Host.Disable(this);
					}
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Host.StartCoroutine(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
			{
				routine._done = true;
			}
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal IEnumerator _routine;
		internal object _waitFor;
		internal float _resumeTime;
		internal int _steppedFrame;
		internal bool _done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float _seconds;

		public WaitForSeconds(float seconds)
		{
			_seconds = seconds;
		}
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// The type given is ignored in this stub, and AddComponent adds no required components,
		/// unlike Unity, which adds them to the GameObject.
		/// </summary>
		public RequireComponent(Type type)
		{
		}
	}

	public sealed class ExecuteInEditMode : Attribute
	{
	}

	public sealed class HideInInspector : Attribute
	{
	}

	public sealed class SerializeField : Attribute
	{
	}
}
