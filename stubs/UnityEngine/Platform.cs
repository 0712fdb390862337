// Stand-in for the Unity engine (UnityEngine): Screen, Input, Time, Random, Application, PlayerPrefs, SystemInfo and Debug.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine {
	public static class Screen {
		public static int width { get; set; } = 720;

		public static int height { get; set; } = 1280;

		public static float dpi { get; set; } = 320f;
	}

	// Fed by Engine.Tap and Engine.PressBack for one Step.
	public static class Input {
		static bool m_mouseDown, m_escape;

		public static Vector3 mousePosition { get; private set; }

		public static bool GetMouseButtonDown (int button) {
			return button == 0 && m_mouseDown;
		}

		public static bool GetKeyDown (KeyCode key) {
			return key == KeyCode.Escape && m_escape;
		}

		internal static void feed (bool mouseDown, bool escape, Vector3 position) {
			m_mouseDown = mouseDown;
			m_escape = escape;
			mousePosition = position;
		}
	}

	public static class Time {
		// A fixed step, set by the host.
		public static float deltaTime { get; set; } = 1f / 60f;
	}

	public static class Random {
		static System.Random m_random = new System.Random (0);

		public static void InitState (int seed) {
			m_random = new System.Random (seed);
		}

		// max excluded.
		public static int Range (int min, int max) {
			return max <= min ? min : m_random.Next (min, max);
		}

		public static float Range (float min, float max) {
			return min + (float)m_random.NextDouble () * (max - min);
		}
	}

	public static class Application {
		public static int targetFrameRate { get; set; } = -1;

		// The machine's language (Mono reads it from LANG), as Unity reads the device's.
		public static SystemLanguage systemLanguage { get; set; } = deviceLanguage (CultureInfo.CurrentUICulture);

		// Set by Quit; the host ends then.
		public static bool isQuit { get; internal set; }

		public static void OpenURL (string url) {
			Console.WriteLine ("OpenURL " + url);
		}

		public static void Quit () {
			Console.WriteLine ("Quit");
			isQuit = true;
		}

		static SystemLanguage deviceLanguage (CultureInfo culture) {
			string[] parts = culture.Name.Split ('-');
			if (parts[0] == "zh") {
				bool traditional = Array.Exists (parts, p => p == "TW" || p == "HK" || p == "MO" || p == "Hant");
				return traditional ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
			}
			string name = CultureInfo.GetCultureInfo (parts[0]).EnglishName;
			return Enum.IsDefined (typeof (SystemLanguage), name) ? (SystemLanguage)Enum.Parse (typeof (SystemLanguage), name) : SystemLanguage.Unknown;
		}
	}

	// Kept in the file at FilePath (rewritten on every change); only in memory while FilePath is null.
	public static class PlayerPrefs {
		static readonly Dictionary<string, object> m_prefs = new Dictionary<string, object> ();
		static string m_filePath;

		// Setting it loads that file (empty prefs when there is none).
		public static string FilePath {
			get { return m_filePath; }
			set {
				m_filePath = value;
				m_prefs.Clear ();
				if (value == null || !File.Exists (value)) {
					return;
				}
				// One line a key: "i <key> <int>" or "s <key> <string>", key and string in base64, tab-separated.
				foreach (string line in File.ReadAllLines (value)) {
					string[] p = line.Split ('\t');
					int i;
					if (p.Length != 3) {
						continue;
					} else if (p[0] == "i" && int.TryParse (p[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) {
						m_prefs[decode (p[1])] = i;
					} else if (p[0] == "s") {
						m_prefs[decode (p[1])] = decode (p[2]);
					}
				}
			}
		}

		public static bool HasKey (string key) {
			return m_prefs.ContainsKey (key);
		}

		public static int GetInt (string key, int defaultValue = 0) {
			object v;
			return m_prefs.TryGetValue (key, out v) && v is int ? (int)v : defaultValue;
		}

		public static string GetString (string key, string defaultValue = "") {
			object v;
			return m_prefs.TryGetValue (key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void SetInt (string key, int value) {
			m_prefs[key] = value;
			Save ();
		}

		public static void SetString (string key, string value) {
			m_prefs[key] = value ?? string.Empty;
			Save ();
		}

		public static void Save () {
			if (m_filePath == null) {
				return;
			}
			StringBuilder sb = new StringBuilder ();
			foreach (KeyValuePair<string, object> kv in m_prefs) {
				string s = kv.Value as string;
				sb.Append (s == null ? "i\t" : "s\t").Append (encode (kv.Key)).Append ('\t');
				sb.Append (s == null ? ((int)kv.Value).ToString (CultureInfo.InvariantCulture) : encode (s)).Append ('\n');
			}
			string dir = Path.GetDirectoryName (Path.GetFullPath (m_filePath));
			Directory.CreateDirectory (dir);
			File.WriteAllText (m_filePath, sb.ToString ());
		}

		static string encode (string s) {
			return Convert.ToBase64String (Encoding.UTF8.GetBytes (s));
		}

		static string decode (string s) {
			return Encoding.UTF8.GetString (Convert.FromBase64String (s));
		}
	}

	public static class SystemInfo {
		// A GUID made from the machine name, the same on every launch.
		public static string deviceUniqueIdentifier {
			get {
				using (MD5 md5 = MD5.Create ()) {
					return new Guid (md5.ComputeHash (Encoding.UTF8.GetBytes (Environment.MachineName))).ToString ();
				}
			}
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine (text (message));
		}

		public static void LogWarning (object message) {
			Console.WriteLine ("Warning: " + text (message));
		}

		public static void LogError (object message) {
			Console.WriteLine ("Error: " + text (message));
		}

		static string text (object message) {
			return message == null ? "Null" : message.ToString ();
		}
	}
}
