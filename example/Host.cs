// The start: does the Unity engine's part for the game's scripts. It builds each level in code when
// it loads, runs 0.02 s frames and reads typed commands, one a line (tap NAME, key Space|Escape,
// type TEXT, hit NAME, wait SECONDS), printing the screen after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Runs the game's scripts against the engine types. The started set makes sure each script's Start
/// is called once, in the first frame that finds it. Load empties that set along with the level,
/// GUI and clock.
/// </summary>
public class Host {
	readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

	/// <summary>
	/// Prints the first screen, then runs one command per input line. After each command it prints
	/// the new screen, or "quit" once a script has called Application.Quit. It stops when input
	/// ends or quit is set.
	/// </summary>
	public static void Main() {
		var host = new Host();
		Console.WriteLine(host.Show());
		string line;
		while (!Application.quit && (line = Console.ReadLine()) != null)
			Console.WriteLine(host.Do(line));
	}

	/// <summary>
	/// Clears saved prefs and the quit flag, because these statics outlive a Host and the tests
	/// build many Hosts in one process. It then loads MainMenu at once, without waiting a frame,
	/// and runs one frame so Start and OnGUI have run before the first Show.
	/// </summary>
	public Host() {
		PlayerPrefs.DeleteAll();
		Application.quit = false;
		Application.LoadLevel("MainMenu");
		Load();
		Frame();
	}

	public string Do(string line) {
		// Splits only at the first space, so "type a b" keeps "a b" whole. An empty or unknown
		// command matches no case and still runs one frame.
		string[] words = line.Trim().Split(new[] { ' ' }, 2);
		string arg = words.Length > 1 ? words[1] : "";
		int frames = 1;
		KeyCode key;
		switch (words[0]) {
		case "tap":
			// The tap is a Mouse0 press for this frame. A name that matches nothing still counts
			// as a click, at (-9999, -9999), which lies inside no collider and no button.
			Input.keys.Add(KeyCode.Mouse0);
			Input.mousePosition = Target(arg);
			break;
		case "key":
			// A key name that does not parse adds no key, but the frame still runs.
			if (Enum.TryParse(arg, out key)) Input.keys.Add(key);
			break;
		case "type":
			GUI.typed = arg;
			break;
		case "hit":
			Hit(arg);
			break;
		case "wait":
			// Converts seconds to 0.02 s frames, rounded. "wait 0.5" is 25 frames, "wait 1.1" is
			// 55, and "wait 0" runs none. The invariant culture keeps "0.5" readable in any
			// locale.
			frames = (int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) / 0.02f);
			break;
		}
		// Stops early once a script quits, so no frame runs after Quit.
		for (int i = 0; i < frames && !Application.quit; i++) Frame();
		return Application.quit ? "quit" : Show();
	}

	// The collider named so, else the GUI button whose text holds the name, else a point on nothing.
	Vector3 Target(string name) {
		// A collider's world x,y works as a screen point, because Camera.ScreenPointToRay takes
		// x,y as they are. Tapping an object's position therefore hits that object.
		var hit = GameObject.All().FirstOrDefault(g => g.name == name && g.GetComponent<Collider>() != null);
		if (hit != null) return hit.transform.position;
		// Buttons come from the last OnGUI pass, matched by part of their text. Their centre is
		// turned from GUI y (down from the top) into screen y (up). For example, a rect (100, 50,
		// 200, 40) gives (200, 720 - 50 - 20) = (200, 650), and GUI.Button flips it back.
		foreach (var d in GUI.drawn)
			if (d.kind == "Button" && d.text.Contains(name))
				return new Vector3(d.rect.x + d.rect.width / 2, Screen.height - d.rect.y - d.rect.height / 2);
		return new Vector3(-9999, -9999);
	}

	// An object touches the player: an enemy unless its name holds shield.
	void Hit(string name) {
		// Does nothing without a player, as on the menus. The new object joins the level and stays
		// there. The player gets its collider through OnTriggerEnter.
		var p = GameObject.FindObjectOfType<player>();
		if (!p) return;
		var thing = new GameObject(name) { tag = name.Contains("shield") ? "Untagged" : "enemy" };
		thing.transform.position = p.transform.position;
		p.Call("OnTriggerEnter", thing.AddComponent<Collider>());
	}

	void Frame() {
		// Each frame adds 0.02 s times timeScale to the clock. At timeScale 2, "wait 1" advances 2
		// s of game time.
		Time.deltaTime = 0.02f * Time.timeScale;
		Time.time += Time.deltaTime;
		Time.timeSinceLevelLoad += Time.deltaTime;
		// The script list is taken once per frame, so objects made during the frame get Start and
		// Update only from the next one. Start is called even on disabled scripts. Destroyed
		// scripts fail the s check and are skipped.
		var scripts = GameObject.All().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
		foreach (var s in scripts) if (started.Add(s)) s.Call("Start");
		foreach (var s in scripts) if (s && s.enabled) s.Call("Update");
		MovePlayer();
		GameObject.RunDue();
		// OnGUI runs for the input event, then again to draw what the screen shows.
		for (int pass = 0; pass < 2; pass++) {
			// Input is cleared after the first pass, so a click acts once. The second pass only
			// records what is drawn, and Show and Target read that.
			GUI.drawn.Clear();
			foreach (var s in scripts) if (s && s.enabled) s.Call("OnGUI");
			Input.keys.Clear();
			GUI.typed = null;
		}
		// A LoadLevel called from Update or OnGUI takes effect only after the whole frame has run
		// on the old level.
		if (Application.pending != null) Load();
	}

	// The clips' curves: a jump crosses to the other wall, a power brings the player to the right one.
	void MovePlayer() {
		// Moves x toward -10 for rightToLeftJump and toward +10 for any other clip, arriving as
		// the clip ends. Each frame covers dt / (left + dt) of the way. For example, from -10 with
		// 0.48 s left: 10 + (-20) * 0.48 / 0.5 = -9.2. Once remaining reaches 0, x stays on the
		// wall.
		var p = GameObject.FindObjectOfType<player>();
		var anim = p ? p.GetComponent<Animation>() : null;
		if (anim == null || anim.clip == null || anim.clip.Contains("Die")) return;
		float to = anim.clip == "rightToLeftJump" ? -10 : 10, left = anim.remaining;
		p.transform.position.x = to + (p.transform.position.x - to) * left / (left + Time.deltaTime);
	}

	void Load() {
		// Iterates over a copy of the level, because Destroy removes from it. Prefabs are not in
		// the level and survive.
		foreach (var g in GameObject.level.ToList()) GameObject.Destroy(g);
		started.Clear();
		GUI.drawn.Clear();
		Application.loadedLevelName = Application.pending;
		Application.pending = null;
		Time.timeSinceLevelLoad = 0;
		// Rays start at the camera's z -10. Raycast only finds colliders with z at or beyond that,
		// so objects at z 0 are hit.
		var cam = new GameObject("Main Camera") { tag = "MainCamera" };
		cam.transform.position = new Vector3(0, 0, -10);
		cam.AddComponent<Camera>();
		// An unknown level name leaves only the camera.
		switch (Application.loadedLevelName) {
		case "MainMenu":
			var menu = Obj("mainMenu").AddComponent<mainMenu>();
			menu.cam = cam.GetComponent<Camera>();
			menu.playMaterial = Button("play", -6).GetComponent<Renderer>().material;
			menu.playTex = Tex("playButton");
			menu.loading = Tex("loading");
			Button("more", 0);
			Button("exit", 6);
			break;
		case "GamePlay":
			GamePlay(cam);
			break;
		case "highScores":
			var board = Obj("highScores").AddComponent<highScores>();
			board.skin1 = new GUISkin { name = "skin1" };
			board.skin2 = new GUISkin { name = "skin2" };
			break;
		}
	}

	void GamePlay(GameObject cam) {
		// The player starts on the left wall, and jump clips last 0.5 s while power clips last 0.6
		// s.
		var body = Obj("player", "run0", -10);
		body.transform.localScale = new Vector3(8, -5.81f, 0.3f);
		var anim = body.AddComponent<Animation>();
		foreach (var c in new[] { "leftToRightJump", "rightToLeftJump", "powerAnimation1", "powerAnimation2", "powerAnimation3", "leftToDie", "rightToDie" })
			anim.clips[c] = new AnimationState { length = c.StartsWith("power") ? 0.6f : 0.5f };
		body.AddComponent<Rigidbody>();
		var p = body.AddComponent<player>();
		// Every public AudioSource field gets its own source, found by field type.
		foreach (var f in typeof(player).GetFields())
			if (f.FieldType == typeof(AudioSource)) f.SetValue(p, body.AddComponent<AudioSource>());
		p.animSpeed = 1;
		p.runAnimationTextureSpeed = 10;
		p.runTextures = Textures("run");
		p.jumpTextures = Textures("jump");
		p.fallTextures = Textures("fall");
		p.powerAnimationTextures1 = Textures("birdPower");
		p.powerAnimationTextures2 = Textures("squirrelPower");
		p.powerAnimationTextures3 = Textures("shurikenPower");
		p.grayEffect = cam.AddComponent<GrayscaleEffect>();
		p.grayEffect.enabled = false;
		var shield = Obj("shield", "shield", -10);
		shield.AddComponent<shieldPosition>().player = body.transform;
		p.shieldTransform = shield.transform;
		p.shiledRender = shield.GetComponent<Renderer>();
		p.shiledRender.enabled = false;
		// The effects are prefabs, shown only when instantiated.
		p.particleEfects = new[] { "treeEffect", "killEffect", "shurikenEffect" }.Select(n => Prefab(Obj(n, n))).ToArray();
		p.bird = Tex("bird");
		p.shuriken = Tex("shuriken");
		p.squirrel = Tex("squirrel");
		p.powerMat = new Material();
		p.powerUIbackGroundMaterial = new Material();
		p.powerRenderers = new Renderer[3];
		// The three icons sit at x -4, 0, 4 and y 8, and all start sharing powerMat.
		for (int i = 0; i < 3; i++) {
			p.powerRenderers[i] = Obj("power" + i, null, 4 * i - 4, 8).AddComponent<Renderer>();
			p.powerRenderers[i].material = p.powerMat;
		}
		p.powerColor = new[] { new Color(1, 1, 0), new Color(0, 0, 1), new Color(1, 0.5f, 0) };
		Obj("trees", "trees").AddComponent<staticSpeed>();
		var score = Obj("score", null, 0, 9);
		score.AddComponent<TextMesh>();
		score.AddComponent<scoreDisplayer>();
		// Child also takes the menu's children out of the level. Instantiate copies the whole tree
		// and points gameEndMenu's text meshes at the copy's children.
		var again = Prefab(Obj("playAgainMenu"));
		var end = again.AddComponent<gameEndMenu>();
		end.bestScoreTxtMesh = Child(again, Obj("best", null, 0, 2)).AddComponent<TextMesh>();
		end.currentScoreTxtMesh = Child(again, Obj("points", null, 0, 0)).AddComponent<TextMesh>();
		Child(again, Button("play", -6));
		Child(again, Button("Menu", 0));
		Child(again, Button("leader", 6));
		p.playAgainMenu = again;
	}

	/// <summary>
	/// The new object joins the level. A texture name adds a renderer whose material's texture
	/// carries that name, and that name is what Show prints.
	/// </summary>
	static GameObject Obj(string name, string texture = null, float x = 0, float y = 0) {
		var g = new GameObject(name);
		g.transform.position = new Vector3(x, y);
		if (texture != null) g.AddComponent<Renderer>().material = new Material { mainTexture = Tex(texture) };
		return g;
	}

	/// <summary>
	/// Buttons sit at y -4 with the default 4x2 collider, so buttons at x -6, 0 and 6 don't
	/// overlap.
	/// </summary>
	static GameObject Button(string name, float x) {
		var g = Obj(name, name + "Button", x, -4);
		g.AddComponent<Collider>();
		return g;
	}

	// A prefab is kept out of the level; Instantiate puts its copies in.
	static GameObject Prefab(GameObject g) {
		GameObject.level.Remove(g);
		return g;
	}

	/// <summary>
	/// Without Prefab the child would appear twice in All: as a top object and under its parent.
	/// </summary>
	static GameObject Child(GameObject parent, GameObject g) {
		parent.children.Add(Prefab(g));
		return g;
	}

	static Texture Tex(string name) { return new Texture { name = name }; }

	/// <summary>
	/// Eight frames: kind0 to kind7.
	/// </summary>
	static Texture[] Textures(string kind) { return Enumerable.Range(0, 8).Select(i => Tex(kind + i)).ToArray(); }

	/// <summary>
	/// The grayscale state shows only where the effect exists, which is GamePlay. Objects are
	/// listed in All order, depth first, and only those with a TextMesh or an enabled renderer
	/// appear. Text is quoted; otherwise the texture name is shown, followed by the current clip
	/// while it plays. The GUI items from the last pass come at the end.
	/// </summary>
	public string Show() {
		var s = new StringBuilder("== " + Application.loadedLevelName + "  timeScale " + Time.timeScale);
		var gray = GameObject.FindObjectOfType<GrayscaleEffect>();
		if (gray) s.Append(gray.enabled ? "  grayscale on" : "  grayscale off");
		foreach (var g in GameObject.All()) {
			var r = g.GetComponent<Renderer>();
			var text = g.GetComponent<TextMesh>();
			var anim = g.GetComponent<Animation>();
			if (text == null && (r == null || !r.enabled)) continue;
			s.Append("\n" + g.name + " " + (text != null ? "\"" + text.text + "\"" : r.material.mainTexture?.name));
			s.Append(" at " + g.transform.position + " scale " + g.transform.localScale);
			if (anim != null && anim.isPlaying) s.Append(" playing " + anim.clip);
		}
		foreach (var d in GUI.drawn) s.Append("\n" + d.kind + " \"" + d.text + "\"");
		return s.ToString();
	}
}
