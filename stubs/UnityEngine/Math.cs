// Stand-in for the Unity engine's math types (not the engine): only what PlaneScript calls, with the
// engine's conventions (Euler turns about Z, then X, then Y; MultiplyPoint divides by w). The work is
// handed on to System.Numerics; its matrices act on row vectors, so each holds Unity's transposed.
using N = System.Numerics;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) {}
		internal N.Vector3 Numerics => new N.Vector3(x, y, z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.Numerics - b.Numerics);
		public void Normalize() { this = new Vector3(N.Vector3.Normalize(Numerics)); }
		public static float Dot(Vector3 a, Vector3 b) => N.Vector3.Dot(a.Numerics, b.Numerics);
		public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(N.Vector3.Cross(a.Numerics, b.Numerics));
	}

	public struct Quaternion
	{
		internal N.Quaternion q;
		public float x => q.X;
		public float y => q.Y;
		public float z => q.Z;
		public static Quaternion identity => new Quaternion { q = N.Quaternion.Identity };
		// Degrees; Z first, then X, then Y, as System.Numerics' yaw (Y), pitch (X) and roll (Z).
		public static Quaternion Euler(float x, float y, float z)
		{
			const float radians = System.MathF.PI / 180;
			return new Quaternion { q = N.Quaternion.CreateFromYawPitchRoll(y * radians, x * radians, z * radians) };
		}
		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion { q = a.q * b.q };
		internal Vector3 Rotate(Vector3 v) => new Vector3(N.Vector3.Transform(v.Numerics, q));
	}

	public struct Matrix4x4
	{
		internal N.Matrix4x4 m;
		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) => new Matrix4x4 { m = b.m * a.m };
		public Matrix4x4 inverse
		{
			get { N.Matrix4x4.Invert(m, out N.Matrix4x4 inv); return new Matrix4x4 { m = inv }; }
		}
		public Vector3 MultiplyPoint(Vector3 p)
		{
			N.Vector4 v = N.Vector4.Transform(new N.Vector4(p.Numerics, 1), m);
			return new Vector3(new N.Vector3(v.X, v.Y, v.Z) / v.W);
		}
	}

	public struct Rect
	{
		public float x, y, width, height;
	}

	public struct Color
	{
		public float r, g, b;
		public static Color red => new Color { r = 1 };
		public static Color white => new Color { r = 1, g = 1, b = 1 };
	}

	public static class Mathf
	{
		public const float Rad2Deg = 180 / System.MathF.PI;
		public static float Acos(float f) => System.MathF.Acos(f);
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		// As the engine's: max is never returned.
		public static int Range(int min, int max) => random.Next(min, max);
	}
}
