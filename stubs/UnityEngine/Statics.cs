// Stand-in for the Unity engine: saved settings, keys, time, maths and the device, only the members
// that the game's scripts call. PlayerPrefs live in a small text file, as on a device; the
// PLAYERPREFS_FILE environment variable points them at another file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {

	public static class PlayerPrefs {
		static string loaded;
		static Dictionary<string, string> prefs;

		static string FileName => Environment.GetEnvironmentVariable ("PLAYERPREFS_FILE")
			?? Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.UserProfile), ".truckparking-prefs");

		static Dictionary<string, string> Prefs {
			get {
				string file = FileName;
				if (loaded != file) {
					loaded = file;
					prefs = File.Exists (loaded) ? File.ReadAllLines (loaded).Select (line => line.Split ('=', 2)).ToDictionary (p => p [0], p => p [1])
						: new Dictionary<string, string> ();
				}
				return prefs;
			}
		}

		public static bool HasKey (string key) => Prefs.ContainsKey (key);
		public static string GetString (string key) => Prefs.TryGetValue (key, out string value) ? value : "";
		public static int GetInt (string key) => int.TryParse (GetString (key), out int value) ? value : 0;
		public static void SetInt (string key, int value) => SetString (key, value.ToString ());

		public static void SetString (string key, string value) {
			Prefs [key] = value;
			File.WriteAllLines (loaded, prefs.Select (p => p.Key + "=" + p.Value));
		}
	}

	public enum KeyCode { Space, Escape, P, R }

	public static class Input {
		internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode> (), up = new HashSet<KeyCode> ();
		public static bool GetKeyDown (KeyCode key) => down.Contains (key);
		public static bool GetKeyUp (KeyCode key) => up.Contains (key);
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1;
	}

	public static class Mathf {
		public static float Floor (float f) => (float)Math.Floor (f);
	}

	public static class Random {
		static readonly System.Random random = new System.Random ();
		/// <summary>A whole number from min up to max, max excluded.</summary>
		public static int Range (int min, int max) => random.Next (min, max);
	}

	public static class Application {
		public static event Action quitting;
		/// <summary>Prints the address and opens nothing.</summary>
		public static void OpenURL (string url) => Console.WriteLine ("OpenURL " + url);
		public static void Quit () => quitting?.Invoke ();
	}

	public static class Screen {
		public static int sleepTimeout;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public static class AudioListener {
		public static bool pause;
	}
}
