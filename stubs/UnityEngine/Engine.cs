// Stand-in for the Unity engine's own loop (the host's side, not Unity API): the scenes by index,
// loading, the frame (Start, Update, coroutines, physics, animators, destruction, a pending level
// load), the pause message and quitting. The example is the host that drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		/// <summary>
		/// The scenes by index; each builds its objects.
		/// </summary>
		public static readonly List<Action> scenes = new List<Action> ();

		/// <summary>
		/// Every object of the loaded scene, at any depth, in the order they were made.
		/// </summary>
		public static readonly List<GameObject> scene = new List<GameObject> ();

		internal static readonly List<GameObject> destroyed = new List<GameObject> ();
		internal static int? pendingLevel;
		private static readonly List<Routine> routines = new List<Routine> ();
		private static double time;
		private static int frame;

		private class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public double resumeTime;
			public int resumeFrame;
		}

		/// <summary>
		/// Builds scene n in place of the one loaded, then calls every Awake.
		/// </summary>
		public static void Load (int index) {
			scene.Clear ();
			destroyed.Clear ();
			routines.Clear ();
			pendingLevel = null;
			Application.loadedLevel = index;
			scenes[index] ();
			foreach (MonoBehaviour behaviour in Behaviours ()) {
				Send (behaviour, "Awake");
			}
		}

		/// <summary>
		/// Takes a built object and its children out of the scene, to be copied by Instantiate only.
		/// </summary>
		public static GameObject Prefab (GameObject go) {
			foreach (GameObject part in Tree (go)) {
				scene.Remove (part);
			}
			return go;
		}

		public static void Step (float deltaTime) {
			Time.deltaTime = deltaTime;
			time += deltaTime;
			frame++;
			foreach (MonoBehaviour behaviour in Behaviours ()) {
				if (!behaviour.started) {
					behaviour.started = true;
					Send (behaviour, "Start");
				}
			}
			foreach (MonoBehaviour behaviour in Behaviours ()) {
				if (behaviour.started) {
					Send (behaviour, "Update");
				}
			}
			foreach (Routine routine in routines.ToList ()) {
				if (routine.owner.gameObject.activeInHierarchy && frame >= routine.resumeFrame && time >= routine.resumeTime) {
					Resume (routine);
				}
			}
			foreach (GameObject go in scene.ToList ()) {
				Rigidbody2D body = go.activeInHierarchy ? go.GetComponent<Rigidbody2D> () : null;
				if (body != null) {
					Move (body);
				}
				Animator animator = go.activeInHierarchy ? go.GetComponent<Animator> () : null;
				if (animator != null) {
					animator.Step (deltaTime);
				}
			}
			foreach (GameObject go in destroyed.SelectMany (Tree).ToList ()) {
				scene.Remove (go);
				routines.RemoveAll (routine => routine.owner.gameObject == go);
				if (go.transform.parent != null) {
					go.transform.parent.children.Remove (go.transform);
				}
			}
			destroyed.Clear ();
			if (pendingLevel != null) {
				Load (pendingLevel.Value);
			}
		}

		/// <summary>
		/// The app goes to the background (true) or comes back (false).
		/// </summary>
		public static void Pause (bool paused) {
			foreach (MonoBehaviour behaviour in Behaviours ()) {
				Send (behaviour, "OnApplicationPause", paused);
			}
		}

		public static void Quit () {
			PlayerPrefs.Save ();
		}

		/// <summary>
		/// Calls the method of that name on the component, private too, if it has one.
		/// </summary>
		internal static object Send (Component component, string method, params object[] args) {
			MethodInfo info = component.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (info == null || info.GetParameters ().Length != args.Length) {
				return null;
			}
			return info.Invoke (component, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		internal static void SendMessage (GameObject go, string method, params object[] args) {
			foreach (Component component in go.components.ToList ()) {
				Send (component, method, args);
			}
		}

		internal static void StartCoroutine (MonoBehaviour owner, IEnumerator body) {
			Routine routine = new Routine { owner = owner, body = body };
			routines.Add (routine);
			Resume (routine);
		}

		/// <summary>
		/// Runs the coroutine to its next yield: null waits a frame, WaitForSeconds that much game time.
		/// </summary>
		static void Resume (Routine routine) {
			if (!routine.body.MoveNext ()) {
				routines.Remove (routine);
				return;
			}
			WaitForSeconds wait = routine.body.Current as WaitForSeconds;
			routine.resumeFrame = frame + 1;
			routine.resumeTime = time + (wait != null ? wait.seconds : 0);
		}

		/// <summary>
		/// A body that would enter a box stays at its last position, loses its velocity and gets
		/// OnCollisionEnter2D.
		/// </summary>
		static void Move (Rigidbody2D body) {
			Vector3 next = body.transform.position + (Vector3)(body.velocity * Time.deltaTime);
			foreach (GameObject go in scene) {
				BoxCollider2D box = go.activeInHierarchy ? go.GetComponent<BoxCollider2D> () : null;
				if (box != null && box.Contains (next)) {
					body.velocity = new Vector2 (0, 0);
					SendMessage (body.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = go });
					return;
				}
			}
			body.transform.position = next;
		}

		/// <summary>
		/// Copies a GameObject with its children and components; fields of the copies that point
		/// into the original point at their copies.
		/// </summary>
		internal static GameObject Copy (GameObject original) {
			Dictionary<Object, Object> copies = new Dictionary<Object, Object> ();
			GameObject copy = CopyTree (original, copies);
			copy.name = original.name + "(Clone)";
			foreach (Component component in copies.Values.OfType<Component> ()) {
				for (Type type = component.GetType (); type != typeof (Component); type = type.BaseType) {
					foreach (FieldInfo field in type.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						Object value = field.GetValue (component) as Object;
						if (value != null && copies.ContainsKey (value)) {
							field.SetValue (component, copies[value]);
						}
					}
				}
			}
			foreach (GameObject part in Tree (copy)) {
				foreach (MonoBehaviour behaviour in part.components.OfType<MonoBehaviour> ().ToList ()) {
					Send (behaviour, "Awake");
				}
			}
			return copy;
		}

		static GameObject CopyTree (GameObject original, Dictionary<Object, Object> copies) {
			GameObject copy = new GameObject (original.name);
			copy.tag = original.tag;
			copy.SetActive (original.activeSelf);
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localAngle = original.transform.localAngle;
			copy.transform.localScale = original.transform.localScale;
			copies[original] = copy;
			copies[original.transform] = copy.transform;
			foreach (Component component in original.components) {
				if (!(component is Transform)) {
					Component clone = component.Clone ();
					clone.gameObject = copy;
					copy.components.Add (clone);
					copies[component] = clone;
				}
			}
			foreach (Transform child in original.transform.children) {
				CopyTree (child.gameObject, copies).transform.SetParent (copy.transform, false);
			}
			return copy;
		}

		static IEnumerable<GameObject> Tree (GameObject go) {
			return new[] { go }.Concat (go.transform.children.SelectMany (child => Tree (child.gameObject)));
		}

		static List<MonoBehaviour> Behaviours () {
			return scene.Where (go => go.activeInHierarchy).SelectMany (go => go.components.OfType<MonoBehaviour> ()).ToList ();
		}
	}
}
