// Stand-in for UnityEngine.GameObject, Component, Behaviour: components, activation and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool activeSelf_ = true;
		Transform m_transform;
		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object", false) { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] types) : this(name, false) { foreach (Type t in types) AddComponent(t); }

		internal bool isPrefab;

		internal GameObject(string name, bool prefab) {
			this.name = name;
			isPrefab = prefab;
			m_transform = new Transform();
			Attach(m_transform);
			if (!prefab) Host.objects.Add(this);
		}

		/// <summary>Turns this tree into a prefab: out of the scene, never awoken, only a source for Instantiate.</summary>
		internal void MarkPrefab() {
			isPrefab = true;
			Host.objects.Remove(this);
			foreach (Component c in components) if (c is MonoBehaviour) Host.behaviours.Remove((MonoBehaviour)c);
			foreach (Transform child in transform.children) child.gameObject.MarkPrefab();
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelf_; } }
		public bool activeInHierarchy { get { return !destroyed && !isPrefab && activeSelf_ && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value) {
			if (activeSelf_ == value || destroyed) return;
			bool was = activeInHierarchy;
			activeSelf_ = value;
			bool now = activeInHierarchy;
			if (!was && now) Activated();
			else if (was && !now) Deactivated();
		}

		/// <summary>Awake and OnEnable for this tree's components that have just become active.</summary>
		internal void Activated() {
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToArray()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.destroyed) continue;
				b.CallAwake();
				if (b.enabled_ && activeInHierarchy && !b.destroyed) b.Call("OnEnable");
			}
			foreach (Transform child in transform.children.ToArray()) if (child.gameObject.activeSelf_) child.gameObject.Activated();
		}

		internal void Deactivated() {
			foreach (Component c in components.ToArray()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || !b.awoken) continue;
				b.StopAllCoroutines();
				if (b.enabled_) b.Call("OnDisable");
			}
			foreach (Transform child in transform.children.ToArray()) if (child.gameObject.activeSelf_) child.gameObject.Deactivated();
		}

		internal void Attach(Component c) {
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour && !isPrefab) Host.behaviours.Add((MonoBehaviour)c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type t) {
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true)) if (GetComponent(r.type) == null) AddComponent(r.type);
			Component c = (Component)Activator.CreateInstance(t, true);
			if (c is MonoBehaviour) FillSerialized(c);
			Attach(c);
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && activeInHierarchy) {
				b.CallAwake();
				if (b.enabled_ && !b.destroyed) b.Call("OnEnable");
			}
			return c;
		}

		/// <summary>As the engine's serializer does: serialized fields of [Serializable] classes and lists are never null.</summary>
		static void FillSerialized(Component c) {
			for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if ((!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.IsNotSerialized || f.GetValue(c) != null) continue;
					Type ft = f.FieldType;
					bool list = ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>);
					if (list || (ft.IsClass && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft) && ft != typeof(string) && ft.GetConstructor(Type.EmptyTypes) != null)) {
						f.SetValue(c, Activator.CreateInstance(ft));
					}
				}
			}
		}

		internal void RemoveComponent(Component c) {
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null) {
				if (b.awoken && b.enabled_ && activeInHierarchy) b.Call("OnDisable");
				if (b.awoken) b.Call("OnDestroy");
				b.StopAllCoroutines();
				Host.behaviours.Remove(b);
			}
			components.Remove(c);
			c.destroyed = true;
		}

		internal void DestroyNow() {
			if (destroyed) return;
			if (activeInHierarchy) Deactivated();
			foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
			foreach (Component c in components.ToArray()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null) {
					if (b.awoken) b.Call("OnDestroy");
					b.StopAllCoroutines();
					Host.behaviours.Remove(b);
				}
				c.destroyed = true;
			}
			if (transform.parent != null) transform.parent.children.Remove(transform);
			Host.objects.Remove(this);
			destroyed = true;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type t) {
			foreach (Component c in components) if (t.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public Component GetComponent(string type) {
			foreach (Component c in components) if (c.GetType().Name == type) return c;
			return null;
		}

		public T[] GetComponents<T>() {
			List<T> list = new List<T>();
			foreach (Component c in components) if (c is T) list.Add((T)(object)c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) {
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			List<T> list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> list) {
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.components) if (c is T) list.Add((T)(object)c);
			foreach (Transform child in go.transform.children) Collect(child.gameObject, includeInactive, list);
		}

		public T GetComponentInParent<T>() {
			for (Transform t = transform; t != null; t = t.parent) {
				T c = t.gameObject.GetComponent<T>();
				if (c != null && !c.Equals(null)) return c;
			}
			return default(T);
		}

		public void SendMessage(string method) { SendMessage(method, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, object arg) { SendMessage(method, arg, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }
		/// <summary>
		/// The options argument is not read here, while Unity, given RequireReceiver, logs an error
		/// when no component receives the message.
		/// </summary>
		public void SendMessage(string method, object arg, SendMessageOptions options) {
			foreach (Component c in components.ToArray()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && !b.destroyed) b.Call(method, arg);
			}
		}

		public void BroadcastMessage(string method) { BroadcastMessage(method, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string method, object arg) { BroadcastMessage(method, arg, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string method, SendMessageOptions options) { BroadcastMessage(method, null, options); }
		public void BroadcastMessage(string method, object arg, SendMessageOptions options) {
			if (!activeInHierarchy) return;
			SendMessage(method, arg, options);
			foreach (Transform child in transform.children.ToArray()) child.gameObject.BroadcastMessage(method, arg, options);
		}

		public bool CompareTag(string t) { return tag == t; }

		/// <summary>Finds an active object by name, or by path "a/b/c" from a root.</summary>
		public static GameObject Find(string name) {
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Host.objects) {
				if (go.destroyed || !go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--) { t = t.parent; ok = t != null && t.name == parts[i]; }
				if (ok && (!name.StartsWith("/") || t.parent == null)) return go;
			}
			return null;
		}
	}

	public class Component : Object {
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type t) { return go.GetComponent(t); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
		public void SendMessage(string method) { go.SendMessage(method); }
		public void SendMessage(string method, object arg) { go.SendMessage(method, arg); }
		public void SendMessage(string method, object arg, SendMessageOptions o) { go.SendMessage(method, arg, o); }
		public void BroadcastMessage(string method) { go.BroadcastMessage(method); }
		public void BroadcastMessage(string method, object arg) { go.BroadcastMessage(method, arg); }
		public void BroadcastMessage(string method, object arg, SendMessageOptions o) { go.BroadcastMessage(method, arg, o); }
		public bool CompareTag(string t) { return go.CompareTag(t); }
	}

	public class Behaviour : Component {
		internal bool enabled_ = true;
		public bool enabled {
			get { return enabled_; }
			set {
				if (enabled_ == value) return;
				enabled_ = value;
				MonoBehaviour b = this as MonoBehaviour;
				if (b == null || !go.activeInHierarchy) return;
				if (value) { b.CallAwake(); b.Call("OnEnable"); } else if (b.awoken) b.Call("OnDisable");
			}
		}
	}

	public class Collider : Component {
		public bool enabled = true;
	}
	public class BoxCollider : Collider {
		public Vector3 size;
		public Vector3 center;
	}
	/// <summary>Here a kind of Collider, so that one GetComponent&lt;Collider&gt;() finds either for tap gating.</summary>
	public class Collider2D : Collider { }
	public class BoxCollider2D : Collider2D {
		public Vector2 size;
		public Vector2 offset;
	}
}
