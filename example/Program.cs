// The start: plays Unity's part. There are no scene files; each scene's objects are built here in
// code, with blank placeholders for art and sound. It runs the frame loop, turns a typed button name
// into a click where that button is on the screen, and plays the physics' part for the egg.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Program {

	static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

	static void Main () {
		Load(0);
		Frames(5);
		System.Console.WriteLine(Screen());
		string line;
		while ((line = System.Console.ReadLine()) != null) {
			System.Console.WriteLine(Command(line.Trim()));
		}
	}

	// a button name, "land", "miss" or "wait"; a few frames pass after it
	public static string Command (string command) {
		string said = "";
		if (command == "wait") {
			Frames(50);
		} else if (command == "land" || command == "miss") {
			said = Drop(command == "miss");
		} else if (!Click(command)) {
			said = "no button " + command + "\n";
		}
		Frames(5);
		return said + Screen();
	}

	public static void Load (int level) {
		GameObject.all.Clear();
		started.Clear();
		Application.levelNames = new string[] { "Menu", "Play", "How" };
		Application.loadedLevel = level;
		Build(level);
		foreach (MonoBehaviour m in Object.FindObjectsOfType<MonoBehaviour>()) Call(m, "Awake");
	}

	public static void Frames (int count) {
		for (int f = 0; f < count; f++) {
			MonoBehaviour[] scripts = Object.FindObjectsOfType<MonoBehaviour>();
			if (Time.timeScale > 0) {
				foreach (MonoBehaviour m in scripts) {
					if (Runs(m)) Call(m, "FixedUpdate");
				}
			}
			foreach (MonoBehaviour m in scripts) {
				if (Runs(m) && started.Add(m)) Call(m, "Start");
				if (Runs(m)) Call(m, "Update");
			}
			Input.mouseButtonUp = false;
			int level = Application.requestedLevel;
			Application.requestedLevel = -1;
			if (level >= 0) Load(level);
		}
	}

	static bool Runs (MonoBehaviour m) {
		return m.enabled && m.gameObject.activeInHierarchy && GameObject.all.Contains(m.gameObject);
	}

	// calls a script's method of that name, public or not, if it has one
	public static void Call (MonoBehaviour m, string method, params object[] args) {
		MethodInfo info = m.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if (info != null) info.Invoke(m, args.Length == 0 ? null : args);
	}

	// a click where the button is on the screen: a hidden or covered button is not hit
	static bool Click (string name) {
		GameObject button = GameObject.all.Find(g => g.name == name && g.GetComponent<BoxCollider>() != null);
		if (button == null) return false;
		Input.mousePosition = button.transform.position - Camera.main.transform.position;
		Input.mouseButtonUp = true;
		return true;
	}

	// while the egg flies, it falls into the next basket above it, or into the dead zone
	static string Drop (bool miss) {
		GameObject egg = GameObject.Find("egg");
		if (egg == null || egg.rigidbody2D.isKinematic) return "refused: the egg is not in the air\n";
		Collider2D target = null;
		if (miss) {
			target = GameObject.Find("dead_zone_collider").GetComponent<Collider2D>();
		} else {
			foreach (Basket b in Object.FindObjectsOfType<Basket>()) {
				float y = b.transform.position.y;
				if (y > egg.transform.position.y && (target == null || y < target.transform.position.y)) target = b.GetComponent<Collider2D>();
			}
		}
		if (target == null) return "refused: no basket above\n";
		egg.rigidbody2D.velocity = new Vector2(0, -1);
		Call(egg.GetComponent<Egg>(), "OnTriggerEnter2D", target);
		return "";
	}

	// the scene's name, its visible texts, the other visible things and the camera's height
	public static string Screen () {
		string texts = "", things = "";
		foreach (TextMesh t in Object.FindObjectsOfType<TextMesh>()) texts += " " + t.name + " " + t.text + ",";
		Transform camera = Camera.main.transform;
		foreach (Transform t in Object.FindObjectsOfType<Transform>()) {
			bool shown = (t.renderer != null && t.renderer.enabled) || t.GetComponent<BoxCollider>() != null;
			if (shown && ((t.root == camera && t != camera) || t.name == "egg")) things += " " + t.name;
		}
		return Application.levelNames[Application.loadedLevel] + ":" + texts + " |" + things + " | camera " + camera.position.y.ToString("0.0");
	}

	static GameObject Make (string name, GameObject parent, float x = 0, float y = 0, float z = 0) {
		GameObject g = new GameObject(name);
		if (parent != null) g.transform.parent = parent.transform;
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	// a 3D box the click's ray hits; nearer the camera (lower z) covers what is behind
	static GameObject Button (string name, GameObject parent, float x, float y, float z) {
		GameObject g = Make(name, parent, x, y, z);
		g.AddComponent<BoxCollider>();
		return g;
	}

	// a text and its shadow, showing the same value
	static GameObject[] Texts (string name, GameObject camera, float y) {
		GameObject[] texts = { Make(name, camera, -2, y, 1), Make(name + "_shadow", camera, -2, y, 1) };
		foreach (GameObject t in texts) t.AddComponent<TextMesh>();
		return texts;
	}

	static GameObject Panel (string name, GameObject camera) {
		GameObject g = Make(name, camera, 0, 0, 1);
		g.AddComponent<SpriteRenderer>();
		return g;
	}

	static AnimationClip[] Clips (string difficulty) {
		return new AnimationClip[] { new AnimationClip() { name = difficulty + "_1" }, new AnimationClip() { name = difficulty + "_2" } };
	}

	static void Build (int level) {
		GameObject camera = Make("main_camera", null, 0, 0, -10);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioSource>();
		GameManager gm = camera.AddComponent<GameManager>();
		camera.AddComponent<MainCamera>();

		if (level == 0) {
			gm.highScoreText = Texts("high_score", camera, 3);
			gm.lifeSaverText = Texts("life_savers", camera, 2);
			Button("play", camera, 0, 0, 1);
			Button("how", camera, 0, -2, 1);
		}

		if (level == 2) {
			gm.howPrev = Button("how_prev_button", camera, -2, -4, 1);
			gm.howNext = Button("how_next_button", camera, 2, -4, 1);
			Button("how_back", camera, 0, -4, 1);
		}

		if (level != 1) return;

		GameObject splat = Make("splat", camera, 0, 0, 5);
		splat.AddComponent<SpriteRenderer>();
		splat.AddComponent<Splat>();
		gm.livesGui = Texts("lives", camera, 5);
		gm.scoreAchieved = Texts("score", camera, 4);
		gm.highScoreText = Texts("high_score", camera, 3);
		gm.lifeSaverText = Texts("life_savers", camera, 2);
		// the overlay covers the game's buttons; home, restart and the dialogs lie in front of it
		Button("pause", camera, 2, 4, 3);
		Button("launch_button", camera, 0, -4, 3);
		gm.resume = Button("resume", camera, 0, 0, 2);
		gm.resume.GetComponent<BoxCollider>().size = new Vector3(8, 12, 0);
		gm.resume.AddComponent<Resume>();
		gm.homeButton = Button("home", camera, -1, 0, 1);
		gm.restartButton = Button("restart", camera, 1, 0, 1);
		gm.lifeSaverSave = Button("lifesaver_save", Panel("gameover", camera), 0, -2, 0);
		gm.confirmRestart = Panel("confirm_restart", camera);
		Button("restart_yes", gm.confirmRestart, -1, -2, 0);
		Button("restart_no", gm.confirmRestart, 1, -2, 0);
		gm.confirmGotoMainMenu = Panel("confirm_goto_main_menu", camera);
		Button("goto_main_menu_yes", gm.confirmGotoMainMenu, -1, -2, 0);
		Button("goto_main_menu_no", gm.confirmGotoMainMenu, 1, -2, 0);
		gm.finishedObjects = Make("finished", camera);

		gm.egg = Make("egg", null);
		gm.egg.AddComponent<SpriteRenderer>();
		gm.egg.AddComponent<Rigidbody2D>().isKinematic = true;
		Egg egg = gm.egg.AddComponent<Egg>();
		egg.jumpForce = 400;
		egg.audioJump = new AudioClip() { name = "jump" };
		egg.audioLanded = new AudioClip() { name = "landed" };
		egg.audioSplat = new AudioClip() { name = "splat" };

		GameObject deadZone = Make("dead_zone_collider", null);
		deadZone.tag = "Dead";
		deadZone.AddComponent<BoxCollider2D>();

		// the level prefab, under an inactive holder so it is never found, clicked or updated
		GameObject prefabs = Make("prefabs", null);
		prefabs.SetActive(false);
		gm.level = Make("level", prefabs);
		GameObject basketParent = Make("basket_parent", gm.level);
		basketParent.AddComponent<Animation>();
		GameObject basket = Make("basket", basketParent);
		basket.tag = "Basket";
		Basket script = basket.AddComponent<Basket>();
		script.basketActiveSprite = new Sprite() { name = "basket_active" };
		script.basketInactiveSprite = new Sprite() { name = "basket_inactive" };
		basket.AddComponent<BoxCollider2D>();
		Make("basket_body", basket).AddComponent<SpriteRenderer>().sprite = script.basketActiveSprite;
		Make("egg_small", basket).AddComponent<SpriteRenderer>().enabled = false;
		Make("egg_small_yellow", basket).AddComponent<SpriteRenderer>().enabled = false;
		// at a half-unit height, as MainCamera's stop rule needs
		Make("dead_zone", gm.level, 0, -2.5f);

		gm.levelEasyAnim = Clips("easy");
		gm.levelNormalAnim = Clips("normal");
		gm.levelHardAnim = Clips("hard");
		gm.levelInsaneAnim = Clips("insane");
		gm.easyPoints = 1;
		gm.normalPoints = 2;
		gm.hardPoints = 3;
		gm.insanePoints = 5;
	}
}
