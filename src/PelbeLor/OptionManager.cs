/*
 * Keeps the sound switch in PlayerPrefs under SoundEnable as 1 or 0, on when unset, and applies it
 * by setting AudioListener.volume to 1 or 0 on Initialize and on every toggle.
 */
using UnityEngine;
using PelbeLor.Library.Unity;

namespace PelbeLor {
	public class OptionManager : TMonoSingleton<OptionManager> {
		const string m_kSoundKey = "SoundEnable";

		bool m_soundEnable = true;

		public bool SoundEnable {
			get { return m_soundEnable; }
		}

		public override void Initialize () {
			m_soundEnable = PlayerPrefs.GetInt (m_kSoundKey, 1) == 1;
			applySound ();
		}

		public void ToggleSound () {
			m_soundEnable = !m_soundEnable;
			PlayerPrefs.SetInt (m_kSoundKey, m_soundEnable ? 1 : 0);
			applySound ();
		}

		private void applySound () {
			AudioListener.volume = m_soundEnable ? 1f : 0f;
		}
	}
}
