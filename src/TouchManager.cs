using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using PelbeLor;
using PelbeLor.Library.Unity;

public class TouchManager : TMonoSingleton<TouchManager> {
	// Taps are ignored this long after SetDelay, so the tap that restarts a round drops nothing.
	const float m_kDelay = 0.3f;

	public bool isTouchEnabled = false;

	float m_delay = 0f;
	List<ITouchable> m_touchables = new List<ITouchable> ();

	void Update () {
		if (0f < m_delay) {
			m_delay -= Time.deltaTime;
			return;
		}

		if (Input.GetMouseButtonDown (0)) {
			notifyTouch (TouchPhase.Began, Input.mousePosition);
		}
	}

	public void SetDelay () {
		m_delay = m_kDelay;
	}

	public void Register (ITouchable touchable) {
		if (!m_touchables.Contains (touchable)) {
			m_touchables.Add (touchable);
		}
	}

	public void Unregister (ITouchable touchable) {
		m_touchables.Remove (touchable);
	}

	// Highest priority first, until one takes the touch; only forced touchables while disabled.
	private void notifyTouch (TouchPhase phase, Vector3 pos) {
		foreach (ITouchable touchable in m_touchables.OrderByDescending (t => t.GetPriority ()).ToList ()) {
			if (!isTouchEnabled && !touchable.IsForce ()) {
				continue;
			}
			if (touchable.NotifyTouch (phase, pos)) {
				break;
			}
		}
	}
}
