// Stand-in for the Unity engine (UnityEngine): value types (vectors, colour, rectangles) and enums.
namespace UnityEngine {
	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y) : this (x, y, 0f) {
		}

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3 (0f, 0f, 0f); } }

		public static Vector3 one { get { return new Vector3 (1f, 1f, 1f); } }

		public static Vector3 operator + (Vector3 a, Vector3 b) {
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b) {
			return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator * (Vector3 a, float d) {
			return new Vector3 (a.x * d, a.y * d, a.z * d);
		}
	}

	public struct Quaternion {
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion (0f, 0f, 0f, 1f); } }
	}

	public struct Color {
		public float r, g, b, a;

		public Color (float r, float g, float b) : this (r, g, b, 1f) {
		}

		public Color (float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color (1f, 1f, 1f); } }

		public static Color gray { get { return new Color (0.5f, 0.5f, 0.5f); } }
	}

	/// <summary>
	/// Only height, as a plain field; Unity's Rect also has x, y and width.
	/// </summary>
	public struct Rect {
		public float height;
	}

	public struct Bounds {
		public Vector3 size;
	}

	public enum TouchPhase {
		Began
	}

	public enum KeyCode {
		Escape = 27
	}

	/// <summary>
	/// Only these languages are defined, so Application.systemLanguage gives Unknown for a language
	/// such as Italian, which Unity reports by name.
	/// </summary>
	public enum SystemLanguage {
		Chinese = 6, English = 10, French = 14, German = 15, Indonesian = 20, Japanese = 22, Korean = 23, Portuguese = 28,
		Russian = 30, Spanish = 34, Thai = 36, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
	}
}
