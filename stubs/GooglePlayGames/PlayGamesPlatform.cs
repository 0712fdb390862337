// Stand-in for Google Play Games (sign-in service): sign-in as a local player; scores and achievements kept in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {
	public class PlayGamesPlatform : ISocialPlatform {
		static PlayGamesPlatform m_instance;

		public static bool DebugLogEnabled;

		LocalUser m_user = new LocalUser ();
		SortedDictionary<string, long> m_scores = new SortedDictionary<string, long> (StringComparer.Ordinal);
		SortedDictionary<string, double> m_progress = new SortedDictionary<string, double> (StringComparer.Ordinal);

		static PlayGamesPlatform Instance {
			get {
				if (m_instance == null) {
					m_instance = new PlayGamesPlatform ();
				}
				return m_instance;
			}
		}

		/// <summary>
		/// config is ignored here, while the real plugin sets up its client from it.
		/// </summary>
		public static void InitializeInstance (PlayGamesClientConfiguration config) {
			m_instance = new PlayGamesPlatform ();
		}

		// Makes the instance Social's platform.
		public static PlayGamesPlatform Activate () {
			Social.Active = Instance;
			return m_instance;
		}

		public ILocalUser localUser { get { return m_user; } }

		// The local player's best reported score on the board; 0 when none.
		public long BestScore (string board) {
			long s;
			return m_scores.TryGetValue (board, out s) ? s : 0;
		}

		/// <summary>
		/// Scores are kept only in memory here, while the real plugin sends them to the Play Games
		/// service.
		/// </summary>
		public void ReportScore (long score, string board, Action<bool> callback) {
			if (m_user.authenticated) {
				m_scores[board] = Math.Max (score, BestScore (board));
			}
			answer (callback, m_user.authenticated);
		}

		public void ReportProgress (string id, double progress, Action<bool> callback) {
			if (m_user.authenticated) {
				double p;
				m_progress[id] = m_progress.TryGetValue (id, out p) ? Math.Max (p, progress) : progress;
			}
			answer (callback, m_user.authenticated);
		}

		/// <summary>
		/// Prints to the console here instead of opening the Play Games leaderboard screen.
		/// </summary>
		public void ShowLeaderboardUI () {
			foreach (var kv in m_scores) {
				Console.WriteLine ("Leaderboard " + kv.Key + ": " + kv.Value);
			}
		}

		public void ShowAchievementsUI () {
			foreach (var kv in m_progress) {
				Console.WriteLine (string.Format (CultureInfo.InvariantCulture, "Achievement {0}: {1}%", kv.Key, kv.Value));
			}
		}

		static void answer (Action<bool> callback, bool ok) {
			if (callback != null) {
				callback (ok);
			}
		}

		class LocalUser : ILocalUser {
			bool m_authenticated;

			public bool authenticated { get { return m_authenticated; } }

			// Signs in at once.
			public void Authenticate (Action<bool> callback) {
				m_authenticated = true;
				if (DebugLogEnabled) {
					Debug.Log ("PlayGames: signed in as local player");
				}
				answer (callback, true);
			}
		}
	}

	public class PlayGamesLeaderboard {
		public PlayGamesLeaderboard (string id) {
			this.id = id;
			localUserScore = new Score ();
		}

		public string id { get; private set; }
		public TimeScope timeScope { get; set; }
		public IScore localUserScore { get; private set; }

		// Reads the active platform's best for this board; fails when nobody is signed in.
		public void LoadScores (Action<bool> callback) {
			PlayGamesPlatform p = Social.Active as PlayGamesPlatform;
			bool ok = p != null && p.localUser.authenticated;
			if (ok) {
				localUserScore = new Score { value = p.BestScore (id) };
			}
			if (callback != null) {
				callback (ok);
			}
		}

		class Score : IScore {
			public long value { get; set; }
		}
	}
}
