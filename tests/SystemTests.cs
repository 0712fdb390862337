/*
 * Covers the systems around play: options and languages, text lookup, game-service scores and
 * achievements, pause and back-key handling, suspend and resume, saved progress, and the PList
 * reader. Tests read logged output through Said. They use reflection to reach private flags and
 * methods and put sign-in or service state where a case needs it. Launch reloads from the saved
 * prefs, so state set before it shows what persists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using GooglePlayGames;
using UnityEngine;
using PelbeLor;
using Play;
using Xunit;

public class SystemTests {
	/// <summary>
	/// The sound button names its action: it reads Sound Off while sound plays, and one press mutes
	/// the listener and switches the label to Sound On. Choosing each of the 13 entries of
	/// m_kLanguages by name saves that entry's index and gives the button a distinct text.
	/// </summary>
	[Fact]
	public void OptionsToggleSoundPickEachLanguageAndOpenLinks () {
		using (Game game = new Game ()) {
			game.Run ("press InGameUI/BtPause", "press PopUpPause/BtStop", "wait 120", "press BottomUI/BtOption");
			Assert.Equal ("Sound Off", game.Label ("PopUpOptionAOS/BtSound/Label"));
			game.Run ("press PopUpOptionAOS/BtSound");
			Assert.Equal (0f, AudioListener.volume);
			Assert.Equal ("Sound On", game.Label ("PopUpOptionAOS/BtSound/Label"));
			game.Run ("choose Deutsch");
			Assert.Equal ("Optionen", game.Label ("PopUpOptionAOS/Title"));
			Assert.Equal ("Ton an", game.Label ("PopUpOptionAOS/BtSound/Label"));
			HashSet<string> texts = new HashSet<string> ();
			for (int i = 0; i < 13; ++i) {
				game.Run ("choose " + PlayScene.m_kLanguages[i].Trim ());
				Assert.Equal (i, PlayerPrefs.GetInt ("StringBagLanguage"));
				texts.Add (game.Label ("PopUpOptionAOS/BtSound/Label"));
			}
			Assert.Equal (13, texts.Count);
			// Each of the three link buttons logs an OpenURL line ending in a newline.
			string said = game.Said ("press PopUpOptionAOS/BtRate", "press PopUpOptionAOS/BtFacebook", "press BottomUI/BtMoreApps");
			Assert.Contains ("OpenURL https://play.google.com/store/apps/details?id=com.example.dinostack.google\n", said);
			Assert.Contains ("OpenURL https://www.facebook.com/ExampleGameStudio/\n", said);
			Assert.Contains ("OpenURL https://play.google.com/store/apps/dev?id=0000000000000000000\n", said);
		}
	}

	/// <summary>
	/// Signed in from launch, the board lists the 10 ft score of the empty round, and the
	/// achievement log shows 83.3.
	/// </summary>
	[Fact]
	public void SignedInPlayerReportsScoresThatTheServiceUIsList () {
		using (Game game = new Game ()) {
			Assert.True (Social.localUser.authenticated);
			game.Run ("press InGameUI/BtPause", "press PopUpPause/BtStop", "wait 120");
			string said = game.Said ("press BottomUI/BtLeaderBoard", "press BottomUI/BtAchievement");
			Assert.Contains ("Leaderboard CgkI9ILNo7UEEAIQDg: 10\n", said);
			Assert.Contains ("Achievement CgkI9ILNo7UEEAIQAQ: 83.3", said);
			// A first sign-in that did not go through: the board button signs in, and reports count again.
			Social.localUser.GetType ().GetField ("m_authenticated", BindingFlags.NonPublic | BindingFlags.Instance).SetValue (Social.localUser, false);
			typeof (GameServiceManager).GetField ("m_isConnected", BindingFlags.NonPublic | BindingFlags.Instance).SetValue (GameServiceManager.Instance, false);
			game.Run ("press BottomUI/BtLeaderBoard");
			GameServiceManager.Instance.SubmitScore ("CgkI9ILNo7UEEAIQDg", 700);
			Assert.Equal (700, ((PlayGamesPlatform)Social.Active).BestScore ("CgkI9ILNo7UEEAIQDg"));
		}
	}

	/// <summary>
	/// The board already holds 500. Signing in again through the private LoginSocial replaces the
	/// local best only when the board's score is higher, so a best of 0 becomes 500 and a best of
	/// 900 stays.
	/// </summary>
	[Fact]
	public void BoardScoreReplacesTheBestOnlyWhenHigher () {
		using (Game game = new Game ()) {
			Social.ReportScore (500, "CgkI9ILNo7UEEAIQDg", null);
			FieldInfo signedIn = Social.localUser.GetType ().GetField ("m_authenticated", BindingFlags.NonPublic | BindingFlags.Instance);
			foreach (int best in new int[] { 0, 900 }) {
				UserManager.Instance.BestScore = best;
				// Signed out, so that LoginSocial signs in again and reads the board.
				signedIn.SetValue (Social.localUser, false);
				typeof (GameServiceManager).GetMethod ("LoginSocial", BindingFlags.NonPublic | BindingFlags.Instance).Invoke (GameServiceManager.Instance, null);
				Assert.Equal (Math.Max (best, 500), UserManager.Instance.BestScore);
			}
		}
	}

	/// <summary>
	/// Pausing shows a banner and freezes the moving floor for 20 waits, and resuming moves it
	/// again. Stop ends the round with the pause cleared. Back on the result screen asks to exit,
	/// and Yes there sets Application.isQuit.
	/// </summary>
	[Fact]
	public void PauseStopsTheFloorUntilResumedAndExitQuits () {
		using (Game game = new Game ()) {
			Assert.Contains ("Ad: banner shown", game.Said ("press InGameUI/BtPause"));
			Assert.True (game.Shown ("PopUpPause"));
			Assert.True (SystemManager.Instance.IsPaused);
			float x = game.Current.transform.position.x;
			game.Run ("wait 20");
			Assert.Equal (x, game.Current.transform.position.x);
			game.Run ("press PopUpPause/BtResume", "wait 20");
			Assert.False (game.Shown ("PopUpPause"));
			Assert.NotEqual (x, game.Current.transform.position.x);
			game.Run ("press InGameUI/BtPause", "press PopUpPause/BtStop", "wait 120");
			Assert.True (game.Shown ("ResultUI"));
			Assert.False (SystemManager.Instance.IsPaused);
			game.Run ("back");
			Assert.True (game.Shown ("PopUpExit"));
			game.Run ("press PopUpExit/BtYes");
			Assert.True (Application.isQuit);
		}
	}

	/// <summary>
	/// All panels are forced open over a paused round. The first back closes PopUpPause and the
	/// second closes PopUpExit. The third back, with the round running, pauses again instead of
	/// closing a panel. After stop, each back closes the next panel in list order. Once none is
	/// left, back opens PopUpExit.
	/// </summary>
	[Fact]
	public void BackKeyClosesTheTopLayerFirst () {
		using (Game game = new Game ()) {
			string[] panels = { "PopUpPause", "PopUpExit", "PopUpOptionAOS", "PopUpNoAdsDesc", "PopUpGoogleDesc", "DinosaurUI", "PopUpShop" };
			Func<int, string> from = i => string.Join (" ", panels.Skip (i));
			Func<string> open = () => string.Join (" ", panels.Where (p => Program.Find (p).gameObject.activeSelf));
			game.Run ("press InGameUI/BtPause");
			foreach (string panel in panels) {
				Program.Find (panel).gameObject.SetActive (true);
			}
			game.Run ("back");
			Assert.Equal (from (1), open ());
			game.Run ("back");
			Assert.Equal (from (2), open ());
			game.Run ("back");
			Assert.Equal ("PopUpPause " + from (2), open ());
			game.Run ("press PopUpPause/BtStop", "wait 120");
			for (int i = 3; i <= panels.Length; ++i) {
				game.Run ("back");
				Assert.Equal (from (i), open ());
			}
			game.Run ("back");
			Assert.Equal ("PopUpExit", open ());
		}
	}

	/// <summary>
	/// Resuming during a round opens the pause popup unless a reward video or reward interstitial
	/// is flagged as playing. An open exit popup is replaced by the pause popup. With no round
	/// running, resume opens nothing.
	/// </summary>
	[Fact]
	public void ResumeInARoundPausesUnlessAnAdIsPlaying () {
		using (Game game = new Game ()) {
			SPASAdManager ads = SPASAdManager.Instance;
			ads.isRewardVideoPlay = true;
			// A popup opened here would still be open at the next assertion.
			game.Run ("suspend", "resume");
			ads.isRewardVideoPlay = false;
			ads.isGetRewardInterstisialPlay = true;
			game.Run ("suspend", "resume");
			Assert.False (game.Shown ("PopUpPause"));
			ads.isGetRewardInterstisialPlay = false;
			game.Run ("suspend", "resume");
			Assert.True (game.Shown ("PopUpPause"));
			game.Run ("back");
			UIManager.Instance.OpenPopUpExit ();
			game.Run ("suspend", "resume");
			Assert.True (game.Shown ("PopUpPause"));
			Assert.False (game.Shown ("PopUpExit"));
			game.Run ("press PopUpPause/BtStop", "wait 120", "suspend", "resume");
			Assert.False (game.Shown ("PopUpPause"));
		}
	}

	/// <summary>
	/// One perfect drop leaves 2003 choco and a best of 11. These, the muted sound, German,
	/// dinosaur 3 and no-ads all come back after Launch.
	/// </summary>
	[Fact]
	public void ProgressIsKeptAcrossLaunches () {
		using (Game game = new Game ()) {
			game.Drop (0f);
			game.Run ("wait 20", "press InGameUI/BtPause", "press PopUpPause/BtStop", "wait 120");
			game.Run ("press BottomUI/BtOption", "press PopUpOptionAOS/BtSound", "choose Deutsch");
			UserManager.Instance.AddDino (3);
			UserManager.Instance.SetCurrentDino (3);
			SPASAdManager.Instance.IsNoAds = true;
			game.Launch ();
			UserManager user = UserManager.Instance;
			Assert.Equal (new int[] { 2003, 11, 3 }, new int[] { user.Choco, user.BestScore, user.CurrentDino });
			Assert.True (user.IsHaveDino (3));
			Assert.Equal ("Tippen zum Stapeln!", game.Label ("InGameUI/LabelTutorial"));
			Assert.Equal (0f, AudioListener.volume);
			Assert.True (SPASAdManager.Instance.IsNoAds);
		}
	}

	/// <summary>
	/// Adding 500 first means a balance of 2000 after relaunch can only come from a fresh property.
	/// Each saved string is then replaced with the one the game writes.
	/// </summary>
	[Fact]
	public void UnreadableUserPropertyGivesANewOneWith2000Choco () {
		using (Game game = new Game (false)) {
			foreach (string saved in new string[] { "not base64!", "Zm9vYmFy" }) {
				UserManager.Instance.ChangeChoco (500);
				PlayerPrefs.SetString ("UserProperty", saved);
				game.Launch (false);
				Assert.Equal (2000, UserManager.Instance.Choco);
				Assert.NotEqual (saved, PlayerPrefs.GetString ("UserProperty"));
			}
		}
	}

	/// <summary>
	/// With no prefs file the device language, French, is used, month names included. The first
	/// launch saves it, so a German device later still gets French.
	/// </summary>
	[Fact]
	public void LanguageComesFromTheDeviceUntilOneIsSaved () {
		using (Game game = new Game (false)) {
			Application.systemLanguage = SystemLanguage.French;
			File.Delete (game.Prefs);
			game.Launch (false);
			Assert.Equal ("Touchez pour recommencer", game.Label ("ResultUI/LabelTap"));
			Assert.Equal ("janvier", StringBagStorage.Instance.GetDateTimeCultureStringFormat ("MMMM", new DateTime (2020, 1, 5)));
			Application.systemLanguage = SystemLanguage.German;
			game.Launch (false);
			Assert.Equal ("Touchez pour recommencer", game.Label ("ResultUI/LabelTap"));
		}
	}

	/// <summary>
	/// A missing key comes back marked with the key itself. Stored text is entity-decoded and
	/// formatted with its arguments. Spanish uses a decimal comma, and Thai dates use English month
	/// names. A saved Dutch index launches in English and is rewritten to the English index.
	/// </summary>
	[Fact]
	public void StringBagMarksMissingKeysFormatsAndFallsBackToEnglish () {
		using (Game game = new Game (false)) {
			StringBagStorage bag = StringBagStorage.Instance;
			Assert.Equal ("String Bag Key Not Found\nnope", bag.GetString ("nope"));
			bag.GetStringBag ()["floor"] = "&lt;{0} ft&gt;";
			Assert.Equal ("<12 ft>", bag.GetString ("floor", "12"));
			bag.ChangeLanguage (SupportLanguage.kSpanish);
			Assert.Equal (",", bag.GetCurrentNumberFormatInfo ().NumberDecimalSeparator);
			bag.ChangeLanguage (SupportLanguage.kThai);
			Assert.Equal ("January", bag.GetDateTimeCultureStringFormat ("MMMM", new DateTime (2020, 1, 5)));
			PlayerPrefs.SetInt ("StringBagLanguage", (int)SupportLanguage.kDutch);
			game.Launch (false);
			Assert.Equal ("Tap to restart", game.Label ("ResultUI/LabelTap"));
			Assert.Equal ((int)SupportLanguage.kEnglish, PlayerPrefs.GetInt ("StringBagLanguage"));
		}
	}

	/// <summary>
	/// Each plist element maps to a .NET value. Strings stay strings, integer becomes int, real
	/// becomes float, and true and false become bool. A nested dict becomes a PList and an array
	/// becomes List&lt;object&gt;. An empty integer reads as 0.
	/// </summary>
	[Fact]
	public void PListReadsEachValueTypeAndRejectsBadInput () {
		PList plist = new PList (XDocument.Parse ("<plist><dict><key>s</key><string>a</string><key>i</key><integer>7</integer>"
			+ "<key>r</key><real>1.5</real><key>t</key><true/><key>f</key><false/><key>d</key><dict><key>n</key><integer/></dict>"
			+ "<key>a</key><array><string>x</string><integer>2</integer></array></dict></plist>"));
		Assert.Equal (new object[] { "a", 7, 1.5f, true, false }, new object[] { plist["s"], plist["i"], plist["r"], plist["t"], plist["f"] });
		Assert.Equal (0, ((PList)plist["d"])["n"]);
		Assert.Equal (new List<object> { "x", 2 }, plist["a"]);
		CultureInfo culture = CultureInfo.CurrentCulture;
		// fr-FR writes decimals with a comma, yet 1.5 must still read as 1.5, so real parsing
		// ignores the current culture. The finally block restores the culture for later tests.
		CultureInfo.CurrentCulture = new CultureInfo ("fr-FR");
		try {
			Assert.Equal (1.5f, new PList (XDocument.Parse ("<plist><dict><key>r</key><real>1.5</real></dict></plist>"))["r"]);
		} finally {
			CultureInfo.CurrentCulture = culture;
		}
		// A key with no value fails with some ArgumentException, and an unsupported date element
		// fails with ArgumentException itself.
		Assert.ThrowsAny<ArgumentException> (() => new PList (XDocument.Parse ("<plist><dict><key>k</key></dict></plist>")));
		Assert.Throws<ArgumentException> (() => new PList (XDocument.Parse ("<plist><dict><key>k</key><date>2020-01-01</date></dict></plist>")));
	}
}
