// Stand-in for NGUI (UI asset): UIButton and the EventDelegate entries of its onClick list.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class UIButton : MonoBehaviour {
	public bool isEnabled = true;
	public List<EventDelegate> onClick = new List<EventDelegate> ();

	// What NGUI's UICamera sends to the pressed object.
	public void OnClick () {
		if (isEnabled && isActiveAndEnabled) {
			EventDelegate.Execute (onClick);
		}
	}
}

public class EventDelegate {
	MonoBehaviour m_target;
	string m_methodName;

	public EventDelegate (MonoBehaviour target, string methodName) {
		m_target = target;
		m_methodName = methodName;
	}

	// Calls the no-argument method by name, private ones of base classes included.
	public void Execute () {
		if (m_target == null) {
			return;
		}
		for (Type t = m_target.GetType (); t != null; t = t.BaseType) {
			MethodInfo m = t.GetMethod (m_methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (m != null) {
				try {
					m.Invoke (m_target, null);
				} catch (TargetInvocationException e) {
					ExceptionDispatchInfo.Capture (e.InnerException).Throw ();
				}
				return;
			}
		}
		Debug.LogError ("EventDelegate: no method " + m_methodName + " on " + m_target.GetType ().Name);
	}

	public static void Execute (List<EventDelegate> list) {
		if (list == null) {
			return;
		}
		// A copy, so a handler may change the list.
		foreach (EventDelegate d in list.ToArray ()) {
			if (d != null) {
				d.Execute ();
			}
		}
	}
}
