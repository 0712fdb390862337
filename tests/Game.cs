using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using Play;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// The scene of examples/Play on the engine stand-in, with its own PlayerPrefs file, driven by the
// host's commands.
public class Game : IDisposable {
	public readonly string Prefs = Path.GetTempFileName ();
	// A test that expects a script to throw sets this; otherwise any exception fails the test.
	public bool AllowErrors;

	public Game (bool play = true) {
		File.Delete (Prefs);
		FakeStore.Reset ();
		Launch (play);
	}

	// A new launch on the same prefs; with play the intro runs and the first round starts.
	public void Launch (bool play = true) {
		typeof (StringBagStorage).GetField ("m_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue (null, null);
		StringBagStorage.LanguageChanged = null;
		PlayScene.Build (Prefs);
		Engine.StartScene ();
		Engine.Step ();
		if (play) {
			Run ("wait 110");
		}
	}

	public string Run (params string[] commands) {
		string said = null;
		foreach (string command in commands) {
			said = Program.Run (command);
		}
		return said;
	}

	// What the commands printed.
	public string Said (params string[] commands) {
		TextWriter console = Console.Out;
		StringWriter said = new StringWriter ();
		Console.SetOut (said);
		try {
			Run (commands);
		} finally {
			Console.SetOut (console);
		}
		return said.ToString ();
	}

	public Tower Tower { get { return GameObject.Find ("Tower").GetComponent<Tower> (); } }
	public Floor Current { get { return Get<Floor> (Tower, "m_currentFloor"); } }
	public Floor Before { get { return Get<Floor> (Tower, "m_beforeFloor"); } }

	// Stops the moving floor this far (world units) right of the floor below, and taps.
	public void Drop (float offset) {
		Floor floor = Current;
		floor.m_speedX = 0f;
		Vector3 pos = floor.transform.position;
		pos.x = Before.transform.position.x + offset;
		floor.SetPosition (pos);
		Run ("tap");
	}

	public string Label (string path) {
		return Program.Find (path).GetComponent<UILabel> ().text;
	}

	public bool Shown (string panel) {
		string[] lines = Program.Show ().Split ('\n');
		return (lines[lines.Length - 1] + " ").Contains (" " + panel + " ");
	}

	public static T Get<T> (object target, string field) {
		return (T)target.GetType ().GetField (field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue (target);
	}

	public void Dispose () {
		Exception error = Engine.LastException;
		FakeStore.Reset ();
		Application.systemLanguage = SystemLanguage.English;
		File.Delete (Prefs);
		if (!AllowErrors && error != null) {
			throw new Exception ("a script threw", error);
		}
	}
}
