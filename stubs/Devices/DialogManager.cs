// Stand-in for the native dialog plugin (the phone's alert views): each dialog is printed with its
// labels and stays open, the newest on top, until the player answers the top one.
using System;
using System.Collections.Generic;

public class DialogManager {
	public static readonly DialogManager Instance = new DialogManager ();

	public class Dialog {
		public string text;
		internal Action<bool> answer;
	}

	/// <summary>
	/// The open dialogs, the one on top last.
	/// </summary>
	public readonly List<Dialog> open = new List<Dialog> ();

	private string decideLabel;
	private string cancelLabel;
	private string closeLabel;

	public void SetLabel (string decide, string cancel, string close) {
		decideLabel = decide;
		cancelLabel = cancel;
		closeLabel = close;
	}

	public void ShowSelectDialog (string message, Action<bool> del) {
		_show (message, "[" + decideLabel + "] [" + cancelLabel + "]", del);
	}

	public void ShowSelectDialog (string title, string message, Action<bool> del) {
		ShowSelectDialog (title + "\n" + message, del);
	}

	/// <summary>
	/// A dialog with the close label only; it closes with true.
	/// </summary>
	public void ShowSubmitDialog (string message, Action<bool> del) {
		_show (message, "[" + closeLabel + "]", delegate(bool result) { del (true); });
	}

	public void ShowSubmitDialog (string title, string message, Action<bool> del) {
		ShowSubmitDialog (title + "\n" + message, del);
	}

	/// <summary>
	/// The player's answer to the top dialog (the host's side): decide is true, cancel false.
	/// </summary>
	public void Answer (bool decide) {
		Dialog top = open[open.Count - 1];
		open.Remove (top);
		top.answer (decide);
	}

	void _show (string text, string buttons, Action<bool> answer) {
		Dialog dialog = new Dialog { text = text + "\n" + buttons, answer = answer };
		open.Add (dialog);
		Console.WriteLine ("[dialog] " + dialog.text);
	}
}
