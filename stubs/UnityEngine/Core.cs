// Stand-in for the Unity engine: objects, components and behaviours, only the members that the
// game's scripts call. No physics, no rendering and no sound; art and audio are named placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;
		internal bool destroyed;

		public static implicit operator bool (Object o) => o != null && !o.destroyed;

		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object {
			// Only a GameObject original is copied here; Unity also instantiates components and
			// other objects.
			GameObject copy = (original as GameObject).Copy (null);
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy as T;
		}

		/// <summary>
		/// Removal takes effect at once and accepts only a GameObject; Unity destroys after the
		/// current update loop and also accepts components.
		/// </summary>
		public static void Destroy (Object obj) => Engine.Remove ((GameObject)obj, true);
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		bool active = true;
		internal readonly List<Component> components = new List<Component> ();
		public Transform transform { get; }

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.objects.Add (this);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		/// <summary>
		/// Only the flag changes; Awake and Start of newly active behaviours run at the next frame,
		/// whereas Unity calls Awake on activation at once.
		/// </summary>
		public void SetActive (bool value) => active = value;

		public T AddComponent<T> () where T : Component, new() {
			T component = new T { gameObject = this };
			components.Add (component);
			return component;
		}

		public T GetComponent<T> () where T : Component => components.OfType<T> ().FirstOrDefault ();

		public T[] GetComponentsInChildren<T> () where T : Component =>
			components.OfType<T> ().Concat (Enumerable.Range (0, transform.childCount).Select (i => transform.GetChild (i).gameObject)
				.Where (child => child.activeSelf).SelectMany (child => child.GetComponentsInChildren<T> ())).ToArray ();

		public static GameObject FindWithTag (string tag) => Engine.objects.FirstOrDefault (o => o.tag == tag && o.activeInHierarchy);

		internal GameObject Copy (Transform parent) {
			GameObject copy = new GameObject (name) { tag = tag, active = active };
			copy.transform.position = transform.position;
			copy.transform.rotation = transform.rotation;
			copy.transform.SetParent (parent);
			foreach (Component component in components.Where (c => !(c is Transform))) {
				Component clone = component.Copy ();
				clone.gameObject = copy;
				copy.components.Add (clone);
			}
			for (int i = 0; i < transform.childCount; i++) {
				transform.GetChild (i).gameObject.Copy (copy.transform);
			}
			return copy;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T> () where T : Component => gameObject.GetComponent<T> ();
		internal virtual Component Copy () => (Component)MemberwiseClone ();
	}

	public class Transform : Component {
		/// <summary>
		/// The position is stored as is, so moving a parent leaves its children's positions
		/// unchanged, unlike Unity.
		/// </summary>
		public Vector3 position;
		public Quaternion rotation;
		readonly List<Transform> children = new List<Transform> ();
		public Transform parent { get; private set; }
		public int childCount => children.Count;
		public Transform GetChild (int index) => children [index];

		public void SetParent (Transform p) {
			parent?.children.Remove (this);
			parent = p;
			p?.children.Add (this);
		}

		/// <summary>
		/// Angles are simply added and never wrapped to the 0 to 360 range, unlike Unity's
		/// rotation.
		/// </summary>
		public void Rotate (Vector3 eulers) => rotation.eulerAngles += eulers;
		public void Rotate (float xAngle, float yAngle, float zAngle) => Rotate (new Vector3 (xAngle, yAngle, zAngle));
	}

	public class MonoBehaviour : Component {
		internal bool awoken, started;

		internal override Component Copy () {
			MonoBehaviour copy = (MonoBehaviour)base.Copy ();
			copy.awoken = copy.started = false;
			return copy;
		}

		internal object Call (string method, params object[] args) =>
			GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke (this, args);

		IEnumerator Later (string methodName, float time) {
			yield return new WaitForSeconds (time);
			Call (methodName);
		}

		public void Invoke (string methodName, float time) => Engine.Step (this, Later (methodName, time));
		public void StartCoroutine (string methodName) => Engine.Step (this, (IEnumerator)Call (methodName));
		public static void print (object message) => Console.WriteLine (message);
	}

	public class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds (float seconds) => this.seconds = seconds;
	}

	public class Collider : Component { }
	public class Camera : Component { }
	public class AudioClip : Object { }
	public class Sprite : Object { }
	public class Texture : Object { }

	public class Material : Object {
		public Texture mainTexture;
	}

	public class AudioSource : Component {
		public AudioClip clip;
		public bool mute;
		public bool isPlaying { get; private set; }
		public void Play () => isPlaying = true;
		public void Pause () => isPlaying = false;
		public void PlayOneShot (AudioClip clip) { }
	}

	public class SerializeField : Attribute { }
	public class HideInInspector : Attribute { }

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
		public static Vector3 up => new Vector3 (0, 1, 0);
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public override string ToString () => string.Format (CultureInfo.InvariantCulture, "({0:0.#}, {1:0.#}, {2:0.#})", x, y, z);
	}

	/// <summary>A rotation kept as Euler angles in degrees.</summary>
	public struct Quaternion {
		public Vector3 eulerAngles;
	}
}
