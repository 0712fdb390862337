/*
 * Controls one floor block. While moving, it slides sideways every frame and turns back at the
 * left or right screen edge. While falling, it drifts, drops faster each frame, tilts and fades
 * until it destroys itself. Initialize must run first, because every width or height query reads
 * the sprite renderer it caches. Horizontal speed is recalculated whenever the width or floor
 * changes.
 */
using UnityEngine;
using PelbeLor;

public class Floor : MonoBehaviour {
	public enum State {
		kInvalid,
		kIdle,
		kMoving,
		kStop,
		kFall,
		kNeck
	};

	private State m_state;

	private SpriteRenderer m_spriteRenderer;

	public float m_speedX = 0.075f;
	public float m_speedY = 0.05f;

	private const float m_kDefaultSpeed = 0.024f;
	private const float m_kMaxSpeed = 0.15f;
	private float m_baseWidth;

	private int m_fallDirection;
	private int m_floor = 0;
	private SpriteRenderer m_whiteEffect;
	private bool m_isWhite;
	private float m_whiteSpeed = 1.5f;

	private void Update () {
        // While paused, neither the flash fade nor any movement advances.
        if (SystemManager.Instance.IsPaused == true)
        {
            return;
        }

		if ( m_isWhite == true ) {
			m_whiteEffect.enabled = true;

			Color color = m_whiteEffect.color;
			// This fade scales with deltaTime, so alpha drops 1.5 per second whatever the frame
			// rate.
			color.a -= Time.deltaTime * m_whiteSpeed;

			m_whiteEffect.color = color;

			if ( color.a <= 0 ) {
				m_isWhite = false;
			}
		}

		switch ( m_state ) {
			case State.kMoving: {
					Vector3 position = transform.position;

					float dir = m_speedX > 0 ? 1 : -1;

					position.x += m_speedX;

					float width = GetWidth() / 100;
                    
					// The screen x is the right edge when heading right and zero when heading
					// left. Setting z to the negated camera z projects the edge to that depth in
					// front of the camera.
					Vector3 size = new Vector3( Screen.width * (dir == 1 ? 1 : 0), 0 );
					size.z = -Camera.main.transform.position.z;

					Vector3 world = Camera.main.ScreenToWorldPoint( size );
					// Pulling the edge in by half the block's width keeps the whole block on
					// screen.
					world.x += width/2 * -dir;

					// When the block overshoots the edge, it is snapped back and its direction
					// reversed.
					if ( (dir == 1 && world.x < position.x) || (dir == -1 && world.x > position.x) ) {
						position.x = world.x;
						m_speedX = -m_speedX;                        
					}

					transform.position = position;
				}
				break;

			case State.kFall: {
					Vector3 position = transform.position;
					position.x += 0.0075f * m_fallDirection;
					position.y -= m_speedY;

					transform.position = position;

					// These fall steps are applied per frame, not scaled by time. Alpha loses 0.05
					// per frame, so a fully opaque block is destroyed after 20 frames.
					m_speedY += 0.005f;

					Quaternion rotation = transform.rotation;
					rotation.z -= 0.005f * m_fallDirection;
					transform.rotation = rotation;

					Color color = m_spriteRenderer.color;
					color.a -= 0.05f;

					m_spriteRenderer.color = color;

					if ( color.a <= 0 ) {
						Destroy( gameObject );
					}
				}
				break;
		}
	}

	public void Initialize() {
		m_state			= State.kIdle;
		m_spriteRenderer= gameObject.GetComponent< SpriteRenderer >();
		m_baseWidth		= GetWidth();

		m_whiteEffect	= transform.Find( "White" ).GetComponent< SpriteRenderer >();
	}

	public void SetPosition( Vector3 pos ) {
		transform.position = pos;
	}

	/// <summary>
	/// Places the block at a randomly chosen screen edge and multiplies the speed by that side's
	/// sign.
	/// </summary>
	public void BoundPosition() {
		Vector3 position = transform.position;

		float dir = Random.Range( 0, 2 ) > 0 ? 1 : -1;
		position.x += m_speedX;

		float width = GetWidth() / 100;

		Vector3 size = new Vector3( Screen.width * (dir == 1 ? 1 : 0), 0 );
		size.z = -Camera.main.transform.position.z;

		Vector3 world = Camera.main.ScreenToWorldPoint( size );
		world.x += width / 2 * -dir;

		Vector3 pos = transform.position;
		pos.x = world.x;
		SetPosition( pos );

		m_speedX = m_speedX * dir;
	}

	public void RandSpeed() {
		m_speedX = m_speedX * (Random.Range( 0, 2 ) > 0 ? 1 : -1);
	}

	public void UpdateSpeed() {
		// For example, Super 14 with half the base width gives 0.024 + 0.126 × (0.2 + 0.1) =
		// 0.0618.
		float plus = (GameManager.Instance.Tower.Super - 10) > 0 ? (GameManager.Instance.Tower.Super - 10) * 0.025f : 0.0f;
        m_speedX = m_kDefaultSpeed + 0.126f * ((1.0f - GetWidth() / m_baseWidth) * 0.4f + plus );

		if ( m_speedX > m_kMaxSpeed ) {
			m_speedX = m_kMaxSpeed;
		}
	}

	public void SetFloor( int floor ) {
		m_floor = floor;
		UpdateSpeed();
	}

	public void SetWidth( float width ) {
		Vector3 scale = transform.localScale;
		// Scale is stored relative to the texture width, so GetWidth returns the requested pixel
		// width.
		scale.x = width / m_spriteRenderer.sprite.texture.width;
		transform.localScale = scale;
		UpdateSpeed();
	}

	public void WhiteEffect() {
		if ( m_whiteEffect != null ) {
			m_isWhite = true;
		}
	}

	public float GetHeight() {
		return transform.localScale.y * m_spriteRenderer.sprite.texture.height;
	}

	public float GetWidth() {
		return transform.localScale.x * m_spriteRenderer.sprite.texture.width;
	}

	public void SetFallDirection( int direction ) {
		m_fallDirection = direction;
	}

	public void ChangeState( State state ) {
		m_state = state;

		switch ( m_state ) {
			case State.kMoving:
				break;
			case State.kStop:
				{
					// Only the stop state triggers a side effect: its sound plays.
					GetComponent< AudioSource >().Play();
				}
				break;
			case State.kFall:
				break;
		}
	}
}
