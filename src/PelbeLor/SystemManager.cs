/*
 * Holds a pause flag and one callback each for the back key and for application pause. Update
 * checks Escape every frame and calls the back callback; a new Set call replaces the earlier
 * callback, and a null one is skipped. Pause and Resume only flip IsPaused.
 */
using UnityEngine;
using PelbeLor.Library.Unity;

namespace PelbeLor {
	public class SystemManager : TMonoSingleton<SystemManager> {
		bool m_isPaused = false;

		VoidCallback m_onBackPressCallback;
		BoolCallback m_onApplicationPauseCallback;

		public bool IsPaused {
			get { return m_isPaused; }
		}

		void Update () {
			if (Input.GetKeyDown (KeyCode.Escape) && null != m_onBackPressCallback) {
				m_onBackPressCallback ();
			}
		}

		void OnApplicationPause (bool pauseStatus) {
			if (null != m_onApplicationPauseCallback) {
				m_onApplicationPauseCallback (pauseStatus);
			}
		}

		public void Pause () {
			m_isPaused = true;
		}

		public void Resume () {
			m_isPaused = false;
		}

		public void Quit () {
			Application.Quit ();
		}

		public void SetOnBackPressCallback (VoidCallback callback) {
			m_onBackPressCallback = callback;
		}

		public void SetOnApplicationPauseCallback (BoolCallback callback) {
			m_onApplicationPauseCallback = callback;
		}
	}
}
