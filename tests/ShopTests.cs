/*
 * Drives the game's boosters, dinosaur unlocks, shop and store purchases end to end. Each test
 * runs a Game through scripted commands such as "press <path>", "wait <n>" and "tap", then reads
 * labels, active flags and singleton state. Each test owns one Game inside a using block, so its
 * scene is disposed when the test ends. FakeStore.Pays decides whether a store purchase succeeds,
 * so it must be set before the purchase it concerns. The BottomUI menu buttons are only reached
 * after a round ends, which is what Over does.
 */
using System;
using System.IO;
using System.Linq;
using PelbeLor;
using Play;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests {
	/// <summary>
	/// Pauses the running round, stops it and waits 120 steps, so the result screen and its
	/// BottomUI buttons are up before the next press.
	/// </summary>
	static readonly string[] Over = { "press InGameUI/BtPause", "press PopUpPause/BtStop", "wait 120" };

	/// <summary>
	/// Reads UserManager.Instance on every access instead of keeping one reference, so checks after
	/// game.Launch see whichever instance is current then.
	/// </summary>
	static UserManager User { get { return UserManager.Instance; } }

	/// <summary>
	/// Finds the object by its hierarchy path through Program.Find and returns its component of
	/// type T, for widgets the Game helpers do not expose.
	/// </summary>
	static T C<T> (string path) {
		return Program.Find (path).GetComponent<T> ();
	}

	/// <summary>
	/// activeSelf is the object's own flag only, so this can read true for a child while a parent
	/// is hidden.
	/// </summary>
	static bool On (string path) {
		return Program.Find (path).gameObject.activeSelf;
	}

	/// <summary>
	/// Looks up a localized string, so the expectations follow the current language instead of
	/// fixed text.
	/// </summary>
	static string S (string key) {
		return StringBagStorage.Instance.GetString (key);
	}

	/// <summary>
	/// Three perfect drops take the tower from 10 to 13 floors. The video undo drops the moving
	/// floor and gives motion back to the floor below, so the score reads 12 ft. The choco undo
	/// then costs 100 and then 200. After one more perfect drop (+3) and two paid undos, the
	/// balance is choco + 3 - 300.
	/// </summary>
	[Fact]
	public void UndoForAVideoOrForChocoAtARisingPrice () {
		using (Game game = new Game ()) {
			for (int i = 0; i < 3; ++i) {
				game.Drop (0f);
				game.Run ("wait 30");
			}
			Floor top = game.Before, moving = game.Current;
			Assert.Contains ("Ad: reward video shown", game.Said ("press GameBoosterUI/BtUndo", "wait 30"));
			Assert.Equal ("12 ft", game.Label ("InGameUI/LabelScore"));
			Assert.Equal (Floor.State.kFall, Game.Get<Floor.State> (moving, "m_state"));
			Assert.Same (top, game.Current);
			Assert.Equal (Floor.State.kMoving, Game.Get<Floor.State> (top, "m_state"));

			int choco = User.Choco;
			game.Drop (0f);
			// Pressed straight after a drop, this undoes nothing and charges nothing: iFloor stays
			// 13 and the next check sees only one charge.
			game.Run ("press GameBoosterUI/BtChocoUndo");
			Assert.Equal (13, game.Tower.iFloor);
			game.Run ("wait 30", "press GameBoosterUI/BtChocoUndo", "wait 30");
			Assert.Equal (12, game.Tower.iFloor);
			Assert.Equal (choco + 3 - 100, User.Choco);
			// The price label already shows the cost of the next undo.
			Assert.Equal ("200", game.Label ("GameBoosterUI/BtChocoUndo/Price"));
			game.Run ("press GameBoosterUI/BtChocoUndo", "wait 30");
			Assert.Equal (11, game.Tower.iFloor);
			Assert.Equal (choco + 3 - 300, User.Choco);
			Assert.Equal ("300", game.Label ("GameBoosterUI/BtChocoUndo/Price"));
		}
	}

	/// <summary>
	/// The floors-up booster is paid with an interstitial, not choco: it adds ten floors (10 to 20)
	/// and leaves the balance at 2000. Head start adds ten more for 200 choco. Fever costs 500, and
	/// its next price doubles to 1000. A perfect drop during fever adds two floors, so the tower
	/// goes from 30 to 32.
	/// </summary>
	[Fact]
	public void ReadyBoostersAddFloorsOrFeverAtRisingPrices () {
		using (Game game = new Game ()) {
			Assert.Contains ("Ad: interstitial shown", game.Said ("press ReadyBoosterUI/BtFtUp", "wait 150"));
			Assert.Equal ("20 ft", game.Label ("InGameUI/LabelScore"));
			Assert.Equal (2000, User.Choco);
			game.Run ("press ReadyBoosterUI/BtHeadStart", "wait 150");
			Assert.Equal (30, game.Tower.iFloor);
			Assert.Equal (1800, User.Choco);
			Assert.Equal ("400", game.Label ("ReadyBoosterUI/BtFtUp/Price"));
			game.Run ("press ReadyBoosterUI/BtFever", "wait 30");
			Assert.True (game.Shown ("FeverFrame"));
			Assert.Equal (1300, User.Choco);
			Assert.Equal ("1000", game.Label ("ReadyBoosterUI/BtFever/Price"));
			game.Drop (0f);
			game.Run ("wait 30");
			Assert.Equal (32, game.Tower.iFloor);
		}
	}

	/// <summary>
	/// ChangeChoco(-2000) empties the starting balance, and one perfect drop leaves 3 choco, which
	/// is below every booster price.
	/// </summary>
	[Fact]
	public void BoostersWithoutEnoughChocoSayItAndSpendNothing () {
		using (Game game = new Game ()) {
			User.ChangeChoco (-2000);
			game.Drop (0f);
			game.Run ("wait 30");
			foreach (string booster in new string[] { "GameBoosterUI/BtChocoUndo", "ReadyBoosterUI/BtHeadStart", "ReadyBoosterUI/BtFever" }) {
				// The message is cleared before each press, so text left by the previous booster
				// cannot satisfy the check.
				C<UILabel> ("InGameUI/LabelEffectMessage").text = "";
				game.Run ("press " + booster, "wait 30");
				Assert.Equal (S ("gameui_notenoughchoco"), game.Label ("InGameUI/LabelEffectMessage"));
			}
			Assert.Equal (3, User.Choco);
			Assert.Equal (11, game.Tower.iFloor);
			Assert.False (game.Shown ("FeverFrame"));
		}
	}

	/// <summary>
	/// Dinosaur 2 needs a best of 70 ft and 6900 choco. The table tests each bound on its own (69
	/// with 6900, then 70 with 6899) and then both met. Unlocking spends the whole 6900, leaving 0,
	/// and selects the dinosaur at once.
	/// </summary>
	[Fact]
	public void DinosaurUnlocksOnlyWithBestAndChocoAndTheSelectedOneShapesTheNextRound () {
		using (Game game = new Game ()) {
			game.Run (Over);
			game.Run ("press BottomUI/BtDinosaur", "wait 2", "press DinosaurUI/BtRight");
			Assert.Equal (S ("dinosaurui_dino2"), game.Label ("DinosaurUI/Dino/Name"));
			Assert.Equal ("dino00_01", C<UI2DSprite> ("DinosaurUI/Dino").sprite2D.name);
			Assert.Equal ("70ft +", game.Label ("DinosaurUI/BtUnlock/ftLabel"));
			Assert.Equal ("6900", game.Label ("DinosaurUI/BtUnlock/OreoLabel"));
			foreach (int[] bestChoco in new[] { new[] { 69, 6900 }, new[] { 70, 6899 }, new[] { 70, 6900 } }) {
				User.BestScore = bestChoco[0];
				User.ChangeChoco (bestChoco[1] - User.Choco);
				// Stepping left and back right rebuilds the page, so the unlock button reflects
				// the best and the choco just set.
				game.Run ("press DinosaurUI/BtLeft", "press DinosaurUI/BtRight");
				Assert.Equal (bestChoco[0] == 70 && bestChoco[1] == 6900, C<UIButton> ("DinosaurUI/BtUnlock").isEnabled);
			}
			game.Run ("press DinosaurUI/BtUnlock");
			Assert.Equal (0, User.Choco);
			Assert.True (User.IsHaveDino (2));
			Assert.Equal (2, User.CurrentDino);
			Assert.False (On ("DinosaurUI/BtUnlock"));
			Assert.Equal (S ("dinosaurui_selected"), game.Label ("DinosaurUI/BtSelect/Label"));

			game.Run ("press DinosaurUI/BtLeft", "press DinosaurUI/BtSelect");
			Assert.Equal (1, User.CurrentDino);
			// The new round with dinosaur 2 starts at 20 ft. The moving floor takes that
			// dinosaur's sprite, while the tower body keeps dino00_00.
			game.Run ("press DinosaurUI/BtRight", "press DinosaurUI/BtSelect", "press DinosaurUI/BtClose", "tap", "wait 200");
			Assert.Equal (2, User.CurrentDino);
			Assert.Equal ("20 ft", game.Label ("InGameUI/LabelScore"));
			Assert.Equal ("dino00_00", C<SpriteRenderer> ("Tower/Body").sprite.name);
			Assert.Equal ("dino00_02", game.Current.GetComponent<SpriteRenderer> ().sprite.name);
		}
	}

	/// <summary>
	/// Dinosaurs 6 and 7 are sold for money, and the coin unlock button is hidden for them. While
	/// the store declines, Yes closes the confirm popup without granting anything. With Pays set,
	/// No still grants nothing and only Yes does. Page 7 is the last one and hides BtRight.
	/// </summary>
	[Fact]
	public void PaidDinosaursAreOwnedOnlyWhenTheStorePays () {
		using (Game game = new Game ()) {
			game.Run (Over);
			game.Run ("press BottomUI/BtDinosaur", "wait 2");
			Assert.False (On ("DinosaurUI/BtLeft"));
			for (int i = 0; i < 5; ++i) {
				game.Run ("press DinosaurUI/BtRight");
			}
			Assert.Equal ("$2.99", game.Label ("DinosaurUI/BtUnlockPrice/Price/PriceLabel"));
			Assert.False (On ("DinosaurUI/BtUnlock"));
			game.Run ("press DinosaurUI/BtUnlockPrice/Price", "press PopUpGoogleDesc/BtYes");
			Assert.False (game.Shown ("PopUpGoogleDesc"));
			Assert.False (User.IsHaveDino (6));
			FakeStore.Pays = true;
			game.Run ("press DinosaurUI/BtUnlockPrice/Price", "press PopUpGoogleDesc/BtNo");
			Assert.False (User.IsHaveDino (6));
			game.Run ("press DinosaurUI/BtUnlockPrice/Price", "press PopUpGoogleDesc/BtYes");
			Assert.True (User.IsHaveDino (6));
			Assert.False (On ("DinosaurUI/BtUnlockPrice"));
			Assert.True (On ("DinosaurUI/BtSelect"));
			game.Run ("press DinosaurUI/BtRight");
			Assert.False (On ("DinosaurUI/BtRight"));
			Assert.Equal ("$4.99", game.Label ("DinosaurUI/BtUnlockPrice/Price/PriceLabel"));
			game.Run ("press DinosaurUI/BtUnlockPrice/Price", "press PopUpGoogleDesc/BtYes");
			Assert.True (User.IsHaveDino (7));
		}
	}

	/// <summary>
	/// While the store declines, neither the no-ads pack nor choco pack 1 takes effect, and the
	/// balance stays at 2000. The reward video still pays 600. The no-ads description shows the
	/// Google label, and closing the shop plays an interstitial.
	/// </summary>
	[Fact]
	public void ShopSellsNothingWhileTheStoreDeclinesButGivesChocoForAVideo () {
		using (Game game = new Game ()) {
			game.Run (Over);
			game.Run ("press BottomUI/BtShop");
			Assert.Equal (new[] { "$1.99", "$0.99", "$2.99", "$6.99" }, new[] { "NoAdsBtn", "Choco1", "Choco2", "Choco3" }.Select (i => game.Label ("PopUpShop/" + i + "/Price")));
			game.Run ("press PopUpShop/NoAdsBtn/Bt", "press BottomUI/BtShop", "press PopUpShop/Choco1/Bt");
			Assert.True (game.Shown ("PopUpGoogleDesc"));
			game.Run ("press PopUpGoogleDesc/BtYes");
			Assert.False (game.Shown ("PopUpGoogleDesc"));
			Assert.False (SPASAdManager.Instance.IsNoAds);
			Assert.Equal (2000, User.Choco);
			Assert.Contains ("Ad: reward video shown", game.Said ("press BottomUI/BtShop", "press PopUpShop/BtVideo"));
			Assert.Equal (2600, User.Choco);
			game.Run ("press PopUpShop/BtNoAdsDesc");
			Assert.True (game.Shown ("PopUpNoAdsDesc"));
			Assert.True (On ("PopUpNoAdsDesc/LabelGoogle"));
			Assert.False (On ("PopUpNoAdsDesc/LabelApple"));
			game.Run ("press PopUpNoAdsDesc/BtClose");
			Assert.Contains ("Ad: interstitial shown", game.Said ("press PopUpShop/BtClose"));
			Assert.False (game.Shown ("PopUpShop"));
		}
	}

	/// <summary>
	/// With purchases paying, packs 1 to 3 take the balance from 2000 to 5000, 15000 and then
	/// 45000. After no-ads is bought, no ad line appears in a whole round. The floors-up booster
	/// then costs 200 choco instead of an interstitial.
	/// </summary>
	[Fact]
	public void EachProductTakesEffectWhenPaidAndRestoreBringsBackWhatWasBoughtOnce () {
		using (Game game = new Game ()) {
			FakeStore.Pays = true;
			game.Run (Over);
			int choco = 2000;
			foreach (int[] pack in new[] { new[] { 1, 3000 }, new[] { 2, 10000 }, new[] { 3, 30000 } }) {
				game.Run ("press BottomUI/BtShop", "press PopUpShop/Choco" + pack[0] + "/Bt", "press PopUpGoogleDesc/BtYes");
				Assert.Equal (choco += pack[1], User.Choco);
			}
			game.Run ("press BottomUI/BtShop", "press PopUpShop/NoAdsBtn/Bt", "press BottomUI/BtShop");
			Assert.True (SPASAdManager.Instance.IsNoAds);
			Assert.Equal (S ("shopui_soldout"), game.Label ("PopUpShop/NoAdsBtn/Price"));
			Assert.False (C<UIButton> ("PopUpShop/NoAdsBtn/Bt").enabled);
			Assert.DoesNotContain ("Ad:", game.Said ("press PopUpShop/BtClose", "tap", "wait 90", "press ReadyBoosterUI/BtFtUp", "wait 150", "press InGameUI/BtPause", "press PopUpPause/BtStop", "wait 120"));
			Assert.Equal (20, game.Tower.iFloor);
			Assert.Equal (choco - 200, User.Choco);

			PurchaseManager.Instance.OnPurchaseClicked ("ds_dino1");
			Assert.True (User.IsHaveDino (6));
			// Deleting the prefs file and relaunching wipes both purchases, so only the restore
			// below can bring them back.
			File.Delete (game.Prefs);
			game.Launch ();
			Assert.False (SPASAdManager.Instance.IsNoAds || User.IsHaveDino (6));
			game.Run (Over);
			game.Run ("press BottomUI/BtOption", "press PopUpOptionAOS/BtRestore");
			Assert.True (SPASAdManager.Instance.IsNoAds);
			Assert.True (User.IsHaveDino (6));
			// Restore returns no-ads and the dinosaur but not the consumable choco packs, so the
			// balance is the fresh 2000.
			Assert.Equal (2000, User.Choco);
		}
	}

	/// <summary>
	/// Game(false) starts on the title screen. There the tree idles through 55 steps and switches
	/// to its appear state by step 65, and its IntroTree component is gone by then.
	/// </summary>
	[Fact]
	public void SmallPartsPlayTheirPart () {
		using (Game game = new Game (false)) {
			Animator tree = GameObject.Find ("Tree").GetComponent<Animator> ();
			game.Run ("wait 55");
			Assert.Equal ("Tree_Idle", tree.CurrentState);
			game.Run ("wait 10");
			Assert.Equal ("Tree_Appear", tree.CurrentState);
			Assert.Null (tree.GetComponent<IntroTree> ());

			game.Run ("wait 50");
			game.Drop (0f);
			// A drop spawns a root named FloorEffect1…, which is removed within 30 steps.
			Assert.Contains (Engine.Roots, r => r.name.StartsWith ("FloorEffect1"));
			game.Run ("wait 30");
			Assert.DoesNotContain (Engine.Roots, r => r.name.StartsWith ("FloorEffect1"));

			game.Run ("press ReadyBoosterUI/BtFever", "wait 30");
			Assert.True (game.Shown ("FeverFrame"));
			game.Run (Over);
			Assert.False (On ("FeverFrame"));
			game.Run ("press BottomUI/BtOption", "wait 2");
			Assert.Equal ("dino07_03", C<UI2DSprite> ("PopUpOptionAOS/BtSound").sprite2D.name);
			game.Run ("press PopUpOptionAOS/BtClose");

			// Opened by hand with no purchase pending, the confirm popup ignores both Yes and No
			// and stays open.
			Program.Find ("PopUpGoogleDesc").gameObject.SetActive (true);
			game.Run ("press PopUpGoogleDesc/BtYes", "press PopUpGoogleDesc/BtNo");
			Assert.True (game.Shown ("PopUpGoogleDesc"));
		}
	}
}
