using UnityEngine;
using System;
using GoogleMobileAds.Api;
using PelbeLor.Library.Unity;

namespace PelbeLor {
	public class SPASAdManager : TMonoSingleton<SPASAdManager> {
		// Placeholder ad unit ids; the real ones come from the AdMob console.
		const string m_kBannerId = "admob-banner-middle";
		const string m_kInterstitialId = "admob-interstitial";
		const string m_kRewardVideoId = "admob-reward-video";
		const string m_kNoAdsKey = "NoAds";

		BannerView m_banner;
		InterstitialAd m_interstitial;
		RewardBasedVideoAd m_rewardVideo;

		// Set only while an interstitial or a video shown for a reward is on screen.
		Action<bool> m_interstitialCallback;
		Action<bool> m_rewardVideoCallback;

		// Set by the ads, cleared by the callers once they have used them.
		public bool isRewardVideoPlay;
		public bool isRewardVideoGet;
		public bool isGetRewardInterstisial;
		public bool isGetRewardInterstisialPlay;

		public bool IsNoAds {
			get { return PlayerPrefs.GetInt (m_kNoAdsKey, 0) == 1; }
			set { PlayerPrefs.SetInt (m_kNoAdsKey, value ? 1 : 0); }
		}

		public void InitAdmobBanner () {
			if (m_banner != null)
				m_banner.Destroy ();
			m_banner = new BannerView (m_kBannerId, AdSize.MediumRectangle, AdPosition.Center);
			m_banner.LoadAd (newRequest ());
		}

		public void InitAdmobInterstisial () {
			LoadAdMobInterstitial ();
		}

		public void InitRewardVideo () {
			// The video ad is one shared object; its events are hooked once.
			if (m_rewardVideo == null) {
				m_rewardVideo = RewardBasedVideoAd.Instance;
				m_rewardVideo.OnAdFailedToLoad += onAdFailedToLoad;
				m_rewardVideo.OnAdOpening += onRewardVideoOpening;
				m_rewardVideo.OnAdRewarded += onRewardVideoRewarded;
				m_rewardVideo.OnAdClosed += onRewardVideoClosed;
			}
			loadRewardVideo ();
		}

		// An interstitial shows once; each show needs a fresh one.
		public void LoadAdMobInterstitial () {
			if (m_interstitial != null)
				m_interstitial.Destroy ();
			m_interstitial = new InterstitialAd (m_kInterstitialId);
			m_interstitial.OnAdFailedToLoad += onAdFailedToLoad;
			m_interstitial.OnAdOpening += onInterstitialOpening;
			m_interstitial.OnAdClosed += onInterstitialClosed;
			m_interstitial.LoadAd (newRequest ());
		}

		public void ShowAdMobMiddleBanner () {
			if (m_banner != null && !IsNoAds)
				m_banner.Show ();
		}

		public void HideAdMobMiddleBanner () {
			if (m_banner != null)
				m_banner.Hide ();
		}

		public void ShowAdMobInterstisialMain () {
			showInterstitial ();
		}

		public void ShowAdMobInterstisialGame () {
			showInterstitial ();
		}

		// The callback runs when the interstitial closes, with isGetRewardInterstisial set.
		public void ShowAdMobInterstisial (Action<bool> callback) {
			m_interstitialCallback = callback;
			if (!showInterstitial ())
				m_interstitialCallback = null;
		}

		// Plays with no ads too; the callback runs when the video closes.
		public void ShowRewardVideo (Action<bool> callback) {
			if (m_rewardVideo == null || !m_rewardVideo.IsLoaded ()) {
				Debug.Log ("Reward video not loaded");
				return;
			}
			m_rewardVideoCallback = callback;
			m_rewardVideo.Show ();
		}

		bool showInterstitial () {
			if (IsNoAds || m_interstitial == null || !m_interstitial.IsLoaded ())
				return false;
			m_interstitial.Show ();
			return true;
		}

		AdRequest newRequest () {
			return new AdRequest.Builder ().Build ();
		}

		void loadRewardVideo () {
			m_rewardVideo.LoadAd (newRequest (), m_kRewardVideoId);
		}

		void onAdFailedToLoad (object sender, AdFailedToLoadEventArgs args) {
			Debug.Log ("Ad failed to load: " + args.Message);
		}

		void onInterstitialOpening (object sender, EventArgs args) {
			if (m_interstitialCallback != null)
				isGetRewardInterstisialPlay = true;
		}

		void onInterstitialClosed (object sender, EventArgs args) {
			Action<bool> callback = m_interstitialCallback;
			m_interstitialCallback = null;
			// An interstitial shows once; the next one loads now.
			LoadAdMobInterstitial ();
			if (callback != null) {
				isGetRewardInterstisial = true;
				callback (true);
			}
		}

		void onRewardVideoOpening (object sender, EventArgs args) {
			isRewardVideoPlay = true;
		}

		void onRewardVideoRewarded (object sender, EventArgs args) {
			isRewardVideoGet = true;
		}

		void onRewardVideoClosed (object sender, EventArgs args) {
			Action<bool> callback = m_rewardVideoCallback;
			m_rewardVideoCallback = null;
			// A video shows once; the next one loads now.
			loadRewardVideo ();
			if (callback != null)
				callback (isRewardVideoGet);
		}
	}
}
