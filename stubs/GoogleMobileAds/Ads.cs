// Stand-in for Google Mobile Ads (ad service): a load succeeds at once; Show prints one line and raises opened, rewarded (video only), closed.
using System;

namespace GoogleMobileAds.Api
{
	public class CustomNativeTemplateAd {
	}

	public class AdRequest {
		public class Builder {
			public AdRequest Build () {
				return new AdRequest ();
			}
		}
	}

	public class AdSize {
		public static readonly AdSize MediumRectangle = new AdSize ();
	}

	public enum AdPosition { Center }

	public class BannerView {
		string m_adUnitId;
		bool m_isLoaded;
		bool m_isShown;

		public BannerView (string adUnitId, AdSize adSize, AdPosition position) {
			m_adUnitId = adUnitId;
		}

		public void LoadAd (AdRequest request) {
			m_isLoaded = !string.IsNullOrEmpty (m_adUnitId);
		}

		public void Show () {
			setShown (m_isLoaded);
		}

		public void Hide () {
			setShown (false);
		}

		public void Destroy () {
			Hide ();
			m_isLoaded = false;
		}

		void setShown (bool shown) {
			if (shown != m_isShown)
				Console.WriteLine (shown ? "Ad: banner shown" : "Ad: banner hidden");
			m_isShown = shown;
		}
	}

	// What the interstitial and the rewarded video share: a one-time load and a full-screen show.
	public abstract class FullScreenAd {
		bool m_isLoaded;

		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;

		/// <summary>
		/// The load result is known at once here, while the real SDK loads over the network and
		/// reports the result later through events.
		/// </summary>
		protected void load (string adUnitId) {
			m_isLoaded = !string.IsNullOrEmpty (adUnitId);
			if (!m_isLoaded && OnAdFailedToLoad != null)
				OnAdFailedToLoad (this, new AdFailedToLoadEventArgs { Message = "No ad unit id" });
		}

		public bool IsLoaded () {
			return m_isLoaded;
		}

		public void Destroy () {
			m_isLoaded = false;
		}

		/// <summary>
		/// Opening, reward and closing are all raised in this one call here; the real SDK raises
		/// closed only when the player dismisses the ad.
		/// </summary>
		protected void show (string kind, EventHandler<EventArgs> onRewarded) {
			if (!m_isLoaded)
				return;
			m_isLoaded = false;
			Console.WriteLine ("Ad: " + kind + " shown");
			raise (OnAdOpening);
			raise (onRewarded);
			raise (OnAdClosed);
		}

		void raise (EventHandler<EventArgs> handler) {
			if (handler != null)
				handler (this, EventArgs.Empty);
		}
	}

	public class InterstitialAd : FullScreenAd {
		string m_adUnitId;

		public InterstitialAd (string adUnitId) {
			m_adUnitId = adUnitId;
		}

		public void LoadAd (AdRequest request) {
			load (m_adUnitId);
		}

		public void Show () {
			show ("interstitial", null);
		}
	}

	public class RewardBasedVideoAd : FullScreenAd {
		static readonly RewardBasedVideoAd m_instance = new RewardBasedVideoAd ();

		public static RewardBasedVideoAd Instance {
			get { return m_instance; }
		}

		public event EventHandler<EventArgs> OnAdRewarded;

		RewardBasedVideoAd () {
		}

		public void LoadAd (AdRequest request, string adUnitId) {
			load (adUnitId);
		}

		public void Show () {
			show ("reward video", OnAdRewarded);
		}
	}
}
