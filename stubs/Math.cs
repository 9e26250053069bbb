// Stand-in for the Unity engine's math types (UnityEngine): vectors, quaternions, Mathf, Random,
// Ray, Plane and Color. Real math, done with System.Numerics; Euler angles turn z, then x, then y.
using NVector3 = System.Numerics.Vector3;
using NQuaternion = System.Numerics.Quaternion;

namespace UnityEngine {
	public record struct Vector2(float x, float y) {
		public static implicit operator Vector3(Vector2 v) {
			return new Vector3(v.x, v.y, 0);
		}
	}

	/// <summary>
	/// Equality here is the record's exact field-by-field comparison; Unity's == on Vector3 counts
	/// vectors within a tiny distance as equal, so results of arithmetic can differ here where
	/// Unity would match.
	/// </summary>
	public record struct Vector3(float x, float y, float z) {
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);

		public float magnitude => N.Length();
		public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

		internal NVector3 N => new NVector3(x, y, z);

		/// <summary>
		/// Prints each float in full, while Unity rounds each to a fixed number of decimals.
		/// </summary>
		public override string ToString() => "(" + x + ", " + y + ", " + z + ")";

		internal static Vector3 U(NVector3 v) {
			return new Vector3(v.X, v.Y, v.Z);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

		public static float Dot(Vector3 a, Vector3 b) => NVector3.Dot(a.N, b.N);
		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

		// Degrees between two directions.
		public static float Angle(Vector3 from, Vector3 to) {
			float d = from.magnitude * to.magnitude;
			return d < 1e-10f ? 0 : Mathf.Acos(Mathf.Clamp(Dot(from, to) / d, -1, 1)) * Mathf.Rad2Deg;
		}
	}

	public record struct Quaternion(float x, float y, float z, float w) {
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		NQuaternion N => new NQuaternion(x, y, z, w);

		static Quaternion U(NQuaternion q) {
			return new Quaternion(q.X, q.Y, q.Z, q.W);
		}

		public static Quaternion Euler(float x, float y, float z) {
			return U(NQuaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));
		}

		public Vector3 eulerAngles {
			get {
				Vector3 f = this * Vector3.forward, r = this * new Vector3(1, 0, 0), u = this * Vector3.up;
				return new Vector3(Mathf.Repeat(Mathf.Asin(Mathf.Clamp(-f.y, -1, 1)) * Mathf.Rad2Deg, 360),
					Mathf.Repeat(Mathf.Atan2(f.x, f.z) * Mathf.Rad2Deg, 360), Mathf.Repeat(Mathf.Atan2(r.y, u.y) * Mathf.Rad2Deg, 360));
			}
		}

		// The rotation whose forward is the given direction, with no roll.
		public static Quaternion LookRotation(Vector3 forward) {
			Vector3 f = forward.normalized;
			return Euler(Mathf.Asin(-f.y) * Mathf.Rad2Deg, Mathf.Atan2(f.x, f.z) * Mathf.Rad2Deg, 0);
		}

		public static Quaternion Inverse(Quaternion q) => U(NQuaternion.Inverse(q.N));
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => U(NQuaternion.Slerp(a.N, b.N, Mathf.Clamp01(t)));
		public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => U(NQuaternion.Lerp(a.N, b.N, Mathf.Clamp01(t)));

		public static float Angle(Quaternion a, Quaternion b) {
			return 2 * Mathf.Acos(Mathf.Min(Mathf.Abs(NQuaternion.Dot(a.N, b.N)), 1)) * Mathf.Rad2Deg;
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) => U(a.N * b.N);
		public static Vector3 operator *(Quaternion q, Vector3 v) => Vector3.U(NVector3.Transform(v.N, q.N));
	}

	public struct Ray {
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction) {
			this.origin = origin;
			this.direction = direction.normalized;
		}

		public Vector3 GetPoint(float distance) {
			return origin + direction * distance;
		}
	}

	public struct Plane {
		Vector3 normal;
		float distance;

		public Plane(Vector3 inNormal, Vector3 inPoint) {
			normal = inNormal.normalized;
			distance = -Vector3.Dot(normal, inPoint);
		}

		// True when the ray meets the plane ahead of its origin.
		public bool Raycast(Ray ray, out float enter) {
			float d = Vector3.Dot(normal, ray.direction);
			enter = 0;
			if (Mathf.Abs(d) < 1e-6f) return false;
			enter = -(Vector3.Dot(normal, ray.origin) + distance) / d;
			return enter > 0;
		}
	}

	public record struct Color(float r, float g, float b, float a) {
		public static Color black => new Color(0, 0, 0, 1);
		public static Color white => new Color(1, 1, 1, 1);
	}

	public static class Mathf {
		public const float Deg2Rad = System.MathF.PI / 180;
		public const float Rad2Deg = 180 / System.MathF.PI;

		public static float Abs(float f) => System.MathF.Abs(f);
		public static float Sign(float f) => f >= 0 ? 1 : -1;
		public static float Min(float a, float b) => System.MathF.Min(a, b);
		public static float Acos(float f) => System.MathF.Acos(f);
		public static float Asin(float f) => System.MathF.Asin(f);
		public static float Atan2(float y, float x) => System.MathF.Atan2(y, x);
		public static float Tan(float f) => System.MathF.Tan(f);
		public static float Clamp(float f, float min, float max) => System.MathF.Max(min, System.MathF.Min(max, f));
		public static float Clamp01(float f) => Clamp(f, 0, 1);
		public static float Repeat(float t, float length) => t - System.MathF.Floor(t / length) * length;
		public static int FloorToInt(float f) => (int)System.MathF.Floor(f);
		public static int RoundToInt(float f) => (int)System.MathF.Round(f);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

		// Lerps the short way round.
		public static float LerpAngle(float a, float b, float t) {
			float delta = Repeat(b - a, 360);
			return Lerp(a, a + (delta > 180 ? delta - 360 : delta), t);
		}
	}

	public static class Random {
		static System.Random random = new System.Random();

		public static void InitState(int seed) {
			random = new System.Random(seed);
		}

		// The top is left out.
		public static int Range(int min, int max) {
			return max <= min ? min : random.Next(min, max);
		}

		// The top is included.
		public static float Range(float min, float max) {
			return min + (max - min) * (float)(random.Next() / (double)(int.MaxValue - 1));
		}
	}
}
