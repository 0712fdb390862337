/*
 * Relays a yes/no button click to a single stored callback; a click before SetCallBack, or after
 * setting null, does nothing.
 */
using UnityEngine;
using System;

public class PopupUI : MonoBehaviour {

	Action<bool> m_btAction;


	public void SetCallBack(Action<bool> action) {
		// Replaces any earlier callback, so a popup reused by several callers only reports to the
		// last one set.
		m_btAction = action;
	}

	public void OnClickYesBt() {
		if(null != m_btAction)
			m_btAction(true);
		
	}

	public void OnClickNoBt() {
		if(null != m_btAction)
			m_btAction(false);
	}
}
