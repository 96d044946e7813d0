// Stand-in for the Unity engine: the player loop. It is not a Unity type; a host registers the
// scenes and drives frames, keys and contacts through it, as Unity would run the scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public static class Engine {
		internal static readonly List<GameObject> objects = new List<GameObject> ();
		internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)> ();
		internal static int active = -1;
		internal static int? pending;
		static double time;
		static readonly List<(MonoBehaviour owner, double due, IEnumerator routine)> routines = new List<(MonoBehaviour, double, IEnumerator)> ();
		static readonly List<(GameObject a, GameObject b)> contacts = new List<(GameObject, GameObject)> ();

		/// <summary>Registers a scene under the next build index; build creates its objects.</summary>
		public static void AddScene (string name, Action build) => scenes.Add ((name, build));

		/// <summary>Takes an object and its children out of the scene, as a prefab.</summary>
		public static GameObject Asset (GameObject prefab) {
			Remove (prefab, false);
			return prefab;
		}

		/// <summary>Marks a key as gone down or come up for the next frame.</summary>
		public static void Key (KeyCode key, bool down) => (down ? Input.down : Input.up).Add (key);

		/// <summary>Two objects start or stop touching; their scripts get each other's Collider.</summary>
		public static void Touch (GameObject a, GameObject b, bool touching) {
			contacts.RemoveAll (c => c == (a, b) || c == (b, a));
			if (touching) {
				contacts.Add ((a, b));
			}
			Send (a, b, touching ? "OnTriggerEnter" : "OnTriggerExit");
		}

		/// <summary>Runs one frame of the given length, scaled by Time.timeScale; true when a scene
		/// was loaded at its end.</summary>
		public static bool Frame (float seconds) {
			Time.deltaTime = seconds * Time.timeScale;
			time += Time.deltaTime;
			Wake ();
			contacts.RemoveAll (c => c.a.destroyed || c.b.destroyed);
			foreach (var (a, b) in contacts.ToList ()) {
				if (a.activeInHierarchy && b.activeInHierarchy) {
					Send (a, b, "OnTriggerStay");
				}
			}
			foreach (MonoBehaviour behaviour in Behaviours ()) {
				if (behaviour.started && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy) {
					behaviour.Call ("Update");
				}
			}
			foreach (var routine in routines.ToList ()) {
				if (routine.owner.destroyed) {
					routines.Remove (routine);
				} else if (routine.due <= time + 1e-5) {
					routines.Remove (routine);
					Step (routine.owner, routine.routine);
				}
			}
			Input.down.Clear ();
			Input.up.Clear ();
			if (pending is int index) {
				pending = null;
				foreach (GameObject o in objects.ToList ()) {
					Remove (o, true);
				}
				contacts.Clear ();
				routines.Clear ();
				active = index;
				scenes [index].build ();
				Wake ();
				return true;
			}
			return false;
		}

		internal static void Step (MonoBehaviour owner, IEnumerator routine) {
			if (routine.MoveNext ()) {
				routines.Add ((owner, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0), routine));
			}
		}

		internal static void Remove (GameObject o, bool destroy) {
			objects.Remove (o);
			o.destroyed |= destroy;
			foreach (Component component in o.components) {
				component.destroyed |= destroy;
			}
			for (int i = 0; i < o.transform.childCount; i++) {
				Remove (o.transform.GetChild (i).gameObject, destroy);
			}
		}

		static List<MonoBehaviour> Behaviours () => objects.SelectMany (o => o.components.OfType<MonoBehaviour> ()).ToList ();

		static void Send (GameObject a, GameObject b, string message) {
			Tell (a, b, message);
			Tell (b, a, message);
		}

		static void Tell (GameObject to, GameObject other, string message) {
			foreach (MonoBehaviour behaviour in to.components.OfType<MonoBehaviour> ().ToList ()) {
				behaviour.Call (message, other.GetComponent<Collider> ());
			}
		}

		/// <summary>Awake, then Start, for every behaviour newly active in the hierarchy.</summary>
		static void Wake () {
			List<MonoBehaviour> fresh;
			while ((fresh = Behaviours ().Where (b => !b.started && b.gameObject.activeInHierarchy).ToList ()).Count > 0) {
				foreach (MonoBehaviour behaviour in fresh.Where (b => !b.awoken && b.gameObject.activeInHierarchy)) {
					behaviour.awoken = true;
					behaviour.Call ("Awake");
				}
				foreach (MonoBehaviour behaviour in fresh.Where (b => !b.started && b.gameObject.activeInHierarchy)) {
					behaviour.started = true;
					behaviour.Call ("Start");
				}
			}
		}
	}
}
