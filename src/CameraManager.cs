/*
 * Drives the main camera after the intro. A small state machine moves the camera linearly between
 * positions, and each frame the background and gradient colours are blended from the tower's floor
 * count. Initialize sets kIntro. OnIntroFinish disables the camera Animator, switches to kIdle and
 * looks up the Tower, which turns colour updates on. Move and MoveForce start a timed move that
 * Update advances until it settles in kIdle. autoSetResolution separately enlarges the UI camera's
 * view on screens taller than the 640x1136 reference.
 */
using UnityEngine;
using PelbeLor.Library.Unity;

public class CameraManager : TMonoSingleton<CameraManager>
{
    private Vector2 defaultResolution = new Vector2(640f, 1136f);
    private float defaultSize = 1f;

    public enum State
    {
        kInvalid = 0,
        kIntro = 1,
        kIdle,
        kMove,
    }

    private State m_state;
    private Vector3 m_startPosition;
    private Vector3 m_destination;
    private float m_moveTime;
    private float m_updateTime;
    public Camera m_uiCamera;
    private Tower m_tower;

    public SpriteRenderer m_gradSprite;
    public Color[] m_bgColorList;
    public Color[] m_gradColorList;

    public State CurrentState { get { return m_state; } }

    public GameObject[] m_mapEffect;

    public override void Initialize()
    {
        m_state = State.kIntro;
    }

    void Update()
    {

        switch (m_state)
        {
            case State.kMove:
                // Progress is elapsed time over move time, clamped to 1 so the last frame lands
                // exactly on the destination. For example, with a 0.5 s move, 0.25 s in gives
                // ratio 0.5 and the camera is halfway.
                m_updateTime += Time.deltaTime;
                float fRatio = m_updateTime / m_moveTime;
                if (fRatio >= 1.0f)
                {
                    fRatio = 1.0f;
                }

                Vector3 desPos = m_startPosition;
                desPos.x += (m_destination.x - m_startPosition.x) * fRatio;
                desPos.y += (m_destination.y - m_startPosition.y) * fRatio;
                desPos.z += (m_destination.z - m_startPosition.z) * fRatio;
                Camera.main.transform.position = desPos;

                // The state only changes once elapsed time strictly exceeds the move time. The
                // frame that reaches ratio 1 still places the camera before it goes idle.
                if (m_updateTime > m_moveTime)
                {
                    ChangeState(State.kIdle);
                }
                break;
        }

        // m_tower stays null until OnIntroFinish finds it, so no colours change during the intro.
        if (m_tower != null)
        {
            UpdateColor();
        }

    }

    /// <summary>
    /// Compares height/width with the reference ratio 1136/640 = 1.775. A taller screen scales the
    /// size by the excess; for example, 1080x2160 gives ratio 2.0 and size (1/1.775)*2 ≈ 1.13. A
    /// wider or equal screen keeps size 1.
    /// </summary>
    public void autoSetResolution()
    {
        float height = Screen.height;
        float width = Screen.width;
        float curRatio = height / width;
        float standardRatio = defaultResolution.y / defaultResolution.x;
        if (m_uiCamera == null)
        {
            // Looked up by name under "UI Root" only when no camera was assigned in the inspector.
            m_uiCamera = GameObject.Find("UI Root").transform.Find("Camera").GetComponent<Camera>();
        }

        if (curRatio > standardRatio)
        {
            m_uiCamera.orthographicSize = (defaultSize / standardRatio) * curRatio;
        }
        else
        {
            m_uiCamera.orthographicSize = defaultSize;
        }
    }

    /// <summary>
    /// Each call restarts the timer from the camera's current position. A call made mid-move
    /// therefore starts a fresh move from wherever the camera is.
    /// </summary>
    public void Move(Vector3 pos, float time)
    {
        m_updateTime = 0.0f;
        m_startPosition = Camera.main.transform.position;
        m_destination = pos;
        m_moveTime = time;
        ChangeState(State.kMove);
    }

    /// <summary>
    /// Takes an offset rather than a target, so the destination is relative to the camera's
    /// position at the time of the call.
    /// </summary>
    public void MoveForce(Vector3 force, float time)
    {
        Vector3 destination = Camera.main.transform.position + force;
        Move(destination, time);
    }

    /// <summary>
    /// Only records the new state. The kMove case adds no extra work; the move data is already set
    /// by Move.
    /// </summary>
    public void ChangeState(State state)
    {
        m_state = state;

        switch (m_state)
        {
            case State.kMove:
                break;
        }
    }

    /// <summary>
    /// Disables the camera's Animator so the intro animation stops driving the camera and later
    /// moves set its position directly. Fetching the Tower last is what enables UpdateColor in
    /// Update.
    /// </summary>
    public void OnIntroFinish()
    {
        TMonoSingleton<GameManager>.Instance.OnReadyStart();
        Camera.main.gameObject.GetComponent<Animator>().enabled = false;
        ChangeState(CameraManager.State.kIdle);
        m_tower = GameObject.Find("Tower").GetComponent<Tower>();
    }

    private void UpdateColor()
    {
        // Only null lists are skipped here; the length rule in the comment below is not checked.
        if (m_bgColorList == null || m_gradColorList == null)
        {
            return;
        }
        // Colours cycle every 350 floors in seven 50-floor bands. Each band blends from the
        // previous entry to its own, and band 0 blends from entry 6, so both
        // lists need at least 7 colours. For example, floor 420 gives index 70, band 1, and
        // progress 0.4 from colour 0 to colour 1.
        int index = m_tower.iFloor % 350;
        int nextIndex = 0;
        int beforeIndex = 0;
        float progress = 0.0f;
        if (index < 50)
        {
            nextIndex = 0;
            beforeIndex = 6;
            progress = index / 50f;
        }
        else if (index < 100)
        {
            nextIndex = 1;
            beforeIndex = 0;
            progress = (index - 50f) / 50f;
        }
        else if (index < 150)
        {
            nextIndex = 2;
            beforeIndex = 1;
            progress = (index - 100f) / 50f;
        }
        else if (index < 200)
        {
            nextIndex = 3;
            beforeIndex = 2;
            progress = (index - 150f) / 50f;
        }
        else if (index < 250)
        {
            nextIndex = 4;
            beforeIndex = 3;
            progress = (index - 200f) / 50f;
        }
        else if (index < 300)
        {
            nextIndex = 5;
            beforeIndex = 4;
            progress = (index - 250f) / 50f;
        }
        else
        {
            nextIndex = 6;
            beforeIndex = 5;
            progress = (index - 300f) / 50f;
        }
        // Both lists use the same band and progress, so the background and gradient sprite change
        // together.
        Camera.main.backgroundColor = calculateProgressColor(m_bgColorList[beforeIndex], m_bgColorList[nextIndex], progress);
        m_gradSprite.color = calculateProgressColor(m_gradColorList[beforeIndex], m_gradColorList[nextIndex], progress);

    }

    /// <summary>
    /// Blends each channel linearly, for example red 0.2 to 0.7 at progress 0.4 gives 0.4. Alpha is
    /// not blended; the three-argument Color sets it to 1.
    /// </summary>
    private Color calculateProgressColor(Color beforeColor, Color nextColor, float progress)
    {
        float red = beforeColor.r + ((nextColor.r - beforeColor.r) * progress);
        float green = beforeColor.g + ((nextColor.g - beforeColor.g) * progress);
        float blue = beforeColor.b + ((nextColor.b - beforeColor.b) * progress);
        return new Color(red, green, blue);
    }
}
