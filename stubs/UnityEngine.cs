// Stands in for Unity's engine: only the members of UnityEngine, its UI and SceneManagement that src/ calls.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool dead;

		internal Object Duplicate () => (Object)MemberwiseClone ();
		public static implicit operator bool (Object o) => o != null && !o.dead;
		public static Object Instantiate (GameObject original, Vector3 position, Quaternion rotation) => Engine.Copy (original, position, rotation);
		public static T[] FindObjectsOfType<T> () where T : Object => Engine.Scene ().SelectMany (g => g.comps.Prepend<Object> (g)).OfType<T> ().ToArray ();

		/// <summary>
		/// Unlike Unity, which delays destruction until after the current Update loop, this stub
		/// removes the object and its children at once.
		/// </summary>
		public static void Destroy (Object o) {
			if (o is GameObject g) {
				foreach (Transform c in g.transform.children) {
					Destroy (c.gameObject);
				}
				g.comps.ForEach (c => c.dead = true);
				Engine.all.Remove (g);
			} else if (o is Component c) {
				c.gameObject.comps.Remove (c);
			}
			if (o != null) {
				o.dead = true;
			}
		}
	}

	public class GameObject : Object {
		internal List<Component> comps = new List<Component> ();
		internal bool active = true, inScene = true;
		public int layer;
		public string tag = "Untagged";

		public GameObject (string name) {
			this.name = name;
			AddComponent<Transform> ();
			Engine.all.Add (this);
		}

		public Transform transform => (Transform)comps [0];
		public bool activeInHierarchy => !dead && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive (bool on) => active = on;
		public T GetComponent<T> () => comps.OfType<T> ().FirstOrDefault ();
		public void SendMessage (string method, object arg = null) => Send (method, arg, true);
		public void SendMessage (string method, SendMessageOptions o) => Send (method, null, o == SendMessageOptions.RequireReceiver);
		public static GameObject Find (string name) => Engine.Scene ().FirstOrDefault (g => g.name == name && g.activeInHierarchy);

		public T AddComponent<T> () where T : Component, new() {
			T c = new T { gameObject = this };
			comps.Add (c);
			return c;
		}

		internal void Send (string method, object arg, bool require) {
			bool got = false;
			foreach (MonoBehaviour m in comps.OfType<MonoBehaviour> ().ToArray ()) {
				got |= Engine.Call (m, method, arg);
			}
			if (!got && require) {
				Engine.Log ("SendMessage " + method + " has no receiver!");
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T> () => gameObject.GetComponent<T> ();
		public void SendMessage (string method) => gameObject.SendMessage (method);
		public bool CompareTag (string tag) => gameObject.tag == tag;
	}

	public class Transform : Component {
		Vector3 local;
		Transform up;
		public Quaternion rotation;

		public Vector3 position {
			// A parent's rotation and scale play no part here: world position is just the parent's
			// position plus the offset. Unity applies both.
			get => up ? up.position + local : local;
			set => local = up ? value - up.position : value;
		}

		public Transform parent {
			get => up;
			set { Vector3 p = position; up = value; position = p; }
		}

		public Transform root => up ? up.root : this;
		internal Transform[] children => Engine.all.Where (g => g.transform.up == this).Select (g => g.transform).ToArray ();
		public Transform FindChild (string name) => children.FirstOrDefault (c => c.gameObject.name == name);
	}

	public class MonoBehaviour : Component {
		internal bool started;
		public void StartCoroutine (System.Collections.IEnumerator routine) => Engine.Resume (this, routine);
		public static void print (object message) => Engine.Log (message.ToString ());
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		internal Vector2 force;
		public float mass = 1;
		public bool simulated = true;
		public void AddForce (Vector2 f) => force = force + f;
	}

	public class SpringJoint2D : Component { public Rigidbody2D connectedBody; public bool enableCollision; }
	public class Collider2D : Component { }
	public class Collision2D { public Collider2D collider; public Rigidbody2D rigidbody; public Vector2 relativeVelocity; }
	public class ParticleSystem : Component { public float startSpeed, emissionRate; }
	public class TextMesh : Component { public string text; }
	public class AudioClip : Object { }
	public static class AudioListener { public static float volume = 1; }
	/// <summary>
	/// A fixed 0.02 s per frame, unlike Unity, where it is the measured length of the last frame.
	/// </summary>
	public static class Time { public static float deltaTime = 0.02f; }
	public enum KeyCode { Escape }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	// There is no sound device: playing writes a line naming the clip.
	public class AudioSource : Component {
		public AudioClip clip;
		public float pitch = 1;
		public bool isPlaying;

		public void Play () {
			isPlaying = true;
			Engine.Log ("play " + clip.name);
		}

		public void Stop () => isPlaying = false;
		public static void PlayClipAtPoint (AudioClip clip, Vector3 position, float volume = 1) => Engine.Log ("play " + clip.name);
	}

	public class LineRenderer : Component {
		public bool enabled;
		public Vector3[] positions = new Vector3[2];
		public void SetPosition (int index, Vector3 position) => positions [index] = position;
	}

	public static class PlayerPrefs {
		static Dictionary<string, int> values = new Dictionary<string, int> ();
		/// <summary>
		/// Values live only in memory for the process, unlike Unity, which stores PlayerPrefs on
		/// disk.
		/// </summary>
		public static int GetInt (string key, int otherwise) => values.GetValueOrDefault (key, otherwise);
		public static void SetInt (string key, int value) => values [key] = value;
	}

	public static class Input {
		/// <summary>
		/// An undefined button name gives false in this stub, unlike Unity, which throws an
		/// ArgumentException.
		/// </summary>
		public static bool GetButton (string button) => Engine.held.Contains (button);
		public static bool GetKeyUp (KeyCode key) => Engine.released.Contains (key);
	}

	public static class Application {
		public static bool quitRequested;
		public static void Quit () => quitRequested = true;
	}

	public static class Mathf {
		public static float Clamp (float v, float min, float max) => System.Math.Clamp (v, min, max);
		public static float Lerp (float a, float b, float t) => a + (b - a) * Clamp (t, 0, 1);
	}

	public static class Random {
		static System.Random r = new System.Random ();
		public static int Range (int min, int max) => r.Next (min, max);
		public static float Range (float min, float max) => min + (float)r.NextDouble () * (max - min);

		public static Vector2 insideUnitCircle {
			get {
				Vector2 v;
				do {
					v = new Vector2 (Range (-1f, 1), Range (-1f, 1));
				} while (v.magnitude > 1);
				return v;
			}
		}
	}

	public static class LayerMask {
		public static int NameToLayer (string layer) => Engine.layers.IndexOf (layer);
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds (float seconds) => this.seconds = seconds;
	}

	public struct Vector2 {
		public float x, y;
		public static Vector2 zero = new Vector2 ();
		public Vector2 (float x, float y) => (this.x, this.y) = (x, y);
		public float magnitude => System.MathF.Sqrt (x * x + y * y);
		public static Vector2 operator + (Vector2 a, Vector2 b) => new Vector2 (a.x + b.x, a.y + b.y);
		public static Vector2 operator * (Vector2 a, float f) => new Vector2 (a.x * f, a.y * f);
		public static implicit operator Vector2 (Vector3 v) => new Vector2 (v.x, v.y);
		public static implicit operator Vector3 (Vector2 v) => new Vector3 (v.x, v.y, 0);
	}

	public struct Vector3 {
		public float x, y, z;
		public static Vector3 zero = new Vector3 ();
		public Vector3 (float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
	}

	public struct Quaternion { public static Quaternion identity; }

	public struct Color {
		public float r, g, b, a;
		public static Color Lerp (Color from, Color to, float t) => new Color { r = Mathf.Lerp (from.r, to.r, t), g = Mathf.Lerp (from.g, to.g, t), b = Mathf.Lerp (from.b, to.b, t), a = Mathf.Lerp (from.a, to.a, t) };
	}
}

namespace UnityEngine.UI {
	public class Text : Component { public string text; }
	public class Image : Component { public Color color; }
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		public static void LoadScene (int sceneBuildIndex) => Engine.Load (sceneBuildIndex);
	}
}
