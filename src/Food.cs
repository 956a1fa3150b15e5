/*
 * Drops one food piece down each frame. The piece is eaten when it comes near the mouse_pos object
 * and is discarded below the tank. It is removed from FoodManager's list before Destroy.
 */
using UnityEngine;

public class Food : MonoBehaviour {
	private float speed = 0.1f;
	private float distance;

	private GameObject mousePosObj;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
		mousePosObj = GameObject.Find ("mouse_pos");
		// Reach follows the player's scale and is never below 0.15. A scale of 1.05 gives 0.5; a
		// scale of 0.21 gives 0.1, so 0.15 is used.
		distance = Mathf.Max(FindObjectOfType<Player>().transform.localScale.x / 2.1f, 0.15f);
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () {
		if (Vector2.Distance(this.transform.position, mousePosObj.transform.position) < distance) {
			// Adds 10 to the saved hunger value, capped at 100.
			FindObjectOfType<FoodManager> ().EatFood ();
			//現在リスト削除
			FindObjectOfType<FoodManager> ().MinusCurrentFood (this.gameObject);
			Destroy (this.gameObject);
		} else if (this.transform.position.y < -4.25f) {
			//現在リスト削除
			FindObjectOfType<FoodManager> ().MinusCurrentFood (this.gameObject);
			Destroy (this.gameObject);
		} else {
			this.transform.position = new Vector3 (this.transform.position.x, this.transform.position.y - speed * Time.deltaTime, this.transform.position.z);
		}
	}
}
