/*
 * Runs a tower-stacking round in which a sideways-moving floor is stopped by a touch, clipped
 * against the floor below it, scored, and replaced by a new moving floor on top. The pair
 * m_beforeFloor/m_currentFloor and the list m_neckList hold the stack. m_super counts near-perfect
 * drops, and reaching 10 starts fever and queues bonus floors that Update drops one at a time.
 * When the round ends, the floors are swapped for a stretched neck and head sprite. ResetTower
 * must set m_currentFloor before StartBuild reads its width.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using PelbeLor;
using PelbeLor.Library.Unity;

public class Tower : MonoBehaviour
{
	/// <summary>
	/// Prefab cloned 30 times in Start into an inactive pool; it must carry a ParticleStar
	/// component.
	/// </summary>
	public GameObject FeverParticle;
	/// <summary>
	/// Cloned by makeFloor for every new floor; SetDino also swaps this prefab's sprite, so floors
	/// made afterwards use the current dino's look.
	/// </summary>
	public GameObject FloorObject;

	/// <summary>
	/// Effects chosen by streak in makeFloorEffect: 1 below 6, 2 from 6 to 9, 3 from 10 up.
	/// FloorEffect3 needs children named ef_flef_pati and ef_flef_pati_1.
	/// </summary>
	public GameObject FloorEffect1;
	public GameObject FloorEffect2;
	public GameObject FloorEffect3;

	public UILabel ChocoUndoLabel;
	public UILabel FeverPriceLabel;
	public UILabel HeadPriceLabel;

	Vector3 m_sunOriginPos;

	/// <summary>
	/// ResetTower sets this to 10, so 10 means no floor placed yet; stop and
	/// OnBuildDinosaurWhiteOut rely on that.
	/// </summary>
	int m_floor = 0;

	public int iFloor
	{
		get { return m_floor; }
		set { m_floor = value; }
	}

	/// <summary>
	/// m_beforeFloor is the top placed floor and m_currentFloor the moving one (or the latest bonus
	/// floor). buildDinosaur nulls both, which OnTouchScreen reads as a tap on the result screen.
	/// </summary>
	Floor m_beforeFloor;
	Floor m_currentFloor;
	Floor m_firstFloor;

	/// <summary>
	/// Holds the first floor plus every floor built since. buildDinosaur sizes the neck from its
	/// count, and Undo reads its second-to-last entry.
	/// </summary>
	List<Floor> m_neckList;

	/// <summary>
	/// Floors still to drop automatically. Touch input and boosters are refused while it is above
	/// zero.
	/// </summary>
	int m_bonusFloorCount = 0;

	GameObject m_neckLink;
	GameObject m_head;
	GameObject m_body;

	/// <summary>
	/// Ring buffer of stars; m_particleIndex wraps back to 0 after the 30th.
	/// </summary>
	List<ParticleStar> m_particleList;
	const int m_kParticleCount = 30;
	int m_particleIndex;

	/// <summary>
	/// Run of consecutive near-perfect drops; more than 9 triggers fever in checkFeverAndStart.
	/// </summary>
	int m_super = 0;
	public int Super
	{
		get { return m_super; }
	}

	int m_maxSuper = 0;

	/// <summary>
	/// m_isFeverStart is set only by the fever booster. It makes the next increaseSuper keep
	/// m_super at 10 instead of adding one.
	/// </summary>
	bool m_isFever;
	bool m_isFeverStart;

	AudioSource m_finishSound;
	AudioSource m_startSound;
	AudioSource m_coinSound;
	SuperSound m_superSound;

	/// <summary>
	/// Current booster prices. StartBuild resets them and each purchase raises them.
	/// </summary>
	int m_undoChoco;
	int m_feverPrice;
	int m_headPrice;

	// Use this for initialization
	void Start()
	{
		{
			m_neckList = new List<Floor>();

			// Children are found by name and must exist, or Start throws.
			m_firstFloor = transform.Find("FirstFloor").gameObject.GetComponent<Floor>();

			m_neckLink = transform.Find("Neck").gameObject;
			m_neckLink.SetActive(false);

			m_head = transform.Find("Head").gameObject;
			m_head.SetActive(false);

			m_body = transform.Find("Body").gameObject;
			// Runs after m_head, m_body and m_firstFloor are found, because SetDino writes sprites
			// into them. It also reads m_neckLink, which is found before this call.
			SetDino(UserManager.Instance.CurrentDino);

			m_firstFloor.Initialize();

			TouchUtility.SetCallback("BtTower", OnTouchScreen, 0);

			// Pool is built inactive once; dropBonusFloor reuses entries in turn rather than
			// creating new ones.
			m_particleList = new List<ParticleStar>();
			m_particleIndex = 0;
			for (int i = 0; i < m_kParticleCount; ++i)
			{
				ParticleStar particleStar = Instantiate(FeverParticle).GetComponent<ParticleStar>();
				particleStar.gameObject.SetActive(false);
				m_particleList.Add(particleStar);
			}

			m_finishSound = transform.Find("FinishSound").GetComponent<AudioSource>();
			m_startSound = transform.Find("StartSound").GetComponent<AudioSource>();
			m_coinSound = transform.Find("CoinSound").GetComponent<AudioSource>();
			m_superSound = GameObject.Find("Main Camera/SuperSound").GetComponent<SuperSound>();
		}
	}

	// Update is called once per frame
	void Update()
	{
		// Drops at most one bonus floor per frame, and waits while the camera reports kMove, so
		// each drop follows the previous camera climb.
		if (0 < m_bonusFloorCount && CameraManager.Instance.CurrentState != CameraManager.State.kMove)
		{
			dropBonusFloor();
		}
	}

	public void StartBuild()
	{
		// Clears fever, streak and pending bonus floors left from the last run.
		m_isFeverStart = false;
		m_isFever = false;

		m_super = 0;
		m_maxSuper = 0;
		m_bonusFloorCount = 0;
		{
			m_undoChoco = 100;
			m_feverPrice = 500;
			m_headPrice = 200;
			ChocoUndoLabel.text = string.Format("{0}",m_undoChoco);
			FeverPriceLabel.text = string.Format("{0}",m_feverPrice);

			// Without the no-ads purchase, the head-start label shows a text string instead of a
			// price. OnClickFtUp then goes through an interstitial rather than choco.
			if(SPASAdManager.Instance.IsNoAds){
				HeadPriceLabel.text = string.Format("{0}",m_headPrice);
			}else{
				HeadPriceLabel.text = StringBagStorage.Instance.GetString("gameui_undo");
			}
		}

		// First moving floor of the run, as wide as the current top floor.
		buildTower(m_currentFloor.GetWidth());

		UIManager.Instance.SetScore(iFloor);
		UIManager.Instance.SetSuperProgress(0);

		UIManager.Instance.ToggleReadyBoosterUI();

		UserManager.Instance.IncreaseGamePlayed();

		m_startSound.Play();

		// May at once replace that moving floor with dropped bonus floors.
		DinoBonus();

		SPASAdManager.Instance.LoadAdMobInterstitial();
	}

	void dropBonusFloor()
	{
		// Each bonus floor is placed at full width with no clipping and counts as one floor.
		iFloor++;

		UIManager.Instance.SetScore(iFloor);

		UIManager.Instance.SetTutorialProgress(iFloor);
		// iFloor reaches 11 on the first floor above the base, since ResetTower starts it at 10.
		if (iFloor == 11 && !m_isFever)
		{
			UIManager.Instance.ToggleGameBoosterUI();
		}

		// Width is copied from the floor below, so bonus floors never shrink.
		m_beforeFloor = m_currentFloor;
		m_currentFloor = makeFloor(m_beforeFloor.GetWidth());
		attachTower(m_beforeFloor, m_currentFloor);

		// Stopped at once, unlike buildTower which leaves the new floor kMoving.
		m_currentFloor.ChangeState(Floor.State.kStop);

		m_neckList.Add(m_currentFloor);

		makeFloorEffect(m_currentFloor);

		if (m_super >= 10)
		{
			m_currentFloor.WhiteEffect();
		}

		// Pending booster fever: checkFeverAndStart resets the count to m_super - 9, then the
		// decrement below applies. With m_super at 10 that is one floor, then the count reaches 0.
		if (m_isFeverStart)
		{
			if (checkFeverAndStart())
			{
				m_isFeverStart = false;
			}
		}

		if (m_isFever)
		{
			m_coinSound.Play();
			// Five stars per floor from the 30-entry pool, so entries are reused after six floors.
			for (int i = 0; i < 5; ++i)
			{
				ParticleStar particle = m_particleList[m_particleIndex];
				particle.Drop(m_currentFloor.transform.position);

				{
					m_particleIndex++;
					if (m_particleList.Count <= m_particleIndex)
					{
						m_particleIndex = 0;
					}
				}
			}

			UserManager.Instance.ChangeChoco(3);
		}

		// Floor sizes are in pixels at 100 per world unit; the camera climbs one floor height over
		// 0.15 seconds.
		CameraManager.Instance.MoveForce(new Vector3(0f, m_beforeFloor.GetHeight() / 100f), 0.15f);

		m_bonusFloorCount--;
		// After the last bonus floor, a moving floor is spawned so normal play resumes.
		if (m_bonusFloorCount == 0)
		{
			buildTower(m_currentFloor.GetWidth());
		}
	}

	/// <summary>
	/// Spawns two mirrored effect copies at the left and right edges of baseFloor, at its bottom,
	/// using m_beforeFloor's height for the offset. Example: centre x 0 and width 200 give x = -1
	/// and +1.
	/// </summary>
	void makeFloorEffect(Floor baseFloor)
	{
		float posX = baseFloor.transform.position.x;
		if (m_super < 6)
		{
			Vector3 tempScale = FloorEffect1.transform.localScale;
			// The loop body runs once with i = 0, so the i / 5f term adds nothing.
			for (int i = 0; i < 1; ++i)
			{
				GameObject efObj1 = Instantiate(FloorEffect1, new Vector3(posX - baseFloor.GetWidth() / 200f + i / 5f * baseFloor.GetWidth() / 200f, baseFloor.transform.position.y - m_beforeFloor.GetHeight() / 200f), new Quaternion()) as GameObject;
				efObj1.transform.localScale = tempScale;

				// Negating x flips the right copy; the later negation restores tempScale.
				tempScale.x = -tempScale.x;
				efObj1 = Instantiate(FloorEffect1, new Vector3(posX + baseFloor.GetWidth() / 200f - i / 5f * baseFloor.GetWidth() / 200f, baseFloor.transform.position.y - m_beforeFloor.GetHeight() / 200f), new Quaternion()) as GameObject;
				efObj1.transform.localScale = tempScale;
				tempScale.x = -tempScale.x;
			}
		}
		else if (m_super < 10)
		{
			Vector3 tempScale = FloorEffect2.transform.localScale;
			for (int i = 0; i < 1; ++i)
			{
				GameObject efObj1 = Instantiate(FloorEffect2, new Vector3(posX - baseFloor.GetWidth() / 200f + i / 5f * baseFloor.GetWidth() / 200f, baseFloor.transform.position.y - m_beforeFloor.GetHeight() / 200f), new Quaternion()) as GameObject;
				efObj1.transform.localScale = tempScale;
				tempScale.x = -tempScale.x;

				GameObject efObj2 = Instantiate(FloorEffect2, new Vector3(posX + baseFloor.GetWidth() / 200f - i / 5f * baseFloor.GetWidth() / 200f, baseFloor.transform.position.y - m_beforeFloor.GetHeight() / 200f), new Quaternion()) as GameObject;
				efObj2.transform.localScale = tempScale;
				tempScale.x = -tempScale.x;
			}
		}
		else
		{
			Vector3 tempScale = FloorEffect3.transform.localScale;
			for (int i = 0; i < 1; ++i)
			{
				GameObject efObj1 = Instantiate(FloorEffect3, new Vector3(posX - baseFloor.GetWidth() / 200f + i / 5f * baseFloor.GetWidth() / 200f, baseFloor.transform.position.y - m_beforeFloor.GetHeight() / 200f), new Quaternion()) as GameObject;
				efObj1.transform.localScale = tempScale;
				tempScale.x = -tempScale.x;

				GameObject efObj2 = Instantiate(FloorEffect3, new Vector3(posX + baseFloor.GetWidth() / 200f - i / 5f * baseFloor.GetWidth() / 200f, baseFloor.transform.position.y - m_beforeFloor.GetHeight() / 200f), new Quaternion()) as GameObject;
				efObj2.transform.localScale = tempScale;

				// These child effects get their own x scale negated as well.
				Vector3 tempScaleEffect = efObj2.transform.Find("ef_flef_pati").localScale;
				tempScaleEffect.x = -tempScaleEffect.x;
				efObj2.transform.Find("ef_flef_pati").localScale = tempScaleEffect;

				tempScaleEffect = efObj2.transform.Find("ef_flef_pati_1").localScale;
				tempScaleEffect.x = -tempScaleEffect.x;
				efObj2.transform.Find("ef_flef_pati_1").localScale = tempScaleEffect;

				tempScale.x = -tempScale.x;
			}
		}
	}

	void buildTower(float width)
	{
		// The moving floor becomes the base, and the new floor is stacked on it.
		m_beforeFloor = m_currentFloor;
		m_currentFloor = makeFloor(width);
		attachTower(m_beforeFloor, m_currentFloor);
		// Positioned after attachTower, so the stacked position exists before BoundPosition runs.
		m_currentFloor.BoundPosition();
		// Takes iFloor before OnTouchScreen increments it.
		m_currentFloor.SetFloor(iFloor);
		m_currentFloor.ChangeState(Floor.State.kMoving);

		m_neckList.Add(m_currentFloor);
	}

	Floor makeFloor(float width)
	{
		Floor floor = Instantiate(FloorObject).GetComponent<Floor>();
		// Parenting to the tower makes attachTower's localPosition relative to the tower.
		floor.transform.parent = this.transform;

		floor.Initialize();

		floor.SetWidth(width);
		return floor;
	}

	void attachTower(Floor baseFloor, Floor childFloor)
	{
		Vector3 pos = baseFloor.transform.localPosition;
		// Centres are half of each height apart. Example: two floors 40 px high sit 0.4 units
		// apart.
		pos.y += (baseFloor.GetHeight() / 100f + childFloor.GetHeight() / 100f) / 2f;
		childFloor.transform.localPosition = pos;
	}

	void buildDinosaur()
	{
		//지금 만들어진 타워 길이로 맨 꼭대기와 머리를 배치
		Vector3 pos = m_firstFloor.gameObject.transform.position;
		pos.x += m_firstFloor.GetWidth() / 100f / 2f;

		// Destroys every stacked floor except the first, which is hidden and reused by ResetTower.
		foreach (Floor floor in m_neckList)
		{
			if (m_firstFloor == floor)
			{
				continue;
			}

			Destroy(floor.gameObject);
		}

		m_firstFloor.gameObject.SetActive(false);

		//목을 남아있는 타워까지만큼 늘리고 머리를 위로 올려 놓음
		float spriteHeight = m_neckLink.GetComponent<SpriteRenderer>().sprite.textureRect.height;
		Vector3 scale = m_neckLink.transform.localScale;
		// Neck height equals one floor height per list entry. Example: height 40 with 25 entries
		// on a 100 px sprite gives scale 10.
		scale.y = m_firstFloor.GetHeight() * m_neckList.Count / spriteHeight;
		m_neckLink.transform.localScale = scale;
		m_neckLink.SetActive(true);
		m_head.SetActive(true);

		// Unity defers Destroy to the end of the frame, so this floor's transform is still
		// readable here.
		Floor lastFloor = m_neckList[m_neckList.Count - 1];
		Vector3 headPos = m_head.transform.position;
		// Head sits two floor heights above the last floor.
		headPos.y = lastFloor.transform.position.y + lastFloor.GetHeight() * 2 / 100f;
		m_head.transform.position = headPos;

		// OnTouchScreen reads these nulls as the result screen, so the next tap restarts.
		m_beforeFloor = null;
		m_currentFloor = null;
	}

	public void ResetTower()
	{
		// The base floor becomes current and the only list entry. StartBuild's buildTower then
		// makes it m_beforeFloor.
		iFloor = 10;
		m_head.SetActive(false);
		m_neckLink.SetActive(false);
		m_neckList.Clear();
		m_firstFloor.gameObject.SetActive(true);
		m_currentFloor = m_firstFloor;
		m_neckList.Add(m_currentFloor);
		SetDino(UserManager.Instance.CurrentDino);
	}

	void feverStart()
	{
		ScreenManager.Instance.ShowFeverAppear();
		m_isFever = true;
	}

	void stop()
	{
		// Touch stays off until OnRestartWhiteOut turns it back on.
		TouchManager.Instance.isTouchEnabled = false;

		m_bonusFloorCount = 0;

		// While the screen is white the tower becomes the dinosaur; afterwards the result UI
		// appears.
		ScreenManager.Instance.Splash(OnBuildDinosaurWhiteIn, OnBuildDinosaurWhiteOut);

		// Score and best streak are submitted before resetSuper clears m_super.
		UserManager.Instance.ApplyScore(iFloor);
		UserManager.Instance.ApplyMaxSuper(m_maxSuper);

		UIManager.Instance.CloseInGameUI();

		resetSuper();

		if (m_isFever)
		{
			ScreenManager.Instance.ShowFeverDisappear();
		}
		else
		{
			// With no floor placed, only the ready booster UI is toggled; otherwise both booster
			// panels are toggled.
			if (iFloor == 10)
			{
				UIManager.Instance.ToggleReadyBoosterUI();
			}
			else
			{
				UIManager.Instance.ToggleGameBoosterUI();
				UIManager.Instance.ToggleReadyBoosterUI();
			}
		}

		m_isFever = false;
		UIManager.Instance.SetSuperProgress(0);

		m_finishSound.Play();
		Camera.main.backgroundColor = new Color(0x82 / 255f, 0xff / 255f, 0xff / 255f);
	}

	void increaseSuper()
	{
		// Right after buying fever, the first super keeps m_super at 10 and only clears the flag.
		if (!m_isFeverStart)
		{
			m_super++;
		}
		else
		{
			m_isFeverStart = false;
		}

		UIManager.Instance.SetSuperProgress(m_super);
		// Shows the super text, plus "xN" on a second line once N is above 1.
		UIManager.Instance.EffectMessage(StringBagStorage.Instance.GetString("gameui_super") + (m_super > 1 ? "\nx" + m_super.ToString() : string.Empty), 60);

		if (m_maxSuper < m_super)
		{
			m_maxSuper = m_super;
		}

	}


	void resetSuper()
	{
		m_super = 0;
		UIManager.Instance.SetSuperProgress(m_super);
	}

	bool checkFeverAndStart()
	{
		if (9 < m_super)
		{

			// Queues one bonus floor per streak point above 9. Example: m_super 12 gives 3 floors.
			m_bonusFloorCount = m_super - 9;

			if (!m_isFever)
			{
				feverStart();
				UIManager.Instance.ToggleGameBoosterUI();
				UIManager.Instance.ToggleReadyBoosterUI();
			}
			// True tells OnTouchScreen not to build a moving floor, because the bonus drops will.
			return true;
		}

		return false;
	}


	public void OnTouchScreen()
	{
		if (0 < m_bonusFloorCount)
		{
			Debug.LogError("0 < m_bonusFloorCount");
			return;
		}

		// No current floor means the dinosaur result is showing, so a tap fades into a restart.
		if (null == m_currentFloor)
		{
			TouchManager.Instance.isTouchEnabled = false;
			ScreenManager.Instance.Splash(OnRestartWhiteIn, OnRestartWhiteOut);

			UIManager.Instance.ToggleResultUI();
			UIManager.Instance.ToggleBottomUI();
			return;
		}

		// With only the base floor there is nothing to compare against, so the tap is ignored.
		if (null == m_beforeFloor)
		{
			return;
		}

		m_currentFloor.ChangeState(Floor.State.kStop);

		Vector3 beforeLeft = m_beforeFloor.transform.position;
		// The moving floor was built at the same width as the floor below, so both pairs of edges
		// use m_beforeFloor's width.
		beforeLeft.x -= m_beforeFloor.GetWidth() / 100 / 2;

		Vector3 beforeRight = m_beforeFloor.transform.position;
		beforeRight.x += m_beforeFloor.GetWidth() / 100 / 2;

		Vector3 currentLeft = m_currentFloor.transform.position;
		currentLeft.x -= m_beforeFloor.GetWidth() / 100 / 2;
		Vector3 currentRight = m_currentFloor.transform.position;
		currentRight.x += m_beforeFloor.GetWidth() / 100 / 2;

		float leftEdge = currentLeft.x;
		float rightEdge = currentRight.x;
		float placedX = m_currentFloor.transform.position.x;
		float centerX = m_currentFloor.transform.position.x;
		// Example: a lower floor 200 wide under a moving floor centred 0.3 units to its right
		// gives rightEdge - beforeRight.x = 0.3, so the clipped width is 170 and 30 falls off.
		float width = (rightEdge - leftEdge) * 100f;
		float fell = m_currentFloor.GetWidth() - width;

		int fell_direction = 0;

		if (rightEdge > beforeRight.x)
		{
			// The centre moves half the overhang toward the floor below. In the 0.3 example it
			// moves 0.15 left, and centerX puts the falling piece's centre at 1.15 when the lower
			// floor is centred at 0.
			placedX -= (rightEdge - beforeRight.x) / 2;
			rightEdge = beforeRight.x;
			width = (rightEdge - leftEdge) * 100f;
			fell = m_currentFloor.GetWidth() - width;
			centerX = rightEdge + (m_currentFloor.GetWidth() - width) / 100f / 2;
			fell_direction = 1;
		}
		else if (leftEdge < beforeLeft.x)
		{
			placedX += (beforeLeft.x - leftEdge) / 2;
			leftEdge = beforeLeft.x;
			width = (rightEdge - leftEdge) * 100f;
			fell = m_currentFloor.GetWidth() - width;
			centerX = leftEdge - (m_currentFloor.GetWidth() - width) / 100f / 2;
			fell_direction = -1;
		}

		// A miss or a sliver of 5 px or less ends the round; a full miss gives a negative width.
		if (width <= 5f)
		{
			stop();
			return;
		}

		bool isSuper = false;
		bool isAwesome = false;
		int choco = 0;

		// Overhang under 6.5 px counts as super and earns 3 choco. Under 12 px is awesome and
		// earns 2. Anything else earns 1 and ends fever and the streak.
		if (fell < 6.5f)
		{
			increaseSuper();
			choco = 3;
			isSuper = true;
		}
		else if (fell < 12f)
		{
			isAwesome = true;
			UIManager.Instance.EffectMessage(StringBagStorage.Instance.GetString("gameui_awesome"), 50);
			choco = 2;
		}
		else
		{
			choco = 1;
		}

		UserManager.Instance.ChangeChoco(choco);

		if (isSuper)
		{
			m_superSound.PlaySound(m_super);
			// On a super the floor snaps to the exact width and x of the floor below, so nothing
			// falls.
			fell = 0f;
			width = m_beforeFloor.GetWidth();
			placedX = m_beforeFloor.transform.position.x;
		}
		else if (!isAwesome)
		{
			if(m_isFever)
			{
				ScreenManager.Instance.ShowFeverDisappear();
				UIManager.Instance.ToggleGameBoosterUI();
				UIManager.Instance.ToggleReadyBoosterUI();
			}
			m_isFever = false;
			resetSuper();
		}

		{
			Vector3 tempPos = m_currentFloor.transform.position;
			tempPos.x = placedX;

			m_currentFloor.SetPosition(tempPos);
			m_currentFloor.SetWidth(width);

			// checkFeverAndStart runs only on a super. When it starts bonus drops, no moving floor
			// or falling piece is made here.
			if (!isSuper || !checkFeverAndStart())
			{

				buildTower(m_currentFloor.GetWidth());

				if (0 < fell)
				{
					Floor fellFloor = makeFloor(fell);
					// After buildTower, m_beforeFloor is the floor just placed, so the cut piece
					// starts at its height.
					Vector3 tempPos2 = m_beforeFloor.transform.position;
					tempPos2.x = centerX;
					fellFloor.SetPosition(tempPos2);
					fellFloor.SetFallDirection(fell_direction);

					fellFloor.ChangeState(Floor.State.kFall);
				}
			}
		}

		// A bonus run leaves the placed floor as the current one; otherwise buildTower has made it
		// the one before.
		makeFloorEffect(0 < m_bonusFloorCount ? m_currentFloor : m_beforeFloor);

		// This branch is reached only when checkFeverAndStart returned true, so m_currentFloor is
		// still the floor just placed.
		if (m_super >= 10 && isSuper)
		{
			m_currentFloor.WhiteEffect();
		}

		CameraManager.Instance.MoveForce(new Vector3(0, m_beforeFloor.GetHeight() / 100f), 0.25f);

		// Score rises after all placement work, whether or not bonus floors were queued.
		iFloor++;

		UIManager.Instance.SetScore(iFloor);

		UIManager.Instance.SetTutorialProgress(iFloor);

		if (iFloor == 11 && !m_isFever)
		{
			UIManager.Instance.ToggleGameBoosterUI();
		}
	}

	public void OnTouchScreen(TouchPhase phase, Vector3 pos)
	{
		OnTouchScreen();
	}

	public void OnBuildDinosaurWhiteIn()
	{
		buildDinosaur();
		CameraManager.Instance.MoveForce(new Vector3(0.8f, 0), 0f);
	}

	public void OnBuildDinosaurWhiteOut()
	{
		// Zooms out by how many floors stand above 10. Example: iFloor 30 gives (-2.5, -5.6,
		// -24.6).
		CameraManager.Instance.MoveForce(new Vector3(-2.5f, -0.28f * (iFloor - 10), -10f + -7.3f * (iFloor - 10) / 10), 0.5f);
		UIManager.Instance.ToggleResultUI();
		UIManager.Instance.ToggleBottomUI();

		UIManager.Instance.SetResult(iFloor);


		SPASAdManager.Instance.ShowAdMobInterstisialGame();
	}

	public void OnRestartWhiteIn()
	{
		// Runs while the screen is white, so the camera jump and tower reset are hidden.
		CameraManager.Instance.Move(new Vector3(12.75f, 0, -7.02f), 0f);
		ResetTower();

		SetWeather();
	}

	public void OnRestartWhiteOut()
	{
		GameManager.Instance.StartBuild();
		TouchManager.Instance.isTouchEnabled = true;
	}

	public GameObject m_weatherRain;
	public GameObject m_weatherSnow;
	void SetWeather()
	{
		if(m_weatherRain == null)
		{
			m_weatherRain = GameObject.Find("Main Camera/ef_rain");
		}
		if(m_weatherSnow == null)
		{
			m_weatherSnow = GameObject.Find("Main Camera/ef_snow");
		}

		if(m_weatherRain == null || m_weatherSnow == null)
		{
			Debug.LogError("weather null");
			return;
		}
		// The integer Random.Range excludes its upper bound, so this yields 0 or 1 for rain or
		// snow.
		int randnum = UnityEngine.Random.Range(0,2);
		if(randnum == 0)
		{
			m_weatherRain.SetActive(true);
			m_weatherSnow.SetActive(false);
		}
		else if(randnum == 1)
		{
			m_weatherRain.SetActive(false);
			m_weatherSnow.SetActive(true);
		}
		else
		{
			m_weatherRain.SetActive(false);
			m_weatherSnow.SetActive(false);
		}
	}

	void RewardVideoCallBack()
	{
		// Acts only when the ad manager has flagged a granted reward; the flags are cleared after
		// the undo.
		if(!SPASAdManager.Instance.isRewardVideoGet)
		{
			return;
		}
		if (CameraManager.Instance.CurrentState == CameraManager.State.kMove)
		{
			return;
		}
		Undo();

		SPASAdManager.Instance.isRewardVideoGet = false;
		SPASAdManager.Instance.isRewardVideoPlay = false;
	}

	void Undo()
	{
		// The moving floor falls away, and the placed floor below becomes the moving one again.
		m_currentFloor.ChangeState(Floor.State.kFall);
		m_beforeFloor.ChangeState(Floor.State.kMoving);

		m_neckList.Remove(m_currentFloor);

		m_currentFloor = m_beforeFloor;

		// Needs at least two list entries after the removal. Example: [first, A, B] becomes
		// [first, A], with A moving over first.
		m_beforeFloor = m_neckList[m_neckList.Count - 2];

		// Restores full width, so a clipped floor regains the width of the floor below.
		m_currentFloor.SetWidth(m_beforeFloor.GetWidth());
		m_currentFloor.RandSpeed();

		iFloor--;

		UIManager.Instance.SetScore(iFloor);

		UIManager.Instance.SetTutorialProgress(iFloor);

		// Back on the base floor, this toggle pairs with the one made at iFloor 11.
		if (m_beforeFloor == m_firstFloor)
		{
			UIManager.Instance.ToggleGameBoosterUI();
		}

		CameraManager.Instance.MoveForce(new Vector3(0, -m_beforeFloor.GetHeight() / 100f), 0.25f);
	}

	public void OnClickBtUndo()
	{
		if (CameraManager.Instance.CurrentState == CameraManager.State.kMove)
		{
			return;
		}

		// The reward argument is ignored; RewardVideoCallBack checks the ad manager's flags
		// instead.
		SPASAdManager.Instance.ShowRewardVideo((bool reward)=>{
			RewardVideoCallBack();
		});
	}

	public void OnClickBtnChocoUndo()
	{
		if (CameraManager.Instance.CurrentState == CameraManager.State.kMove)
		{
			return;
		}

		if(UIManager.Instance.IsToggleGameBoosterUI())
		{
			return;
		}

		// Cost grows by 100 after each use: 100, 200, 300 within a run.
		if(false == UserManager.Instance.CheckEnoughChoco(m_undoChoco))
		{
			UIManager.Instance.EffectMessage(StringBagStorage.Instance.GetString("gameui_notenoughchoco"), 40);
			return;
		}

		UserManager.Instance.ChangeChoco(-m_undoChoco);

		Undo();

		m_undoChoco += 100;

		ChocoUndoLabel.text = string.Format("{0}",m_undoChoco);
	}

	void DinoBonus()
	{
		// ElectronicDino gets no starting bonus floors.
		if(UserManager.Instance.CurrentDino == (int)UserManager.eDino.ElectronicDino)
		{
			return;
		}
		UIManager.Instance.ToggleGameBoosterUI();
		int bonusCount = 0;
		switch(UserManager.Instance.CurrentDino)
		{
		case (int)UserManager.eDino.DuckDino:
			bonusCount = 10;
			break;
		case (int)UserManager.eDino.TurtleDino:
			bonusCount = 20;
			break;
		case (int)UserManager.eDino.MushroomDino:
			bonusCount = 30;
			break;
		case (int)UserManager.eDino.StyracosaurusDino:
			bonusCount = 40;
			break;
		case (int)UserManager.eDino.TyrannosaurusDino:
			bonusCount = 60;
			break;
		case (int)UserManager.eDino.MegaBossDino:
			bonusCount = 80;
			break;
		}
		m_bonusFloorCount = bonusCount;

		// Swaps the moving floor for dropped floors: it falls away, the top placed floor becomes
		// current, and the first bonus floor drops now while Update drops the rest.
		m_currentFloor.ChangeState(Floor.State.kFall);

		m_neckList.Remove(m_currentFloor);
		m_currentFloor = m_beforeFloor;
		dropBonusFloor();
	}

	public void OnClickFtUp()
	{
		if (CameraManager.Instance.CurrentState == CameraManager.State.kMove)
		{
			return;
		}

		if(0 < m_bonusFloorCount)
		{
			return;
		}
		if(false == TouchManager.Instance.isTouchEnabled)
		{
			return;
		}
		if(UIManager.Instance.IsToggleReadyBoosterUI())
		{
			return;
		}

		// No-ads players pay choco; other players watch an interstitial and get 10 floors only if
		// the ad manager flags a reward.
		if(SPASAdManager.Instance.IsNoAds)
		{
			OnClickBtHeadStart();
		}else{
			SPASAdManager.Instance.ShowAdMobInterstisial((bool reward)=>{

				if(SPASAdManager.Instance.isGetRewardInterstisial){
					SPASAdManager.Instance.isGetRewardInterstisial = false;
					SPASAdManager.Instance.isGetRewardInterstisialPlay = false;

					m_bonusFloorCount = 10;

					m_currentFloor.ChangeState(Floor.State.kFall);

					m_neckList.Remove(m_currentFloor);
					m_currentFloor = m_beforeFloor;
					dropBonusFloor();

					SPASAdManager.Instance.LoadAdMobInterstitial();
				}
			});
		}
	}

	public void OnClickBtHeadStart()
	{
		if (CameraManager.Instance.CurrentState == CameraManager.State.kMove)
		{
			return;
		}

		//Choco 쓰기!
		if(false == UserManager.Instance.CheckEnoughChoco(m_headPrice))
		{
			UIManager.Instance.EffectMessage(StringBagStorage.Instance.GetString("gameui_notenoughchoco"), 40);
			return;
		}

		UserManager.Instance.ChangeChoco(-m_headPrice);


		m_bonusFloorCount = 10;

		m_currentFloor.ChangeState(Floor.State.kFall);

		m_neckList.Remove(m_currentFloor);
		m_currentFloor = m_beforeFloor;
		dropBonusFloor();

		// Head start cost grows by 200 after each use.
		m_headPrice += 200;
		HeadPriceLabel.text = string.Format("{0}",m_headPrice);
	}

	public void OnClickBtFeverStart()
	{
		if (CameraManager.Instance.CurrentState == CameraManager.State.kMove)
		{
			return;
		}

		if(0 < m_bonusFloorCount)
		{
			return;
		}
		if(false == TouchManager.Instance.isTouchEnabled)
		{
			return;
		}
		if(UIManager.Instance.IsToggleReadyBoosterUI())
		{
			return;
		}

		//Choco 쓰기!
		if(false == UserManager.Instance.CheckEnoughChoco(m_feverPrice))
		{
			UIManager.Instance.EffectMessage(StringBagStorage.Instance.GetString("gameui_notenoughchoco"), 40);
			return;
		}

		UserManager.Instance.ChangeChoco(-m_feverPrice);


		// Setting the streak to 10 puts it one above the fever threshold in checkFeverAndStart.
		m_super = 10;
		UIManager.Instance.SetSuperProgress(m_super);
		feverStart();
		m_isFeverStart = true;

		if (iFloor == 10)
		{
			UIManager.Instance.ToggleReadyBoosterUI();
		}
		else
		{
			UIManager.Instance.ToggleGameBoosterUI();
			UIManager.Instance.ToggleReadyBoosterUI();
		}

		m_feverPrice += 500;
		FeverPriceLabel.text = string.Format("{0}",m_feverPrice);
	}

	public void OnStop()
	{
		stop();
	}

	public void SetDino(int id)
	{
		// Builds the sprite path from id - 2, with ElectronicDino using 7. Example: id 3 gives
		// "Sprites/dino01_". Suffixes 00 to 03 load the body, head, floor and neck.
		string strid = (id - 2).ToString();

		if(id == (int)UserManager.eDino.ElectronicDino)
		{
			strid = "7";
		}

		string loadStr = "Sprites/dino0" + strid + "_";
		
		m_head.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(loadStr + "01");
		m_body.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(loadStr + "00");
		Sprite spr = Resources.Load<Sprite>(loadStr+ "02");
		m_firstFloor.GetComponent<SpriteRenderer>().sprite = spr;
		FloorObject.GetComponent<SpriteRenderer>().sprite = spr;
		m_neckLink.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(loadStr + "03");
	}
}
