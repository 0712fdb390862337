using UnityEngine;

public class SuperSound : MonoBehaviour {
	public AudioSource[] m_sounds;

	public void PlaySound (int combo) {
		if (null == m_sounds || 0 == m_sounds.Length) {
			return;
		}

		// Combo 1 plays the first sound; combos past the last sound keep playing the last one.
		int index = combo - 1;
		if (index < 0) {
			index = 0;
		} else if (index >= m_sounds.Length) {
			index = m_sounds.Length - 1;
		}
		m_sounds[index].Play ();
	}
}
