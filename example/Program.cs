// The start: builds the farm scene and plays the engine's part (see README.md).
// dotnet run --project example -- [scene] [save folder]; scenes: Farm (default), "Scene 1", "Scene 2".
// Input, one line each: wait N | touch X Y | move X Y | end | click OBJECT METHOD [= ARG] | pause | resume
// (frames of 1/60 s; touches in screen pixels, one finger).
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public static class Program {
	public static int Main (string[] _args) {
		Engine.Reset ();
		// Saved data stays in one folder, so the next run finds it.
		Engine.SetPersistentDataPath (Path.GetFullPath (_args.Length > 1 ? _args [1] : "savedata"));
		Engine.RegisterScene (FarmScene.NAME, FarmScene.Build);
		Engine.RegisterScene ("Scene 1", FarmScene.BuildScene1);
		Engine.RegisterScene ("Scene 2", FarmScene.BuildScene2);
		SceneManager.LoadScene (_args.Length > 0 ? _args [0] : FarmScene.NAME);
		Console.WriteLine ("saved data: " + Application.persistentDataPath);
		Console.WriteLine ("screen: " + Screen.width + "x" + Screen.height);
		// The farm's camera pans in as it starts; the view is printed once it rests.
		Engine.Step ();
		var pan = UnityEngine.Object.FindObjectOfType<CameraMovement> ();
		for (int i = 0; pan != null && pan.state == CameraMovement.STATE_MOVING_TO && i < 600; i++) {
			Engine.Step ();
		}
		PrintView ();
		string line;
		while ((line = Console.ReadLine ()) != null) {
			string[] w = line.Split (new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0 || w [0].StartsWith ("#")) {
				continue;
			}
			try {
				Run (w);
			} catch (Exception e) {
				Console.WriteLine ("error: " + line + ": " + e.Message);
			}
		}
		// Input ends as a phone sends the app to the background: the game saves.
		Engine.Pause (true);
		PrintView ();
		PrintCharacters ();
		foreach (var t in UnityEngine.Object.FindObjectsOfType<Text> ()) {
			Console.WriteLine ("text " + t.name + ": " + t.text);
		}
		foreach (var t in UnityEngine.Object.FindObjectsOfType<TextMeshPro> ()) {
			Console.WriteLine ("text " + t.name + ": " + t.text);
		}
		foreach (var a in UnityEngine.Object.FindObjectsOfType<AudioSource> ()) {
			if (a.isPlaying) {
				Console.WriteLine ("playing " + a.name + (a.clip != null ? ": " + a.clip.name : ""));
			}
		}
		return 0;
	}

	static float F (string _s) {
		return float.Parse (_s, CultureInfo.InvariantCulture);
	}

	static void Run (string[] _w) {
		switch (_w [0]) {
		case "wait":
			Engine.Run (int.Parse (_w [1]));
			return;
		case "touch":
			Engine.TouchBegin (F (_w [1]), F (_w [2]));
			break;
		case "move":
			Engine.TouchMove (F (_w [1]), F (_w [2]));
			break;
		case "end":
			Engine.TouchEnd ();
			break;
		case "click":
			// The last word before "=" is the method; the object's name and the argument after "=" may hold spaces.
			int end = Array.IndexOf (_w, "=");
			if (end < 0) {
				end = _w.Length;
			}
			string name = string.Join (" ", _w, 1, end - 2);
			var obj = GameObject.Find (name);
			if (obj == null) {
				Console.WriteLine ("no object " + name);
				return;
			}
			Engine.Press (obj, _w [end - 1], end < _w.Length ? string.Join (" ", _w, end + 1, _w.Length - end - 1) : null);
			break;
		case "pause":
		case "resume":
			Engine.Pause (_w [0] == "pause");
			break;
		default:
			Console.WriteLine ("unknown command: " + _w [0]);
			return;
		}
		// One frame, so the game sees each touch phase.
		Engine.Step ();
	}

	static void PrintView () {
		var cam = Camera.main;
		if (cam == null) {
			return;
		}
		Vector3 a = cam.ScreenToWorldPoint (new Vector3 (0, 0, 0));
		Vector3 b = cam.ScreenToWorldPoint (new Vector3 (Screen.width, Screen.height, 0));
		Console.WriteLine (string.Format (CultureInfo.InvariantCulture, "camera shows world x {0:0.##} to {1:0.##}, y {2:0.##} to {3:0.##}: {4:0.##} pixels a unit, screen 0 0 at the bottom left", a.x, b.x, a.y, b.y, Screen.width / (b.x - a.x)));
	}

	static void PrintCharacters () {
		foreach (var c in UnityEngine.Object.FindObjectsOfType<CharacterControl> ()) {
			Vector3 p = c.transform.position;
			Console.WriteLine (string.Format (CultureInfo.InvariantCulture, "{0} state {1} at {2:0.##} {3:0.##}", c.name, c.state, p.x, p.y));
		}
	}
}
