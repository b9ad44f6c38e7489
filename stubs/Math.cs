// Stand-in for the game engine's math types (Vector3, Quaternion, Color, Mathf, Random): only
// what the game's scripts and the host call.
using System;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	}

	public struct Quaternion {
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		/// <summary>Degrees; applied about z, then x, then y.</summary>
		public static Quaternion Euler(float x, float y, float z) {
			return About(0, 1, 0, y) * About(1, 0, 0, x) * About(0, 0, 1, z);
		}

		static Quaternion About(float ax, float ay, float az, float degrees) {
			double half = degrees * Math.PI / 360;
			float s = (float)Math.Sin(half);
			return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
		}

		internal static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		public static Quaternion operator *(Quaternion a, Quaternion b) {
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v) {
			Vector3 t = Cross(q, v) * 2;
			return v + t * q.w + Cross(q, t);
		}

		static Vector3 Cross(Quaternion q, Vector3 v) {
			return new Vector3(q.y * v.z - q.z * v.y, q.z * v.x - q.x * v.z, q.x * v.y - q.y * v.x);
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		/// <summary>
		/// Prints up to two decimals, such as RGBA(1, 0.5, 0, 1); Unity prints three fixed
		/// decimals, RGBA(1.000, 0.500, 0.000, 1.000).
		/// </summary>
		public override string ToString() { return FormattableString.Invariant($"RGBA({r:0.##}, {g:0.##}, {b:0.##}, {a:0.##})"); }
	}

	public static class Mathf {
		public static float Round(float f) { return (float)Math.Round(f); }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }

		public static float PingPong(float t, float length) {
			float repeated = t - (float)Math.Floor(t / (length * 2)) * length * 2;
			return length - Math.Abs(repeated - length);
		}

		public static float MoveTowards(float current, float target, float maxDelta) {
			return Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
		}
	}

	public static class Random {
		static System.Random generator = new System.Random();

		/// <summary>An int from min up to max, max left out.</summary>
		public static int Range(int min, int max) { return generator.Next(min, max); }

		public static void InitState(int seed) { generator = new System.Random(seed); }
	}
}
