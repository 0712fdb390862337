/*
 * Drives the built scene from the console. Main builds and starts it, then reads one command per
 * line and prints what Run answers. Run turns a command into a tap, a button press, a language
 * choice, a back press, a pause or a wait, and then steps the engine; show prints a text snapshot
 * instead. Objects are found by name through Find, and m_kPanels with isShown decide what counts
 * as visible, both for pressing and for showing.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using PelbeLor;

namespace Play {
	// Unity's part: starts the scene, runs frames and turns typed commands into input.
	public static class Program {
		public static void Main (string[] args) {
			// UTF-8 without a byte order mark on both streams, so non-Latin language names can be
			// typed and printed.
			Console.OutputEncoding = new UTF8Encoding (false);
			Console.InputEncoding = new UTF8Encoding (false);
			// The first argument, if any, is the PlayerPrefs file; otherwise dinostack.prefs is
			// used as a relative path.
			PlayScene.Build (args.Length > 0 ? args[0] : "dinostack.prefs");
			Engine.StartScene ();
			Engine.Step ();
			Console.WriteLine ("Commands: tap, press <button path>, choose <language>, back, suspend, resume, wait <frames>, show, quit");
			string line;
			// Stops on quit, at the end of input, or once the game has asked to quit; blank lines
			// are skipped.
			while (!Application.isQuit && (line = Console.ReadLine ()) != null) {
				line = line.Trim ();
				if (line.Length == 0) {
					continue;
				}
				if (line == "quit") {
					break;
				}
				Console.WriteLine (Run (line));
			}
		}

		// One command; every command but show runs the frames it takes (one unless waiting).
		public static string Run (string line) {
			string[] parts = line.Split (new char[] { ' ' }, 2);
			string arg = parts.Length > 1 ? parts[1].Trim () : string.Empty;
			string said = "ok";
			switch (parts[0]) {
			case "tap":
				Engine.Tap (new Vector3 (Screen.width / 2f, Screen.height / 2f));
				break;
			case "press":
				said = press (arg);
				break;
			case "choose":
				said = choose (arg);
				break;
			case "back":
				Engine.PressBack ();
				break;
			case "suspend":
				Engine.Pause (true);
				break;
			case "resume":
				Engine.Pause (false);
				break;
			case "wait":
				int frames;
				if (!int.TryParse (arg, out frames)) {
					return "wait <frames>";
				}
				// The loop steps frames - 1 times and the step after the switch adds one, so wait
				// 5 gives 5 frames, while 0 or a negative number still gives one.
				for (int i = 1; i < frames; ++i) {
					Engine.Step ();
				}
				break;
			case "show":
				// show and unknown commands return before the final step, so they take no frame.
				return Show ();
			default:
				return "unknown command: " + parts[0];
			}
			Engine.Step ();
			return said;
		}

		// A path such as "PopUpShop/BtClose": the first part anywhere in the scene, the rest below it.
		public static Transform Find (string path) {
			// Only the first match by name within each root is tried for the rest of the path; if
			// that fails, the search moves on to the next root.
			string[] parts = path.Split (new char[] { '/' }, 2);
			foreach (GameObject root in Engine.Roots) {
				Transform found = find (root.transform, parts[0]);
				if (found != null && parts.Length > 1) {
					found = found.Find (parts[1]);
				}
				if (found != null) {
					return found;
				}
			}
			return null;
		}

		/// <summary>
		/// Depth-first, each node before its children; the first match wins.
		/// </summary>
		static Transform find (Transform t, string name) {
			if (t.name == name) {
				return t;
			}
			for (int i = 0; i < t.childCount; ++i) {
				Transform found = find (t.GetChild (i), name);
				if (found != null) {
					return found;
				}
			}
			return null;
		}

		static string press (string path) {
			Transform t = Find (path);
			UIButton button = t == null ? null : t.GetComponent<UIButton> ();
			if (button == null) {
				return "no button " + path;
			}
			bool hidden = false;
			// Walks from the button up to the root; any listed panel on the way that is not shown
			// makes the button count as hidden.
			for (Transform p = t; p != null; p = p.parent) {
				hidden |= m_kPanels.Contains (p.name) && !isShown (p);
			}
			if (hidden || !button.isEnabled || !button.isActiveAndEnabled) {
				return path + " can't be pressed now";
			}
			button.OnClick ();
			return "pressed " + path;
		}

		static string choose (string language) {
			Transform t = Find ("Popup List");
			UIPopupList list = t == null ? null : t.GetComponent<UIPopupList> ();
			if (list == null || !list.gameObject.activeInHierarchy) {
				return "the language list is not open";
			}
			string item = list.items.FirstOrDefault (i => i.Trim () == language);
			if (item == null) {
				return "no language " + language + "; the list: " + string.Join (", ", list.items.Select (i => i.Trim ()));
			}
			list.Show ();
			list.value = item;
			list.Close ();
			return "chose " + language;
		}

		public static string Show () {
			StringBuilder sb = new StringBuilder ();
			foreach (GameObject root in Engine.Roots) {
				showLabels (root.transform, "", sb);
			}
			Tower tower = GameObject.Find ("Tower").GetComponent<Tower> ();
			sb.AppendFormat ("tower: {0} ft\n", tower.iFloor);
			foreach (Floor floor in tower.GetComponentsInChildren<Floor> ()) {
				// m_state is private, so it is read by reflection and printed through its
				// ToString.
				object state = typeof (Floor).GetField ("m_state", BindingFlags.NonPublic | BindingFlags.Instance).GetValue (floor);
				sb.AppendFormat (CultureInfo.InvariantCulture, "  floor {0} at ({1:0.00}, {2:0.00}) width {3:0.0} {4}\n", floor.name,
					floor.transform.position.x, floor.transform.position.y, floor.GetWidth (), state);
			}
			sb.AppendFormat ("choco: {0}  best: {1}  dinosaur: {2} ({3})  no ads: {4}  sound: {5}\n", UserManager.Instance.Choco,
				UserManager.Instance.BestScore, UserManager.Instance.CurrentDino, (UserManager.eDino)UserManager.Instance.CurrentDino,
				SPASAdManager.Instance.IsNoAds, AudioListener.volume);
			sb.Append ("open:");
			foreach (string name in m_kPanels) {
				if (isShown (Find (name))) {
					sb.Append (" " + name);
				}
			}
			return sb.ToString ();
		}

		static readonly string[] m_kPanels = { "TitleUI", "InGameUI", "ResultUI", "BottomUI", "GameBoosterUI", "ReadyBoosterUI", "DinosaurUI",
			"PopUpPause", "PopUpExit", "PopUpOptionAOS", "PopUpShop", "PopUpNoAdsDesc", "PopUpGoogleDesc", "FeverFrame" };

		// A panel that a tween brings in is out of sight while its tween is at the start.
		static bool isShown (Transform t) {
			UITweener tween = t.GetComponent<UITweener> ();
			return t.gameObject.activeInHierarchy && (tween == null || tween.tweenFactor > 0f);
		}

		static void showLabels (Transform t, string path, StringBuilder sb) {
			// An inactive object or a hidden panel cuts off its whole subtree, so checking
			// activeSelf is enough here.
			if (!t.gameObject.activeSelf || (m_kPanels.Contains (t.name) && !isShown (t))) {
				return;
			}
			path = path.Length == 0 ? t.name : path + "/" + t.name;
			UILabel label = t.GetComponent<UILabel> ();
			// NGUI fades a widget's children with it.
			if (label != null && label.alpha <= 0f) {
				return;
			}
			if (label != null && !string.IsNullOrEmpty (label.text)) {
				// Line breaks become spaces so each label stays on one output line.
				sb.AppendFormat ("{0}: {1}\n", path, label.text.Replace ("\n", " "));
			}
			for (int i = 0; i < t.childCount; ++i) {
				showLabels (t.GetChild (i), path, sb);
			}
		}
	}
}
