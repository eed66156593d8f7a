// Stand-in for Unity's value types and maths (Vector2, Vector3, Quaternion, Color, Rect, Bounds, Mathf, Random).
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		/// <summary>
		/// Any index other than 0 gives y. Unity throws for an index outside 0 and 1.
		/// </summary>
		public float this[int i] { get { return i == 0 ? x : y; } set { if (i == 0) x = value; else y = value; } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		public void Normalize() { float m = magnitude; if (m > 1e-5f) { x /= m; y /= m; } else { x = 0; y = 0; } }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public override string ToString() { return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ")"; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }
		/// <summary>
		/// Any index other than 0 or 1 gives z. Unity throws for an index outside 0 to 2.
		/// </summary>
		public float this[int i]
		{
			get { return i == 0 ? x : i == 1 ? y : z; }
			set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
		}
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public void Normalize() { float m = magnitude; if (m > 1e-5f) { x /= m; y /= m; z /= m; } else { x = y = z = 0; } }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDelta)
		{
			Vector3 d = target - current;
			float m = d.magnitude;
			if (m <= maxDelta || m == 0f) return target;
			return current + d / m * maxDelta;
		}
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 && this == (Vector3)o; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
		public override string ToString() { return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ", " + z.ToString("F1") + ")"; }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			axis.Normalize();
			double h = angle * Mathf.Deg2Rad / 2;
			float s = (float)Math.Sin(h);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
		}
		static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }
		public static float Angle(Quaternion a, Quaternion b)
		{
			float d = Math.Min(Math.Abs(Dot(a, b)), 1f);
			return d > 0.999999f ? 0f : (float)(Math.Acos(d) * 2 * Mathf.Rad2Deg);
		}
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			float d = Dot(a, b);
			if (d < 0) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); d = -d; }
			float wa = 1 - t, wb = t;
			if (d < 0.9995f)
			{
				double th = Math.Acos(d), s = Math.Sin(th);
				wa = (float)(Math.Sin((1 - t) * th) / s); wb = (float)(Math.Sin(t * th) / s);
			}
			Quaternion q = new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
			float m = (float)Math.Sqrt(Dot(q, q));
			return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}
		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Cross(u, v) * 2f;
			return v + t * q.w + Cross(u, t);
		}
		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
		static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }
		public static Color red { get { return new Color(1, 0, 0); } }
		public static Color green { get { return new Color(0, 1, 0); } }
		public static Color blue { get { return new Color(0, 0, 1); } }
		public static Color white { get { return new Color(1, 1, 1); } }
		public static Color yellow { get { return new Color(1, 0.92f, 0.016f); } }
		public static Color magenta { get { return new Color(1, 0, 1); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }
		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}
		/// <summary>
		/// Channels must match exactly. Unity's Color == allows a small difference, as Vector4 ==
		/// does.
		/// </summary>
		public static bool operator ==(Color a, Color b) { return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a; }
		public static bool operator !=(Color a, Color b) { return !(a == b); }
		public override bool Equals(object o) { return o is Color && this == (Color)o; }
		public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() ^ b.GetHashCode() ^ a.GetHashCode(); }
		public override string ToString() { return "RGBA(" + r.ToString("F2") + ", " + g.ToString("F2") + ", " + b.ToString("F2") + ", " + a.ToString("F2") + ")"; }
	}

	public struct Rect
	{
		public float x, y;
		public float width { get; set; }
		public float height { get; set; }
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents { get; set; }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Rad2Deg = 57.29578f;
		public const float Deg2Rad = PI / 180f;
		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int i) { return Math.Abs(i); }
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Round(float f) { return (float)Math.Round(f, MidpointRounding.ToEven); }
	}

	public static class Random
	{
		/// <summary>
		/// The seed is fixed at 1, so every run draws the same numbers. Unity seeds from a random
		/// value at startup.
		/// </summary>
		static System.Random rng = new System.Random(1);
		/// <summary>Host's: reseed, so that tests and runs repeat.</summary>
		public static void InitState(int seed) { rng = new System.Random(seed); }
		/// <summary>
		/// Never returns max, since NextDouble is below 1. Unity's float Range can return max.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
	}
}
