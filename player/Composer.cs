using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The host's part of a scene: builds its objects while their roots are inactive, wires every unset
/// GameObject/Component field as a scene file would (a field whose type is a scene-wide component gets that
/// component, any other gets a child named after the field carrying that component), then activates the roots.
/// </summary>
public class Composer {
	readonly Dictionary<Type, Component> sceneWide = new Dictionary<Type, Component>();
	readonly List<GameObject> roots = new List<GameObject>();

	/// <summary>An object carrying T: a scene root when parent is null, else a child; T is scene-wide.</summary>
	public T Add<T>(string name, Transform parent = null, bool active = true) where T : Component {
		GameObject go = Child(parent, name);
		if (parent == null) { roots.Add(go); go.SetActive(false); }
		T c = go.GetComponent<T>() ?? go.AddComponent<T>();
		sceneWide[typeof(T)] = c;
		if (!active) Inactive.Add(go);
		return c;
	}

	readonly List<GameObject> Inactive = new List<GameObject>();

	/// <summary>A prefab carrying T (out of the scene), its fields wired inside the prefab.</summary>
	public T Prefab<T>(string name) where T : Component {
		T c = Host.NewPrefab(name).AddComponent<T>();
		Wire(c, false);
		return c;
	}

	/// <summary>Wires every unset field of the component (and of the components it creates).</summary>
	public void Wire(Component c, bool useSceneWide = true) {
		for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
				object v = f.GetValue(c);
				if (v != null && !v.Equals(null)) continue;
				Type ft = f.FieldType;
				if (ft == typeof(GameObject)) f.SetValue(c, Child(c.transform, f.Name));
				else if (ft == typeof(Transform)) f.SetValue(c, Child(c.transform, f.Name).transform);
				else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract) {
					Component wide;
					if (useSceneWide && sceneWide.TryGetValue(ft, out wide)) { f.SetValue(c, wide); continue; }
					GameObject child = Child(c.transform, f.Name);
					Component made = child.GetComponent(ft) ?? child.AddComponent(ft);
					f.SetValue(c, made);
					if (made is MonoBehaviour) Wire(made, useSceneWide);
				}
			}
		}
	}

	/// <summary>The child of that name, made if missing (a root when parent is null).</summary>
	public static GameObject Child(Transform parent, string name) {
		Transform t = parent == null ? null : parent.Find(name);
		if (t != null) return t.gameObject;
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>Registers a component that fields of its type anywhere in the scene should point at.</summary>
	public void SceneWide(Component c) { sceneWide[c.GetType()] = c; }

	/// <summary>Wires every component of the scene, then activates the roots, as loading a scene would.</summary>
	public void Finish() {
		foreach (GameObject r in roots) foreach (MonoBehaviour b in r.GetComponentsInChildren<MonoBehaviour>(true)) Wire(b);
		foreach (GameObject go in Inactive) go.SetActive(false);
		foreach (GameObject r in roots) if (!Inactive.Contains(r)) r.SetActive(true);
	}
}
