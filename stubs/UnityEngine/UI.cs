// Stand-in for the Unity engine: UI widgets, button events and scene loading, only the members that
// the game's scripts and the host call. Nothing is drawn.
using System;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI {

	public class Text : Component {
		public string text = "";
	}

	public class Image : Component {
		public Sprite sprite;
	}

	public class Slider : Component {
		float current;
		public float minValue, maxValue = 1;
		public float value {
			get => current;
			set => current = Math.Clamp (value, minValue, maxValue);
		}
	}

	public class Button : Component {
		public bool interactable = true;
		public Image image => GetComponent<Image> ();
		public UnityEvent onClick = new UnityEvent ();
	}
}

namespace UnityEngine.Events {

	public delegate void UnityAction ();

	public class UnityEvent {
		UnityAction calls;
		public void AddListener (UnityAction call) => calls += call;
		public void Invoke () => calls?.Invoke ();
	}
}

namespace UnityEngine.SceneManagement {

	public struct Scene {
		public int buildIndex;
		public string name;
		public GameObject[] GetRootGameObjects () => Engine.objects.Where (o => o.transform.parent == null).ToArray ();
	}

	public static class SceneManager {
		/// <summary>Takes effect at the end of the frame.</summary>
		public static void LoadScene (int sceneBuildIndex) => Engine.pending = sceneBuildIndex;
		public static void LoadScene (string sceneName) => LoadScene (Engine.scenes.FindIndex (s => s.name == sceneName));
		public static Scene GetActiveScene () => new Scene { buildIndex = Engine.active, name = Engine.scenes [Engine.active].name };
	}
}
