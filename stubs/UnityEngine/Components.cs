// Stand-in for Unity's 2D physics, renderers and sprite animation (UnityEngine): a body that moves
// by its velocity, box walls that stop it, sprites, materials and a frame-by-frame sprite animator.
namespace UnityEngine {
	/// <summary>
	/// Mass 1, no gravity: a force changes the velocity over one physics step, and each frame the
	/// body moves by its velocity.
	/// </summary>
	public class Rigidbody2D : Component {
		public Vector2 velocity;

		public void AddForce (Vector2 force) {
			velocity = velocity + force * 0.02f;
		}
	}

	/// <summary>
	/// A box of that size at its transform: a body that would enter it stays where it was.
	/// </summary>
	public class BoxCollider2D : Behaviour {
		public Vector2 size;

		internal bool Contains (Vector2 point) {
			Vector2 centre = transform.position;
			return Mathf.Abs (point.x - centre.x) <= size.x / 2 && Mathf.Abs (point.y - centre.y) <= size.y / 2;
		}
	}

	public class Collision2D {
		public GameObject gameObject { get; internal set; }
	}

	public class Material : Object {
		public Color color = new Color (1, 1, 1, 1);
	}

	public class Renderer : Component {
		public Material material = new Material ();
	}

	public class Sprite : Object {
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
	}

	/// <summary>
	/// The sprite animation the scene sets up: it shows its frames in turn on the object's
	/// SpriteRenderer; a clip that does not loop sends endEvent to its object when it ends.
	/// </summary>
	public class Animator : Behaviour {
		public string[] frames;
		public float framesPerSecond;
		public bool loop;
		public string endEvent;
		private float time;
		private bool ended;

		internal void Step (float deltaTime) {
			if (ended) {
				return;
			}
			time += deltaTime;
			int index = (int)(time * framesPerSecond);
			if (index >= frames.Length && !loop) {
				ended = true;
				Engine.SendMessage (gameObject, endEvent);
				return;
			}
			SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer> ();
			string frame = frames[index % frames.Length];
			if (spriteRenderer != null && (spriteRenderer.sprite == null || spriteRenderer.sprite.name != frame)) {
				spriteRenderer.sprite = new Sprite { name = frame };
			}
		}
	}
}
