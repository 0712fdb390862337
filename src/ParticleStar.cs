/*
 * A star sprite that Drop activates at a point with a random velocity: x from -1 to 1 and y from
 * 1.5 to 3. Each Update pulls it down with gravity 6 and fades alpha by 1 per second, then
 * deactivates it at alpha 0 so it can be dropped again.
 */
using UnityEngine;

[RequireComponent (typeof (SpriteRenderer))]
public class ParticleStar : MonoBehaviour {
	const float m_kGravity = 6f;
	// Alpha lost per second, so a star is gone after about one second.
	const float m_kFadeSpeed = 1f;

	SpriteRenderer m_spriteRenderer;
	Vector3 m_velocity;

	void Awake () {
		m_spriteRenderer = GetComponent<SpriteRenderer> ();
	}

	public void Drop (Vector3 pos) {
		gameObject.SetActive (true);
		transform.position = pos;
		m_velocity = new Vector3 (Random.Range (-1f, 1f), Random.Range (1.5f, 3f));

		Color color = m_spriteRenderer.color;
		color.a = 1f;
		m_spriteRenderer.color = color;
	}

	void Update () {
		m_velocity.y -= m_kGravity * Time.deltaTime;
		transform.position = transform.position + m_velocity * Time.deltaTime;

		Color color = m_spriteRenderer.color;
		color.a -= m_kFadeSpeed * Time.deltaTime;
		m_spriteRenderer.color = color;

		if (color.a <= 0f) {
			gameObject.SetActive (false);
		}
	}
}
