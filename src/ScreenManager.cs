/*
 * Singleton that flashes a full-screen white sprite and shows the fever frame. Splash arms the
 * flash; Update raises m_box alpha from 0 to 1 and runs the white-in callback, then lowers it back
 * to 0 and runs the white-out callback. Initialize must run first, since it caches the Animator
 * and the FeverFrame object.
 */
using UnityEngine;
using PelbeLor.Library.Unity;

public class ScreenManager : TMonoSingleton<ScreenManager>
{
	private Animator m_anim;

	private PelbeLor.VoidCallback m_whiteInCallback;
	private PelbeLor.VoidCallback m_whiteOutCallback;

	private bool m_isSplash;

	private GameObject m_feverFrame;

	public SpriteRenderer m_box;
	private bool m_isAlpha;
	private Color m_color;
	private float m_timeSpeed = 3.5f;

	public bool IsInSplash {
		// True only in the fading-out half, from full white until transparent.
		get { return m_isSplash && m_isAlpha; }
	}

	public override void Initialize ()
	{
		m_anim = GetComponent<Animator> ();
		m_isSplash = false;
		m_isAlpha = false;
		m_color = new Color (1f, 1f, 1f, 0f);

		m_feverFrame = GameObject.Find ("FeverFrame");
		m_feverFrame.SetActive (false);
	}

	private void Update ()
	{
		if (m_isSplash) {
			if (!m_isAlpha) {
				
				if (m_color.a < 1f) {
					// At 3.5 per second each half lasts about 0.29 s; at 60 fps alpha rises by
					// about 0.058 per frame.
					m_color.a += Time.deltaTime * m_timeSpeed;

					if (m_color.a >= 1f) {
						m_isAlpha = true;
						OnWhiteInCallback ();
					}

					m_box.color = m_color;
				}
				
			} else {
				
				// The last fade-in frame can overshoot, e.g. to 1.04, so the fade-out starts from
				// exactly 1.
				if (m_color.a > 1f)
					m_color.a = 1f;
				
				m_color.a -= Time.deltaTime * m_timeSpeed;

				if (m_color.a < 0f) {
					m_color.a = 0f;
					m_isSplash = false;

					OnWhiteOutCallback ();
				}
				
				m_box.color = m_color;
			}
		}
	}


	public void Splash (PelbeLor.VoidCallback wiCallback, PelbeLor.VoidCallback woCallback)
	{
		// Calling this again mid-flash restarts from transparent and replaces both callbacks.
		m_color = new Color (1f, 1f, 1f, 0f);
		m_isAlpha = false;
		m_isSplash = true;
		m_whiteInCallback = wiCallback;
		m_whiteOutCallback = woCallback;
	}

	public void OnWhiteInCallback ()
	{
		if (null != m_whiteInCallback) {
			// Cleared before running, so each callback fires at most once per splash and one that
			// starts a new splash keeps the new callback.
			PelbeLor.VoidCallback callback = m_whiteInCallback;
			m_whiteInCallback = null;
			callback ();
		}
	}

	public void OnWhiteOutCallback ()
	{
		m_isSplash = false;
		if (null != m_whiteOutCallback) {
			PelbeLor.VoidCallback callback = m_whiteOutCallback;
			m_whiteOutCallback = null;
			callback ();
		}
	}

	public void ShowFeverAppear ()
	{
		m_feverFrame.SetActive (true);
		m_feverFrame.GetComponent<AudioSource> ().Play ();
	}

	public void ShowFeverDisappear ()
	{
		m_feverFrame.GetComponent<Animator> ().Play ("Fever_Disappear");
	}
}
