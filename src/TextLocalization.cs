/*
 * Fills the UILabel on this object by looking up each key in m_keys through StringBagStorage and
 * formatting the results into m_message, refreshing on enable and on every language change.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

[RequireComponent(typeof(UILabel))]
public class TextLocalization : MonoBehaviour
{
	private UILabel m_text;

	[SerializeField]
	private List<string> m_keys;
	[SerializeField]
	private string m_message = "{0}";
	

	private void Awake()
	{
		cachingTextComponent ();
	}

	private void cachingTextComponent()
	{
		if (GetComponent<UILabel>() != null) 
		{
			m_text = GetComponent<UILabel> ();
		}
	}

	private void OnEnable()
	{
		updateTextRoutine ();
		StringBagStorage.LanguageChanged += LanguageChanged;
	}

	private void OnDisable() {
		StringBagStorage.LanguageChanged -= LanguageChanged;
	}
	
	private void LanguageChanged (SupportLanguage language)
	{
		updateTextRoutine ();
	}

	private void updateTextRoutine()
	{
		// Stopping first keeps one refresh running, so a language change during the wait does not
		// start a second one.
		StopCoroutine ("updateText");
		StartCoroutine ("updateText");
	}

	private IEnumerator updateText()
	{
		while (StringBagStorage.Instance == null) 
		{
			yield return null;
		}
		string[] values = new string[ m_keys.Count ];

		for (int i = 0; i < m_keys.Count; ++i)
		{
			values[ i ] = StringBagStorage.Instance.GetString( m_keys[ i ] );
		}

		// Values fill the placeholders in key order: with "{0} / {1}", the first key's string goes
		// to {0}.
		m_text.text = string.Format( m_message, values );
	}
}
