using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// The scene is not in the sources, so this builds in code the objects that the scripts look up, as
/// the scene would hold them, and passes on the mouse and physics events of typed commands.
/// </summary>
public static class GameScene
{
	public const string Help = "Commands: click NAME (or a path such as Game Over/Game Over Box/Misc/No Ads), "
		+ "press X Y, release, fall, hit, wait S, look NAME";

	public static readonly string[] Shapes = { "Box", "Circle", "Triangle", "Triangle-Left", "Triangle-Right", "Rectangle-Horizontal", "Rectangle-Vertical" };

	/// <summary>
	/// The piece that the last press took, and the piece dropped last.
	/// </summary>
	public static GameObject pressed, dropped;

	/// <summary>
	/// Clears the engine, builds the scene and runs the first frame.
	/// </summary>
	public static void Launch () {
		Engine.Clear();
		pressed = null;
		dropped = null;
		Build();
		Engine.Step(1F / 60F);
	}

	static GameObject Make (string name, Transform parent = null, float x = 0F, float y = 0F, float z = 0F) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static TextMeshPro Text (string name, Transform parent = null, string text = "") {
		TextMeshPro tmp = Make(name, parent).AddComponent<TextMeshPro>();
		tmp.text = text;
		return tmp;
	}

	static GameObject Clickable (string name, Transform parent = null) {
		GameObject go = Make(name, parent);
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<Collider2D>();
		return go;
	}

	static T MakeButton<T> (string name, Transform parent) where T : MonoBehaviour, new() {
		GameObject go = Clickable(name, parent);
		go.AddComponent<Button>();
		return go.AddComponent<T>();
	}

	// Made in this order because GameManager.Start reads what Slot.Start sets.
	static void Build () {
		GameObject camera = Make("Main Camera", null, -25F, 0F, -10F);
		camera.AddComponent<Camera>();
		camera.AddComponent<Animation>();
		camera.AddComponent<Purchaser>();
		camera.AddComponent<AdManager>();
		camera.AddComponent<GooglePlayManager>();

		foreach (string sound in new[] { "Press", "Die", "Hit-1", "Hit-2", "Hit-3", "Hit-4", "Clock", "Goal", "Drop" }) {
			Make(sound + " Sound").AddComponent<AudioSource>();
		}
		for (int i = 1; i <= 3; i++) {
			Make("Spawn Sound " + i).AddComponent<AudioSource>();
		}

		Sprite[] sprites = Shapes.Select(shape => new Sprite { name = shape }).ToArray();

		Make("Preview").AddComponent<SpriteRenderer>();
		for (int i = 1; i <= 6; i++) {
			Make("Tutorial " + i).AddComponent<MeshRenderer>().enabled = false;
		}

		Make("Shape Next").AddComponent<SpriteRenderer>().sprite = sprites[4];
		Text("Size Next", null, "1.0\"");
		MakeSlot("Slot 1", sprites[0], "0.75\"");
		MakeSlot("Slot 2", sprites[1], "0.5\"");

		GameObject field = Clickable("Spawner");
		Spawner spawner = field.AddComponent<Spawner>();
		spawner.sprBox = sprites[0];
		spawner.sprCircle = sprites[1];
		spawner.sprTriangle = sprites[2];
		spawner.sprTriangleLeft = sprites[3];
		spawner.sprTriangleRight = sprites[4];
		spawner.sprRectangleHorizontal = sprites[5];
		spawner.sprRectangleVertical = sprites[6];

		// A round holds at most the goal's cap of 25 pieces.
		Transform pools = Make("Block Pools").transform;
		foreach (Sprite sprite in sprites) {
			Transform pool = Make(sprite.name + " Pool", pools).transform;
			pool.gameObject.AddComponent<EZObjectPool>();
			for (int i = 0; i < 25; i++) {
				GameObject piece = Make(sprite.name, pool);
				piece.AddComponent<SpriteRenderer>().sprite = sprite;
				piece.AddComponent<Rigidbody2D>();
				piece.AddComponent<Collider2D>();
				piece.AddComponent<Block>();
				piece.SetActive(false);
			}
		}

		Transform explosions = Make("Die Explosion Pool").transform;
		explosions.gameObject.AddComponent<EZObjectPool>();
		for (int i = 0; i < 5; i++) {
			GameObject explosion = Make("Die Explosion", explosions);
			explosion.AddComponent<ParticleSystem>();
			explosion.AddComponent<DieExplosion>();
			explosion.AddComponent<ParticleSystemDisable>();
			explosion.SetActive(false);
		}
		Make("Score Explosion").AddComponent<ParticleSystem>();

		foreach (string name in new[] { "Score", "Best", "Total", "Goal" }) {
			Text(name);
		}
		Make("Clock-Arrow", Make("Clock").transform);
		Make("Platform").transform.localScale = new Vector3(0.6F, 1.5F, 1F);

		GameObject background = Make("Background");
		background.AddComponent<SpriteRenderer>();
		background.AddComponent<GameManager>();

		Transform gameOver = Make("Game Over", null, 25F).transform;
		Text("Game Over Score", gameOver);
		Text("Game Over Best", gameOver);
		Make("Game Over Logo", gameOver).AddComponent<Animation>();
		Make("Game Over Not", gameOver).AddComponent<MeshRenderer>().enabled = false;
		MakeButton<ContinueAd>("Game Over Continue", gameOver);
		MakeButton<Retry>("Retry", gameOver);
		MakeButton<NoAds>("No Ads", Make("Misc", Make("Game Over Box", gameOver).transform).transform);

		Transform menu = Make("Menu", null, -25F).transform;
		MakeButton<NoAds>("No Ads", Make("Misc", Make("Menu Box", menu).transform).transform);
		MakeButton<MenuStart>("Play", menu);
		Text("Menu Best", menu).gameObject.AddComponent<MenuBest>();
		MakeButton<Leaderboard>("Leaderboard", menu);
		MakeButton<Achievements>("Achievements", menu);

		Transform purchase = Make("Purchase", null, 0F, 25F, -3F).transform;
		MakeButton<Buy>("Buy", purchase);
		MakeButton<Cancel>("Cancel", purchase);
	}

	static void MakeSlot (string name, Sprite shape, string size) {
		GameObject slot = Clickable(name);
		slot.AddComponent<Slot>();
		Make("Shape", slot.transform).AddComponent<SpriteRenderer>().sprite = shape;
		Text("Size", slot.transform, size);
	}

	/// <summary>
	/// Carries out one typed command, then runs one frame of 1/60 s.
	/// </summary>
	public static void Command (string line) {
		string[] words = line.Trim().Split(' ', 2);
		string argument = words.Length > 1 ? words[1].Trim() : "";
		string[] numbers = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words[0] == "click" && argument != "") {
			Click(argument);
		} else if (words[0] == "press" && numbers.Length == 2 && Number(numbers[0]) is float x && Number(numbers[1]) is float y) {
			Input.mousePosition = new Vector3(x, y, 0F);
			GameObject.Find("Spawner").SendMessage("OnMouseDown");
			pressed = HeldPiece();
		} else if (words[0] == "release" && argument == "") {
			GameObject.Find("Spawner").SendMessage("OnMouseUp");
			dropped = pressed ?? dropped;
			pressed = null;
		} else if ((words[0] == "fall" || words[0] == "hit") && argument == "") {
			if (dropped == null) {
				Console.WriteLine("No piece has been dropped.");
			} else if (words[0] == "fall") {
				// The physics' part: the piece falls off the platform.
				dropped.transform.position = new Vector3(dropped.transform.position.x, -6F, dropped.transform.position.z);
			} else {
				dropped.SendMessage("OnCollisionEnter2D", new Collision2D());
			}
		} else if (words[0] == "wait" && Number(argument) is float seconds && seconds >= 0F) {
			for (int frames = (int)Math.Round(seconds * 60F); frames > 0; frames--) {
				Engine.Step(1F / 60F);
			}
		} else if (words[0] == "look" && argument != "") {
			GameObject go = GameObject.Find(argument);
			if (go == null) {
				Console.WriteLine("No active object " + argument);
			} else {
				Look(go.transform, "");
			}
		} else {
			Console.WriteLine(Help);
		}
		Engine.Step(1F / 60F);
	}

	static float? Number (string text) {
		return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float value) ? value : null;
	}

	/// <summary>
	/// The engine sends mouse events only to an active object with an enabled collider.
	/// </summary>
	static void Click (string name) {
		GameObject go = GameObject.Find(name);
		Collider2D collider = go?.GetComponent<Collider2D>();
		if (collider == null || !collider.enabled) {
			Console.WriteLine("The click missed " + name);
			return;
		}
		go.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// The piece being placed: active, with its physics off.
	/// </summary>
	static GameObject HeldPiece () {
		return GameObject.Find("Block Pools").transform.Cast<Transform>().SelectMany(pool => pool.Cast<Transform>())
			.Select(piece => piece.gameObject).FirstOrDefault(piece => piece.activeSelf && !piece.GetComponent<Rigidbody2D>().simulated);
	}

	static void Look (Transform transform, string indent) {
		GameObject go = transform.gameObject;
		string line = indent + go.name + ": active " + go.activeSelf + ", position " + transform.position + ", scale " + transform.localScale;
		SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
		if (sr != null) {
			line += "; sprite " + sr.sprite?.name + " " + sr.color + " enabled " + sr.enabled;
		}
		TextMeshPro tmp = go.GetComponent<TextMeshPro>();
		if (tmp != null) {
			line += "; text \"" + tmp.text + "\"";
		}
		MeshRenderer mr = go.GetComponent<MeshRenderer>();
		if (mr != null) {
			line += "; MeshRenderer enabled " + mr.enabled;
		}
		foreach (Behaviour behaviour in go.GetComponents<Behaviour>()) {
			line += "; " + behaviour.GetType().Name + " enabled " + behaviour.enabled;
		}
		Console.WriteLine(line);
		foreach (Transform child in transform) {
			Look(child, indent + "  ");
		}
	}
}
