// Stands in for the Unity engine: the members that the game's scripts call, and a frame loop on simulated time that the start drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;
	}

	public class GameObject : Object {
		public Transform transform;
		bool active = true;
		internal List<Component> components = new List<Component> ();

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.Objects.Add (this);
		}
		public bool activeSelf {
			get { return active; }
		}
		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		public void SetActive (bool value) {
			active = value;
		}
		public T GetComponent<T> () where T : Component {
			return components.OfType<T> ().FirstOrDefault ();
		}
		public T AddComponent<T> () where T : Component, new() {
			var component = new T ();
			component.gameObject = this;
			components.Add (component);
			return component;
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform {
			get { return gameObject.transform; }
		}
		public T GetComponent<T> () where T : Component {
			return gameObject.GetComponent<T> ();
		}
	}

	public class Transform : Component {
		public Transform parent;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		List<Transform> children = new List<Transform> ();

		public int childCount {
			get { return children.Count; }
		}
		public Transform GetChild (int index) {
			return children [index];
		}
		/// <summary>
		/// Unlike Unity's SetParent, this stub neither removes the transform from its old parent's
		/// child list nor accepts null to unparent; a null parent throws here.
		/// </summary>
		public void SetParent (Transform newParent) {
			parent = newParent;
			newParent.children.Add (this);
		}
		public void Translate (Vector3 translation) {
			localPosition = localPosition + translation;
		}
	}

	public struct Vector3 {
		public float x, y, z;
		public static Vector3 one = new Vector3 (1, 1, 1);
		public static Vector3 left = new Vector3 (-1, 0, 0);
		public static Vector3 right = new Vector3 (1, 0, 0);

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
		public static Vector3 operator + (Vector3 a, Vector3 b) {
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}
		public static Vector3 operator * (Vector3 a, float d) {
			return new Vector3 (a.x * d, a.y * d, a.z * d);
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
		public bool isActiveAndEnabled {
			get { return enabled && gameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public void Invoke (string methodName, float time) {
			InvokeRepeating (methodName, time, 0);
		}
		public void InvokeRepeating (string methodName, float time, float repeatRate) {
			Engine.Invokes.Add (new Engine.Invocation { target = this, methodName = methodName, due = Engine.Now + time, repeatRate = repeatRate });
		}
		public Coroutine StartCoroutine (IEnumerator routine) {
			var coroutine = new Coroutine { routine = routine };
			Engine.Coroutines.Add (coroutine);
			Engine.Resume (coroutine);
			return coroutine;
		}
		public void StopCoroutine (Coroutine routine) {
			Engine.Coroutines.Remove (routine);
		}
		internal void Call (string methodName) {
			GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke (this, null);
		}
	}

	public class WaitForSeconds {
		public float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	public class Coroutine {
		internal IEnumerator routine;
		internal double due;
	}

	// Not Unity's: what the start needs to drive the stand-in. Each frame loads a pending scene, wakes and starts behaviours, updates them, then runs the invokes and coroutines that fall due.
	public static class Engine {
		public static List<GameObject> Objects = new List<GameObject> ();
		public static bool Quit;
		internal static double Now;
		internal static List<Invocation> Invokes = new List<Invocation> ();
		internal static List<Coroutine> Coroutines = new List<Coroutine> ();

		internal class Invocation {
			public MonoBehaviour target;
			public string methodName;
			public double due;
			public float repeatRate;
		}

		public static void Run (float seconds) {
			for (int frame = 0; frame < Math.Round (seconds / Time.deltaTime) && !Quit; frame++) {
				Frame ();
			}
		}
		internal static void Clear () {
			Objects.Clear ();
			Invokes.Clear ();
			Coroutines.Clear ();
		}
		static void Frame () {
			SceneManagement.SceneManager.LoadPending ();
			var behaviours = Objects.SelectMany (o => o.components).OfType<MonoBehaviour> ().ToList ();
			foreach (var b in behaviours.Where (b => !b.awoken && b.gameObject.activeInHierarchy)) {
				b.awoken = true;
				b.Call ("Awake");
			}
			foreach (var b in behaviours.Where (b => !b.started && b.isActiveAndEnabled)) {
				b.started = true;
				b.Call ("Start");
			}
			foreach (var b in behaviours.Where (b => b.started && b.isActiveAndEnabled)) {
				b.Call ("Update");
			}
			Now += Time.deltaTime;
			foreach (var invocation in Invokes.ToList ()) {
				if (invocation.due <= Now + 1e-6 && Invokes.Contains (invocation)) {
					if (invocation.repeatRate > 0) {
						invocation.due += invocation.repeatRate;
					} else {
						Invokes.Remove (invocation);
					}
					invocation.target.Call (invocation.methodName);
				}
			}
			foreach (var coroutine in Coroutines.ToList ()) {
				if (coroutine.due <= Now + 1e-6 && Coroutines.Contains (coroutine)) {
					Resume (coroutine);
				}
			}
		}
		internal static void Resume (Coroutine coroutine) {
			if (coroutine.routine.MoveNext ()) {
				coroutine.due = Now + ((coroutine.routine.Current as WaitForSeconds)?.seconds ?? 0);
			} else {
				Coroutines.Remove (coroutine);
			}
		}
	}

	public static class Time {
		/// <summary>
		/// A fixed 0.05 seconds in this stub, so one second of Run is 20 frames; in Unity deltaTime
		/// varies from frame to frame.
		/// </summary>
		public static float deltaTime = 0.05f;
	}

	public static class Mathf {
		public static float Clamp (float value, float min, float max) {
			return Math.Max (min, Math.Min (max, value));
		}
	}

	public static class Random {
		static System.Random random = new System.Random ();

		// As in Unity: max is exclusive, and min comes back when max isn't above it.
		public static int Range (int min, int max) {
			return max <= min ? min : random.Next (min, max);
		}
	}

	public class Camera : Behaviour {
		public static Camera main;
		public float aspect;

		/// <summary>
		/// Camera.main here is whichever camera was created last; Unity returns the enabled camera
		/// tagged MainCamera.
		/// </summary>
		public Camera () {
			main = this;
		}
	}

	public static class Screen {
		public static int width, height;
		public static bool fullScreen;

		/// <summary>
		/// Only stores the values in this stub; Unity also changes the window or display mode.
		/// </summary>
		public static void SetResolution (int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public static class Application {
		/// <summary>
		/// Unity ignores Quit in the editor and closes the player otherwise; this stub prints and
		/// sets Engine.Quit, which ends Run's frame loop and Program's read loop.
		/// </summary>
		public static void Quit () {
			Console.WriteLine ("Application quit");
			Engine.Quit = true;
		}
		public static void LoadLevel (string name) {
			SceneManagement.SceneManager.LoadScene (name);
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine ("Log: " + message);
		}
	}

	public class Sprite : Object {
	}

	public class AudioClip : Object {
		public float length;
	}

	public class AudioSource : Behaviour {
		public bool loop;
		public AudioClip clip;

		/// <summary>
		/// An empty body in this stub: nothing is printed or stopped, where Unity halts the playing
		/// clip.
		/// </summary>
		public void Stop () {
		}
		// Stands in for the speaker: Play plays clip, over and over while loop is set; PlayOneShot plays a clip once.
		public void Play () {
			Console.WriteLine ("Sound: " + clip.name + (loop ? " (loop)" : ""));
		}
		public void PlayOneShot (AudioClip clip) {
			Console.WriteLine ("Sound: " + clip.name);
		}
	}

	// Loads files under Assets/Resources by name: a PNG as a Sprite, a WAV as an AudioClip, its length read from the header.
	public static class Resources {
		public static T Load<T> (string path) where T : Object {
			bool audio = typeof(T) == typeof(AudioClip);
			string file = Path.Combine (AppContext.BaseDirectory, "Assets", "Resources", path + (audio ? ".wav" : ".png"));
			if (!File.Exists (file)) {
				return null;
			}
			if (audio) {
				byte[] wav = File.ReadAllBytes (file);
				return new AudioClip { name = path, length = BitConverter.ToInt32 (wav, 40) / (float)BitConverter.ToInt32 (wav, 28) } as T;
			}
			return new Sprite { name = path } as T;
		}
	}
}
