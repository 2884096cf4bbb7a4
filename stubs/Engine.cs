// Stands in for Unity's engine: its frame loop, messages, coroutines, prefab copies, simple 2D motion
// and scene loading, driven by the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		public static List<GameObject> all = new List<GameObject> ();
		public static HashSet<string> held = new HashSet<string> ();
		public static HashSet<KeyCode> released = new HashSet<KeyCode> ();
		public static List<string> layers = new List<string> ();
		public static Action<int> builder;
		static List<(MonoBehaviour m, IEnumerator e, int at)> routines = new List<(MonoBehaviour, IEnumerator, int)> ();
		static int frame;
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public static void Log (string line) => Console.WriteLine (line);
		public static GameObject[] Scene () => all.Where (g => g.inScene).ToArray ();

		// Takes an object and its children out of the scene, as a prefab.
		public static void Prefab (GameObject g) {
			g.inScene = false;
			Array.ForEach (g.transform.children, c => Prefab (c.gameObject));
		}

		public static void Load (int scene) {
			// Unlike Unity, where LoadScene takes effect in the next frame, this stub destroys
			// every object and rebuilds through builder at once.
			all.ToList ().ForEach (Object.Destroy);
			routines.Clear ();
			builder (scene);
		}

		// One frame: Start where due, FixedUpdate, physics, Update, coroutines, LateUpdate.
		public static void Step () {
			frame++;
			Run (null);
			Run ("FixedUpdate");
			foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D> ().Where (b => b.simulated && b.gameObject.activeInHierarchy)) {
				SpringJoint2D j = rb.GetComponent<SpringJoint2D> ();
				if (j && j.connectedBody) {
					rb.AddForce ((Vector2)(j.connectedBody.transform.position - rb.transform.position) * 10 + rb.velocity * -2);
				}
				rb.velocity = rb.velocity + rb.force * (Time.deltaTime / rb.mass);
				rb.force = Vector2.zero;
				rb.transform.position = rb.transform.position + (Vector3)(rb.velocity * Time.deltaTime);
			}
			Run ("Update");
			foreach (var r in routines.ToArray ()) {
				if (!r.m) {
					routines.Remove (r);
				} else if (r.at <= frame && r.m.gameObject.activeInHierarchy) {
					routines.Remove (r);
					Resume (r.m, r.e);
				}
			}
			Run ("LateUpdate");
			released.Clear ();
		}

		static void Run (string method) {
			foreach (MonoBehaviour m in Object.FindObjectsOfType<MonoBehaviour> ()) {
				if (m && m.gameObject.activeInHierarchy) {
					Call (m, method, null);
				}
			}
		}

		// Calls a script's method by name, after its Start if it has not started yet.
		internal static bool Call (MonoBehaviour m, string method, object arg) {
			if (!m.started) {
				m.started = true;
				Call (m, "Start", null);
			}
			MethodInfo mi = method == null ? null : m.GetType ().GetMethod (method, Members);
			try {
				mi?.Invoke (m, mi.GetParameters ().Length == 0 ? null : new[] { arg });
			} catch (TargetInvocationException e) {
				Log ("error: " + e.InnerException.Message);
			}
			return mi != null;
		}

		internal static void Resume (MonoBehaviour m, IEnumerator e) {
			if (e.MoveNext ()) {
				// Unlike Unity, which times WaitForSeconds by game time, this stub rounds it to
				// whole frames at the fixed deltaTime: 0.5 seconds resumes 25 frames later.
				routines.Add ((m, e, frame + (e.Current is WaitForSeconds w ? (int)Math.Round (w.seconds / Time.deltaTime) : 1)));
			}
		}

		public static void Hit (GameObject a, GameObject b, float speed) {
			foreach (string method in new[] { "OnCollisionEnter2D", "OnCollisionStay2D" }) {
				a.Send (method, Contact (b, speed), false);
				b.Send (method, Contact (a, speed), false);
			}
		}

		static Collision2D Contact (GameObject other, float speed) => new Collision2D { collider = other.GetComponent<Collider2D> (), rigidbody = other.GetComponent<Rigidbody2D> (), relativeVelocity = new Vector2 (speed, 0) };

		public static void Trigger (GameObject a, GameObject b, bool enter) {
			string method = enter ? "OnTriggerEnter2D" : "OnTriggerExit2D";
			a.Send (method, b.GetComponent<Collider2D> (), false);
			b.Send (method, a.GetComponent<Collider2D> (), false);
		}

		// Copies a GameObject with its children, pointing the references inside the copy at the copies.
		internal static GameObject Copy (GameObject original, Vector3 position, Quaternion rotation) {
			Dictionary<Object, Object> map = new Dictionary<Object, Object> ();
			GameObject copy = Clone (original, map);
			Object Map (Object o) => o != null && map.TryGetValue (o, out Object k) ? k : o;
			foreach (Component c in map.Values.OfType<Component> ()) {
				foreach (FieldInfo f in c.GetType ().GetFields (Members)) {
					object v = f.GetValue (c);
					if (v is Object o) {
						f.SetValue (c, Map (o));
					} else if (v is Object[] list) {
						list = (Object[])list.Clone ();
						for (int i = 0; i < list.Length; i++) {
							list [i] = Map (list [i]);
						}
						f.SetValue (c, list);
					}
				}
			}
			copy.transform.parent = null;
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		static GameObject Clone (GameObject g, Dictionary<Object, Object> map) {
			GameObject copy = (GameObject)(map [g] = g.Duplicate ());
			copy.inScene = true;
			copy.comps = g.comps.Select (c => (Component)(map [c] = c.Duplicate ())).ToList ();
			all.Add (copy);
			Array.ForEach (g.transform.children, c => Clone (c.gameObject, map));
			return copy;
		}
	}
}
