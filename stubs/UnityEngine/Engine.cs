// Stand-in for the Unity engine (UnityEngine): Engine, the host's driver of Unity's own loop (scene, lifecycle, frames).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		internal static readonly List<GameObject> m_roots = new List<GameObject> ();
		internal static readonly List<Animator> m_animators = new List<Animator> ();
		static readonly List<GameObject> m_prefabs = new List<GameObject> ();
		static readonly List<Coroutine> m_routines = new List<Coroutine> ();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> m_methods = new Dictionary<Type, Dictionary<string, MethodInfo>> ();
		static readonly Dictionary<Type, FieldInfo[]> m_fields = new Dictionary<Type, FieldInfo[]> ();
		const BindingFlags m_kFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static bool m_started;
		static int m_frame;
		static bool m_tap, m_back;
		static Vector3 m_tapPosition;

		// The last exception thrown by a script that the engine caught (and printed).
		public static Exception LastException { get; private set; }

		public static IList<GameObject> Roots { get { return new ReadOnlyCollection<GameObject> (m_roots); } }

		// Empties the scene (every object counts as destroyed, no script is called) and the engine's statics.
		public static void Reset () {
			m_started = false;
			foreach (GameObject go in m_roots) {
				kill (go);
			}
			foreach (GameObject go in m_prefabs) {
				kill (go);
			}
			m_roots.Clear ();
			m_prefabs.Clear ();
			m_routines.Clear ();
			m_animators.Clear ();
			m_frame = 0;
			m_tap = m_back = false;
			Input.feed (false, false, Vector3.zero);
			Camera.m_main = null;
			Social.Active = null;
			AudioListener.volume = 1f;
			Application.isQuit = false;
			Application.targetFrameRate = -1;
			Random.InitState (0);
			Time.deltaTime = 1f / 60f;
			LastException = null;
		}

		// Awake then OnEnable for each component of every active object, depth first in scene order.
		public static void StartScene () {
			m_started = true;
			foreach (GameObject go in m_roots.ToArray ()) {
				refresh (go);
			}
		}

		// One frame: Start for new scripts, Update, coroutines, animators; then the frame's input is gone.
		public static void Step () {
			m_frame++;
			Input.feed (m_tap, m_back, m_tapPosition);
			m_tap = m_back = false;
			List<MonoBehaviour> list = running ();
			foreach (MonoBehaviour b in list) {
				if (!b.m_started && b.m_on) {
					b.m_started = true;
					send (b, "Start", null);
				}
			}
			foreach (MonoBehaviour b in list) {
				if (b.m_started && b.m_on) {
					send (b, "Update", null);
				}
			}
			foreach (Coroutine co in m_routines.ToArray ()) {
				if (co.m_dead || co.m_frame == m_frame) {
					continue;
				}
				// The routine's Current is never read, so whatever it yields it resumes on the
				// next frame, while Unity waits for the yielded instruction.
				if (co.m_owner.m_destroyed || !co.m_owner.gameObject.activeInHierarchy || !advance (co)) {
					co.m_dead = true;
				}
			}
			m_routines.RemoveAll (co => co.m_dead);
			m_animators.RemoveAll (a => a.m_destroyed);
			foreach (Animator a in m_animators.ToArray ()) {
				a.tick ();
			}
			Input.feed (false, false, Input.mousePosition);
		}

		// A tap at a screen position, seen during the next Step.
		public static void Tap (Vector3 screenPosition) {
			m_tap = true;
			m_tapPosition = screenPosition;
		}

		// The back key (KeyCode.Escape), seen during the next Step.
		public static void PressBack () {
			m_back = true;
		}

		public static void Pause (bool paused) {
			foreach (MonoBehaviour b in running ()) {
				if (b.m_on) {
					send (b, "OnApplicationPause", paused);
				}
			}
		}

		// Takes the object out of the scene: a prefab that never wakes; Instantiate copies it.
		public static GameObject MakePrefab (GameObject go) {
			detach (go);
			m_prefabs.Add (go);
			refresh (go);
			return go;
		}

		internal static void addRoot (GameObject go) {
			m_roots.Add (go);
			go.m_root = true;
		}

		static void detach (GameObject go) {
			Transform t = go.transform;
			if ((object)t.m_parent != null) {
				t.m_parent.m_children.Remove (t);
				t.m_parent = null;
			} else if (go.m_root) {
				m_roots.Remove (go);
				go.m_root = false;
			}
		}

		internal static void setParent (Transform t, Transform parent) {
			if ((object)t.m_parent == parent) {
				return;
			}
			GameObject go = t.gameObject;
			detach (go);
			if (parent == null) {
				addRoot (go);
			} else {
				t.m_parent = parent;
				parent.m_children.Add (t);
			}
			refresh (go);
		}

		static List<MonoBehaviour> running () {
			List<MonoBehaviour> list = new List<MonoBehaviour> ();
			foreach (GameObject go in m_roots) {
				collect (go, list);
			}
			return list;
		}

		static void collect (GameObject go, List<MonoBehaviour> list) {
			if (!go.m_active) {
				return;
			}
			foreach (Component c in go.m_components) {
				MonoBehaviour b = c as MonoBehaviour;
				if ((object)b != null && b.m_on) {
					list.Add (b);
				}
			}
			foreach (Transform t in go.transform.m_children) {
				collect (t.gameObject, list);
			}
		}

		// Brings the lifecycle of an object and its children up to date with their active state.
		internal static void refresh (GameObject go) {
			if (!m_started) {
				return;
			}
			foreach (Component c in go.m_components.ToArray ()) {
				sync (c, false);
			}
			foreach (Transform t in go.transform.m_children.ToArray ()) {
				refresh (t.gameObject);
			}
		}

		// Awake once when first live, then OnEnable / OnDisable as it turns on and off.
		internal static void sync (Component c, bool dying) {
			if (!m_started) {
				return;
			}
			GameObject go = c.m_gameObject;
			bool live = !dying && !c.m_destroyed && go.activeInHierarchy;
			if (live && !c.m_awake) {
				c.m_awake = true;
				send (c, "Awake", null);
				live = !c.m_destroyed && go.activeInHierarchy;
			}
			bool on = live && c.wantsOn;
			if (on != c.m_on) {
				c.m_on = on;
				send (c, on ? "OnEnable" : "OnDisable", null);
				c.turned (on);
			}
			if (!live && c is MonoBehaviour && m_routines.Count > 0) {
				stopRoutines ((MonoBehaviour)c, null);
			}
		}

		/// <summary>
		/// Destroy acts at once: OnDisable and OnDestroy run inside the call, and the object
		/// compares equal to null right after, while Unity waits until the end of the frame.
		/// </summary>
		internal static void destroy (Object obj) {
			if (obj == null) {
				return;
			}
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if ((object)go != null) {
				dying (go);
				detach (go);
				kill (go);
			} else if (c is Transform) {
				Debug.LogError ("Destroying the Transform component is not permitted");
			} else if ((object)c != null) {
				sync (c, true);
				if (c.m_awake) {
					send (c, "OnDestroy", null);
				}
				c.m_destroyed = true;
				c.m_gameObject.m_components.Remove (c);
			} else {
				obj.m_destroyed = true;
			}
		}

		static void dying (GameObject go) {
			foreach (Component c in go.m_components.ToArray ()) {
				sync (c, true);
			}
			foreach (Component c in go.m_components.ToArray ()) {
				if (c.m_awake) {
					send (c, "OnDestroy", null);
				}
			}
			foreach (Transform t in go.transform.m_children.ToArray ()) {
				dying (t.gameObject);
			}
		}

		static void kill (GameObject go) {
			go.m_destroyed = true;
			go.m_root = false;
			foreach (Component c in go.m_components) {
				c.m_destroyed = true;
			}
			foreach (Transform t in go.transform.m_children) {
				kill (t.gameObject);
			}
		}

		// Deep copy; fields that point into the copied hierarchy point into the copy; it joins the scene as a root.
		internal static Object instantiate (Object original, bool place, Vector3 position, Quaternion rotation) {
			if (original == null) {
				throw new ArgumentException ("The Object you want to instantiate is null.");
			}
			Component comp = original as Component;
			GameObject src = (object)comp != null ? comp.gameObject : original as GameObject;
			if ((object)src == null) {
				// An object that is neither a GameObject nor a component comes back as the same
				// instance, while Unity returns a copy.
				return original;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object> ();
			GameObject go = clone (src, map);
			go.name = src.name + "(Clone)";
			go.transform.localPosition = place ? position : src.transform.position;
			go.transform.rotation = place ? rotation : src.transform.rotation;
			foreach (Object o in map.Values) {
				Component c = o as Component;
				if ((object)c != null && !(c is Transform)) {
					remap (c, map);
				}
			}
			addRoot (go);
			refresh (go);
			return (object)comp != null ? map[comp] : go;
		}

		static GameObject clone (GameObject src, Dictionary<Object, Object> map) {
			GameObject go = new GameObject (src.name, false);
			go.m_active = src.m_active;
			Transform st = src.transform, t = go.transform;
			t.localPosition = st.localPosition;
			t.localScale = st.localScale;
			t.rotation = st.rotation;
			map[src] = go;
			map[st] = t;
			foreach (Component c in src.m_components) {
				if (c != st) {
					Component copy = c.copy ();
					go.attach (copy);
					map[c] = copy;
				}
			}
			foreach (Transform child in st.m_children) {
				Transform ct = clone (child.gameObject, map).transform;
				ct.m_parent = t;
				t.m_children.Add (ct);
			}
			return go;
		}

		static void remap (Component c, Dictionary<Object, Object> map) {
			FieldInfo[] fields;
			Type type = c.GetType ();
			if (!m_fields.TryGetValue (type, out fields)) {
				List<FieldInfo> list = new List<FieldInfo> ();
				for (Type k = type; k != typeof (Component); k = k.BaseType) {
					foreach (FieldInfo f in k.GetFields (m_kFlags)) {
						Type ft = f.FieldType;
						// Only fields that hold an object directly are remapped, so references
						// inside arrays or lists still point at the original, while Unity remaps
						// those too.
						if (typeof (Object).IsAssignableFrom (ft) || ft == typeof (object) || ft.IsInterface) {
							list.Add (f);
						}
					}
				}
				m_fields[type] = fields = list.ToArray ();
			}
			foreach (FieldInfo f in fields) {
				Object v = f.GetValue (c) as Object;
				Object copy;
				if ((object)v != null && map.TryGetValue (v, out copy)) {
					f.SetValue (c, copy);
				}
			}
		}

		// A method by name, private ones of base classes too; no argument or one of the given type.
		internal static MethodInfo method (Type type, string name, Type arg) {
			Dictionary<string, MethodInfo> byName;
			if (!m_methods.TryGetValue (type, out byName)) {
				m_methods[type] = byName = new Dictionary<string, MethodInfo> ();
			}
			string key = arg == null ? name : name + "(" + arg.Name;
			MethodInfo m;
			if (!byName.TryGetValue (key, out m)) {
				Type[] args = arg == null ? Type.EmptyTypes : new Type[] { arg };
				for (Type t = type; t != null && m == null; t = t.BaseType) {
					m = t.GetMethod (name, m_kFlags, null, args, null);
				}
				byName[key] = m;
			}
			return m;
		}

		// Calls a script's message; what it throws is printed, as Unity does. False when it has none.
		internal static bool send (Component c, string name, object arg) {
			if (!(c is MonoBehaviour)) {
				return false;
			}
			MethodInfo m = method (c.GetType (), name, arg == null ? null : arg.GetType ());
			if (m == null) {
				return false;
			}
			try {
				m.Invoke (c, arg == null ? null : new object[] { arg });
			} catch (TargetInvocationException e) {
				report (e.InnerException);
			}
			return true;
		}

		static void report (Exception e) {
			LastException = e;
			Debug.LogError (e);
		}

		internal static Coroutine startRoutine (MonoBehaviour owner, string name, IEnumerator routine) {
			if (owner.m_destroyed || routine == null) {
				return null;
			}
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError ("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { m_owner = owner, m_name = name, m_routine = routine, m_frame = m_frame };
			if (advance (co)) {
				m_routines.Add (co);
			}
			return co;
		}

		static bool advance (Coroutine co) {
			try {
				return co.m_routine.MoveNext ();
			} catch (Exception e) {
				report (e);
				return false;
			}
		}

		// Those of the owner started with that name (all of them when null).
		internal static void stopRoutines (MonoBehaviour owner, string name) {
			foreach (Coroutine co in m_routines) {
				if (co.m_owner == (object)owner && (name == null || co.m_name == name)) {
					co.m_dead = true;
				}
			}
			m_routines.RemoveAll (co => co.m_dead);
		}
	}
}
