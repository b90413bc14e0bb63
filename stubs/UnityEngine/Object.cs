// Stand-in for the game engine's object model (UnityEngine): Object, GameObject, Component,
// Behaviour, MonoBehaviour and Transform, written from how src/ calls them. It is not the engine;
// Host.cs drives it. See README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// A destroyed object compares equal to null and converts to false, as the engine's do.
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b) { return (!a || !b) ? !a && !b : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && !this; }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name; }

		internal Object Copy() { return (Object)MemberwiseClone(); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return Host.Clone((GameObject)original, position, rotation);
		}
		public static void Destroy(Object o) { Host.doomed.Add(o); }
		public static void DestroyImmediate(Object o) { Host.DestroyNow(o); }
		public static void DontDestroyOnLoad(Object o) {
			GameObject go = o as GameObject ?? ((Component)o).gameObject;
			go.transform.Root().gameObject.kept = true;
		}
		public static Object FindObjectOfType(Type type) {
			return FindObjectsOfType(type).FirstOrDefault();
		}
		public static Object[] FindObjectsOfType(Type type) {
			Component[] found = Host.Active<Component>().Where(type.IsInstanceOfType).ToArray();
			Object[] result = (Object[])Array.CreateInstance(type, found.Length);
			Array.Copy(found, result, found.Length);
			return result;
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; private set; }
		public Transform transform { get; private set; }

		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool active) {
			this.name = name;
			activeSelf = active;
			transform = AddComponent<Transform>();
			Host.objects.Add(this);
		}

		public bool activeInHierarchy {
			get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			bool before = activeInHierarchy;
			activeSelf = value;
			Host.ActiveChanged(this, before);
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			Host.Added(component);
			return component;
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		// Self first, then the children; inactive objects are left out.
		public T[] GetComponentsInChildren<T>() {
			return transform.Tree().Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

		// Called on a fresh copy made by Instantiate, for state that must not be shared.
		internal virtual void Cloned() { }
	}

	public class Behaviour : Component {
		bool isEnabled = true;

		public bool enabled {
			get { return isEnabled; }
			set {
				bool before = isEnabled;
				isEnabled = value;
				if (value && !before && this is MonoBehaviour mb && gameObject.activeInHierarchy) {
					Host.Send(mb, "OnEnable");
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
		public void StopCoroutine(Coroutine coroutine) { if (coroutine != null) coroutine.stopped = true; }
		public static void print(object message) { Debug.Log(message); }
	}

	public sealed class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal int frame;
		internal double until;
		internal bool stopped;
	}

	public sealed class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitWhile {
		internal readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	// Rotation is stored only. A child's world position follows its parent's position and scale.
	public class Transform : Component {
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion rotation = Quaternion.identity;

		public Vector3 lossyScale {
			get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition); }
			set {
				if (parentTransform == null) {
					localPosition = value;
				} else {
					Vector3 s = parentTransform.lossyScale, d = value - parentTransform.position;
					localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
				}
			}
		}

		// Setting the parent keeps the world position.
		public Transform parent {
			get { return parentTransform; }
			set {
				bool before = gameObject.activeInHierarchy;
				Vector3 world = position;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = world;
				Host.ActiveChanged(gameObject, before);
			}
		}

		public Transform Find(string childName) {
			return children.FirstOrDefault(c => c.name == childName);
		}

		internal void Detach() {
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = null;
		}

		internal Transform Root() { return parentTransform == null ? this : parentTransform.Root(); }

		internal IEnumerable<Transform> Tree() {
			return new[] { this }.Concat(children.ToArray().SelectMany(c => c.Tree()));
		}
	}
}
