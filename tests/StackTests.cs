/*
 * Checks the core stacking round: the launch into the first round, the floor's sweep, how a drop's
 * overhang is cut and rewarded, combo fever, the end of a round, and the camera and background
 * effects. Each test drives its own Game with scripted commands and Drop(offset), then reads
 * floors, choco, labels and private fields fetched through Game.Get.
 */
using System;
using System.IO;
using System.Linq;
using GooglePlayGames;
using Play;
using UnityEngine;
using Xunit;

public class StackTests {
	/// <summary>
	/// Game(false) starts on the title screen, which gives way to the first round within 110 waits.
	/// </summary>
	[Fact]
	public void LaunchStartsTheFirstRoundAfterTheIntro () {
		using (Game game = new Game (false)) {
			Assert.Single (Engine.Roots, r => r.name == "SystemManager");
			Assert.True (game.Shown ("TitleUI"));
			game.Run ("wait 110");
			Assert.False (game.Shown ("TitleUI"));
			Assert.True (game.Shown ("InGameUI"));
			Assert.Equal (Floor.State.kMoving, Game.Get<Floor.State> (game.Current, "m_state"));
		}
	}

	[Fact]
	public void TapsStackFloorsAndCutTheOverhang () {
		using (Game game = new Game ()) {
			UILabel tutorial = Program.Find ("InGameUI/LabelTutorial").GetComponent<UILabel> ();
			UISprite gauge = Program.Find ("SuperGuage").GetComponent<UISprite> ();
			AudioSource combo1 = Program.Find ("SuperSound/Super1").GetComponent<AudioSource> ();
			Assert.Equal (1f, tutorial.alpha);
			// The moving floor should turn one world unit inside each screen edge at depth 7.02.
			// Sampling after each of 240 single waits records the extremes it reaches.
			float left = Camera.main.ScreenToWorldPoint (new Vector3 (0f, 0f, 7.02f)).x + 1f, min = 99f, max = 0f;
			float right = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width, 0f, 7.02f)).x - 1f;
			for (int i = 0; i < 240; ++i) {
				game.Run ("wait 1");
				min = Math.Min (min, game.Current.transform.position.x);
				max = Math.Max (max, game.Current.transform.position.x);
			}
			Assert.Equal (right, max, 3);
			Assert.Equal (left, min, 3);
			Color sky = Camera.main.backgroundColor;
			float y = Camera.main.transform.position.y;
			// A perfect drop fills a tenth of the combo gauge and plays the first combo sound
			// once.
			game.Drop (0f);
			Assert.Equal (0.1f, gauge.fillAmount, 3);
			Assert.Equal (1, combo1.playCount);
			game.Run ("wait 20");
			// An overhang of 0.3 world units is cut off as a 30 px piece, leaving 170 of the 200
			// px, and resets the gauge. With 10 starting floors plus two, the score is 12 ft, and
			// the balance is 2000 + 3 + 1.
			game.Drop (-0.3f);
			Floor fell = game.Tower.GetComponentsInChildren<Floor> ().Single (f => Game.Get<Floor.State> (f, "m_state") == Floor.State.kFall);
			Assert.Equal (30f, fell.GetWidth (), 2);
			Assert.Equal (0f, gauge.fillAmount);
			game.Run ("wait 25");
			// Unity's overloaded == reports the cut piece as null once it has been destroyed.
			Assert.True (fell == null);
			Assert.Equal (170f, game.Before.GetWidth (), 2);
			Assert.Equal ("12 ft", game.Label ("InGameUI/LabelScore"));
			Assert.Equal (2004, UserManager.Instance.Choco);
			Assert.Equal (0f, tutorial.alpha);
			// The camera climbs by two floor heights. Floor heights are in px, and positions use
			// 100 px per world unit.
			Assert.Equal (y + 2 * game.Before.GetHeight () / 100f, Camera.main.transform.position.y, 3);
			Assert.NotEqual (sky, Camera.main.backgroundColor);
		}
	}

	/// <summary>
	/// Each row drops with the given overhang in px, divided by 100 for Drop, then checks the width
	/// left, the choco gained and the combo. At 6.4 px the drop still counts as perfect: the width
	/// stays 200, +3, and the floor sits at x 12.75. At 6.6 and 11.9 px it is trimmed for +2 and
	/// keeps the combo. At 12.1 px and above it earns +1 and resets the combo.
	/// </summary>
	[Fact]
	public void DropsAreSuperAwesomePlainOrAMiss () {
		using (Game game = new Game ()) {
			// overhang (px, left when negative), width left, choco gained, combo
			float[,] drops = { { 6.4f, 200f, 3, 1 }, { -6.6f, 193.4f, 2, 1 }, { 11.9f, 181.5f, 2, 1 }, { -12.1f, 169.4f, 1, 0 }, { 164f, 5.4f, 1, 0 } };
			for (int i = 0; i < 5; ++i) {
				int choco = UserManager.Instance.Choco;
				game.Drop (drops[i, 0] / 100f);
				Assert.Equal (drops[i, 1], game.Before.GetWidth (), 2);
				Assert.Equal (choco + drops[i, 2], UserManager.Instance.Choco);
				Assert.Equal (drops[i, 3], game.Tower.Super);
				if (i == 0) {
					Assert.Equal (12.75f, game.Before.transform.position.x, 3);
				}
			}
			// With only 5.4 px left, this drop adds no floor: the tower stays at 15 and the round
			// ends.
			game.Drop (0.005f);
			Assert.Equal (15, game.Tower.iFloor);
			Assert.False (game.Shown ("InGameUI"));
		}
	}

	/// <summary>
	/// The tenth perfect drop starts fever with one bonus floor, giving 10 + 10 + 1 = 21 floors and
	/// +6 choco. The next drop brings two bonus floors, giving 24 floors and +15 in all, and it
	/// fills the gauge. A non-perfect drop keeps fever only until it lands, ending at 25 floors.
	/// </summary>
	[Fact]
	public void ComboOverNineStartsFeverWithBonusFloors () {
		using (Game game = new Game ()) {
			for (int i = 0; i < 9; ++i) {
				game.Drop (0f);
			}
			Assert.False (game.Shown ("FeverFrame"));
			int choco = UserManager.Instance.Choco;
			game.Drop (0f);
			Assert.True (game.Shown ("FeverFrame"));
			Assert.Equal (1, Game.Get<int> (game.Tower, "m_bonusFloorCount"));
			game.Run ("wait 20");
			Assert.Equal (21, game.Tower.iFloor);
			Assert.Equal (choco + 6, UserManager.Instance.Choco);
			Assert.Equal (5, Engine.Roots.Count (r => r.activeSelf && r.GetComponent<ParticleStar> () != null));
			game.Drop (0f);
			Assert.Equal (2, Game.Get<int> (game.Tower, "m_bonusFloorCount"));
			game.Run ("wait 40");
			Assert.Equal (1f, Program.Find ("SuperGuage").GetComponent<UISprite> ().fillAmount);
			Assert.Equal (2, Program.Find ("SuperSound/Super10").GetComponent<AudioSource> ().playCount);
			Assert.Equal (24, game.Tower.iFloor);
			Assert.Equal (choco + 15, UserManager.Instance.Choco);
			game.Drop (0.3f);
			Assert.True (game.Shown ("FeverFrame"));
			game.Run ("wait 20");
			Assert.False (game.Shown ("FeverFrame"));
			Assert.Equal (25, game.Tower.iFloor);
		}
	}

	/// <summary>
	/// Three perfect drops, one trimmed drop and a miss end the round at 14 ft, a best of 14 with a
	/// top combo of 3, and the same 14 on the board. Console output is captured to catch the ad and
	/// achievement lines, then restored before the restart.
	/// </summary>
	[Fact]
	public void AMissBuildsTheDinosaurAndATapRestarts () {
		using (Game game = new Game ()) {
			TextWriter console = Console.Out;
			StringWriter output = new StringWriter ();
			Console.SetOut (output);
			game.Drop (0f);
			game.Drop (0f);
			game.Drop (0f);
			game.Drop (0.3f);
			game.Drop (3f);
			// this tap comes before the result tween ends
			game.Run ("wait 40", "tap", "wait 20");
			Assert.True (game.Shown ("ResultUI"));
			Assert.True (Program.Find ("Tower/Head").gameObject.activeSelf);
			Assert.True (Program.Find ("Tower/Neck").gameObject.activeSelf);
			Assert.Empty (game.Tower.GetComponentsInChildren<Floor> ());
			Assert.Equal ("14ft", game.Label ("ResultUI/LabelScore"));
			Assert.Equal (14, UserManager.Instance.BestScore);
			Assert.Equal (3, Game.Get<UserProperty> (UserManager.Instance, "m_userProperty").MaxSuper);
			Assert.Equal (14, ((PlayGamesPlatform)Social.Active).BestScore ("CgkI9ILNo7UEEAIQDg"));
			game.Run ("press BottomUI/BtAchievement");
			Assert.Contains ("Ad: interstitial shown", output.ToString ());
			Assert.Contains ("CgkI9ILNo7UEEAIQAg: 70%", output.ToString ());
			Assert.Contains ("CgkI9ILNo7UEEAIQCA: 10%", output.ToString ());
			Console.SetOut (console);
			game.Run ("tap");
			// Waits at most 60 single steps for the next round's UI instead of a fixed time.
			for (int i = 0; i < 60 && !game.Shown ("InGameUI"); ++i) {
				game.Run ("wait 1");
			}
			Assert.False (game.Shown ("ResultUI"));
			// Exactly one of rain and snow is active in the new round.
			Assert.NotEqual (Program.Find ("ef_rain").gameObject.activeSelf, Program.Find ("ef_snow").gameObject.activeSelf);
			Assert.Equal ("10 ft", game.Label ("InGameUI/LabelScore"));
			// A tap two waits into the round leaves the tower at 10 floors, while the next tap
			// stacks floor 11.
			game.Run ("wait 2", "tap", "wait 20");
			Assert.Equal (10, game.Tower.iFloor);
			game.Run ("tap");
			Assert.Equal (11, game.Tower.iFloor);
		}
	}

	/// <summary>
	/// Splash runs its first callback between 10 and 20 waits and its second by 40. Popups scale to
	/// 1.26 at the default dpi and to 0.945 at 200 dpi. autoSetResolution raises the UI camera's
	/// orthographic size for a 1560 px tall screen and keeps it at 1 for 1024 by 768.
	/// </summary>
	[Fact]
	public void ScreenEffectsSplashResizeAndFitTallScreens () {
		using (Game game = new Game ()) {
			string fired = "";
			ScreenManager.Instance.Splash (() => fired += "in", () => fired += "out");
			game.Run ("wait 10");
			Assert.Equal ("", fired);
			game.Run ("wait 10");
			Assert.Equal ("in", fired);
			game.Run ("wait 20");
			Assert.Equal ("inout", fired);
			game.Run ("press InGameUI/BtPause", "press PopUpPause/BtStop", "wait 70", "press BottomUI/BtShop", "wait 2");
			Assert.Equal (1.26f, Program.Find ("PopUpShop").localScale.x, 3);
			Screen.dpi = 200f;
			game.Run ("press PopUpShop/BtClose", "press BottomUI/BtOption", "wait 2");
			Assert.Equal (0.945f, Program.Find ("PopUpOptionAOS").localScale.x, 3);
			Camera ui = Program.Find ("UI Root/Camera").GetComponent<Camera> ();
			Screen.height = 1560;
			CameraManager.Instance.autoSetResolution ();
			Assert.Equal (2.1667f / 1.775f, ui.orthographicSize, 3);
			Screen.height = 1024;
			Screen.width = 768;
			CameraManager.Instance.autoSetResolution ();
			Assert.Equal (1f, ui.orthographicSize);
		}
	}

	/// <summary>
	/// Each row sets the floor, lets one step pass, and expects each sky channel to equal from +
	/// (to - from) * progress. Floor 10 blends colour 6 into colour 0 at 0.2. Floors 70 and 420
	/// give the same blend, colour 0 into colour 1 at 0.4, 350 floors apart.
	/// </summary>
	[Fact]
	public void BackgroundBlendsTheColourBandOfTheHeight () {
		using (Game game = new Game ()) {
			CameraManager manager = CameraManager.Instance;
			// floor, colour from, colour to, progress
			float[,] bands = { { 10, 6, 0, 0.2f }, { 70, 0, 1, 0.4f }, { 260, 4, 5, 0.2f }, { 340, 5, 6, 0.8f }, { 420, 0, 1, 0.4f } };
			for (int i = 0; i < 5; ++i) {
				game.Tower.iFloor = (int)bands[i, 0];
				game.Run ("wait 1");
				Color from = manager.m_bgColorList[(int)bands[i, 1]], to = manager.m_bgColorList[(int)bands[i, 2]], sky = Camera.main.backgroundColor;
				Assert.Equal (from.r + (to.r - from.r) * bands[i, 3], sky.r, 3);
				Assert.Equal (from.g + (to.g - from.g) * bands[i, 3], sky.g, 3);
				Assert.Equal (from.b + (to.b - from.b) * bands[i, 3], sky.b, 3);
			}
		}
	}
}
