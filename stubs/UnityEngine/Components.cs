// Stand-in for the Unity engine (UnityEngine): Component, Transform, Behaviour, MonoBehaviour and the built-in components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject m_gameObject;
		// Awake called; OnEnable called (and OnDisable not yet); Start called.
		internal bool m_awake, m_on, m_started;

		public GameObject gameObject { get { return m_gameObject; } }

		public Transform transform { get { return m_gameObject.transform; } }

		public override string name {
			get { return m_gameObject.name; }
			set { m_gameObject.name = value; }
		}

		public T GetComponent<T> () {
			return m_gameObject.GetComponent<T> ();
		}

		public T[] GetComponentsInChildren<T> () {
			return m_gameObject.GetComponentsInChildren<T> ();
		}

		// Whether it wants OnEnable (Behaviour.enabled).
		internal virtual bool wantsOn { get { return false; } }

		internal virtual void turned (bool on) {
		}

		internal Component copy () {
			Component c = (Component)MemberwiseClone ();
			c.m_awake = c.m_on = c.m_started = c.m_destroyed = false;
			return c;
		}
	}

	public class Transform : Component {
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform> ();

		internal Transform () {
			localScale = Vector3.one;
			rotation = Quaternion.identity;
		}

		public Vector3 localPosition { get; set; }

		public Vector3 localScale { get; set; }

		// Parents' rotation and scale are ignored.
		public Quaternion rotation { get; set; }

		public Vector3 position {
			get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
			set { localPosition = m_parent == null ? value : value - m_parent.position; }
		}

		// Keeps localPosition (not the world position as Unity does).
		public Transform parent {
			get { return m_parent; }
			set { Engine.setParent (this, value); }
		}

		public int childCount { get { return m_children.Count; } }

		public Transform GetChild (int index) {
			return m_children[index];
		}

		// A child by name or by path "A/B", inactive ones too.
		public Transform Find (string n) {
			Transform t = this;
			foreach (string part in n.Split ('/')) {
				t = t.child (part, false);
				if ((object)t == null) {
					return null;
				}
			}
			return t;
		}

		internal Transform child (string n, bool activeOnly) {
			foreach (Transform t in m_children) {
				if (t.name == n && (!activeOnly || t.gameObject.m_active)) {
					return t;
				}
			}
			return null;
		}
	}

	public class Behaviour : Component {
		bool m_enabled = true;

		public bool enabled {
			get { return m_enabled; }
			set {
				if (m_enabled != value) {
					m_enabled = value;
					Engine.sync (this, false);
				}
			}
		}

		public bool isActiveAndEnabled { get { return m_enabled && !m_destroyed && m_gameObject.activeInHierarchy; } }

		internal override bool wantsOn { get { return m_enabled; } }
	}

	public sealed class Coroutine {
		internal MonoBehaviour m_owner;
		internal string m_name;
		internal IEnumerator m_routine;
		internal int m_frame;
		internal bool m_dead;
	}

	public class MonoBehaviour : Behaviour {
		// Calls the method (private ones too) that returns the IEnumerator.
		public Coroutine StartCoroutine (string methodName) {
			MethodInfo m = Engine.method (GetType (), methodName, null);
			if (m == null || !typeof (IEnumerator).IsAssignableFrom (m.ReturnType)) {
				Debug.LogError ("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Engine.startRoutine (this, methodName, (IEnumerator)m.Invoke (this, null));
		}

		public void StopCoroutine (string methodName) {
			Engine.stopRoutines (this, methodName);
		}
	}

	public class Camera : Behaviour {
		internal static Camera m_main;

		public float fieldOfView { get; set; } = 60f;

		public float orthographicSize { get; set; } = 5f;

		public Color backgroundColor { get; set; }

		// The camera of the active object named "Main Camera".
		public static Camera main {
			get {
				if (m_main == null || !m_main.gameObject.activeInHierarchy || m_main.name != "Main Camera") {
					GameObject go = GameObject.Find ("Main Camera");
					m_main = go == null ? null : go.GetComponent<Camera> ();
				}
				return m_main;
			}
		}

		// Perspective with the vertical fieldOfView; z is the distance from the camera; rotation ignored.
		public Vector3 ScreenToWorldPoint (Vector3 p) {
			float halfH = p.z * (float)Math.Tan (fieldOfView * Math.PI / 360.0);
			float aspect = (float)Screen.width / Screen.height;
			Vector3 c = transform.position;
			return new Vector3 (c.x + (p.x / Screen.width * 2f - 1f) * halfH * aspect, c.y + (p.y / Screen.height * 2f - 1f) * halfH, c.z + p.z);
		}
	}

	public class SpriteRenderer : Component {
		public Sprite sprite { get; set; }

		public Color color { get; set; } = Color.white;

		public bool enabled { get; set; } = true;
	}

	// States are given by the host; a state's events are sent to the object when it ends.
	public class Animator : Behaviour {
		class State {
			public float m_length;
			public string[] m_events;
		}

		// Shared with copies made by Instantiate.
		Dictionary<string, State> m_states = new Dictionary<string, State> ();
		string m_default;
		string m_current;
		float m_time;
		bool m_ended;

		public string CurrentState { get { return m_current; } }

		// Host only; the first state added is the default state.
		public void AddState (string name, float length, params string[] events) {
			m_states[name] = new State { m_length = length, m_events = events };
			if (m_default == null) {
				m_default = name;
				if (m_on) {
					Play (name);
				}
			}
		}

		public void Play (string stateName) {
			if (!m_states.ContainsKey (stateName)) {
				Debug.LogWarning ("Animator.Play: state " + stateName + " could not be found");
				return;
			}
			m_current = stateName;
			m_time = 0f;
			m_ended = false;
		}

		internal override void turned (bool on) {
			m_current = null;
			if (on && m_default != null) {
				Play (m_default);
			}
		}

		internal void tick () {
			if (!m_on || m_destroyed || m_current == null || m_ended) {
				return;
			}
			State s = m_states[m_current];
			m_time += Time.deltaTime;
			if (m_time >= s.m_length) {
				m_ended = true;
				foreach (string e in s.m_events) {
					m_gameObject.SendMessage (e);
				}
			}
		}
	}

	public class AudioSource : Behaviour {
		// How many times it played (read by the host).
		public int playCount { get; private set; }

		public void Play () {
			if (isActiveAndEnabled) {
				playCount++;
			}
		}
	}

	public class AudioListener : Behaviour {
		public static float volume { get; set; } = 1f;
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		internal readonly Type m_type;

		public RequireComponent (Type requiredComponent) {
			m_type = requiredComponent;
		}
	}

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class SerializeField : Attribute {
	}
}
