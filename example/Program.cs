// The start: builds the title (scene 0) and the level (scene 1) and runs typed commands.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class Program {
	/// <summary>
	/// Only alpha is set, so r, g and b stay 0: opaque black, the value handed to each StartGame's
	/// tothis.
	/// </summary>
	static readonly Color Black = new Color { a = 1 };

	public static void Main () {
		Boot ();
		string line;
		// The loop ends when a script calls Application.Quit or when input runs out, since
		// ReadLine gives null at the end of input.
		while (!Application.quitRequested && (line = Console.ReadLine ()) != null) {
			Do (line);
		}
	}

	// Registers the scenes and loads the title.
	public static void Boot () {
		// builder must be set before LoadScene, because LoadScene calls Engine.Load, which calls
		// builder at once. Layer names get their numbers from list order, so Default is 0 and
		// NotPlayer is 1.
		Engine.builder = Build;
		Engine.layers = new () { "Default", "NotPlayer" };
		SceneManager.LoadScene (0);
	}

	public static void Do (string line) {
		// The appended empty word makes a blank line give "" in w[0], which returns quietly. It
		// also lets a one-word command reach w[1]: "step" alone parses "" and fails into the catch
		// below.
		string[] w = line.Split (' ', StringSplitOptions.RemoveEmptyEntries).Append ("").ToArray ();
		try {
			switch (w [0]) {
			case "":
				return;
			case "hold":
				Engine.held.Add (w [1]);
				break;
			case "release":
				Engine.held.Remove (w [1]);
				break;
			case "key":
				Engine.released.Add (Enum.Parse<KeyCode> (w [1]));
				break;
			case "step":
				for (int i = int.Parse (w [1]); i > 0; i--) {
					Engine.Step ();
				}
				break;
			case "hit":
				// Invariant culture reads "0.5" with a dot in any locale. The speed becomes the x
				// of the relativeVelocity each side receives.
				Engine.Hit (Find (w [1]), Find (w [2]), float.Parse (w [3], System.Globalization.CultureInfo.InvariantCulture));
				break;
			case "enter":
			case "exit":
				Engine.Trigger (Find (w [1]), Find (w [2]), w [0] == "enter");
				break;
			case "show":
				foreach (GameObject g in Engine.Scene ()) {
					Vector3 p = g.transform.position;
					string text = g.GetComponent<TextMesh> ()?.text ?? g.GetComponent<Text> ()?.text;
					// A line reads like "Tree (0, -6) 0/3": the position to at most two decimals,
					// " hidden" when inactive, then any TextMesh or UI text. TrimEnd drops the
					// trailing space when there is no text.
					Console.WriteLine (FormattableString.Invariant ($"{g.name} ({p.x:0.##}, {p.y:0.##}){(g.activeInHierarchy ? "" : " hidden")} {text}").TrimEnd ());
				}
				break;
			default:
				throw new ArgumentException ("unknown command " + w [0]);
			}
		} catch (Exception e) {
			Console.WriteLine ("error: " + e.Message);
		}
	}

	static GameObject Find (string name) => GameObject.Find (name) ?? throw new ArgumentException ("no object " + name);

	static void Build (int scene) {
		new GameObject ("Panel").AddComponent<Image> ();
		GameObject player = new GameObject ("Player");
		GameObject cat = Make ("SpaceCat", 0, 0, player.transform, true);
		cat.tag = "SpaceCat";
		cat.AddComponent<Rigidbody2D> ();
		cat.AddComponent<AudioSource> ().clip = Clip ("jet");
		CatJetpack cj = cat.AddComponent<CatJetpack> ();
		cj.thrusterForce = 10;
		cj.meow = new[] { Clip ("meow1"), Clip ("meow2") };
		cj.lives = 3;
		cj.party = cat.AddComponent<ParticleSystem> ();
		StartGame s = cat.AddComponent<StartGame> ();
		s.usetrigger = false;
		s.scene = 0;
		s.tothis = Black;
		Engine.Prefab (player);
		// player is now a prefab, so the cat in play is this copy. From here cj is the copy's
		// script, so cam, theTree, DeathMsg and livestxt below are set only on it, not on the
		// prefab kept in PrefabsRUs.Player.
		cj = ((GameObject)Object.Instantiate (player, Vector3.zero, Quaternion.identity)).transform.FindChild ("SpaceCat").GetComponent<CatJetpack> ();
		cj.cam = Make ("Camera", 0, 0).AddComponent<Camera2DFollow> ();
		cj.cam.target = cj.transform;
		if (scene == 0) {
			Make ("Sign", 0, 4).AddComponent<TextMesh> ().gameObject.AddComponent<gethighscore> ();
			Make ("Start", 10, 0, null, true).AddComponent<StartGame> ().tothis = Black;
			return;
		}

		GameObject santa = Make ("Santa", 12, 6, null, true);
		santa.AddComponent<Rigidbody2D> ();
		Santa sa = santa.AddComponent<Santa> ();
		sa.wandertime = 2;
		sa.wanderdist = 3;
		sa.thrust = 5;
		sa.targetupdate = 0.5f;
		sa.seeyou = Clip ("seeyou");
		sa.eatyou = Clip ("eatyou");
		sa.lostyou = Clip ("lostyou");
		Make ("Sight", 12, 6, santa.transform, true).AddComponent<santasee> ().sant = sa;

		GameObject orni = Make ("Orni", 0, 0, null, true);
		orni.AddComponent<Rigidbody2D> ();
		orni.AddComponent<AudioSource> ().clip = Clip ("hum");
		orni.AddComponent<LineRenderer> ();
		orni.AddComponent<Orn> ().Decorations = new[] { "Star", "Bell", "Bow" }.Select (n => Make (n, 0, 0, orni.transform)).ToArray ();
		Make ("Grab", 0, 0, orni.transform, true).AddComponent<getorniment> ().clip = Clip ("ding");
		for (int i = 1; i <= 3; i++) {
			// For i = 1, 2, 3 the copies sit at (-6, 4), (0, -2) and (6, 4). Renaming each copy
			// and its Grab child lets commands tell them apart, since Find returns the first match
			// by name.
			GameObject o = (GameObject)Object.Instantiate (orni, new Vector3 (i * 6 - 12, i % 2 * 6 - 2, 0), Quaternion.identity);
			o.name = "Orn" + i;
			o.transform.FindChild ("Grab").gameObject.name = "Grab" + i;
		}

		PrefabsRUs pru = Make ("PrefabsRUs", 0, 0).AddComponent<PrefabsRUs> ();
		pru.Player = player;
		pru.Santa = santa;
		pru.Orni = orni;
		// After these calls the originals leave the scene, so the copies made above and on the
		// next line are the only Orn and Santa objects in play.
		Engine.Prefab (orni);
		Engine.Prefab (santa);
		Object.Instantiate (santa, santa.transform.position, Quaternion.identity);

		GameObject tree = Make ("Tree", 0, -6, null, true);
		tree.AddComponent<AudioSource> ().clip = Clip ("launch");
		Tree t = tree.AddComponent<Tree> ();
		t.totalorni = 3;
		t.tm = tree.AddComponent<TextMesh> ();
		t.tm.text = "0/3";
		t.clip = Clip ("placed");
		t.rocket = tree.AddComponent<TreeLaunch> ();
		t.Points = Label ("Points", "POINTS: 0");
		t.highscore = Label ("HighScore", "");
		t.DeathMsg = cj.DeathMsg = Label ("DeathMsg", "Caught!").gameObject;
		t.winmsg = Label ("WinMsg", "You win!").gameObject;
		t.DeathMsg.SetActive (false);
		t.winmsg.SetActive (false);
		cj.theTree = t;
		cj.livestxt = Label ("Lives", "Lives: 3");

		GameObject box = Make ("Box", -8, -4, null, true);
		box.AddComponent<AudioSource> ();
		breakbox bb = box.AddComponent<breakbox> ();
		bb.breakforce = 20;
		bb.boxhit = Clip ("boxhit");
		bb.boxbreak = Clip ("boxbreak");
		Engine.Prefab (bb.effect = new GameObject ("Splinters"));
		Engine.Prefab (bb.inside = new GameObject ("Present"));
		Make ("SoundTrigger", 8, -4, null, true).AddComponent<soundtrigger> ().snd = Clip ("jingle");
	}

	/// <summary>
	/// Position is set before parent, and the stub's parent setter keeps the world position. So x
	/// and y are world coordinates: Sight made at (12, 6) under Santa at (12, 6) sits at local (0,
	/// 0).
	/// </summary>
	static GameObject Make (string name, float x, float y, Transform parent = null, bool collider = false) {
		GameObject g = new GameObject (name);
		g.transform.position = new Vector3 (x, y, 0);
		g.transform.parent = parent;
		if (collider) {
			g.AddComponent<Collider2D> ();
		}
		return g;
	}

	static Text Label (string name, string text) {
		Text t = new GameObject (name).AddComponent<Text> ();
		t.text = text;
		return t;
	}

	static AudioClip Clip (string name) => new AudioClip { name = name };
}
