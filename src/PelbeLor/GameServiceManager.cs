/*
 * Connects the app to Google Play Games through Unity's Social API and gates achievement and score
 * reports on that connection. Start activates the Play Games platform and then authenticates. On
 * success m_isConnected is set, and the all-time leaderboard is loaded so UserManager's best score
 * can be raised from it. IncrementAchievement and SubmitScore drop their data while not connected.
 * The two show-UI methods instead authenticate on demand first.
 */
using UnityEngine;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using PelbeLor.Library.Unity;

namespace PelbeLor {
	public class GameServiceManager : TMonoSingleton<GameServiceManager> {

		const string m_kGooglePlayLoginSuccessKey = "GooglePlaySuccess";
		const string m_kGooglePlayLoginTryKey = "GooglePlayTry";

		/// <summary>
		/// Set to true only inside successful authentication callbacks. It is cleared in
		/// Initialize, so reports are dropped until one of those callbacks runs.
		/// </summary>
		bool m_isConnected = false;

		PlayGamesLeaderboard leaderBoard = null;

		public bool isConnected {
			get {
				return m_isConnected;
			}
		}

		// Use this for initialization
		void Start () {
			LoginGameService ();

		}
		
		// Update is called once per frame
		void Update () {
		}

		void LoginGameService() {
			PlayGamesClientConfiguration config = new PlayGamesClientConfiguration
				.Builder ()
					.Build ();

			// The platform is configured, then activated as the Social implementation, before
			// LoginSocial touches Social.localUser. The Social calls below are routed to Play
			// Games only after Activate.
			PlayGamesPlatform.InitializeInstance (config);
			PlayGamesPlatform.DebugLogEnabled = true;
			PlayGamesPlatform.Activate ();

			LoginSocial ();
		}

		private void LoginSocial() {
			// The leaderboard object is created once and reused if LoginSocial runs again.
			if (leaderBoard == null) {
				leaderBoard = new PlayGamesLeaderboard ("CgkI9ILNo7UEEAIQDg");
			}

			// After login the leaderboard best score replaces the local best only when it is
			// higher.
			if (Social.localUser.authenticated == false) {
				// Authenticate is asynchronous, and a failed attempt leaves m_isConnected false.
				// The leaderboard load is chained inside the success branch, so it only runs once
				// the user is signed in.
				Social.localUser.Authenticate (delegate(bool suc) {
					if(suc) {
						m_isConnected = true;

						leaderBoard.timeScope = TimeScope.AllTime;
						leaderBoard.LoadScores (delegate(bool load) {
							if(load) {
							// Raises BestScore in memory only, and only to a higher board score;
							// it is saved to disk with the next write of the user property.
							UserManager.Instance.BestScore = System.Math.Max (UserManager.Instance.BestScore, (int)leaderBoard.localUserScore.value);
							}
						});
					}
				});
			
			}
		}

		public override void Initialize () {
			m_isConnected = false;

			// The try key is written when it is missing or when the success key already exists. If
			// the try key exists and the success key does not, PlayerPrefs is left unchanged.
			if (PlayerPrefs.HasKey (m_kGooglePlayLoginTryKey) == false || PlayerPrefs.HasKey (m_kGooglePlayLoginSuccessKey) == true) {
				PlayerPrefs.SetInt (m_kGooglePlayLoginTryKey, 1);
			}
		}


		#region IAchievementService, ILeaderboardService
		#region IAchievementService

		public void IncrementAchievement(string id, float per) {
			if (isConnected == false)
				return;

			// Progress is passed through unchanged; UserManager supplies a percentage already
			// capped at 100. The result callback is null, so failures go unnoticed here.
			Social.ReportProgress (id, per, null);
		}
		#endregion

		#region ILeaderboardService

		public void SubmitScore(string id, int score) {
			if (isConnected == false)
				return;

			Social.ReportScore (score, id, null);
		}

		public void ShowLeaderBoardUI() {
			// Unlike the report methods, this method does not give up when signed out: it starts a
			// login and opens the UI only if that login succeeds, marking the service connected as
			// a side effect.
			if (Social.localUser.authenticated == false) {
				Social.localUser.Authenticate ((bool success) => {
					if (success == true) {
						m_isConnected = true;
						Social.ShowLeaderboardUI ();
					} else {
						Debug.LogError ("Loginfalse");
					}
				});
			} else {
				Social.ShowLeaderboardUI ();
			}
		}
		public void ShowAchivmentsUI() {
			if (Social.localUser.authenticated == false) {
				Social.localUser.Authenticate ((bool success) => {
					if (success == true) {
						m_isConnected = true;
						Social.ShowAchievementsUI ();
					} else {
						Debug.LogError ("Loginfalse");
					}
				});
			} else {
				Social.ShowAchievementsUI ();
			}
		}
		#endregion
		#endregion
		}
}
