/*
 * Owns the scene's UI panels and popups. Initialize finds them by name, hides most of them and
 * registers back-button and app-pause callbacks with SystemManager. Other scripts drive the
 * in-game HUD, result, booster and dinosaur panels through thin wrapper methods, while button
 * handlers open and close popups. Opening a popup usually pauses the game or disables touch
 * through SystemManager and TouchManager, and some also show an ad through SPASAdManager; the
 * matching close method reverses those steps. The back button and app resume reuse these same open
 * and close methods.
 */
using UnityEngine;
using PelbeLor;
using PelbeLor.Library.Unity;
using System;
using System.Collections.Generic;

public class UIManager : TMonoSingleton<UIManager> {
	GameObject m_titleUI = null;
	InGameUI m_inGameUI = null;
	FadeInOut m_fade = null;
	ResultUI m_resultUI = null;
	DinosaurUI m_dinosaurUI = null;
	GameObject m_bottomUI = null;
	GameObject m_gameBoosterUI = null;
	GameObject m_readyBoosterUI = null;
	GameObject m_popUpPause = null;
	GameObject m_popUpExit = null;
	GameObject m_popUpOption = null;
	UIPopupList m_popupList = null;
	GameObject m_popupShop = null;
	GameObject m_popupNoAdsDesc = null;
	GameObject m_popupShopNoAdsBtn = null;
	GameObject m_popupGooglePurchaseDesc = null;

	string moreUrl;
	string marketUrl;

	/// <summary>
	/// GameObject.Find only returns active objects, so each popup is looked up first and
	/// deactivated afterwards. Swapping that order, or running Initialize a second time, would
	/// leave the fields null.
	/// </summary>
	public override void Initialize() {
		m_titleUI = GameObject.Find ("TitleUI");
		m_resultUI = GameObject.Find ("ResultUI").GetComponent<ResultUI> ();
		m_inGameUI = GameObject.Find ("InGameUI").GetComponent<InGameUI> ();
		m_bottomUI = GameObject.Find ("BottomUI");
		m_gameBoosterUI = GameObject.Find ("GameBoosterUI");
		m_readyBoosterUI = GameObject.Find ("ReadyBoosterUI");
		m_dinosaurUI = GameObject.Find ("DinosaurUI").GetComponent<DinosaurUI> ();

		m_dinosaurUI.gameObject.SetActive (false);
		m_inGameUI.gameObject.SetActive (false);

		m_popUpPause = GameObject.Find ("PopUpPause");
		m_popUpPause.SetActive (false);

		m_popUpExit = GameObject.Find ("PopUpExit");
		m_popUpExit.SetActive (false);

		m_popUpOption = GameObject.Find ("PopUpOptionAOS");
		// Only the Android option popup is kept. The iOS one is disabled here and is never stored.
		GameObject.Find ("PopUpOptionIOS").SetActive (false);

		// The list is fetched while the option popup is still active, then the popup is hidden.
		m_popupList = m_popUpOption.transform.Find ("Popup List").GetComponent<UIPopupList> ();
		m_popUpOption.SetActive (false);

		m_popupShop = GameObject.Find ("PopUpShop");
		m_popupShop.SetActive (false);

		m_popupNoAdsDesc = GameObject.Find ("PopUpNoAdsDesc");
		m_popupNoAdsDesc.SetActive (false);

		// transform.Find also searches inactive children, so the button can be found after the
		// shop has been hidden.
		m_popupShopNoAdsBtn = m_popupShop.transform.Find ("NoAdsBtn").gameObject;

		m_popupGooglePurchaseDesc = GameObject.Find ("PopUpGoogleDesc");
		m_popupGooglePurchaseDesc.SetActive (false);

		{
			// From here on the back key and app focus changes call into OnBackPressedCallback and
			// OnApplicationPauseCallback below.
			SystemManager.Instance.SetOnBackPressCallback (OnBackPressedCallback);
			SystemManager.Instance.SetOnApplicationPauseCallback (OnApplicationPauseCallback);
		}

		{
			CameraManager.Instance.autoSetResolution ();
		}
	}

	public void CloseTitleUI() {
		m_titleUI.SetActive (false);
	}

	public void OpenInGameUI() {
		m_inGameUI.gameObject.SetActive(true);
		// Each time the HUD opens, it is handed an empty message with font size 0.
		m_inGameUI.EffectMessage (string.Empty, 0);
	}

	public void CloseInGameUI() {
		// The tween is reset before deactivation, so the HUD starts from its initial tween state
		// when reopened.
		m_inGameUI.ResetTween ();
		m_inGameUI.gameObject.SetActive(false);
	}

	public void SetScore(int score) {
		m_inGameUI.SetScore (score);
	}

	public void ToggleTutorial() {
		m_inGameUI.ToggleTutorial ();
	}

	public void SetTutorialProgress(int floor) {
		m_inGameUI.SetTutorialProgress (floor);
	}

	public void EffectMessage(string message, int fontSize) {
		m_inGameUI.EffectMessage (message, fontSize);
	}

	public void SetSuperProgress(int super) {
		m_inGameUI.SetSuperProgress (super);
	}

	public void ToggleResultUI() {
		m_resultUI.GetComponent<UITweener> ().Toggle ();
	}

	public void SetResult(int feet) {
		m_resultUI.SetResult (feet);
	}

	public void OnClickBtLeaderBoard() {
		GameServiceManager.Instance.ShowLeaderBoardUI ();
	}

	public void OnClickBtAchivement() {
		GameServiceManager.Instance.ShowAchivmentsUI ();
	}

	public void OnClickBtMoreApps() {
		moreUrl = "https://play.google.com/store/apps/dev?id=0000000000000000000";
		Application.OpenURL( moreUrl );
	}

	public void OnClickShop() {
	}

	public void ToggleBottomUI() {
		m_bottomUI.GetComponent<UITweener> ().Toggle ();
	}
	public void ToggleReadyBoosterUI() {
		m_readyBoosterUI.GetComponent<UITweener> ().Toggle ();
	}

	public bool IsToggleReadyBoosterUI() {
		// Reports whether the tweener component is active and enabled, not which direction the
		// last Toggle moved the panel.
		return m_readyBoosterUI.GetComponent<UITweener> ().isActiveAndEnabled;
	}
	public void ToggleGameBoosterUI() {
		m_gameBoosterUI.GetComponent<UITweener> ().Toggle ();
	}

	public bool IsToggleGameBoosterUI() {
		return m_gameBoosterUI.GetComponent<UITweener> ().isActiveAndEnabled;
	}

	public void OnResultAnimationFinish() {
		// Touch is re-enabled only once the result animation reports completion.
		TouchManager.Instance.isTouchEnabled = true;
	}

	public void OnPopUpPauseHome() {
	}

	public void OnPopUpExitYes() {
		SystemManager.Instance.Quit ();
	}

	/// <summary>
	/// Resume closes the popup, unpauses and restores touch. Stop below closes and unpauses but
	/// leaves touch disabled as OpenPopUpPause set it.
	/// </summary>
	public void OnPopupPauseResume() {
		ClosePopUpPause ();

		SystemManager.Instance.Resume ();
		TouchManager.Instance.isTouchEnabled = true;
	}

	public void OnPopUpPauseStop() {
		ClosePopUpPause ();
		SystemManager.Instance.Resume ();
	}

	public void OpenPopUpPause() {
		m_popUpPause.SetActive (true);
		SystemManager.Instance.Pause ();
		TouchManager.Instance.isTouchEnabled = false;

		// The middle banner is shown while the pause popup is up; ClosePopUpPause hides it again.
		SPASAdManager.Instance.ShowAdMobMiddleBanner ();
	}

	public void ClosePopUpPause() {
		m_popUpPause.SetActive (false);
		SPASAdManager.Instance.HideAdMobMiddleBanner ();
	}

	public void OpenPopUpExit() {
		m_popUpExit.SetActive (true);
		// Unlike the pause popup, the exit popup pauses the game but does not disable touch.
		SystemManager.Instance.Pause ();

		SPASAdManager.Instance.ShowAdMobMiddleBanner ();
	}

	public void ClosePopUpExit() {
		SystemManager.Instance.Resume ();

		m_popUpExit.SetActive (false);

		SPASAdManager.Instance.HideAdMobMiddleBanner ();
	}

	/// <summary>
	/// Back presses are resolved by priority: the first open element in this chain handles the key.
	/// For example, with the pause popup open during play, the press resumes the game rather than
	/// opening the exit popup. When nothing matches, the exit popup opens.
	/// </summary>
	public void OnBackPressedCallback() {
		if (m_popUpPause.activeSelf) {
			// 메인 팝업이 열려있는 상태
			OnPopupPauseResume();
		} else if(m_popUpExit.activeSelf) {
			// 종료 팝업이 열려 있을 때
			ClosePopUpExit ();
		}  else if (this.m_inGameUI.gameObject.activeSelf) {
			// 게임 중 일 때
			OpenPopUpPause ();
		} else if (m_popUpOption.activeSelf) {
			// 옵션 팝업이 열려있는 상태
			OnClickBtCloseOption ();
		} else if (m_popupNoAdsDesc.activeSelf) {
			// 광고제거 
			OnClickShopNoAdsDescExit ();
		} else if (m_popupGooglePurchaseDesc.activeSelf) {
			// This popup is closed without invoking its PopupUI callback, so the caller waiting on
			// OpenShopGooglePopup gets no result.
			m_popupGooglePurchaseDesc.SetActive (false);
		} else if (m_dinosaurUI.gameObject.activeSelf) {
			// 공룡 상세 팝업이 열려있는 상태
			OnClickBtCloseDinosaurUI ();
		} else if (m_popupShop.activeSelf) {
			// 샵 팝업이 열려있는 상태
			OnClickShopClose ();
		} else {
			OpenPopUpExit ();
		}
	}

	public void OnApplicationPauseCallback(bool pauseStatus) {
		// Only a return to the foreground (pauseStatus false) during play is handled. Reward video
		// and interstitial playback are skipped so the game is not paused under an ad that is
		// finishing.
		if (pauseStatus == false) {
			if (this.m_inGameUI.gameObject.activeSelf == true) {
				if (SPASAdManager.Instance.isRewardVideoPlay == true) {
					return;
				}

				if (SPASAdManager.Instance.isGetRewardInterstisialPlay == true) {
					return;
				}

				if (this.m_popUpExit.activeSelf == true) {
					// The exit popup is swapped for the pause popup. ClosePopUpExit resumes and
					// OpenPopUpPause pauses again, so the game ends up paused with touch off.
					this.ClosePopUpExit ();

					this.OpenPopUpPause ();
				} else {
					// The check stops a second OpenPopUpPause from running while the pause popup
					// is already shown.
					if (this.m_popUpPause.activeSelf == false) {
						this.OpenPopUpPause ();
					}
				}
				
			}
		}
	}
	
	public void OnClickBtOption() {
		m_popUpOption.SetActive (true);
		// The sound label is refreshed on open so it matches the current OptionManager state.
		UpdateOption ();
	}

	public void OnClickBtCloseOption() {
		m_popUpOption.SetActive (false);
	}

	public void OnClickBtSound() {
		OptionManager.Instance.ToggleSound ();
		UpdateOption ();
	}

	public void OnClickBtRestorePurchases() {
		PurchaseManager.Instance.RestorePurchase ();
	}

	public void OnClickOptionStar() {
		marketUrl = "https://play.google.com/store/apps/details?id=com.example.dinostack.google";
		Application.OpenURL (marketUrl);
	}

	public void OnClickOptionFB() {
		Application.OpenURL( "https://www.facebook.com/ExampleGameStudio/" );
	}

	public void OnLanguageValueChange() {
		// Value changes are acted on only while the list is open, so changes made while it is
		// closed are ignored.
		if (m_popupList.isOpen == true) {
			StringBagStorage.Instance.ChangeLanguage (GetLanguage(m_popupList.value), true, true);
			UpdateOption ();
		}
	}

	/// <summary>
	/// Maps the list's display text to a language. Unknown text, including null, falls back to
	/// English. The Vietnamese entry matches only with a trailing carriage return.
	/// </summary>
	SupportLanguage GetLanguage(string str) {
		SupportLanguage language = SupportLanguage.kEnglish;

		switch (str) {
			case "English" : language = SupportLanguage.kEnglish; break;
			case "한국어" : language = SupportLanguage.kKorean; break;
			case "Français" : language = SupportLanguage.kFrench; break;
			case "Español" : language = SupportLanguage.kSpanish; break;
			case "Português" : language = SupportLanguage.kPortuguese; break;
			case "中文(简体)" : language = SupportLanguage.kChineseCn; break;
			case "日本語" : language = SupportLanguage.kJapanese; break;
			case "Русский" : language = SupportLanguage.kRussian; break;
			case "Deutsch" : language = SupportLanguage.kGermany; break;
			case "中文(繁體)" : language = SupportLanguage.kChineseTw; break;
			case "ภาษาอังกฤษ" : language = SupportLanguage.kThai; break;
			case "Bahasa Indonesia" : language = SupportLanguage.kIndonesia; break;
			case "Tiếng Việt\r" : language = SupportLanguage.kVietnam; break;
		default: language = SupportLanguage.kEnglish; break;

		}
		return language;
	}

	public void UpdateOption() {
		// The label shows the action the button will perform: when sound is off it reads the
		// "sound on" string, and when sound is on it reads the "sound off" string.
		m_popUpOption.transform.Find ("BtSound").Find ("Label").gameObject.GetComponent<UILabel> ().text = 
			OptionManager.Instance.SoundEnable == false ?
				StringBagStorage.Instance.GetString ("optionui_soundon") : StringBagStorage.Instance.GetString ("optionui_soundoff");
	}

	public void OnClickBtDinosaur() {
		m_dinosaurUI.gameObject.SetActive (true);

		// SetDino is called only once DinosaurUI reports it is initialized; on the first open it
		// is skipped.
		if (m_dinosaurUI.isInit == true) {
			m_dinosaurUI.SetDino ();
		}

		TouchManager.Instance.isTouchEnabled = false;
	}

	public void OnClickBtCloseDinosaurUI() {
		m_dinosaurUI.gameObject.SetActive (false);

		TouchManager.Instance.isTouchEnabled = true;

		// Closing the dinosaur panel shows the main interstitial ad; the panel itself was opened
		// without one.
		SPASAdManager.Instance.ShowAdMobInterstisialMain ();
	}

	public void OnClickShopBtn() {
		m_popupShop.SetActive (true);
		// The shop is activated before ActiveNoAds, which returns early while the shop is
		// inactive.
		ActiveNoAds ();

		TouchManager.Instance.isTouchEnabled = false;
	}

	public void ActiveNoAds() {
		// Returns early while the shop is hidden, so the no-ads button is refreshed only while the
		// shop is shown.
		if (m_popupShop.activeSelf == false || null == m_popupShop)
			return;

		// Once no-ads is owned, the button is greyed and its UIButton disabled, so it cannot be
		// bought twice.
		m_popupShopNoAdsBtn.transform.Find("Bt").GetComponent<UISprite>().spriteName = SPASAdManager.Instance.IsNoAds == true ? "bt_gray" : "bt_yellow";
		m_popupShopNoAdsBtn.transform.Find("Bt").GetComponent<UIButton>().enabled = SPASAdManager.Instance.IsNoAds == true ? false : true;

		// The price label is only filled when the store controller exists. Before that it keeps
		// whatever text it already had.
		if (PurchaseManager.Instance.StoreController != null) {
			
			m_popupShopNoAdsBtn.GetComponent<PurchaseItem> ().m_itemPrice.text = 
				SPASAdManager.Instance.IsNoAds == true ? 
					StringBagStorage.Instance.GetString ("shopui_soldout") : 
					PurchaseManager.Instance.StoreController.products.WithStoreSpecificID ("ds_noads").metadata.localizedPriceString; 

				
		} 

	}

	public void OnClickShopClose() {
		m_popupShop.SetActive (false);
		TouchManager.Instance.isTouchEnabled = true;

		SPASAdManager.Instance.ShowAdMobInterstisialMain ();
	}

	/// <summary>
	/// Same as OnClickShopClose but skips the interstitial ad.
	/// </summary>
	public void OnClickShopCloseWithOutAD() {
		m_popupShop.SetActive (false);
		TouchManager.Instance.isTouchEnabled = true;
	}

	public void OnClickShopAD() {
		SPASAdManager.Instance.ShowRewardVideo (delegate(bool reward) {
			// The callback's own bool is ignored and the ad manager's flag decides the reward. A
			// granted reward adds 600 Choco and clears both flags. Clearing isRewardVideoPlay lets
			// OnApplicationPauseCallback pause the game again on later resumes.
			if (SPASAdManager.Instance.isRewardVideoGet == true) {
				UserManager.Instance.ChangeChoco(600);
				SPASAdManager.Instance.isRewardVideoGet = false;
				SPASAdManager.Instance.isRewardVideoPlay = false;
			}
		});
	}

	public void OnClickShopNoAdsDesc() {
		m_popupNoAdsDesc.SetActive (true);
		// Only the Google label is shown; the Apple label is hidden every time.
		m_popupNoAdsDesc.transform.Find ("LabelGoogle").gameObject.SetActive (true);
		m_popupNoAdsDesc.transform.Find ("LabelApple").gameObject.SetActive (false);

	}

	public void OnClickShopNoAdsDescExit() {
		m_popupNoAdsDesc.SetActive (false);
	}

	public void UpdateDinoUI() {
		if (null != m_dinosaurUI) {
			m_dinosaurUI.UpdateDino ();
		}
	}

	public void OpenDinoGooglePopup() {
		m_popupGooglePurchaseDesc.SetActive (true);
		// Yes runs the dinosaur unlock purchase. Either answer then hides the popup.
		m_popupGooglePurchaseDesc.GetComponent<PopupUI> ().SetCallBack (delegate(bool suc) {
			if(suc)
				this.m_dinosaurUI.OnClickBtUnlockPrice();
			m_popupGooglePurchaseDesc.SetActive(false);
		});
	}

	/// <summary>
	/// Shares the dinosaur popup's object, so opening it replaces that callback. A null callBack
	/// still hides the popup on either answer.
	/// </summary>
	public void OpenShopGooglePopup(Action<bool> callBack) {
		m_popupGooglePurchaseDesc.SetActive (true);
		
		m_popupGooglePurchaseDesc.GetComponent<PopupUI> ().SetCallBack (delegate(bool suc) {
			if(null != callBack)
				callBack(suc);
			
			m_popupGooglePurchaseDesc.SetActive(false);
		});
	}
}
