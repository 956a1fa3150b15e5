// Stand-in for Unity's scene objects (UnityEngine): objects, components, behaviours with their
// coroutines, and 2D transforms. The engine's side of them is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		public string name;

		/// <summary>
		/// The first component of type T on an active object of the scene, in scene order, else null.
		/// </summary>
		public static T FindObjectOfType<T> () where T : Component {
			foreach (GameObject go in Engine.scene) {
				T component = go.activeInHierarchy ? go.GetComponent<T> () : null;
				if (component != null) {
					return component;
				}
			}
			return null;
		}

		/// <summary>
		/// Copies the object, its children and components into the scene; the copy's Awake runs at once.
		/// </summary>
		public static GameObject Instantiate (GameObject original) {
			return Engine.Copy (original);
		}

		public static GameObject Instantiate (GameObject original, Vector3 position, Quaternion rotation) {
			GameObject copy = Engine.Copy (original);
			copy.transform.position = position;
			copy.transform.eulerAngles = new Vector3 (0, 0, rotation.degrees);
			return copy;
		}

		/// <summary>
		/// The object and its children are gone at the end of the frame.
		/// </summary>
		public static void Destroy (GameObject obj) {
			Engine.destroyed.Add (obj);
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component> ();
		private bool active = true;

		/// <summary>
		/// A new object is in the scene; Engine.Prefab takes it out.
		/// </summary>
		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.scene.Add (this);
		}

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive (bool value) {
			active = value;
		}

		public T AddComponent<T> () where T : Component, new () {
			T component = new T ();
			component.gameObject = this;
			components.Add (component);
			return component;
		}

		public T GetComponent<T> () where T : Component {
			foreach (Component component in components) {
				if (component is T) {
					return (T)component;
				}
			}
			return null;
		}

		public T GetComponentInChildren<T> () where T : Component {
			T component = GetComponent<T> ();
			foreach (Transform child in transform.children) {
				if (component == null) {
					component = child.gameObject.GetComponentInChildren<T> ();
				}
			}
			return component;
		}

		/// <summary>
		/// The first active object of that name, at any depth.
		/// </summary>
		public static GameObject Find (string name) {
			return Engine.scene.Find (go => go.name == name && go.activeInHierarchy);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T> () where T : Component {
			return gameObject.GetComponent<T> ();
		}

		public T GetComponentInChildren<T> () where T : Component {
			return gameObject.GetComponentInChildren<T> ();
		}

		internal Component Clone () {
			return (Component)MemberwiseClone ();
		}
	}

	public class Behaviour : Component {
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		/// <summary>
		/// Runs the coroutine up to its first yield now, then on from frame to frame.
		/// </summary>
		public void StartCoroutine (IEnumerator routine) {
			Engine.StartCoroutine (this, routine);
		}

		public void StartCoroutine (string methodName) {
			StartCoroutine ((IEnumerator)Engine.Send (this, methodName));
		}
	}

	public class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	/// <summary>
	/// Position, heading (z) and scale, kept on the parent: a child follows its parent as it moves,
	/// turns and scales.
	/// </summary>
	public class Transform : Component {
		public Vector3 localScale = new Vector3 (1, 1, 1);
		internal Vector3 localPosition;
		internal float localAngle;
		internal readonly List<Transform> children = new List<Transform> ();

		public Transform parent { get; private set; }

		public Vector3 position {
			get {
				if (parent == null) {
					return localPosition;
				}
				Vector3 scaled = Scale (localPosition, parent.lossyScale);
				return parent.position + Turn (scaled, parent.eulerAngles.z);
			}
			set {
				if (parent == null) {
					localPosition = value;
					return;
				}
				Vector3 turned = Turn (value - parent.position, -parent.eulerAngles.z);
				Vector3 scale = parent.lossyScale;
				localPosition = new Vector3 (turned.x / scale.x, turned.y / scale.y, turned.z / scale.z);
			}
		}

		/// <summary>
		/// Only z is kept: the heading, in degrees from 0 to 360.
		/// </summary>
		public Vector3 eulerAngles {
			get {
				float z = localAngle + (parent == null ? 0 : parent.eulerAngles.z);
				return new Vector3 (0, 0, (z % 360 + 360) % 360);
			}
			set { localAngle = value.z - (parent == null ? 0 : parent.eulerAngles.z); }
		}

		public Quaternion rotation { get { return new Quaternion (eulerAngles.z); } }

		public Vector3 up { get { return Turn (new Vector3 (0, 1, 0), eulerAngles.z); } }

		Vector3 lossyScale { get { return parent == null ? localScale : Scale (localScale, parent.lossyScale); } }

		public void SetParent (Transform newParent, bool worldPositionStays) {
			Vector3 oldPosition = position;
			float oldAngle = eulerAngles.z;
			if (parent != null) {
				parent.children.Remove (this);
			}
			parent = newParent;
			newParent.children.Add (this);
			if (worldPositionStays) {
				position = oldPosition;
				eulerAngles = new Vector3 (0, 0, oldAngle);
			}
		}

		static Vector3 Scale (Vector3 a, Vector3 b) {
			return new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z);
		}

		static Vector3 Turn (Vector3 v, float degrees) {
			double radians = degrees * Math.PI / 180.0;
			float cos = (float)Math.Cos (radians);
			float sin = (float)Math.Sin (radians);
			return new Vector3 (v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
		}
	}
}
