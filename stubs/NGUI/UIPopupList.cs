// Stand-in for NGUI (UI asset): UIPopupList, the drop-down list of choices.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour {
	public List<string> items = new List<string> ();
	public List<EventDelegate> onChange = new List<EventDelegate> ();

	string m_value;
	bool m_isOpen;

	public bool isOpen { get { return m_isOpen; } }

	public string value {
		get { return m_value; }
		set {
			if (m_value == value) {
				return;
			}
			m_value = value;
			EventDelegate.Execute (onChange);
		}
	}

	/// <summary>
	/// Show only sets isOpen; unlike NGUI, no list of the items is drawn.
	/// </summary>
	public void Show () {
		m_isOpen = true;
	}

	public void Close () {
		m_isOpen = false;
	}
}
