// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// MonoBehaviour, ScriptableObject, Transform). It is not the Unity engine: it keeps GameObjects
// with their components and transform hierarchy and calls the script messages the way the engine
// does (Awake when added or first activated, Start before the first Update, OnDestroy at the end
// of the frame of Destroy). Only the members the projector scripts use are here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private string _name = "";
		internal bool _destroyed;

		internal virtual Object Owner => this;

		public string name
		{
			get { return Owner._name; }
			set { Owner._name = value; }
		}

		/// <summary>A destroyed object equals null, as in the engine.</summary>
		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x), yNull = IsNull(y);
			return (xNull || yNull) ? (xNull && yNull) : ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) => !(x == y);

		public static implicit operator bool(Object o) => !IsNull(o);

		private static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;

		public override bool Equals(object other) => other is Object o ? this == o : (other == null && IsNull(this));

		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

		/// <summary>
		/// Copies the GameObject of original with its components and children; references inside
		/// the copied hierarchy point at the copies. The copy keeps its local position under parent.
		/// </summary>
		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original is Component component ? component.gameObject : (GameObject)(Object)original;
			var map = new Dictionary<Object, Object>();
			GameObject copy = source.Copy(map);
			foreach (Component item in map.Values.OfType<Component>())
			{
				item.Remap(map);
			}
			copy.name = source.name + "(Clone)";
			copy.transform.SetParent(parent, false);
			copy.Activated();
			return (T)map[original];
		}

		/// <summary>Destroys the object at the end of the current frame.</summary>
		public static void Destroy(Object obj)
		{
			if (obj != null)
			{
				Player.Destroy(obj);
			}
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		private Transform _transform;
		private bool _active = true;
		internal bool _asset;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			_transform = AddComponent<Transform>();
			Player.Register(this);
		}

		private GameObject(GameObject source)
		{
			name = source.name;
			_active = source._active;
			Player.Register(this);
		}

		public Transform transform => _transform;
		public GameObject gameObject => this;
		public bool activeSelf => _active;
		public bool activeInHierarchy => _active && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy);

		/// <summary>Prefab assets are not in the scene: their scripts get no messages.</summary>
		internal bool InScene => !_destroyed && (_transform.parent == null ? !_asset : _transform.parent.gameObject.InScene);

		public void SetActive(bool value)
		{
			_active = value;
			if (value)
			{
				Activated();
			}
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T();
			component._gameObject = this;
			_components.Add(component);
			if (component is MonoBehaviour behaviour && activeInHierarchy && InScene)
			{
				behaviour.Awaken();
			}
			return component;
		}

		public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();

		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

		/// <summary>Components of this object and its descendants that are active in the hierarchy.</summary>
		public T[] GetComponentsInChildren<T>()
		{
			var found = new List<T>();
			Collect(found);
			return found.ToArray();
		}

		private void Collect<T>(List<T> found)
		{
			if (!activeInHierarchy)
			{
				return;
			}
			found.AddRange(_components.OfType<T>());
			foreach (Transform child in _transform._children)
			{
				child.gameObject.Collect(found);
			}
		}

		/// <summary>Calls Awake on the scripts that became active and have not had it yet.</summary>
		internal void Activated()
		{
			if (!activeInHierarchy || !InScene)
			{
				return;
			}
			foreach (MonoBehaviour behaviour in _components.OfType<MonoBehaviour>().ToList())
			{
				behaviour.Awaken();
			}
			foreach (Transform child in _transform._children.ToList())
			{
				child.gameObject.Activated();
			}
		}

		internal GameObject Copy(Dictionary<Object, Object> map)
		{
			var copy = new GameObject(this);
			map[this] = copy;
			foreach (Component component in _components)
			{
				Component clone = component.Clone(copy);
				map[component] = clone;
				copy._components.Add(clone);
			}
			copy._transform = (Transform)map[_transform];
			foreach (Transform child in _transform._children)
			{
				child.gameObject.Copy(map).transform.SetParent(copy._transform, false);
			}
			return copy;
		}
	}

	public class Component : Object
	{
		internal GameObject _gameObject;

		internal override Object Owner => _gameObject;

		public GameObject gameObject => _gameObject;
		public Transform transform => _gameObject.transform;

		public T GetComponent<T>() => _gameObject.GetComponent<T>();

		internal Component Clone(GameObject owner)
		{
			var clone = (Component)MemberwiseClone();
			clone._gameObject = owner;
			clone.Copied();
			return clone;
		}

		/// <summary>Gives the copy its own state where a member-wise copy would share it.</summary>
		internal virtual void Copied() { }

		/// <summary>Points the copy's fields that refer to copied objects at their copies.</summary>
		internal void Remap(Dictionary<Object, Object> map)
		{
			for (Type type = GetType(); type != typeof(Component); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = field.GetValue(this);
					if (value is Object reference && map.TryGetValue(reference, out Object copy))
					{
						field.SetValue(this, copy);
					}
					else if (value is IList list && field.FieldType.IsGenericType && typeof(Object).IsAssignableFrom(field.FieldType.GetGenericArguments()[0]))
					{
						var remapped = (IList)Activator.CreateInstance(field.FieldType);
						foreach (Object item in list)
						{
							remapped.Add(item != null && map.TryGetValue(item, out Object itemCopy) ? itemCopy : item);
						}
						field.SetValue(this, remapped);
					}
				}
			}
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken;
		internal bool _started;

		public Coroutine StartCoroutine(IEnumerator routine) => Player.StartCoroutine(this, routine);

		public void StopAllCoroutines() => Player.StopCoroutines(this);

		internal override void Copied()
		{
			_awoken = false;
			_started = false;
		}

		internal void Awaken()
		{
			if (!_awoken)
			{
				_awoken = true;
				Message("Awake");
			}
		}

		/// <summary>Calls the script's message method, private ones of base classes included.</summary>
		internal bool Message(string message, params object[] arguments)
		{
			for (Type type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
			{
				MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, arguments.Select(a => a.GetType()).ToArray(), null);
				if (method != null)
				{
					try
					{
						method.Invoke(this, arguments);
					}
					catch (TargetInvocationException exception)
					{
						Debug.LogError(exception.InnerException);
					}
					return true;
				}
			}
			return false;
		}
	}

	public class ScriptableObject : Object
	{
		/// <summary>Creates the asset; the engine calls its OnEnable when it loads.</summary>
		public static T CreateInstance<T>() where T : ScriptableObject, new()
		{
			var instance = new T();
			MethodInfo method = typeof(T).GetMethod("OnEnable", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			method?.Invoke(instance, null);
			return instance;
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal List<Transform> _children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent => _parent;
		public int childCount => _children.Count;
		public Transform GetChild(int index) => _children[index];

		internal override void Copied()
		{
			_parent = null;
			_children = new List<Transform>();
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			Vector3 position = this.position;
			Quaternion rotation = this.rotation;
			_parent?._children.Remove(this);
			_parent = parent;
			_parent?._children.Add(this);
			if (worldPositionStays)
			{
				this.position = position;
				this.rotation = rotation;
			}
		}

		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

		public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 local = Quaternion.Inverse(rotation) * (point - position);
			Vector3 scale = lossyScale;
			return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
		}

		/// <summary>Finds a descendant by a path of child names separated by '/'.</summary>
		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				current = current._children.FirstOrDefault(child => child.name == part);
				if (current == null)
				{
					return null;
				}
			}
			return current;
		}

		public IEnumerator GetEnumerator() => _children.ToList().GetEnumerator();
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute { }
}
