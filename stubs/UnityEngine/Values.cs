// Stands in for the Unity engine, which these machines lack: the value types and the maths the
// game's scripts call.
namespace UnityEngine
{
	/// <summary>
	/// Exactly the fields x, y and z, which the scripts assign one by one.
	/// </summary>
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float magnitude
		{
			get { return (float)System.Math.Sqrt(x * x + y * y + z * z); }
		}

		/// <summary>
		/// A zero vector stays zero.
		/// </summary>
		public static Vector3 Normalize(Vector3 value)
		{
			float length = value.magnitude;
			if (length == 0f) {
				return value;
			}
			return value * (1f / length);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
	}

	public static class Mathf
	{
		public static float Sin(float f)
		{
			return (float)System.Math.Sin(f);
		}

		public static float Cos(float f)
		{
			return (float)System.Math.Cos(f);
		}
	}
}
