// Stand-in for the Unity engine (UnityEngine): Object and GameObject, the objects of the scene.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		string m_name;
		internal bool m_destroyed;

		/// <summary>
		/// The name stays readable after Destroy, while Unity throws when a destroyed object's name
		/// is read.
		/// </summary>
		public virtual string name {
			get { return m_name; }
			set { m_name = value; }
		}

		// As in Unity, a destroyed object counts as null.
		public static bool operator == (Object a, Object b) {
			if ((object)a == null) {
				return (object)b == null || b.m_destroyed;
			}
			if ((object)b == null) {
				return a.m_destroyed;
			}
			return ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) {
			return !(a == b);
		}

		/// <summary>
		/// A destroyed object's Equals(null) is false here, while Unity's Equals treats it as null,
		/// as == does.
		/// </summary>
		public override bool Equals (object o) {
			return ReferenceEquals (this, o);
		}

		public override int GetHashCode () {
			return base.GetHashCode ();
		}

		public static T Instantiate<T> (T original) where T : Object {
			return (T)Engine.instantiate (original, false, Vector3.zero, Quaternion.identity);
		}

		public static GameObject Instantiate (GameObject original, Vector3 position, Quaternion rotation) {
			return (GameObject)Engine.instantiate (original, true, position, rotation);
		}

		public static void Destroy (Object obj) {
			Engine.destroy (obj);
		}

		// The first component of type T on an active object of the scene.
		public static T FindObjectOfType<T> () where T : Object {
			foreach (GameObject root in Engine.m_roots) {
				T found = find<T> (root);
				if ((object)found != null) {
					return found;
				}
			}
			return null;
		}

		static T find<T> (GameObject go) where T : Object {
			if (!go.m_active) {
				return null;
			}
			foreach (Component c in go.m_components) {
				if (c is T) {
					return (T)(Object)c;
				}
			}
			foreach (Transform t in go.transform.m_children) {
				T found = find<T> (t.gameObject);
				if ((object)found != null) {
					return found;
				}
			}
			return null;
		}
	}

	public sealed class GameObject : Object {
		internal bool m_active = true;
		// Whether it is one of the scene's roots (Engine.Roots).
		internal bool m_root;
		internal readonly List<Component> m_components = new List<Component> ();
		readonly Transform m_transform;

		public GameObject (string name) : this (name, true) {
		}

		internal GameObject (string name, bool join) {
			this.name = name;
			m_transform = new Transform ();
			attach (m_transform);
			if (join) {
				Engine.addRoot (this);
			}
		}

		public Transform transform { get { return m_transform; } }

		public bool activeSelf { get { return m_active; } }

		public bool activeInHierarchy {
			get {
				for (Transform t = m_transform; ; t = t.m_parent) {
					GameObject go = t.gameObject;
					if (!go.m_active || go.m_destroyed) {
						return false;
					}
					if (t.m_parent == null) {
						return go.m_root;
					}
				}
			}
		}

		public void SetActive (bool value) {
			if (m_active == value || m_destroyed) {
				return;
			}
			m_active = value;
			Engine.refresh (this);
		}

		public T AddComponent<T> () where T : Component {
			return (T)addComponent (typeof (T));
		}

		internal Component addComponent (Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes (typeof (RequireComponent), true)) {
				if (r.m_type != null && !m_components.Exists (c => r.m_type.IsInstanceOfType (c))) {
					addComponent (r.m_type);
				}
			}
			Component added = (Component)Activator.CreateInstance (type, true);
			attach (added);
			Engine.sync (added, false);
			return added;
		}

		internal void attach (Component c) {
			c.m_gameObject = this;
			m_components.Add (c);
			if (c is Animator) {
				Engine.m_animators.Add ((Animator)c);
			}
		}

		// A class or an interface.
		public T GetComponent<T> () {
			foreach (Component c in m_components) {
				if (c is T) {
					return (T)(object)c;
				}
			}
			return default (T);
		}

		// This object's and its active children's, depth first.
		public T[] GetComponentsInChildren<T> () {
			List<T> list = new List<T> ();
			collect (list);
			return list.ToArray ();
		}

		void collect<T> (List<T> list) {
			foreach (Component c in m_components) {
				if (c is T) {
					list.Add ((T)(object)c);
				}
			}
			foreach (Transform t in m_transform.m_children) {
				if (t.gameObject.m_active) {
					t.gameObject.collect (list);
				}
			}
		}

		// Calls the no-argument method of that name on every script; inactive objects get nothing.
		public void SendMessage (string methodName) {
			if (!activeInHierarchy) {
				return;
			}
			bool found = false;
			foreach (Component c in m_components.ToArray ()) {
				if (!c.m_destroyed && Engine.send (c, methodName, null)) {
					found = true;
				}
			}
			if (!found) {
				Debug.LogError ("SendMessage " + methodName + " has no receiver!");
			}
		}

		// By name or by path "A/B" (a leading "/" starts at a root), active objects only.
		public static GameObject Find (string name) {
			string[] parts = name.TrimStart ('/').Split ('/');
			foreach (GameObject root in Engine.m_roots) {
				GameObject found = root.findPath (parts, !name.StartsWith ("/"));
				if ((object)found != null) {
					return found;
				}
			}
			return null;
		}

		GameObject findPath (string[] parts, bool deep) {
			if (!m_active) {
				return null;
			}
			if (name == parts[0]) {
				Transform t = m_transform;
				for (int i = 1; i < parts.Length && (object)t != null; i++) {
					t = t.child (parts[i], true);
				}
				if ((object)t != null) {
					return t.gameObject;
				}
			}
			if (deep) {
				foreach (Transform t in m_transform.m_children) {
					GameObject found = t.gameObject.findPath (parts, true);
					if ((object)found != null) {
						return found;
					}
				}
			}
			return null;
		}
	}
}
