// Stand-in for Unity's engine (UnityEngine): vectors, colours, quaternions (kept as Euler angles), Mathf, Bounds, Random, Ray.
using System;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public Vector2 (float _x, float _y) { x = _x; y = _y; }
		public static Vector2 zero => new Vector2(0, 0);
		public static Vector2 one => new Vector2(1, 1);
		public static Vector2 operator + (Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator - (Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator - (Vector2 a) => new Vector2(-a.x, -a.y);
		public static Vector2 operator * (Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator * (float d, Vector2 a) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator / (Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
		public static bool operator == (Vector2 a, Vector2 b) => (a - b).x * (a - b).x + (a - b).y * (a - b).y < 1e-10f;
		public static bool operator != (Vector2 a, Vector2 b) => !(a == b);
		public static float Distance (Vector2 a, Vector2 b) => (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
		public static implicit operator Vector2 (Vector3 v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3 (Vector2 v) => new Vector3(v.x, v.y, 0);
		public override bool Equals (object o) => o is Vector2 v && x == v.x && y == v.y;
		public override int GetHashCode () => HashCode.Combine(x, y);
		public override string ToString () => $"({x:F2}, {y:F2})";
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float _x, float _y, float _z = 0) { x = _x; y = _y; z = _z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		[System.Text.Json.Serialization.JsonIgnore] public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator - (Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator * (float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator / (Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public static bool operator == (Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
		public static bool operator != (Vector3 a, Vector3 b) => !(a == b);
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
		public static float Distance (Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 ClampMagnitude (Vector3 v, float max) { float m = v.magnitude; return m > max ? v * (max / m) : v; }
		public static Vector3 Scale (Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		public override bool Equals (object o) => o is Vector3 v && x == v.x && y == v.y && z == v.z;
		public override int GetHashCode () => HashCode.Combine(x, y, z);
		public override string ToString () => $"({x:F2}, {y:F2}, {z:F2})";
	}

	// Kept as Euler angles in degrees; rotations about z are what the 2D game uses.
	public struct Quaternion {
		/// <summary>
		/// A default Quaternion is the identity rotation here, since all three angles are zero; in
		/// Unity a default Quaternion has all four components zero, which is not a valid rotation.
		/// </summary>
		Vector3 e;
		public static Quaternion identity => new Quaternion();
		public static Quaternion Euler (float _x, float _y, float _z) => new Quaternion { e = new Vector3(_x, _y, _z) };
		public static Quaternion Euler (Vector3 _e) => Euler(_e.x, _e.y, _e.z);
		public Vector3 eulerAngles { get => new Vector3(Mathf.Angle(e.x), Mathf.Angle(e.y), Mathf.Angle(e.z)); set => e = value; }
		/// <summary>
		/// Only the z angle is applied, so x and y rotations leave the vector unchanged; Unity
		/// rotates about all three axes.
		/// </summary>
		public static Vector3 operator * (Quaternion q, Vector3 v) => Mathf.RotateZ(v, q.e.z);
		/// <summary>
		/// Adding the angles matches Unity only when both rotations turn about the same single
		/// axis. For example, Euler(0, 0, 30) times Euler(0, 0, 60) gives 90 about z in both; mixed
		/// axes give a different result here than Unity's composition.
		/// </summary>
		public static Quaternion operator * (Quaternion a, Quaternion b) => Euler(a.e + b.e);
	}

	public struct Color {
		public float r, g, b, a;
		public Color (float _r, float _g, float _b, float _a = 1) { r = _r; g = _g; b = _b; a = _a; }
		public static Color white => new Color(1, 1, 1);
		public static Color black => new Color(0, 0, 0);
		public static Color clear => new Color(0, 0, 0, 0);
		public static Color red => new Color(1, 0, 0);
		public static Color green => new Color(0, 1, 0);
		public static Color blue => new Color(0, 0, 1);
		public static Color Lerp (Color x, Color y, float t) {
			t = Mathf.Clamp01(t);
			return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
		}
		public static bool operator == (Color x, Color y) => Math.Abs(x.r - y.r) < 1e-5f && Math.Abs(x.g - y.g) < 1e-5f && Math.Abs(x.b - y.b) < 1e-5f && Math.Abs(x.a - y.a) < 1e-5f;
		public static bool operator != (Color x, Color y) => !(x == y);
		public override bool Equals (object o) => o is Color c && this == c;
		public override int GetHashCode () => HashCode.Combine(r, g, b, a);
		public override string ToString () => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
	}

	public struct Color32 {
		public byte r, g, b, a;
		public Color32 (byte _r, byte _g, byte _b, byte _a) { r = _r; g = _g; b = _b; a = _a; }
		static byte B (float v) => (byte)Math.Round(Mathf.Clamp01(v) * 255f);
		public static implicit operator Color (Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		public static implicit operator Color32 (Color c) => new Color32(B(c.r), B(c.g), B(c.b), B(c.a));
		public override string ToString () => $"RGBA({r}, {g}, {b}, {a})";
	}

	public static class Mathf {
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public static float Abs (float v) => Math.Abs(v);
		public static float Ceil (float v) => (float)Math.Ceiling(v);
		public static float Floor (float v) => (float)Math.Floor(v);
		public static float Round (float v) => (float)Math.Round(v);
		public static float Sin (float v) => (float)Math.Sin(v);
		public static float Cos (float v) => (float)Math.Cos(v);
		public static float Exp (float v) => (float)Math.Exp(v);
		public static float Sqrt (float v) => (float)Math.Sqrt(v);
		public static float Min (float a, float b) => a < b ? a : b;
		public static float Max (float a, float b) => a > b ? a : b;
		public static float Clamp (float v, float lo, float hi) => v < lo ? lo : v > hi ? hi : v;
		public static float Clamp01 (float v) => Clamp(v, 0, 1);
		public static float Lerp (float a, float b, float t) => a + (b - a) * Clamp01(t);
		internal static float Angle (float _deg) { float a = _deg % 360f; if (a < 0) a += 360f; return a >= 360f ? 0 : a; }
		internal static Vector3 RotateZ (Vector3 v, float _deg) {
			double r = _deg * Math.PI / 180, c = Math.Cos(r), s = Math.Sin(r);
			return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
		}
	}

	public struct Bounds {
		public Vector3 center, size;
		public Bounds (Vector3 _center, Vector3 _size) { center = _center; size = _size; }
		public Vector3 extents => size * 0.5f;
		public Vector3 min => center - extents;
		public Vector3 max => center + extents;
		public bool Intersects (Bounds o) => min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
		public bool Contains (Vector3 p) => p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
		internal bool Contains2D (float _x, float _y) => _x >= min.x && _x <= max.x && _y >= min.y && _y <= max.y;
		internal bool Overlaps2D (Bounds o) => min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y;
	}

	public static class Random {
		/// <summary>
		/// The generator is seeded with 1 here, so sequences repeat from run to run; Unity seeds
		/// its generator differently on each start.
		/// </summary>
		internal static System.Random rng = new System.Random(1);
		public static float value => (float)(rng.Next(0, (1 << 24) + 1) / (double)(1 << 24));
		public static int Range (int _min, int _max) => _max <= _min ? _min : rng.Next(_min, _max);
		public static float Range (float _min, float _max) => _min + (_max - _min) * value;
	}

	public struct Ray {
		public Vector3 origin, direction;
		public Ray (Vector3 _origin, Vector3 _direction) { origin = _origin; direction = _direction; }
	}
}
