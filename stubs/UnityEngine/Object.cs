// Stand-in for UnityEngine.Object: destroyed objects equal null and print "null"; Instantiate clones hierarchies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		internal bool dontDestroy;
		string m_name;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static bool operator ==(Object a, Object b) {
			bool an = ReferenceEquals(a, null) || a.destroyed;
			bool bn = ReferenceEquals(b, null) || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && destroyed); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object o) { if (o) Host.toDestroy.Add(o); }
		public static void Destroy(Object o, float t) { if (t <= 0) { Destroy(o); return; } Host.Delay(t, () => Destroy(o)); }

		public static void DestroyImmediate(Object o) {
			if (!o) return;
			GameObject go = o as GameObject;
			if (go != null) { go.DestroyNow(); return; }
			Component c = o as Component;
			if (c != null) { c.gameObject.RemoveComponent(c); return; }
			o.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object o) {
			GameObject go = o is Component ? ((Component)o).gameObject : o as GameObject;
			if (go != null) go.transform.root.gameObject.dontDestroy = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object FindObjectOfType(Type t) {
			foreach (Object o in FindObjectsOfType(t)) return o;
			return null;
		}

		public static Object[] FindObjectsOfType(Type t) {
			List<Object> list = new List<Object>();
			foreach (GameObject go in Host.objects) {
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (t.IsAssignableFrom(typeof(GameObject))) list.Add(go);
				foreach (Component c in go.components) if (t.IsInstanceOfType(c)) list.Add(c);
			}
			return list.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			Object o = Instantiate(original);
			Transform t = o is GameObject ? ((GameObject)o).transform : ((Component)o).transform;
			t.position = position;
			t.rotation = rotation;
			return o;
		}

		public static Object Instantiate(Object original) {
			// Anything that is neither a GameObject nor a Component comes back as the same
			// instance, whereas Unity makes a copy of other objects such as a ScriptableObject or
			// a Material.
			if (!(original is GameObject) && !(original is Component)) return original;
			GameObject src = original is GameObject ? (GameObject)original : ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(src, null, map);
			copy.name = src.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			}
			copy.Activated();
			return original is GameObject ? (Object)copy : map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map) {
			GameObject go = new GameObject(src.name, false);
			go.activeSelf_ = src.activeSelf;
			go.layer = src.layer;
			go.tag = src.tag;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			if (parent != null) go.transform.SetParent(parent, false);
			foreach (Component c in src.components) {
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(n);
				map[c] = n;
			}
			foreach (Transform child in src.transform.children.ToArray()) CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map) {
			if (from is Transform) return;
			for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null && !IsStubType(t)) continue;
					if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.FieldType.IsInterface) continue;
					f.SetValue(to, MapValue(f.GetValue(from), map));
				}
			}
			Behaviour b = from as Behaviour;
			if (b != null) ((Behaviour)to).enabled_ = b.enabled_;
		}

		static bool IsStubType(Type t) { return t.Assembly == typeof(Object).Assembly; }

		static object MapValue(object v, Dictionary<Object, Object> map) {
			if (v == null) return null;
			Object o = v as Object;
			if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			if (v is Array) {
				Array a = (Array)((Array)v).Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(MapValue(a.GetValue(i), map), i);
				return a;
			}
			Type t = v.GetType();
			if (v is IList && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList l = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) l.Add(MapValue(e, map));
				return l;
			}
			if (t.IsClass && t != typeof(string) && t.IsSerializable && !(v is IEnumerable)) {
				object c = t.GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) f.SetValue(c, MapValue(f.GetValue(v), map));
				return c;
			}
			return v;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute { public Type type; public RequireComponent(Type t) { type = t; } }
	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
