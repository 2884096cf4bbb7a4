/*
 * Checks the game end to end by feeding commands to Program.Do and asserting on the printed show
 * and sound lines or on component fields. Level boots, loads scene 1 and steps once, so every
 * script's Start has run before a test acts. Loading a scene rebuilds the objects but not the
 * stubs' static state, so PlayerPrefs values, held buttons and Application.quitRequested carry
 * over between tests run in one process.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

public class GameTests {
	static string Run (params string[] commands) {
		StringWriter output = new StringWriter ();
		// Output goes to a new writer on every call, so the returned text holds only the lines
		// these commands printed, in order.
		Console.SetOut (output);
		Array.ForEach (commands, Program.Do);
		return output.ToString ();
	}

	/// <summary>
	/// Find sees only active objects in the scene, so a hidden or missing name ends in a
	/// NullReferenceException here.
	/// </summary>
	static T Get<T> (string name) => GameObject.Find (name).GetComponent<T> ();

	static void Level () {
		Program.Boot ();
		SceneManager.LoadScene (1);
		Run ("step 1");
	}

	[Fact]
	public void TitleShowsTheHighScoreAndFadesIntoTheLevel () {
		PlayerPrefs.SetInt ("score", 70);
		Program.Boot ();
		Assert.Contains ("Sign (0, 4) HighScore: 70", Run ("step 1", "enter Start SpaceCat", "step 25", "show"));
		Assert.InRange (AudioListener.volume, 0.4f, 0.6f);
		Assert.True (Get<UnityEngine.UI.Image> ("Panel").color.a > 0.1f);
		Assert.Contains ("Tree (0, -6) 0/3", Run ("step 30", "show"));
	}

	[Fact]
	public void ButtonsFlyTheCatWithJetAndFuel () {
		Level ();
		Assert.Contains ("play jet", Run ("hold Up", "hold Right", "step 20"));
		CatJetpack cat = Get<CatJetpack> ("SpaceCat");
		Vector3 p = cat.transform.position;
		Assert.True (p.x > 0 && p.y > 0 && cat.party.emissionRate > 0 && cat.Fuel == 980);
		Run ("release Up", "release Right", "hold Left", "step 40", "release Left");
		Assert.True (cat.transform.position.x < p.x && cat.GetComponent<AudioSource> ().pitch == 0.5f);
		Run ("step 1");
		Assert.False (cat.GetComponent<AudioSource> ().isPlaying || cat.party.emissionRate > 0);
		cat.Fuel = 150;
		Run ("step 10", "key Escape", "step 1");
		Assert.True (cat.Fuel == 155.5f && Application.quitRequested);
	}

	[Fact]
	public void CatMeowsOnHardHitsAtMostOnceASecond () {
		Level ();
		// Split gives one piece more than there are matches, so a length of 2 means exactly one
		// meow. The 0.5 hit is too soft, and the hit 45 frames (0.9 s) later comes too soon.
		Assert.Equal (2, Run ("hit SpaceCat Box 0.5", "hit SpaceCat Box 1", "step 45", "hit SpaceCat Box 1").Split ("play meow").Length);
		// Ten more frames make 55 at the fixed 0.02 s, which is 1.1 s after the first meow, so the
		// next hard hit meows again.
		Assert.Contains ("play meow", Run ("step 10", "hit SpaceCat Box 1"));
	}

	[Fact]
	public void CatPicksUpAndTowsAnOrnament () {
		Level ();
		Assert.Equal ("play ding\nplay hum\n", Run ("enter Grab1 SpaceCat", "step 5"));
		Orn orn = Get<Orn> ("Orn1");
		Rigidbody2D cat = Get<Rigidbody2D> ("SpaceCat");
		Assert.Same (cat, orn.GetComponent<SpringJoint2D> ().connectedBody);
		Assert.True (orn.transform.position.x > -6 && orn.GetComponent<LineRenderer> ().enabled);
		Assert.Equal (new[] { cat.transform.position, orn.transform.position }, orn.GetComponent<LineRenderer> ().positions);
		Assert.Equal ("play ding\n", Run ("enter Grab2 Santa"));
		Assert.Null (Get<SpringJoint2D> ("Orn2"));
	}

	[Fact]
	public void TowedOrnamentDecoratesTheTree () {
		PlayerPrefs.SetInt ("score", 15);
		Level ();
		// The ornament scores 10 points, and the stored 15 stays the high score until the second
		// ornament lifts points to 20, which is also saved.
		Assert.Contains ("Tree (0, -6) 1/3\nPoints (0, 0) POINTS: 10\nHighScore (0, 0) HIGHSCORE: 15", Run ("enter Grab1 SpaceCat", "step 5", "enter Tree Orn1", "show"));
		GameObject orn = GameObject.Find ("Orn1");
		Assert.True (orn.GetComponent<SpringJoint2D> () == null && !orn.GetComponent<Rigidbody2D> ().simulated);
		Assert.Equal (LayerMask.NameToLayer ("NotPlayer"), orn.layer);
		Assert.Same (GameObject.Find ("Tree").transform, orn.transform.parent);
		Assert.Contains ("HIGHSCORE: 20", Run ("enter Tree Orn2", "show"));
		Assert.Equal (20, PlayerPrefs.GetInt ("score", 0));
	}

	[Fact]
	public void ThirdOrnamentWinsLaunchesTheTreeAndResetsTheLevel () {
		Level ();
		string output = Run ("enter Tree Orn1", "enter Tree Orn2", "enter Tree Orn3", "step 1");
		Tree tree = Get<Tree> ("Tree");
		float y1 = tree.transform.position.y;
		output += Run ("step 10");
		float y2 = tree.transform.position.y;
		output += Run ("step 379", "show");
		// At constant speed the last 379 frames would climb only 37.9 times as far as the 10
		// frames before them, so exceeding 38 proves the tree speeds up.
		Assert.True (y2 > y1 && tree.transform.position.y - y2 > 38 * (y2 - y1));
		Assert.Contains ("WinMsg (0, 0) You win!", output);
		// Two pieces mean exactly one launch sound across all those frames.
		Assert.Equal (2, output.Split ("play launch").Length);
		string show = Run ("step 11", "show");
		Assert.Contains ("Tree (0, -6) 0/3\nPoints (0, 0) POINTS: 130", show);
		Assert.Contains ("WinMsg (0, 0) hidden", show);
		Assert.Equal (4, tree.rocket.speed);
		// After the reset the three ornaments are back at the x positions that Program.Build gives
		// their copies.
		Assert.Equal (new[] { -6f, 0, 6 }, Object.FindObjectsOfType<Orn> ().Select (o => o.transform.position.x).Order ());
	}

	[Fact]
	public void SantaWandersThenChasesWhatItSees () {
		Level ();
		Santa santa = Get<Santa> ("Santa");
		Run ("step 25");
		// Adding (-12, -6) measures the distance from where Build places Santa. Santa has moved,
		// but stays within 3 units.
		Assert.InRange (((Vector2)santa.transform.position + new Vector2 (-12, -6)).magnitude, 0.01f, 3);
		Assert.Contains ("play seeyou", Run ("enter Sight SpaceCat"));
		Assert.Same (GameObject.Find ("SpaceCat"), santa.Target);
		Run ("step 150", "exit Sight SpaceCat");
		Assert.True (santa.transform.position.x < 12);
		Assert.Null (santa.Target);
	}

	[Fact]
	public void SantaCatchesTheCatTwiceAndTheCameraFollowsEachNewCat () {
		Level ();
		string output = Run ("hit Santa SpaceCat 0.1", "hit Santa SpaceCat 0.1");
		Assert.Equal (2, output.Split ("play eatyou").Length);
		CatJetpack cat = Get<CatJetpack> ("SpaceCat");
		// Each pass checks the respawned cat. The caught cat is destroyed, so its bool test is
		// false; lives has dropped by one; and the camera copies the new cat's position.
		for (int lives = 2; lives > 0; lives--) {
			Assert.Contains ("DeathMsg (0, 0) Caught!\n", Run ("show"));
			string show = Run ("step 150", "hold Up", "step 10", "release Up", "show");
			CatJetpack next = Get<CatJetpack> ("SpaceCat");
			Assert.True (!cat && next.lives == lives && next.transform.position.y > 0);
			Assert.Contains ("DeathMsg (0, 0) hidden Caught!\nWinMsg (0, 0) hidden You win!\nLives (0, 0) Lives: " + lives, show);
			Assert.Equal (next.transform.position, GameObject.Find ("Camera").transform.position);
			output += show + Run ("hit Santa SpaceCat 0.1");
			cat = next;
		}
		Assert.DoesNotContain ("error", output);
	}

	[Fact]
	public void LastLifeFadesBackToTheTitle () {
		Level ();
		Get<CatJetpack> ("SpaceCat").lives = 1;
		Assert.DoesNotContain ("Sign", Run ("hit Santa SpaceCat 0.1", "step 99", "show"));
		Assert.Contains ("Sign (0, 4)", Run ("step 60", "show"));
	}

	[Fact]
	public void BoxTakesHardHitsAndBreaksOverItsBreakforce () {
		Level ();
		Assert.Equal ("", Run ("hit Box Tree 4"));
		Assert.Contains ("play boxhit", Run ("hit Box SpaceCat 3"));
		string show = Run ("hit Box SpaceCat 11", "show");
		Assert.Contains ("play boxbreak", show);
		Assert.DoesNotContain ("Box", show);
		Assert.Contains ("Splinters (-8, -4)\nPresent (-8, -4)", show);
	}

	[Fact]
	public void SoundTriggerPlaysOnlyTheFirstTime () {
		Level ();
		// The exact match shows that the second entry, by Santa, plays nothing.
		Assert.Equal ("play jingle\n", Run ("enter SoundTrigger SpaceCat", "enter SoundTrigger Santa"));
	}

	[Fact]
	public void EachOrnamentShowsOneDecoration () {
		Level ();
		// Only the three copies are in the scene, and each must have exactly one of its three
		// decorations active.
		Assert.All (Object.FindObjectsOfType<Orn> (), o => Assert.Single (o.Decorations, d => d.activeInHierarchy));
	}
}
