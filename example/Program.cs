using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part for the game's scripts. Loads scene 0, runs the frames in real
/// time at Application.targetFrameRate and turns the typed commands into the player's taps.
/// </summary>
public static class Program {
	public const string Help = "commands: water, picture, pool, food, option, reset, name, ok, cancel, type TEXT, select N, pause, resume, look, quit";

	public static void Main () {
		ConcurrentQueue<string> commands = new ConcurrentQueue<string> ();
		Thread reader = new Thread (delegate() {
			string line;
			while ((line = Console.ReadLine ()) != null) {
				commands.Enqueue (line);
			}
			commands.Enqueue ("quit");
		});
		reader.IsBackground = true;

		Engine.scenes.Add (Scene.Build);
		Engine.Load (0);
		Console.WriteLine (Help);
		reader.Start ();
		Stopwatch clock = Stopwatch.StartNew ();
		double last = 0;
		while (true) {
			string command;
			while (commands.TryDequeue (out command)) {
				if (command.Trim () == "quit") {
					Engine.Quit ();
					return;
				}
				Run (command);
			}
			double now = clock.Elapsed.TotalSeconds;
			Engine.Step ((float)(now - last));
			last = now;
			double wait = last + 1.0 / Application.targetFrameRate - clock.Elapsed.TotalSeconds;
			if (wait > 0) {
				Thread.Sleep (TimeSpan.FromSeconds (wait));
			}
		}
	}

	/// <summary>
	/// Runs one of the player's commands between frames.
	/// </summary>
	public static void Run (string command) {
		string[] words = command.Trim ().Split (new[] { ' ' }, 2);
		string argument = words.Length > 1 ? words[1] : string.Empty;
		NameInputPanel namePanel = UnityEngine.Object.FindObjectOfType<NameInputPanel> ();
		switch (words[0]) {
		case "water":
		case "picture":
		case "pool":
		case "food":
		case "option":
		case "reset":
		case "name":
			// A button is tapped only while it is on screen.
			if (Engine.scene.Any (go => go.name == words[0] && go.activeInHierarchy && go.GetComponent<Button> () != null)) {
				UnityEngine.Object.FindObjectOfType<ButtonManager> ().OnButtonInput (words[0]);
			} else {
				Console.WriteLine ("no " + words[0] + " button on screen");
			}
			break;
		case "ok":
		case "cancel":
			if (DialogManager.Instance.open.Count > 0) {
				DialogManager.Instance.Answer (words[0] == "ok");
			} else if (namePanel != null) {
				namePanel.OnButtonClick (words[0]);
			}
			break;
		case "type":
			if (namePanel != null) {
				// The field gets the text and the Enter key's line break, and then its change event.
				namePanel.inputField.text = argument + "\n";
				namePanel.OnTextChange ();
			}
			break;
		case "select":
			PlayerSelectPanel selectPanel = UnityEngine.Object.FindObjectOfType<PlayerSelectPanel> ();
			int typeId;
			if (selectPanel != null && int.TryParse (argument, out typeId)) {
				selectPanel.OnButtonClick (typeId);
			}
			break;
		case "pause":
			Engine.Pause (true);
			break;
		case "resume":
			Engine.Pause (false);
			break;
		case "look":
			Console.WriteLine (Look ());
			break;
		default:
			Console.WriteLine (Help);
			break;
		}
	}

	/// <summary>
	/// What is on screen: the texts, the pet, the water, the fade, the food, the banner, the buttons,
	/// the panels and the dialogs.
	/// </summary>
	public static string Look () {
		string screen = string.Empty;
		foreach (GameObject go in Engine.scene.Where (go => go.activeInHierarchy)) {
			Text text = go.GetComponent<Text> ();
			InputField field = go.GetComponent<InputField> ();
			if (text != null || field != null) {
				screen += go.name + ": " + (text != null ? text.text : field.text) + "\n";
			}
			if (go.name == "Player") {
				screen += "pet at " + go.transform.position + ", heading " + go.transform.eulerAngles.z.ToString ("F0") + ", scale " + go.transform.localScale + "\n";
			}
			if (go.GetComponent<Food> () != null || go.name.StartsWith ("banner") || go.name.Contains ("Panel")) {
				screen += go.name + " at " + go.transform.position + "\n";
			}
		}
		screen += "water colour " + GameObject.Find ("bg").GetComponent<Renderer> ().material.color + "\n";
		screen += "fade " + UnityEngine.Object.FindObjectOfType<CameraFade> ().color + "\n";
		screen += "buttons: " + string.Join (" ", Engine.scene.Where (go => go.activeInHierarchy && go.GetComponent<Button> () != null).Select (go => go.name)) + "\n";
		foreach (DialogManager.Dialog dialog in DialogManager.Instance.open) {
			screen += "[dialog] " + dialog.text + "\n";
		}
		return screen.TrimEnd ();
	}
}
