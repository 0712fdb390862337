using UnityEngine;

public class SuperGuage : MonoBehaviour {
	// Fever starts above a combo of 9, so the gauge is full from 10 on.
	const float m_kFeverSuper = 10f;

	UISprite m_sprite;

	public void SetProgress (int super) {
		if (null == m_sprite) {
			m_sprite = GetComponent<UISprite> ();
		}
		float fill = super / m_kFeverSuper;
		m_sprite.fillAmount = fill > 1f ? 1f : (fill < 0f ? 0f : fill);
	}
}
