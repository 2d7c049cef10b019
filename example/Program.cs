// The host's part of the Unity player, which is not on these machines: it builds the game's scenes in code,
// wired as the inspector would, and runs a frame for each command typed on standard input.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds the wiring of the scene built last. Build refills these fields and the button table on
/// each load; once scene 1 is left, pen, catcher and winningLine refer to destroyed objects, whose
/// implicit bool is false, and the checks in Run rely on that.
/// </summary>
public class Host {
	public PenShooter pen;
	GameObject catcher;
	Collider2D winningLine;
	Camera menuCamera;
	bool loaded;
	Dictionary<string, Action> buttons = new Dictionary<string, Action> (); // UI buttons and what they are wired to

	/// <summary>
	/// Loading scene 0 calls Build through sceneLoaded, and the Step after it runs the menu's first
	/// frame, so Start methods have run when the constructor returns. The hook is assigned, not
	/// added, so each new Host takes it over from the last one.
	/// </summary>
	public Host (int width = 1080, int height = 1920) {
		Screen.width = width;
		Screen.height = height;
		SceneManager.sceneLoaded = (scene, mode) => Build (scene.buildIndex);
		Engine.Load (0);
		Step ();
	}

	public static void Main (string[] args) {
		// The one argument is WIDTHxHEIGHT; anything but two integers joined by x ends the program
		// with an exception.
		string[] size = (args.Length > 0 ? args [0] : "1080x1920").Split ('x');
		Host host = new Host (int.Parse (size [0]), int.Parse (size [1]));
		string line;
		while (!Application.quit && (line = Console.ReadLine ()) != null)
			host.Run (line);
	}

	// a command, then a frame
	public void Run (string command) {
		string[] words = command.Trim ().Split (' ');
		// A tap is exactly two words split on single spaces. Find returns only objects active in
		// the hierarchy, so a button inside a hidden dialog is not found. An object that is not a
		// registered button gets OnMouseDown, which is how a promoted icon opens its URL.
		GameObject tapped = words.Length == 2 && words [0] == "tap" ? GameObject.Find (words [1]) : null;
		GameObject fruit = GameObject.FindWithTag ("FruitCollider");
		// The pen counts as flying only while its upward velocity is positive, as shoot leaves it;
		// hit and miss both need that.
		bool flying = pen && pen.rb.velocity.y > 0;
		KeyCode[] keys = new KeyCode[0];
		// Hit, land and miss stand for the physics engine's reports: a collision with the fruit,
		// the winning line's trigger once the fruit is joined to the pen, and a collision with the
		// catcher.
		if (command == "shoot" && pen)
			pen.shoot ();
		else if (command == "hit" && flying && fruit)
			pen.gameObject.SendMessage ("OnCollisionEnter2D", new Collision2D { gameObject = fruit });
		else if (command == "land" && fruit && fruit.GetComponent<FixedJoint2D> ().connectedBody)
			pen.gameObject.SendMessage ("OnTriggerEnter2D", winningLine);
		else if (command == "miss" && flying)
			pen.gameObject.SendMessage ("OnCollisionEnter2D", new Collision2D { gameObject = catcher });
		else if (command == "back")
			keys = new [] { KeyCode.Escape };
		else if (tapped && buttons.ContainsKey (tapped.name))
			buttons [tapped.name] ();
		else if (tapped)
			tapped.SendMessage ("OnMouseDown");
		else {
			// A command whose condition fails, such as hit with no pen in flight, also lands here
			// and runs no frame.
			Console.WriteLine ("Not here: " + command);
			return;
		}
		Step (keys);
	}

	// a frame, and the next one after a scene load
	public void Step (params KeyCode[] keys) {
		// Build sets loaded when the frame ends in a scene load. The second frame lets the new
		// scene's scripts run Start and receive the SDK answers queued on Engine.later before the
		// status line is printed. A load during that second frame gets no third frame.
		loaded = false;
		Engine.Frame (keys);
		if (loaded)
			Engine.Frame ();
		Status ();
	}

	// the scene, then what the player sees
	void Status () {
		List<string> seen = new List<string> { "scene " + SceneManager.GetActiveScene ().buildIndex };
		foreach (Text t in GameObject.FindObjectsOfType<Text> ())
			seen.Add (t.gameObject.name + " " + t.text);
		// A named sprite shows its name. An unnamed one, as Sprite.Create gives for a downloaded
		// texture, shows its texture's size as WIDTHxHEIGHT.
		foreach (SpriteRenderer r in GameObject.FindObjectsOfType<SpriteRenderer> ())
			seen.Add (r.gameObject.name + " " + (r.sprite == null ? "none" : r.sprite.name ?? r.sprite.texture.width + "x" + r.sprite.texture.height));
		if (menuCamera)
			seen.Add ("camera " + menuCamera.rect.x + "," + menuCamera.rect.y + " " + menuCamera.rect.width + "x" + menuCamera.rect.height);
		Console.WriteLine (string.Join (" | ", seen));
	}

	/// <summary>
	/// Runs after Engine.Load has destroyed every object that was not kept, so each visit wires
	/// fresh objects; a build index other than 0 to 4 builds nothing.
	/// </summary>
	void Build (int scene) {
		loaded = true;
		buttons.Clear ();
		if (scene == 0) {
			new GameObject ("state").AddComponent<GlobalStateData> ();
			GameObject view = new GameObject ("camera");
			menuCamera = view.AddComponent<Camera> ();
			view.AddComponent<CameraAndroidFix> ().canvas = view.AddComponent<Canvas> ();
			LoadCrossadSystem menu = new GameObject ("menu").AddComponent<LoadCrossadSystem> ();
			menu.packageName = "com.example.pen";
			menu.sceneNumber = 3;
			menu.startButton = Label ("start", "START").gameObject;
			menu.startButton.AddComponent<LoadScene> ().m_sceneNumber = 1;
			menu.exitDialogWithIcons = Label ("exitDialog", "EXIT? MORE GAMES:").gameObject;
			menu.exitDialogWithoutIcons = Label ("plainExitDialog", "EXIT?").gameObject;
			SpriteRenderer[] icons = new SpriteRenderer[3];
			Image[] images = new Image[3];
			// Three promotion slots: icon1 to icon3 on the menu, which are tapped through
			// OnMouseDown, and exit1 to exit3 inside the exit dialog, which are registered as
			// buttons that call their own WebLauncher's openURL.
			for (int i = 0; i < 3; i++) {
				GameObject icon = new GameObject ("icon" + (i + 1));
				icon.AddComponent<WebLauncher> ();
				icons [i] = icon.AddComponent<SpriteRenderer> ();
				GameObject image = new GameObject ("exit" + (i + 1));
				image.transform.parent = menu.exitDialogWithIcons.transform;
				images [i] = image.AddComponent<Image> ();
				buttons [image.name] = image.AddComponent<WebLauncher> ().openURL;
			}
			menu.icon1 = icons [0];
			menu.icon2 = icons [1];
			menu.icon3 = icons [2];
			menu.eIcon1 = images [0];
			menu.eIcon2 = images [1];
			menu.eIcon3 = images [2];
			// Both dialogs have yes and no objects, but the table keeps one action per name, and
			// it is the same action for either dialog; a tap finds whichever dialog is active.
			Button ("yes", menu.exitButtonClickedYes).transform.parent = menu.exitDialogWithIcons.transform;
			Button ("no", menu.exitButtonClickedNo).transform.parent = menu.exitDialogWithIcons.transform;
			Button ("yes", menu.exitButtonClickedYes).transform.parent = menu.exitDialogWithoutIcons.transform;
			Button ("no", menu.exitButtonClickedNo).transform.parent = menu.exitDialogWithoutIcons.transform;
		} else if (scene == 1) {
			GameObject banner = new GameObject ("banner");
			// Built inactive so that Awake, which AddComponent would otherwise run at once, comes
			// only after useFacebookEventLogger is set, as with an inspector value.
			banner.SetActive (false);
			banner.AddComponent<Banner> ().useFacebookEventLogger = true;
			banner.SetActive (true);
			GameObject sound = new GameObject ("sound");
			sound.AddComponent<AudioSource> ();
			sound.AddComponent<PlaySound> ();
			catcher = new GameObject ("catcher");
			catcher.tag = "PenCatcherCollider";
			GameObject line = new GameObject ("winningLine");
			line.tag = "WinningCollider";
			winningLine = line.AddComponent<Collider2D> ();
			pen = new GameObject ("pen").AddComponent<PenShooter> ();
			pen.gameObject.AddComponent<Rigidbody2D> ().isKinematic = true;
			pen.speed = 10;
			// Entries for the first, second and third hit in a row.
			pen.comboScore = new [] { 1, 2, 5 };
			pen.comboMoney = new [] { 1, 1, 2 };
			pen.target = new GameObject[3];
			for (int i = 0; i < 3; i++) {
				pen.target [i] = new GameObject ("target" + i);
				pen.target [i].transform.position = new Vector3 (2 * i - 2, 4, 0);
			}
			pen.prefab1 = Fruit ("apple");
			pen.prefab2 = Fruit ("pineapple");
			pen.prefab3 = Fruit ("banana");
			pen.prefab4 = Fruit ("strawberry");
			pen.scoreText = Label ("score", "");
			pen.bannerGO = banner;
			pen.successSound = sound;
			MoneyUpdater money = Label ("money", "").gameObject.AddComponent<MoneyUpdater> ();
			money.MoneyText = money.GetComponent<Text> ();
			money.preMoneyText = "$";
			new GameObject ("back").AddComponent<BackPressed> ().sceneToLoad = 0;
			Label ("character", "CHARACTER").gameObject.AddComponent<LoadScene> ().m_sceneNumber = 2;
		} else if (scene == 2) {
			PineappleGenerator pineapple = new GameObject ("pineapple").AddComponent<PineappleGenerator> ();
			int[] weights = { 0, 10, 10 }; // a thug part needs a score of 10
			pineapple.eyes = Part ("eyes");
			pineapple.m_eyes = Sprites ("eyes", "thug eyes");
			pineapple.eyes_weight = weights;
			pineapple.eyes_max_normal = 1;
			pineapple.eyes_max_thug = 2;
			pineapple.body = Part ("body");
			pineapple.m_body = Sprites ("body", "thug body");
			pineapple.body_weight = weights;
			pineapple.body_max_normal = 1;
			pineapple.body_max_thug = 2;
			pineapple.mouth = Part ("mouth");
			pineapple.m_mouth = Sprites ("mouth", "thug mouth");
			pineapple.mouth_weight = weights;
			pineapple.mouth_max_normal = 1;
			pineapple.mouth_max_thug = 2;
			// a choice one past the accessories means none
			pineapple.accs1 = Part ("accessory1");
			pineapple.m_accesory1 = Sprites ("hat", "crown");
			pineapple.accs1_weight = weights;
			pineapple.accs1_max_normal = 1;
			// Eyes, body and mouth have two sprites and a thug maximum of 2. Each accessory has
			// two sprites and a thug maximum of 3, which leaves room for the choice past the end.
			pineapple.accs1_max_thug = 3;
			pineapple.accs2 = Part ("accessory2");
			pineapple.m_accesory2 = Sprites ("bow", "chain");
			pineapple.accs2_weight = weights;
			pineapple.accs2_max_normal = 1;
			pineapple.accs2_max_thug = 3;
			pineapple.accs3 = Part ("accessory3");
			pineapple.m_accesory3 = Sprites ("glasses", "shades");
			pineapple.accs3_weight = weights;
			pineapple.accs3_max_normal = 1;
			pineapple.accs3_max_thug = 3;
			new GameObject ("back").AddComponent<BackPressed> ().sceneToLoad = 1;
		} else if (scene == 3) {
			Label ("promotion", "MORE GAMES");
			new GameObject ("back").AddComponent<BackPressed> ().sceneToLoad = 0;
		} else if (scene == 4) {
			ReviewDialog review = Label ("review", "RATE THE GAME?").gameObject.AddComponent<ReviewDialog> ();
			Button ("rate", review.callURL);
			Button ("later", review.CallWait);
		}
	}

	Text Label (string name, string text) {
		Text label = new GameObject (name).AddComponent<Text> ();
		label.text = text;
		return label;
	}

	/// <summary>
	/// Returns a plain object with no components, so it answers taps only through the table; a
	/// later Button with the same name replaces the action.
	/// </summary>
	GameObject Button (string name, Action onClick) {
		buttons [name] = onClick;
		return new GameObject (name);
	}

	GameObject Part (string name) {
		GameObject part = new GameObject (name);
		part.AddComponent<SpriteRenderer> ();
		return part;
	}

	// blank placeholders
	Sprite[] Sprites (params string[] names) {
		// Each sprite has a name only and no texture, so Status and the tests read the name.
		return names.Select (n => new Sprite { name = n }).ToArray ();
	}

	GameObject Fruit (string name) {
		GameObject fruit = new GameObject (name);
		// Once out of Engine.objects, the prefab's scripts never run, FindWithTag skips it and
		// Engine.Load never destroys it; copies made by Instantiate join the scene as new
		// GameObjects.
		Engine.objects.Remove (fruit); // a prefab, out of the scene
		fruit.tag = "FruitCollider";
		fruit.AddComponent<SpriteRenderer> ().sprite = new Sprite { name = name };
		fruit.AddComponent<Rigidbody2D> ().isKinematic = true;
		// The joint is disabled and has no connected body until a hit; the land command checks
		// that body.
		fruit.AddComponent<FixedJoint2D> ().enabled = false;
		fruit.AddComponent<FruitMovement> ().speed = 2;
		return fruit;
	}
}
