// Stand-in for Unity (UnityEngine): value types, Mathf and the inspector attributes.
using System;

namespace UnityEngine {

	public struct Vector2 {

		public float x;
		public float y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}
		public void Normalize() {
			float length = (float)System.Math.Sqrt(x * x + y * y);
			if (length > 1e-5f) {
				x /= length;
				y /= length;
			} else {
				x = y = 0;
			}
		}
		// Equal when nearly so, as in Unity.
		public static bool operator ==(Vector2 a, Vector2 b) {
			float dx = a.x - b.x, dy = a.y - b.y;
			return dx * dx + dy * dy < 1e-10f;
		}
		public static bool operator !=(Vector2 a, Vector2 b) {
			return !(a == b);
		}
		public static implicit operator Vector3(Vector2 v) {
			return new Vector3(v.x, v.y, 0);
		}
		public static implicit operator Vector2(Vector3 v) {
			return new Vector2(v.x, v.y);
		}
	}

	public struct Vector3 {

		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}
		public static Vector3 operator -(Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}
	}

	public struct Color {

		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
		public Color(float r, float g, float b) : this(r, g, b, 1) {
		}
		public static Color HSVToRGB(float H, float S, float V) {
			float h = (H - (float)System.Math.Floor(H)) * 6;
			int sector = (int)h % 6;
			float f = h - (int)h;
			float p = V * (1 - S), q = V * (1 - S * f), t = V * (1 - S * (1 - f));
			switch (sector) {
				case 0: return new Color(V, t, p);
				case 1: return new Color(q, V, p);
				case 2: return new Color(p, V, t);
				case 3: return new Color(p, q, V);
				case 4: return new Color(t, p, V);
				default: return new Color(V, p, q);
			}
		}
	}

	public struct Rect {

		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public struct Bounds {

		public Vector3 center;
		public Vector3 size;

		public Bounds(Vector3 center, Vector3 size) {
			this.center = center;
			this.size = size;
		}
		public Vector3 min {
			get { return new Vector3(center.x - size.x / 2, center.y - size.y / 2, center.z - size.z / 2); }
		}
		public Vector3 max {
			get { return new Vector3(center.x + size.x / 2, center.y + size.y / 2, center.z + size.z / 2); }
		}
	}

	public static class Mathf {

		public const float Deg2Rad = (float)(System.Math.PI / 180);

		public static float Cos(float f) {
			return (float)System.Math.Cos(f);
		}
		public static float Sin(float f) {
			return (float)System.Math.Sin(f);
		}
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute {
		/// <summary>
		/// The header text is dropped in this stub, while Unity keeps it in the attribute's header
		/// field.
		/// </summary>
		public HeaderAttribute(string header) { }
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SpaceAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute {
		/// <summary>
		/// min and max are dropped in this stub, while Unity keeps them in the attribute's min and
		/// max fields.
		/// </summary>
		public RangeAttribute(float min, float max) { }
	}
}
