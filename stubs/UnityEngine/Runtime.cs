// Stand-in for Unity's player runtime (UnityEngine): frame time, the player log, the application,
// quality settings and PlayerPrefs, as a player build has them on this machine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class Time {
		public static float deltaTime { get; internal set; }
	}

	public static class Debug {
		/// <summary>
		/// Appends to Player.log in the working folder, as a player build does; the screen stays free of it.
		/// </summary>
		public static void Log (object message) {
			File.AppendAllText ("Player.log", message + Environment.NewLine);
		}
	}

	public static class QualitySettings {
		public static int vSyncCount { get; set; }
	}

	public enum SystemLanguage {
		Chinese,
		English,
		Japanese
	}

	public static class Application {
		/// <summary>
		/// From the user's culture: ja is Japanese, zh Chinese, anything else English.
		/// </summary>
		public static SystemLanguage systemLanguage {
			get {
				switch (CultureInfo.CurrentCulture.TwoLetterISOLanguageName) {
				case "ja":
					return SystemLanguage.Japanese;
				case "zh":
					return SystemLanguage.Chinese;
				default:
					return SystemLanguage.English;
				}
			}
		}

		public static int targetFrameRate { get; set; }

		public static int loadedLevel { get; internal set; }

		/// <summary>
		/// Loads the scene again at the end of the frame.
		/// </summary>
		public static void LoadLevel (int index) {
			Engine.pendingLevel = index;
		}

		/// <summary>
		/// No browser here: the address is printed.
		/// </summary>
		public static void OpenURL (string url) {
			Console.WriteLine ("[browser] " + url);
		}
	}

	/// <summary>
	/// Kept in memory, read from PlayerPrefs.txt in the working folder on first use, written by Save.
	/// </summary>
	public static class PlayerPrefs {
		const string fileName = "PlayerPrefs.txt";
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values {
			get {
				if (values == null) {
					values = new Dictionary<string, string> ();
					if (File.Exists (fileName)) {
						foreach (string line in File.ReadAllLines (fileName)) {
							string[] pair = line.Split ('\t');
							values[Uri.UnescapeDataString (pair[0])] = Uri.UnescapeDataString (pair[1]);
						}
					}
				}
				return values;
			}
		}

		public static int GetInt (string key) { return GetInt (key, 0); }

		public static int GetInt (string key, int defaultValue) {
			string value;
			int number;
			return Values.TryGetValue (key, out value) && int.TryParse (value, out number) ? number : defaultValue;
		}

		public static string GetString (string key) { return GetString (key, string.Empty); }

		public static string GetString (string key, string defaultValue) {
			string value;
			return Values.TryGetValue (key, out value) ? value : defaultValue;
		}

		public static void SetInt (string key, int value) { Values[key] = value.ToString (); }

		public static void SetString (string key, string value) { Values[key] = value; }

		public static void DeleteAll () { Values.Clear (); }

		public static void Save () {
			File.WriteAllLines (fileName, Values.Select (pair => Uri.EscapeDataString (pair.Key) + "\t" + Uri.EscapeDataString (pair.Value)));
		}
	}
}
