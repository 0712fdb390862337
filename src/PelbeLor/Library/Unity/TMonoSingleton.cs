using UnityEngine;

namespace PelbeLor.Library.Unity {
	public class TMonoSingleton<T> : MonoBehaviour where T : MonoBehaviour {
		private static T m_instance;

		private bool m_isInitialized = false;

		public static T Instance {
			get {
				// Unity's == null is also true for a destroyed object, which is then replaced.
				if (m_instance == null) {
					m_instance = FindObjectOfType<T> ();
					if (m_instance == null) {
						m_instance = new GameObject (typeof (T).Name).AddComponent<T> ();
					}
				}
				(m_instance as TMonoSingleton<T>).initializeOnce ();
				return m_instance;
			}
		}

		public static T Create () {
			return Instance;
		}

		public virtual void Initialize () {
		}

		private void Awake () {
			if (m_instance == null) {
				m_instance = this as T;
			}
			initializeOnce ();
		}

		// Initialize runs on waking or on the first Instance call, whichever comes first.
		private void initializeOnce () {
			if (m_isInitialized) {
				return;
			}
			m_isInitialized = true;
			Initialize ();
		}
	}
}
