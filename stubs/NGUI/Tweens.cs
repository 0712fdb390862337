// Stand-in for NGUI (UI asset): UITweener and the alpha, scale and position tweens.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate> ();

	float m_factor;
	bool m_forward = true;

	// Setting it applies the tween at once.
	public float tweenFactor {
		get { return m_factor; }
		set {
			m_factor = Math.Max (0f, Math.Min (1f, value));
			OnUpdate (m_factor);
		}
	}

	public void PlayForward () {
		play (true);
	}

	// Plays back toward the start once it has left it, forward otherwise.
	public void Toggle () {
		play (m_factor <= 0f);
	}

	public void ResetToBeginning () {
		tweenFactor = m_forward ? 0f : 1f;
	}

	void play (bool forward) {
		m_forward = forward;
		enabled = true;
	}

	/// <summary>
	/// Moves the factor linearly and plays once, unlike NGUI's UITweener, which also applies its
	/// animation curve, start delay and loop or ping-pong style.
	/// </summary>
	void Update () {
		float step = duration > 0f ? Time.deltaTime / duration : 1f;
		tweenFactor = m_factor + (m_forward ? step : -step);
		if (m_forward ? m_factor >= 1f : m_factor <= 0f) {
			enabled = false;
			EventDelegate.Execute (onFinished);
		}
	}

	protected abstract void OnUpdate (float factor);
}

public class TweenAlpha : UITweener {
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate (float factor) {
		GetComponent<UIWidget> ().alpha = from + (to - from) * factor;
	}
}

public class TweenScale : UITweener {
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate (float factor) {
		transform.localScale = from + (to - from) * factor;
	}
}

public class TweenPosition : UITweener {
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate (float factor) {
		transform.localPosition = from + (to - from) * factor;
	}
}
