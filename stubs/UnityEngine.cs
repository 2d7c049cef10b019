// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement): not the engine.
// Only the members that src/, example/ and tests/ call. Data only: no physics and no rendering.
// Engine is the host's part of the player: it runs the frames and loads the scenes.
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		public static implicit operator bool (Object o) {
			return o != null && !o.destroyed;
		}

		// copies the object and its components, field values included
		public static GameObject Instantiate (GameObject original) {
			GameObject copy = new GameObject (original.name + "(Clone)");
			copy.tag = original.tag;
			copy.transform.position = original.transform.position;
			copy.transform.rotation = original.transform.rotation;
			foreach (Component c in original.components) {
				Component clone = (Component) c.MemberwiseClone ();
				clone.gameObject = copy;
				clone.awoken = clone.started = false;
				copy.components.Add (clone);
			}
			copy.SetActive (original.activeSelf);
			return copy;
		}

		/// <summary>
		/// Takes effect at once and leaves child objects in place. Unity's Destroy waits until the
		/// end of the frame and also destroys the children.
		/// </summary>
		public static void Destroy (GameObject o) {
			o.destroyed = true;
			Engine.objects.Remove (o);
			foreach (Component c in o.components) {
				c.destroyed = true;
				c.Call ("OnDestroy");
			}
		}

		public static void DontDestroyOnLoad (GameObject o) {
			o.kept = true;
		}

		public static T[] FindObjectsOfType<T> () {
			return Engine.objects.Where (o => o.activeInHierarchy).SelectMany (o => o.components).OfType<T> ().ToArray ();
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component> ();
		internal bool kept;
		bool active = true;

		// joins the open scene
		public GameObject (string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.objects.Add (this);
		}

		public bool activeSelf {
			get { return active; }
		}

		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		// an inactive object's scripts awake when it is first active
		public void SetActive (bool value) {
			active = value;
			if (activeInHierarchy)
				foreach (Component c in components.ToList ())
					c.Wake ();
		}

		public T AddComponent<T> () where T : Component, new() {
			T c = new T { gameObject = this };
			components.Add (c);
			if (activeInHierarchy)
				c.Wake ();
			return c;
		}

		public T GetComponent<T> () {
			return components.OfType<T> ().FirstOrDefault ();
		}

		// calls that method, public or not, on each script: taps and the physics engine's reports come this way
		public void SendMessage (string methodName, object value = null) {
			// Does nothing when no script has the method. Unity's SendMessage by default logs an
			// error when nothing receives it.
			foreach (Component c in components.ToList ())
				c.Call (methodName, value);
		}

		public static GameObject Find (string name) {
			return Engine.objects.FirstOrDefault (o => o.name == name && o.activeInHierarchy);
		}

		public static GameObject FindWithTag (string tag) {
			return Engine.objects.FirstOrDefault (o => o.tag == tag && o.activeInHierarchy);
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		internal bool awoken, started;

		public Transform transform {
			get { return gameObject.transform; }
		}

		public T GetComponent<T> () {
			return gameObject.GetComponent<T> ();
		}

		internal void Wake () {
			if (!awoken) {
				awoken = true;
				Call ("Awake");
			}
		}

		internal void Call (string method, object value = null) {
			MethodInfo m = GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null)
				m.Invoke (this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters ().Length == 0 ? null : new [] { value }, null);
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		// runs the routine at once: a WWW has its answer when it is made, and WaitForSeconds passes
		public void StartCoroutine (IEnumerator routine) {
			while (routine.MoveNext ()) {
			}
		}
	}

	public class Transform {
		public Vector3 position;
		public Quaternion rotation;
		public Transform parent;
		internal GameObject gameObject;
	}

	// the player loop, run by the host
	public static class Engine {
		public static List<GameObject> objects = new List<GameObject> ();
		internal static Action later; // what the SDKs answer on the next frame

		public static void Frame (params KeyCode[] keys) {
			Action now = later;
			later = null;
			now?.Invoke ();
			Input.keys = keys;
			// Each frame is a fixed 20 ms scaled by timeScale, whereas Unity measures the time the
			// last frame took.
			Time.deltaTime = 0.02f * Time.timeScale;
			List<MonoBehaviour> scripts = objects.SelectMany (o => o.components).OfType<MonoBehaviour> ().ToList ();
			foreach (string message in new [] { "Start", "FixedUpdate", "Update" })
				foreach (MonoBehaviour b in scripts)
					if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy && b.started == (message != "Start")) {
						b.started = true;
						b.Call (message);
					}
			Input.keys = new KeyCode[0];
			foreach (AudioSource a in objects.SelectMany (o => o.components).OfType<AudioSource> ())
				a.isPlaying = false;
			if (SceneManager.next >= 0)
				Load (SceneManager.next);
		}

		// the scene ends: all but the kept objects go, and the host builds the next one
		public static void Load (int scene) {
			foreach (GameObject o in objects.Where (o => !o.kept).ToList ())
				Object.Destroy (o);
			SceneManager.next = -1;
			SceneManager.active = scene;
			SceneManager.sceneLoaded?.Invoke (new Scene { buildIndex = scene }, LoadSceneMode.Single);
		}
	}

	public enum KeyCode { Escape }

	// the keys the host presses for a frame
	public static class Input {
		internal static KeyCode[] keys = new KeyCode[0];

		public static bool GetKeyDown (KeyCode key) {
			return keys.Contains (key);
		}

		/// <summary>
		/// The same held keys answer both GetKeyDown and GetKeyUp within one frame. In Unity, a
		/// key's down and up come in different frames.
		/// </summary>
		public static bool GetKeyUp (KeyCode key) {
			return keys.Contains (key);
		}
	}

	public static class Time {
		public static float deltaTime;
		public static float timeScale = 1;
	}

	public static class Screen {
		public static int width, height;
	}

	public static class Mathf {
		public static float Sin (float f) {
			return (float) Math.Sin (f);
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine (message);
		}
	}

	public enum RuntimePlatform { LinuxPlayer, Android }

	public static class Application {
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static string lastURL;
		public static bool quit;

		public static void OpenURL (string url) {
			lastURL = url;
			Debug.Log ("OpenURL " + url);
		}

		/// <summary>
		/// Only sets a flag, which the host's loop reads. Unity's Quit shuts the player down.
		/// </summary>
		public static void Quit () {
			quit = true;
			Debug.Log ("Application.Quit");
		}
	}

	// logs the Java calls
	public class AndroidJavaObject {
		internal string className;

		public AndroidJavaObject (string className) {
			this.className = className;
		}

		/// <summary>
		/// Logs the call and returns the type's default, and no Java code runs. Unity on Android
		/// calls into Java.
		/// </summary>
		public T Call<T> (string methodName, params object[] args) {
			Debug.Log ("Java " + className + "." + methodName + " (" + string.Join (", ", args) + ")");
			return default (T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass (string className) : base (className) {
		}

		public T GetStatic<T> (string fieldName) {
			return (T) (object) new AndroidJavaObject (className + "." + fieldName);
		}
	}

	// ints by key, for the run
	public static class PlayerPrefs {
		static Dictionary<string, int> ints = new Dictionary<string, int> ();

		public static int GetInt (string key, int defaultValue = 0) {
			return ints.GetValueOrDefault (key, defaultValue);
		}

		public static void SetInt (string key, int value) {
			ints [key] = value;
		}
	}

	public static class Random {
		static System.Random random = new System.Random ();

		public static int Range (int min, int max) {
			return random.Next (min, max);
		}
	}

	// a real HTTP GET, made at once; HttpClient honours http_proxy
	public class WWW {
		public string text = "";
		byte[] bytes = new byte[0];

		public WWW (string url) {
			try {
				bytes = new HttpClient ().GetByteArrayAsync (url).Result;
				text = System.Text.Encoding.UTF8.GetString (bytes);
			} catch (Exception e) {
				Debug.Log ("WWW " + url + ": " + e.GetBaseException ().Message);
			}
		}

		// a PNG's header holds its size
		public void LoadImageIntoTexture (Texture2D texture) {
			// Reads only the width and height from the PNG header and leaves the texture as it is
			// for fewer than 24 bytes. Unity decodes the whole image into the texture.
			if (bytes.Length >= 24) {
				texture.width = BinaryPrimitives.ReadInt32BigEndian (bytes.AsSpan (16));
				texture.height = BinaryPrimitives.ReadInt32BigEndian (bytes.AsSpan (20));
			}
		}
	}

	public class WaitForSeconds {
		public WaitForSeconds (float seconds) {
		}
	}

	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public struct Quaternion {
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public class Texture2D : Object {
		public int width, height;

		public Texture2D (int width, int height) {
			this.width = width;
			this.height = height;
		}
	}

	public class Sprite : Object {
		public Texture2D texture;
		public Rect rect;

		public static Sprite Create (Texture2D texture, Rect rect, Vector2 pivot) {
			return new Sprite { texture = texture, rect = rect };
		}
	}

	public class SpriteRenderer : Component {
		public Sprite sprite;
	}

	public class Camera : Behaviour {
		public Rect rect = new Rect (0, 0, 1, 1);
	}

	public class Canvas : Behaviour {
	}

	// plays until the frame ends
	public class AudioSource : Behaviour {
		public bool isPlaying;

		public void Play () {
			isPlaying = true;
			Debug.Log ("Sound " + gameObject.name + " plays");
		}
	}

	public enum RigidbodyConstraints2D { None }

	public class Rigidbody2D : Component {
		public bool isKinematic;
		public Vector2 velocity;
		public float angularVelocity, gravityScale;
		public RigidbodyConstraints2D constraints;

		/// <summary>
		/// Empty, since there is no physics step. Unity's AddForce changes the body's velocity in
		/// the next physics update.
		/// </summary>
		public void AddForce (Vector2 force) {
		}

		public void AddTorque (float torque) {
		}
	}

	public class FixedJoint2D : Behaviour {
		public Rigidbody2D connectedBody;
	}

	public class Collider2D : Component {
	}

	public class Collision2D {
		public GameObject gameObject;
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text = "";
	}

	public class Image : Component {
		public Sprite sprite;
	}
}

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public int buildIndex;
	}

	public enum LoadSceneMode { Single }

	public static class SceneManager {
		internal static int active, next = -1;
		public static Action<Scene, LoadSceneMode> sceneLoaded; // the host that builds the scenes

		// when the frame ends, as in Unity
		public static void LoadScene (int sceneBuildIndex) {
			next = sceneBuildIndex;
		}

		public static Scene GetActiveScene () {
			return new Scene { buildIndex = active };
		}
	}
}
