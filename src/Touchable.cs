/*
 * A touch target that registers with TouchManager while enabled and passes touches on to one
 * callback, set through SetCallbackFunction.
 */
using UnityEngine;
using PelbeLor;

public class Touchable : MonoBehaviour, ITouchable {
	int m_priority = 0;
	bool m_isForce = false;
	TouchCallbackFunction m_callback;

	// The manager registered with, so OnDisable does not make a new one while the scene empties.
	TouchManager m_touchManager;

	void OnEnable () {
		m_touchManager = TouchManager.Instance;
		m_touchManager.Register (this);
	}

	void OnDisable () {
		if (m_touchManager != null) {
			m_touchManager.Unregister (this);
		}
	}

	public int GetPriority () {
		return m_priority;
	}

	public void SetPriority (int priority) {
		m_priority = priority;
	}

	/// <summary>
	/// With no callback set, it calls nothing and returns false; a later SetCallbackFunction
	/// replaces the callback, and the force flag is only stored.
	/// </summary>
	public bool NotifyTouch (TouchPhase phase, Vector3 pos) {
		if (null == m_callback) {
			return false;
		}
		m_callback (phase, pos);
		return true;
	}

	public bool IsForce () {
		return m_isForce;
	}

	public void SetForce (bool isForce) {
		m_isForce = isForce;
	}

	public void SetCallbackFunction (TouchCallbackFunction callback) {
		m_callback = callback;
	}
}
