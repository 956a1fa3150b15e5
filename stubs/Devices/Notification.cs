// Stand-in for the local notifications plugin (the phone's notification schedule): it keeps the
// schedule and prints each notification registered; nothing is delivered.
using System;
using System.Collections.Generic;

public static class Notification {
	public static readonly List<string> scheduled = new List<string> ();

	public static void ResetAllLocalNotifications () {
		if (scheduled.Count > 0) {
			Console.WriteLine ("[notifications cleared]");
		}
		scheduled.Clear ();
	}

	public static void RegisterLocalNotification (int id, double seconds, string message) {
		string notification = "[notification " + id + " in " + seconds + " s] " + message;
		scheduled.Add (notification);
		Console.WriteLine (notification);
	}
}
