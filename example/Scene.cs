/*
 * Builds scene 0 for Engine.Load, which then sends Awake to the active behaviours in the order
 * their objects were made, so the player's scripts wake before the managers'. Each manager is
 * handed the player, texts, buttons or background made above it. The food, name panel and banner
 * are built last and taken out of the scene as prefabs, so only their Instantiate copies wake and
 * update.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene 0 as the game's scene holds it, the player before the managers, every public field set.
/// </summary>
public static class Scene {
	public static void Build () {
		GameObject player = new GameObject ("Player");
		player.AddComponent<Rigidbody2D> ();
		player.AddComponent<SpriteRenderer> ().sprite = new Sprite { name = "kumanomi_0" };
		_animate (player, "kumanomi_", 16, true);
		Player playerClass = player.AddComponent<Player> ();
		_child (player, "mouse_pos", 0, 0.5f);
		playerClass.nameText = _child (player, "player_name", 0, -0.7f).AddComponent<Text> ();

		// The tank is x -2.8..2.8, y -4.0..4.5.
		_wall ("wall_left", -3.8f, 0.25f, 2, 12.5f);
		// Each box's inner edge is its centre minus half its size: 3.8 - 2/2 = 2.8 here, and 5.5 -
		// 2/2 = 4.5 for the top. BoxCollider2D.Contains counts the edge itself, so a body is
		// stopped before it reaches it.
		_wall ("wall_right", 3.8f, 0.25f, 2, 12.5f);
		_wall ("wall_top", 0, 5.5f, 9.6f, 2);
		_wall ("wall_bottom", 0, -5.0f, 9.6f, 2);

		GameObject bg = new GameObject ("bg");
		bg.AddComponent<SpriteRenderer> ();
		new GameObject ("Main Camera").AddComponent<CameraFade> ();

		GameObject canvas = new GameObject ("Canvas");
		Text dayText = _child (canvas, "day", -2, 4.8f).AddComponent<Text> ();
		Text sizeText = _child (canvas, "size", 0, 4.8f).AddComponent<Text> ();
		Text waterText = _child (canvas, "water_quality", 2, 4.8f).AddComponent<Text> ();
		Text foodText = _child (canvas, "food_quantity", 2, 4.5f).AddComponent<Text> ();
		GameObject buttons = _child (canvas, "buttons", 0, -4.6f);
		foreach (string name in new[] { "water", "picture", "pool", "food", "option", "reset", "name" }) {
			// _child sets the world position, so each button sits at world (0, 0), a local offset
			// of (0, 4.6) from the row; its name is the one Program.Run matches and hands to
			// ButtonManager.
			_child (buttons, name, 0, 0).AddComponent<Button> ();
		}
		_child (canvas, "PlayerSelectPanel", 0, 0).AddComponent<PlayerSelectPanel> ();

		AppManager appManager = new GameObject ("AppManager").AddComponent<AppManager> ();
		appManager.player = player;
		appManager.uiCanvas = canvas;
		appManager.buttons = buttons;
		GrowManager growManager = new GameObject ("GrowManager").AddComponent<GrowManager> ();
		growManager.player = player;
		growManager.dayText = dayText;
		growManager.sizeText = sizeText;
		// Find needs the pool button made above; it takes the first active object of that name.
		growManager.poolChangeButton = GameObject.Find ("pool").GetComponent<Button> ();
		WaterManager waterManager = new GameObject ("WaterManager").AddComponent<WaterManager> ();
		waterManager.bg = bg;
		waterManager.waterText = waterText;
		FoodManager foodManager = new GameObject ("FoodManager").AddComponent<FoodManager> ();
		foodManager.foodText = foodText;
		new GameObject ("TimeManager").AddComponent<TimeManager> ();
		ButtonManager buttonManager = new GameObject ("ButtonManager").AddComponent<ButtonManager> ();
		new GameObject ("NendAdManager").AddComponent<NendAdManager> ();
		AdManager adManager = new GameObject ("AdManager").AddComponent<AdManager> ();

		GameObject effect = new GameObject ("effect");
		effect.AddComponent<Animation> ();
		effect.AddComponent<SpriteRenderer> ();
		// Eight frames at 12 a second: the clip ends once 8/12 ≈ 0.67 s have passed, and
		// OnAnimationFinish goes to the effect's components.
		_animate (effect, "effect_", 8, false).endEvent = "OnAnimationFinish";

		GameObject food = new GameObject ("food");
		food.AddComponent<Food> ();
		food.AddComponent<SpriteRenderer> ();
		foodManager.foodPrefab = Engine.Prefab (food);
		GameObject nameInputPanel = new GameObject ("NameInputPanel");
		// Engine.Copy points each copy's inputField at its own copied child.
		nameInputPanel.AddComponent<NameInputPanel> ().inputField = _child (nameInputPanel, "InputField", 0, 0).AddComponent<InputField> ();
		buttonManager.nameInputPanelPrefab = Engine.Prefab (nameInputPanel);
		adManager.banners.Add (Engine.Prefab (new GameObject ("banner")));
	}

	static GameObject _child (GameObject parent, string name, float x, float y) {
		GameObject child = new GameObject (name);
		child.transform.SetParent (parent.transform, false);
		child.transform.position = new Vector3 (x, y, 0);
		return child;
	}

	static void _wall (string name, float x, float y, float width, float height) {
		GameObject wall = new GameObject (name);
		wall.tag = "wall";
		wall.transform.position = new Vector3 (x, y, 0);
		wall.AddComponent<BoxCollider2D> ().size = new Vector2 (width, height);
	}

	static Animator _animate (GameObject go, string frameName, int frameCount, bool loop) {
		Animator animator = go.AddComponent<Animator> ();
		animator.frames = Enumerable.Range (0, frameCount).Select (i => frameName + i).ToArray ();
		animator.framesPerSecond = 12;
		animator.loop = loop;
		return animator;
	}
}
