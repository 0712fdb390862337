/*
 * Builds the game's whole scene in code. It resets the engine, fixes the screen size and the save
 * file, and gives FakeStore its prices. Then it creates the managers, camera, screen effects,
 * tower and NGUI interface as named GameObjects. Program and the game's scripts look these objects
 * up by name, so a name changed here must also change where it is looked up. The two static fields
 * keep the UI manager and the tower so that later steps can wire buttons to them, which is why
 * buildTower has to run before buildUI.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using PelbeLor;

namespace Play {
	// Unity's part: the scene that the game's scripts look up, built in code.
	public static class PlayScene {
		/// <summary>
		/// Set in Build before any button is made; every button that calls the UI manager takes
		/// this as its target, so it must not be null when buildUI runs.
		/// </summary>
		static UIManager m_ui;
		/// <summary>
		/// Set in buildTower; the booster and pause buttons and the three price labels are wired to
		/// this tower, which is why buildTower comes before buildUI.
		/// </summary>
		static Tower m_tower;

		/// <summary>
		/// Items of the option popup's language list, in the same order as the first thirteen
		/// SupportLanguage values; Program.choose trims each item before comparing, so whitespace
		/// at an entry's ends does not stop a match.
		/// </summary>
		public static readonly string[] m_kLanguages = {
			"English", "한국어", "Français", "Español", "Português", "中文(简体)", "日本語",
			"Русский", "Deutsch", "中文(繁體)", "ภาษาอังกฤษ", "Bahasa Indonesia", "Tiếng Việt\r"
		};

		// Empties the engine, points PlayerPrefs at the file and builds the scene; StartScene starts it.
		public static void Build (string prefsPath) {
			// Reset comes first so that nothing from an earlier build remains.
			Engine.Reset ();
			// A 720 by 1280 portrait screen; the console's tap command aims at its centre, (360,
			// 640), and the UI root's width of 720 matches it.
			Screen.width = 720;
			Screen.height = 1280;
			Screen.dpi = 320;
			PlayerPrefs.FilePath = prefsPath;
			// The store's console: the prices the store hands out.
			FakeStore.SetPrice ("ds_noads", "$1.99");
			FakeStore.SetPrice ("ds_dino1", "$2.99");
			FakeStore.SetPrice ("ds_dino2", "$4.99");
			FakeStore.SetPrice ("ds_choco1", "$0.99");
			FakeStore.SetPrice ("ds_choco2", "$2.99");
			FakeStore.SetPrice ("ds_choco3", "$6.99");

			// The three managers are added first, each on its own root object; the UIManager
			// component is kept in m_ui for wiring UI buttons later.
			add ("Initializer", null).AddComponent<Initializer> ();
			m_ui = add ("UIManager", null).AddComponent<UIManager> ();
			add ("GameManager", null).AddComponent<GameManager> ();
			buildCamera ();
			buildScreen ();
			buildTower ();
			buildUI ();
		}

		static void buildCamera () {
			GameObject cam = add ("Main Camera", null);
			// The camera sits at x 12.75, the same x as the tower, and 7.02 in front of it on z.
			cam.transform.position = new Vector3 (12.75f, 0f, -7.02f);
			cam.AddComponent<Camera> ().fieldOfView = 60f;
			cam.AddComponent<Animator> ().AddState ("Intro", 1.5f, "OnIntroStart", "OnIntroFinish");
			cam.AddComponent<CameraAnimationFunction> ();
			GameObject superSound = add ("SuperSound", cam);
			List<AudioSource> sounds = new List<AudioSource> ();
			// Ten sources named Super1 to Super10 (i = 0 gives Super1), handed to SuperSound as
			// one array in that order.
			for (int i = 0; i < 10; ++i) {
				sounds.Add (add ("Super" + (i + 1), superSound).AddComponent<AudioSource> ());
			}
			superSound.AddComponent<SuperSound> ().m_sounds = sounds.ToArray ();
			add ("ef_rain", cam);
			add ("ef_snow", cam);

			// CameraManager lives on its own root object but is given the Gradient sprite that
			// hangs under the camera.
			CameraManager cameraManager = add ("CameraManager", null).AddComponent<CameraManager> ();
			cameraManager.m_gradSprite = add ("Gradient", cam).AddComponent<SpriteRenderer> ();
			// Seven background colours; the gradient list below also has seven, entry for entry.
			cameraManager.m_bgColorList = new Color[] {
				new Color (0.51f, 1f, 1f), new Color (0.4f, 0.8f, 1f), new Color (1f, 0.7f, 0.4f), new Color (0.9f, 0.4f, 0.5f),
				new Color (0.3f, 0.2f, 0.5f), new Color (0.1f, 0.1f, 0.3f), new Color (0.2f, 0.6f, 0.9f)
			};
			cameraManager.m_gradColorList = new Color[] {
				Color.white, new Color (0.9f, 1f, 1f), new Color (1f, 0.9f, 0.7f), new Color (1f, 0.7f, 0.7f),
				new Color (0.6f, 0.5f, 0.8f), new Color (0.3f, 0.3f, 0.5f), new Color (0.8f, 0.9f, 1f)
			};

			GameObject tree = add ("Tree", null);
			Animator treeAnim = tree.AddComponent<Animator> ();
			treeAnim.AddState ("Tree_Idle", 0f);
			treeAnim.AddState ("Tree_Appear", 0.5f);
			tree.AddComponent<IntroTree> ();
		}

		/// <summary>
		/// The white box starts fully transparent (alpha 0) and is handed to ScreenManager; the
		/// fever frame's disappear state names Deactive, and Program counts FeverFrame among its
		/// panels.
		/// </summary>
		static void buildScreen () {
			GameObject screen = add ("ScreenManager", null);
			screen.AddComponent<Animator> ();
			SpriteRenderer box = add ("WhiteBox", screen).AddComponent<SpriteRenderer> ();
			box.color = new Color (1f, 1f, 1f, 0f);
			screen.AddComponent<ScreenManager> ().m_box = box;

			GameObject fever = add ("FeverFrame", null);
			Animator anim = fever.AddComponent<Animator> ();
			anim.AddState ("Fever_Appear", 0.3f);
			anim.AddState ("Fever_Disappear", 0.3f, "Deactive");
			fever.AddComponent<AnimationFunction> ();
			fever.AddComponent<AudioSource> ();
		}

		/// <summary>
		/// The tower stands at (12.75, -1.5), below the camera on the same x; its first floor is
		/// built in place, while a second floor of the same make is stored as the tower's
		/// FloorObject prefab.
		/// </summary>
		static void buildTower () {
			GameObject go = add ("Tower", null);
			go.transform.position = new Vector3 (12.75f, -1.5f, 0f);
			m_tower = go.AddComponent<Tower> ();
			floor (add ("FirstFloor", go));
			add ("Neck", go).AddComponent<SpriteRenderer> ();
			add ("Head", go).AddComponent<SpriteRenderer> ();
			add ("Body", go).AddComponent<SpriteRenderer> ();
			add ("FinishSound", go).AddComponent<AudioSource> ();
			add ("StartSound", go).AddComponent<AudioSource> ();
			add ("CoinSound", go).AddComponent<AudioSource> ();
			// BtTower is a root object with a Touchable, so TouchUtility.SetCallback can find it
			// by name and give it a touch callback.
			add ("BtTower", null).AddComponent<Touchable> ();

			// floor returns the object it fills, so the same helper builds FirstFloor inside the
			// tower and the standalone Floor template turned into a prefab here.
			m_tower.FloorObject = Engine.MakePrefab (floor (add ("Floor", null)));
			m_tower.FloorEffect1 = effect ("FloorEffect1");
			m_tower.FloorEffect2 = effect ("FloorEffect2");
			// FloorEffect3 is made first so its two particle children can be added; effect then
			// reuses it instead of creating a new object.
			GameObject effect3 = add ("FloorEffect3", null);
			add ("ef_flef_pati", effect3);
			add ("ef_flef_pati_1", effect3);
			m_tower.FloorEffect3 = effect ("FloorEffect3", effect3);
			// The star gets its SpriteRenderer before ParticleStar, which requires one and reads
			// it in Awake.
			GameObject star = add ("Star", null);
			star.AddComponent<SpriteRenderer> ();
			star.AddComponent<ParticleStar> ();
			m_tower.FeverParticle = Engine.MakePrefab (star);
		}

		/// <summary>
		/// Gives a floor its sprite, Floor script, sound and a child White sprite that starts
		/// transparent and disabled; returns the same object for chaining.
		/// </summary>
		static GameObject floor (GameObject go) {
			go.AddComponent<SpriteRenderer> ();
			go.AddComponent<Floor> ();
			go.AddComponent<AudioSource> ();
			SpriteRenderer white = add ("White", go).AddComponent<SpriteRenderer> ();
			white.color = new Color (1f, 1f, 1f, 0f);
			white.enabled = false;
			return go;
		}

		/// <summary>
		/// With go null, a new root object of that name is made; with go given, name is not used.
		/// Either way the object gets a 0.3 Effect state that names Die, and the result goes
		/// through Engine.MakePrefab.
		/// </summary>
		static GameObject effect (string name, GameObject go = null) {
			go = go ?? add (name, null);
			go.AddComponent<Animator> ().AddState ("Effect", 0.3f, "Die");
			go.AddComponent<AnimationFunction> ();
			return Engine.MakePrefab (go);
		}

		static void buildUI () {
			GameObject root = add ("UI Root", null);
			root.AddComponent<UIPanel> ().width = 720;
			GameObject cam = add ("Camera", root);
			cam.AddComponent<Camera> ().orthographicSize = 1f;
			cam.AddComponent<UICamera> ();

			add ("TitleUI", root);
			buildInGame (root);
			buildBoosters (root);

			// The result panel grows from scale 0 to 1; when that tween finishes it calls the UI
			// manager's OnResultAnimationFinish.
			GameObject result = add ("ResultUI", root);
			result.AddComponent<ResultUI> ();
			label ("LabelScore", result, "");
			label ("LabelScoreShadow", result, "");
			localize (label ("LabelTap", result, ""), "resultui_tap");
			tween<TweenScale> (result, Vector3.zero, Vector3.one).onFinished.Add (new EventDelegate (m_ui, "OnResultAnimationFinish"));

			GameObject bottom = add ("BottomUI", root);
			// The bottom bar slides up from y -300 to its place; like every tween made here it
			// starts disabled at factor 0, so Program.isShown treats the panel as hidden until
			// something plays it.
			tween<TweenPosition> (bottom, new Vector3 (0f, -300f), Vector3.zero);
			button ("BtDinosaur", bottom, m_ui, "OnClickBtDinosaur");
			button ("BtShop", bottom, m_ui, "OnClickShopBtn");
			button ("BtOption", bottom, m_ui, "OnClickBtOption");
			button ("BtLeaderBoard", bottom, m_ui, "OnClickBtLeaderBoard");
			button ("BtAchievement", bottom, m_ui, "OnClickBtAchivement");
			button ("BtMoreApps", bottom, m_ui, "OnClickBtMoreApps");

			buildDinosaurUI (root);
			buildPopups (root);
		}

		static void buildInGame (GameObject root) {
			GameObject inGame = add ("InGameUI", root);
			inGame.AddComponent<InGameUI> ();
			// Both score labels get a scale pop from 1.3 to 1, shortened to 0.2 seconds from the
			// helper's 0.3.
			foreach (string name in new string[] { "LabelScore", "LabelScoreShadow" }) {
				UILabel score = label (name, inGame, "");
				TweenScale pop = tween<TweenScale> (score.gameObject, new Vector3 (1.3f, 1.3f, 1f), Vector3.one);
				pop.duration = 0.2f;
			}
			UILabel tutorial = label ("LabelTutorial", inGame, "");
			localize (tutorial, "gameui_tutorial");
			tween<TweenAlpha> (tutorial.gameObject, 0f, 1f);
			tween<TweenScale> (tutorial.gameObject, new Vector3 (0.5f, 0.5f, 1f), Vector3.one);
			// The effect message fades from 1 to 0 while shrinking from 1.5 to 1; its shadow is a
			// child, so Program.showLabels skips both once the message's alpha reaches 0.
			UILabel message = label ("LabelEffectMessage", inGame, "");
			tween<TweenAlpha> (message.gameObject, 1f, 0f);
			tween<TweenScale> (message.gameObject, new Vector3 (1.5f, 1.5f, 1f), Vector3.one);
			label ("LabelEffectMessageShadow", message.gameObject, "");
			// The nested add calls build the chain AnchorRight, then SuperGaugeBg, then
			// SuperGuage, and only the innermost object gets the sprite and the gauge script.
			GameObject gauge = add ("SuperGuage", add ("SuperGaugeBg", add ("AnchorRight", inGame)));
			gauge.AddComponent<UISprite> ();
			gauge.AddComponent<SuperGuage> ();
			button ("BtPause", inGame, m_ui, "OpenPopUpPause");
		}

		static void buildBoosters (GameObject root) {
			GameObject game = add ("GameBoosterUI", root);
			// Game boosters slide in from x -200 and ready boosters from x 200; each Price label
			// is a child of its button and is also handed to the tower to show that booster's
			// price.
			tween<TweenPosition> (game, new Vector3 (-200f, 0f), Vector3.zero);
			button ("BtUndo", game, m_tower, "OnClickBtUndo");
			m_tower.ChocoUndoLabel = label ("Price", button ("BtChocoUndo", game, m_tower, "OnClickBtnChocoUndo").gameObject, "");

			GameObject ready = add ("ReadyBoosterUI", root);
			tween<TweenPosition> (ready, new Vector3 (200f, 0f), Vector3.zero);
			m_tower.HeadPriceLabel = label ("Price", button ("BtFtUp", ready, m_tower, "OnClickFtUp").gameObject, "");
			button ("BtHeadStart", ready, m_tower, "OnClickBtHeadStart");
			m_tower.FeverPriceLabel = label ("Price", button ("BtFever", ready, m_tower, "OnClickBtFeverStart").gameObject, "");
		}

		static void buildDinosaurUI (GameObject root) {
			GameObject panel = add ("DinosaurUI", root);
			DinosaurUI dino = panel.AddComponent<DinosaurUI> ();
			button ("BtLeft", panel, dino, "OnClickBtLeft");
			button ("BtRight", panel, dino, "OnClickBtRight");
			button ("BtClose", panel, m_ui, "OnClickBtCloseDinosaurUI");
			// BtUnlock and the Choco button below both call OnClickBtUnlcok on the DinosaurUI.
			GameObject unlock = button ("BtUnlock", panel, dino, "OnClickBtUnlcok").gameObject;
			unlock.AddComponent<UISprite> ();
			label ("ftLabel", unlock, "");
			label ("OreoLabel", unlock, "");
			GameObject select = button ("BtSelect", panel, dino, "OnClickBtSelect").gameObject;
			select.AddComponent<UISprite> ();
			label ("Label", select, "").color = new Color (0.3f, 0.2f, 0.1f);
			add ("UnlockIcon", panel);
			add ("SelectedIcon", panel);

			GameObject portrait = add ("Dino", panel);
			portrait.AddComponent<UI2DSprite> ();
			label ("Name", portrait, "");
			DinoPortrait dinoPortrait = portrait.AddComponent<DinoPortrait> ();
			dinoPortrait.m_name = new List<string> ();
			dinoPortrait.m_sprites = new Sprite[7];
			// Slot 0 loads dino07; slot i from 1 to 6 loads dino0 followed by i - 1, so i = 1
			// gives Sprites/dino00_01 and i = 6 gives Sprites/dino05_01.
			for (int i = 0; i < 7; ++i) {
				dinoPortrait.m_sprites[i] = Resources.Load<Sprite> ("Sprites/dino0" + (i == 0 ? 7 : i - 1) + "_01");
			}

			GameObject unlockPrice = add ("BtUnlockPrice", panel);
			GameObject choco = button ("Choco", unlockPrice, dino, "OnClickBtUnlcok").gameObject;
			choco.AddComponent<UISprite> ();
			label ("ftLabel", choco, "");
			label ("OreoLabel", choco, "");
			// The Price button calls the UI manager's OpenDinoGooglePopup rather than a DinosaurUI
			// method; its PriceLabel child holds the text.
			label ("PriceLabel", button ("Price", unlockPrice, m_ui, "OpenDinoGooglePopup").gameObject, "");
		}

		static void buildPopups (GameObject root) {
			GameObject pause = popup ("PopUpPause", root, "pauseui_title");
			button ("BtResume", pause, m_ui, "OnPopupPauseResume");
			// BtStop gets a second delegate, so one click reaches both the UI manager's
			// OnPopUpPauseStop and the tower's OnStop, in that order.
			button ("BtStop", pause, m_ui, "OnPopUpPauseStop").onClick.Add (new EventDelegate (m_tower, "OnStop"));

			GameObject exit = popup ("PopUpExit", root, "exitui_message");
			button ("BtYes", exit, m_ui, "OnPopUpExitYes");
			button ("BtNo", exit, m_ui, "ClosePopUpExit");

			GameObject option = popup ("PopUpOptionAOS", root, "optionui_title");
			// Program.choose finds this list by the name Popup List, and only while it is active.
			UIPopupList list = add ("Popup List", option).AddComponent<UIPopupList> ();
			// A copy of m_kLanguages, so changing the list's items leaves the shared array as it
			// is.
			list.items = new List<string> (m_kLanguages);
			list.onChange.Add (new EventDelegate (m_ui, "OnLanguageValueChange"));
			GameObject sound = button ("BtSound", option, m_ui, "OnClickBtSound").gameObject;
			label ("Label", sound, "");
			sound.AddComponent<UI2DSprite> ();
			sound.AddComponent<ButtonSprite> ().spriteList = new Sprite[] { Resources.Load<Sprite> ("Sprites/dino07_03") };
			button ("BtRestore", option, m_ui, "OnClickBtRestorePurchases");
			button ("BtRate", option, m_ui, "OnClickOptionStar");
			button ("BtFacebook", option, m_ui, "OnClickOptionFB");
			button ("BtClose", option, m_ui, "OnClickBtCloseOption");
			add ("PopUpOptionIOS", root);

			GameObject shop = popup ("PopUpShop", root, "shopui_title");
			// Shop items get index 1 to 4 in this order: NoAdsBtn 1, Choco1 2, Choco2 3, Choco3 4;
			// each has a Price label and a Bt button that calls its own PurchaseItem.OnClickItem.
			string[] items = { "NoAdsBtn", "Choco1", "Choco2", "Choco3" };
			for (int i = 0; i < items.Length; ++i) {
				GameObject item = add (items[i], shop);
				PurchaseItem purchase = item.AddComponent<PurchaseItem> ();
				purchase.index = i + 1;
				purchase.m_itemPrice = label ("Price", item, "");
				button ("Bt", item, purchase, "OnClickItem").gameObject.AddComponent<UISprite> ();
			}
			button ("BtVideo", shop, m_ui, "OnClickShopAD");
			button ("BtNoAdsDesc", shop, m_ui, "OnClickShopNoAdsDesc");
			button ("BtClose", shop, m_ui, "OnClickShopClose");

			// A null title key gives a popup with no Title label; the localized text goes on
			// LabelGoogle instead.
			GameObject noAds = popup ("PopUpNoAdsDesc", root, null);
			localize (label ("LabelGoogle", noAds, ""), "shopui_noadsdesc");
			label ("LabelApple", noAds, "");
			button ("BtClose", noAds, m_ui, "OnClickShopNoAdsDescExit");

			GameObject google = popup ("PopUpGoogleDesc", root, "popup_googledesc");
			PopupUI popupUI = google.AddComponent<PopupUI> ();
			button ("BtYes", google, popupUI, "OnClickYesBt");
			button ("BtNo", google, popupUI, "OnClickNoBt");
		}

		/// <summary>
		/// A null titleKey skips the Title label; every popup gets a PopUpResize and a Bg sprite
		/// 500 wide.
		/// </summary>
		static GameObject popup (string name, GameObject root, string titleKey) {
			GameObject go = add (name, root);
			if (titleKey != null) {
				localize (label ("Title", go, ""), titleKey);
			}
			go.AddComponent<PopUpResize> ();
			add ("Bg", go).AddComponent<UI2DSprite> ().width = 500;
			return go;
		}

		/// <summary>
		/// A null parent leaves the object at the top of the hierarchy, among the roots where
		/// Program.Find starts its search.
		/// </summary>
		static GameObject add (string name, GameObject parent) {
			GameObject go = new GameObject (name);
			if (parent != null) {
				go.transform.parent = parent.transform;
			}
			return go;
		}

		static UILabel label (string name, GameObject parent, string text) {
			UILabel label = add (name, parent).AddComponent<UILabel> ();
			label.text = text;
			return label;
		}

		/// <summary>
		/// The button is returned so callers can reach its GameObject or add more delegates to
		/// onClick.
		/// </summary>
		static UIButton button (string name, GameObject parent, MonoBehaviour target, string method) {
			UIButton bt = add (name, parent).AddComponent<UIButton> ();
			bt.onClick.Add (new EventDelegate (target, method));
			return bt;
		}

		// What the inspector sets on a TextLocalization: its keys.
		static void localize (UILabel label, string key) {
			// m_keys and m_message are private, so they are set by reflection; if either field is
			// renamed, GetField returns null and the SetValue call throws. The message is set to
			// {0}, a format pattern with one placeholder.
			TextLocalization text = label.gameObject.AddComponent<TextLocalization> ();
			typeof (TextLocalization).GetField ("m_keys", BindingFlags.NonPublic | BindingFlags.Instance).SetValue (text, new List<string> { key });
			typeof (TextLocalization).GetField ("m_message", BindingFlags.NonPublic | BindingFlags.Instance).SetValue (text, "{0}");
		}

		/// <summary>
		/// from and to are public fields set by reflection; the boxed value must match the field
		/// type (Vector3 for position and scale, float for alpha), or SetValue throws. The tween is
		/// left disabled at factor 0 with a duration of 0.3, so nothing moves until it is played.
		/// </summary>
		static T tween<T> (GameObject go, object from, object to) where T : UITweener {
			T t = go.AddComponent<T> ();
			typeof (T).GetField ("from").SetValue (t, from);
			typeof (T).GetField ("to").SetValue (t, to);
			t.duration = 0.3f;
			t.tweenFactor = 0f;
			t.enabled = false;
			return t;
		}
	}
}
