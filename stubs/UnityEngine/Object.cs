// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform and the script attributes). It keeps a real hierarchy, components,
// active flags and the script lifecycle (Awake, OnEnable, Start, Update, OnDisable, OnDestroy); it draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public string name { get; set; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

		public override int GetHashCode() => base.GetHashCode();

		public override string ToString() => name;

		/// <summary>Clones a GameObject (or the GameObject of a component) with its children, components and their serialized field values.</summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			var go = original as GameObject ?? ((Component)(Object)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var clone = CloneHierarchy(go, null, map);
			clone.name = go.name + "(Clone)";
			foreach (var pair in map.ToList())
				if (pair.Key is Component c && !(c is Transform))
					CopyFields(c, (Component)pair.Value, map);
			clone.UpdateActivation();
			return (T)map[original];
		}

		static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var clone = new GameObject(source.name, source.transform.GetType());
			clone.activeFlag = source.activeSelf;
			clone.tag = source.tag;
			map[source] = clone;
			CopyFields(source.transform, clone.transform, map);
			map[source.transform] = clone.transform;
			if (parent != null)
				clone.transform.Attach(parent);
			foreach (var c in source.components)
				if (!(c is Transform))
					map[c] = clone.AddComponent(c.GetType(), false);
			foreach (var child in source.transform.children)
				CloneHierarchy(child.gameObject, clone.transform, map);
			return clone;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool engineState = t.Assembly == typeof(Object).Assembly && t != typeof(MonoBehaviour) && f.FieldType != typeof(List<Transform>) && f.FieldType != typeof(Transform);
					bool serialized = (f.IsPublic && !f.IsNotSerialized || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType);
					if ((engineState || serialized) && !f.IsInitOnly)
						f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
		}

		/// <summary>The field types that a scene or prefab keeps (no dictionaries, delegates or interfaces; those keep the clone's own value).</summary>
		static bool Serializable(Type t) => t.IsArray ? Serializable(t.GetElementType())
			: t.IsGenericType ? t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0])
			: t.IsPrimitive || t.IsEnum || t == typeof(string) || t.Assembly == typeof(Object).Assembly || typeof(Object).IsAssignableFrom(t)
				|| t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o)
				return map.TryGetValue(o, out var mapped) ? mapped : o;
			if (value is Array array)
			{
				var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (var item in list)
					copy.Add(CopyValue(item, map));
				return copy;
			}
			return value;
		}

		/// <summary>Destroys a GameObject with its children at once (the scripts destroy no single component); afterwards it compares equal to null.</summary>
		public static void Destroy(Object obj)
		{
			if (obj is GameObject go && go != null)
			{
				go.transform.Detach();
				go.DestroyTree();
			}
		}

		/// <summary>All components of the type on active GameObjects.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
			=> GameObject.all.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<T>().ToArray();

		/// <summary>The first component of the type on an active GameObject.</summary>
		public static Object FindObjectOfType(Type type)
			=> GameObject.all.Where(go => go.activeInHierarchy).Select(go => go.GetComponent(type)).FirstOrDefault(c => c != null);
	}

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;

		/// <summary>A GameObject with the given components; a Transform type among them (RectTransform) is its transform.</summary>
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			AddComponent(components.FirstOrDefault(typeof(Transform).IsAssignableFrom) ?? typeof(Transform), false);
			all.Add(this);
			foreach (var type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
				AddComponent(type);
		}

		public string tag { get; set; } = "Untagged";

		public Transform transform { get; internal set; }

		public bool activeSelf => activeFlag;

		public bool activeInHierarchy => !destroyed && activeFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>Told of each SetActive, whether or not it changes the flag: the host prints what the scripts show and hide.</summary>
		public static event Action<GameObject, bool> ActiveSet;

		public void SetActive(bool value)
		{
			ActiveSet?.Invoke(this, value);
			if (activeFlag == value)
				return;
			activeFlag = value;
			UpdateActivation();
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type) => AddComponent(type, true);

		internal Component AddComponent(Type type, bool activate)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			c.name = name;
			if (c is Transform t)
			{
				transform = t;
				components.Insert(0, t);
			}
			else
				components.Add(c);
			if (activate)
				UpdateActivation();
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			Collect(found, includeInactive);
			return found.ToArray();
		}

		void Collect<T>(List<T> found, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			found.AddRange(components.OfType<T>());
			foreach (var child in transform.children)
				child.gameObject.Collect(found, includeInactive);
		}

		/// <summary>Brings every script in this subtree in line with its active state: Awake and OnEnable on becoming active, OnDisable on becoming inactive.</summary>
		internal void UpdateActivation()
		{
			bool active = activeInHierarchy;
			foreach (var c in components.ToList())
				if (c is MonoBehaviour m && !m.destroyed)
				{
					if (active && !m.awoken)
					{
						m.awoken = true;
						m.Send("Awake");
					}
					bool live = active && m.enabled;
					if (live != m.wasLive)
					{
						m.wasLive = live;
						m.Send(live ? "OnEnable" : "OnDisable");
					}
				}
			foreach (var child in transform.children.ToList())
				child.gameObject.UpdateActivation();
		}

		internal void DestroyTree()
		{
			foreach (var child in transform.children.ToList())
				child.gameObject.DestroyTree();
			foreach (var c in components.ToList())
			{
				if (c is MonoBehaviour m)
				{
					if (m.wasLive)
						m.Send("OnDisable");
					if (m.awoken)
						m.Send("OnDestroy");
				}
				c.destroyed = true;
			}
			destroyed = true;
			all.Remove(this);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform => gameObject.transform;

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public T[] GetComponents<T>() => gameObject.GetComponents<T>();

		public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
	}

	public class Behaviour : Component
	{
		bool enabledFlag = true;

		public bool enabled
		{
			get => enabledFlag;
			set
			{
				if (enabledFlag == value)
					return;
				enabledFlag = value;
				gameObject.UpdateActivation();
			}
		}

		public bool isActiveAndEnabled => Live;

		internal bool Live => !destroyed && enabledFlag && gameObject.activeInHierarchy;
	}

	/// <summary>Base of every script. The engine calls its messages (found by name, private ones too) and steps its coroutines on frames.</summary>
	public class MonoBehaviour : Behaviour
	{
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		internal bool awoken, wasLive, started;

		internal static MethodInfo FindMessage(Type type, string message)
		{
			lock (messages)
			{
				if (messages.TryGetValue((type, message), out var found))
					return found;
				for (var t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
					found = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				return messages[(type, message)] = found;
			}
		}

		/// <summary>Calls a message; like the player, an exception is logged and the frame goes on.</summary>
		internal void Send(string message)
		{
			var method = FindMessage(GetType(), message);
			if (method == null)
				return;
			try
			{
				if (method.Invoke(this, null) is IEnumerator routine)
					StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		/// <summary>Runs the routine up to its first yield now, and the rest on later frames.</summary>
		public void StartCoroutine(IEnumerator routine)
		{
			var coroutine = new Coroutine(this, routine);
			PlayerLoop.coroutines.Add(coroutine);
			coroutine.Step();
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }

		public Vector3 localScale { get; set; } = Vector3.one;

		/// <summary>World position; the stand-in adds the parents' local positions (no rotation or scale).</summary>
		public Vector3 position
		{
			get => parentTransform == null ? localPosition : Add(parentTransform.position, localPosition, 1);
			set => localPosition = parentTransform == null ? value : Add(value, parentTransform.position, -1);
		}

		public Quaternion rotation { get; set; }

		static Vector3 Add(Vector3 a, Vector3 b, float sign) => new Vector3(a.x + sign * b.x, a.y + sign * b.y, a.z + sign * b.z);

		public Transform parent { get => parentTransform; set => SetParent(value); }

		public int childCount => children.Count;

		public Transform GetChild(int index) => children[index];

		public void SetParent(Transform parent) => SetParent(parent, true);

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			var world = position;
			Detach();
			if (parent != null)
				Attach(parent);
			if (worldPositionStays)
				position = world;
			gameObject.UpdateActivation();
		}

		internal void Attach(Transform parent)
		{
			parentTransform = parent;
			parent.children.Add(this);
		}

		internal void Detach()
		{
			parentTransform?.children.Remove(this);
			parentTransform = null;
		}

		public void SetSiblingIndex(int index)
		{
			if (parentTransform == null)
				return;
			parentTransform.children.Remove(this);
			parentTransform.children.Insert(Math.Clamp(index, 0, parentTransform.children.Count), this);
		}

		/// <summary>Enumerates a snapshot of the children, so they may be moved away meanwhile.</summary>
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition { get; set; }

		public Vector2 sizeDelta { get; set; }

		public Vector2 offsetMin { get; set; }

		public Vector2 offsetMax { get; set; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute
	{
		public ContextMenu(string itemName) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
}
