// Stand-in for Unity's math types (UnityEngine): vectors, the z-only rotation of a 2D game, colours,
// Mathf and Random, with only what the game's scripts and the example call.
using System;

namespace UnityEngine {
	public struct Vector2 {
		public float x;
		public float y;

		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 operator + (Vector2 a, Vector2 b) { return new Vector2 (a.x + b.x, a.y + b.y); }
		public static Vector2 operator - (Vector2 a, Vector2 b) { return new Vector2 (a.x - b.x, a.y - b.y); }
		public static Vector2 operator * (Vector2 a, float d) { return new Vector2 (a.x * d, a.y * d); }
		public static implicit operator Vector2 (Vector3 v) { return new Vector2 (v.x, v.y); }
		public static implicit operator Vector3 (Vector2 v) { return new Vector3 (v.x, v.y, 0); }

		public static float Distance (Vector2 a, Vector2 b) {
			Vector2 d = a - b;
			return Mathf.Sqrt (d.x * d.x + d.y * d.y);
		}
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }

		public static float Dot (Vector3 a, Vector3 b) {
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		public override string ToString () {
			return string.Format ("({0:F2}, {1:F2}, {2:F2})", x, y, z);
		}
	}

	/// <summary>
	/// A rotation about z, the only axis a 2D game turns on.
	/// </summary>
	public struct Quaternion {
		public float x;
		public float y;
		public float z;
		public float w;

		internal Quaternion (float degrees) {
			double half = degrees * Math.PI / 360.0;
			x = 0;
			y = 0;
			z = (float)Math.Sin (half);
			w = (float)Math.Cos (half);
		}

		internal float degrees { get { return (float)(Math.Atan2 (z, w) * 360.0 / Math.PI); } }
	}

	public struct Color {
		public float r;
		public float g;
		public float b;
		public float a;

		public Color (float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color black { get { return new Color (0, 0, 0, 1); } }
		public static Color clear { get { return new Color (0, 0, 0, 0); } }

		public override string ToString () {
			return string.Format ("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}

	public static class Mathf {
		public static float Abs (float f) { return Math.Abs (f); }
		public static float Acos (float f) { return (float)Math.Acos (f); }
		public static float Sqrt (float f) { return (float)Math.Sqrt (f); }
		public static int Max (int a, int b) { return Math.Max (a, b); }
		public static float Max (float a, float b) { return Math.Max (a, b); }
		/// <summary>
		/// When min is above max and value is below min, this returns max, where Unity's
		/// Mathf.Clamp returns min.
		/// </summary>
		public static float Clamp (float value, float min, float max) { return Math.Min (Math.Max (value, min), max); }
	}

	public static class Random {
		static readonly System.Random random = new System.Random ();

		/// <summary>
		/// An int from min up to max, max excluded.
		/// </summary>
		public static int Range (int min, int max) {
			return max > min ? random.Next (min, max) : min;
		}

		/// <summary>
		/// A float from min to max, both included.
		/// </summary>
		public static float Range (float min, float max) {
			return min + (max - min) * random.Next (0, (1 << 24) + 1) / (float)(1 << 24);
		}
	}
}
