/*
 * Finds an active object by name and gives its ITouchable a callback and a priority; a missing
 * object or component only logs an error.
 */
using UnityEngine;
using PelbeLor;

public static class TouchUtility {
	public static void SetCallback (string name, TouchCallbackFunction callback, int priority) {
		GameObject go = GameObject.Find (name);
		ITouchable touchable = null == go ? null : go.GetComponent<ITouchable> ();
		if (null == touchable) {
			Debug.LogError ("No touchable on " + name);
			return;
		}

		touchable.SetCallbackFunction (callback);
		touchable.SetPriority (priority);
	}
}
